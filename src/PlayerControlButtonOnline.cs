/*
 * Forwards a pointer press to the assigned online player as a gravity switch. Unlike the local
 * button it never touches timeScale; a Button, if present, is enabled with a target and disabled
 * without one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerControlButtonOnline : MonoBehaviour, IPointerDownHandler
{
    PlayerMovementOnline playerToControl;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (playerToControl)
        {
            playerToControl.SwitchGravity();
        }
    }

    public void SetPlayerToControl(PlayerMovementOnline player)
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
        Button button = GetComponent<Button>();
        if (button)
        {
            button.interactable = value;
        }
    }
}
