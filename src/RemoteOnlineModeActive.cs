/*
 * Opens or closes a set of animated objects depending on an online-mode flag. Start seeds the flag
 * from the default, subscribes to Remote Settings updates, and applies the state after one second.
 * Each later update reads OnlineModeActive and applies the state again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoteOnlineModeActive : MonoBehaviour {

	public bool isEnabledWhenOnlineModeActive;
    public GameObject[] objectsToEnableOrDisable;
	public bool defaultOnlineModeActive;
    public bool onlineModeActive;

    void Start () {
        onlineModeActive = defaultOnlineModeActive;

        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);

        StartCoroutine(WaitAndCheckMode());
    }

    void OnDestroy() {
        // Unsubscribes the handler, so the static event stops calling this destroyed component.
        RemoteSettings.Updated -= new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
    }

    IEnumerator WaitAndCheckMode() {
        yield return new WaitForSeconds(1);
        SetActiveOrInactive();
    }

    void HandleRemoteUpdate() {
		onlineModeActive = RemoteSettings.GetBool("OnlineModeActive", defaultOnlineModeActive);

        Debug.Log("***** GOT NEW REMOTE SETTINGS ******");
        Debug.Log("OnlineModeActive: " + onlineModeActive);
        SetActiveOrInactive();
	}

	void SetActiveOrInactive() {
		// isEnabledWhenOnlineModeActive inverts the mapping: when it is false, objects open while
		// online mode is off.
		if (onlineModeActive == true) {
			if (isEnabledWhenOnlineModeActive == true) {
				EnableObjects();
			} else {
				DisableObjects();
			}
		}
		if (onlineModeActive == false) {
			if (isEnabledWhenOnlineModeActive == true) {
				DisableObjects();
			} else {
				EnableObjects();
			}
		}
	}

	void DisableObjects() {
        for (int i = 0; i < objectsToEnableOrDisable.Length; i++) {
            // Each object needs an Animator with an isOpen bool. The objects are animated, never
            // deactivated.
            objectsToEnableOrDisable[i].GetComponent<Animator>().SetBool("isOpen", false);
        }
	}

	void EnableObjects() {
        for (int i = 0; i < objectsToEnableOrDisable.Length; i++) {
            objectsToEnableOrDisable[i].GetComponent<Animator>().SetBool("isOpen", true);
        }
    }

}
