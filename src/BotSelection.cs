/*
 * Loads the saved bot settings into the slider, label and PlayerCountManager at start: the enabled
 * flag defaults to on and the fill count defaults to 6. It keeps them in sync whenever the slider
 * or toggle changes, and asks PlayerSelection to redraw the selected players after each change.
 * The toggle itself is set only by a coroutine one second after Start, and the timer measures time
 * since Start to gate forced menu visibility.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BotSelection : MonoBehaviour
{
    Toggle myToggle;
    public Slider mySlider;
    public TextMeshProUGUI infoTextMesh;

    float timer = 0;

    bool botsEnabled = true;

    void Start()
    {
        // The Toggle is read from this same GameObject, so the script must sit on it.
        myToggle = GetComponent<Toggle>();

        //First check settings
        int botValue = PlayerPrefs.GetInt("BotsEnabled", 1);
        if (botValue == 1)
        {
            botsEnabled = true;
        }
        else
        {
            botsEnabled = false;
        }

        int savedBotCount = PlayerPrefs.GetInt("BotCount", 6);
        mySlider.value = savedBotCount;
        infoTextMesh.text = "Min. Number Of Players+Bots: " + savedBotCount;

        PlayerCountManager.instance.botEnabled = botsEnabled;
        PlayerCountManager.instance.minPlayersBotFillCount = savedBotCount;
        FindObjectOfType<PlayerSelection>().VisualizeSelectedPlayers();
        StartCoroutine(WaitAndSetToggle());
    }

    private void Update()
    {
        timer += Time.deltaTime;
    }

    public void HandleSliderValueChanged()
    {
        // The slider value is truncated, so 5.7 would become 5.
        int intValue = (int)mySlider.value;
        PlayerPrefs.SetInt("BotCount", intValue);
        PlayerCountManager.instance.minPlayersBotFillCount = intValue;
        infoTextMesh.text = "Min. Number Of Players+Bots: " + intValue;
        FindObjectOfType<PlayerSelection>().VisualizeSelectedPlayers();
    }

    public void HandleToggleSwitch()
    {
        if (myToggle.isOn)
        {
            botsEnabled = true;
            PlayerPrefs.SetInt("BotsEnabled", 1);
        }
        else
        {
            botsEnabled = false;
            PlayerPrefs.SetInt("BotsEnabled", 0);
        }

        // The count slider can be used only while bots are enabled.
        mySlider.interactable = myToggle.isOn;

        PlayerCountManager.instance.botEnabled = botsEnabled;
        FindObjectOfType<PlayerSelection>().VisualizeSelectedPlayers();
        // Only switches made more than seven seconds after Start force menu player visibility;
        // earlier ones just redraw the selection.
        if (timer > 7)
        {
            FindObjectOfType<PlayerSelection>().ForceMenuPlayersVisibility();
        }
    }

    IEnumerator WaitAndSetToggle()
    {
        yield return new WaitForSeconds(1f);
        myToggle.isOn = botsEnabled;
        
    }
}
