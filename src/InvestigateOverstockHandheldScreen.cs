/*
 * Screen opened from an overstock cart. The player can bin the cart or investigate it now or
 * later; both investigate choices take the same path. Binning moves the player to the cart and, on
 * arrival, sets the task, starts a timed action at the cart's target backstock section and places
 * the cart in the bin. When that action finishes, the cart is binned and removed from the profile.
 * The result counts as correct only for the Overstocked reason. Investigating runs a timed action,
 * then marks the data with startInvestigating and places the cart in a cart. TransitionOut
 * rechecks the cart's indicator.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ObleDor.Data;

public class InvestigateOverstockHandheldScreen : HandheldScreen
{
	#region Constants

	public const string InvestigateOverstockHandheldScreenName = "investigateCart";

	#endregion
	#region Fields
	[SerializeField] private TextMeshProUGUI binButtonText;
	[SerializeField] private InteractionBlock binInteraction;
	[SerializeField] private TextMeshProUGUI nowButtonText;
	[SerializeField] private TextMeshProUGUI laterButtonText;
	[SerializeField] private InventoryDisplay inventoryDisplay;
	[SerializeField] private InteractionBlock placeInCart;

	private OverstockCart cart;
	private OverstockCartData cartData;

	#endregion
	#region Properties

	public override string ScreenName
	{
		get { return InvestigateOverstockHandheldScreenName; }
	}

	public override void TransitionOut()
	{
		base.TransitionOut();
		if (null != cart)
		{
			cart.RecheckForIndicator();
		}
	}
	#endregion
	#region Functions - Public

	public void OnBin()
	{
		MovePlayerToAndAct(cart.InteractableObject, OnBinStarted);
	}
	private void OnBinStarted()
	{
		gameSceneManager.CurrentPlayerTask = DailyTaskType.InventoryOverstockBack;
		gameSceneManager.DoAction(gameProperties.inventoryOverstockPlaceBinLength, gameController.DepartmentProperties.departmentTaskTimes.inventoryOverstockPlaceBinClockTime, gameProperties.inventoryOverstockPlaceAction, OnBinFinish, binInteraction, cart.TargetBackstockSection.InteractableObject);
		// PlaceInBin runs as soon as the action starts. Removing the cart and scoring the result
		// wait for OnBinFinish.
		cart.PlaceInBin();
		Close();
	}
	private void OnBinFinish()
	{
		cart.TargetBackstockSection.BinOverstockCart();
		gameController.GameProfile.overstockCarts.Remove(cartData);
		bool correct = InventoryOverstockReason.Overstocked == cartData.reason;
		gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
		gameController.FinishedTask(DailyTaskType.InventoryOverstockBack, correct, true, true, false);
		// A wrong bin gets delayed chat feedback and a tutorial mistake.
		if (!correct)
		{
			gameSceneManager.PlayerCharacter.ChatDelayed(3f, gameProperties.inventoryOverstockShouldNotBinFeedback, 10f);
			gameSceneManager.TutorialController.OnInventoryOverstockMistake();
		}
	}

	public void OnNow()
	{
		MovePlayerToAndAct(cart.InteractableObject, PlaceInCart);
	}
	/// <summary>
	/// Takes exactly the same path as OnNow.
	/// </summary>
	public void OnLater()
	{
		MovePlayerToAndAct(cart.InteractableObject, PlaceInCart);
	}
	private void PlaceInCart()
	{
		gameSceneManager.DoAction(gameProperties.overstockPlaceCartLength, gameController.DepartmentProperties.departmentTaskTimes.overstockPlaceCartTime, gameProperties.overstockPlaceCartText, FinishedPlacedInCart, placeInCart, cart.InteractableObject);
		Close();
	}
	private void FinishedPlacedInCart()
	{
		cartData.startInvestigating = true;
		gameController.EventManager.SendEvent("ctc");
		cart.PlaceInCart();
		gameController.CheckSequence();
		gameController.MarkGameProfileDirty();

		// This mirrors OnBinFinish: investigating a cart whose reason is Overstocked counts as a
		// tutorial mistake.
		bool wrongAction = InventoryOverstockReason.Overstocked == cartData.reason;
		if (wrongAction)
		{
			gameSceneManager.TutorialController.OnInventoryOverstockMistake();
		}
	}

	public void Open(OverstockCart cart)
	{
		this.cart = cart;
		cartData = cart.Data;

		binButtonText.text = gameProperties.inventoryOverstockPlaceInBinText;
		nowButtonText.text = gameProperties.inventoryOverstockInvestigateNow;
		laterButtonText.text = gameProperties.inventoryOverstockInvestigateLater;

		inventoryDisplay.Show(cartData.productData, cartData.binCount, cartData.salesFloorCount);

		handheldUI.Open(this);
	}
	#endregion
}
