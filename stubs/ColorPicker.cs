// Stand-in for the HSV colour-picker asset's ColorPicker: holds a colour and reports changes; no picker UI; not the real asset.
using UnityEngine;
using UnityEngine.Events;

public class ColorPicker : MonoBehaviour
{
    Color current = Color.white;
    public UnityEvent<Color> onValueChanged = new UnityEvent<Color>();

    public Color CurrentColor
    {
        get => current;
        set { if (current.Equals(value)) return; current = value; onValueChanged.Invoke(value); }
    }
}
