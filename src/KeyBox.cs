/*
 * Keeps a "key" indicator above this box present exactly when needsIndicator is set; the
 * indicator's tap callback is Open, which does nothing.
 */
using UnityEngine;
using ObleDor.Data;

public class KeyBox : MonoBehaviour {
    [SerializeField] private Vector3 indicatorOffset;
    private Indicator indicator;
    private bool needsIndicator;

    private const string KeyIndicator = "key";

    /// <summary>
    /// Acts only on a mismatch, so repeated calls never stack indicators.
    /// </summary>
    public void CheckIndicator() {
        if(!needsIndicator && null!=indicator) {
            indicator.Return();
            indicator = null;
        } else if(needsIndicator && null == indicator) {
            indicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(KeyIndicator, transform, indicatorOffset, Open);
        }
    }

    private void Open() {

    }
}
