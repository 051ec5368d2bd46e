/*
 * Toggles one map in MapSelectionManager's allowed list, using mapManagerMapID as the index. Start
 * shows a check mark or a cross for the stored flag. Each press flips the flag through
 * SetAllowedGameScene, which saves it, and swaps the two images. Exactly one image is active after
 * each call.
 */
using UnityEngine;

public class MapSelectionButton : MonoBehaviour
{
    public int mapManagerMapID;
    public GameObject checkMarkImage;
    public GameObject crossImage;

    // Start is called before the first frame update
    void Start()
    {
        CheckMapAllowed();
    }

    //button
    public void SwitchMapSelection()
    {
        // Reads the manager's flag rather than the images, so a press always inverts the stored
        // value.
        if (MapSelectionManager.Instance.allowedGameScenes[mapManagerMapID])
        {
            AllowThisMap(false);
        }
        else
        {
            AllowThisMap(true);
        }
    }

    private void AllowThisMap(bool value)
    {
        if (value)
        {
            MapSelectionManager.Instance.SetAllowedGameScene(mapManagerMapID, true);
            checkMarkImage.SetActive(true);
            crossImage.SetActive(false);
        }
        else
        {
            MapSelectionManager.Instance.SetAllowedGameScene(mapManagerMapID, false);
            checkMarkImage.SetActive(false);
            crossImage.SetActive(true);
        }
    }

    private void CheckMapAllowed()
    {
        if (MapSelectionManager.Instance.allowedGameScenes[mapManagerMapID])
        {
            checkMarkImage.SetActive(true);
            crossImage.SetActive(false);
        }
        else
        {
            checkMarkImage.SetActive(false);
            crossImage.SetActive(true);
        }
    }
}
