/*
 * Scene-side aisle that binds to a StoreFrontAisleData record, shows a fillout indicator while the
 * record asks for one, and opens the handheld aisle screen when used.
 */
using UnityEngine;
using ObleDor;
using ObleDor.Data;

public class StoreFrontAisle : AInteractableAisle
{
    public const string FilloutIndicator = "fillout";

    private StoreFrontAisleData aisleData;
    private Indicator indicator;

    public bool NeedsFillout
    {
        get { return aisleData.NeedsFillout; }
    }

    public StoreFrontAisleData AisleData
    {
        get { return aisleData; }
    }

    public string ID
    {
        get
        {
            if (null != aisleData)
            {
                return aisleData.aisle;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Keeps the indicator in step with the data: returns it when no longer needed, and requests
    /// one with OpenScreen as its callback when needed and missing.
    /// </summary>
    public void CheckIndicator()
    {
        if (!aisleData.NeedsIndicator && null != indicator)
        {
            indicator.Return();
            indicator = null;
        }
        else if (aisleData.NeedsIndicator && null == indicator)
        {
            indicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(FilloutIndicator, indicatorTransform, Vector3.zero, OpenScreen);
        }
    }

    public void Init(StoreFrontAisleData aisleData)
    {
        this.aisleData = aisleData;
        // A null record skips the indicator check.
        if (null != aisleData)
        {
            CheckIndicator();
        }
    }

    public override void OpenScreen()
    {
        Singleton<GameSceneManager>.Instance.HandheldUi.StoreFrontAisleScreen.Open(this);
    }

    /// <summary>
    /// Zeroing the count clears NeedsFillout, so the recheck removes the indicator.
    /// </summary>
    public void DoFillout()
    {
        aisleData.FilloutCount = 0;
        CheckIndicator();
    }
}
