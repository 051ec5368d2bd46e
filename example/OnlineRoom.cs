/*
 * Runs the online room with no one at the controls. It builds the scene, joins the local Photon
 * room as master, then steps frames, pressing the control button every 150 frames. At frame 600
 * another player connects, and the RPCs that connection caused are listed. Each frame a one-line
 * state is built from the P1 score text, the bot count, the end panel and the return countdown; it
 * is logged only when it differs from the previous line. The loop ends when the active scene
 * becomes Menu, or after 53,999 frames.
 */
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>The online room on the Photon stand-in: this client joins as master, plays until its lives are gone and goes back to the menu.</summary>
public static class OnlineRoom
{
    public static void Run()
    {
        Engine.Reset();
        OnlineScene.Create();
        Debug.Log("joining the room as master; the control button is pressed every 2.5 s");
        PhotonNetwork.JoinLocalRoom();
        PlayerControlButtonOnline button = Object.FindObjectOfType<PlayerControlButtonOnline>();
        TextMeshProUGUI countdown = Object.FindObjectOfType<ReturnToMenuText>().GetComponent<TextMeshProUGUI>();
        string last = "";
        for (int frame = 1; frame < 60 * 900; frame++)
        {
            Engine.Step(1);
            if (frame % 150 == 0) button.OnPointerDown(null);
            if (frame == 600)
            {
                Debug.Log("a newcomer joins the room");
                // Counting before the connect lets Skip print only what the connection sent; int[]
                // parameters print as [a,b].
                int sent = PhotonNetwork.SentToOthers.Count;
                PhotonNetwork.ConnectOtherPlayer("Guest");
                foreach (PhotonNetwork.SentRpc r in PhotonNetwork.SentToOthers.Skip(sent))
                    Debug.Log("  sent to the newcomer: " + r.method + "(" + string.Join(", ", r.parameters.Select(p => p is int[] a ? "[" + string.Join(",", a) + "]" : p.ToString())) + ")");
            }
            if (Engine.activeScene == "Menu") break;
            string state = "P1 " + GameObject.Find("PlayerScoreText0").GetComponent<TextMeshPro>().text + ", bots " + Object.FindObjectsOfType<BotMovement_Online>().Length
                + ", end panel " + (GameObject.FindGameObjectWithTag("EndscorePanel").GetComponent<Animator>().GetBool("isOpen") ? "open: " + GameObject.Find("EndscoreText").GetComponent<TextMeshProUGUI>().text : "closed")
                + (countdown.text == "" ? "" : ", " + countdown.text);
            // Frame 900 prints as "  15.0 s".
            if (state != last) Debug.Log((frame / 60f).ToString("F1").PadLeft(6) + " s  " + state);
            last = state;
        }
        Debug.Log("scene " + Engine.activeScene + ", ad counter " + ShowAdAfterGame.Instance.currentScore + ", errors " + Engine.Errors.Count);
    }
}
