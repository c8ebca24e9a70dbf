/*
 * Merchandising screen for one store section. Open stores the section, sets the button label and
 * shows the screen. The button moves the player to the section and, on arrival, starts product
 * selection and closes the handheld.
 */
using UnityEngine;
using TMPro;

public class MerchandisingOptionsHandheldScreen : HandheldScreen
{
	#region Constants

	public const string HandheldName = "merchOptions";

	#endregion
	#region Fields

	[SerializeField] private TextMeshProUGUI buttonText;

	private StoreSection storeSection;

	#endregion
	#region Properties

	public override string ScreenName
	{
		get { return HandheldName; }
	}

	#endregion
	#region Functions - Public

	public void OnSelectOptions()
	{
		MovePlayerToAndAct(storeSection.InteractableObject, StartSelectOptions);
	}

	private void StartSelectOptions()
	{
		storeSection.SelectProductsForMerchandising();
		Close();
	}

	public void Open(StoreSection storeSection)
	{
		this.storeSection = storeSection;
		buttonText.text = gameProperties.merchandisingSelectOptionsButtonText;
		handheldUI.Open(this);
	}

	#endregion
}
