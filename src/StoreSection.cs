/*
 * Drives one scene shelf section from its StoreSectionInfo: it shows the base, low or variant
 * product objects and keeps a floating indicator in sync with the section's pending work. Init
 * must run before anything else, because it caches the game controller and scene manager, applies
 * the saved products and subscribes CheckIndicator to three scene events. Property setters, range
 * enter and exit, and task completion all end in CheckIndicator, which attaches, refreshes or
 * returns the indicator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using ObleDor.Data;

/// <summary>
/// Component on a scene object to manage a display area for products
/// </summary>
public class StoreSection : AInteractableSection
{
	public const string SectionIndicatorType = "section";
	public const string MerchandisingIndicatorType = "merchandising";

	/// <summary>
	/// Event name other code can raise to make initialized sections re-run CheckIndicator.
	/// </summary>
	public const string RecheckIndicators = "recheckIndicators";

	[SerializeField]
	private StoreSectionType storeSectionType;

	[SerializeField]
	private GameObject baseProducts;

	[SerializeField]
	private GameObject lowProducts;

	[SerializeField]
	private GameObject variantProducts;

	[SerializeField]
	private bool containsLargeItem;

	[SerializeField]
	private bool allowPriceChangeTask = true;

	private GameController gameController;
	private GameSceneManager gameSceneManager;
	private StoreSectionInfo storeSectionInfo;

	private Indicator indicator;
	private SectionIndicator sectionIndicator;
	private MerchandisingIndicator merchandisingIndicator;
	private bool needsIndicator;

	public StoreSectionType StoreSectionType => storeSectionType;

	/// <summary>
	/// Does this section need stock from backup
	/// </summary>
	public bool NeedsStock
	{
		get
		{
			return storeSectionInfo.NeedsStock;
		}
		// The assigned value is not stored; the stock need is read from the cart, so setting this
		// only refreshes the indicator.
		set
		{
			CheckIndicator();
		}
	}

	/// <summary>
	/// Does this section need the price to be changed
	/// </summary>
	public bool NeedsChangePrice
	{
		get
		{
			return storeSectionInfo.needsChangePrice;
		}
		set
		{
			storeSectionInfo.needsChangePrice = value;
			CheckIndicator();
		}
	}

	public bool NeedsSectionWork
	{
		get
		{
			return storeSectionInfo.needsSectionReview;
		}
		set
		{
			storeSectionInfo.needsSectionReview = value;
			CheckIndicator();
		}
	}

	public bool NeedsFeaturesScanned
	{
		get
		{
			return storeSectionInfo.needsFeaturesScanned;
		}
		set
		{
			storeSectionInfo.needsFeaturesScanned = value;
			CheckIndicator();
		}
	}

	public bool NeedsOverstockInvestigation => storeSectionInfo.NeedsInventoryOverstockIndicator;

	public bool NeedsProcessCvp
	{
		get
		{
			return storeSectionInfo.needsProcessCvp;
		}
		set
		{
			storeSectionInfo.needsProcessCvp = value;
			CheckIndicator();
		}
	}

	public bool IsStandard => StoreSectionType.Standard == storeSectionType;

	public bool IsEndCap => StoreSectionType.EndCap == storeSectionType;

	public bool IsFeature => StoreSectionType.Feature == storeSectionType;

	public StoreSectionInfo StoreSectionInfo => storeSectionInfo;

	public bool NeedsIndicator => needsIndicator;

	public bool AllowPriceChangeTask => allowPriceChangeTask;

	public bool ContainsLargeItem => containsLargeItem;

	public bool ContainsPlants => StoreSectionType.Plants == storeSectionType;

	public void CheckIndicator()
	{
		// note: storeSectionInfo may not be initialized
		if (storeSectionInfo == null) return;

		// An indicator is wanted only while the section has pending work and the scene manager
		// does not report it as being worked on.
		needsIndicator = storeSectionInfo.NeedsIndicator() && !gameSceneManager.IsSectionBeingWorkedOn(this);

		// Remove the indicator if unnecessary
		if (!needsIndicator && null != indicator)
		{
			// Returning the indicator and clearing all three references lets a later check attach
			// a fresh one.
			indicator.Return();
			indicator = null;
			sectionIndicator = null;
			merchandisingIndicator = null;
			return;
		}

		// Attach an indicator if necessary
		if (needsIndicator && null == indicator)
		{
			// The kind is chosen only when attaching, so an existing indicator keeps its kind
			// until it is removed. Merchandising indicators open the merchandising screen, and
			// others open the section screen.
			if (storeSectionInfo.NeedsMerchandisingIndicator())
			{
				indicator = gameSceneManager.IndicatorLayer.GetIndicator(MerchandisingIndicatorType, transform, indicatorOffset, OpenMerchandisingScreen);
				sectionIndicator = null;
				merchandisingIndicator = indicator.GetComponent<MerchandisingIndicator>();
			}
			else
			{
				indicator = gameSceneManager.IndicatorLayer.GetIndicator(SectionIndicatorType, transform, indicatorOffset, OpenScreen);
				sectionIndicator = indicator.GetComponent<SectionIndicator>();
				merchandisingIndicator = null;
			}
		}

		// Runs on every check, so a kept indicator reflects the latest section state.
		if (null != sectionIndicator)
		{
			sectionIndicator.Refresh(storeSectionInfo, this);
		}

		if (null != merchandisingIndicator)
		{
			merchandisingIndicator.Refresh(storeSectionInfo);
		}
	}

	public void Init(StoreSectionInfo sectionInfo)
	{
		storeSectionInfo = sectionInfo;
		var productsDisplayed = StoreSectionProductsDisplayed.Base;

		gameController = Singleton<GameController>.Instance;
		// Both must be cached before CheckIndicator, which uses gameSceneManager.
		gameSceneManager = Singleton<GameSceneManager>.Instance;

		// With no section info, the base products are shown and no indicator is checked.
		if (sectionInfo != null)
		{
			CheckIndicator();

			productsDisplayed = sectionInfo.productsDisplayed;
		}

		DisplayProducts(productsDisplayed);

		var eventManager = gameSceneManager.EventManager;
		eventManager.AddListener(RecheckIndicators, CheckIndicator);
		eventManager.AddListener("tf", CheckIndicator);
		eventManager.AddListener("tfa", CheckIndicator);

		// A missing interaction object is only logged, while a missing handler gets the customer
		// default.
		if (null == interactableObject)
		{
			Debug.LogError("Missing interaction object", this);
		}
		else if (null == interactableObject.InteractionHandler)
		{
			Debug.Log("Missing default interaction, assigning.", this);
			interactableObject.AssignCustomerDefaultInteraction();
		}
	}

	/// <summary>
	/// Show or hide the proper product objects
	/// </summary>
	public void DisplayProducts(StoreSectionProductsDisplayed productsDisplayed)
	{
		if (null != baseProducts)
		{
			// Each object is active only for its matching mode, so at most one of the three shows;
			// unassigned objects are skipped.
			baseProducts.SetActive(StoreSectionProductsDisplayed.Base == productsDisplayed);
		}

		if (null != lowProducts)
		{
			lowProducts.SetActive(StoreSectionProductsDisplayed.Low == productsDisplayed);
		}

		if (null != variantProducts)
		{
			variantProducts.SetActive(StoreSectionProductsDisplayed.Variant == productsDisplayed);
		}
	}

	public override void OpenScreen()
	{
		gameSceneManager.HandheldUi.SectionHandheldScreen.Open(this);
	}

	protected override bool NeedPlayerRangeCheck()
	{
		// Range checks are needed only while a sales floor task exists and has not been seen.
		if (storeSectionInfo != null && storeSectionInfo.HasSalesFloorTask)
		{
			if (!storeSectionInfo.salesFloorTask.seen)
			{
				return true;
			}
		}

		return false;
	}

	protected override void OnEnteredPlayerRange()
	{
		if (storeSectionInfo != null && storeSectionInfo.HasSalesFloorTask)
		{
			// Marking the task seen makes NeedsIndicator true for it, so the indicator now shows
			// the task.
			storeSectionInfo.salesFloorTask.seen = true;
		}

		// Without a section indicator, a full check may attach one; otherwise the existing one is
		// just refreshed.
		if (null == sectionIndicator)
		{
			CheckIndicator();
		}
		else
		{
			sectionIndicator.Refresh(storeSectionInfo, this);
		}
	}

	protected override void OnExitedPlayerRange()
	{
		CheckIndicator();
	}

	public override void FinishedSalesFloorTask()
	{
		if (storeSectionInfo != null
			&& storeSectionInfo.salesFloorTask != null)
		{
			// The additional task is applied before the controller is told, and the indicator is
			// rechecked last.
			HandleAdditionalTask(storeSectionInfo.salesFloorTask.additionalTask);
		}

		if (null != gameController)
		{
			gameController.FinishedSalesFloorTask(storeSectionInfo);
		}

		CheckIndicator();
	}

	public void HandleAdditionalTask(StoreTargetAdditionalTask additionalTask)
	{
		switch (additionalTask)
		{
			// Variant switches to Base, and Base or Low switches to Variant.
			case StoreTargetAdditionalTask.SectionChangeVariant:
				// assign next section type
				storeSectionInfo.productsDisplayed =
					(StoreSectionProductsDisplayed) (storeSectionInfo.productsDisplayed
						== StoreSectionProductsDisplayed.Variant
							? StoreSectionProductsDisplayed.Base
							: StoreSectionProductsDisplayed.Variant);

				DisplayProducts(storeSectionInfo.productsDisplayed);
				break;
			case StoreTargetAdditionalTask.SectionFill:
				// Fill always restores the base products.
				storeSectionInfo.productsDisplayed = StoreSectionProductsDisplayed.Base;

				DisplayProducts(storeSectionInfo.productsDisplayed);
				break;
		}
	}

	public void OpenMerchandisingScreen()
	{
		gameSceneManager.HandheldUi.MerchandisingOptionsScreen.Open(this);
	}

	public void SelectProductsForMerchandising()
	{
		gameSceneManager.MerchandisingUi.OpenSelectProducts(this, gameController.MerchandisingActivity);
		gameSceneManager.ResetTimeMod();
	}
}
