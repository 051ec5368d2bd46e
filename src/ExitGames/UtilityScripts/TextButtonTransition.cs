using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ExitGames.UtilityScripts
{
    /// <summary>
    /// This is an extension on Text that allows to set a color for when the mouse hovers over or exits from a Text component using a IPointerEnterHandler and IPointerExitHandler
    /// </summary>
    /// <remarks>
    /// To use this UtilityScript, create a Text gameobject (from UI menu), add this component to it and modify the two Color fields Normal and Hover to fit your needs
    /// </remarks>
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The Text component this component is attached to
        /// </summary>
        Text _text;

        /// <summary>
        /// The normal color of the Text component
        /// </summary>
        /// <remarks>
        /// Recommended values are within (0f, 0f, 0f, 0.5f) and (1f, 1f, 1f, 1f), where the last value is the alpha channel
        /// </remarks>
        /// <see cref="HoverColor"/>
        public Color NormalColor = Color.white;

        /// <summary>
        /// The hover color of the Text component
        /// </summary>
        /// <see cref="NormalColor"/>
        public Color HoverColor = Color.black;


        /// <summary>
        /// Called by Unity when the script instance is being loaded
        /// </summary>
        public void Awake()
        {
            // RequireComponent guarantees a Text here, so _text is set after Awake.
            _text = GetComponent<Text>();
        }

        /// <summary>
        /// Handles the event when the mouse pointer has entered this Text UI component
        /// </summary>
        /// <param name="eventData">Event data (not used)</param>
        /// <see cref="OnPointerExit"/>
        /// <see cref="HoverColor"/>
        public void OnPointerEnter(PointerEventData eventData)
        {
            _text.color = HoverColor;
        }

        /// <summary>
        /// Handles the event when the mouse pointer has exited this Text UI component
        /// </summary>
        /// <param name="eventData">Event data (not used)</param>
        /// <see cref="OnPointerEnter"/>
        /// <see cref="NormalColor"/>
        public void OnPointerExit(PointerEventData eventData)
        {
            // Restores NormalColor, not the color the Text had before. Set NormalColor to the
            // Text's starting color to avoid a jump on first exit.
            _text.color = NormalColor;
        }
    }
}
