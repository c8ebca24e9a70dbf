using ObleDor.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using ObleDor.Event;
using System;
using ObleDor.Data;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ObleDor;
using Newtonsoft.Json;
#if UNITY_ANDROID && !UNITY_EDITOR
using UnityEngine.Android;
#endif

public class GameSceneManager : BaseSceneManager<GameSceneManager> {

	[Header("Game")]
	[SerializeField]
	private CharacterObserver playerObserver = null;

	[SerializeField]
	private PlayerHandCart playerHandCart = null;

	[SerializeField]
	private LargeItemCart largeItemCart = null;

	[SerializeField]
	private InteractionBlock lunchBreakInteraction = null;

	[SerializeField]
	private Customer customerPrefab = null;

	[SerializeField]
	private CustomerKid customerKidPrefab = null;

	[SerializeField]
	private TargetAnchor spillBlockerPrefab = null;

	[SerializeField]
	private TutorialController tutorialController = null;

	[SerializeField]
	private ZoomPanRotateCamera cameraControls = null;

	[SerializeField]
	private EmployeeSpawner primaryEmployeeSpawner = null;

	[SerializeField]
	private PlayerTaskHandler playerTaskHandler = null;

	[SerializeField]
	private Coordinator coordinator = null;
	
	[SerializeField]
	private float lunchDelay = 2.5f;

	[Header("UI")]
	[SerializeField]
	private HudUI hudUI = null;

	[SerializeField]
	private PauseUI pauseUI = null;

	[SerializeField]
	private ActionProgressBar actionProgressBar = null;

	[SerializeField]
	private IndicatorLayer indicatorLayer = null;

	[SerializeField]
	private ChatLayer chatLayer = null;

	[SerializeField]
	private DayOverUI dayOverUI = null;

	[SerializeField]
	private MapUI mapUI = null;

	[SerializeField]
	private PlayerScoreQueue playerScoreQueue = null;

	[SerializeField]
	private DayStartUI dayStartUI = null;

	[SerializeField]
	private IntroUI introUI = null;
	
	[SerializeField]
	private MerchandisingUi merchandisingUi = null;

	[SerializeField]
	private HelpPopup helpPopup = null;

	[SerializeField]
	private SettingsPopup settingsPopup = null;

	[SerializeField]
	private CheerUI cheerUI = null;

	[SerializeField]
	private SelectAssociateUI selectAssociateUI = null;

	[SerializeField]
	private ResultsUI resultsUI = null;

	[SerializeField]
	private CustomerAssistancePopup customerAssistancePopup = null;

	[SerializeField]
	private DailyRoutineUI dailyRoutineUI = null;

	[SerializeField]
	private MessageUI messageUI = null;

	[SerializeField]
	private WeatherScheduleUI weatherScheduleUI = null;

	[SerializeField]
	private WateringUnassignedUi wateringUnassignedUi = null;

	[SerializeField]
	private SimplePopupController simplePopupController = null;

	[SerializeField]
	private RegisterLunchAssignmentUi registerLunchAssignmentUi = null;

	[SerializeField]
	private GenericAsmPopup genericAsmPopup = null;

	[SerializeField]
	private CapSupervisorPopup capSupervisorPopup = null;

	[SerializeField]
	private AssociateInformationUI associateInformationUI = null;

	[Header("Handheld")]
	[SerializeField]
	private HandheldUI handheldUi = null;

	[Header("Audio")]
	[SerializeField]
	private ObleDor.Audio.MusicPlayer musicPlayer = null;

	[SerializeField]
	private ObleDor.Audio.AmbiencePlayer ambiencePlayer = null;

	private GameProperties gameProperties = null;

	private GameProfile gameProfile = null;

	// Controllers
	private GameTimeController gameTimeController = null;

	private EventManager eventManager = new EventManager();

	private PlayerCharacter playerCharacter = null;

	private EmployeeSpawner[] employeeSpawners = null;

	private CustomerSpawner[] customerSpawners = null;

	private AssociateRoamArea associateRoamArea = null;

	private StoreData.StoreDepartmentData departmentData = null;

    private StoreData.StoreSceneData storeSceneData = null;

	private StoreSection[] sections = null;

	private BackStockSection[] backstockSections = null;

	private StoreFrontAisle[] storeFrontAisles = null;

	private SpillLocation[] spillLocations = null;

	private WaterArea[] waterAreas = null;
	
	private RegisterHandler[] registers = null;

	private GoBacksHandler goBacksHandler = null;

	private PlantsDeliveryHandler plantsDeliveryHandler = null;
	
	private PatioHandler patioHandler = null;

	private EnsureElectronicsHandler ensureElectronicsHandler = null;

	private List<AssociateCharacter> associates = new List<AssociateCharacter>(5);
	
	private List<RegisterHandler> availableRegisters = new List<RegisterHandler>(4);

	private List<BaseCustomerCharacter> customers = new List<BaseCustomerCharacter>(20);

	private List<Employee> employees = new List<Employee>(10);

	private bool triggerLunchBreak = false;

	private Coroutine actionFinishedCoroutine = null;

	private bool performingAction = false;
	
	private DailyTaskType currentPlayerTask = DailyTaskType.INVALID;

	private bool checkingMenu = false;

	private bool allowCustomerSpawning = false;

	private List<Character> ignoreOtherCharacters = new List<Character>(10);

	private bool loaded = false;

	private bool lockPopupTutorial = false;

	private bool lockPopupAction = false;

	private SelectAssociateUI.OnAssociateDoTask onAssociateDoTask = null;

	private RegisterHandler targetRegister = null;

	private Dictionary<InstructionActionType, Action<Character, IInteractable>> instructionOperations = new Dictionary<InstructionActionType, Action<Character, IInteractable>>();

	public CharacterObserver Player {
		get { return playerObserver; }
	}

	public PlayerCharacter PlayerCharacter {
		get { return playerCharacter; }
	}

	public HudUI HudUI {
		get { return hudUI; }
	}

	public PauseUI PauseUI {
		get { return pauseUI; }
	}

	public ActionProgressBar ActionProgressBar {
		get { return actionProgressBar; }
	}

	public IndicatorLayer IndicatorLayer {
		get { return indicatorLayer; }
	}

	public PlayerScoreQueue PlayerScoreQueue {
		get { return playerScoreQueue; }
	}

	public EventManager EventManager {
		get { return eventManager; }
	}

	public HandheldUI HandheldUi {
		get { return handheldUi; }
	}

	public PlayerHandCart PlayerHandCart {
		get { return playerHandCart; }
	}

	public LargeItemCart LargeItemCart {
		get { return largeItemCart; }
	}

	public MapUI MapUI {
		get { return mapUI; }
	}

	public EmployeeSpawner[] EmployeeSpawners {
		get { return employeeSpawners; }
	}

	public ChatLayer ChatLayer {
		get { return chatLayer; }
	}

	public SpillLocation[] SpillLocations {
		get { return spillLocations; }
	}

	public SpillLocation ActiveSpillLocation {
		get;
		set;
	}

