/*
 * Deactivates its object at start on every platform except the Android player, the editor
 * included.
 */
using UnityEngine;

public class DisableIfNotAndroid : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            gameObject.SetActive(false);
        }
    }
}
