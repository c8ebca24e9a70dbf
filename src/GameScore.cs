/*
 * Tracks one score type as a whole number clamped to its bounds in GameProperties and announces
 * changes through the event managers of GameController and GameSceneManager, each only while it is
 * active. Add and Reset both go through Set, which clamps and sends a string event named for the
 * score type; Add then also sends a GameScoreEvent carrying the requested amount.
 */
using Newtonsoft.Json;
using UnityEngine;

public class GameScoreEvent
{
    public ScoreType scoreType;
    public int amount;

    public GameScoreEvent(ScoreType scoreType, int amount)
    {
        this.scoreType = scoreType;
        this.amount = amount;
    }
}

public class UpdateScoreEvent
{
    public ScoreType scoreType;

    public UpdateScoreEvent(ScoreType scoreType)
    {
        this.scoreType = scoreType;
    }
}

[System.Serializable]
public class GameScore
{
    public const string SalesScoreChanged = "salesChanged";
    public const string OscaScoreChanged = "oscaChanged";
    public const string CffScoreChanged = "cffChanged";

    [SerializeField, JsonProperty] private int score;
    [SerializeField, JsonProperty] private ScoreType scoreType;

    public GameScore() { }

    public GameScore(ScoreType scoreType)
    {
        this.scoreType = scoreType;
    }

    /// <summary>
    /// Bounds are read from the shared GameProperties instance on each access; a score type not
    /// listed gets 0 for both Min and Max, so its score is always clamped to 0.
    /// </summary>
    [JsonIgnore] public int Min
    {
        get
        {
            switch (scoreType)
            {
                case ScoreType.Sales: return GameProperties.Instance.salesScoreMin;
                case ScoreType.Osca: return GameProperties.Instance.oscaMin;
                case ScoreType.CFF: return GameProperties.Instance.cffMin;
                default: return 0;
            } 
        }
    }
    [JsonIgnore] public int Max
    {
        get
        {
            switch (scoreType)
            {
                case ScoreType.Sales: return GameProperties.Instance.salesScoreMax;
                case ScoreType.Osca: return GameProperties.Instance.oscaMax;
                case ScoreType.CFF: return GameProperties.Instance.cffMax;
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Fraction view of the stored whole number, for example 75 reads as 0.75.
    /// </summary>
    [JsonIgnore] public float Score => score / 100f;
    [JsonIgnore] public int WholeScore => score;

    public void Reset()
    {
        Set(Min);
    }

    public void Add(int amount, bool sendEv = true)
    {
        // Always passes true to Set, so the string change event is sent even when sendEv is false;
        // sendEv only controls the GameScoreEvent. Example: score 95 with Max 100, Add(10) stores
        // 100, but the event carries 10.
        Set((score + amount), true);

        if(sendEv)
            SendEv(amount);
    }

    private void Set(int amount, bool sendEv = true)
    {
        score = Mathf.Clamp(amount, Min, Max);

        if(sendEv)
            SendEv();
    }

    private void SendEv()
    {
        string scoreChanged;
        switch (scoreType)
        {
            case ScoreType.Sales:
                scoreChanged = SalesScoreChanged; break;
            case ScoreType.Osca:
                scoreChanged = OscaScoreChanged; break;
            case ScoreType.CFF:
                scoreChanged = CffScoreChanged; break;
            default:
                // Other score types send no event.
                return;
        }
        if (GameController.IsActive)
        {
            GameController.Instance.EventManager.SendEvent(scoreChanged);
        }

        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.SendEvent(scoreChanged);
        }
    }

    private void SendEv(int amount)
    {
        GameScoreEvent ev = new GameScoreEvent(scoreType, amount);
        if (GameController.IsActive)
        {
            GameController.Instance.EventManager.SendEvent(ev);
        }

        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.SendEvent(ev);
        }
    }
}
