/*
 * Picks random walkable points inside boxes set in the inspector, and draws those boxes in the
 * editor.
 */
using UnityEngine;
using UnityEngine.AI;

using ObleDor;

public class AssociateRoamArea: MonoBehaviour {
	[SerializeField]
	Bounds[] areas = null;

	public Vector3 PickRandomSpot() {
		bool nav = false;
		Vector3 target = Vector3.zero;
		do {
			target = MathUtil.RandomPointWithinArea(areas[UnityEngine.Random.Range(0, areas.Length)]);

			// Samples the navigation mesh within 1 unit of the random point. Only a hit ends the
			// loop, and the returned spot is snapped onto the mesh.
			if (NavMesh.SamplePosition(target, out NavMeshHit targetHit, 1, NavMesh.AllAreas)) {
				target = targetHit.position;
				nav = true;
			}
		} while(!nav);

		return target;
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		if (null != areas) {
			foreach(Bounds bounds in areas) {
				Gizmos.DrawWireCube(bounds.center, bounds.size);
			}
		}
	}
}
