/*
 * Counts Start calls in PlayerPrefs and activates a rating panel once a threshold is reached;
 * SetAppWasRatedTrue stops all counting, while ResetAppRateCounter restarts the count against the
 * later threshold.
 */
using UnityEngine;

public class RateAppCounterCanvas : MonoBehaviour {

	public GameObject panelToActivate;

	public int firstShowCount = 4;
	public int showLaterCount = 10;


	void Start () {

		if (PlayerPrefs.GetInt ("AppWasRated", 0) == 0) {
			int rateCount = PlayerPrefs.GetInt ("AppRateCounter", 0);
			int rateLaterCount = PlayerPrefs.GetInt ("RateAppLater", 0);

			rateCount += 1;

			PlayerPrefs.SetInt ("AppRateCounter", rateCount);

			// With the defaults, the panel first appears on the fourth start; after a reset, it
			// appears on the tenth start.
			if (rateLaterCount == 0 && rateCount >= firstShowCount) {
				panelToActivate.SetActive (true);
			} else if (rateLaterCount == 1 && rateCount >= showLaterCount) {
				panelToActivate.SetActive (true);
			}
		}
	}

	public void SetAppWasRatedTrue(){
		PlayerPrefs.SetInt ("AppWasRated", 1);
	}

	public void ResetAppRateCounter(){
		PlayerPrefs.SetInt ("AppRateCounter", 0);
		PlayerPrefs.SetInt ("RateAppLater", 1);
	}

}
