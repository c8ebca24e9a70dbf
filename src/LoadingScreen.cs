/*
 * Loading overlay: Open shows it and plays the fade-in, OnFadeInComplete starts a minimum display
 * time, Update then polls the load checks until every one passes, and Finish triggers the fade-out
 * whose animator states call OnFadeOutStart and Close. Without an animator the fades are skipped
 * and those steps run at once. Each callback passed to Open runs at most once per opening.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public delegate bool LoadCheck();
    public System.Action onFinished;
    public System.Action onFadeInComplete;
    public System.Action onFadeOutStart;

    [SerializeField] private float minTime = 1.0f;
    public float MinTime { get { return minTime; } }

    [SerializeField] private string transitionOutTrigger = "end";
    [SerializeField] private string initialState = "SceneView";

    private LoadCheck checkForLoaded;
    public LoadCheck CheckForLoaded { get { return checkForLoaded; } }

    private float time;
    private bool finished;
    private bool fadingIn;

    [Header("Animation")]
    [SerializeField] private Animator animator;

    public void Open(LoadCheck checkForLoaded, System.Action onFadeInComplete = null, System.Action onFadeOutStart = null, System.Action onFinished = null)
    {
        finished = false;
        fadingIn = true;
        gameObject.SetActive(true);

        this.checkForLoaded = checkForLoaded;
        this.onFadeInComplete = onFadeInComplete;
        this.onFadeOutStart = onFadeOutStart;
        this.onFinished = onFinished;

        gameObject.SetActive(true);

        if (null != animator)
        {
            // Rebind resets the animator so a reopened screen restarts from initialState.
            animator.Rebind();
            animator.Play(initialState);
        }
        else
        {
            OnFadeInComplete();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);

        if (null != onFinished)
        {
            onFinished();
        }

        onFinished = null;
        checkForLoaded = null;
    }

    private void Update()
    {
        // Polling waits for the fade-in to end, then for minTime of unscaled time after it, and
        // stops once Finish has run.
        if (Time.unscaledTime < time || finished || fadingIn)
        {
            return;
        }

        if (null == checkForLoaded)
        {
            Finish();
            return;
        }

        // Each delegate in a multicast LoadCheck is called separately, since invoking it directly
        // would return only the last one's result; any false keeps the screen open for another
        // frame.
        var checks = checkForLoaded.GetInvocationList();
        foreach (LoadCheck check in checks)
        {
            if (!check())
            {
                return;
            }
        }

        Finish();
    }

    public void Finish()
    {
        finished = true;

        if (null != animator)
        {
            animator.SetTrigger(transitionOutTrigger);
        }
        else
        {
            Close();
        }
    }

    public void OnFadeInComplete()
    {
        fadingIn = false;
        if (null != onFadeInComplete)
        {
            onFadeInComplete();
            onFadeInComplete = null;
        }

        // The minimum display time counts from the end of the fade-in and ignores Time.timeScale.
        time = Time.unscaledTime + minTime;
    }

    public void OnFadeOutStart()
    {
        if (null != onFadeOutStart)
        {
            onFadeOutStart();
            onFadeOutStart = null;
        }
    }
}
