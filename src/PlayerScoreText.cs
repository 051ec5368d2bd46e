/*
 * Shows one player's score and lives, as "3 pts  2 lives". Lives come from DeathManager.livesLeft
 * at playerID, and are 0 when there is no such entry, as for a negative ID.
 */
using TMPro;
using UnityEngine;

public class PlayerScoreText : MonoBehaviour
{
    public int playerID;
    public TextMeshPro scoreText;

    int score;
    bool shown;

    void Start()
    {
        // Hidden until this player spawns.
        if (!shown)
        {
            // Blank at start unless EnableText already ran.
            GetText().text = "";
        }
    }

    public void EnableText()
    {
        shown = true;
        UpdateScore();
    }

    public void IncreaseScore(int amount)
    {
        score += amount;
        UpdateScore();
    }

    public void UpdateScore()
    {
        int lives = 0;
        DeathManager dm = DeathManager.instance;
        if (dm && dm.livesLeft != null && playerID >= 0 && playerID < dm.livesLeft.Length)
        {
            lives = dm.livesLeft[playerID];
        }
        GetText().text = score + " pts  " + lives + " lives";
    }

    TextMeshPro GetText()
    {
        // Falls back to the TextMeshPro on this object when none was assigned.
        if (!scoreText)
        {
            scoreText = GetComponent<TextMeshPro>();
        }
        return scoreText;
    }
}
