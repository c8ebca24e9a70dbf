/*
 * Plays a fixed audio asset after a set delay through AudioManager, ignoring the playback info.
 */
using ObleDor.Audio;
using UnityEngine;

[CreateAssetMenu(menuName = "FX/Sound", fileName = "soundFx")]
public class SoundFx : BaseFx
{
	[SerializeField] private AudioAsset audioAsset;
	[SerializeField] private float delay;

	public override void Play(FxPlaybackInfo playbackInfo) { AudioManager.PlayAudio(audioAsset, delay); }

}
