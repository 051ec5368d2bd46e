/*
 * Tints an online runner in Start: it asks ColorManagerOnline for the colour of its
 * PlayerMovementOnline playerID and applies it to the first SpriteRenderer found on itself or its
 * children.
 */
using UnityEngine;

public class PlayerColorOnline : MonoBehaviour
{
    public Color myColor;

    void Start()
    {
        // playerID arrives by RPC after Instantiate, before Start.
        myColor = ColorManagerOnline.instance.GetPlayerColor(GetComponent<PlayerMovementOnline>().playerID);
        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
        if (sprite)
        {
            sprite.color = myColor;
        }
    }
}
