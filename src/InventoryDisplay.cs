/*
 * Fills a product panel. Show activates the panel and writes the name, price, counts, case pack
 * and shelf cap. On hand is bin plus sales floor, and the fill circle shows the sales-floor share
 * of that total. For example, with a bin count of 6 and a sales-floor count of 2, on hand is 8 and
 * the fill is 0.25.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InventoryDisplay : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI nameField;
	[SerializeField] private TextMeshProUGUI priceField;
	[SerializeField] private TextMeshProUGUI binField;
	[SerializeField] private TextMeshProUGUI onHandField;
	[SerializeField] private Image onHandFillCircle;
	[SerializeField] private TextMeshProUGUI salesFloorField;
	[SerializeField] private TextMeshProUGUI casePackField;
	[SerializeField] private TextMeshProUGUI shelfCapField;

	/// <summary>
	/// The N specifiers use the current culture's separators. The price gets two decimals and the
	/// counts get none.
	/// </summary>
	private const string PriceFormat = "${0:N2}";
	private const string CountFormat = "{0:N0}";
	private const string CasePackFormat = "Case Pack {0:N0}";
	private const string ShelfCapFormat = "Shelf Cap {0:N0}";

	#region Functions - Public

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show(ProductData productData, int binCount, int salesFloorCount)
	{
		Show(productData.name, productData.price, binCount, salesFloorCount, productData.casePack, productData.shelfCap);
	}

	public void Show(string productName, float price, int binCount, int salesFloorCount, int casePackCount, int shelfCapCount)
	{
		gameObject.SetActive(true);

		nameField.text = productName;
		priceField.text = string.Format(PriceFormat, price);
		binField.text = string.Format(CountFormat, binCount);
		salesFloorField.text = string.Format(CountFormat, salesFloorCount);
		casePackField.text = string.Format(CasePackFormat, casePackCount);
		shelfCapField.text = string.Format(ShelfCapFormat, shelfCapCount);

		int total = binCount + salesFloorCount;
		onHandField.text = string.Format(CountFormat, total);
		// When both counts are 0, this is 0f/0f, which gives NaN in float arithmetic.
		onHandFillCircle.fillAmount = (float)salesFloorCount / (float)total;
	}
	#endregion
}
