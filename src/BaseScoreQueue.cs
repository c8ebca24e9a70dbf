/*
 * Throttles score popups so that at most one starts per delay interval. Enqueue shows a popup at
 * once if the gap since the last one has passed, and otherwise stores it. Update releases one
 * stored item per frame once the gap has expired. Display takes the popup from the shared pool,
 * parents it here, plays it and moves the next allowed time forward.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Queuing display of scores earned in game.
/// </summary>
public abstract class BaseScoreQueue : MonoBehaviour
{
    protected float next = 0f;
    
    [SerializeField] protected float updateDelay = 1.0f;
    [SerializeField] protected float delay = 1.0f;

    protected Queue<QueueItem> queue = new Queue<QueueItem>();

    protected void Update()
    {
        if (Time.time > next && queue.Count > 0)
        {
            var item = queue.Dequeue();
            Display(item.prefab, item.scoreType, item.amount);
        }
    }

    protected void Enqueue(PlayerScoreItem prefab, float amount, ScoreType scoreType)
    {
        if (Time.time > next)
        {
            Display(prefab, scoreType, amount);
        }
        else
        {
            queue.Enqueue(new QueueItem(prefab, scoreType, amount));
        }
    }

    protected virtual void Display(PlayerScoreItem prefab, ScoreType scoreType, float amount)
    {
        var popup = GameObjectPool.Instance.Load<PlayerScoreItem>(prefab);
        popup.transform.SetParent(transform, false);
        popup.Play(amount);
        // Only Display moves next, so popups shown directly and popups taken from the queue are
        // both spaced by delay seconds; e.g. a popup shown at 10.0 with delay 1 holds later popups
        // in the queue until Time.time passes 11.0.
        next = Time.time + delay;
    }

    protected struct QueueItem
    {
        public PlayerScoreItem prefab;
        public ScoreType scoreType;
        public float amount;

        public QueueItem(PlayerScoreItem prefab, ScoreType scoreType, float amount)
        {
            this.prefab = prefab;
            this.scoreType = scoreType;
            this.amount = amount;
        }
    }
}
