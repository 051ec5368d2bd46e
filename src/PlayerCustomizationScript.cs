/*
 * Shows and edits one player's customization colour through ColorManager. The body images, the
 * colour picker and the weapon sprite are refreshed from the colour stored for selectedPlayerID.
 * An edit writes the picker colour back and then refreshes. Apply, save, discard and reset are
 * passed on to ColorManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCustomizationScript : MonoBehaviour 
{
	public int selectedPlayerID;
	public Image[] myBodyImages;
	public Image myWeaponImage;

	public ColorPicker colorPicker;

	void Start () 
	{
		VisualizeCurrentPlayer();
	}
     
	public void VisualizeCurrentPlayer()
	{
		Color newColor = ColorManager.instance.GetCustomizeColor(selectedPlayerID);

		for(int i = 0;i<myBodyImages.Length;i++)
		{
			myBodyImages[i].color = newColor;
		}
		// Syncing the picker to the stored colour means a ChangePlayerColor with no user edit
		// writes the same colour back.
		colorPicker.CurrentColor = newColor; 
		myWeaponImage.sprite = ColorManager.instance.GetPlayerWeapon(selectedPlayerID);

	}

	public void ChangePlayerColor()
	{
		

		ColorManager.instance.ChangeCustomizeColor(selectedPlayerID,colorPicker.CurrentColor);
		VisualizeCurrentPlayer();
	}

	public void ApplyChanges()
	{
		ColorManager.instance.ApplyCustomizedColors();
		ColorManager.instance.SavePlayerColors();
	}

	public void DiscardAllChanges()
	{
		ColorManager.instance.DiscardCustomizedColors();
	}

	public void ResetChanges()
	{
		ColorManager.instance.ResetCustomizeColorsToOriginalColors();
		VisualizeCurrentPlayer();

	}

}
