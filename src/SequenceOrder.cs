/*
 * Walks an ordered list of named sequences to decide whether a task type is allowed now, which
 * sequence is current, and what feedback to show when a task is tried too early. Each query starts
 * at the sequence named by currentSequence and moves forward only while that sequence's tasks
 * report done through GameController. An empty currentSequence turns the checks off.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SequenceOrder
{
    public List<SequenceData> order;

    /// <summary>
    /// Reads index 0, so an empty order list throws.
    /// </summary>
    public string GetFirst {
        get => order[0].name;
    }

    public bool IsTaskSequenced(DailyTaskType taskType) {
        foreach(var sequence in order) {
            if(sequence.allowedTasks.Contains(taskType)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tasks in sequences before the current one are allowed. From the current sequence on, a task
    /// is allowed if that sequence lists it; otherwise every task there must pass CheckIfTasked
    /// before the next sequence is tried. Example: order A{X}, B{Y}, C{Z}, current B, task Z: B
    /// lacks Z, Y is tasked, so C allows Z. If the name matches no sequence, any sequenced task is
    /// allowed.
    /// </summary>
    public bool IsTaskInSequence(GameController gameController, DailyTaskType taskType, string currentSequence) {
        bool checkedCurrentSequence = false;

        if(string.IsNullOrEmpty(currentSequence)) {
            return true;
        }

        foreach(var sequence in order) {
          if(sequence.name == currentSequence || checkedCurrentSequence) {
            if(sequence.IsWithinSequence(taskType)) {
              return true;
            } else {
              // to continue, check all in the current sequence.
              checkedCurrentSequence = true;
              bool finished = true;
              foreach(var task in sequence.allowedTasks) {
                bool taskFinished = gameController.CheckIfTasked(task);
                if(!taskFinished) {
                  finished = false;
                  break;
                }
              }

              if(!finished) {
                break;
              }
            }
          } else if(sequence.IsWithinSequence(taskType)) {
            return true;
          }
        }

        return false;
    }

    /// <summary>
    /// Returns the first sequence, from the current one onward, that still has a task failing
    /// CheckTasksAreFinished. Returns empty when none is left or when the name matches no sequence.
    /// </summary>
    public string CheckSequence(GameController gameController, string currentSequence) {
        bool checkedCurrentSequence = false;
        if(string.IsNullOrEmpty(currentSequence)) {
            return string.Empty;
        }
        foreach(var sequence in order) {
            if(sequence.name == currentSequence || checkedCurrentSequence) {
                checkedCurrentSequence = true;
                
                foreach(var task in sequence.allowedTasks) {
                    // if any task in the sequence is not finished, return that sequence.
                    if(!gameController.CheckTasksAreFinished(task)) {
                      return sequence.name;
                    }
                }
            }
        }

        Debug.Log("All sequences are complete.");

        return string.Empty;
    }

    /// <summary>
    /// Returns the feedback for the first task, from the current sequence onward, that fails
    /// CheckIfTasked, or empty if all pass.
    /// </summary>
    public string GetOutOfSequenceFeedback(GameController gameController, string currentSequence) {
        bool checkedCurrentSequence = false;
        if(string.IsNullOrEmpty(currentSequence)) {
            return string.Empty;
        }

        foreach(var sequence in order) {
            if(sequence.name == currentSequence || checkedCurrentSequence) {
                foreach(var task in sequence.allowedTasks) {
                    if(!gameController.CheckIfTasked(task)) {
                      return GetFeedback(task);
                    }
                }

                checkedCurrentSequence = true;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Task types without a case here get an empty string.
    /// </summary>
    private string GetFeedback (DailyTaskType taskType) {
        var props = GameProperties.Instance;
        switch(taskType) {
            case DailyTaskType.InventoryOverstockBack: return props.inventoryOverstockBackOutOfSequenceFeedback;
            case DailyTaskType.CapBins: return props.capBinOutOfSequenceFeedback;
            case DailyTaskType.InventoryOverstock: return props.inventoryOverstockFrontOutOfSequenceFeedback;
            case DailyTaskType.StockPicks: return props.stockPicksOutOfSequenceFeedback;
            case DailyTaskType.ScanFeatures: return props.scanFeaturesOutOfSequenceFeedback;
            case DailyTaskType.Fillouts: return props.fillOutsOutOfSequenceFeedback;
            case DailyTaskType.SectionWork: return props.sectionWorkOutOfSequenceFeedback;
            case DailyTaskType.PriceChanges: return props.changePriceOutOfSequenceFeedback;
            default: return string.Empty;
        }
    }
}
