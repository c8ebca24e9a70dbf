using UnityEngine;
using UnityEngine.AI;
using ObleDor.Data;

/// <summary>
/// The player's character. This handles most behaviors for the player including inputs for real-time movement,
/// interacting with the world, and initiating any neccessary context.
/// </summary>
public class PlayerCharacter : WorkingCharacter
{
    //Fx Fields
    /// <summary>
    /// FX played on positive NPC response.
    /// </summary>
    [SerializeField] private BaseFx celebrationFx;

    /// <summary>
    /// FX played on negative NPC response.
    /// </summary>
    [SerializeField] private BaseFx failFx;

    /// <summary>
    /// Handles training behaviors and functionality for when the player trains an Associate.
    /// </summary>
	[SerializeField] private TrainingHandler trainingHandler;

    /// <summary>
    /// The current Customer that the player character is helping. This is used in multiple helping behaviors such as
    /// Leading the Customer to a Product and Sharing a Product Fact.
    /// </summary>
    private Customer helpingCustomer;

    /// <summary>
    /// The current StoreSection that the player character is leading a customer to.
    /// </summary>
    private StoreSection customerTargetStoreSection;

    /// <summary>
    /// Used to determine "quality" of lead.
    /// </summary>
    private bool isPersonalShopper;

    /// <summary>
    /// Lead goals remaining. <see cref="ProductLeadHandler"/>
    /// </summary>
    private int leadsRemaining;

    /// <summary>
    /// The player's game profile. This stores the vast majority of the game's current status.
    /// </summary>
    private GameProfile gameProfile;

    /// <summary>
    /// The base game properties. This stores most of the static values needed.
    /// </summary>
    private GameProperties gameProperties;

    /// <summary>
    /// The character's movement speed when the player is performing most tasks.
    /// Could be overriden based on the current state of the game.
    /// </summary>
    [SerializeField] private float standardSpeed = 1.65f;

    /// <summary>
    /// The character's movement speed when the player is helping a customer.
    /// </summary>
    [SerializeField] private float helpingCustomerSpeed = 1.5f;

    /// <summary>
    /// The character's movement speed when the player is performing an emergency.
    /// </summary>
    [SerializeField] private float emergencySpeed = 2f;

    /// <summary>
    /// The current Customer that the player character is helping. This is used in multiple helping behaviors such as
    /// Leading the Customer to a Product and Sharing a Product Fact.
    /// </summary>
    public Customer HelpingCustomer
    {
        // Stays null except while a lead is in progress; set by LeadCustomer or
        // LeadCustomerToProduct and cleared when the lead ends or is stopped.
        get { return helpingCustomer; }
    }

    /// <summary>
    /// Handles training behaviors and functionality for when the player trains an Associate.
    /// </summary>
    public TrainingHandler TrainingHandler
    {
        get { return trainingHandler; }
    }

    /// <summary>
    /// The player's char ID.
    /// </summary>
    public override string ID => "Player";
    
    public override BaseTaskHandler TaskHandler => gameSceneManager.PlayerTaskHandler;
    
    public override DailyTaskType CurrentTask => gameSceneManager.CurrentPlayerTask;
    
    public override DailyAssignment CurrentAssigment => gameProfile.playerAssignment;
    
    /// <summary>
    /// The player's character name.
    /// </summary>
    public override string CharacterName => "Player";

    /// <summary>
    /// Setting a block also sets isPerformingAction, so the two never disagree. Clearing the block
    /// sends no event.
    /// </summary>
    public override InteractionBlock RunningInteractionBlock
    {
        get { return runningInteractionBlock; }
        set
        {
            runningInteractionBlock = value;
            isPerformingAction = null != runningInteractionBlock;

            if (isPerformingAction)
            {
                gameSceneManager.EventManager.SendEvent( "playerTask" );
            }
        }
    }

    /// <summary>
    /// The "playerTask" event fires only when this is set to true, never when it is cleared.
    /// </summary>
    public bool IsPerformingTask
    {
        get { return isPerformingTask; }
        set
        {
            isPerformingTask = value;
            if(isPerformingTask)
                gameSceneManager.EventManager.SendEvent( "playerTask" );
        }
    }

