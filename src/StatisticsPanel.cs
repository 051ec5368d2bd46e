/*
 * Writes for each player the players it caught, from StatisticsManager's catch pairs; texts beyond
 * the player count are blanked.
 */
using TMPro;
using UnityEngine;

public class StatisticsPanel : MonoBehaviour
{
    // One text per player, indexed by playerID.
    public TextMeshProUGUI[] killedPlayerTexts;

    public void FillKilledPlayerPanels()
    {
        // Without PlayerCountManager every text counts as a player.
        int playerCount = PlayerCountManager.instance ? PlayerCountManager.instance.playerCount : killedPlayerTexts.Length;
        for (int i = 0; i < killedPlayerTexts.Length; i++)
        {
            if (i >= playerCount)
            {
                killedPlayerTexts[i].text = "";
                continue;
            }

            string caught = "";
            if (StatisticsManager.Instance)
            {
                foreach (int[] c in StatisticsManager.Instance.catches)
                {
                    // A pair whose first value is i adds its second: {0, 1} gives "P1 caught: P2",
                    // and a negative second gives Bot.
                    if (c[0] == i)
                    {
                        caught += (caught.Length > 0 ? ", " : "") + (c[1] >= 0 ? "P" + (c[1] + 1) : "Bot");
                    }
                }
            }
            killedPlayerTexts[i].text = "P" + (i + 1) + " caught: " + (caught.Length > 0 ? caught : "-");
        }
    }
}