	public DayStartUI DayStartUI {
		get { return dayStartUI; }
	}
	
	public IntroUI IntroUI {
		get { return introUI; }
	}
	
	public MerchandisingUi MerchandisingUi {
		get { return merchandisingUi; }
	}

	public TutorialController TutorialController {
		get { return tutorialController; }
	}

	public HelpPopup HelpPopup {
		get { return helpPopup; }
	}

	public ZoomPanRotateCamera CameraControls {
		get { return cameraControls; }
	}

	public EmployeeSpawner PrimaryEmployeeSpawner {
		get { return primaryEmployeeSpawner; }
	}

	public StoreData.StoreDepartmentData DepartmentData {
		get { return departmentData; }
	}
    
    public StoreData.StoreSceneData StoreSceneData {
        get { return storeSceneData; }
    }

	public PlayerTaskHandler PlayerTaskHandler {
		get { return playerTaskHandler; }
	}

	public SettingsPopup SettingsPopup {
		get { return settingsPopup; }
	}

	public StoreSection[] Sections {
		get { return sections; }
	}

	public BackStockSection[] BackstockSections {
		get { return backstockSections; }
	}

	public StoreFrontAisle[] StoreFrontAisles {
		get { return storeFrontAisles; }
	}

	public List<AssociateCharacter> Associates {
		get { return associates; }
	}

	public SelectAssociateUI SelectAssociateUI {
		get { return selectAssociateUI; }
	}

	public ResultsUI ResultsUI {
		get { return resultsUI; }
	}

	public WaterArea[] WaterAreas {
		get { return waterAreas; }
	}

	public CustomerAssistancePopup CustomerAssistancePopup {
		get { return customerAssistancePopup; }
	}

	public RegisterHandler[] Registers {
		get { return registers; }
	}

	public Coordinator Coordinator {
		get { return coordinator; }
	}

	public DailyRoutineUI DailyRoutineUI {
		get { return dailyRoutineUI; }
		set { dailyRoutineUI = value; }
	}

	public WeatherScheduleUI WeatherScheduleUI {
		get { return weatherScheduleUI; }
	}

	public WateringUnassignedUi WateringUnassignedUi {
		get { return wateringUnassignedUi; }
	}
	
	public bool IsLoaded {
		get { return loaded; }
	}

	public DailyTaskType CurrentPlayerTask {
		get { return currentPlayerTask; }
		set { 
			if (currentPlayerTask == value) {
				return;
			}

			currentPlayerTask = value;
			playerCharacter.IsPerformingTask = DailyTaskType.INVALID != currentPlayerTask;
			playerTaskHandler.AssignPlayerTask(currentPlayerTask);
		}
	}

	public GoBacksHandler GoBacksHandler {
		get { return goBacksHandler; }
	}

	public bool CheckingMenu {
		get { return checkingMenu; }
		set {
			if (checkingMenu != value) {
				checkingMenu = value;

				if (checkingMenu) {
					eventManager.SendEvent("pcm");
				}
			}
		}
	}

	public bool IsPopupActive {
		get { return simplePopupController.IsPopupActive; }
	}

	public RegisterLunchAssignmentUi RegisterLunchAssignmentUi {
		get { return registerLunchAssignmentUi; }
	}

	public bool PlayerOnLunch {
		get { return DailyTaskType.Lunch == currentPlayerTask; }
	}

	public GenericAsmPopup GenericAsmPopup {
		get { return genericAsmPopup; }
	}

	public AssociateInformationUI AssociateInformationUI {
		get { return associateInformationUI; }
	}

	public bool PerformingAction {
		get { return performingAction; }
	}

	public bool IsPlayerAvailable {
		get { 
			return !performingAction && playerCharacter.IsAvailable;
		}
	}

	public PlantsDeliveryHandler PlantsDeliveryHandler {
		get { return plantsDeliveryHandler; }
	}

	public PatioHandler PatioHandler {
		get { return patioHandler; }
	}

	public CapSupervisorPopup CapSupervisorPopup {
		get { return capSupervisorPopup; }
	}

	public EnsureElectronicsHandler EnsureElectronicsHandler {
		get { return ensureElectronicsHandler; }
	}

	public void Pause() {
		stateController.LoadState("gameState-pause");
	}

	public void ResumeGame() {
		stateController.LoadState("gameState-play");
	}

	public void EnterTutorialState() {
		stateController.LoadState("gameState-tutorial");
		lockPopupTutorial = true;
		CheckPopupLockState();
	}

	public void ExitTutorialState() {
		ResumeGame();
		lockPopupTutorial = false;
		CheckPopupLockState();
	}

	public void EnterPopupState() {
		stateController.LoadState("gameState-popup");
	}

	public void ExitPopupState() {
		ResumeGame();
	}

