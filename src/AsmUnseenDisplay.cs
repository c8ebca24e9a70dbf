/*
 * Shows how many active ASM tasks are still unseen, hiding the badge when none are. A Start
 * coroutine waits for both the scene manager and the game controller, subscribes Refresh to the
 * task-added and task-seen events, then refreshes once. Refresh recounts the profile's task list
 * each time rather than keeping a running total. OnDestroy unsubscribes only while the scene
 * manager is still active.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class AsmUnseenDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private TextMeshProUGUI countDisplay;

    /// <summary>
    /// Editor-time default: with no root assigned, the badge toggles this object itself.
    /// </summary>
    private void OnValidate()
    {
        if (null == root)
        {
            root = gameObject;
        }
    }

    private System.Collections.IEnumerator Start()
    {
        // Both singletons are used below (events from one, the profile from the other), so
        // listening can't start until both exist.
        while (!Singleton<GameSceneManager>.IsActive || !Singleton<GameController>.IsActive)
        {
            yield return null;
        }

        Singleton<GameSceneManager>.Instance.EventManager.AddListener("asmTaskAdded", Refresh);
        Singleton<GameSceneManager>.Instance.EventManager.AddListener("asmTaskSeen", Refresh);

        Refresh();
    }

    private void OnDestroy()
    {
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("asmTaskAdded", Refresh);
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("asmTaskSeen", Refresh);
        }
    }

    private void Refresh()
    {
        List<AsmTask> tasks = Singleton<GameController>.Instance.GameProfile.activeAsmTasks;

        int count = 0;

        foreach (AsmTask task in tasks)
        {
            if (!task.seen)
            {
                count++;
            }
        }

        // Hiding comes first; the text is rewritten only for a positive count, so a hidden badge
        // keeps its last number.
        root.SetActive(0 != count);

        if (count > 0)
        {
            countDisplay.text = count.ToString();
        }
    }
}
