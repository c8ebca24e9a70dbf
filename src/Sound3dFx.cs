/*
 * Plays a 3D audio asset at the playback's contact point: takes an instance, places and orients
 * it, plays it, and schedules non-looping instances for removal after their length, while looping
 * ones stay.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "FX/3D Sound", fileName = "soundFx3d")]
public class Sound3dFx : BaseFx
{
	[SerializeField] private AudioAsset3D audioAsset;

	public override void Play(FxPlaybackInfo playbackInfo)
	{
		AudioAsset3D objectInstance = Get(audioAsset);

		SetPosition(objectInstance.transform, playbackInfo.parentTransform, playbackInfo.localContactPosition);
		SetOrientation(objectInstance.transform, orientation, orientationAxis, playbackInfo);

		objectInstance.Play();
		if (!objectInstance.Loop)
		{
			Remove(objectInstance.gameObject, objectInstance.Length);
		}
	}
}
