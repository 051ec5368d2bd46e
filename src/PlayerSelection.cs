using UnityEngine;

public class PlayerSelection : MonoBehaviour
{
    // The menu's player figures, in player order.
    public GameObject[] menuPlayers;

    int visibleCount;

    public void VisualizeSelectedPlayers()
    {
        // Players, filled up with bots to minPlayersBotFillCount while bots are on.
        PlayerCountManager pcm = PlayerCountManager.instance;
        visibleCount = pcm.playerCount;
        if (pcm.botEnabled && pcm.minPlayersBotFillCount > visibleCount)
        {
            visibleCount = pcm.minPlayersBotFillCount;
        }
        ForceMenuPlayersVisibility();
    }

    public void ForceMenuPlayersVisibility()
    {
        for (int i = 0; i < menuPlayers.Length; i++)
        {
            menuPlayers[i].SetActive(i < visibleCount);
        }
    }
}
