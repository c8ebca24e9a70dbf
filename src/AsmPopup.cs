using UnityEngine;
using TMPro;
using ObleDor.UI;
using ObleDor.Data;

/// <summary>
/// An ASM popup.
/// </summary>
public class AsmPopup : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textField;

    /// <summary>
    /// Open popup with text.
    /// </summary>
    public void Open(string text)
    {
        // textField must be assigned; unlike ActionProgressBar, no null check is made here.
        textField.text = text;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Close popup.
    /// </summary>
    public void Close()
    {
        // Close.
        gameObject.SetActive(false);
    }
}
