using UnityEngine;

/// <summary>
/// Holds the online player colors as a scene singleton. Unlike ColorManager, it is not kept across
/// loads and not saved; extra instances destroy themselves.
/// </summary>
public class ColorManagerOnline : Photon.MonoBehaviour
{
    public Color[] playerColors;

    public static ColorManagerOnline instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Returns white for any index outside the array.
    /// </summary>
    public Color GetPlayerColor(int index)
    {
        if (index >= 0 && index < playerColors.Length)
        {
            return playerColors[index];
        }
        else
        {
            return Color.white;
        }
    }

}
