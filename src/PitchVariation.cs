/*
 * Randomizes the pitch of the attached AudioSource between minValue and maxValue at start. If
 * keepSwitching is set, it picks a new pitch every half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PitchVariation : MonoBehaviour {

    public bool keepSwitching;
    AudioSource myAudio;
    public float minValue = 0.95f;
    public float maxValue = 1.05f;
	// Use this for initialization
	void Start () {
        myAudio = GetComponent<AudioSource>();
        if (myAudio) {
            myAudio.pitch = Random.Range(minValue, maxValue);
            if (keepSwitching == true) {
                StartCoroutine(KeepSwitchingPitch());
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The loop tests keepSwitching only before each wait, so one more pitch change can follow
    /// after the flag is cleared.
    /// </summary>
    IEnumerator KeepSwitchingPitch() {
        while (keepSwitching == true) {
            yield return new WaitForSeconds(0.5f);
            myAudio.pitch = Random.Range(minValue, maxValue);
        }
    }

}