	protected override void OnStart() {
		instructionOperations.Add(InstructionActionType.CleanSpill, InstructionCleanSpill);

		gameController.FinishedLoading();

		gameProfile = gameController.GameProfile;
		gameProperties = GameProperties.Instance;

		// Find Managers
		playerCharacter = FindObjectOfType<PlayerCharacter>();
		gameTimeController = gameController.GameTimeController;

		eventManager.AddListener("lunchAvailable", OnLunchAvailable);
		eventManager.AddListener("timeUpdated", OnTimeUpdated);

		handheldUi.Init();

		if (null == cameraControls) {
			cameraControls = FindObjectOfType<ZoomPanRotateCamera>();
		}
		
		employeeSpawners = FindObjectsOfType<EmployeeSpawner>();
		customerSpawners = FindObjectsOfType<CustomerSpawner>();
		spillLocations = FindObjectsOfType<SpillLocation>();

		associates.AddRange(FindObjectsOfType<AssociateCharacter>());
		associateRoamArea = FindObjectOfType<AssociateRoamArea>();
		waterAreas = FindObjectsOfType<WaterArea>();

		sections = FindObjectsOfType<StoreSection>();
		coordinator = FindObjectOfType<Coordinator>();
		registers = FindObjectsOfType<RegisterHandler>();
		goBacksHandler = FindObjectOfType<GoBacksHandler>();
		plantsDeliveryHandler = FindObjectOfType<PlantsDeliveryHandler>();
		patioHandler = FindObjectOfType<PatioHandler>();
		ensureElectronicsHandler = FindObjectOfType<EnsureElectronicsHandler>();

		if (null == genericAsmPopup) {
			genericAsmPopup = FindObjectOfType<GenericAsmPopup>();
		}

		if (null == capSupervisorPopup) {
			capSupervisorPopup = FindObjectOfType<CapSupervisorPopup>();
		}

		if (null == associateInformationUI) {
			associateInformationUI = FindObjectOfType<AssociateInformationUI>();
		}

		GameScene scene = gameController.CurrentSceneInfo.gameScene;
		gameProfile.currentStoreArea = scene;

		// Import Store Layout
		StoreData storeData = StoreData.Instance;
		departmentData = storeData.GetDepartmentData(gameProfile.managingDepartment);
        storeSceneData = storeData.GetStoreSceneData(gameController.CurrentSceneInfo.gameScene);
        gameController.CurveBallController.SceneLoaded();

        foreach (var section in sections) {
			StoreSectionInfo sectionInfo;
			storeData.GetSectionInfo(departmentData, section, out sectionInfo);
			section.Init(sectionInfo);
		}

		backstockSections = FindObjectsOfType<BackStockSection>();
		var bins = departmentData.bins;
		foreach (var bin in backstockSections) {
			BackStockSectionInfo binInfo;
			StoreData.GetBackStockInfo(bin.ID, bins, out binInfo);
			bin.Init(binInfo);
		}

		if (null == playerHandCart) {
			playerHandCart = FindObjectOfType<PlayerHandCart>();
		}

		if (null == playerScoreQueue) {
			playerScoreQueue = FindObjectOfType<PlayerScoreQueue>();
		}

		storeFrontAisles = FindObjectsOfType<StoreFrontAisle>();
		var aisles = departmentData.aisles;
		foreach (var aisle in storeFrontAisles) {
			StoreFrontAisleData aisleData = null;
			StoreData.GetAisleData(aisle.Aisle, aisles, out aisleData); // Could be null
			aisle.Init(aisleData);
		}

		var waterData = departmentData.waterAreas;
		WaterAreaData foundData = null;
		foreach (var waterArea in waterAreas) {
			StoreData.GetWaterArea(waterArea.Id, waterData, out foundData);
			waterArea.Init(foundData);
		}

		// Import Existing Customers
		foreach (var customerData in gameProfile.customers) {
			if (scene == customerData.location) {
				SpawnCustomer(customerData);
			}
		}

		allowCustomerSpawning = GameScene.BackRoom != scene; // no customers in the backroom

		bool playAudio = true;
		if (gameProfile.doCheer && null != cheerUI) {
			DoCheer();
			playAudio = false;
		} else if(gameProfile.dayStarted) {
            stateController.LoadState("gameState-begin");
		} else {
            stateController.LoadState("gameState-play");
		}
		if (playAudio) {
			PlaySceneAudio();
		}

		tutorialController.Init();
		playerTaskHandler.Init();

		// Show the main canvas now that we are loaded
		Canvas[] canvases = Resources.FindObjectsOfTypeAll<Canvas>();
		foreach(var canvas in canvases) {
			if ("Canvas" == canvas.name) {
				canvas.gameObject.SetActive(true);
			}
		}

		// Setup Associates
		var assocaiteDatas = gameProfile.associates;
		int i = 0;
		for (int max = Mathf.Min(assocaiteDatas.Count, associates.Count); i < max; i++) {
			associates[i].Setup(assocaiteDatas[i]);
		}
		for(; i < associates.Count; i++) {
			associates[i].DisableCharacter();
		}
		hudUI.SetupAssociates(associates);
		AssociateScoreQueueCreator scoreCreator = GameObject.FindObjectOfType<AssociateScoreQueueCreator>();
		if (null != scoreCreator) {
			scoreCreator.SetupAssociates(associates);
		}
		ReconnectTraining(playerCharacter.TrainingHandler, gameProfile.traineeId);
		foreach(var associate in associates) {
			if (null != associate.AssociateData) {
				ReconnectTraining(associate.TrainingHandler, associate.AssociateData.traineeId);
			}
		}

		if (null != coordinator) {
			coordinator.Init();
		}

		if (null != messageUI) {
			messageUI.PopQueue();
		}

		if (null != plantsDeliveryHandler) {
			plantsDeliveryHandler.Init();
		}

		if (null != patioHandler) {
			patioHandler.Init();
		}

		if (null != ensureElectronicsHandler) {
			ensureElectronicsHandler.Init();
		}

		loaded = true;
	}

	public void ReconnectTraining(TrainingHandler trainingHandler, string traineeId) {
		if (!String.IsNullOrEmpty(traineeId)) {
			trainingHandler.DoTraining(GetAssociate(traineeId));
		}
	}

	public void ChangeScene(GameScene scene) {
		// Tell associates to persist their data to game profile
		foreach(var associate in associates) {
			associate.ForceStartTask();
		}
		gameController.GoToGameScene(scene, true);
	}
	
	public void DoAction(float length, int ticks, string action) {
		DoAction(length, ticks, action, null, null, null);
	}
	
	public void DoAction(float length, int ticks, string action, Action onFinish) {
		DoAction(length, ticks, action, onFinish, null, null);
	}

	public void DoAction(float length, int ticks, string action, InteractionBlock interactionBlock, IInteractable interactableObject) {
		DoAction(length, ticks, action, null, interactionBlock, interactableObject);
	}

	public void DoAction(float length, int ticks, string action, Action onFinish, InteractionBlock interactionBlock, IInteractable interactableObject) {
		ResetTimeMod();
		gameTimeController.Accelerate(length, ticks);
		actionProgressBar.Open(length, action);
		int completionTime = GameTime.Time + ticks;
		playerCharacter.InteractionBrain.actionTime = completionTime;
		playerCharacter.InteractionBrain.taskCompletionTime = completionTime;
		actionFinishedCoroutine = StartCoroutine(CallFinish(length, onFinish));
		if (null != interactionBlock) {
			Singleton<InteractionHandlerMaster>.Instance.Play(interactionBlock, this.PlayerCharacter, interactableObject, null);
		}
		playerObserver.FollowTarget();
		performingAction = true;
		GameSettings.AllowInput = false;
		lockPopupAction = true;
		CheckPopupLockState();
	}

	public void DoAction(string action, float timeScale) {
		ResetTimeMod();
		actionProgressBar.Open(action);
		gameTimeController.Accelerate(timeScale);
		playerObserver.FollowTarget();
		performingAction = true;
		GameSettings.AllowInput = false;
		lockPopupAction = true;
		CheckPopupLockState();
	}

	public void FinishedAction() {
		actionProgressBar.End();
		gameTimeController.StopAcceleration();
		performingAction = false;
		lockPopupAction = false;
		CheckPopupLockState();
		FinishActionCheckLunch();
	}

	public void StopAction() {
		gameTimeController.StopAcceleration();
		actionProgressBar.Stop();

		if (null != actionFinishedCoroutine) {
			StopCoroutine(actionFinishedCoroutine);
			actionFinishedCoroutine = null;
		}

		OnFinishAction();
	}
	
	private IEnumerator CallFinish(float time, Action onFinish) {
		yield return new WaitForSecondsRealtime(time);
		if (null != onFinish) {
			onFinish();
		}
		OnFinishAction();
	}

	private void OnFinishAction() {
		lockPopupAction = false;
		CheckPopupLockState();
		performingAction = false;
		FinishActionCheckLunch();
		actionFinishedCoroutine = null;
	}

	private void FinishActionCheckLunch() {
		if (triggerLunchBreak && !gameController.CurveBallController.ShouldBlockLunch() && CanPlayerStartLunch()) {
			triggerLunchBreak = false;
			Invoke("StartLunch", lunchDelay);
			
			// Stop input while we wait to start lunch
			GameSettings.AllowInput = false;
		} else {
			GameSettings.AllowInput = true;
		}
	}
	
