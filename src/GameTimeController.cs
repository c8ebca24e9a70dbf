/*
 * Drives GameTime from Unity's frame loop, advancing the game clock one minute each time timeRate
 * seconds of scaled time pass. Pausing disables the component, which stops Update, and sets
 * Time.timeScale to 0; the stored timeScale is restored when it runs again. Acceleration raises
 * Time.timeScale either until changed or, through a coroutine, for a fixed real-time length.
 */
using System.Collections;
using UnityEngine;

public class GameTimeController : MonoBehaviour
{
    private float nextIncrement;

    public bool IsRunning
    {
        get { return enabled; }
        set
        {
            enabled = value;
            Time.timeScale = enabled ? timeScale : 0f;
        }
    }
    public bool IsPaused
    {
        get { return !enabled; }
        set
        {
            enabled = !value;
            Time.timeScale = enabled ? timeScale : 0f;
        }
    }

    private GameProperties gameProperties;

    private Coroutine accelerationCoroutine;

    private float timeScale = 1f;

    private void Start()
    {
        gameProperties = GameProperties.Instance;
        nextIncrement = gameProperties.timeRate;
    }

    private void Update()
    {
        nextIncrement -= Time.deltaTime;
        // At most one minute is added per frame; any overshoot stays in nextIncrement and shortens
        // the next wait.
        if (nextIncrement <= 0f)
        {
            GameTime.Increment();
            nextIncrement += gameProperties.timeRate;
        }

        // Fraction of the current minute that has elapsed: timeRate 2 with 0.5 left gives 0.75.
        GameTime.SetMinutePercent(1f - (nextIncrement / gameProperties.timeRate));
    }

    public void ResetTime()
    {
        GameTime.Reset();
        ResetIncrement();
    }

    public void SetTime(int time)
    {
        GameTime.SetTime(time);
        ResetIncrement();
    }

    public void ResetIncrement()
    {
        // gameProperties is assigned in Start, so before Start runs the countdown keeps its old
        // value.
        if(gameProperties != null)
        {
            nextIncrement = gameProperties.timeRate;
        }
    }

    public void SetTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
        if (IsPaused == false)
        {
            Time.timeScale = timeScale;
        }
    }

    public void Accelerate(float length, int ticks)
    {
        var timePassed = ticks * gameProperties.timeRate;
        // The scale makes the given ticks pass in length real seconds: timeRate 1, 30 ticks over 3
        // seconds gives scale 10.
        accelerationCoroutine = StartCoroutine(_Accelerate(length, (timePassed / length)));
    }

    public void Accelerate(float scale)
    {
        Time.timeScale = timeScale = scale;
    }

    private IEnumerator _Accelerate(float length, float scale)
    {
        Time.timeScale = scale;
        // Realtime wait, so the raised scale does not shorten it.
        yield return new WaitForSecondsRealtime(length);
        Time.timeScale = IsPaused ? 0f : timeScale;
        accelerationCoroutine = null;
    }

    public void StopAcceleration()
    {
        Time.timeScale = timeScale = 1f;
        if(accelerationCoroutine != null)
        {
            StopCoroutine(accelerationCoroutine);
            accelerationCoroutine = null;
        }
    }
}
