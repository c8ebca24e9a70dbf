/*
 * Serializable routine records: a task type, a colour string and an array of integer start and end
 * times.
 */
using System;

[Serializable]
public class DailyRoutineData
{
    public DailyTaskType taskType;
    public string color;
    public DailyRoutineDataSchedule[] schedule;
}

[Serializable]
public class DailyRoutineDataSchedule
{
    public int startTime;
    public int endTime;

    public DailyRoutineDataSchedule()
    {
        // The parameterless constructor yields an empty window, 0 to 0.
        startTime = endTime = 0;
    }

    public DailyRoutineDataSchedule(int startTime, int endTime)
    {
        this.startTime = startTime;
        this.endTime = endTime;
    }
}
