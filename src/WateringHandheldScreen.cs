/*
 * A handheld screen with one watering button. Open sets the label and shows the screen; pressing
 * the button runs the player's watering task and closes the screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WateringHandheldScreen : HandheldScreen
{
    public const string HandheldName = "water";

    [SerializeField] private TextMeshProUGUI buttonText;


    public override string ScreenName => HandheldName;

    public void OnWatering()
    {
        gameSceneManager.PlayerTaskHandler.DoWatering();
        Close();
    }

    public void Open(WaterArea waterArea)
    {
        buttonText.text = gameProperties.wateringButtonText;
        handheldUI.Open(this);
    }
}
