using UnityEngine;

public class PlayerColor : MonoBehaviour
{
    public Color myColor;

    void Start()
    {
        // playerID is set right after Instantiate, before Start.
        myColor = ColorManager.instance.GetPlayerColor(GetComponent<PlayerMovement>().playerID);
        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
        if (sprite)
        {
            sprite.color = myColor;
        }
    }
}
