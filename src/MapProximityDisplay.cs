/*
 * Shows the map indicator over this object while the player is within range, and returns it when
 * the player leaves. Start waits for both game singletons plus one more frame before caching
 * transforms, so Update does nothing until then. Tapping the indicator opens the map UI.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class MapProximityDisplay : MonoBehaviour
{
    [SerializeField]
    private Vector3 indicatorOffset;

    /// <summary>
    /// This is a squared distance: the default 10 is about 3.16 units, the radius the green gizmo
    /// draws.
    /// </summary>
    [SerializeField]
    private float rangeDistSq = 10f;

    public const string MapIndicator = "map";

    private Transform cachedTransform;
    private Transform playerTransform;
    private Indicator indicator;

    IEnumerator Start()
    {
        while (false == Singleton<GameController>.IsActive || false == Singleton<GameSceneManager>.IsActive)
        {
            yield return null;
        }

        // delay for 1 more frame because register handler code maybe is not
        // completely set up yet
        yield return null;

        cachedTransform = transform;
        playerTransform = Singleton<GameSceneManager>.Instance.PlayerCharacter.transform;
    }

    private void Update()
    {
        if ((null == cachedTransform) || (null == playerTransform))
        {
            return;
        }

        float distSq = (playerTransform.position - cachedTransform.position).sqrMagnitude;
        bool pass = distSq <= rangeDistSq;

        // Checked every frame, so at most one indicator is held at a time.
        if ((null == indicator) && pass)
        {
            indicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(MapIndicator, transform, indicatorOffset, Singleton<GameSceneManager>.Instance.MapUI.Open);
        }
        else if ((null != indicator) && (false == pass))
        {
            indicator.Return();
            indicator = null;
        }
    }

    private void OnDrawGizmos()
    {
        float range = Mathf.Sqrt(rangeDistSq);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, range);
    }
}
