/*
 * Waits for a duration chosen by property, mostly read from the game's property values, then
 * finishes. Fillout and GoBacks take the action time from the character's brain instead.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class WaitGamePropertiesInteractionAction : AInteractionAction
{
  public enum Property
  {
    CapBinMove,
    CapBinStock,
    ChangePrice,
    Fillout,
    SectionWork,
    OverstockFix,
    Scan,
    GuardSpill,
    ScanFeatures,
    GoBacks,
  }

  [SerializeField] Property property;
  [SerializeField] bool realTime = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    // Get the game properties
    GameProperties gameProperties = GameProperties.Instance;

    float time = 0;

    // GuardSpill keeps the time at zero. CapBinStock falls to the default branch, which logs an
    // error, and it also waits zero seconds.
    switch (property)
    {
      case Property.CapBinMove:
        time = gameProperties.capBinMoveLenth;
        break;
      case Property.ChangePrice:
        time = gameProperties.changePriceLength;
        break;
      case Property.Fillout:
      case Property.GoBacks:
        time = character.InteractionBrain.actionTime;
        break;
      case Property.SectionWork:
        time = gameProperties.sectionWorkLength;
        break;
      case Property.OverstockFix:
        time = gameProperties.inventoryOverstockFixLength;
        break;
      case Property.Scan:
        time = gameProperties.scanLength;
        break;
      case Property.GuardSpill:
        break;
      case Property.ScanFeatures:
        time = gameProperties.scanFeaturesLength;
        break;
      default:
        Debug.LogError("Unknown or obsolete type: " + property.ToString());
        break;
    }

    isFinished = false;
    // Even a zero wait finishes only after the coroutine yields, so the handler always sees
    // completion on a later frame, never inside Play.
    Singleton<GameController>.Instance.StartCoroutine(DoWait(time));
  }

  IEnumerator DoWait(float time)
  {
    // Realtime to operate on time after a pause
    if (realTime) yield return new WaitForSecondsRealtime(time);
    else yield return new WaitForSeconds(time);

    isFinished = true;
  }
}