    /// <summary>
    /// Triggered on script start.
    /// </summary>
    protected override void OnStart()
    {
        // These references are filled before anything else because the spawn, indicator and slip
        // steps below all read them.
        gameController = Singleton<GameController>.Instance;
        gameSceneManager = Singleton<GameSceneManager>.Instance;
        gameProfile = gameController.GameProfile;
        gameProperties = GameProperties.Instance;

        BodyData bodyData = gameController.GameProfile.playerBodyData;
        if (null != bodyData)
        {
            characterBody.CreateBody( bodyData );
        }

        //Set to spawn in last training location
        if (!GameSettings.Cheering)
        {
            // With useSpawnPointPosition the day-start spawn point is used only once the day has
            // started. Before that the character keeps its scene position. Otherwise the position
            // and rotation saved in the profile are restored.
            if (gameProfile.useSpawnPointPosition)
            {
                if (gameProfile.dayStarted)
                {
                    DayStartSpawnPoint spawnPoint = FindObjectOfType<DayStartSpawnPoint>();
                    if (null != spawnPoint)
                    {
                        Teleport( spawnPoint.transform.position );
                        cachedTransform.rotation = spawnPoint.transform.rotation;
                    }
                }
            }
            else
            {
                Teleport(gameProfile.playerPosition);
                cachedTransform.rotation = Quaternion.Euler( gameProfile.playerRotation );
            }

            // The camera jumps after the teleport so it snaps to the new position instead of
            // easing toward it.
            gameSceneManager.CameraControls.JumpLookAtTarget(cachedTransform);
        }

        //Player character must be set to ignore block to escape private interactions.
        agent.ignoreBlock = true;

        //Notice call is required on start.
        base.OnStart();

        // Runs after base.OnStart so a saved slip is restored on a fully started character. The
        // slip curve ball is then pointed back at this instance.
        if (gameProfile.associateSlipId == ID)
        {
            Slip();
            gameController.CurveBallController.AssociateSlipCurveBall.ReconnectCharacter( this );
        }
    }

    public override void CheckIdle()
    {
    }

    /// <summary>
    /// DoLead picks a new random section, so a resumed lead may head somewhere other than the
    /// original target.
    /// </summary>
    public override void CheckIdleError()
    {
        //If the player stops in mid-help, the lead is started again.
        if (null != helpingCustomer && !Moving)
        {
            Debug.Log( "CheckIdleError - leading", this );
            DoLead();
        }
    }

    /// <summary>
    /// Assigns the character to lead the provided Customer.
    /// </summary>
    /// <param name="customer">The Customer that will be led.</param>
    public void LeadCustomer(Customer customer)
    {
        // Sets only the follower. It does not add the ignore pairs or the lead count that
        // LeadCustomerToProduct sets up.
        helpingCustomer = customer;
        helpingCustomer.FollowPlayer();
    }

    /// <summary>
    /// Cancels the character from leading the current Customer.
    /// </summary>
    public void StopHelpingCustomer()
    {
        // Requires a current customer; calling this with none throws.
        helpingCustomer.StopFollowingPlayer();
        helpingCustomer = null;
        ResetSpeed();
    }

    /// <summary>
    /// Starts the character to lead a customer to a one or more random products.
    /// </summary>
    /// <param name="customer">The customer to lead.</param>
    /// <param name="count">Number of leads goal..</param>
    public void LeadCustomerToProduct(Customer customer, int count)
    {
        // Both sides drop what they were doing before the lead starts. Each then ignores the other
        // until the last lead finishes, where the pair is removed again.
        CancelInteraction();
        customer.CancelInteraction();
        ResetIdleCheck();

        AddIgnoredCharacter( customer, true );
        customer.AddIgnoredCharacter( this, true );

        leadsRemaining = count;
        // Any count other than 1 is a personal-shopper run, including 0 and negative counts. Those
        // end after a single lead because OnLeadFinished checks for zero or below.
        isPersonalShopper = (1 != leadsRemaining);

        helpingCustomer = customer;
        helpingCustomer.ReturnIndicator();

        gameSceneManager.DoAction(isPersonalShopper ? gameProperties.customerPersonalShopperWalkActionText : gameProperties.customerDirectionsWalkActionText,
            isPersonalShopper ? gameProperties.customerPersonalAccel : gameProperties.customerDirectionsWalkingAccel);

        DoLead();
    }

    private void DoLead()
    {
        //Move - Lead the Customer to the StoreSection
        helpingCustomer.FollowPlayer();

        // A new section is chosen on every call, so each stop in a personal-shopper run can be a
        // different section.
        customerTargetStoreSection = gameSceneManager.GetRandomStoreSection(cachedTransform.position, 64f);

        InteractableObject interactable = customerTargetStoreSection.InteractableObject;
        Vector3 location = interactable.WalkTransform.position;
        // Pushes the target 1.5 units past the walk point, away from the look point. The player
        // therefore stops beyond the spot where the customer will interact.
        location += ((interactable.WalkTransform.position - interactable.LookTransform.position).normalized * 1.5f);
        Move( location, OnLeadFinished, PlayerCharacterSpeed.HelpingCustomer );

        isPerformingAction = true;
    }

