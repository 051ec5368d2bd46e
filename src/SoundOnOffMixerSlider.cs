using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SoundOnOffMixerSlider : MonoBehaviour {

	public AudioMixer myMixer;
	public Slider mySlider;
	public string variableNameOnMixer = "EffectsVolume";
	public string playerPrefVariable = "SoundVolume";

	public float minVolume = -80f;
	public float maxVolume = 20f;

	// Use this for initialization
	void Start () {

		if (!mySlider) {
			mySlider = GetComponent<Slider> ();
		}

		//Set the settings for the Slider with Min and Max values
		mySlider.minValue = minVolume;
		// The range is set before the value below, so the loaded value is clamped against this
		// range and not the Inspector's.
		mySlider.maxValue = maxVolume;

		//Load the previous value to the Slider
		float loadedVolume = PlayerPrefs.GetFloat(playerPrefVariable,1f);
		// A missing key loads 1, which lies inside the default -80..20 range.
		myMixer.SetFloat (variableNameOnMixer, loadedVolume);
		mySlider.value = loadedVolume;

	}
	
	// Function for the OnValueChanged() Event for the Slider
	public void ChangeSoundVolumeWithSlider(){
		// This runs on every slider change, so each drag step also writes PlayerPrefs.
		myMixer.SetFloat (variableNameOnMixer, mySlider.value);
		//Save the value to disk with PlayerPrefs with name playerPrefVariable
		PlayerPrefs.SetFloat(playerPrefVariable,mySlider.value);
	}
}
