/*
 * A handheld screen offering one sales floor task, which comes from a store section, a back-stock
 * section or a task target. Each Open overload stores its source, clears the other source, and
 * reads the task from it. Refresh then sets the button label, shows the task description in a
 * player chat bubble, and opens the screen. TransitionOut returns that bubble to the player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Audio;
using ObleDor.Data;

public class
    SalesFloorTaskHandheldScreen
    : HandheldScreen
{
    public const string HandheldName = "salesFloorTask";

    [SerializeField] private TextMeshProUGUI salesFloorTaskButtonText;

    private AInteractableSection section;
    private StoreTaskTarget storeTaskTarget;

    private SalesFloorTask task;
    private ChatDisplay closeChat;


    public override string ScreenName => HandheldName;

    public override void TransitionOut()
    {
        base.TransitionOut();

        if (null != closeChat)
        {
            gameSceneManager.PlayerCharacter.ReturnChatBox(closeChat);
            closeChat = null;
        }
    }

    public void OnSalesFloorTask()
    {
        // Passes both the section and the target; which one is null depends on the Open overload
        // that ran last.
        gameSceneManager.PlayerTaskHandler.DoSalesFloorTask(section, task, storeTaskTarget);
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
        salesFloorTaskButtonText.text = task.buttonText;
        closeChat = gameSceneManager.PlayerCharacter.Chat(task.description);
        handheldUI.Open(this);
    }
}