	public void StartDay() {
	}

	public void EndDay() {
		ResetTimeMod();
		Time.timeScale = 0;

		// Do day end stuff
		dayOverUI.Open();
	}

	public StoreSection GetRandomSectionByAisle(string aisle) {
		List<StoreSection> aisleSelection = new List<StoreSection>(20);
		foreach(var section in sections) {
			if (section.Aisle == aisle && section.IsStandard) {
				aisleSelection.Add(section);
			}
		}
		if (aisleSelection.Count == 0) {
			Debug.LogError("Could not find sections for aisle: "+aisle);
			return null;
		}
		return aisleSelection[UnityEngine.Random.Range(0, aisleSelection.Count)];
	}

	public StoreSection GetRandomSectionWithMinDist(Vector3 pos, float minDist) {
		float minDistSq = minDist * minDist;
		StoreSection section = null;
		do {
			section = sections[UnityEngine.Random.Range(0, sections.Length)];
		} while(MathUtil.DistanceSq(section.transform.position, pos) < minDistSq);
		return section;
	}

	public StoreSection GetClosestEndCap(Vector3 pos) {
		StoreSection closest = null;
		float closestDist = float.MaxValue;
		foreach(var section in sections) {
			if (!section.IsEndCap) {
				continue;
			}
			float sqrDist = (section.InteractableObject.WalkTransform.position - pos).sqrMagnitude;
			if (sqrDist < closestDist) {
				closest = section;
				closestDist = sqrDist;
			}
		}
		return closest;
	}

	public BackStockSection GetBackStockSection(string id) {
		foreach(var backstock in backstockSections) {
			if (backstock.ID == id) {
				return backstock;
			}
		}
		return null;
	}

	public void GetCapBins(List<BackStockSection> capBins) {
		capBins.Clear();
		foreach (var bin in backstockSections) {
			if (bin.SectionInfo != null && bin.SectionInfo.NeedsCapBin) {
				capBins.Add(bin);
			}
		}
	}

	private Employee SpawnEmployee(EquipmentState equipmentState = EquipmentState.None, bool closestSpawnerToPlayer = true) {
		if (null == employeeSpawners || employeeSpawners.Length == 0) {
			return null;
		}
		EmployeeSpawner spawner = null;
		if (closestSpawnerToPlayer) {
			spawner = GetClosestEmployeeSpawner(playerCharacter.transform.position);
		} else {
			spawner = employeeSpawners[UnityEngine.Random.Range(0, employeeSpawners.Length)];
		}
		return spawner.Spawn(equipmentState);
	}

	public Employee SpawnEmployeeInteractWithPlayer(InteractionBlock interactionBlock, Action onFinish = null, EquipmentState equipmentState = EquipmentState.None, bool closestSpawnerToPlayer = true) {
		return SpawnEmployeeInteractWithInteractable(this.PlayerCharacter, interactionBlock, onFinish, equipmentState, closestSpawnerToPlayer);
	}

	public Employee SpawnEmployeeInteractWithPlayerTarget(InteractionBlock interactionBlock, Action onFinish = null, EquipmentState equipmentState = EquipmentState.None, bool closestSpawnerToPlayer = true) {
		return SpawnEmployeeInteractWithInteractable(this.PlayerCharacter.Target, interactionBlock, onFinish, equipmentState, closestSpawnerToPlayer);
	}

	public Employee SpawnEmployeeInteractWithInteractable(IInteractable interactable, InteractionBlock interactionBlock, Action onFinish = null, EquipmentState equipmentState = EquipmentState.None, bool closestSpawnerToPlayer = true) {
		Employee employee = SpawnEmployee(equipmentState, closestSpawnerToPlayer);
		OnCharacterSpawned(employee);
		if (null != employee) {
			if (null != interactionBlock) {
				Singleton<InteractionHandlerMaster>.Instance.Play(interactionBlock, employee, interactable, onFinish);
			}
			employees.Add(employee);
		}
		
		return employee;
	}

	public void DespawnEmployee(Employee employee) {
		employees.Remove(employee);
		OnCharacterDespawned(employee);
	}

	public EmployeeSpawner GetClosestEmployeeSpawner(Vector3 position) {
		float dist = float.MaxValue;
		EmployeeSpawner spawner = null;
		foreach(var employeeSpawner in employeeSpawners) {
			float nextDist = (employeeSpawner.transform.position - position).sqrMagnitude;
			if (nextDist < dist) {
				dist = nextDist;
				spawner = employeeSpawner;
			}
		}
		return spawner;
	}

	public EmployeeSpawner GetLunchSpawner() {
		EmployeeSpawner spawner = null;
		do {
			spawner = employeeSpawners[UnityEngine.Random.Range(0, employeeSpawners.Length)];
		} while (!spawner.UseForLunch);

		return spawner;
	}
	
	private void OnLunchAvailable() {
		if (null == actionFinishedCoroutine && !performingAction && !gameController.CurveBallController.ShouldBlockLunch()) {
			StartLunch();
		} else {
			triggerLunchBreak = true;
		}
	}

	private bool CanPlayerStartLunch() {
		var playerAssign = gameProfile.playerAssignment;
		if (DailyTaskUtil.HasRegisterAssignment(playerAssign))
		{
			bool canStart = gameController.CheckOtherRegisterAssignmentAvailable("Player");
			if (!canStart)
			{
				return false;
			}
		}

		return true;
	}

	private void OnTimeUpdated() {
		if (GameScene.MainMenu == gameProfile.currentStoreArea) {
			Debug.Log("Main menu?");
			return;
		}
		
		// Next Customer Spawn
		if(allowCustomerSpawning && GameTime.Time >= gameProfile.nextCustomerSpawnTime) {
			var properties = gameProperties.GetCustomerHourData();
			bool spawnChance = UnityEngine.Random.value <= properties.newCustomerSpawnChance;
			bool underMinCustomers = customers.Count < properties.minCustomers;
			if (customers.Count < properties.maxCustomers) {
				if (spawnChance || underMinCustomers) {
					CustomerData customerData = gameProfile.CreateCustomer(true);
					SpawnCustomer(customerData);
					if (!customerData.isCriminal && UnityEngine.Random.value <= gameProperties.customerKidSpawnChance) {
						CustomerData customerKidData = gameProfile.CreateKid(customerData);
						SpawnCustomer(customerKidData);
					}
				}
			}
			gameProfile.nextCustomerSpawnTime = GameTime.Time + properties.newCustomerSpawnRate;
		}

		// Lunch Break Notification
		if (GameTime.Time == gameController.DepartmentProperties.lunchTime - gameProperties.lunchWarningTime) {
			AddMessage(gameProperties.lunchWarning);
		}

		if (triggerLunchBreak && null == actionFinishedCoroutine && !performingAction && !gameController.CurveBallController.ShouldBlockLunch() && CanPlayerStartLunch()) {
			StartLunch();
		}

		// Watering assignments
		CheckWateringTimes();

		// Handle player idle
		if(DailyTaskType.INVALID == currentPlayerTask && !playerCharacter.Moving && !performingAction && !checkingMenu) {
			playerTaskHandler.CheckIdle();
		}

		// Check stocking picks
		if (gameProfile.stockPlantsNeeded && (GameTime.Time == gameProfile.stockPlantsNextPenaltyTime) && !IsSomeoneWorkingStockPicks()) {
			TriggerStockPlantsPenalty();
		}
	}

