/*
 * Controls the handheld panel and its screens. Init collects every HandheldScreen child,
 * initialises each one and subscribes ForcedClose to the "tutOpened" event. Open activates the
 * panel, plays the open sound, cancels the player's interaction and task, cancels any pending
 * close, and then swaps to the requested screen. Close starts the turn-off animation, shows the
 * blocker and deactivates the panel only after closeDelay through a coroutine. ForcedClose
 * deactivates it at once. Init must run before Open(string), Transition or GetScreen, because
 * screens stays null until then.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Audio;

public class HandheldUI : MonoBehaviour
{
	#region Fields

	[SerializeField] private Button returnButton;
	[SerializeField] private GameObject blocker;

	[Header("Screens")]
	[SerializeField] private SectionHandheldScreen sectionHandheldScreen;
	[SerializeField] private ScanHandheldScreen scanHandheldScreen;
	[SerializeField] private ActionHandheldScreen actionHandheldScreen;
	[SerializeField] private BinMoveScreen binMoveScreen;
	[SerializeField] private StoreFrontAisleHandheldScreen storeFrontAisleScreen;
	[SerializeField] private InvestigateOverstockHandheldScreen investigateOverstockScreen;
	[SerializeField] private HandleOverstockHandheldScreen handleOverstockHandheldScreen;
	[SerializeField] private MainMenuHandheldScreen mainMenuHandheldScreen;
	[SerializeField] private DailyProgressScreen dailyProgressScreen;
	[SerializeField] private SpillHandheldScreen spillHandheldScreen;
	[SerializeField] private CustomerHandheldScreen customerHandheldScreen;
	[SerializeField] private SalesFloorTaskHandheldScreen salesFloorTaskHandheldScreen;
	[SerializeField] private GoBacksHandheldScreen goBacksHandheldScreen;
	[SerializeField] private MerchandisingOptionsHandheldScreen merchandisingOptionsScreen;
	[SerializeField] private RegisterHandheldScreen registerHandheldScreen;
	[SerializeField] private WateringHandheldScreen wateringHandheldScreen;

	[Header("Sfx")]
	[SerializeField] private AudioAsset openSfx;
	[SerializeField] private AudioAsset closeSfx;

	/// <summary>
	/// Null until Init runs. Init also uses it as its already-initialised flag.
	/// </summary>
	private HandheldScreen[] screens;
	private HandheldScreen currentScreen;

	private Animator animator;
	/// <summary>
	/// Delay between Close and TrueClose. With 0.75, the panel stays active with the blocker shown
	/// for 0.75 s while the turn-off animation plays.
	/// </summary>
	[SerializeField] private float closeDelay = 0.75f;
	/// <summary>
	/// True from Close until TrueClose. Open uses it to cancel a pending close.
	/// </summary>
	private bool closing;
	private Coroutine closeCoroutine;
	#endregion
	#region Properties
	public SectionHandheldScreen SectionHandheldScreen
	{
		get { return sectionHandheldScreen; }
	}
	public ActionHandheldScreen ActionHandheldScreen
	{
		get { return actionHandheldScreen; }
	}
	public BinMoveScreen BinMoveScreen
	{
		get { return binMoveScreen; }
	}

	public StoreFrontAisleHandheldScreen StoreFrontAisleScreen
	{
		get { return storeFrontAisleScreen; }
	}

	public ScanHandheldScreen ScanHandheldScreen
	{
		get { return scanHandheldScreen; }
	}

	public InvestigateOverstockHandheldScreen InvestigateOverstockScreen
	{
		get { return investigateOverstockScreen; }
	}

	public HandleOverstockHandheldScreen HandleOverstockHandheldScreen
	{
		get { return handleOverstockHandheldScreen; }
	}

	public DailyProgressScreen DailyProgressScreen
	{
		get { return dailyProgressScreen; }
	}
	public MainMenuHandheldScreen MainMenuHandheldScreen
	{
		get { return mainMenuHandheldScreen; }
	}

	public SpillHandheldScreen SpillHandheldScreen
	{
		get { return spillHandheldScreen; }
	}

	public CustomerHandheldScreen CustomerHandheldScreen
	{
		get { return customerHandheldScreen; }
	}

	public SalesFloorTaskHandheldScreen SalesFloorTaskHandheldScreen
	{
		get { return salesFloorTaskHandheldScreen; }
	}

	public GoBacksHandheldScreen GoBacksHandheldScreen
	{
		get { return goBacksHandheldScreen; }
	}

	public MerchandisingOptionsHandheldScreen MerchandisingOptionsScreen
	{
		get { return merchandisingOptionsScreen; }
	}

	public RegisterHandheldScreen RegisterHandheldScreen
	{
		get { return registerHandheldScreen; }
	}

	public WateringHandheldScreen WateringHandheldScreen
	{
		get { return wateringHandheldScreen; }
	}
	#endregion
	#region Functions - Public

	public void Init()
	{
		// Returning early here keeps a second Init from initialising the screens twice or adding
		// the "tutOpened" listener twice.
		if (null != screens) return; // Already initialized

		// Passing true includes inactive children. Screens that are not showing are inactive,
		// because TransitionOut deactivates them.
		screens = GetComponentsInChildren<HandheldScreen>(true);
		foreach (HandheldScreen screen in screens)
		{
			screen.Init(this);
		}

		GameSceneManager.Instance.EventManager.AddListener("tutOpened", ForcedClose);
	}

	public void Open(string screenName)
	{
		HandheldScreen screen;
		if (GetScreen(screenName, out screen))
		{
			Open(screen);
		}
	}

	public void Open(HandheldScreen screen)
	{
		if (null != screen)
		{
			// These steps run only when the panel was hidden: clear the blocker, rebind the
			// animator back to its default state, play the sound and stop any player interaction
			// or task.
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
				blocker.SetActive(false);

				animator.Rebind();

				if (!screen.PreventHandheldOpenSfx)
				{
					ObleDor.Audio.AudioManager.PlayAudio(openSfx);
				}

				if (GameSceneManager.IsActive)
				{
					GameSceneManager gsm = GameSceneManager.Instance;
					gsm.PlayerCharacter.CancelInteraction();
					gsm.PlayerTaskHandler.StopTask();
				}
			}

			// When the panel is reopened during the close delay, stopping the coroutine keeps
			// TrueClose from hiding the newly opened panel. Rebind undoes the turn-off animation.
			if (closing)
			{
				StopCoroutine(closeCoroutine);
				closing = false;
				animator.Rebind();
				blocker.SetActive(false);
			}

			OpenScreen(screen);
		}
	}

	/// <summary>
	/// Swaps the screen without activating the panel, playing a sound or cancelling a pending
	/// close.
	/// </summary>
	public void Transition(string screenName)
	{
		HandheldScreen screen;
		if (GetScreen(screenName, out screen))
		{
			OpenScreen(screen);
		}
	}

	/// <summary>
	/// Does nothing if the panel is already inactive. The screen is released at once, but
	/// deactivation waits for TrueClose.
	/// </summary>
	public void Close()
	{
		if (!gameObject.activeSelf) return;

		if (null != currentScreen)
		{
			currentScreen.TransitionOut();
			currentScreen = null;
		}

		animator.SetTrigger(AnimUtil.TurnOffHash);
		ObleDor.Audio.AudioManager.PlayAudio(closeSfx);
		blocker.SetActive(true);
		closing = true;
		closeCoroutine = StartCoroutine(CoroutineUtil.InvokeRealtime(TrueClose, closeDelay));
	}

	private void TrueClose()
	{
		closing = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs on the "tutOpened" event. It hides the panel at once with no animation or close sound,
	/// and clears the blocker first.
	/// </summary>
	private void ForcedClose()
	{
		blocker.SetActive(false);

		if (null != currentScreen)
		{
			currentScreen.TransitionOut();
			currentScreen = null;
		}

		TrueClose();
	}

	/// <summary>
	/// Linear search that returns the first screen whose name matches. If none matches, it returns
	/// false and sets retScreen to null.
	/// </summary>
	public bool GetScreen(string screenName, out HandheldScreen retScreen)
	{
		foreach (HandheldScreen screen in screens)
		{
			if (screen.ScreenName == screenName)
			{
				retScreen = screen;
				return true;
			}
		}

		retScreen = null;
		return false;
	}

	#endregion
	#region - Private
	private void Awake()
	{
		animator = GetComponent<Animator>();
	}
	private void OnDestroy()
	{
		// Unsubscribes only while GameSceneManager is still active.
		if (GameSceneManager.IsActive)
		{
			GameSceneManager.Instance.EventManager.RemoveListener("tutOpened", ForcedClose);
		}

	}
	/// <summary>
	/// The previous screen transitions out before the new one transitions in. The return button is
	/// enabled only when the new screen's CanReturn is true.
	/// </summary>
	private void OpenScreen(HandheldScreen screen)
	{
		if (null != currentScreen)
		{
			currentScreen.TransitionOut();
		}

		currentScreen = screen;
		currentScreen.TransitionIn();
		returnButton.interactable = currentScreen.CanReturn;
	}

	public void OnReturnPressed()
	{
		if (null != currentScreen)
		{
			currentScreen.Return();
		}
	}

	public void OpenMainMenu()
	{
		Open(mainMenuHandheldScreen);
	}

	public void Alert()
	{
		animator.SetTrigger("Alert");
	}
	#endregion
}
