/*
 * Turns game score events into queued score popups: it subscribes once GameController exists,
 * picks the prefab for the event's score type, and hands it to the base queue. Each displayed item
 * also schedules an UpdateScoreEvent on GameSceneManager after updateDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

public class PlayerScoreQueue : BaseScoreQueue
{
    [SerializeField] private PlayerScoreItem salesPrefab;
    [SerializeField] private PlayerScoreItem oscaPrefab;
    [SerializeField] private PlayerScoreItem cffPrefab;

    private IEnumerator Start()
    {
        while(!Singleton<GameController>.IsActive)
        {
            yield return null;
        }

        var gameController = Singleton<GameController>.Instance;

        gameController.EventManager.AddListener<GameScoreEvent>(OnGameScoreEvent);
    }

    private void OnDestroy()
    {
        if (Singleton<GameController>.IsActive)
        {
            Singleton<GameController>.Instance.EventManager.RemoveListener<GameScoreEvent>(OnGameScoreEvent);
        }
    }

    private void OnGameScoreEvent(GameScoreEvent ev)
    {
        // Score events arriving after game time is over are dropped.
        if (GameTime.IsTimeOver)
        {
            return;
        }
        
        PlayerScoreItem prefab = null;

        switch (ev.scoreType)
        {
            case ScoreType.Sales:
                prefab = salesPrefab;
                break;
            case ScoreType.Osca:
                prefab = oscaPrefab;
                break;
            case ScoreType.CFF:
                prefab = cffPrefab;
                break;
            default:
                // don't create a score - it's an Invalid score event
                return;
        }

        Enqueue(prefab, ev.amount, ev.scoreType);
    }

    protected override void Display(PlayerScoreItem prefab, ScoreType scoreType, float amount)
    {
        base.Display(prefab, scoreType, amount);

        // Started on this object, so the delayed update event is not sent if this object is
        // disabled or destroyed first.
        StartCoroutine(SendUpdateEvent(scoreType));
    }

    private IEnumerator SendUpdateEvent(ScoreType scoreType)
    {
        yield return new WaitForSeconds(updateDelay);

        Singleton<GameSceneManager>.Instance.EventManager.SendEvent(new UpdateScoreEvent(scoreType));
    }

    [ContextMenu("Test")]
    public void Test()
    {
        PlayerScoreItem prefab = null;
        // Random.Range with floats includes both ends; e.g. a roll of 1.7 picks the Osca prefab,
        // and exactly 1 or 2 falls into the lower bucket.
        float roll = Random.Range(0, 3f);
        
        if (roll <= 1) prefab = salesPrefab;
        else if (roll <= 2) prefab = oscaPrefab;
        else prefab = cffPrefab;
        
        // Test items carry amount 1 and ScoreType.Invalid whatever prefab was rolled.
        Enqueue(prefab,  1, ScoreType.Invalid);
    }
}
