/*
 * Wanders the character between random NavMesh points inside a set of boxes during its time
 * window, pausing idleTime seconds after each arrival before picking the next point.
 */
using UnityEngine;

public class RoamArea : TimeAIState
{
    [SerializeField]
    private Bounds[] areas;

    [SerializeField]
    private float idleTime = 5f;

    public override void EnterState()
    {
        base.EnterState();

        MoveAndIdle();
    }

    public override void ExitState()
    {
        base.ExitState();

        CancelInvoke();
        character.CancelInteraction();
    }

    private void MoveAndIdle()
    {
        Vector3 targetPosition = PickRandomSpot();
        character.Move(targetPosition, OnMoveFinish);
    }

    private void OnMoveFinish()
    {
        // Invoke looks up the method by name, so renaming MoveAndIdle breaks the loop; the
        // CancelInvoke in ExitState stops a pending call.
        Invoke("MoveAndIdle", idleTime);
    }

    private Vector3 PickRandomSpot()
    {
        bool foundPosition = false;
        Vector3 spot = Vector3.zero;

        do
        {
            spot = MathUtil.RandomPointWithinArea(areas[Random.Range(0, areas.Length)]);

            UnityEngine.AI.NavMeshHit navMeshHit;

            // Keeps drawing random points in a random box until one lies within 1 unit of the
            // NavMesh in any area.
            if (UnityEngine.AI.NavMesh.SamplePosition(spot, out navMeshHit, 1.0f, -1))
            {
                spot = navMeshHit.position;
                foundPosition = true;
            }
        }
        while (false == foundPosition);

        return spot;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        if (null != areas)
        {
            foreach (Bounds area in areas)
            {
                Gizmos.DrawWireCube(area.center, area.size);
            }
        }
    }
}
