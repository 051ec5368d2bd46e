using UnityEngine;

/// <summary>
/// Gives each new stain sprite a sorting order one higher than the last, so newer stains draw on
/// top.
/// </summary>
public class StainLayer : MonoBehaviour
{
    /// <summary>
    /// Static, so the count is shared by all stains and is not reset here.
    /// </summary>
    public static int layerIndex = 0;

    void Start()
    {
        GetComponent<SpriteRenderer>().sortingOrder = layerIndex;
        layerIndex++;
    }
}
