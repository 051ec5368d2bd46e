/*
 * Toggles a mixer parameter between two levels, stores the choice in PlayerPrefs and swaps the
 * button sprite; Start restores the saved state, and SwitchSound flips it and sends an analytics
 * event.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Audio;

public class SoundOnOffMixer : MonoBehaviour {

	public Sprite soundOnSprite, soundOffSprite;
	public AudioMixer myMixer;
	public string variableNameOnMixer = "EffectsVolume";
	public string playerPrefVariable = "SoundOn";

	// Use this for initialization
	void Start () {
		Debug.Log ("sound variable: " + variableNameOnMixer + ", " + PlayerPrefs.GetInt (playerPrefVariable));
		// A missing key counts as on, so sound plays on first launch; stored values other than 0
		// or 1 match neither branch and leave the mixer and sprite untouched.
		if (PlayerPrefs.GetInt (playerPrefVariable, 1) == 1) {
			GetComponent<Button> ().image.sprite = soundOnSprite;
			myMixer.SetFloat(variableNameOnMixer,1.0f);
		}else if(PlayerPrefs.GetInt(playerPrefVariable) == 0){
			GetComponent<Button> ().image.sprite = soundOffSprite;
			myMixer.SetFloat(variableNameOnMixer,-90);
		}
	}

	public void SwitchSound(){
		// Each press writes the opposite value, so repeated presses alternate between the two
		// branches.
		if (PlayerPrefs.GetInt (playerPrefVariable, 1) == 1) {
			PlayerPrefs.SetInt (playerPrefVariable, 0);
			GetComponent<Button> ().image.sprite = soundOffSprite;
			myMixer.SetFloat(variableNameOnMixer,-90);

			UnityEngine.Analytics.Analytics.CustomEvent("soundOnOff",new System.Collections.Generic.Dictionary<string, object>
				{
					{ variableNameOnMixer, "Off" }
				});
		}else if(PlayerPrefs.GetInt (playerPrefVariable, 1) == 0){
			PlayerPrefs.SetInt (playerPrefVariable, 1);
			GetComponent<Button> ().image.sprite = soundOnSprite;
			myMixer.SetFloat(variableNameOnMixer,1.0f);

			UnityEngine.Analytics.Analytics.CustomEvent("soundOnOff",new System.Collections.Generic.Dictionary<string, object>
				{
					{ variableNameOnMixer, "On" }
				});
		}
	}
}
