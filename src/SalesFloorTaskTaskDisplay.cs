/*
 * Embeds the sales floor task offer inside another handheld screen instead of being a screen
 * itself. Open takes the task from a section or a target. Refresh shows the task row and a chat
 * bubble only if the task exists and is marked seen; otherwise it hides the row. Choosing the task
 * calls PerformTask with a player action and an associate action, then closes the handheld.
 */
using UnityEngine;
using ObleDor.Data;

public class SalesFloorTaskTaskDisplay : MonoBehaviour
{
    [SerializeField] private HandheldScreenTaskDisplay taskDisplay;

    private AInteractableSection section;
    private StoreTaskTarget storeTaskTarget;

    private SalesFloorTask task;
    private ChatDisplay closeChat;

    /// <summary>
    /// The owning screen calls this from its TransitionOut to return the chat bubble, if one is
    /// showing.
    /// </summary>
    public void TransitionOut()
    {
        if (null != closeChat)
        {
            Singleton<GameSceneManager>.Instance.PlayerCharacter.ReturnChatBox(closeChat);
            closeChat = null;
        }
    }

    public void Open(StoreSection section)
    {
        this.section = section;
        storeTaskTarget = null;
        task = section.StoreSectionInfo.salesFloorTask;
        Refresh();
    }

    public void Open(BackStockSection section)
    {
        this.section = section;
        storeTaskTarget = null;
        task = section.SectionInfo.salesFloorTask;
        Refresh();
    }

    public void Open(StoreTaskTarget storeTaskTarget)
    {
        this.storeTaskTarget = storeTaskTarget;
        section = null;
        task = storeTaskTarget.TargetData.salesFloorTask;
        Refresh();
    }

    private void Refresh()
    {
        if (null != task && task.seen)
        {
            taskDisplay.Open(task.buttonText, OnDoIt);
            closeChat = Singleton<GameSceneManager>.Instance.PlayerCharacter.Chat(task.description, 10f);
        }
        else
        {
            taskDisplay.Hide();
        }
    }

    private void OnDoIt()
    {
        // The section is null when the display was opened from a task target.
        Singleton<GameSceneManager>.Instance.PerformTask(DailyTaskType.SalesFloorTask, PlayerDoIt, AssociateDoIt,
            section);
        Singleton<GameSceneManager>.Instance.HandheldUi.Close();
    }

    private void PlayerDoIt()
    {
        Singleton<GameSceneManager>.Instance.PlayerTaskHandler.DoSalesFloorTask(section, task, storeTaskTarget);
    }

    /// <summary>
    /// An associate can take the task only for a store or back-stock section. A task that came from
    /// a target is just logged.
    /// </summary>
    private void AssociateDoIt(AssociateCharacter associate, bool receivingTraining)
    {
        if (section is StoreSection)
        {
            associate.AssignSalesFloorTask(section as StoreSection, task);
        }
        else if (section is BackStockSection)
        {
            associate.AssignSalesFloorTask(section as BackStockSection, task);
        }
        else
        {
            Debug.Log(
                $"Currently unable to assign sales floor task to associate with target: {storeTaskTarget}",
                associate);
        }
    }
}
