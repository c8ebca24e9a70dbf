using UnityEngine;

/// <summary>
/// An fx that give a number of possible effects, and randomly selects which effect to play when this is played. 
/// </summary>
[CreateAssetMenu(menuName = "FX/Random Fx", fileName = "randomFx")]
public class RandomFx : BaseFx
{
    /// <summary>
    /// The array of BaseFx objects that the random effect will select from.
    /// </summary>
    [SerializeField] private BaseFx[] fx;

    /// <summary>
    /// Spawns the fx.
    /// </summary>
    /// <param name="playbackInfo">Determines spawn location</param>
    public override void Play(FxPlaybackInfo playbackInfo)
    {
        // One entry is picked with equal chance per call and receives the same playbackInfo.
        fx[Random.Range( 0, fx.Length )].Play(playbackInfo);
    }
}
