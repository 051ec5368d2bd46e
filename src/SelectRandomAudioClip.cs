/*
 * Picks one of availableClips at random at start, or on each SelectClip call, then assigns it to
 * the AudioSource and plays it.
 */
using UnityEngine;

public class SelectRandomAudioClip : MonoBehaviour {

    public AudioClip[] availableClips;

	// Use this for initialization
	void Start () {
        SelectClip();
	}

    public void SelectClip() {
        AudioClip selectedClip = availableClips[Random.Range(0, availableClips.Length)];
        this.GetComponent<AudioSource>().clip = selectedClip;
        this.GetComponent<AudioSource>().Play();
    }
}
