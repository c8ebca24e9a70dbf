/*
 * Base class for every screen shown inside the handheld panel. Init stores the owning HandheldUI
 * and the game singletons, and the panel uses ScreenName to find a screen by name. TransitionIn
 * and TransitionOut only switch the screen's GameObject on and off. Screens override CanReturn and
 * Return to drive the panel's return button. The MovePlayerToAndAct overloads ask the player to
 * walk to a target and close the handheld only when that request is accepted. The SetTitle
 * overloads map a section or target kind to one of the fixed title strings, falling back to
 * UnknownTitle.
 */
using UnityEngine;
using TMPro;

public abstract class HandheldScreen : MonoBehaviour
{
	#region Constants

	public const string EndcapTitle = "Endcap";
	public const string SectionTitle = "Section";
	public const string BinTitle = "Bin";
	public const string SaddlebagTitle = "Saddlebag";
	public const string FeatureTitle = "Feature";
	public const string AisleTitle = "Aisle";
	public const string UnknownTitle = "(UNKNOWN)";

	#endregion

	#region Fields

	/// <summary>
	/// Read by HandheldUI.Open, and only when the panel was inactive, to skip the open sound for
	/// this screen.
	/// </summary>
	[SerializeField] protected bool preventHandheldOpenSfx;

	protected HandheldUI handheldUI;
	protected GameController gameController;
	protected GameSceneManager gameSceneManager;
	protected GameProperties gameProperties;
	protected GameProfile gameProfile;



	#endregion
	#region Properties

	public abstract string ScreenName { get; }
	public virtual bool CanReturn { get { return false; } }

	public bool PreventHandheldOpenSfx
	{
		get { return preventHandheldOpenSfx; }
	}

	#endregion
	#region Functions - Public

	/// <summary>
	/// Must run before any member that uses the stored fields. gameProfile is read through
	/// gameController, so GameController.Instance must already exist.
	/// </summary>
	public virtual void Init(HandheldUI handheldUI)
	{
		this.handheldUI = handheldUI;
		gameController = GameController.Instance;
		gameSceneManager = GameSceneManager.Instance;
		gameProperties = GameProperties.Instance;
		gameProfile = gameController.GameProfile;
	}

	public virtual void TransitionIn()
	{
		gameObject.SetActive(true);
	}

	public virtual void TransitionOut()
	{
		gameObject.SetActive(false);
	}

	public void Close()
	{
		handheldUI.Close();
	}

	public virtual void Return()
	{
		Debug.Log("No return screen.");
	}

	/// <summary>
	/// The handheld closes only when Move returns true. Otherwise it stays open, and nothing here
	/// calls onMovementComplete.
	/// </summary>
	public void MovePlayerToAndAct(IInteractable target, System.Action onMovementComplete)
	{
		if (GameSceneManager.Instance.Player.Move(target, onMovementComplete, true))
		{
			Close();
		}
	}

	public void MovePlayerToAndAct(IInteractable target, System.Action onMovementComplete, PlayerCharacterSpeed speed)
	{
		// ResetSpeed is part of the callback Move receives, so the speed falls back when the move ends.
		PlayerCharacter player = GameSceneManager.Instance.PlayerCharacter;
		if (GameSceneManager.Instance.Player.Move(target, onMovementComplete + player.ResetSpeed, true))
		{
			// The speed is set only after Move accepts the request, so a refused move leaves the
			// current speed unchanged.
			player.SetSpeed(speed);
			Close();
		}
	}

	/// <summary>
	/// Same flow as the target overload, but for a world position.
	/// </summary>
	public void MovePlayerToAndAct(Vector3 position, System.Action onMovementComplete, PlayerCharacterSpeed speed)
	{
		PlayerCharacter player = GameSceneManager.Instance.PlayerCharacter;
		if (GameSceneManager.Instance.Player.Move(position, onMovementComplete + player.ResetSpeed, true))
		{
			player.SetSpeed(speed);
			Close();
		}
	}

	#endregion
	#region - Protected
	protected static void SetTitle(TextMeshProUGUI textField, StoreSection section)
	{
		SetTitle(textField, section.StoreSectionType);
	}
	/// <summary>
	/// The section argument is not read, so the text is always BinTitle.
	/// </summary>
	protected static void SetTitle(TextMeshProUGUI textField, BackStockSection section)
	{
		textField.text = BinTitle;
	}
	/// <summary>
	/// The aisle argument is not read, so the text is always AisleTitle.
	/// </summary>
	protected static void SetTitle(TextMeshProUGUI textField, StoreFrontAisle aisle)
	{
		textField.text = AisleTitle;
	}
	/// <summary>
	/// Any StoreSectionType without a case here, such as a value added later, shows UnknownTitle.
	/// </summary>
	protected static void SetTitle(TextMeshProUGUI textField, StoreSectionType targetType)
	{
		switch (targetType)
		{
			case StoreSectionType.Standard:
				textField.text = SectionTitle;
				break;
			case StoreSectionType.EndCap:
				textField.text = EndcapTitle;
				break;
			case StoreSectionType.Feature:
				textField.text = FeatureTitle;
				break;
			default:
				textField.text = UnknownTitle;
				break;
		}
	}

	/// <summary>
	/// Unlike the other overloads this one is an instance method, and it adds SaddleBag and Bin for
	/// target types.
	/// </summary>
	protected void SetTitle(TextMeshProUGUI textField, StoreTargetType targetType)
	{
		switch (targetType)
		{
			case StoreTargetType.EndCap:
				textField.text = EndcapTitle;
				break;
			case StoreTargetType.SaddleBag:
				textField.text = SaddlebagTitle;
				break;
			case StoreTargetType.Section:
				textField.text = SectionTitle;
				break;
			case StoreTargetType.Bin:
				textField.text = BinTitle;
				break;
			case StoreTargetType.Feature:
				textField.text = FeatureTitle;
				break;
			default:
				textField.text = UnknownTitle;
				break;
		}
	}

	#endregion
}
