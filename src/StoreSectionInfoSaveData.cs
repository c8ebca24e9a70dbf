using System;

/// <summary>
/// Save form of the non-serialized StoreSectionInfo state; field names must stay in step with both
/// Copy methods.
/// </summary>
[Serializable]
public class StoreSectionInfoSaveData
{
	/// <summary>
	/// Does this section need the price to be changed
	/// </summary>
	public bool needsChangePrice;

	/// <summary>
	/// The day to change price if needed
	/// </summary>
	public int priceChangeDay;

	/// <summary>
	/// Does this section need the section to be checked for issues
	/// </summary>
	public bool needsSectionReview;

	/// <summary>
	/// The day to to a section review if needed
	/// </summary>
	public int sectionWorkAge;

	/// <summary>
	/// Does this section need the features to be scanned
	/// </summary>
	public bool needsFeaturesScanned;

	/// <summary>
	/// The day to scan features if needed
	/// </summary>
	public int scanFeaturesAge;

	/// <summary>
	/// A task this section may have
	/// </summary>
	public SalesFloorTask salesFloorTask;

	/// <summary>
	/// Products count displayed
	/// </summary>
	public StoreSectionProductsDisplayed productsDisplayed;

	/// <summary>
	/// The data for the current activity this section is ready for
	/// </summary>
	public StoreSectionActivityData activityData;

	/// <summary>
	/// Does the customer need to process for a Customer Value Proposition coupon
	/// </summary>
	public bool needProcessCvp;

	/// <summary>
	/// Parameterless constructor for deserialization.
	/// </summary>
	public StoreSectionInfoSaveData() { }

	public StoreSectionInfoSaveData(StoreSectionInfo storeSectionInfo)
	{
		Copy(storeSectionInfo);
	}

	public void Copy(StoreSectionInfo storeSectionInfo)
	{
		needsChangePrice = storeSectionInfo.needsChangePrice;
		priceChangeDay = storeSectionInfo.priceChangeDay;
		needsSectionReview = storeSectionInfo.needsSectionReview;
		sectionWorkAge = storeSectionInfo.sectionWorkAge;
		needsFeaturesScanned = storeSectionInfo.needsFeaturesScanned;
		scanFeaturesAge = storeSectionInfo.scanFeaturesAge;
		salesFloorTask = storeSectionInfo.salesFloorTask;
		productsDisplayed = storeSectionInfo.productsDisplayed;
		// Shares the same activity object as the live info, so later changes to it show up here
		// too.
		activityData = storeSectionInfo.activityData;
		needProcessCvp = storeSectionInfo.needsProcessCvp;
	}
}
