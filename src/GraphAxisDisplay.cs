/*
 * Axis label entry for a graph: shows the name of one GraphDisplay value, and does nothing when no
 * text field is assigned.
 */
using TMPro;
using UnityEngine;

public class GraphAxisDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textField = null;

    public void Display(GraphDisplay.DisplayValue displayValue)
    {
        if (null != textField)
        {
            textField.text = displayValue.name;
        }
    }
}