    /// <summary>
    /// Event handler for when the movement liste to have the customer follow is finished.
    /// </summary>
    private void OnLeadFinished()
    {
        // A count of 3 gives two intermediate stops, each followed by a customer interaction, and
        // then the final success.
        leadsRemaining--;

        if (0 >= leadsRemaining)
        {
            // Ends the action and reports success first, while helpingCustomer is still set; the
            // reference is cleared last.
            gameSceneManager.FinishedAction();

            if (isPersonalShopper)
            {
                gameController.CurveBallController.CustomerPersonalShopperCurveBall.Success( helpingCustomer );
            }
            else
            {
                gameController.CurveBallController.CustomerDirectionsCurveBall.Success( helpingCustomer );
            }
            
            //Schedule Customer to Interact
            helpingCustomer.StopFollowingPlayer();
            helpingCustomer.Interact( customerTargetStoreSection.InteractableObject, null );

            RemoveIgnoredCharacter( helpingCustomer, true );
            helpingCustomer.RemoveIgnoredCharacter( this, true );

            isPerformingAction = false;
            ResetSpeed();
            helpingCustomer = null;
        }
        else
        {
            helpingCustomer.StopFollowingPlayer();
            helpingCustomer.Interact( customerTargetStoreSection.InteractableObject, null );

            // Uses real time, so the customer's browsing pause is not scaled by the game time
            // modifier.
            StartCoroutine(CoroutineUtil.InvokeRealtime(DoLead, gameProperties.customerPersonalShopperCustomerInteractTime));
        }
    }

    /// <summary>
    /// Starts a celebration if the parameter is true, and a fail behavior if the parameter is false. 
    /// </summary>
    /// <param name="celebrate">A true value will cause the player to celebrate. A false value will cause them to fail.</param>
    public void Celebrate(bool celebrate)
    {
        Animator.SetTrigger( celebrate ? AnimUtil.SuccessHash : AnimUtil.FailHash );

        FxPlaybackInfo playbackInfo = new FxPlaybackInfo( cachedTransform );
        if (celebrate)
        {
            celebrationFx.Play( playbackInfo );
        }
        else
        {
            failFx.Play( playbackInfo );
        }
    }

    /// <summary>
    /// WARNING: Overrides the player speed. Speed may be in use by other behaviors, and will affect current move
    /// operations. As of now, this does not reset speed post move, only after a complete canceling of interaction.  
    /// </summary>
    public void ResetSpeed()
    {
        // Called on interaction cancel and at the end of a lead, so any helping or emergency speed
        // falls back to standard there.
        SetSpeed( PlayerCharacterSpeed.Standard );
    }

    /// <summary>
    /// Sets the player character nav mesh agent's speed property to the desired speed for a specific state.
    /// This will override speed for ALL movement including current movement.
    /// </summary>
    /// <param name="speed"></param>
    public void SetSpeed(PlayerCharacterSpeed speed)
    {
        // Values outside the three handled cases leave agent.speed unchanged.
        switch (speed)
        {
            case PlayerCharacterSpeed.Standard:
                agent.speed = standardSpeed;
                break;
            case PlayerCharacterSpeed.HelpingCustomer:
                agent.speed = helpingCustomerSpeed;
                break;
            case PlayerCharacterSpeed.Emergency:
                agent.speed = emergencySpeed;
                break;
        }
    }

    /// <summary>
    /// <see cref="Character.Move(IInteractable,System.Action)"/>. New overload to take a speed param. This modifies 
    /// the speed to the desired speed type.
    /// </summary>
    /// <param name="target">The target to move to.</param>
    /// <param name="onMovementComplete">The callback to run on move complete.</param>
    /// <param name="speed">The <see cref="PlayerCharacterSpeed"/> to assign to the agent for the move operation.</param>
    /// <returns></returns>
    public bool Move(IInteractable target, System.Action onMovementComplete, PlayerCharacterSpeed speed)
    {
        // The speed is applied only when the base Move accepted the target. A failed move keeps
        // the current speed.
        bool success = Move(target, onMovementComplete + ResetSpeed);
        if (success)
        {
            SetSpeed( speed );
        }

        return success;
    }

