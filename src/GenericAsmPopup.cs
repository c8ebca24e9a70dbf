/*
 * Configurable popup with a title, body and up to two buttons; Prep must be called before it is
 * shown. A button whose label is null or empty is hidden, so the four-argument Prep always hides
 * cancel. Either handler runs its callback, clears both callbacks so a reused popup cannot fire
 * stale ones, and closes. Closing also reports the popup as finished to the scene manager.
 */
using UnityEngine;
using TMPro;
public class GenericAsmPopup : SimplePopup
{
  public void Prep(string title, string text, string confirmButtonText, System.Action onConfirm)
  {
    Prep(title, text, confirmButtonText, onConfirm, null, null);
  }

  public void Prep(string title, string text, string confirmButtonText, System.Action onConfirm, string cancelButtonText, System.Action onCancel)
  {
    titleField.text = title;
    textField.text = text;

    this.onConfirm = onConfirm;
    this.onCancel = onCancel;

    // An empty label only hides the button; the callback passed with it is still stored.
    if (string.IsNullOrEmpty(confirmButtonText))
    {
      confirmButton.SetActive(false);
    }
    else
    {
      confirmButton.SetActive(true);
      this.confirmButtonText.text = confirmButtonText;
    }

    if (string.IsNullOrEmpty(cancelButtonText))
    {
      cancelButton.SetActive(false);
    }
    else
    {
      cancelButton.SetActive(true);
      this.cancelButtonText.text = cancelButtonText;
    }
  }

  public override void Close()
  {
    base.Close();
    ObleDor.Data.Singleton<GameSceneManager>.Instance.PopupFinished(this);
  }

  public void OnCancel()
  {
    if (null != onCancel)
    {
      onCancel();
    }
    onConfirm = null;
    onCancel = null;

    Close();
  }

  public void OnConfirm()
  {
    if (null != onConfirm)
    {
      onConfirm();
    }
    onConfirm = null;
    onCancel = null;

    Close();
  }

  [SerializeField]
  private TextMeshProUGUI titleField = null;

  [SerializeField]
  private TextMeshProUGUI textField = null;

  [SerializeField]
  private GameObject cancelButton = null;
  [SerializeField]
  private TextMeshProUGUI cancelButtonText = null;

  [SerializeField]
  private GameObject confirmButton = null;
  [SerializeField]
  private TextMeshProUGUI confirmButtonText = null;

  private System.Action onConfirm, onCancel;
}
