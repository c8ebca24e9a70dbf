/*
 * Binds a slider to one audio channel: moving the slider sets that channel's volume, and Refresh
 * loads the stored volume into the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Audio;

public class VolumeSetting : MonoBehaviour {

	[SerializeField]
	private Slider slider;

	[SerializeField]
	private ObleDor.Audio.AudioType audioType;

	public float Value {
		get {
			return slider.value;
		}
	}

	private bool initted;

	/// <summary>
	/// The initted guard makes repeated calls add only one listener.
	/// </summary>
	public void Init() {
		if(initted) return;
		slider.onValueChanged.AddListener(OnSliderChanged);
		initted = true;
	}

	/// <summary>
	/// Setting slider.value fires onValueChanged when the value differs, so after Init this writes
	/// the same volume back through SetChannelVolume.
	/// </summary>
	public void Refresh() {
		slider.value = AudioManager.GetVolume(audioType);
	}

	private void OnSliderChanged(float v) {
		AudioManager.SetChannelVolume(audioType, v);
	}
}
