/*
 * Steps through the intro panels of the department the profile is managing. Open deactivates every
 * department intro, activates the matching one, resets the animator and shows panel 0. Forward and
 * Back move currentIdx and redraw after a tiny realtime delay. Stepping past the last panel closes
 * with a turn-off animation, then either runs the callback given to Open once or continues the
 * scene's beginning state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using ObleDor.Data;

public class IntroUI : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI titleField;
    [SerializeField] private Animator targetAnimator;
    [SerializeField] private Button backButton;
    [SerializeField] private Button forwardButton;
    [SerializeField] private TextMeshProUGUI forwardButtonTextField;

    /// <summary>
    /// Seconds between setting the turn-off trigger and deactivating, long enough for the closing
    /// animation to play.
    /// </summary>
    [SerializeField] private float closeDelay = .5f;

    [SerializeField] private string forwardText = "Next";
    [SerializeField] private string endText = "End";

    [SerializeField] private DepartmentIntroUI[] departmentIntroUIs;

    /// <summary>
    /// Index into panels of the panel being shown.
    /// </summary>
    private int currentIdx;
    private Action onFinish;

    private DepartmentIntroPanelUI[] panels;
    private DepartmentIntroPanelUI activePanel;

    private void OnValidate() {
        if(null == targetAnimator) {
            targetAnimator = GetComponent<Animator>();
        }
    }

    [ContextMenu("Open")]
    public void Open(Action onFinish = null) {
        this.onFinish = onFinish;
        foreach(var dui in departmentIntroUIs) {
            dui.Deactivate();
        }

        panels = GetPanels();
        if(null == panels || panels.Length == 0) {
            Debug.LogError("Invalid intro, department: " + Singleton<GameController>.Instance.GameProfile.managingDepartment);
        }

        gameObject.SetActive(true);
        if(null != targetAnimator) {
            // Rebind resets the animator to its default state so a reopened intro plays from the
            // start.
            targetAnimator.Rebind();
        }
        currentIdx = 0;
        _Refresh();
    }

    /// <summary>
    /// Returns the panels of the first intro whose department matches the profile and activates
    /// that intro; returns null when none matches.
    /// </summary>
    private DepartmentIntroPanelUI[] GetPanels() {
        var dep = Singleton<GameController>.Instance.GameProfile.managingDepartment;
        foreach(var dui in departmentIntroUIs) {
            if(dui.Department == dep) {
                dui.Activate();
                return dui.Panels;
            }
        }
        return null;
    }

    public void Close() {
        if(null != targetAnimator) {
            targetAnimator.SetTrigger(AnimUtil.TurnOffHash);
        }
        StartCoroutine(CoroutineUtil.InvokeRealtime(_Close, closeDelay));
    }

    private void _Close() {
        gameObject.SetActive(false);
        // Without a callback the scene's beginning state continues; a callback is cleared after
        // its single use, so a later close falls back to the default.
        if(null == onFinish) {
            Singleton<GameSceneManager>.Instance.ContinueBeginningState();
        } else {
            onFinish();
            onFinish = null;
        }
    }

    public void Forward() {
        currentIdx++;
        // With 3 panels, Forward from index 2 gives 3, which is >= 3, so the intro closes instead
        // of redrawing.
        if(currentIdx >= panels.Length) {
            Close();
            return;
        }
        Refresh();
    }

    public void Back() {
        currentIdx--;
        Refresh();
    }

    private void Refresh() {
        StartCoroutine(CoroutineUtil.InvokeRealtime(_Refresh, .01f));
    }

    private void _Refresh() {
        if(null != activePanel) {
            activePanel.Toggle(false);
            activePanel = null;
        }
        // Back from index 0 gives -1, which is clamped to 0, so the first panel stays shown.
        currentIdx = Mathf.Clamp(currentIdx, 0, panels.Length);
        // On the last panel the forward button reads endText, since the next Forward will close.
        bool last = currentIdx == panels.Length - 1;
        activePanel = panels[currentIdx];
        activePanel.Toggle(true);
        titleField.text = activePanel.Title;
        // Back is enabled only from the second panel on.
        backButton.interactable = currentIdx > 0;
        forwardButtonTextField.text = last ? endText : forwardText;
    }
}
