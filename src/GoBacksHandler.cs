/*
 * Places a "goBacks" indicator over this object once the game is ready, unless the profile already
 * has go-backs completed for this same department, in which case the object is simply hidden.
 * Tapping the indicator opens the handheld go-backs screen with this handler as its argument.
 * GoBacksFinished returns the indicator and hides the object.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

[RequireComponent(typeof(InteractableObject))]
public class GoBacksHandler : MonoBehaviour {
    public const string GoBacksIndicator = "goBacks";

    [SerializeField] private Department department;

    [SerializeField] private InteractionBlock interaction;
    public InteractionBlock Interaction {
        get {
            return interaction;
        }
    }

    [SerializeField] private Vector3 indicatorOffset;

    private InteractableObject interactableObject;
    public InteractableObject InteractableObject {
        get {
            return interactableObject;
        }
    }

    private Indicator indicator;

    /// <summary>
    /// Runs in the editor so the serialized reference is filled in ahead of time; Awake repeats the
    /// lookup for instances where it is still null.
    /// </summary>
    private void OnValidate() {
        if(null == interactableObject) {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    private void Awake() {
        if(null == interactableObject) {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    private IEnumerator Start() {
        // The loop exits as soon as either singleton is active, and the extra yield below gives
        // one more frame before the profile is read.
        while(!Singleton<GameController>.IsActive && !Singleton<GameSceneManager>.IsActive) {
            yield return null;
        }
        yield return null;
        var profile = Singleton<GameController>.Instance.GameProfile;
        // Both conditions must hold to hide; a completed go-back for another department still gets
        // an indicator here.
        if(profile.completedGoBacks && profile.managingDepartment == department) {
            gameObject.SetActive(false);
        } else {
            indicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(GoBacksIndicator, transform, indicatorOffset, OpenScreen);
        }
    }

    private void OpenScreen() {
        Singleton<GameSceneManager>.Instance.HandheldUi.GoBacksHandheldScreen.Open(this);
    }

    public void GoBacksFinished() {
        // The indicator may be null if Start hid the object instead of creating one, or if this
        // method already ran.
        if(null != indicator) {
            indicator.Return();
            indicator = null;
        }
        gameObject.SetActive(false);
    }
}
