/*
 * Tunable daily task settings per department: weighted choices of shift length in minutes and
 * min-max ranges for task counts, each drawn with Unity's random generator.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyTaskMinutes
{
    public float weight;
    public int minutes;
}

[Serializable]
public struct DailyTaskCount
{
    public int min;
    public int max;
    public float weight;

    public int GetRandom()
    {
        // The int overload excludes its upper bound, so max + 1 makes max reachable; min 2, max 4
        // yields 2, 3 or 4.
        return UnityEngine.Random.Range(min, max + 1);
    }
}

[Serializable]
public class DailyDepartmentTasks
{
    public float fillOutsAisleChance;
    public DailyTaskCount priceChanges;
    public DailyTaskCount capBins;
    public DailyTaskCount inventoryOverstck;
    public DailyTaskCount salesFloorTask;
    public DailyTaskCount processCvp;
    public System.Collections.Generic.List<string> sectionWorkAisles;
    public int sectionWorkMax;

    public DailyTaskMinutes[] firstDay;
    public DailyTaskMinutes[] standardDay;
    public int GetMinutes(bool firstDay)
    {
        var minutes = firstDay ? this.firstDay : standardDay;
        float weightTotal = 0;
        foreach (var m in minutes)
        {
            weightTotal += m.weight;
        }

        // Weighted pick: with weights 1 and 3 and a draw of 2.5, the first entry is skipped (2.5 >
        // 1), the draw becomes 1.5, and the second entry's minutes are returned.
        var randomValue = UnityEngine.Random.Range(0f, weightTotal);
        foreach (var m in minutes)
        {
            if (randomValue <= m.weight)
            {
                return m.minutes;
            }
            else
            {
                randomValue -= m.weight;
            }
        }

        // Used if float rounding leaves the draw past every weight; at least one entry must exist.
        return minutes[0].minutes;
    }
}
