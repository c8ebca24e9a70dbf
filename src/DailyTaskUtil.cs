/*
 * Reports whether a daily assignment puts the worker on the register, either with or without
 * lunch.
 */
using UnityEngine;

public static class DailyTaskUtil
{
    public static bool HasRegisterAssignment(DailyAssignment assignemnt)
    {
        return assignemnt == DailyAssignment.Register ||
            DailyAssignment.RegisterLunch == assignemnt;
    }
}
