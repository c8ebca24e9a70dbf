/*
 * Writes the profile's week number once GameController is active; the text is set a single time
 * and does not follow later week changes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class WeekDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textField = null;
    [SerializeField] private string format = "Week {0}";

    private IEnumerator Start()
    {
        while (!Singleton<GameController>.IsActive)
        {
            yield return null;
        }

        textField.text = string.Format(format, Singleton<GameController>.Instance.GameProfile.week);
    }
}