	public void CreateCriminal() {
		if (!allowCustomerSpawning) {
			return;
		}
		CustomerData customerData = gameProfile.CreateCriminal();
		if (null != customerData) {
			Customer customer = SpawnCustomer(customerData) as Customer;
			customer.RevealCriminal();
		}
	}

	public void SpawnTestCustomer() {
		CustomerData customerData = gameProfile.CreateCustomer(true);
		SpawnCustomer(customerData);
		if (!customerData.isCriminal && UnityEngine.Random.value <= gameProperties.customerKidSpawnChance) {
			CustomerData customerKidData = gameProfile.CreateKid(customerData);
			SpawnCustomer(customerKidData);
		}
	}

	public CustomerData CreateCodeWhiteCustomer() {
		if (!allowCustomerSpawning) {
			return null;
		}
		CustomerData customerData = gameProfile.CreateCustomer(false);
		customerData.equipmentState = EquipmentState.None;
		var customer = SpawnCustomer(customerData);
		Debug.Log("Created customer: " + customerData.id, customer);
		return customerData;
	}

	public void StartLunch() {
		Debug.Log("Start lunch", this);
		triggerLunchBreak = false;
		this.PlayerCharacter.CancelInteraction();
		CurrentPlayerTask = DailyTaskType.Lunch;
		DoAction(5.0f, 60, "Lunch Break", OnLunchOver, lunchBreakInteraction, this.PlayerCharacter);

		if (gameProfile.playerAssignment == DailyAssignment.Register)
		{
			StartRegisterLunchWorker("Player");
		}
		
		GameEvents.NotifyAll("lunchStarted");
	}

	private void OnLunchOver() {
		(playerCharacter as Behaviour).gameObject.SetActive(true);
		gameProfile.hadLunch = true;
		GameEvents.NotifyAll("lunchFinished");
		gameController.MarkGameProfileDirty();
		CurrentPlayerTask = DailyTaskType.INVALID;
		
		if (gameProfile.playerAssignment == DailyAssignment.Register)
		{
			StopRegisterLunchWorker("Player");
		}
	}

	public StoreSection GetRandomStoreSection() {
		StoreSection section = null;
		if (null != sections && sections.Length > 0) {
			bool reachable = false;
			do {
				section = sections[UnityEngine.Random.Range(0, sections.Length)];
				NavMeshHit hit;
				reachable = NavMesh.SamplePosition(section.InteractableObject.WalkTransform.position, out hit, 0.5f, NavMesh.AllAreas);
				if (!reachable) {
					Debug.LogWarning("Unable to reach store section: "+section.name, section);
				}
			} while(!reachable);	
		}

		return section;	
	}

	public StoreSection GetRandomStoreSection(Vector3 pos, float minDistSq) {
		if (null != sections && sections.Length > 0) {
			StoreSection section = null;
			float distSq = 0;
			do {
				section = sections[UnityEngine.Random.Range(0, sections.Length)];
				distSq = MathUtil.DistanceSq(pos, section.InteractableObject.WalkTransform.position);
			} while (distSq <= minDistSq);

			return section;
		}
		return null;	
	}

	/// <summary>
	/// Picks a section at random among those whose walk point lies within maxDistSq of pos, or null
	/// if none does.
	/// </summary>
	public StoreSection GetRandomStoreSectionClose(Vector3 pos, float maxDistSq) {
		StoreSection section = null;
		if (null != sections) {
			int found = 0;
			foreach (var candidate in sections) {
				if (MathUtil.DistanceSq(pos, candidate.InteractableObject.WalkTransform.position) <= maxDistSq &&
					UnityEngine.Random.Range(0, ++found) == 0) {
					section = candidate;
				}
			}
		}
		return section;
	}

	public StoreSection GetStoreSection(string id) {
		foreach(var section in sections) {
			if (section.ID == id) {
				return section;
			}
		}
		return null;
	}

	public StoreFrontAisle GetStoreFrontAisle(string id) {
		foreach(var aisle in storeFrontAisles) {
			if (aisle.ID == id) {
				return aisle;
			}
		}
		return null;
	}

	public WaterArea GetWaterArea(string id) {
		foreach(var area in waterAreas) {
			if (area.Id == id) {
				return area;
			}
		}
		return null;
	}

	public bool GetRegisterIfAvailable(out RegisterHandler outRegister) {
		// If no register handlers or no registers are active then no register is available
		if (null == registers || registers.Length == 0) {
			outRegister = null;
			return false;
		}

		availableRegisters.Clear();
		foreach(var register in registers) {
			if (register.IsStaffed && register.IsAvailable) {
				availableRegisters.Add(register);
			}
		}

		// None available
		if (availableRegisters.Count == 0) {
			outRegister = null;
			return false;
		}

		// Pick one that is available
		outRegister = availableRegisters[UnityEngine.Random.Range(0, availableRegisters.Count)];
		return true;
	}

	public CustomerSpawner GetRandomCustomerSpawner(bool entranceExit) {
		if (customerSpawners.Length == 0) {
			return null;
		}
		CustomerSpawner spawner = null;
		do {
			spawner = customerSpawners[UnityEngine.Random.Range(0, customerSpawners.Length)];
		} while(entranceExit && !spawner.IsEntranceExit);

		return spawner;
	}

	public CustomerSpawner GetBuildingExit() {
		if (customerSpawners.Length == 0) {
			return null;
		}
		CustomerSpawner spawner = null;
		do {
			spawner = customerSpawners[UnityEngine.Random.Range(0, customerSpawners.Length)];
		} while(!spawner.IsBuildingExit);

		return spawner;
	}

	public BaseCustomerCharacter SpawnCustomer(CustomerData customerData) {
		BaseCustomerCharacter customer = null;
		if (customerData.IsKid) {
			customer = Singleton<GameObjectPool>.Instance.Load<CustomerKid>(customerKidPrefab);
		} else {
			customer = Singleton<GameObjectPool>.Instance.Load<Customer>(customerPrefab);
		}
		customer.Init(customerData);
		customers.Add(customer);
		OnCharacterSpawned(customer);
		return customer;
	}

	public BaseCustomerCharacter GetCustomer(string guid) {
		foreach(var customer in customers) {
			if (customer.ID == guid) {
				return customer;
			}
		}
		return null;
	}

