using ObleDor.Audio;
using UnityEngine;
using AudioType = ObleDor.Audio.AudioType;

/// <summary>
/// The UI as the scenes and the _Overlord prefab hold it: popups and screens closed, the volume
/// sliders, the displays that no field refers to, and the audio and icon art as placeholders.
/// </summary>
public static partial class GameHost
{
    /// <summary>The UI that the scripts open by activating its object and close by deactivating it: its scene holds it inactive.</summary>
    static readonly Type[] OpenedByActivating = { typeof(SimplePopup), typeof(TutorialPopup), typeof(PauseUI), typeof(MapUI),
        typeof(DayOverUI), typeof(DayStartUI), typeof(IntroUI), typeof(MerchandisingUi), typeof(ActionProgressBar), typeof(HandheldUI),
        typeof(HandheldScreen), typeof(SelectAssociatePanel), typeof(TrainAssociatePanel), typeof(AssistanceSelectPanel),
        typeof(ProvideAssistancePanel), typeof(LoadingScreen) };

    /// <summary>What the store scenes' HUD holds besides a score display per score type (the debug panel hides itself on Start).</summary>
    static readonly Type[] HudDisplays = { typeof(TimeDisplay), typeof(TimeClockDisplay), typeof(TimeCircleDisplay), typeof(WeekDisplay),
        typeof(MapProximityDisplay), typeof(AsmUnseenDisplay), typeof(ChildActionsCountDisplay), typeof(DebugUI) };

    /// <summary>
    /// What a UI object holds in its scene or prefab: closed if the scripts open it by activating it, the
    /// settings' volume sliders, the HUD's displays, the main menu's version, the associates' icons, a screenshot size.
    /// </summary>
    static void DressUI(Component component)
    {
        if (OpenedByActivating.Any(type => component.GetComponent(type) != null))
        {
            component.gameObject.SetActive(false);
        }
        if (component is MainMenuSettingsUI || component is SettingsPopup)
        {
            // A slider for each volume that the AudioManager sets.
            Set(component, "volumeSettings", ((AudioType[])Enum.GetValues(typeof(AudioType))).Select(type =>
            {
                var setting = Child(component.transform, typeof(VolumeSetting), new Dictionary<Type, Component>());
                Set(setting, "audioType", type);
                return (VolumeSetting)setting;
            }).ToArray());
        }
        else if (component is HudUI)
        {
            foreach (var type in new[] { ScoreType.Sales, ScoreType.Osca, ScoreType.CFF })
            {
                Set(Child(component.transform, typeof(ScoreDisplay), new Dictionary<Type, Component>()), "scoreType", type);
            }
            foreach (var type in HudDisplays)
            {
                Child(component.transform, type, new Dictionary<Type, Component>());
            }
        }
        else if (component is MainMenuUI)
        {
            Child(component.transform, typeof(VersionDisplay), new Dictionary<Type, Component>());
        }
        else if (component is CSRIconResource)
        {
            // An icon for each associate, named by its icon id.
            Set(component, "icons", AssociateList.Instance.associatesByDepartment.Values.SelectMany(a => a)
                .Select(a => new Sprite { name = a.iconId }).ToArray());
        }
        else if (component is ScreenShotTaker taker)
        {
            taker.rezzes = new[] { new ScreenShotTaker.Rez { width = 1280, height = 720 } };
        }
    }

    /// <summary>
    /// An audio asset as art would hold it: a blank named clip of the type its player plays (music
    /// for the music player and the cheer, looping as music and ambience do; ambience; else a sound effect).
    /// </summary>
    static AudioAsset AudioPlaceholder(object owner, string name)
    {
        var asset = ScriptableObject.CreateInstance<AudioAsset>();
        asset.name = name;
        asset.audioClip = new AudioClip { name = name };
        asset.audioType = owner is MusicPlayer || owner is JalvaviaCheerPlayState ? AudioType.Music
            : owner is AmbiencePlayer ? AudioType.Ambient : AudioType.Sfx;
        asset.loop = asset.audioType != AudioType.Sfx;
        return asset;
    }
}
