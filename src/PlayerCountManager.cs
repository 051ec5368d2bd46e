using UnityEngine;

public class PlayerCountManager : MonoBehaviour
{
    public static PlayerCountManager instance;

    public int playerCount = 1;
    public bool botEnabled = true;
    public int minPlayersBotFillCount = 6;
    public float timeForGame = 60;
    public bool allowShields = true;
    public bool allCrystals = true;

    private void Awake()
    {
        // The menu's settings are carried into the match; a later copy destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