	public void CustomerLeave(BaseCustomerCharacter customer) {
		// Update Data
		var customerData = customer.CustomerData;
		if (customerData.isCriminal && !customerData.interactedWithPlayer) {
			gameController.FinishedAssetProtection(false, false);
			AddMessage(gameProperties.criminalLeftMsg, 	MessageUIType.Negative);
		}
		gameProfile.CustomerLeft(customerData);
		
		// Despawn
		Singleton<GameObjectPool>.Instance.Unload(customer);
		customers.Remove(customer);
		OnCharacterDespawned(customer);
	}

	public GameObject GetSpillBlocker(Transform target) {
		TargetAnchor spillBlocker = Singleton<GameObjectPool>.Instance.Load<TargetAnchor>(spillBlockerPrefab);
		spillBlocker.SetTarget(target);
		return spillBlocker.gameObject;
	}

	public void ReturnSpillBlocker(GameObject spillBlocker) {
		if (null != spillBlocker) {
			Singleton<GameObjectPool>.Instance.Unload(spillBlocker);
		}
	}

	public void ContinueBeginningState() {
		if (null != gameController.MerchandisingActivity) {
			if (gameController.MerchandisingActivityState == MerchandisingActivityState.Started) {
				gameProfile.merchandisingActivityState = MerchandisingActivityState.Planning;
				merchandisingUi.OpenOpportunity(gameController.MerchandisingActivity);
			}
			else if (gameController.MerchandisingActivityState == MerchandisingActivityState.Planning) {
				BeginPlayState();
			}
			else if (gameProfile.TotalDays == gameProfile.merchandisingStockDay) {
				gameProfile.merchandisingActivityState = MerchandisingActivityState.Stocking;
				merchandisingUi.OpenStock(gameController.MerchandisingActivity);
			}
			else if (gameController.MerchandisingActivityState == MerchandisingActivityState.Underperforming &&
				gameProfile.TotalDays == gameProfile.merchandisingUnderperformingDay) {
				merchandisingUi.OpenUnderperforming(gameController.MerchandisingActivity);
			} 
			else {
				BeginPlayState();
			}
		} else {
			BeginPlayState();
		}
	}

	public void BeginPlayState() {
		gameProfile.dayStarted = false;
		stateController.LoadState("gameState-play");
		GameEvents.NotifyAll("dayStarted");

		if (!gameProfile.plantDeliveryTodayPopup && gameProfile.IsPlantDeliveryDay) {
			OpenGenericAsmPopup(gameProperties.plantDeliveryTodayTitle, gameProperties.plantDeliveryTodayText, gameProperties.plantDeliveryTodayConfirmText, null);
			gameProfile.plantDeliveryTodayPopup = true;
		}
	}

	public void DoCheer() {
		stateController.LoadState("gameState-cheer");
		cheerUI.Open();
	}

	public void FinishCheer() {
		gameProfile.doCheer = false;
		if (gameProfile.dayStarted) {
            stateController.LoadState("gameState-begin");
		} else {
            stateController.LoadState("gameState-play");
		}
		cheerUI.Close();
		PlaySceneAudio();
	}

	public void ResetTimeMod() {
		if (null != gameTimeController) {
			gameTimeController.SetTimeScale(1);
		} else {
			Debug.LogError("Missing GameTimeController, most like not initialized - loaded:"+loaded);
		}
		hudUI.RefreshTimeButtons();
	}

	public void ReplayIntro() {
		introUI.Open(OnFinishedReplayIntro);
	}

	private void OnFinishedReplayIntro() {
	}

	public void PlaySceneAudio() {
		if (null != musicPlayer) {
			musicPlayer.Play();
		}
		if (null != ambiencePlayer) {
			ambiencePlayer.Play();
		}
	}

	public void PerformTask(DailyTaskType dailyTaskType, SelectAssociateUI.OnPlayerDoTask playerPerform, SelectAssociateUI.OnAssociateDoTask associatePerform) {
		PerformTask(dailyTaskType, playerPerform, associatePerform, false, true, true, false, null);
	}
	
	public void PerformTask(DailyTaskType dailyTaskType, SelectAssociateUI.OnPlayerDoTask playerPerform, SelectAssociateUI.OnAssociateDoTask associatePerform, IValidateSelectAssociate validate) {
		PerformTask(dailyTaskType, playerPerform, associatePerform, false, true, true, false, validate);
	}

	public void PerformTask(DailyTaskType dailyTaskType, SelectAssociateUI.OnPlayerDoTask playerPerform, SelectAssociateUI.OnAssociateDoTask associatePerform, bool noAssignments, IValidateSelectAssociate validate) {
		PerformTask(dailyTaskType, playerPerform, associatePerform, noAssignments, true, true, false, validate);
	}

	public void PerformTask(DailyTaskType dailyTaskType, SelectAssociateUI.OnPlayerDoTask playerPerform, SelectAssociateUI.OnAssociateDoTask associatePerform, bool noAssignments, bool allowTraining, bool allowCancel, bool allowActiveTasks, IValidateSelectAssociate validate) {
		if (null != selectAssociateUI && HasAssociates()) {
			onAssociateDoTask = associatePerform;
			selectAssociateUI.Open(dailyTaskType, playerPerform, OnAssociateDoTask, noAssignments, allowTraining, allowCancel, allowActiveTasks, validate);
		} else {
			playerPerform();
		}
	}

	private void OnAssociateDoTask(string associateId, bool train, string trainerID) {
		AssociateCharacter associate = GetAssociate(associateId);
		if (null == associate) {
			return;
		}

		if (onAssociateDoTask != null) {
			onAssociateDoTask(associate, train);
		}
		if (train) {
			PerformTraining(associate, trainerID);
		}
	}

	public void PerformTraining(AssociateCharacter trainee, string trainerId) {
		if (String.IsNullOrEmpty(trainerId)) {
			playerCharacter.DoTraining(trainee);
		} else {
			var associate = GetAssociate(trainerId);
			if (null != associate) {
				associate.DoTraining(trainee);
			}
		}
	}
	
	public bool HasAssociates() {
		return null != associates && associates.Count > 0;
	}

	public AssociateCharacter GetAssociate(string id) {
		foreach(var associate in associates) {
			if (null != associate.AssociateData && associate.AssociateData.guid == id) {
				return associate;
			}
		}
		return null;
	}

	public Character GetAssociateOrPlayer(string id) {
		if ("Player" == id) {
			return playerCharacter;
		}
		return GetAssociate(id);
	}

	public bool IsAssociateTarget(StoreSection storeSection) {
		return IsAssociateTarget(storeSection.StoreSectionInfo);
	}

	public bool IsAssociateTarget(StoreSectionInfo storeSection) {
		if (null == storeSection) {
			return false;
		}
		foreach(var associate in associates) {
			if (associate.HasTask && storeSection.id == associate.AssociateData.taskData.targetId) {
				return true;
			}
		}
		return false;
	}

	public bool IsAssociateTarget(StoreFrontAisle aisle) {
		return IsAssociateTarget(aisle.AisleData);
	}

