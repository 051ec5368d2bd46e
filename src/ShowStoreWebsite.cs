using UnityEngine;

public class ShowStoreWebsite : MonoBehaviour {

	private string storeURL;

	public string appStoreID;
	void Start () {
		#if UNITY_ANDROID
		storeURL = "https://play.google.com/store/apps/details?id=" + Application.identifier;
		#elif UNITY_IOS
		storeURL = "itms://itunes.apple.com/app/id"+appStoreID;
		#endif
	}
	
	public void ShowWebsite(){
		Debug.Log("Rate App: " + storeURL);
		Application.OpenURL(storeURL);

		PlayerPrefs.SetInt("AppWasRated",1);

	}
}
