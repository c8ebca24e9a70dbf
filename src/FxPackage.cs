using UnityEngine;

/// <summary>
/// A package containing a list of BaseFx that will all be played together when this package is played. 
/// </summary>
[CreateAssetMenu(menuName = "FX/Package", fileName = "packageFx")]
public class FxPackage : BaseFx
{
    /// <summary>
    /// Array of BaseFx that will be played on spawn.
    /// </summary>
    [SerializeField] private BaseFx[] fx;

    /// <summary>
    /// Spawns the fx.
    /// </summary>
    /// <param name="playbackInfo">Determines spawn location</param>
    public override void Play(FxPlaybackInfo playbackInfo)
    {
        // Every entry gets the same playbackInfo and uses its own parenting, orientation and
        // pooling settings.
        foreach (var item in fx)
        {
            item.Play(playbackInfo);
        }
    }
}
