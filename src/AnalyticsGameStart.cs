/*
 * On scene start, sends a "GameStarted" analytics event with the level name, the player and bot
 * settings from PlayerCountManager, and the current music and effects levels read from the
 * assigned AudioMixer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.Audio;

public class AnalyticsGameStart : MonoBehaviour
{
    public AudioMixer myMixer;

    // Use this for initialization
    void Start()
    {
        ReportPlayerCount();
    }

    public void ReportPlayerCount()
    {
        // Unity's object truth test is false for a null or destroyed instance, so no event is sent
        // in that case.
        if (PlayerCountManager.instance)
        {
            int playerCount = PlayerCountManager.instance.playerCount;
            bool botEnabled = PlayerCountManager.instance.botEnabled;
            int botCount = PlayerCountManager.instance.minPlayersBotFillCount;

            float musicVolume = 0f;
            float soundVolume = 0f;

            // Reads exposed mixer parameters by these exact names, so renaming them in the mixer
            // asset affects the reported values; the success result of GetFloat is ignored.
            myMixer.GetFloat("MusicVolume", out musicVolume);
            myMixer.GetFloat("EffectsVolume", out soundVolume);


            string sceneName = SceneManager.GetActiveScene().name;

            Dictionary<string, object> eventParameters = new Dictionary<string, object>();

            eventParameters.Add("LevelName", sceneName);         // Level
            eventParameters.Add("PlayerCount", playerCount);
            eventParameters.Add("BotsAllowed", botEnabled);
            eventParameters.Add("BotCount", botCount);
            eventParameters.Add("MusicVolume", musicVolume);
            eventParameters.Add("SoundVolume", soundVolume);
            Analytics.CustomEvent("GameStarted", eventParameters);
        }
    }
}
