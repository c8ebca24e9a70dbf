/*
 * Shows a carry-over day count as a short label, for example day 3 with the default format giving
 * "3d", and hides its root for zero or negative values.
 */
using TMPro;
using UnityEngine;
using ObleDor.Audio;

public class CarryOverDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private TextMeshProUGUI carryOverText;
    [SerializeField]
    private string format = "{0}d";

    private void OnValidate()
    {
        if (null == root)
        {
            root = gameObject;
        }
    }

    /// <summary>
    /// Anything at or below zero counts as no carry-over and hides the whole root instead of
    /// showing "0d".
    /// </summary>
    public void SetDay(int day)
    {
        if (day > 0)
        {
            root.SetActive(true);

            carryOverText.text = string.Format(format, day);
        }
        else
        {
            root.SetActive(false);
        }
    }
}
