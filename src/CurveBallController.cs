/*
 * Schedules random store events (curve balls) and asm notes against game time. Init collects the
 * child curve ball components and subscribes to time and lunch events. Connect then binds the
 * GameProfile and its saved SaveData and initialises each child. On each time update, if no curve
 * ball is active and its check time has passed, the controller makes a weighted roll for one.
 * Otherwise it drives the active curve ball's penalty timer and OnTimeUpdate. Asm notes are rolled
 * on their own schedule, and customer curve balls are rolled separately from the exchange with a
 * customer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObleDor;
using ObleDor.Data;
using Random = UnityEngine.Random;

public class CurveBallController : MonoBehaviour
{
    /// <summary>
    /// These serialized references let other code reach particular curve balls through the
    /// properties below. Random selection walks the curveBalls array instead.
    /// </summary>
    [SerializeField]
    private SpillCurveBall spillCurveBall = null;
    [SerializeField]
    private CodeWhiteCurveBall codeWhiteCurveBall = null;
    [SerializeField]
    private LargeItemCurveBall largeItemCurveBall = null;
    [SerializeField]
    private AssociateSlipCurveBall associateSlipCurveBall = null;
    [SerializeField]
    private CustomerDirectionsCurveBall customerDirectionsCurveBall = null;
    [SerializeField]
    private CustomerPersonalShopperCurveBall customerPersonalShopperCurveBall = null;

    /// <summary>
    /// This is the same object as gameProfile.curveBallSaveData, so schedule changes made here are
    /// saved with the profile.
    /// </summary>
    private SaveData saveData;

    private GameProperties gameProperties;
    private GameController gameController;
    private GameProfile gameProfile;
    private GameProperties.AsmNoteProperties asmNoteProperties;

    /// <summary>
    /// Holds every ACurveBallBase under this object, in hierarchy order. That order decides which
    /// curve ball a weighted roll lands on. activeCurveBall is null while none is running.
    /// </summary>
    private ACurveBallBase[] curveBalls;
    private ACurveBallBase activeCurveBall;

    /// <summary>
    /// Customer curve balls are tracked apart from activeCurveBall, so one of each kind can run at
    /// the same time.
    /// </summary>
    private ACurveBallCustomer[] customerCurveBalls;
    private ACurveBallCustomer activeCustomerCurveBall;
    private bool inLunch;

    public SpillCurveBall SpillCurveBall => spillCurveBall;
    public CodeWhiteCurveBall CodeWhiteCurveBall => codeWhiteCurveBall;
    public CustomerDirectionsCurveBall CustomerDirectionsCurveBall => customerDirectionsCurveBall;
    public CustomerPersonalShopperCurveBall CustomerPersonalShopperCurveBall => customerPersonalShopperCurveBall;
    public LargeItemCurveBall LargeItemCurveBall => largeItemCurveBall;
    public AssociateSlipCurveBall AssociateSlipCurveBall => associateSlipCurveBall;

    /// <summary>
    /// Must run before Connect, which reads gameController and the curve ball arrays filled here.
    /// </summary>
    public void Init()
    {
        gameController = Singleton<GameController>.Instance;
        gameController.EventManager.AddListener<System.Action>("timeUpdated", OnTimeUpdated);
        gameController.EventManager.AddListener<System.Action>("lunchStarted", OnLunchStarted);
        gameController.EventManager.AddListener<System.Action>("lunchFinished", OnLunchFinished);

        // includeInactive is not passed, so only curve balls on active objects are collected.
        curveBalls = GetComponentsInChildren<ACurveBallBase>();
        customerCurveBalls = GetComponentsInChildren<ACurveBallCustomer>();

        gameProperties = GameProperties.Instance;
    }

    public void Connect(GameProfile gameProfile)
    {
        this.gameProfile = gameProfile;
        saveData = gameProfile.curveBallSaveData;
        asmNoteProperties = gameController.DepartmentProperties.asmNoteProperties;

        // With no saved state the day starts fresh, and the new SaveData is written back so it is
        // saved with the profile.
        if (saveData == null)
        {
            saveData = new SaveData();
            NewDay();
            gameProfile.curveBallSaveData = saveData;
        }

        // Children initialise only after saveData is in place.
        foreach (ACurveBallBase curveBall in curveBalls)
        {
            curveBall.Init();
        }

        foreach (ACurveBallCustomer customerCurveBall in customerCurveBalls)
        {
            customerCurveBall.Init();
        }
    }

    /// <summary>
    /// Scene has finished loading.
    /// </summary>
    public void SceneLoaded()
    {
        foreach (ACurveBallBase curveBall in curveBalls)
        {
            curveBall.SceneLoaded();
        }

        foreach (ACurveBallCustomer customerCurveBall in customerCurveBalls)
        {
            customerCurveBall.SceneLoaded();
        }
    }

    /// <summary>
    /// New day start.
    /// </summary>
    public void NewDay()
    {
        // Both schedules start from the same base of 420 in GameTime.Time units, each with its own
        // delay. A nextPenaltyTime of -1 means no penalty is pending. Active curve balls are
        // dropped here without being failed.
        saveData.nextTimeCheck = 420 + gameProperties.curveBallNewDayDelay;
        saveData.nextAsmTaskCheck = 420 + asmNoteProperties.asmNoteNewDayDelay;
        saveData.nextPenaltyTime = -1;
        activeCurveBall = null;
        activeCustomerCurveBall = null;
        inLunch = false;
    }

    /// <summary>
    /// End of the day cleanup.
    /// </summary>
    public void EndDay()
    {
        // Only the base curve ball is failed at day end. An active customer curve ball is left as
        // is.
        if (null != activeCurveBall)
        {
            activeCurveBall.Fail();
            activeCurveBall = null;
            saveData.nextPenaltyTime = -1;
        }
    }

    private void OnTimeUpdated()
    {
        // This is an exact equality, so it runs only on the one tick that matches. It pushes the
        // next check to at least LunchEnd, so no curve ball starts in the lead-up to lunch. For
        // example, a nextTimeCheck of 700 with a LunchEnd of 780 becomes 780.
        if (GameTime.Time == GameTime.LunchStart - gameProperties.curveBallLunchEndTime)
        {
            Debug.Log("Stopping curveballs for lunch.");
            if (saveData.nextTimeCheck < GameTime.LunchEnd)
            {
                saveData.nextTimeCheck = GameTime.LunchEnd;
            }
        }

        // During lunch or after time is over, this skips both curve ball and asm note processing.
        if (saveData == null || inLunch || GameTime.IsTimeOver)
        {
            return;
        }

        if (null == activeCurveBall)
        {
            if (GameTime.Time >= saveData.nextTimeCheck)
            {
                AttemptCurveBall();
            }
        }
        else
        {
            // A penalty is due only when the curve ball uses a timer, its time has come, and the
            // player is not already working on it.
            if (activeCurveBall.HasPenaltyTimer && GameTime.Time >= saveData.nextPenaltyTime && !activeCurveBall.PlayerWorking)
            {
                // In the back room the penalty is put off by one time unit on each tick rather
                // than applied.
                if (gameController.CurrentSceneInfo.gameScene == GameScene.BackRoom)
                {
                    saveData.nextPenaltyTime = GameTime.Time + 1;
                }
                else
                {
                    activeCurveBall.Penalize();
                    // Rearms the timer, so the penalty repeats every PenaltyTimer units until the
                    // curve ball finishes.
                    saveData.nextPenaltyTime = GameTime.Time + activeCurveBall.PenaltyTimer;
                }
            }

            // OnTimeUpdate runs on every tick while a curve ball is active, whether or not a
            // penalty fired.
            activeCurveBall.OnTimeUpdate();
        }

        // Asm notes run independently of curve balls and need the unlock day, a passed check time
        // and a time before the cutoff.
        if (CanAddAsmNotes() && GameTime.Time >= saveData.nextAsmTaskCheck && GameTime.Time < asmNoteProperties.asmNoteCutoutTime)
        {
            AttemptAsmNote(false);
        }
    }

    /// <summary>
    /// The roll is weighted: the "none" chance plus the Chance of each curve ball whose
    /// CanDoCurveball passes. For example, none 50, spill 30 and code white 20 give a total of 100.
    /// A value of 65 passes none, and after spill the mark is 80, so spill starts. A value of 40
    /// starts nothing.
    /// </summary>
    public void AttemptCurveBall()
    {
        // In the back room, or when the department job blocks curve balls, the check is simply
        // retried after the check rate.
        if (gameController.CurrentSceneInfo.gameScene == GameScene.BackRoom)
        {
            saveData.nextTimeCheck = GameTime.Time + gameProperties.curveBallCheckTimeRate;
            return;
        }

        if (gameController.DepartmentJob.BlockCurveballs())
        {
            saveData.nextTimeCheck = GameTime.Time + gameProperties.curveBallCheckTimeRate;
            return;
        }

        float none = gameProperties.curveBallNoneChance;
        float totalChance = none;

        foreach (ACurveBallBase curveball in curveBalls)
        {
            if (curveball.CanDoCurveball())
            {
                totalChance += curveball.Chance;
            }
        }

        // The float overload of Random.Range includes both ends, so a value exactly equal to none
        // counts as "no curve ball".
        float randValue = Random.Range(0f, totalChance);

        if (randValue > none)
        {
            float chanceMark = none;
            // CanDoCurveball is called again here, so it must give the same answer as in the
            // summing loop or the marks will not line up.
            foreach (ACurveBallBase curveball in curveBalls)
            {
                if (!curveball.CanDoCurveball())
                {
                    continue;
                }

                chanceMark += curveball.Chance;
                if (randValue <= chanceMark)
                {
                    // nextTimeCheck is not moved here. While a curve ball is active no checks run,
                    // and FinishedCurveBall sets the next one.
                    SetActiveCurveBall(curveball);
                    break;
                }
            }
        }
        else
        {
            Debug.Log("No curve ball: " + GameTime.Time);
            saveData.nextTimeCheck = GameTime.Time + gameProperties.curveBallCheckTimeRate;
        }
    }

    /// <summary>
    /// Called when a curve ball ends. The next roll waits for the cooldown, and any pending penalty
    /// is cleared.
    /// </summary>
    public void FinishedCurveBall()
    {
        activeCurveBall = null;
        saveData.nextTimeCheck = GameTime.Time + gameProperties.curveBallCooldown;
        saveData.nextPenaltyTime = -1;
    }

    /// <summary>
    /// Replaces the active curve ball without failing the previous one. Callers such as
    /// LargeItemCurveBall.AssociateSlip fail it themselves first.
    /// </summary>
    public void ChangeToCurveBall(ACurveBallBase curveBallBase)
    {
        SetActiveCurveBall(curveBallBase);
    }

    /// <summary>
    /// Begin runs before PenaltyTimer is read. A timer of zero or less leaves no penalty pending
    /// (-1).
    /// </summary>
    private void SetActiveCurveBall(ACurveBallBase curveBall)
    {
        activeCurveBall = curveBall;
        activeCurveBall.Begin();
        int penaltyTimer = activeCurveBall.PenaltyTimer;
        if (penaltyTimer > 0)
        {
            saveData.nextPenaltyTime = GameTime.Time + penaltyTimer;
        }
        else
        {
            saveData.nextPenaltyTime = -1;
        }
    }

    /// <summary>
    /// Restores the active curve ball without calling Begin or touching nextPenaltyTime, so the
    /// saved penalty schedule stays as it was.
    /// </summary>
    public void ReconnectCurveball(ACurveBallBase curveBallBase)
    {
        activeCurveBall = curveBallBase;
    }

    private bool CanAddAsmNotes()
    {
        return gameProfile.TotalDays >= gameController.DepartmentProperties.asmNoteStartDay;
    }

    /// <summary>
    /// Passing force skips both the chance roll and the limit on active asm notes.
    /// </summary>
    public void ForceAsmNote()
    {
        AttemptAsmNote(true);
    }

    /// <summary>
    /// Draws a random target type from the department's asmTaskTargets until ValidAsmTarget accepts
    /// one, giving up with null after 100 rejected draws. It then draws from detailsList until an
    /// entry has that target. That second loop has no limit, so it ends only if detailsList holds
    /// an entry for the chosen type.
    /// </summary>
    private AsmTaskDetails RandomAsmNote(List<AsmTaskDetails> detailsList, GameProperties.DepartmentProperties departmentProperties)
    {
        if (departmentProperties.asmTaskTargets == null || departmentProperties.asmTaskTargets.Count == 0)
        {
            return null;
        }

        int attempts = 100;
        StoreTargetType targetType;
        while (true)
        {
            targetType = departmentProperties.asmTaskTargets[Random.Range(0, departmentProperties.asmTaskTargets.Count)];
            if (attempts-- <= 0)
            {
                return null;
            }

            if (ValidAsmTarget(targetType))
            {
                break;
            }
        }

        AsmTaskDetails details = null;
        while (true)
        {
            details = detailsList[Random.Range(0, detailsList.Count)];
            if (details.target == targetType)
            {
                break;
            }
        }

        return details;
    }

    /// <summary>
    /// Checks that at least one store object of the given type can take an asm task by testing up
    /// to 100 random entries. It returns false when none of the sampled entries qualify, so a type
    /// with few qualifying entries can be rejected even when one exists. Bin, and any type not
    /// listed, counts as valid without a check.
    /// </summary>
    private bool ValidAsmTarget(StoreTargetType targetType)
    {
        int attempts = 100;

        switch (targetType)
        {
            case StoreTargetType.Section:
                {
                    List<StoreSectionInfo> frontSections = gameController.GetDepartmentData().frontSections;
                    StoreSectionInfo sectionInfo;
                    while (true)
                    {
                        sectionInfo = frontSections[Random.Range(0, frontSections.Count)];
                        if (attempts-- <= 0)
                        {
                            return false;
                        }

                        if (sectionInfo.CanHaveAsmTask())
                        {
                            break;
                        }
                    }
                    break;
                }

            case StoreTargetType.EndCap:
                {
                    List<StoreSectionInfo> endcaps = gameController.GetDepartmentData().endcaps;
                    StoreSectionInfo endcapInfo;
                    while (true)
                    {
                        endcapInfo = endcaps[Random.Range(0, endcaps.Count)];
                        if (attempts-- <= 0)
                        {
                            return false;
                        }

                        if (endcapInfo.CanHaveAsmTask())
                        {
                            break;
                        }
                    }
                    break;
                }

            case StoreTargetType.SaddleBag:
                {
                    // Saddle bags are found by filtering the shared storeTaskTargetData array by
                    // targetType rather than through a list of their own.
                    StoreTaskTargetData[] saddleBags = gameController.GetDepartmentData().storeTaskTargetData;
                    StoreTaskTargetData saddleBagInfo;
                    while (true)
                    {
                        saddleBagInfo = saddleBags[Random.Range(0, saddleBags.Length)];
                        if (attempts-- <= 0)
                        {
                            return false;
                        }

                        if (saddleBagInfo.targetType == StoreTargetType.SaddleBag)
                        {
                            break;
                        }
                    }
                    break;
                }

            case StoreTargetType.Bin:
                //valid target
                break;

            case StoreTargetType.Feature:
                {
                    List<StoreSectionInfo> features = gameController.GetDepartmentData().features;
                    StoreSectionInfo featuredInfo;
                    while (true)
                    {
                        featuredInfo = features[Random.Range(0, features.Count)];
                        if (attempts-- <= 0)
                        {
                            return false;
                        }

                        if (featuredInfo.CanHaveAsmTask())
                        {
                            break;
                        }
                    }
                    break;
                }

            case StoreTargetType.Register:
                {
                    CashRegisterInfo[] registers = gameController.GetDepartmentData().registers;
                    CashRegisterInfo registerInfo = null;
                    while (true)
                    {
                        registerInfo = registers[Random.Range(0, registers.Length)];
                        if (attempts-- <= 0)
                        {
                            return false;
                        }

                        if (registerInfo.CanHaveAsmTask())
                        {
                            break;
                        }
                    }
                    break;
                }

            case StoreTargetType.Display:
                {
                    List<StoreSectionInfo> displays = gameController.GetDepartmentData().displays;
                    StoreSectionInfo displayInfo;
                    while (true)
                    {
                        displayInfo = displays[Random.Range(0, displays.Count)];
                        if (attempts-- <= 0)
                        {
                            return false;
                        }

                        if (displayInfo.CanHaveAsmTask())
                        {
                            break;
                        }
                    }
                    break;
                }
        }

        //valid target
        return true;
    }

    /// <summary>
    /// The chance rises or falls after lunch. With a chance of 0.3, a Random.value of 0.25 adds a
    /// note if the active count is below asmNoteMaxCount. A value of 0.5 schedules the next check
    /// after asmNoteCheckTimeRate.
    /// </summary>
    private void AttemptAsmNote(bool force)
    {
        int currentCount = gameProfile.activeAsmTasks.Count;
        float chance = gameProfile.hadLunch ? asmNoteProperties.asmNoteChanceAfterLunch : asmNoteProperties.asmNoteChance;
        if ((Random.value <= chance && currentCount < asmNoteProperties.asmNoteMaxCount)|| force)
        {
            List<AsmTaskDetails> asmTaskDetails = asmNoteProperties.asmNoteTaskDetails;
            var asmDetails = RandomAsmNote(asmTaskDetails, gameController.DepartmentProperties);

            if (asmDetails == null)
            {
                Debug.LogError("Cannot create asm note.");
                return;
            }

            AsmTask task = new AsmTask();
            task.details = asmDetails;
            // Picks the concrete store object for the chosen type. The loops here have no limit
            // and rely on ValidAsmTarget having just found a qualifying entry of that type. Bins
            // accept any entry.
            switch (asmDetails.target)
            {
                case StoreTargetType.Section:
                    {
                        List<StoreSectionInfo> frontSections = gameController.GetDepartmentData().frontSections;
                        StoreSectionInfo info;
                        while (true)
                        {
                            info = frontSections[Random.Range(0, frontSections.Count)];
                            if (info.CanHaveAsmTask())
                            {
                                break;
                            }
                        }
                        task.target = info.id;
                        break;
                    }

                case StoreTargetType.EndCap:
                    {
                        List<StoreSectionInfo> endcaps = gameController.GetDepartmentData().endcaps;
                        StoreSectionInfo info;
                        while (true)
                        {
                            info = endcaps[Random.Range(0, endcaps.Count)];
                            if (info.CanHaveAsmTask())
                            {
                                break;
                            }
                        }
                        task.target = info.id;
                        break;
                    }

                case StoreTargetType.SaddleBag:
                    {
                        StoreTaskTargetData[] saddles = gameController.GetDepartmentData().storeTaskTargetData;
                        StoreTaskTargetData info;
                        while (true)
                        {
                            info = saddles[Random.Range(0, saddles.Length)];
                            if (info.targetType == StoreTargetType.SaddleBag)
                            {
                                break;
                            }
                        }
                        task.target = info.id;
                        break;
                    }

                case StoreTargetType.Bin:
                    {
                        BackStockSectionInfo[] bins = gameController.GetDepartmentData().bins;
                        BackStockSectionInfo info = bins[Random.Range(0, bins.Length)];
                        task.target = info.id;
                        break;
                    }

                case StoreTargetType.Feature:
                    {
                        List<StoreSectionInfo> features = gameController.GetDepartmentData().features;
                        StoreSectionInfo info;
                        while (true)
                        {
                            info = features[Random.Range(0, features.Count)];
                            if (info.CanHaveAsmTask())
                            {
                                break;
                            }
                        }
                        task.target = info.id;
                        break;
                    }

                case StoreTargetType.Register:
                    {
                        CashRegisterInfo[] registers = gameController.GetDepartmentData().registers;
                        CashRegisterInfo info = null;
                        while (true)
                        {
                            info = registers[Random.Range(0, registers.Length)];
                            if (info.CanHaveAsmTask())
                            {
                                break;
                            }
                        }
                        break;
                    }

                case StoreTargetType.Display:
                    {
                        List<StoreSectionInfo> displays = gameController.GetDepartmentData().displays;
                        StoreSectionInfo info;
                        while (true)
                        {
                            info = displays[Random.Range(0, displays.Count)];
                            if (info.CanHaveAsmTask())
                            {
                                break;
                            }
                        }
                        task.target = info.id;
                        break;
                    }
            }

            // The note is added before both event managers are told. The scene manager hears about
            // it only when it is active.
            gameProfile.activeAsmTasks.Add(task);
            gameController.EventManager.SendEvent("asmTaskAdded");
            if (Singleton<GameSceneManager>.IsActive)
            {
                Singleton<GameSceneManager>.Instance.EventManager.SendEvent("asmTaskAdded");
            }

            // Once a note is added, the next check waits asmNoteNewNoteDelay rather than the
            // normal check rate.
            saveData.nextAsmTaskCheck = GameTime.Time + asmNoteProperties.asmNoteNewNoteDelay;
        }
        else
        {
            saveData.nextAsmTaskCheck = GameTime.Time + asmNoteProperties.asmNoteCheckTimeRate;
        }
    }

    /// <summary>
    /// Rolls a customer curve ball after an exchange with a customer. It is skipped while one is
    /// active or when the customer is a criminal. Unlike AttemptCurveBall there is no
    /// CanDoCurveball filter. For example, none 60, directions 25 and personal shopper 15: a value
    /// of 70 passes none, and the mark reaches 85 at directions, so directions begins.
    /// </summary>
    public void CheckForContinuedExchange(Customer customer)
    {
        if (null != activeCustomerCurveBall || customer.CustomerData.isCriminal)
        {
            return;
        }

        float none = gameProperties.customerCurveballNoneChance;
        float totalChance = none;

        foreach (ACurveBallCustomer curveball in customerCurveBalls)
        {
            totalChance += curveball.Chance;
        }

        float randValue = Random.Range(0f, totalChance);

        if (randValue > none)
        {
            float chanceMark = none;
            foreach (ACurveBallCustomer curveball in customerCurveBalls)
            {
                chanceMark += curveball.Chance;
                if (randValue <= chanceMark)
                {
                    activeCustomerCurveBall = curveball;
                    break;
                }
            }
        }
        else
        {
            return;
        }

        // This is reached only when the roll passed none, so a curve ball has been chosen.
        activeCustomerCurveBall.Begin(customer);
    }

    public void FinishedCustomerCurveBall()
    {
        activeCustomerCurveBall = null;
    }

    /// <summary>
    /// Routes an annoyed customer to the failure of the customer curve ball it carries. Any other
    /// curve ball type is ignored.
    /// </summary>
    public void CustomerAnnoyed(Customer customer)
    {
        switch (customer.CustomerData.currentCurveBall)
        {
            case CustomerCurveBallType.Directions:
                customerDirectionsCurveBall.Fail(customer);
                break;
            case CustomerCurveBallType.PersonalShopper:
                customerPersonalShopperCurveBall.Fail(customer);
                break;
            default:
                break;
        }
    }

    private void OnLunchStarted()
    {
        inLunch = true;
    }
    /// <summary>
    /// Each check is only moved later: it becomes at least the current time plus its lunch delay,
    /// and a later existing time is kept.
    /// </summary>
    private void OnLunchFinished()
    {
        inLunch = false;
        int checkTime = GameTime.Time + gameProperties.curveBallLunchDelay;
        if (saveData.nextTimeCheck < checkTime)
        {
            saveData.nextTimeCheck = checkTime;
        }

        checkTime = GameTime.Time + asmNoteProperties.asmNoteLunchDelay;
        if (saveData.nextAsmTaskCheck < checkTime)
        {
            saveData.nextAsmTaskCheck = checkTime;
        }
    }

    /// <summary>
    /// Lunch is blocked only by an active base curve ball whose BlocksLunch is true. Customer curve
    /// balls never block it.
    /// </summary>
    public bool ShouldBlockLunch()
    {
        if (null != activeCurveBall)
        {
            if (activeCurveBall.BlocksLunch)
            {
                Debug.Log("Curve ball blocking luncg.");
            }
            return activeCurveBall.BlocksLunch;
        }
        return false;
    }

    /// <summary>
    /// Save date for the curve ball controller.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        /// <summary>
        /// Times are in GameTime.Time units. nextPenaltyTime uses -1 for "no penalty pending".
        /// </summary>
        public int nextTimeCheck;
        public int nextAsmTaskCheck;
        public int nextPenaltyTime = -1;
    }
}
