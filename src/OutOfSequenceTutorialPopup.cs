using UnityEngine;
using TMPro;

/// <summary>
/// Popup that shows tutorial text when a task is performed out of sequence.
/// </summary>
[RequireComponent(typeof(TutorialPopup))]
public class OutOfSequenceTutorialPopup : MonoBehaviour
{
  [SerializeField]
  private TutorialPopup tutorialPopup;

  [SerializeField]
  private TextMeshProUGUI tutorialTextField;

  public TutorialPopup TutorialPopup {
    get => tutorialPopup;
  }

  /// <summary>
  /// Editor fill-in, repeated in Awake for instances where it was never serialized.
  /// </summary>
  void OnValidate() {
    if(null == tutorialPopup) {
      tutorialPopup = GetComponent<TutorialPopup>();
    }
  }

  void Awake() {
    if(null == tutorialPopup) {
      tutorialPopup = GetComponent<TutorialPopup>();
    }
  }

  /// <summary>
  /// Sets text only; the popup is opened separately through TutorialPopup.
  /// </summary>
  public void Prep(string tutorialText) {
    tutorialTextField.text = tutorialText;
  }
}
