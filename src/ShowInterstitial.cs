/*
 * Keeps its Button interactable only while an interstitial is loaded, and shows one when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowInterstitial : MonoBehaviour {

	void Update () {
        // Needs a Button on this object and an existing AdmobAdManager.Instance on every frame.
        GetComponent<Button>().interactable = AdmobAdManager.Instance.interstitialIsReady();
	}

    public void ShowInterstitialNow() {
        AdmobAdManager.Instance.ShowInterstitial();
    }
}
