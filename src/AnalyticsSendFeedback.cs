/*
 * Sends the current text of the assigned TextMeshPro field as a "Feedback" analytics event when
 * SendAnalyticsFeedback is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;

public class AnalyticsSendFeedback : MonoBehaviour {

    public TextMeshProUGUI feedbackTextMesh;

    public void SendAnalyticsFeedback() {
        // Empty text is skipped, so no event with a blank message is sent.
        if(feedbackTextMesh.text.Length > 0)
        {
            Dictionary<string, object> eventParameters = new Dictionary<string, object>();
            eventParameters.Add("FeedbackText", feedbackTextMesh.text);
            Analytics.CustomEvent("Feedback", eventParameters);
        }
        
    }
}
