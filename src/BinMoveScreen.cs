/*
 * Resolves a cap bin on a back stock section by either moving its contents to the cart or leaving
 * them in the bin. Prep must run before Open or either button: it stores the section, sets the
 * button labels, and caches ShouldBeBinned, which decides whether each choice counts as a success.
 * Both choices set the player's current task, run a timed action through the scene manager, and in
 * its callback report the result, adjust stockPicksProgress.max, handle out-of-sequence work, mark
 * the profile dirty and send "ctc".
 */
using UnityEngine;
using TMPro;

public class BinMoveScreen : HandheldScreen
{
  public override string ScreenName { get { return CapBinNeed; } }

  public void OnMove()
  {
    int numActions;
    float actionClockTime;
    gameController.GetCapBinMoveTimes(out numActions, out actionClockTime);

    gameSceneManager.CurrentPlayerTask = DailyTaskType.CapBins;
    // AddToCart runs only when the timed action completes; the scan flag and box count below are
    // cleared right away, before that.
    ObleDor.Data.Singleton<GameSceneManager>.Instance.DoAction(actionClockTime, numActions, gameProperties.capBinMoveActionText, AddToCart, interactionBlock, backStockSection.GetComponent<InteractableObject>());

    backStockSection.NeedsScan = false;
    backStockSection.SectionInfo.boxes = 0;
    backStockSection.RefreshBoxes();

    Close();
  }

  private void AddToCart()
  {
    GameProperties gameProperties = GameProperties.Instance;
    GameController gameController = ObleDor.Data.Singleton<GameController>.Instance;

    gameController.TransferToCart(backStockSection.SectionInfo);

    // Moving is correct only when the item should not be binned: ShouldBeBinned true gives
    // isSuccess false, which raises stockPicksProgress.max by one.
    bool isSuccess = !shouldBeBinned;
    gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
    gameController.FinishedTask(DailyTaskType.CapBins, isSuccess);
    gameController.EventManager.SendEvent("ctc");
    
    if (!isSuccess)
    {
      gameController.GameProfile.stockPicksProgress.max++;
    }

    gameController.HandleOutOfSequence(DailyTaskType.CapBins);
    gameController.MarkGameProfileDirty();
  }

  public void OnLeave()
  {
    GameProperties gameProperties = GameProperties.Instance;
    GameController gameController = ObleDor.Data.Singleton<GameController>.Instance;

    int numActions;
    float actionClockTime;
    gameController.GetCapBinLeaveTimes(out numActions, out actionClockTime);

    // With zero actions the leave result is applied at once, without a timed action.
    if (numActions > 0)
    {
      gameSceneManager.CurrentPlayerTask = DailyTaskType.CapBins;
      ObleDor.Data.Singleton<GameSceneManager>.Instance.DoAction(actionClockTime, numActions, gameProperties.capBinLeaveInBinActionText, DoLeave, leaveInteraction, backStockSection.GetComponent<InteractableObject>());
      Close();
    }
    else
    {
      DoLeave();
    }
  }

  private void DoLeave()
  {
    bool isSuccess = true;

    GameProperties gameProperties = GameProperties.Instance;
    GameController gameController = ObleDor.Data.Singleton<GameController>.Instance;

    backStockSection.NeedsScan = false;
    // Leaving in the bin is correct only when the item should be binned: ShouldBeBinned false
    // makes this false, queues the delayed feedback chat and lowers stockPicksProgress.max by one.
    bool isSuccessful = (isSuccess == shouldBeBinned);

    backStockSection.SectionInfo.RemoveCapBinData();

    gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
    gameController.FinishedTask(DailyTaskType.CapBins, isSuccessful);

    if (!isSuccessful)
    {
      ObleDor.Data.Singleton<GameSceneManager>.Instance.PlayerCharacter.ChatDelayed(3, gameProperties.capBinLeaveInBinFailFeedback, gameProperties.capBinFeedbackLength);
      gameController.GameProfile.stockPicksProgress.max--;
    }

    gameController.HandleOutOfSequence(DailyTaskType.CapBins);
    gameController.MarkGameProfileDirty();
    gameController.EventManager.SendEvent("ctc");

    Close();
  }
  
  public void OnCancel()
  {
    Close();
  }

  public void Prep(BackStockSection backStockSection)
  {
    this.backStockSection = backStockSection;

    GameProperties gameProperties = GameProperties.Instance;

    moveButtonText.text = gameProperties.capBinMoveButtonText;
    leaveButtonText.text = gameProperties.capBinLeaveInBinButtonText;

    // Stored so the later move or leave callback judges success by the value read at Prep time.
    shouldBeBinned = backStockSection.SectionInfo.capBinData.ShouldBeBinned;

    // The pick details are shown only for items that should not be binned, the case where moving
    // them counts as success.
    if (shouldBeBinned)
    {
      pickScreenRoot.SetActive(false);
    }
    else
    {
      pickScreenRoot.SetActive(true);

      ProductData productData = backStockSection.SectionInfo.capBinData.productData;
      productNameField.text = productData.name;
      productUPCField.text = productData.upc;
      // Departments without a configured display name fall back to a fixed placeholder.
      switch (productData.department)
      {
        case Department.GroceryDryGoods: productDeptField.text = gameProperties.binDisplayNameGrocery; break;
        case Department.LawnGarden: productDeptField.text = gameProperties.binDisplayNameLawn; break;
        case Department.Electronics: productDeptField.text = gameProperties.binDisplayNameElectronics; break;
        case Department.Apparel: productDeptField.text = gameProperties.binDisplayNameApparel; break;
        default: productDeptField.text = "(Unknown Department)"; break;
      }
    }
  }

  public void Open()
  {
    handheldUI.Open(this);
  }

  [SerializeField]
  private TextMeshProUGUI moveButtonText = null;
  [SerializeField]
  private TextMeshProUGUI leaveButtonText = null;

  [SerializeField]
  private InteractionBlock interactionBlock = null;
  [SerializeField]
  private InteractionBlock leaveInteraction = null;

  [Header("Pick")]
  [SerializeField]
  private GameObject pickScreenRoot = null;
  [SerializeField]
  private TextMeshProUGUI productNameField = null;
  [SerializeField]
  private TextMeshProUGUI productUPCField = null;
  [SerializeField]
  private TextMeshProUGUI productDeptField = null;

  public const string CapBinNeed = "capBin";

  private BackStockSection backStockSection;
  private bool shouldBeBinned;
}
