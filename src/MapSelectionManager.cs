using UnityEngine;
using UnityEngine.SceneManagement;

public class MapSelectionManager : MonoBehaviour {
    // singleton - static acces property for the class itself
    public static MapSelectionManager Instance;

    // Initialize array with your scenes in the editor (as you usually do)
    public SceneObject[] allAvailableGameScenes;
    /// <summary>
    /// Parallel to allAvailableGameScenes. Its length comes from the inspector, and loading never
    /// resizes it.
    /// </summary>
    public bool [] allowedGameScenes;

    //Awake is always called before any Start functions
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Kept across scene loads, so choices made in the menu reach the game.
            DontDestroyOnLoad(gameObject);

            LoadAllowedGameScenes();
        }
        else
        {
            //the menu loaded again: this copy uses the kept instance's saved choices
            allowedGameScenes = Instance.allowedGameScenes;
        }
    }
    
    /// <summary>
    /// Draws random indices until an allowed one comes up; the check above guarantees the loop
    /// ends.
    /// </summary>
    public void LoadRandomAllowedMap()
    {
        //check if there is one map activated at all
        bool atLeastOneAllowed = false;
        for(int i = 0; i < allowedGameScenes.Length; i++)
        {
            if (allowedGameScenes[i])
            {
                atLeastOneAllowed = true;
            }
        }

        // With no map allowed, the first scene is loaded.
        if (!atLeastOneAllowed)
        {
            //no map allowed - load the first map
            SceneManager.LoadScene(allAvailableGameScenes[0]);
        }
        else
        {
            bool mapFound = false;
            int mapIndex = 0;
            while (!mapFound)
            {
                //get a random number for maps
                mapIndex = Random.Range(0, allowedGameScenes.Length);

                //check if map is allowed
                if (allowedGameScenes[mapIndex])
                {
                    mapFound = true;
                    SceneManager.LoadScene(allAvailableGameScenes[mapIndex]);
                }
            }
        }
    }

    public void SetAllowedGameScene(int index, bool value)
    {
        allowedGameScenes[index] = value;

        // Every flag is written on each change.
        SaveAllowedGameScenes();
    }

    //save allowed scenes by index
    private void SaveAllowedGameScenes()
    {
        // Keys are "AllowedGameScenes" plus the index, e.g. "AllowedGameScenes2", so saved choices
        // follow array positions, not scenes.
        for(int i = 0; i < allowedGameScenes.Length; i++)
        {
            if (allowedGameScenes[i])
            {
                //allowed: 1  -    not allowed: 0
                PlayerPrefs.SetInt("AllowedGameScenes" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt("AllowedGameScenes" + i, 0);
            }
        }
    }

    private void LoadAllowedGameScenes()
    {
        for(int i = 0; i < allowedGameScenes.Length; i++)
        {
            // Default 1, so maps never saved start allowed; any stored value other than 1 means
            // not allowed.
            int allowedInt = PlayerPrefs.GetInt("AllowedGameScenes" + i, 1);

            if (allowedInt == 1)
            {
                allowedGameScenes[i] = true;
            }
            else
            {
                allowedGameScenes[i] = false;
            }
        }
    }
}
