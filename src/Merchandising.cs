/*
 * Drives the merchandising dialog and scores product choices. MerchandisingUi shows one of four
 * panels: opportunity, stock and underperforming are informational and set continuePlayState,
 * while product selection shuffles the matching endcap's options into toggles and enables confirm
 * only when the number ticked equals the activity's productCount. OptionsChosen writes the chosen
 * names and values into the section's activity data, scores them through MerchisingValueScoring,
 * marks scores of 15 or less as underperforming, asks the game controller to recheck, closes and
 * refreshes the section's indicator. MerchandisingActivityData holds the serialized schedule and
 * endcap options.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using ObleDor.Data;

public class MerchandisingUi : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI titleField;
    [SerializeField] private Button overallButton;
    [SerializeField] private GameObject continueText;

	[Header("Opportunity")]
    [SerializeField] private GameObject opportunityPanel;
    [SerializeField] private TextMeshProUGUI opportunityTextField;
	
	[Header("Stock")]
    [SerializeField] private GameObject stockPanel;
	
	[Header("Underperforming")]
    [SerializeField] private GameObject underperformingPanel;
	
	[Header("Select Options")]
    [SerializeField] private GameObject selectOptionsPanel;
    [SerializeField] private TextMeshProUGUI selectionDescriptionText;
    /// <summary>
    /// Parallel to optionToggles by index; the setup loop reads optionToggles[i] for every i below
    /// options.Length, so there must be at least as many toggles as labels.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] options;
    [SerializeField] private Toggle[] optionToggles;
    [SerializeField] private Button selectOptionsButton;
	
	[Header("Anim")]
	[SerializeField] private Animator targetAnimator;
	
	private MerchandisingActivityData merchandisingActivityData;
	
	private StoreSection storeSection;
    private StoreSectionInfo sectionInfo;
    /// <summary>
    /// True while toggles are being filled; ChooseOption returns early meanwhile, so option
    /// callbacks during setup change nothing.
    /// </summary>
    private bool isSettingUp;
    /// <summary>
    /// Unscaled time before which Close is ignored; Open sets it to now plus ableToCloseDelay, so a
    /// dialog opened at 10s accepts Close from 12s with the 2s default.
    /// </summary>
    private float ableToCloseTime;
    [SerializeField] private float ableToCloseDelay = 2f;
	
	[SerializeField] private float closeDelay=0.5f;
    /// <summary>
    /// When true, _Close resumes play through BeginPlayState after the dialog hides.
    /// </summary>
    private bool continuePlayState = true;

    /// <summary>
    /// Shuffled options for the current endcap; productsSelected holds one flag per shown option at
    /// the same index.
    /// </summary>
    private List<MerchandisingEncapOption> products = new List<MerchandisingEncapOption>(10);
    private List<bool> productsSelected = new List<bool>(10);
    /// <summary>
    /// Other endcaps' section data, used to grey out products already picked there.
    /// </summary>
    private List<StoreSectionInfo> collectedEndcaps = new List<StoreSectionInfo>(2);
	
	private void OnValidate() {
		if (null == targetAnimator) {
			targetAnimator = this.GetComponent<Animator>();
		}
	}

    public void OpenOpportunity(MerchandisingActivityData activityData) {
        this.merchandisingActivityData = activityData;
        opportunityPanel.SetActive(true);
        stockPanel.SetActive(false);
        underperformingPanel.SetActive(false);
        selectOptionsPanel.SetActive(false);
        overallButton.interactable = true;
        opportunityTextField.text = activityData.opportunityDescription;
        continuePlayState = true;
        titleField.text = GameProperties.Instance.merchandisingOpportunityHeader;
        Open(true);
    }
	
	public void OpenStock(MerchandisingActivityData activityData) {
        this.merchandisingActivityData = activityData;
        opportunityPanel.SetActive(false);
        stockPanel.SetActive(true);
        underperformingPanel.SetActive(false);
        selectOptionsPanel.SetActive(false);
        overallButton.interactable = true;
        continuePlayState = true;
        titleField.text = GameProperties.Instance.merchandisingStockHeader;
        Open(true);
    }
	
	public void OpenUnderperforming(MerchandisingActivityData activityData) {
        this.merchandisingActivityData = activityData;
        opportunityPanel.SetActive(false);
        stockPanel.SetActive(false);
        underperformingPanel.SetActive(true);
        selectOptionsPanel.SetActive(false);
        overallButton.interactable = true;
        continuePlayState = true;
        titleField.text = GameProperties.Instance.merchandisingUndperformingHeader;
        Open(true);
    }

    /// <summary>
    /// Collects the section data of every endcap id the scene can resolve, skipping ids whose
    /// section or section data is missing; the current section is included if it is in the list.
    /// </summary>
    private void CollectEndcaps() {
        collectedEndcaps.Clear();
        var manager = Singleton<GameSceneManager>.Instance;
        foreach(var endcap in merchandisingActivityData.endcaps) {
            var section = manager.GetStoreSection(endcap.endcapId);
            if(null != section && null != section.StoreSectionInfo) {
                collectedEndcaps.Add(section.StoreSectionInfo);
            }
        }
    }

    public void OpenSelectProducts(StoreSection storeSection, MerchandisingActivityData activityData) {
        this.merchandisingActivityData = activityData;
        // Cleared again at the end, after every toggle has been set.
        isSettingUp = true;
        opportunityPanel.SetActive(false);
        stockPanel.SetActive(false);
        underperformingPanel.SetActive(false);
        selectOptionsPanel.SetActive(true);
        overallButton.interactable = false;
        this.storeSection = storeSection;
        this.sectionInfo = storeSection.StoreSectionInfo;
        selectOptionsButton.interactable = false;
        selectionDescriptionText.text = activityData.selectionDescription;
        sectionInfo.activityData.ClearItems();


        if(activityData.preventDuplicatSelection) {
            CollectEndcaps();
        }

        foreach(var endcap in activityData.endcaps) {
            // Only the endcap whose id equals this section's id fills the options, and the break
            // stops at the first match.
            if(sectionInfo.id==endcap.endcapId) {
                products.Clear();
                products.AddRange(endcap.options);
                productsSelected.Clear();
                // 25 swaps of two random indices shuffle the list; int Random.Range excludes its
                // upper bound, so both indices are in 0..Count-1, and a swap with itself leaves
                // the order unchanged.
                for(int i = 0; i < 25; i++) {
                    int from = Random.Range(0, products.Count);
                    int to = Random.Range(0, products.Count);
                    MerchandisingEncapOption origFrom = products[from];
                    products[from] = products[to];
                    products[to] = origFrom;
                }

                // With 4 labels and 6 options the first 4 shuffled options are shown; with 2
                // options, 2 are shown and the other 2 labels are blanked below.
                int amount = Mathf.Min(options.Length, products.Count);
                for(int i = 0; i < amount; ++i) {
                    string productName = products[i].name;
                    options[i].text = productName;
                    // One flag per shown option keeps productsSelected aligned with products and
                    // toggles.
                    productsSelected.Add(false);
                    var toggle = optionToggles[i];
                    toggle.isOn = false;

                    bool interactable = true;
                    // An option is disabled when its name equals selectionA or selectionB of any
                    // collected endcap.
                    if(activityData.preventDuplicatSelection) {
                        foreach(var endcapData in collectedEndcaps) {
                            if(null != endcapData.activityData) {
                                if(endcapData.activityData.selectionA == productName || endcapData.activityData.selectionB == productName) {
                                    interactable = false;
                                }
                            }
                        }
                    }
                    toggle.interactable = interactable;
                }
                // Labels beyond the option count are blanked and their toggles disabled.
                for(int i = amount; i < options.Length; ++i) {
                    options[i].text = string.Empty;
                    optionToggles[i].isOn = false;
                    optionToggles[i].interactable = false;
                }
                break;
            }
        }
        

        
        titleField.text = GameProperties.Instance.merchandisingSelectProductsHeader;
        // The continue text is hidden here because this panel is left through the confirm button.
        Open(false);
        isSettingUp = false;
    }

    private void Open(bool showContinueText) {
        gameObject.SetActive(true);
		if(null!=targetAnimator) {
			targetAnimator.Rebind();
		}
        // Measured in unscaled time, so the close guard still counts down while the game is
        // paused.
        ableToCloseTime = Time.unscaledTime + ableToCloseDelay;
        continueText.SetActive(showContinueText);
    }

    public void Close() {
        // Early calls are dropped, not queued.
        if(Time.unscaledTime < ableToCloseTime) {
            return;
        }

		if(null!=targetAnimator) {
			targetAnimator.SetTrigger(AnimUtil.TurnOffHash);
		}
		StartCoroutine(CoroutineUtil.InvokeRealtime(_Close,closeDelay));
	}
	
	private void _Close() {
		gameObject.SetActive(false);
		if(continuePlayState) {
			Singleton<GameSceneManager>.Instance.BeginPlayState();
        }
	}

    public void ChooseOption(int i) {
        if(isSettingUp) {
            return;
        }

        // The new state is the opposite of the stored flag, independent of what the toggle itself
        // reported.
        bool selected = !productsSelected[i];
        // A ready confirm button means productCount items are already ticked, so a further pick is
        // refused and its toggle forced back off. With productCount 2, a third tap snaps back,
        // while unticking one drops the count to 1 and disables confirm.
        if(selected && selectOptionsButton.interactable) {
            optionToggles[i].isOn = false;
            return;
        }

        productsSelected[i] = selected;
        optionToggles[i].isOn = selected;


        int productCount = 0;
        foreach(var p in productsSelected) {
            if(p) {
                productCount++;
            }
        }

        // Confirm is enabled only on an exact match, neither fewer nor more.
        selectOptionsButton.interactable = merchandisingActivityData.productCount == productCount;
    }

    public void OptionsChosen() {
        var activityData = sectionInfo.activityData;

        int productCount = merchandisingActivityData.productCount;
        
        // Walks in display order: with productCount 1, only an empty selectionA is filled; with
        // productCount 2 and selectionA empty, the first ticked option fills A and any later one
        // fills B.
        for(int i = 0; i < productsSelected.Count; i++) {
            if(productsSelected[i]) {
                var p = products[i];
                
                if(productCount==1) {
                    if(string.IsNullOrEmpty(sectionInfo.activityData.selectionA)) {
                        activityData.selectionA = p.name;
                        activityData.valueA = p.value;
                    }
                } else if(productCount==2) {
                    if(string.IsNullOrEmpty(sectionInfo.activityData.selectionA)) {
                        activityData.selectionA = p.name;
                        activityData.valueA = p.value;
                    } else{
                        activityData.selectionB = p.name;
                        activityData.valueB = p.value;
                    }
                } else{
                    Debug.LogError("Invalid amount of product selections, need to add support: " + productCount);
                }
            }
        }

        // The restocked state records whether this restock happened during the underperforming
        // phase.
        activityData.activityState = Singleton<GameController>.Instance.MerchandisingActivityState == MerchandisingActivityState.Underperforming ? StoreSectionActivityState.ReStockedUnderperforming : StoreSectionActivityState.ReStocked;

        // A single pick scores Great 25, Ok 15, Poor 5; a pair is looked up in the ordered-pair
        // table.
        if(productCount==1) {
            activityData.score = MerchisingValueScoring.GetScore(activityData.valueA);
        }else if(productCount==2) {
            activityData.score = MerchisingValueScoring.GetScore(activityData.valueA, activityData.valueB);
        }else {
            Debug.LogError("Invalid amount of product selections, need to add support: " + productCount);
        }

        // 15 or less counts as underperforming: Ok+Ok scores 15 and is flagged, Great+Ok scores 20
        // and is not; a single Ok (15) is flagged too.
        activityData.underperforming = 15f >= activityData.score;
        Singleton<GameController>.Instance.CheckMerchandisingState();

        // Close returns early if called within ableToCloseDelay of opening.
        Close();
        storeSection.CheckIndicator();
    }
}

/// <summary>
/// Serialized description of one merchandising activity: its text, endcap options and the week/day
/// at which each phase opens.
/// </summary>
[System.Serializable]
public class MerchandisingActivityData {
    public string id;
    public string opportunityDescription;
    public string selectionDescription;
    public bool preventDuplicatSelection;
    public List<MerchandisingEncapData> endcaps;

    /// <summary>
    /// Each week/day pair is turned into a single day count by GameTime.GetTotalDays through the
    /// properties below.
    /// </summary>
    public int startWeek;
    public int startDay;

    public int stockAvailableWeek;
    public int stockAvailableDay;

    public int resultsAvailableWeek;
    public int resultsAvailableDay;

    public int underperformingAvailableWeek;
    public int underperformingAvailableDay;

    public int lateDayDelay;
    public int endWeek;
    public int endDay;

    public int StartDayTotal {
        get {
            return GameTime.GetTotalDays(startWeek, startDay);
        }
    }

    public int StockAvailableDayTotal {
        get {
            return GameTime.GetTotalDays(stockAvailableWeek, stockAvailableDay);
        }
    }

    public int EndDayTotal {
        get {
            return GameTime.GetTotalDays(endWeek, endDay);
        }
    }

    public int ResultsAvailableTotal {
        get {
            return GameTime.GetTotalDays(resultsAvailableWeek, resultsAvailableDay);
        }
    }

    public int UnderperformingAvailableTotal {
        get {
            return GameTime.GetTotalDays(underperformingAvailableWeek, underperformingAvailableDay);
        }
    }

    /// <summary>
    /// OptionsChosen handles only 1 or 2 and logs an error for any other value.
    /// </summary>
    public int productCount = 2;    // Number of products to choose
}

/// <summary>
/// Maps the value ratings of one or two chosen products to a score.
/// </summary>
public static class MerchisingValueScoring {
    public struct Score {
        public MerchandisingValue a;
        public MerchandisingValue b;

        public float score;

        public Score(MerchandisingValue a, MerchandisingValue b, float score) {
            this.a = a;
            this.b = b;
            this.score = score;
        }
    }

    /// <summary>
    /// Ordered pairs, listed in both orders so the result does not depend on which product went to
    /// A; any pair not listed, such as Poor with Poor, scores 0.
    /// </summary>
    private static readonly Score[] scores = new Score[] {
        new Score(MerchandisingValue.Great, MerchandisingValue.Great, 25),
        new Score(MerchandisingValue.Great, MerchandisingValue.Ok, 20),
        new Score(MerchandisingValue.Ok, MerchandisingValue.Great, 20),
        new Score(MerchandisingValue.Great, MerchandisingValue.Poor, 15),
        new Score(MerchandisingValue.Poor, MerchandisingValue.Great, 15),
        new Score(MerchandisingValue.Ok, MerchandisingValue.Ok, 15),
        new Score(MerchandisingValue.Ok, MerchandisingValue.Poor, 5),
        new Score(MerchandisingValue.Poor, MerchandisingValue.Ok, 5)
    };

    /// <summary>
    /// Linear search returning the first matching pair, or 0 when none matches.
    /// </summary>
    public static float GetScore(MerchandisingValue a, MerchandisingValue b) {
        foreach(Score score in scores) {
            if(score.a == a && score.b == b) {
                return score.score;
            }
        }

        return 0;
    }

    /// <summary>
    /// Values not listed score 0, the same as the pair fallback.
    /// </summary>
    public static float GetScore(MerchandisingValue value) {
        switch(value) {
            case MerchandisingValue.Great:
                return 25;

            case MerchandisingValue.Ok:
                return 15;

            case MerchandisingValue.Poor:
                return 5;

            default:
                return 0;
        }
    }
}