	public bool IsAssociateTarget(StoreFrontAisleData aisleData) {
		if (null == aisleData) {
			return false;
		}
		foreach(var associate in associates) {
			if (associate.HasTask && aisleData.aisle == associate.AssociateData.taskData.targetId) {
				return true;
			}
		}
		return false;
	}

	public RegisterHandler GetRegister(string guid) {
		foreach(var register in registers) {
			if (register.GUID == guid) {
				return register;
			}
		}
		return null;
	}

	public RegisterHandler GetAssignedRegister(string id) {
		foreach (var register in registers) {
			if (register.AssignedId == id || register.AdditionalAssignedId == id) {
				return register;
			}
		}
		return null;
	}
	
	public void AddMessage(string messageText) {
		AddMessage(messageText, MessageUIType.Neutral);
	}

	public void AddMessage(string messageText, MessageUIType messageType) {
		if (null != messageUI) {
			if (loaded) {
				messageUI.AddMessage(messageType, messageText);
			} else {
				messageUI.Queue(messageType, messageText);
			}
		}
	}

	public void AddMessage(AssociateData associateData, string messageText) {
		AddMessage(associateData, messageText, MessageUIType.Neutral);
	}
	
	public void AddMessage(AssociateData associateData, string messageText, MessageUIType messageType) {
		string formatted = messageText.Replace("{name}", associateData.name);
		AddMessage(formatted, messageType);
	}

	public void HandleInstruction(InstructionActionType instructionType, Character character, IInteractable interactable) {
		Action<Character, IInteractable> operation;
		if (instructionOperations.TryGetValue(instructionType, out operation)) {
			operation(character, interactable);
		} else {
			Debug.LogError("Unkwown instruction: " + instructionType.ToString());
		}
	}

	private void InstructionCleanSpill(Character character, IInteractable interactable) {
		handheldUi.SpillHandheldScreen.OnEmployeeArrived(character);
	}

	public void OpenWateringAssignment() {
		PerformTask(DailyTaskType.Watering, AssignWateringPlayer, AssignWateringAssociate, true, true, true, false, null);
	}

	public void AssignWateringPlayer() {
		gameController.AssignWateringPlayer();
		CheckWateringTimes();
	}

	public void AssignWateringAssociate(AssociateCharacter associate, bool receivingTraining) {
		gameController.AssignWatering(associate.AssociateData);
		CheckWateringTimes();
	}

	private void CheckWateringTimes() {
		// Only applies to garden center
		if (!gameController.DepartmentJob.DoesWatering) {
			return;
		}

		if (!gameProfile.IsWateringScheduled) {
			if (GameTime.Time == gameProperties.wateringAssignmentPenaltyTime) {
				OpenWaterUnassignedUi();
				
				gameProfile.nextWateringPenaltyTime = GameTime.Time + gameProperties.wateringNextPenaltyTime;
			} else if (GameTime.Time == gameProfile.nextWateringPenaltyTime) {
				OpenWaterUnassignedUi();
				gameController.FailedToAssignWatering();
				gameProfile.nextWateringPenaltyTime = GameTime.Time + gameProperties.wateringNextPenaltyTime;
				gameProfile.wateringPenalty++;
			}
		} else {
			WateringScheduledData nextSchedule;

			if (gameProfile.GetNextWateringSchedule(out nextSchedule)) {
				int WATERING_TIME = nextSchedule.wateringTime;
				if (GameTime.Time == (WATERING_TIME - gameProperties.wateringWarningTime)) {
					if ("Player" == gameProfile.wateringAssignedId) {
						AddMessage(gameProperties.wateringWarningPlayer);
					} else {
						AssociateData data;
						gameProfile.GetAssociateById(gameProfile.wateringAssignedId, out data);
						AddMessage(data, gameProperties.wateringWarningAssociate);
					}
				} else if (GameTime.Time >= nextSchedule.wateringTime) {
					if ("Player" == gameProfile.wateringAssignedId) {
						if (!gameProfile.wateringSeenMessage) {
							OpenWateringReminderPopup();
							gameProfile.wateringSeenMessage = true;
						}
					} else {
						CheckWateringAssociate(nextSchedule);
					}
				}
			}
		}
	}

	private void OpenWateringReminderPopup() {
		ResetWateringVisits();
		OpenGenericAsmPopup(gameProperties.wateringPopupTitle, gameProperties.wateringPopupText, "Begin", OnPlayerConfirmWatering, "Cancel", OnPlayerCancelWatering);
	}

	private void OnPlayerConfirmWatering() {
		playerTaskHandler.DoWatering();
	}

	private void OnPlayerCancelWatering() {
		foreach(var waterarea in waterAreas) {
			waterarea.CheckIndicator();
		}
	}

	private void CheckWateringAssociate(WateringScheduledData schedule) {
		AssociateCharacter associate = GetAssociate(gameProfile.wateringAssignedId);
		if (null != associate && associate.IsAvailable && !associate.HasTask) {
			// Reset watering areas in preparation
			ResetWateringVisits();
			associate.AssignWatering(schedule);
			AddMessage(associate.AssociateData, gameProperties.wateringStartedMessage);
		}
	}

	private void ResetWateringVisits() {
		foreach(var area in waterAreas) {
			area.WaterAreaData.visits = gameProperties.GetWateringVisits();
		}
	}

	private void OpenWaterUnassignedUi() {
		EnqueuePopup(wateringUnassignedUi);
	}

	public void OpenRegisterAssignment(RegisterHandler register) {
		targetRegister = register;
		PerformTask(DailyTaskType.Register, AssignRegisterPlayer, AssignRegisterAssociate, true, true, true, false, null);
	}

	private void AssignRegisterPlayer() {
		gameController.AssignRegisterPlayer(targetRegister, false);
		targetRegister.RegisterInUse();
		playerTaskHandler.CheckIdle();
	}
	
	private void AssignRegisterAssociate(AssociateCharacter associate, bool receivingTraining) {
		gameController.AssignRegister(targetRegister, associate.AssociateData, false);
		targetRegister.RegisterInUse();
		if (receivingTraining) {
			associate.AddRegisterTask(targetRegister, true);
		} else {
			associate.CheckAssignment();
		}
	}
	
	public void OpenRegisterLunchAssignment(string workerId) {
		targetRegister = GetAssignedRegister(workerId);
		PerformTask(DailyTaskType.Register, AssignRegisterLunchPlayer, AssignRegisterLunchAssociate, false, false, false, true, targetRegister);
	}

	private void AssignRegisterLunchPlayer() {
		gameController.AssignRegisterPlayer(targetRegister, true);
	}
	
	private void AssignRegisterLunchAssociate(AssociateCharacter associate, bool receivingTraining) {
		gameController.AssignRegister(targetRegister, associate.AssociateData, true);
	}

	public void RegisterLunchReassignment(AssociateData assocaiteData) {
		registerLunchAssignmentUi.Prep(assocaiteData);
		EnqueuePopup(registerLunchAssignmentUi);
	}
	
	public void RegisterLunchReassignmentPlayer() {
		registerLunchAssignmentUi.PrepPlayer();
		EnqueuePopup(registerLunchAssignmentUi);
	}

