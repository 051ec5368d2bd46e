/*
 * Relays a pointer press to the assigned PlayerMovement as a gravity switch. The first press on a
 * paused, unfinished match also resumes time and starts the game-duration timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerControlButton : MonoBehaviour, IPointerDownHandler
{
    public int controlID;

    PlayerMovement playerToControl;

    public void OnPointerDown(PointerEventData eventData)
    {
        // The match waits paused after spawning; the first press starts it.
        if (Time.timeScale == 0 && DeathManager.instance && !DeathManager.instance.gameHasEnded)
        {
            Time.timeScale = 1;
            AnalyticsGameDuration agd = FindObjectOfType<AnalyticsGameDuration>();
            if (agd)
            {
                agd.StartTime();
            }
        }

        // Null until SetPlayerToControl and after DeactivateButton, so such a press can at most
        // start the match.
        if (playerToControl)
        {
            playerToControl.SwitchGravity();
        }
    }

    public void SetPlayerToControl(PlayerMovement player)
    {
        playerToControl = player;
        SetInteractable(true);
    }

    public void DeactivateButton()
    {
        playerToControl = null;
        SetInteractable(false);
    }

    void SetInteractable(bool value)
    {
        // Without a Button component only the target changes.
        Button button = GetComponent<Button>();
        if (button)
        {
            button.interactable = value;
        }
    }
}
