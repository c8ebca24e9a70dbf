using System;
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Only the unmarked fields are Unity-serialized; per-day task state lives in
/// StoreSectionInfoSaveData.
/// </summary>
[Serializable]
public class StoreSectionInfo
{
	public Department department;
	public StoreSectionType storeSectionType;
	public string aisle;
	public string id;
	public bool containsLargeItem;

	/// <summary>
	/// Does this section need the price to be changed
	/// </summary>
	[NonSerialized, HideInInspector]
	public bool needsChangePrice;

	/// <summary>
	/// The day to change price if needed
	/// </summary>
	[NonSerialized, HideInInspector]
	public int priceChangeDay;

	/// <summary>
	/// Does this section need the section to be checked for issues
	/// </summary>
	[NonSerialized, HideInInspector]
	public bool needsSectionReview;

	/// <summary>
	/// The day to to a section review if needed
	/// </summary>
	[NonSerialized, HideInInspector]
	public int sectionWorkAge;

	/// <summary>
	/// Does this section need the features to be scanned
	/// </summary>
	[NonSerialized, HideInInspector]
	public bool needsFeaturesScanned;

	/// <summary>
	/// The day to scan features if needed
	/// </summary>
	[NonSerialized, HideInInspector]
	public int scanFeaturesAge;

	/// <summary>
	/// A task this section may have
	/// </summary>
	[NonSerialized, HideInInspector]
	public SalesFloorTask salesFloorTask;

	/// <summary>
	/// Products count displayed
	/// </summary>
	[NonSerialized, HideInInspector]
	public StoreSectionProductsDisplayed productsDisplayed;

	/// <summary>
	/// The data for the current activity this section is needed for
	/// </summary>
	[NonSerialized, HideInInspector]
	public StoreSectionActivityData activityData;

	/// <summary>
	/// Does the customer need to process for a Customer Value Proposition coupon
	/// </summary>
	[NonSerialized, HideInInspector]
	public bool needsProcessCvp;

	public bool allowPriceChangeTask = true;

	/// <summary>
	/// False whenever no GameController is active, rather than failing.
	/// </summary>
	public bool NeedsStock => Singleton<GameController>.IsActive
		? Singleton<GameController>.Instance.CartData.ContainsItem(id)
		: false;

	/// <summary>
	/// True if any overstock cart exists for this id, even before investigation has started.
	/// </summary>
	public bool HasInventoryOverstock
	{
		get
		{
			if (Singleton<GameController>.IsActive)
			{
				OverstockCartData data = null;
				if (Singleton<GameController>.Instance.GameProfile.GetOverstockCart(id, out data))
				{
					return true;
				}
			}

			return false;
		}
	}

	public bool NeedsInventoryOverstockIndicator
	{
		get
		{
			if (Singleton<GameController>.IsActive)
			{
				OverstockCartData data = null;
				if (Singleton<GameController>.Instance.GameProfile.GetOverstockCart(id, out data))
				{
					return data.startInvestigating;
				}
			}

			return false;
		}
	}

	public bool NeedsAsmTaskIndicator
	{
		get
		{
			if (Singleton<GameController>.IsActive)
			{
				AsmTask data = null;
				if (Singleton<GameController>.Instance.GameProfile.GetAsmTask(id, out data))
				{
					return data.display;
				}
			}

			return false;
		}
	}

	public bool HasSalesFloorTask => null != salesFloorTask;

	/// <summary>
	/// Does section need the indicator
	/// </summary>
	/// <returns></returns>
	public bool NeedsIndicator()
	{
		GameController gameController = Singleton<GameController>.Instance;
		GameProfile profile = gameController.GameProfile;

		// needs section review?
		if (needsSectionReview && profile.displaySectionWork)
		{
			return true;
		}

		// needs features scanned?
		if (needsFeaturesScanned && profile.displayScanFeatures)
		{
			return true;
		}

		// needs prices changed?
		if (needsChangePrice && profile.displayPriceChanges)
		{
			return true;
		}

		// needs stock?
		if (gameController.CartData.ContainsItem(id))
		{
			return true;
		}

		// needs inventory overstock investigation?
		OverstockCartData overstockCartData;
		if (profile.GetOverstockCart(id, out overstockCartData) && overstockCartData.startInvestigating)
		{
			return true;
		}

		// needs a task to be completed at the cash register?
		AsmTask asmTask;
		if (profile.GetAsmTask(id, out asmTask) && asmTask.display)
		{
			return true;
		}

		// needs a customer task?
		if (HasSalesFloorTask && salesFloorTask.seen)
		{
			return true;
		}

		// needs an activity restock?
		if (null != activityData && activityData.activityState == StoreSectionActivityState.NeedsStock)
		{
			return true;
		}

		// needs processing a CVP coupon
		if (needsProcessCvp)
		{
			return true;
		}

		return NeedsMerchandisingIndicator();
	}

