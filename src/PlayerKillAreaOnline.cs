/*
 * Networked form of the kill trigger, where only the master client judges hits with the same free,
 * hitting, dead and shield checks. The kill is handed to PlayerMovementOnline by the target's
 * playerID instead of by reference.
 */
using UnityEngine;

public class PlayerKillAreaOnline : Photon.MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("Player") && PhotonNetwork.isMasterClient)
		{
			PlayerMovementOnline myMove = GetComponentInParent<PlayerMovementOnline>();
			PlayerMovementOnline moveOther = other.GetComponent<PlayerMovementOnline>();
			if(myMove.isFree && !myMove.isHittingSomeone && !myMove.isDead && moveOther.isFree && !moveOther.isShielded)
			{
				bool killedByBot = false;
				if(GetComponentInParent<BotMovement>()!=null)
				{
					killedByBot =true;
				}
				// Either the offline or the online bot component marks the kill as made by a bot.
				if(GetComponentInParent<BotMovement_Online>()!=null)
				{
					killedByBot=true;
				}
				
				GetComponentInParent<PlayerMovementOnline>().KillOtherPlayer(other.GetComponent<PlayerMovementOnline>().playerID,killedByBot);
			}
		}
	}
}
