/*
 * Measures how long a match lasted and reports it as a "GameEnded" analytics event, together with
 * the level name and the player and bot settings from PlayerCountManager. StartTime must be called
 * before EndTime, or the span is measured from DateTime's default value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.Analytics;

public class AnalyticsGameDuration : MonoBehaviour
{
    DateTime startTime;

    public void StartTime()
    {
        startTime = System.DateTime.Now;
    }

    public void EndTime()
    {
        DateTime endTime = System.DateTime.Now;

        // Uses local wall-clock time, and only whole seconds are kept below, e.g. 95.7 s is
        // reported as 95.
        TimeSpan span = endTime - startTime;

        Debug.Log((int)span.TotalSeconds);

        // PlayerCountManager.instance is read without a check, so it must exist when EndTime runs.
        int playerCount = PlayerCountManager.instance.playerCount;
        bool botEnabled = PlayerCountManager.instance.botEnabled;
        int botCount = PlayerCountManager.instance.minPlayersBotFillCount;

        string sceneName = SceneManager.GetActiveScene().name;

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters.Add("LevelName", sceneName);         // Level
        eventParameters.Add("GameDuration", (int)span.TotalSeconds);
        eventParameters.Add("PlayerCount", playerCount);
        eventParameters.Add("BotsAllowed", botEnabled);
        eventParameters.Add("BotCount", botCount);

        Analytics.CustomEvent("GameEnded", eventParameters);
    }
}