	/// <summary>
	/// true if the section needs a merchandising indicator
	/// </summary>
	public bool NeedsMerchandisingIndicator()
	{
		if (null == activityData)
		{
			return false;
		}

		return activityData.activityState == StoreSectionActivityState.NeedsSelection
			|| activityData.activityState == StoreSectionActivityState.Reselect;
	}

	/// <summary>
	/// Ignores the profile display flags and the seen state, so it can be true while no indicator
	/// is shown.
	/// </summary>
	public bool HasAnyTask()
	{
		GameController gameController = Singleton<GameController>.Instance;
		GameProfile profile = gameController.GameProfile;

		// needs section review?
		return needsSectionReview
			// needs features scanned?
			|| needsFeaturesScanned
			// needs prices changed?
			|| needsChangePrice
			// needs stock?
			|| gameController.CartData.ContainsItem(id)
			// needs inventory overstock investigation?
			|| profile.HasOverstockCart(id)
			// needs a task to be completed at the cash register?
			|| profile.HasAsmTask(id)
			// needs a customer task?
			|| null != salesFloorTask
			// needs to setup for activity
			|| null != activityData;
	}

	/// <summary>
	/// A section with activity data, or already holding an ASM task, cannot get another.
	/// </summary>
	public bool CanHaveAsmTask()
	{
		GameController gameController = Singleton<GameController>.Instance;
		GameProfile profile = gameController.GameProfile;

		// cant get a asm task if you have an activity
		return null == activityData && !profile.HasAsmTask(id);
	}

	/// <summary>
	/// Resets all per-day task state; allowPriceChangeTask and the identity fields are kept.
	/// </summary>
	public void Clean()
	{
		needsChangePrice = false;
		needsSectionReview = false;
		needsFeaturesScanned = false;
		priceChangeDay = 0;
		sectionWorkAge = 0;
		scanFeaturesAge = 0;
		needsProcessCvp = false;
		salesFloorTask = null;
		productsDisplayed = StoreSectionProductsDisplayed.Base;
		activityData = null;
	}

	/// <summary>
	/// Setup for a new activity
	/// </summary>
	public void SetupForActivity()
	{
		var gameController = Singleton<GameController>.Instance;
		var profile = gameController.GameProfile;

		// start fresh
		Clean();

		salesFloorTask = null;

		AsmTask task;
		// Any ASM task for this section is finished with false so the activity replaces it.
		if (GetActiveAsmTask(out task))
		{
			profile.FinishedAsmTask(task, false);
		}
	}

	/// <summary>
	/// The task and activity objects are shared by reference, not cloned.
	/// </summary>
	public void Copy(StoreSectionInfoSaveData saveData)
	{
		needsChangePrice = saveData.needsChangePrice;
		needsSectionReview = saveData.needsSectionReview;
		needsFeaturesScanned = saveData.needsFeaturesScanned;
		priceChangeDay = saveData.priceChangeDay;
		sectionWorkAge = saveData.sectionWorkAge;
		scanFeaturesAge = saveData.scanFeaturesAge;
		salesFloorTask = saveData.salesFloorTask;
		productsDisplayed = saveData.productsDisplayed;
		activityData = saveData.activityData;
		needsProcessCvp = saveData.needProcessCvp;
	}

	public bool GetActiveAsmTask(out AsmTask retTask)
	{
		return Singleton<GameController>.Instance.GameProfile.GetAsmTask(id, out retTask);
	}
}
