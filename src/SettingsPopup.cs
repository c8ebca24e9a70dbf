/*
 * Settings popup that, after the base popup opens, runs Init then Refresh on each volume setting
 * every time it is opened.
 */
using UnityEngine;

public class SettingsPopup : SimplePopup
{
    [SerializeField] VolumeSetting[] volumeSettings = null;

    public override void Open()
    {
        base.Open();

        foreach (var volumeSetting in volumeSettings)
        {
            volumeSetting.Init();
            volumeSetting.Refresh();
        }
    }
}
