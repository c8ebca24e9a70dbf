/*
 * Settings screen for which indicators are shown. On each transition in it copies the profile's
 * display flags into the toggles and shows the scan-features toggle only when the controller
 * reports that task. It also rebuilds the list of active tasks, marking every unseen one as seen.
 * Each toggle handler writes a changed value back to the profile and sends "recheckIndicators".
 * Return goes to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleDor.UI;

public class AsmHandheldScreen : HandheldScreen
{
  public override string ScreenName { get { return AsmScreenName; } }
  public override bool CanReturn { get { return true; } }

  public override void TransitionIn()
  {
    base.TransitionIn();

    // The profile is only fetched while the field is still null, so later transitions reuse the
    // same object.
    if (gameProfile == null)
    {
      gameProfile = gameController.GameProfile;
    }

    priceChangesToggle.isOn = gameProfile.displayPriceChanges;
    sectionWorkToggle.isOn = gameProfile.displaySectionWork;
    scanFeaturesRoot.SetActive(gameController.HasScanFeaturesTask());
    scanFeaturesToggle.isOn = gameProfile.displayScanFeatures;

    var asmTasks = gameProfile.activeAsmTasks;
    asmTaskPopulator.Clear();
    bool hadNew = false;
    foreach (AsmTask asmTask in asmTasks)
    {
      AsmTaskDisplay display = asmTaskPopulator.Get<AsmTaskDisplay>();
      display.Display(asmTask);

      if (!asmTask.seen)
      {
        asmTask.seen = true;
        hadNew = true;
      }
    }

    // "asmTaskSeen" is sent at most once per transition, and only when at least one task was
    // unseen.
    if (hadNew)
    {
      gameSceneManager.EventManager.SendEvent("asmTaskSeen");
    }
  }

  public void OnTogglePriceChanges()
  {
    // Comparing first means a toggle value that already matches the profile, such as the one
    // assigned in TransitionIn, sends no event.
    if (priceChangesToggle.isOn != gameProfile.displayPriceChanges)
    {
      gameProfile.displayPriceChanges = priceChangesToggle.isOn;
      gameSceneManager.EventManager.SendEvent("recheckIndicators");
    }
  }

  public void OnToggleSectionWork()
  {
    if (sectionWorkToggle.isOn != gameProfile.displaySectionWork)
    {
      gameProfile.displaySectionWork = sectionWorkToggle.isOn;
      gameSceneManager.EventManager.SendEvent("recheckIndicators");
    }
  }

  public void OnToggleScanFeatures()
  {
    if (scanFeaturesToggle.isOn != gameProfile.displayScanFeatures)
    {
      gameProfile.displayScanFeatures = scanFeaturesToggle.isOn;
      gameSceneManager.EventManager.SendEvent("recheckIndicators");
    }
  }

  public override void Return()
  {
    handheldUI.Open("mainMenu");
  }

  [SerializeField]
  private Toggle priceChangesToggle = null;
  
  [SerializeField]
  private Toggle sectionWorkToggle = null;

  [SerializeField]
  private Toggle scanFeaturesToggle = null;
  [SerializeField]
  private GameObject scanFeaturesRoot = null;

  [SerializeField]
  private ContentPopulator asmTaskPopulator = null;

  public const string AsmScreenName = "asmScreen";
}
