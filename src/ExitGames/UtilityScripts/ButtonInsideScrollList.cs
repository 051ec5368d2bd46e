/*
 * Stops a parent ScrollRect from scrolling while a pointer is held on this element, so a press on
 * a button inside a scroll list isn't turned into a drag; the ScrollRect is enabled again on
 * release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ExitGames.UtilityScripts
{
    public class ButtonInsideScrollList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private ScrollRect scrollRect;


        void Start()
        {
            // Null when no parent has a ScrollRect; both handlers then do nothing.
            this.scrollRect = this.GetComponentInParent<ScrollRect>();
        }


        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (this.scrollRect != null)
            {
                // Clears remaining inertia before disabling, so the list doesn't keep gliding.
                this.scrollRect.StopMovement();
                this.scrollRect.enabled = false;
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (this.scrollRect != null && !this.scrollRect.enabled)
            {
                this.scrollRect.enabled = true;
            }
        }
    }
}
