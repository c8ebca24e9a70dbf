/// <summary>
/// Stores data related to the current activity for this section
/// </summary>
public class StoreSectionActivityData
{
	/// <summary>
	/// The state of this section in terms of an activity
	/// </summary>
	public StoreSectionActivityState activityState;

	/// <summary>
	/// The value selection A makes on the product
	/// </summary>
	public MerchandisingValue valueA;

	/// <summary>
	/// The value selection B makes on the product
	/// </summary>
	public MerchandisingValue valueB;

	/// <summary>
	/// The owned product id for product A
	/// </summary>
	public string selectionA = string.Empty;

	/// <summary>
	/// The owned product id for product B
	/// </summary>
	public string selectionB = string.Empty;

	/// <summary>
	/// The result of the activity on a scale of 1 to 100
	/// </summary>
	public float score;

	/// <summary>
	/// Did it go poorly
	/// </summary>
	public bool underperforming;

	/// <summary>
	/// A count of 1 needs only selection A; any other count needs both.
	/// </summary>
	public bool HasProductsSelected(int productCount)
	{
		if (productCount == 1)
		{
			return !string.IsNullOrEmpty(selectionA);
		}

		return !string.IsNullOrEmpty(selectionA) && !string.IsNullOrEmpty(selectionB);
	}

	public void ClearItems()
	{
		selectionA = string.Empty;
		selectionB = string.Empty;
	}

	/// <summary>
	/// Returns null when neither is set, e.g. A "x", B "y" gives "x and y"; B alone gives "y".
	/// </summary>
	public string GetProductList()
	{
		string result = null;

		if (!string.IsNullOrEmpty(selectionA))
		{
			result = selectionA;
		}

		if (!string.IsNullOrEmpty(selectionB))
		{
			if (null != result)
			{
				result = result + " and " + selectionB;
			}
			else
			{
				result = selectionB;
			}
		}

		return result;
	}
}
