/*
 * Shows one online player's myScore and its lives from DeathManagerOnline.livesLeft, as "4 pts  1
 * lives"; lives fall back to 0 when the index is out of range. myScore is never raised here, only
 * shown when UpdateScore runs.
 */
using TMPro;
using UnityEngine;

public class PlayerScoreTextOnline : MonoBehaviour
{
    public int playerID;
    public int myScore;
    public TextMeshPro scoreText;

    bool shown;

    void Start()
    {
        // Hidden until this player is in the room.
        if (!shown)
        {
            // A call to EnableText before Start keeps the text.
            EmptyScore();
        }
    }

    public void EnableText()
    {
        shown = true;
        UpdateScore();
    }

    public void UpdateScore()
    {
        int lives = 0;
        DeathManagerOnline dm = DeathManagerOnline.instance;
        if (dm && dm.livesLeft != null && playerID >= 0 && playerID < dm.livesLeft.Length)
        {
            lives = dm.livesLeft[playerID];
        }
        GetText().text = myScore + " pts  " + lives + " lives";
    }

    public void EmptyScore()
    {
        GetText().text = "";
    }

    TextMeshPro GetText()
    {
        if (!scoreText)
        {
            scoreText = GetComponent<TextMeshPro>();
        }
        return scoreText;
    }
}
