/*
 * Keeps one persistent score counter and shows an interstitial through AdmobAdManager once the
 * score reaches a threshold, then resets the score. During the first few days after the first
 * start, recorded as a day of the month in "AdStartingDay", the threshold is raised to
 * requiredScoreFirst3Days. Callers add points with IncreaseScore and call TryToShowAdd where an ad
 * may appear.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShowAdAfterGame : MonoBehaviour
{
    public static ShowAdAfterGame Instance { get; set; }

    public int currentScore;
    public int requiredScoreFirst3Days = 20;
    public int requiredScore = 14;

    // Use this for initialization
    void Start()
    {
        // A duplicate, e.g. from reloading this scene, is destroyed, so the score survives scene
        // changes.
        if (Instance == null)
        {
            Instance = this;
            if (AdmobAdManager.Instance)
            {
                // Preloads only if the ad manager has already started.
                AdmobAdManager.Instance.LoadNewInterstitial();
            }

            DontDestroyOnLoad(gameObject);

            DateTime time = DateTime.Now;
            int currentDay = time.Day;

            if (PlayerPrefs.HasKey("AdStartingDay"))
            {
                int storedAdStartingDay = PlayerPrefs.GetInt("AdStartingDay");


                // Only day numbers are compared, not months; e.g. stored 5 and today 7 differ by
                // 2, so the higher threshold applies, while stored 5 and today 10 differ by 5, so
                // requiredScore keeps its own value.
                if (Math.Abs(storedAdStartingDay - currentDay) > 3 || (storedAdStartingDay >= 28 && currentDay > 2))
                {
                    // keine gültige veränderung zu einem neuen Monat, gesetzten Wert nutzen

                }
                else
                {
                    requiredScore = requiredScoreFirst3Days;
                }
            }
            else
            {
                PlayerPrefs.SetInt("AdStartingDay", currentDay);
                requiredScore = requiredScoreFirst3Days;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void TryToShowAdd()
    {
        if (currentScore >= requiredScore)
        {
            Debug.Log("Show Ad");
            currentScore = 0;
            // Needs AdmobAdManager.Instance to exist; the score resets here even if
            // ShowInterstitial then skips the ad because ads are off.
            AdmobAdManager.Instance.ShowInterstitial();
        }
    }

    public void IncreaseScore(int value)
    {
        currentScore += value;
    }
}
