/*
 * Resolves an overstock cart found at a store-floor section. Open looks up the cart's data by
 * section ID and has the player speak feedback that depends on the cart's reason. For Overstocked
 * it shows the inventory with a return-to-bin button; for any other reason it shows the unplug and
 * label buttons. Each button first moves the player to the section and, on arrival, starts a timed
 * action through DoAction. When the action finishes, the cart is removed from the profile, "ctc"
 * is sent, the current task is reset, the result is reported and the section indicator is
 * rechecked. The chat box is handed back on TransitionOut.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;
using TMPro;

public class HandleOverstockHandheldScreen : HandheldScreen
{
	public const string HandleOverstockHandheldScreenName = "handleOverstock";

	#region Fields

	[Header("Unplug")]
	[SerializeField] private GameObject unplugButton;
	[SerializeField] private TextMeshProUGUI unplugButtonText;
	[SerializeField] private InteractionBlock unplugInteraction;

	[Header("Make Label")]
	[SerializeField] private GameObject labelButton;
	[SerializeField] private TextMeshProUGUI labelButtonText;
	[SerializeField] private InteractionBlock labelInteraction;

	[Header("Return to bin")]
	[SerializeField] private InventoryDisplay inventoryDisplay;
	[SerializeField] private GameObject returnButton;
	[SerializeField] private TextMeshProUGUI returnButtonText;
	[SerializeField] private InteractionBlock returnInteraction;

	/// <summary>
	/// Filled by GetOverstockCart in Open. Its reason decides which buttons are shown and whether
	/// the chosen fix counts as correct.
	/// </summary>
	private OverstockCartData cartData;

	private StoreSection section;
	/// <summary>
	/// Held so that TransitionOut can return it to the player character, and then cleared.
	/// </summary>
	private ChatDisplay chatBox;

	#endregion
	#region Properties

	public override string ScreenName
	{
		get { return HandleOverstockHandheldScreenName; }
	}
	#endregion
	#region Functions - Public

	public override void TransitionOut()
	{
		base.TransitionOut();
		ReturnChatBox();
	}

	public void OnUplug()
	{
		MovePlayerToAndAct(section.InteractableObject, DoUplug);
	}

	private void DoUplug()
	{
		Fix(InventoryOverstockReason.Plugged);
		Close();
	}

	public void OnLabel()
	{
		MovePlayerToAndAct(section.InteractableObject, DoLabel);
	}
	private void DoLabel()
	{
		Fix(InventoryOverstockReason.MissingLabel);
		Close();
	}

	/// <summary>
	/// Picks the interaction block and action text for the chosen fix, and returns without acting
	/// for any other reason. Both outcomes run the same timed action and differ only in the
	/// completion callback. For example, if the cart's reason is MissingLabel and the player picks
	/// unplug, the action ends in OnIncorrectAnswer, which calls Finished(false).
	/// </summary>
	private void Fix(InventoryOverstockReason reasonCheck)
	{
		InteractionBlock block = null;
		string removeText = string.Empty;

		switch (reasonCheck)
		{
			case InventoryOverstockReason.Plugged:
				block = unplugInteraction;
				removeText = gameProperties.inventoryOverstockUnplugShelfAction;
				break;
			case InventoryOverstockReason.MissingLabel:
				block = labelInteraction;
				removeText = gameProperties.inventoryOverstockMakeLabelAction;
				break;
			default:
				return;

		}

		int clockTime = 0;
		float time = 0.0f;
		// Overwrites the zero defaults with the fix times from the game controller.
		gameController.GetInventoryOverstockFixTimes(-1, out clockTime, out time);

		if (reasonCheck == cartData.reason)
		{
			gameSceneManager.DoAction(time, clockTime, removeText, OnCorrectAnswer, block, section.GetComponent<InteractableObject>());
		}
		else
		{
			gameSceneManager.DoAction(time, clockTime, removeText, OnIncorrectAnswer, block, section.GetComponent<InteractableObject>());
		}
	}

	private void OnCorrectAnswer()
	{
		Finished(true);
	}
	private void OnIncorrectAnswer()
	{
		Finished(false);
	}
	/// <summary>
	/// Removes the cart and reports the result. Unlike FinishedReturnToBin, it also calls
	/// HandleOutOfSequence.
	/// </summary>
	private void Finished(bool correct)
	{
		gameController.GameProfile.overstockCarts.Remove(cartData);
		gameController.EventManager.SendEvent("ctc");
		gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
		gameController.FinishedTask(DailyTaskType.InventoryOverstock, correct, true, true, false);
		gameController.HandleOutOfSequence(DailyTaskType.InventoryOverstock);
		section.CheckIndicator();
	}

	public void OnReturnToBin()
	{
		MovePlayerToAndAct(section.InteractableObject, StartReturnToBin);
	}

	/// <summary>
	/// The duration and clock time come from the game and department properties rather than from
	/// GetInventoryOverstockFixTimes.
	/// </summary>
	private void StartReturnToBin()
	{

		gameSceneManager.DoAction(gameProperties.inventoryOverstockReturnToBinLength, gameController.DepartmentProperties.departmentTaskTimes.inventoryOverstockReturnToBinClockTime, gameProperties.inventoryOverstockReturnToBinActionText, FinishedReturnToBin, returnInteraction, section.GetComponent<InteractableObject>());
		Close();
	}

	private void FinishedReturnToBin()
	{
		gameController.GameProfile.overstockCarts.Remove(cartData);
		gameController.EventManager.SendEvent("ctc");
		gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
		// An overstocked cart should have been binned in the back room, so returning it to the bin
		// from the floor always counts as incorrect; unlike Finished it does not call
		// HandleOutOfSequence.
		gameController.FinishedTask(DailyTaskType.InventoryOverstock, false, true, true, false);
		section.CheckIndicator();
	}

	private void ReturnChatBox()
	{
		if (null != chatBox)
		{
			gameSceneManager.PlayerCharacter.ReturnChatBox(chatBox);
			chatBox = null;
		}
	}

	/// <summary>
	/// The return value of GetOverstockCart is not checked. For a reason not listed below, no chat
	/// is started, hasUnits stays false and the fix buttons are shown.
	/// </summary>
	public void Open(StoreSection section)
	{
		this.section = section;

		gameSceneManager.ResetTimeMod();

		gameController.GameProfile.GetOverstockCart(section.ID, out cartData);
		PlayerCharacter player = gameSceneManager.PlayerCharacter;
		bool hasUnits = false;
		switch (cartData.reason)
		{
			case InventoryOverstockReason.Plugged:
				chatBox = player.Chat(gameProperties.inventoryOverstockUnplugFeedback);
				break;
			case InventoryOverstockReason.MissingLabel:
				chatBox = player.Chat(gameProperties.inventoryOverstockMakeLabelFeedback);
				break;
			case InventoryOverstockReason.Overstocked:
				chatBox = player.Chat(gameProperties.inventoryOverstockShouldBinFeedback);
				hasUnits = true;
				break;
		}

		// Only an Overstocked cart shows the inventory and the return-to-bin button. Every other
		// case shows the two fix buttons.
		if (hasUnits)
		{
			inventoryDisplay.Show(cartData.productData, cartData.binCount, cartData.salesFloorCount);
			unplugButton.SetActive(false);
			labelButton.SetActive(false);
			returnButton.SetActive(true);
			returnButtonText.text = gameProperties.inventoryOverstockReturnToBinButtonText;
		}
		else
		{
			inventoryDisplay.Hide();
			unplugButton.SetActive(true);
			labelButton.SetActive(true);
			returnButton.SetActive(false);
			unplugButtonText.text = gameProperties.inventoryOverstockUnplugShelf;
			labelButtonText.text = gameProperties.inventoryOverstockMakeLabel;
		}
		handheldUI.Open(this);
	}
	#endregion		
}
