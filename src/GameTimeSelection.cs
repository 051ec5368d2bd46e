/*
 * Binds a slider to the round length. Its integer value indexes availableGameTimes and
 * textToDisplay, is written to PlayerCountManager.timeForGame, and is saved under the GameTimer
 * PlayerPrefs key, with index 1 used when nothing is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GameTimeSelection : MonoBehaviour
{
    public Slider mySlider;
    public TextMeshProUGUI myTextMesh;

    public float[] availableGameTimes;
    public string[] textToDisplay;
    
    void Start()
    {
        int currentGameTimeIndex = PlayerPrefs.GetInt("GameTimer", 1);

        mySlider.value = currentGameTimeIndex;

        UpdateGameTimeValues();
    }

    public void UpdateGameTimeValues()
    {
        int gameTimeValue = (int)mySlider.value;
        PlayerCountManager.instance.timeForGame = availableGameTimes[gameTimeValue];

        myTextMesh.text = textToDisplay[gameTimeValue];

        PlayerPrefs.SetInt("GameTimer", gameTimeValue);
    }
}
