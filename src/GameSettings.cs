/*
 * Holds global pause, tutorial and input flags as static properties; setting any of the three
 * invokes its matching callback with the new value, even when that value is unchanged, so
 * subscribers must cope with repeats. Cheering is a plain flag with no callback, and
 * AvailableDepartments lists the departments on offer.
 */
using System;
using System.Collections.Generic;

public static class GameSettings
{
    private static bool isPaused = false;
    public static Action<bool> onPausedState;
    public static bool IsPaused
    {
        get { return isPaused; }
        set
        {
            isPaused = value;
            if(onPausedState != null) onPausedState.Invoke(isPaused);
        }
    }

    private static bool isTutorial = false;
    public static Action<bool> onTutorialState;
    public static bool IsTutorial
    {
        get { return isTutorial; }
        set
        {
            isTutorial = value;
            if (onTutorialState != null) onTutorialState.Invoke(isTutorial);
        }
    }

    private static bool allowInput = false;
    public static Action<bool> onAllowInputState;
    public static bool AllowInput
    {
        get { return allowInput; }
        set
        {
            allowInput = value;
            if (onAllowInputState != null) onAllowInputState.Invoke(allowInput);
        }
    }

    private static bool cheering = false;
    public static bool Cheering
    {
        get { return cheering; }
        set
        {
            cheering = value;
        }
    }

    public static readonly List<Department> AvailableDepartments = new List<Department>
    {
        Department.GroceryDryGoods,
        Department.LawnGarden
    };
}
