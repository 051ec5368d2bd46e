/*
 * Counts down on the text once a second, then loads the menu scene.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToMenuText : MonoBehaviour
{
    public int countdownSeconds = 5;
    public string menuSceneName = "Menu";

    public void StartCountdown()
    {
        StartCoroutine(CountdownAndLoadMenu());
    }

    IEnumerator CountdownAndLoadMenu()
    {
        TextMeshProUGUI myText = GetComponent<TextMeshProUGUI>();
        // countdownSeconds 5 shows 5 down to 1; WaitForSeconds uses scaled time, so timeScale 0
        // holds the count.
        for (int i = countdownSeconds; i > 0; i--)
        {
            if (myText)
            {
                myText.text = "Back to menu in " + i;
            }
            yield return new WaitForSeconds(1);
        }
        SceneManager.LoadScene(menuSceneName);
    }
}
