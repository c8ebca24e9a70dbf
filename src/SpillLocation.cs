/*
 * A scene spot where a spill can appear. Each location compares its id with the spill id on the
 * game profile whenever a spill begins or ends. It then shows or hides its spill objects and
 * indicator and registers or clears itself as the scene's active spill location. On each time
 * update it checks the profile's fail deadline and triggers the curveball's auto-fail. Slipping is
 * possible only while no one is cleaning and the shared immunity deadline has passed.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class SpillLocation : MonoBehaviour
{
    public class SpillActiveEvent
    {
        public SpillLocation spillLocation;
    }

    [SerializeField, Guid]
    private string id;
    [SerializeField]
    private GameObject spillAssetRoot;
    [SerializeField]
    private InteractableObject interactableObject;
    [SerializeField]
    private Vector3 indicatorOffset;
    [SerializeField]
    private Department department;
    [SerializeField]
    private SpillType spillType;

    private bool hasSpill;
    private Indicator indicator;
    private bool beingCleaned;

    [HideInInspector]
    public static int SpillImmunityTime;

    public string Id => id;

    public InteractableObject InteractableObject => interactableObject;

    public bool BeingCleaned
    {
        get { return beingCleaned; }
        set { beingCleaned = value; }
    }

    public static bool HasImmunity => GameTime.Time < SpillImmunityTime;

    public bool CanSlipOn => !beingCleaned && !HasImmunity;

    public Department Department => department;

    public SpillType SpillType => spillType;

    /// <summary>
    /// One event object is shared by all locations and reused for every send, with its location
    /// overwritten each time.
    /// </summary>
    private static SpillActiveEvent spillActiveEvent = new SpillActiveEvent();

    private IEnumerator Start()
    {
        // wait for Gamecontroller to be initalized
        while (GameController.IsActive == false)
        {
            yield return null;
        }

        // The first check shows a spill already recorded on the profile without waiting for an
        // event.
        CheckSpill();

        var controller = GameController.Instance;
        controller.EventManager.AddListener(SpillCurveBall.SpillBeginEvent, CheckSpill);
        controller.EventManager.AddListener(SpillCurveBall.SpillEndEvent, CheckSpill);
        controller.EventManager.AddListener("timeUpdated", CheckTime);
    }

    private void OnDestroy()
    {
        // Listeners are only removed while the controller is still active.
        if (GameController.IsActive)
        {
            var controller = GameController.Instance;
            controller.EventManager.RemoveListener(SpillCurveBall.SpillBeginEvent, CheckSpill);
            controller.EventManager.RemoveListener(SpillCurveBall.SpillEndEvent, CheckSpill);
            controller.EventManager.RemoveListener("timeUpdated", CheckTime);
        }
    }

    public void CheckSpill()
    {
        hasSpill = GameController.Instance.GameProfile.spillLocationId == id;
        var sceneManager = GameSceneManager.Instance;
        // Every spill change resets the cleaning flag, making the spot slippable again once
        // immunity ends.
        beingCleaned = false;

        if (spillAssetRoot != null)
        {
            spillAssetRoot.SetActive(hasSpill);
        }

        // clean up indicator
        if (!hasSpill && indicator != null)
        {
            indicator.Return();
            indicator = null;
        }
        else if (hasSpill && indicator == null)
        {
            // OpenScreen is passed as the indicator's callback.
            indicator = sceneManager.IndicatorLayer.GetIndicator("spill", transform, indicatorOffset, OpenScreen);
        }

        if (hasSpill && this != sceneManager.ActiveSpillLocation)
        {
            sceneManager.ActiveSpillLocation = this;
        }
        else if (!hasSpill && this == sceneManager.ActiveSpillLocation)
        {
            sceneManager.ActiveSpillLocation = null;
        }

        if (hasSpill)
        {
            spillActiveEvent.spillLocation = this;
            sceneManager.EventManager.SendEvent(spillActiveEvent);
        }
    }

    public void OpenScreen()
    {
        GameSceneManager.Instance.HandheldUi.SpillHandheldScreen.Open(this);
    }

    private void CheckTime()
    {
        // The deadline is read from the profile each time, so penalties that extend spillFailTime
        // also delay the auto-fail.
        if (hasSpill && GameTime.Time >= GameController.Instance.GameProfile.spillFailTime)
        {
            GameController.Instance.CurveBallController.SpillCurveBall.AutoFail(this);
        }
    }
}
