using UnityEngine;

/// <summary>
/// A singleton kept across scene loads that holds player colors and weapon sprites, with three
/// color arrays: originalColors as defaults, playerColors as the active set, and
/// customizedColorsInProgress as an editable draft. Edits go to the draft through
/// ChangeCustomizeColor. ApplyCustomizedColors then copies the draft into playerColors, while
/// DiscardCustomizedColors copies playerColors back over the draft. SavePlayerColors and
/// LoadPlayerColors store the active set in PlayerPrefs as "#RRGGBBAA" strings under the keys
/// ColorPlayer0, ColorPlayer1 and so on.
/// </summary>
public class ColorManager : MonoBehaviour
{
    public Color[] originalColors;
    public Color[] customizedColorsInProgress;

    public Color[] playerColors;
    public Sprite[] playerWeapons;

    public static ColorManager instance;

    private void Awake()
    {
        // The first instance loads saved colors before building the draft, so the draft starts
        // from them; any later copy destroys its own GameObject.
        if(instance == null)
        {
            instance = this;
            LoadPlayerColors();
            ResetCustomizeColors();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Indices out of range, including negatives, return white instead of throwing.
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

    public Color GetCustomizeColor(int index)
    {
        if (index >= 0 && index < customizedColorsInProgress.Length)
        {
            return customizedColorsInProgress[index];
        }
        else
        {
            return Color.white;
        }
    }

    /// <summary>
    /// An invalid index falls back to the first weapon sprite.
    /// </summary>
    public Sprite GetPlayerWeapon(int index)
    {
        if (index >= 0 && index < playerWeapons.Length)
        {
            return playerWeapons[index];
        }
        else
        {
            return playerWeapons[0];
        }
    }

    void ResetCustomizeColors()
    {
        // Builds a fresh draft that copies the current active colors.
        customizedColorsInProgress = new Color[playerColors.Length];
        for (int i = 0; i < customizedColorsInProgress.Length; i++)
        {
            customizedColorsInProgress[i] = playerColors[i];
        }
    }

    public void ResetCustomizeColorsToOriginalColors()
    {
        // Here the draft is sized from originalColors, while ResetCustomizeColors sizes it from
        // playerColors.
        customizedColorsInProgress = new Color[originalColors.Length];
        for (int i = 0; i < customizedColorsInProgress.Length; i++)
        {
            customizedColorsInProgress[i] = originalColors[i];
        }
    }

    public void ResetColors()
    {
        // Walks playerColors' length and reads originalColors at the same indices, then rebuilds
        // the draft to match the restored defaults.
        for (int i = 0; i < playerColors.Length; i++)
        {
            playerColors[i] = originalColors[i];
        }
        ResetCustomizeColors();
    }

    public void ChangeColor(int index, Color c)
    {
        // Writes the active set directly, skipping the draft and doing no bounds check.
        playerColors[index] = c;
    }

    public void ChangeCustomizeColor(int index, Color c)
    {
        customizedColorsInProgress[index] = c;
    }

    public void ApplyCustomizedColors()
    {
        // Copies by playerColors' length and reads the draft at the same indices.
        for (int i = 0; i < playerColors.Length; i++)
        {
            playerColors[i] = customizedColorsInProgress[i];
        }
    }

    public void DiscardCustomizedColors()
    {
        for (int i = 0; i < customizedColorsInProgress.Length; i++)
        {
            customizedColorsInProgress[i] = playerColors[i];
        }
    }

    public void SavePlayerColors()
    {
        Color saveColor = Color.white;
        string hexString = string.Empty;
        //Save them
        for (int i = 0; i < playerColors.Length; i++)
        {
            saveColor = playerColors[i];
            // ToHtmlStringRGBA returns eight hex digits without a '#', and the prefix is added so
            // TryParseHtmlString accepts the value on load; opaque red saves as "#FF0000FF".
            hexString = ColorUtility.ToHtmlStringRGBA(saveColor);
            PlayerPrefs.SetString("ColorPlayer" + i, "#" + hexString);
        }
    }

    public void LoadPlayerColors()
    {
        // Only the first key is checked, and any slot whose string fails to parse keeps its
        // current color.
        if (PlayerPrefs.HasKey("ColorPlayer0"))
        {
            //Load them
            string hexString = string.Empty;
            for (int i = 0; i < playerColors.Length; i++)
            {
                hexString = PlayerPrefs.GetString("ColorPlayer" + i);
                Color loadedColor;
                if (ColorUtility.TryParseHtmlString(hexString, out loadedColor))
                {
                    playerColors[i] = loadedColor;
                }
            }
        }
    }
}
