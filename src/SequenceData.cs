/*
 * Names one step of a task sequence and lists the task types allowed during it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SequenceData
{
    public string name;
    public List<DailyTaskType> allowedTasks;

    public bool IsWithinSequence(DailyTaskType taskType) {
        return allowedTasks.Contains(taskType);
    }
}
