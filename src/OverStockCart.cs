/*
 * Represents a back-room cart bound to one OverstockCartData record. Init shows one box model
 * chosen from the record's section id and requests a scan indicator unless investigation has
 * started. Tapping the indicator opens the handheld scan screen; when it completes, the record is
 * marked scanned, the indicator is returned and the investigate screen opens with this cart.
 * PlaceInBin and PlaceInCart both hide the cart, drop its data and return any indicator.
 */
using UnityEngine;
using ObleDor.Data;

public class OverstockCart : MonoBehaviour {
    public const string ScanIndicatorType = "overstockScan";

    [SerializeField] private InteractableObject interactableObject;
    public InteractableObject InteractableObject {
        get {
            return interactableObject;
        }
    }

    [SerializeField] private Transform indicatorPosition;

    private OverstockCartData data;
    public OverstockCartData Data {
        get {
            return data;
        }
    }

    [SerializeField] private BackStockSection targetBackstockSection;
    public BackStockSection TargetBackstockSection {
        get {
            return targetBackstockSection;
        }
    }

    private Indicator scanIndicator;

    private const string ScanScreenName = "Inventory Overstock";

    [SerializeField] private GameObject[] boxes;

    private void OnValidate() {
        if(null == interactableObject) {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    public void Init(OverstockCartData data) {
        this.data = data;
        foreach(var box in boxes) {
            box.SetActive(false);
        }
        // The same section id always picks the same box: Abs of the hash modulo the box count, so
        // a hash of -7 with 3 boxes selects index 1.
        boxes[Mathf.Abs( data.sectionId.GetHashCode()) % boxes.Length].SetActive(true);
        RecheckForIndicator();
    }

    public void RecheckForIndicator() {
        // An indicator is requested only while data is set and investigation has not started.
        if(null != data && !data.startInvestigating) {
            scanIndicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(ScanIndicatorType, indicatorPosition, Vector3.zero, OpenScanScreen);
        }
    }

    public void OpenScanScreen() {
        Singleton<GameSceneManager>.Instance.HandheldUi.ScanHandheldScreen.Open(ScanScreenName, false, interactableObject, OpenOverstockCartScreen);
    }

    public void OpenOverstockCartScreen() {
        // The record is marked scanned before the investigate screen opens.
        data.scanned = true;
        scanIndicator.Return();
        scanIndicator = null;
        Singleton<GameSceneManager>.Instance.HandheldUi.InvestigateOverstockScreen.Open(this);
    }

    public void Fix(InventoryOverstockReason reason) {

    }

    public void PlaceInBin() {
        gameObject.SetActive(false);
        data = null;
        if(null!=scanIndicator) {
            scanIndicator.Return();
        }
    }

    public void PlaceInCart() {
        gameObject.SetActive(false);
        data = null;
        if(null!=scanIndicator) {
            scanIndicator.Return();
        }
    }
}
