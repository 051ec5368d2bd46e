/*
 * Steps a shown player index between minPlayerID and maxPlayerID with previous and next buttons.
 * After each step it pushes the index into the customization script, redraws that player and
 * relabels the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCustomizationSelection : MonoBehaviour 
{
	public int minPlayerID=0;
	public int maxPlayerID=9;
	int currentIndex;
	public Button previousButton;
	public Button nextButton;
	public TMPro.TextMeshProUGUI displayText;
	public PlayerCustomizationScript customizationScript;

	void Start () 
	{
		UpdateButtonsAndTextAndPlayer();
	}

	public void PreviousPlayer()
	{
		if(currentIndex>minPlayerID)
		{
			currentIndex--;
		}
		UpdateButtonsAndTextAndPlayer();
	}

	public void NextPlayer()
	{
		if(currentIndex<maxPlayerID)
		{
			currentIndex++;
		}

		UpdateButtonsAndTextAndPlayer();
	}

	void UpdateButtonsAndTextAndPlayer()
	{
		// Each button is disabled exactly at its end of the range, so the limits checked in
		// PreviousPlayer and NextPlayer are also shown in the UI.
		if(currentIndex == minPlayerID)
		{
			previousButton.interactable=false;
		}
		else
		{
			previousButton.interactable=true;
		}
		if(currentIndex == maxPlayerID)
		{
			nextButton.interactable=false;
		}
		else
		{
			nextButton.interactable =true;
		}

		customizationScript.selectedPlayerID=currentIndex;
		customizationScript.VisualizeCurrentPlayer();
		// The label is one-based: index 0 reads "Player 1".
		displayText.text ="Player "+(currentIndex+1);

	}
}
