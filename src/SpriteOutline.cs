using UnityEngine;

/// <summary>
/// Drives the "_Outline" and "_OutlineColor" properties of the sprite's material through a property
/// block, turning the outline on while enabled and off when disabled.
/// </summary>
public class SpriteOutline : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    public Color color = Color.white;

    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        UpdateOutline(true);
    }

    void OnDisable()
    {
        UpdateOutline(false);
    }

    void Update()
    {
        // Reapplied every frame, so changes to color show at once.
        UpdateOutline(true);
    }

    void UpdateOutline(bool outline)
    {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        // Reading the existing block first keeps other per-renderer overrides, and the property
        // block leaves the shared material untouched.
        spriteRenderer.GetPropertyBlock(mpb);
        mpb.SetFloat("_Outline", outline ? 1f : 0);
        mpb.SetColor("_OutlineColor", color);
        spriteRenderer.SetPropertyBlock(mpb);
    }

}
