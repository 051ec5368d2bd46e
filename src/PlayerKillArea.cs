/*
 * A trigger on a player's child that lets its owner kill another Player-tagged body. Both must be
 * free, the owner not already hitting or dead, and the target unshielded. A BotMovement on the
 * parent chain marks the kill as a bot's.
 */
using UnityEngine;

public class PlayerKillArea : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("Player"))
		{
			PlayerMovement myMove = GetComponentInParent<PlayerMovement>();
			PlayerMovement moveOther = other.GetComponent<PlayerMovement>();
			if(myMove.isFree && !myMove.isHittingSomeone && !myMove.isDead && moveOther.isFree && !moveOther.isShielded)
			{
				bool killedByBot = false;
				if(GetComponentInParent<BotMovement>()!=null)
				{
					killedByBot =true;
				}
				
				GetComponentInParent<PlayerMovement>().KillOtherPlayer(other.GetComponent<PlayerMovement>(),killedByBot);
			}
		}
	}
}
