/*
 * Ties a set of store sections to one water spot, holds its saved data, and shows a water
 * indicator over the spot while a watering visit is due. Init stores the data and subscribes
 * CheckIndicator to time updates, and CheckIndicator reads state that Init sets, so Init must come
 * first. OnDestroy unsubscribes. Clicking the indicator opens the watering handheld screen for
 * this area.
 */
using UnityEngine;
using ObleDor.Data;

public class WaterArea : MonoBehaviour
{
    [SerializeField]
    [Guid]
    private string id;
    [SerializeField]
    private StoreSection[] sections;
    [SerializeField]
    private Department department;
    [SerializeField]
    private Vector3 indicatorOffset;  // World position for indicator
    [SerializeField]
    private InteractableArea interactableArea;  // Specifically for getting ice

    private WaterAreaData waterAreaData;
    private Indicator indicator;

    private GameSceneManager gameSceneManager;
    private GameProfile gameProfile;

    public const string WaterIndicatorType = "water";

    public string Id { get { return id; } }
    public StoreSection[] Sections { get { return sections; } }
    public WaterAreaData WaterAreaData { get { return waterAreaData; } }
    public Department Department { get { return department; } }
    public InteractableArea InteractableArea { get { return interactableArea; } }

    /// <summary>
    /// Picks a section at random among those whose walk point lies within distanceSq of position,
    /// or null if none does; distanceSq is the squared distance.
    /// </summary>
    public StoreSection GetRandomSection(Vector3 position, float distanceSq)
    {
        StoreSection section = null;
        int found = 0;
        foreach (var candidate in sections)
        {
            // This is reservoir sampling in one pass: the k-th in-range section replaces the pick
            // with chance 1/k, so with three in range each ends up chosen with chance 1/3. found
            // only grows for in-range sections, because && skips the draw otherwise.
            if (MathUtil.DistanceSq(position, candidate.InteractableObject.WalkTransform.position) <= distanceSq &&
                Random.Range(0, ++found) == 0)
            {
                section = candidate;
            }
        }

        return section;
    }

    public void Init(WaterAreaData waterAreaData)
    {
        this.waterAreaData = waterAreaData;
        gameSceneManager = Singleton<GameSceneManager>.Instance;
        gameProfile = Singleton<GameController>.Instance.GameProfile;

        gameSceneManager.EventManager.AddListener("timeUpdated", CheckIndicator);
    }

    private void OnDestroy()
    {
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("timeUpdated", CheckIndicator);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 1);  // Magenta to differentiate from other water positions

        Vector3 firstPos = transform.position;
        foreach (var section in sections)
        {
            Gizmos.DrawLine(firstPos, section.InteractableObject.WalkTransform.position);
        }
    }

    public void CheckIndicator()
    {
        bool needsIndicator = false;

        // greenhouse watering check
        WateringScheduledData scheduledData;
        // An indicator is due when the player's assignment is watering, a next schedule exists,
        // the game time has reached its watering time, and the player is not already on the
        // watering task.
        if (gameProfile.playerAssignment == DailyAssignment.Watering && gameProfile.GetNextWateringSchedule(out scheduledData) &&
            GameTime.Time >= scheduledData.wateringTime && gameSceneManager.CurrentPlayerTask != DailyTaskType.Watering)
        {
            needsIndicator = true;
        }

        // show indicator over the can gathering water spot
        if (needsIndicator && null == indicator)
        {
            // It is only requested while none is held, so repeated time updates do not stack
            // indicators.
            indicator = gameSceneManager.IndicatorLayer.GetIndicator(WaterIndicatorType, transform, indicatorOffset, OpenScreen);
        }
        else if (!needsIndicator && null != indicator)
        {
            // Returning and clearing the reference lets a later update request a fresh one.
            indicator.Return();
            indicator = null;
        }
    }

    private void OpenScreen()
    {
        gameSceneManager.HandheldUi.WateringHandheldScreen.Open(this);
    }
}
