using System.Collections.Generic;
using UnityEngine;

using TMPro;

/// <summary>
/// Tutorial text shown when a task is performed out of sequence.
/// </summary>
public class OutOfSequenceTutorialData
{
  /// <summary>
  /// Plain class without Serializable, so Unity will not show or save it in the inspector.
  /// </summary>
  public string flag;
  public DailyTaskType performedTask;
  public List<string> sequenceSteps;
  public string tutorialText;

  /// <summary>
  /// Matches only the performed task together with one of the listed steps; throws if sequenceSteps
  /// is null.
  /// </summary>
  public bool IsMatch(DailyTaskType task, string sequenceStep) {
    return performedTask == task && sequenceSteps.Contains(sequenceStep);
  }
}
