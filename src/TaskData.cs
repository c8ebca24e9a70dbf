/*
 * Schedules one task on a target by start and completion times and reports its duration and
 * progress. Until the task starts, each TimeUpdated call slides the whole window one step later.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class TaskData
{
    /// <summary>
    /// Tasks of these types keep their scheduled times even while not started.
    /// </summary>
    private static readonly List<DailyTaskType> IgnoreTimeUpdates = new List<DailyTaskType> { 
        DailyTaskType.Register, 
        DailyTaskType.Lunch,
        DailyTaskType.AssistCurveBall,
        DailyTaskType.LargeItem
    };

    public string targetId;
    public StoreTargetType targetType = StoreTargetType.Section;
    public int startTime;
    public int completionTime;
    public DailyTaskType taskType;
    public bool started;

    public TaskData() {}

    public TaskData(string targetId, StoreTargetType targetType, int startTime, int completionTime, DailyTaskType taskType) {
        this.targetId = targetId;
        this.targetType = targetType;
        this.startTime = startTime;
        this.completionTime = completionTime;
        this.taskType = taskType;
    }

    [JsonIgnore]
    public int Time {
        get {
            // A completion time earlier than the start gives 0.
            return Mathf.Max(completionTime - startTime, 0);
        }
    }

    [JsonIgnore]
    public float PercentComplete { 
        get {
            if (!started) {
                return 0;
            }
            
            float total = completionTime - startTime;
            if (total == 0) {
                return 0;
            }
            // Example: start 10, completion 14, time 12 and MinutePercent 0.5 give 2.5 / 5 = 0.5.
            // The +1 counts the completion step itself.
            float current = (GameTime.Time - startTime) + GameTime.MinutePercent;

            return current / ( total + 1 );
        }
    }

    /// <summary>
    /// To prevent a task from preventing the game from progressing.
    /// </summary>
    [JsonIgnore] public bool IsInterruptable {
        get => DailyTaskType.Register == taskType;
    }

    /// <summary>
    /// Moving both ends together keeps Time unchanged.
    /// </summary>
    public void TimeUpdated() {
        if (!started && !IgnoreTimeUpdates.Contains(taskType)) {
            ++startTime;
            ++completionTime;
        }
    }
}
