/*
 * Shows one of the sales, OSCA or CFF scores from the game controller, chosen by scoreType. Start
 * waits for the controller, subscribes to score update events when a scene manager is active, and
 * refreshes once. Later events cause a refresh only when their score type matches. The whole part
 * of the score goes into the text, and the fractional part is tweened into the progress bar.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;
using ObleDor.Math;

/// <summary>
/// Handles displaying and tweening score for sales, osca, and cff.
/// </summary>
public class ScoreDisplay : MonoBehaviour
{

    [SerializeField] private ScoreType scoreType = ScoreType.Sales;
    [SerializeField] private TextMeshProUGUI textField = null;
    [SerializeField] private Slider percentProgressBar = null;
    
    [SerializeField] private string Format = "{0:N0}%";

    [SerializeField] private float percentTweenTime = 0.5f;
    [SerializeField] private EaseType percentTweenEase = EaseType.QuadOut;
    
    #region Unity Methods

    private IEnumerator Start()
    {
        while (!GameController.IsActive)
        {
            yield return null;
        }
        
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.AddListener<UpdateScoreEvent>(OnUpdateScoreEv);
        }

        Refresh();
    }

    #endregion

    #region Clean Up

    private void OnDestroy()
    {
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.RemoveListener<UpdateScoreEvent>(OnUpdateScoreEv);
        }
    }

    #endregion

    #region Public Methods

    public void Refresh()
    {
        // Score types without a case, such as Invalid, show 0.
        float currentScore = 0.0f;
        switch (scoreType)
        {
            case ScoreType.Sales:
                currentScore = GameController.Instance.SalesScore;
                break;
            
            case ScoreType.Osca:
                currentScore = GameController.Instance.OscaScore;
                break;

            case ScoreType.CFF:
                currentScore = GameController.Instance.CffScore;
                break;
        }

        var floor = Mathf.Floor(currentScore);
        if (null != textField)
        {
            textField.text = string.Format(Format, floor);
        }

        if(null != percentProgressBar)
        {
            // For a score of 7.4 the text shows 7% and the bar tweens from its current value
            // toward 0.4.
            var percent = currentScore - floor;
            // Each Refresh starts a new tween from wherever the bar is, without stopping a tween
            // that is already running.
            StartCoroutine(EaseUtil.Tween_IgnoreTimeScale(percentProgressBar.value, percent, percentTweenTime, percentTweenEase, OnPercentTween));
        }
    }

    #endregion

    #region Internal Methods & Event Handlers

    private void OnUpdateScoreEv(UpdateScoreEvent ev)
    {
        if (scoreType == ev.scoreType)
        {
            Refresh();
        }
    }

    private void OnPercentTween(float v)
    {
        percentProgressBar.value = v;
    }

    #endregion
}