	public void StartRegisterLunchWorker(string workerId) {
		var register = GetAssignedRegister(workerId);
		if (null == register) {
			Debug.LogError("Can't find register to start lunch worker.");
			return;
		}
		if ("Player" == register.AdditionalAssignedId) {
			playerTaskHandler.StartRegisterLunchAssignment();
		} else {
			var associate = GetAssociate(register.AdditionalAssignedId);
			if (null != associate) {
				associate.StartRegisterLunchWork();
			} 
		}
	}

	public void StopRegisterLunchWorker(string workerId) {
		var register = GetAssignedRegister(workerId);
		if (null == register) {
			Debug.LogError("Can't find register to stop lunch worker.");
			return;
		}
		if ("Player" == register.AdditionalAssignedId) {
			gameProfile.playerAssignment = DailyAssignment.None;
			playerTaskHandler.StopRegisterLunchAssignment();
		} else {
			var associate = GetAssociate(register.AdditionalAssignedId);
			if (null != associate) {
				associate.AssociateData.assignment = DailyAssignment.None;
				associate.StopRegisterLunchWork();
			} 
		}
	}

	public void EnqueuePopup(IPopup popup) {
		if (null == popup) {
			return;
		}
		simplePopupController.EnqueuePopup(popup);
	}

	public void PopupFinished(IPopup popup) {
		if (null == popup) {
			return;
		}
		simplePopupController.PopupFinished(popup);
	}

	public void OpenGenericAsmPopup(string title, string text, string confirmButtonText, Action onConfirm) {
		OpenGenericAsmPopup(title, text, confirmButtonText, onConfirm, null, null);
	}

	public void OpenGenericAsmPopup(string title, string text, string confirmButtonText, Action onConfirm, string cancelButtonText, Action onCancel) {
		if (null == genericAsmPopup) {
			Debug.LogError("Missing generic asm popup.", this);
			return;
		}
		genericAsmPopup.Prep(title, text, confirmButtonText, onConfirm, cancelButtonText, onCancel);
		EnqueuePopup(genericAsmPopup);
	}
	
	private void CheckPopupLockState() {
		simplePopupController.Hold = lockPopupTutorial || lockPopupAction;
	}

	public void OpenStockPlantsAvailable() {
		OpenGenericAsmPopup(gameProperties.stockPlantsPopupTitle, gameProperties.stockPlantsPopupText, "Assign", OpenAssignStockPlants, "Cancel", null);
		patioHandler.RefreshState();
	}

	public void OpenAssignStockPlants() {
		PerformTask(DailyTaskType.StockPlants, PlayerDoStockPlants, AssociateDoStockPlants, (IValidateSelectAssociate)patioHandler);
	}

	private void PlayerDoStockPlants() {
		this.PlayerTaskHandler.DoStockPlants();
	}

	private void AssociateDoStockPlants(AssociateCharacter associate, bool receivingTraining) {
		associate.AssignStockPlants();
		patioHandler.RefreshState();
	}

	public void FinishedStockPlants() {
		if (null != patioHandler) {
			patioHandler.RefreshState();
		}
	}

	public bool IsSomeoneWorkingStockPicks() {
		return IsTaskBeingPerformed(DailyTaskType.StockPlants);
	}

	public bool IsSomeoneProvidingAssistance() {
		if (playerTaskHandler.IsProvidingAssistance) {
			return true;
		}
		foreach(var assoc in associates) {
			if (assoc.TaskHandler.IsProvidingAssistance) {
				return true;
			}
		}

		return false;
	}

	public bool IsSectionBeingWorkedOn(StoreSection section) {
		var associatesData = gameProfile.associates;
		foreach(var assoc in associatesData) {
			if (assoc.HasTask) {
				TaskData task = assoc.taskData;
				if (task.targetType == StoreTargetType.Section && section.ID == task.targetId) {
					return true;
				}
			}
		}
		if (null != playerTaskHandler.Section && playerTaskHandler.Section == section) {
			return true;
		}
		return false;
	}

	private void TriggerStockPlantsPenalty() {
		AddMessage(gameProperties.stockPlantsPenaltyMsg, MessageUIType.Negative);
		gameProfile.stockPlantsNextPenaltyTime = GameTime.Time + gameProperties.stockPlantsPenaltyRate;
		gameController.Penalize("Ignore Stock Plants", 0, 0, gameProperties.stockPlantsCffPenalty);
	}

	public Vector3 AssociateGetRandomRoamLocation() {
		if (null != associateRoamArea) {
			return associateRoamArea.PickRandomSpot();
		}
		return Vector3.zero;
	}

	public bool IsTaskBeingPerformed(DailyTaskType taskType) {
		if (taskType == currentPlayerTask) {
			return true;
		}
		foreach(var associate in associates) {
			if (taskType == associate.CurrentTask) {
				return true;
			}
		}
		return false;
	}
	
	public void OpenAssignEnsureElectronics() {
		PerformTask(DailyTaskType.EnsureElectronics, PlayerDoEnsureElectronics, AssociateDoEnsureElectronics);
	}

	private void PlayerDoEnsureElectronics() {
		this.PlayerTaskHandler.DoEnsureElectronics();
		RefreshEnsureElectronicsState();
	}

	private void AssociateDoEnsureElectronics(AssociateCharacter associate, bool receivingTraining) {
		associate.AssignEnsureElectronics();
		RefreshEnsureElectronicsState();
	}

	public void FinishedEnsureElectronics() {
		RefreshEnsureElectronicsState();
	}

	private void RefreshEnsureElectronicsState() {
		if (null != ensureElectronicsHandler) {
			ensureElectronicsHandler.RefreshState();
		}
	}

	public bool IsSomeoneEnsuringElectronics() {
		return IsTaskBeingPerformed(DailyTaskType.EnsureElectronics);
	}

	public void NavigationIgnoreOtherCharacters(Character character) {
		character.AddIgnoredCharacter(playerCharacter, false);
		foreach(var employee in employees) {
			if (character != employee) {
				character.AddIgnoredCharacter(employee, false);
			}
		}
		foreach(var customer in customers) {
			if (character != customer) {
				character.AddIgnoredCharacter(customer, false);
			}
		}
		ignoreOtherCharacters.Add(character);
	}

	private void OnCharacterSpawned(Character character) {
		foreach(var ignorer in ignoreOtherCharacters) {
			if (ignorer != character) {
				ignorer.AddIgnoredCharacter(character, false);
			}
		}
	}

	private void OnCharacterDespawned(Character character) {
		ignoreOtherCharacters.Remove(character);
	}

	[ContextMenu("Debug Available")]
	public void DebugAvailable() {
		Debug.Log(string.Format("Available- checkingMenu:{0}, playerTask:{1}, performingAction:{2}, IsPlayerAvailable:{3}",
			checkingMenu, currentPlayerTask, performingAction, IsPlayerAvailable
		), this);
		playerCharacter.DebugAvailable();
	}
}
