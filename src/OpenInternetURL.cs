/*
 * Hands a caller-supplied URL to Application.OpenURL so the platform opens it.
 */
using UnityEngine;

public class OpenInternetURL : MonoBehaviour {

	public void ShowWebsite(string url){
		Application.OpenURL(url);
	}
}
