/*
 * Builds a mailto link from the inspector fields and opens it, escaping only the subject and body.
 */
using UnityEngine;

public class SendMeEmail : MonoBehaviour {

	public string mailAdresse = "support@samplegames.example";

	public string mailSubject = "Online Mode Feedback";

	public string mailBody = "Hello Sample Games.";

	public void SendMail () {

		string email = mailAdresse;
		string subject = MyEscapeURL(mailSubject);
		string body = MyEscapeURL(mailBody);
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
		
	}

	private string MyEscapeURL (string url)
	{
		// EscapeURL turns spaces into plus signs, so replacing them with %20 keeps the spaces in
		// the mail text.
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
