/*
 * Runs the large item curve ball. A customer needs help with a heavy item, and the player chooses
 * helpers through the select-associate screen before a fail time passes. Begin sets up the item,
 * customer, weight and register on the profile, then opens the assistance popup, waiting until the
 * player is available if needed. Assigning helpers clears the fail time. ContinueWithCustomer sets
 * a completion time, which OnTimeUpdate turns into Success. If the fail time passes first, the
 * curve ball fails. Profile fields use -1 to mean a time is not set, and the helper id "Player"
 * stands for the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

public class LargeItemCurveBall : ACurveBallBase, IValidateSelectAssociate
{
    public override float Chance => gameProperties.largeItemChance;

    public override int PenaltyTimer => 0;

    public override bool HasPenaltyTimer => false;

    /// <summary>
    /// Offered only when the department has a valid large item type, at least one worker is free
    /// (an associate or the player), and some front section holds a large item.
    /// </summary>
    public override bool CanDoCurveball()
    {
        if (gameController.DepartmentProperties.largeItemType != LargeItemType.Invalid)
        {
            int workersAvailable = CalculateWorkersAvailable();

            List<StoreSectionInfo> frontSections = gameController.GetDepartmentData().frontSections;
            bool containsLargeItemSection = false;
            foreach (StoreSectionInfo section in frontSections)
            {
                if (section.containsLargeItem)
                {
                    containsLargeItemSection = true;
                    break;
                }
            }

            return workersAvailable > 0 && containsLargeItemSection;
        }
        return false;
    }

    private int CalculateWorkersAvailable()
    {
        int workers = 0;
        List<AssociateCharacter> associates = gameSceneManager.Associates;
        foreach (AssociateCharacter associate in associates)
        {
            if (associate.AvailableForTask)
            {
                workers++;
            }
        }

        if (gameSceneManager.IsPlayerAvailable)
        {
            workers++;
        }

        return workers;
    }

    public override void Penalize()
    {
        //nothing happens when time is up (time goes forward)
    }

    public override void Begin()
    {
        Debug.Log("Starting Large Item curve ball");

        StoreData.StoreDepartmentData storeData = gameController.GetDepartmentData();
        PlayerWorking = false;

        List<StoreSectionInfo> frontSections = storeData.frontSections;
        List<StoreSectionInfo> itemSections = new List<StoreSectionInfo>();
        foreach (StoreSectionInfo section in frontSections)
        {
            if (section.containsLargeItem)
            {
                itemSections.Add(section);
            }
        }

        // Only the HeavyItem type ties the task to a section. Begin picks from sections that hold
        // a large item, which CanDoCurveball has just confirmed exist.
        if (gameController.DepartmentProperties.largeItemType == LargeItemType.HeavyItem)
        {
            StoreSectionInfo info = itemSections[Random.Range(0, itemSections.Count)];
            gameProfile.largeItemSectionId = info.id;
        }
        else
        {
            gameProfile.largeItemSectionId = null;
        }

        gameProfile.largeItemFailTime = GameTime.Time + gameProperties.largeItemWaitTime;
        CustomerData customer = gameController.SpawnCustomerForLargeItem();
        gameProfile.largeItemCustomerId = customer.id;

        if (gameController.IsManagingScene)
        {
            gameSceneManager.SpawnCustomer(customer);
        }

        // The integer overload of Random.Range excludes its upper bound. The light branch gives 1
        // to 4, so 10 to 40 after scaling, and the heavy branch gives 5 to 10, so 50 to 100.
        int weight = 0;
        if (Random.value <= gameProperties.largeItemUnder50Chance)
        {
            weight = Random.Range(1, 5);
        }
        else
        {
            weight = Random.Range(5, 11);
        }

        weight *= 10;
        gameProfile.largeItemWeight = weight;
        gameProfile.largeItemRegister = storeData.registers[Random.Range(0, storeData.registers.Length)].guid;

        if (gameSceneManager.IsPlayerAvailable)
        {
            OpenPopup();
        }
        else
        {
            StartCoroutine(WaitForPlayer());
        }

        if (null != gameSceneManager.Coordinator && null != gameSceneManager.Coordinator.LargeItemCoordinator)
        {
            gameSceneManager.Coordinator.LargeItemCoordinator.Begin();
        }
    }

    /// <summary>
    /// Waits until the player is free, then two more seconds. The fail time is reset so the wait
    /// does not use up the customer's waiting time.
    /// </summary>
    private IEnumerator WaitForPlayer()
    {
        while (!gameSceneManager.IsPlayerAvailable)
        {
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        gameProfile.largeItemFailTime = GameTime.Time + gameProperties.largeItemWaitTime;
        OpenPopup();
    }

    private void OpenPopup()
    {
        gameSceneManager.EnqueuePopup(gameSceneManager.CustomerAssistancePopup);
    }

    public void Help(AssociateCharacter[] associates, bool player)
    {

    }

    /// <summary>
    /// Each recorded helper is restored before the CFF score is given. CleanUp then clears the
    /// customer's tag and the profile's large item state.
    /// </summary>
    public void Success()
    {
        if (gameProfile.largeItemAssociates != null)
        {
            foreach (string id in gameProfile.largeItemAssociates)
            {
                RestoreAssociate(id);
            }
        }

        gameController.FinishedTask("Large Item", 0, 0, gameController.GetTaskScores().largeItemCffScore, true, true);
        CleanUp();

        Finished();
    }

    /// <summary>
    /// "Player" is the same marker OnAssignAssociates uses when the selection contains null. Any
    /// other id is looked up as an associate and skipped if it is not found.
    /// </summary>
    private void RestoreAssociate(string id)
    {
        if (id == "Player")
        {
            gameSceneManager.PlayerCharacter.gameObject.SetActive(true);
            gameSceneManager.PlayerCharacter.FinishedHelpingCustomer();
            gameSceneManager.FinishedAction();
        }
        else
        {
            AssociateCharacter associate = gameSceneManager.GetAssociate(id);
            if (null != associate)
            {
                associate.gameObject.SetActive(true);
                associate.FinishTask();
            }
        }
    }

    public void AutoFail()
    {
        Fail();
    }

    /// <summary>
    /// If the player was among the helpers, their action is ended first. The large item then fails,
    /// and the fallen associate is turned into the active associate slip curve ball.
    /// </summary>
    public void AssociateSlip(Character associate)
    {
        foreach (string id in gameProfile.largeItemAssociates)
        {
            if ("Player" == id)
            {
                gameSceneManager.FinishedAction();
            }
        }

        Fail();
        curveBallController.AssociateSlipCurveBall.ConvertToAssociateSlip(associate);
    }

    public override void Fail()
    {
        gameController.Penalize("Large Item Fail", 0, 0, gameController.GetTaskScores().largeItemCffPenalty);
        CleanUp();

        Finished();
    }

    protected void CleanUp()
    {
        BaseCustomerCharacter customer = gameSceneManager.GetCustomer(gameController.GameProfile.largeItemCustomerId);
        if (null != customer)
        {
            customer.CustomerData.currentCurveBall = CustomerCurveBallType.None;
            customer.CheckIndicator();
        }
        gameController.GameProfile.CleanUpLargeItem();
        if (null != gameSceneManager.Coordinator && null != gameSceneManager.Coordinator.LargeItemCoordinator)
        {
            gameSceneManager.Coordinator.LargeItemCoordinator.StopProcess();
        }
    }

    /// <summary>
    /// Both times are checked on each tick, and -1 disables a check. OnAssignAssociates sets the
    /// fail time to -1, so once helpers are assigned only completion can end the task.
    /// </summary>
    public override void OnTimeUpdate()
    {
        if (gameProfile.largeItemCompletionTime != -1 && GameTime.Time >= gameProfile.largeItemCompletionTime)
        {
            Success();
        }

        if (gameProfile.largeItemFailTime != -1 && GameTime.Time >= gameProfile.largeItemFailTime)
        {
            AutoFail();
        }
    }

    public void OpenSelectAssistanceScreen()
    {
        string text = string.Format(gameProperties.largeItemAssistText, gameProfile.largeItemWeight);
        gameSceneManager.SelectAssociateUI.OpenSelectAssistance(text, 2, OnAssignAssociates, this, null);
    }

    /// <summary>
    /// Rebuilds the helper list from the selection, storing "Player" for a null entry and the guid
    /// otherwise. It advances the coordinator, assigns each helper, then turns off the auto-fail.
    /// </summary>
    private void OnAssignAssociates(List<AssociateData> associates)
    {
        if (gameProfile.largeItemAssociates == null)
        {
            gameProfile.largeItemAssociates = new List<string>(2);
        }

        List<string> largeItemAssociates = gameProfile.largeItemAssociates;
        largeItemAssociates.Clear();
        for (int i = 0; i < associates.Count; i++)
        {
            AssociateData associate = associates[i];
            if (associate == null)
            {
                largeItemAssociates.Add("Player");
            }
            else
            {
                largeItemAssociates.Add(associate.guid);
            }
        }

        if (null != gameSceneManager.Coordinator && null != gameSceneManager.Coordinator.LargeItemCoordinator)
        {
            gameSceneManager.Coordinator.LargeItemCoordinator.AdvanceProcess();
        }

        foreach (string guid in largeItemAssociates)
        {
            AssignTask(guid);
        }

        gameProfile.largeItemFailTime = -1;
    }

    public void ContinueWithCustomer()
    {
        gameProfile.largeItemCompletionTime = GameTime.Time + gameProperties.largeItemTime;
    }

    private void AssignTask(string id)
    {
        if (id == "Player")
        {
            gameSceneManager.DoAction(gameProperties.largeItemActionText, gameProperties.largeItemAccel);
            gameSceneManager.PlayerCharacter.StartHelpingCustomer();
        }
        else
        {
            AssociateCharacter associate = gameSceneManager.GetAssociate(id);
            if (null != associate)
            {
                associate.AssignLargeItem();
            }
        }
    }

    /// <summary>
    /// Associates assigned to the register cannot help.
    /// </summary>
    public bool ValidateAssociate(AssociateCharacter associate)
    {
        if (associate.CurrentAssigment == DailyAssignment.Register)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The player cannot help while assigned to the register.
    /// </summary>
    public bool ValidatePlayer()
    {
        DailyAssignment playerAssignment = gameController.GameProfile.playerAssignment;
        if (playerAssignment == DailyAssignment.Register)
        {
            return false;
        }
        return true;
    }
}
