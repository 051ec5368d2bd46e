using UnityEngine;

public class DisableButtonIfNotIOS : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        // Kept on Apple platforms only. Every other platform, the editor included, hides the
        // object.
        if (Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.tvOS)
        {
            gameObject.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