    /// <summary>
    /// <see cref="Character.Move(Vector3,System.Action)"/> New overload to take a speed param. This modifies the speed
    /// to the desired speed type.
    /// </summary>
    /// <param name="position">The target to move to.</param>
    /// <param name="onMovementComplete">The callback to run on move complete.</param>
    /// <param name="speed">The <see cref="PlayerCharacterSpeed"/> to assign to the agent for the move operation.</param>
    /// <returns></returns>
    public bool Move(Vector3 position, System.Action onMovementComplete, PlayerCharacterSpeed speed)
    {
        bool success = Move(position, onMovementComplete + ResetSpeed);
        if (success)
        {
            SetSpeed( speed );
        }

        return success;
    }

    public override void CancelInteraction()
    {
        // Speed is reset after the base cancel, so any move-specific speed does not outlive the
        // cancelled interaction.
        base.CancelInteraction();
        ResetSpeed();
    }

    protected override void OnStartExchange()
    {
        base.OnStartExchange();
        
        gameSceneManager.ResetTimeMod();
    }

    /// <summary>
    /// Gets a modified acceleration for speeding up/slowing down movement based on the remaining time and given in &
    /// out params.
    /// </summary>
    /// <param name="remainingTime">The remaining time remaining to move.</param>
    /// <param name="baseAccel">The Base acceleration. Acts as default, and as modifier.</param>
    /// <param name="targetLength">The target movement length.</param>
    /// <returns></returns>
    protected float GetAccelForLength(int remainingTime, float baseAccel, float targetLength)
    {
        // The time-based branch is used only when remainingTime is positive; otherwise baseAccel
        // is returned unchanged. Example: timeRate 2, remainingTime 30, targetLength 5 gives 2 *
        // 30 / 5 = 12.
        if (0 < remainingTime)
        {
            float fullDistance = gameProperties.timeRate * remainingTime;
            baseAccel = fullDistance / targetLength;
        }

        return baseAccel;
    }

    public void DoTraining(AssociateCharacter trainee)
    {
        trainingHandler.DoTraining( trainee );

        // A task time of 0 or below falls back to an acceleration of 10.
        float accel = GetAccelForLength( trainee.AssociateData.taskData.Time, 10f, 5f );
        gameSceneManager.DoAction( "Training", accel );
    }

    public void StartHelpingCustomer()
    {
        isPerformingAction = true;
    }

    public void FinishedHelpingCustomer()
    {
        isPerformingAction = false;
    }

    public void StartGuardingSpill()
    {
        isPerformingAction = true;
    }

    public void StopGuardingSpill()
    {
        isPerformingAction = false;
    }

    public override void Slip()
    {
        base.Slip();
    }

    public override void Assisted()
    {
        base.Assisted();
    }

    public override void CheckIndicator()
    {
        // A null indicatorType means no indicator is requested after the current one is returned
        // below.
        string indicatorType = null;
        System.Action indicatorActivatedEvent = null;

        //Fallen Indicator
        if ("Player" == gameProfile.associateSlipId && !gameSceneManager.IsSomeoneProvidingAssistance())
        {
            indicatorType = "slipped";
            indicatorActivatedEvent = OpenNeedSlipAssistanceScreen;
        }

        // The previous indicator is always released first, so when no condition matches, none
        // stays shown.
        ReturnIndicator();
        
        if (null != indicatorType)
        {
            indicator = gameSceneManager.IndicatorLayer.GetIndicator( indicatorType, cachedTransform,
                indicatorOffset, indicatorActivatedEvent );
        }
    }

    /// <summary>
    /// Trigger a start for multi-task.
    /// </summary>
    public override void StartPlantDelivery()
    {
        // Setting a current task makes CanHelpPlantDelivery false for the player until
        // FinishPlantDelivery clears it.
        gameSceneManager.CurrentPlayerTask = DailyTaskType.PlantDelivery;

        // Clamped to at least 1 so GetAccelForLength always takes its time-based branch. Example:
        // finish time 100 and game time 120 give 1, not -20.
        int remainingTime = Mathf.Max( gameProperties.PlantsDeliveryFinishTime - GameTime.Time, 1 );
        float accel = GetAccelForLength( remainingTime, 10f, gameProperties.plantDeliveryTaskLength );

        //Start the player's action
        gameSceneManager.DoAction( gameProperties.plantDeliveryActionText, accel );
        gameSceneManager.Player.TempFollowTarget(
            gameSceneManager.PlantsDeliveryHandler.InteractionPoint.WalkTransform );
    }

    /// <summary>
    /// Marks the end of the multi-task.
    /// </summary>
    public override void FinishPlantDelivery()
    {
        // The task handler is stopped before the action ends. Resetting the task to INVALID lets
        // CanHelpPlantDelivery return true again.
        TaskHandler.StopPlantDelivery();

        gameSceneManager.FinishedAction();
        gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
        gameSceneManager.Player.FollowTarget();
    }
}
