using UnityEngine;

public class PlayerCountManagerOnline : MonoBehaviour
{
    public static PlayerCountManagerOnline instance;

    public bool botEnabled = true;
    public int minPlayersBotFillCount = 6;

    private void Awake()
    {
        // One per online scene, not kept across scene loads.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
