/*
 * Runs one character: each physics step moves it along its local right, adds a growing gravity
 * pull along its local down or up, and turns it toward the world origin or along the ground under
 * it. A kill is a handshake: the killer's KillOtherPlayer freezes the killer and calls the
 * victim's KillThisPlayer, which drags the victim toward the kill area for playerKillingTime. If
 * the victim is not freed by then, it dies, reports to DeathManager and is destroyed a second
 * later. Speed and shield boosts are timed coroutines that stack.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour 
{
	public int playerID =1;
	Vector2 centerPoint;
	public bool rotateTowardsCenter=true;
	public bool rotateTowardsGround=false;
	public float currentSpeed = 5.0f;
	/// <summary>
	/// Set from currentSpeed in Start; it is the floor that expiring speed boosts return to.
	/// </summary>
	float normalSpeed = 5.0f;
	public float maxSpeed = 15.0f;

	public float gravity=1.0f;
	/// <summary>
	/// Fall speed that grows by gravity per second while airborne and drops to 0 on any grounded
	/// step.
	/// </summary>
	float gravityMoveSpeed=1.0f;
	public Transform groundCheck;
	float groundRadius = .2f;
	public bool isGrounded;
	/// <summary>
	/// Set while grounded and moving and cleared by a gravity switch, so a switch stays possible
	/// after leaving the ground until the next switch.
	/// </summary>
	bool wasGrounded = false;
	public LayerMask groundLayerMask;
	bool canBeTeleported=true;
	public bool gravitySwitched=false;
	public bool canMove = true;
	public bool isFree =true;
	
	public bool isDead=false;
	public bool isHittingSomeone=false;

	public float playerKillingTime = .8f;

	public bool isShielded=false;
	/// <summary>
	/// Sum of the pending shield durations, so overlapping shields keep isShielded on until all
	/// have run out.
	/// </summary>
	float shieldTime =0.0f;
	/// <summary>
	/// The current victim: it is scored after the hit delay and freed by InterruptPlayer.
	/// </summary>
	PlayerMovement playerToKill;

	/// <summary>
	/// Countdown to the next stuck check: the first check comes after 0.2 s, later ones every 0.1
	/// s.
	/// </summary>
	float positionCheckT = .2f;
	Vector3 oldPosition;

	public GameObject shieldIndicatorParticles;
	public Transform myKillArea;
	Animator myAnimator;
	public GameObject playerHitParticles;
	public GameObject playerDeathParticles;

	public GameObject plusScoreTextPrefab;
	public GameObject playerSpawnTextPrefab;
	PlayerScoreText myScoreText;

	Rigidbody2D myBody;

	void Start () 
	{
		normalSpeed = currentSpeed;
		centerPoint = new Vector2(0,0);

		myAnimator = GetComponent<Animator>();
		oldPosition= transform.position;

		myBody = GetComponent<Rigidbody2D>();
		// atan2 gives the angle of the direction to the origin, and +90 turns the body so local
		// down points at the centre. Example: at (0,5) the direction is (0,-5), atan2 gives -90,
		// so the rotation is 0 and up points away.
		Vector2 dir = centerPoint - (Vector2)transform.position;
		float finalRot =Mathf.Atan2(dir.y, dir.x) * 180.0f/ Mathf.PI+90.0f;
		transform.rotation = Quaternion.AngleAxis(finalRot,Vector3.forward);


		// Every control button whose controlID equals playerID is bound to this player.
		PlayerControlButton[] allButtons = FindObjectsOfType<PlayerControlButton>();
		for(int i = 0;i<allButtons.Length;i++)
		{
			if(allButtons[i].controlID == playerID)
			{
					allButtons[i].SetPlayerToControl(this);
			}
			
		}

		// All matching score texts are enabled, but myScoreText keeps the last match found.
		PlayerScoreText[] allScoreText = FindObjectsOfType<PlayerScoreText>();
		for(int i = 0;i<allScoreText.Length;i++)
		{
			if(allScoreText[i].playerID == playerID)
			{
				myScoreText = allScoreText[i];
				allScoreText[i].EnableText();
			}
			
		}

		if(playerSpawnTextPrefab)
		{
			GameObject newtext = Instantiate(playerSpawnTextPrefab,transform.position,Quaternion.identity);
			TMPro.TextMeshPro myText = newtext.GetComponentInChildren<TMPro.TextMeshPro>();
			myText.color = ColorManager.instance.GetPlayerColor(playerID);
			// One-based label: playerID 0 shows "P1".
			myText.text = "P"+(playerID+1);

		}

	}
	void FixedUpdate()
	{
		Vector3 dirD = transform.position;
		dirD-=transform.up*.35f;
		Debug.DrawLine(dirD,dirD+transform.right,Color.red);
		// Grounded means any collider on groundLayerMask lies within 0.2 of groundCheck.
		isGrounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, groundLayerMask);

		CalculateRotation();

		if(canMove)
		{
			if(!isDead)
			{
				// Moves along local right, so the direction follows the current rotation; boosts
				// are capped by maxSpeed. Example: currentSpeed 20 with maxSpeed 15 moves 15
				// units/s.
				transform.Translate(Vector2.right * Mathf.Min(currentSpeed,maxSpeed)*Time.deltaTime);
				CheckForStuckPlayer();
			}

			if(!isGrounded)
			{
				gravityMoveSpeed += gravity*Time.deltaTime;
			}
			else
			{
				wasGrounded=true;
				gravityMoveSpeed = 0.0f;
			}

			// The pull goes along local down, or local up after a switch. Because it is in local
			// space, the rotation decides the world direction.
			if(!gravitySwitched)
			{
				
				transform.Translate(-Vector2.up * gravityMoveSpeed*Time.deltaTime);
			}
			else
			{
				transform.Translate(Vector2.up * gravityMoveSpeed*Time.deltaTime);
			}

		}

	}

	/// <summary>
	/// Compares the position with the one from the previous check. Moving less than 0.2 in that
	/// interval counts as stuck. Example: at speed 5 a body covers 0.5 in 0.1 s, so only a blocked
	/// one trips the check.
	/// </summary>
	void CheckForStuckPlayer()
	{
		positionCheckT-=Time.deltaTime;

		if(positionCheckT<=0.0f)
		{
			positionCheckT=.1f;
			float dist = Vector2.Distance(oldPosition, transform.position);
				oldPosition = transform.position;
			if(dist<.2f)
			{
				UnstuckPlayer();
			}

		}

	}

	void UnstuckPlayer()
	{
		Vector3 dirStart = transform.position;
		dirStart -= transform.up * .2f;
		// Casts 1.5 forward from just below the centre. If ground blocks the way, the body is
		// lifted 0.5 along its up; otherwise it is pushed 0.5 down.
		RaycastHit2D hit = Physics2D.Raycast(dirStart,transform.right,1.5f,groundLayerMask);
		Debug.Log("trying to get unstuck");
		if(hit)
		{
			transform.Translate(transform.up*.5f, Space.World);
		}
		else
		{
			transform.Translate(transform.up*-.5f, Space.World);
		}
	}

	/// <summary>
	/// When both flags are set, the ground alignment runs second and its rotation wins.
	/// </summary>
	void CalculateRotation()
	{
		if(rotateTowardsCenter)
		{
		
			Vector2 dir = centerPoint - (Vector2)transform.position;
			float finalRot =Mathf.Atan2(dir.y, dir.x) * 180.0f/ Mathf.PI+90.0f;
			transform.rotation = Quaternion.AngleAxis(finalRot,Vector3.forward);
		}
		
		if(rotateTowardsGround)
		{
			Vector3 dirA = transform.position;
			Vector3 dirB= transform.position;
			dirA-=transform.right*.2f;
			dirB+=transform.right*.2f;

			RaycastHit2D startA ;
			RaycastHit2D startB ;

			
			// SwitchGravity negates localScale.y, so its sign picks which side the current floor
			// is on.
			if(transform.localScale.y>0)
			{
				startA = Physics2D.Raycast(dirA,-transform.up,1.5f,groundLayerMask);
				startB = Physics2D.Raycast(dirB,-transform.up,1.5f,groundLayerMask);
				Debug.DrawLine(transform.position,transform.position+transform.up,Color.red);
			}
			else
			{
				startA = Physics2D.Raycast(dirA,transform.up,1.5f,groundLayerMask);
				startB = Physics2D.Raycast(dirB,transform.up,1.5f,groundLayerMask);
				Debug.DrawLine(transform.position,transform.position-transform.up,Color.red);
			}
			
			// Two hits 0.4 apart give the surface slope, and local right is laid along the line
			// from A to B. Example: hits at (0,0) and (0.4,0.4) give 45 degrees. Hits 1.3 or more
			// apart, such as across a step or gap, leave the rotation unchanged.
			if(startA && startB)
			{
				Vector3 newDir = startB.point - startA.point;
				float distance = Vector2.Distance(startB.point,startA.point);
				Debug.DrawLine(dirB,startB.point,Color.cyan);
				Debug.DrawLine(dirA,startA.point,Color.cyan);
				
				
				if(distance < 1.3f)
				{
					float finalRot = Mathf.Atan2(newDir.y,newDir.x)* 180.0f/ Mathf.PI;
					if(finalRot < 0)
					{
						finalRot = finalRot%360f;
					}
					transform.rotation = Quaternion.AngleAxis(finalRot,Vector3.forward);
					
				}
				
			}
			else
			{
				// If no ground lies within 1.5, look 5.0 the other way for the opposite surface.
				if(transform.localScale.y>0)
				{
					startA = Physics2D.Raycast(dirA,transform.up,5.0f,groundLayerMask);
					startB = Physics2D.Raycast(dirB,transform.up,5.0f,groundLayerMask);
					Debug.DrawLine(transform.position,transform.position+transform.up,Color.red);
				}
				else
				{
					startA = Physics2D.Raycast(dirA,-transform.up,5.0f,groundLayerMask);
					startB = Physics2D.Raycast(dirB,-transform.up,5.0f,groundLayerMask);
					Debug.DrawLine(transform.position,transform.position-transform.up,Color.red);
				}
				
				if(startA && startB)
				{
					Vector3 newDir = startB.point - startA.point;
					float distance = Vector2.Distance(startB.point,startA.point);
					Debug.DrawLine(dirB,startB.point,Color.cyan);
					Debug.DrawLine(dirA,startA.point,Color.cyan);
					
					
					if(distance < 1.3f)
					{
						float finalRot = Mathf.Atan2(newDir.y,newDir.x)* 180.0f/ Mathf.PI;
						if(finalRot < 0)
						{
							finalRot = finalRot%360f;
						}
						transform.rotation = Quaternion.AngleAxis(finalRot,Vector3.forward);
						
					}
					
				}
			}

			
		}
	}

	public void AddSpeed(float value, float time)
	{
		StartCoroutine(AddSpeedAndTakeAwayAgain(value,time));
	}

	/// <summary>
	/// Boosts add up. As each one expires its value is removed and speed is floored at normalSpeed.
	/// Example: normal speed 5 with two +3 boosts goes to 11, then 8, then 5.
	/// </summary>
	IEnumerator AddSpeedAndTakeAwayAgain(float value,float time)
	{
		currentSpeed+=value;
		yield return new WaitForSeconds(time);
		currentSpeed-=value;
		if(currentSpeed<normalSpeed)
		{
			currentSpeed=normalSpeed;
		}
	}

	public void AddShieldTime(float time)
	{
		StartCoroutine(AddShieldTimeAndTakeAwayAgain(time));
	}

	/// <summary>
	/// Example: a 2 s shield at t=0 and a 3 s shield at t=1 make shieldTime 5. It drops to 3 at t=2
	/// and to 0 at t=4, when the shield turns off.
	/// </summary>
	IEnumerator AddShieldTimeAndTakeAwayAgain(float time)
	{
		isShielded=true;
		shieldTime +=time;
		shieldIndicatorParticles.SetActive(true);
		yield return new WaitForSeconds(time);
		shieldTime -=time;
		if(shieldTime<=0)
		{
			shieldTime =0;
			isShielded = false;
			shieldIndicatorParticles.SetActive(false);
		}
	}

	/// <summary>
	/// Allowed only while alive, moving and free, when grounded or not switched since last
	/// grounded, and with fall speed under 4. It flips the pull direction and mirrors the sprite
	/// through localScale.y.
	/// </summary>
	public void SwitchGravity()
	{
		if(!isDead && canMove && isFree)
		{
			if(isGrounded || wasGrounded)
			{
				if(gravityMoveSpeed<4)
				{
					gravitySwitched=!gravitySwitched;
					Vector3 currentScale = transform.localScale;
					currentScale.y=-currentScale.y;
					transform.localScale = currentScale;
					wasGrounded=false;
				}
			}
		}
	}

	/// <summary>
	/// The coroutine starts first, so canMove and isHittingSomeone are set before the victim is
	/// touched. The victim is then made to drop anyone it was holding and is dragged toward
	/// myKillArea.
	/// </summary>
	public void KillOtherPlayer(PlayerMovement otherPlayer,bool killedByBot)
	{
		StartCoroutine(WaitAndKillOtherPlayer());
		playerToKill = otherPlayer;
		otherPlayer.InterruptPlayer();
		otherPlayer.KillThisPlayer(myKillArea,killedByBot);
		myAnimator.Play("Player_HitPlayer");
	}

	/// <summary>
	/// Waits this player's playerKillingTime plus 0.1, past the victim's drag of the same default
	/// length. It scores only if the hit was not interrupted and this player is still free.
	/// </summary>
	IEnumerator WaitAndKillOtherPlayer()
	{
		canMove = false;
		isHittingSomeone=true;
		yield return new WaitForSeconds(playerKillingTime+.1f);
		if(isFree && isHittingSomeone)
		{
			canMove=true;
			isHittingSomeone=false;

			if(plusScoreTextPrefab)
			{
				GameObject newtext = Instantiate(plusScoreTextPrefab,transform.position,transform.rotation);
				newtext.GetComponentInChildren<TMPro.TextMeshPro>().color = GetComponent<PlayerColor>().myColor;
				int points =0;
				// A killed bot is worth 1 point and anyone else 3. The check skips scoring if the
				// victim object is already gone.
				if(playerToKill)
				{
					if(playerToKill.GetComponent<BotMovement>()!=null)
					{
						points = 1;
					}
					else
					{
						points = 3;
					}
					if(myScoreText)
					{
						myScoreText.IncreaseScore(points);
					}
					newtext.GetComponentInChildren<TMPro.TextMeshPro>().text = "+"+points;

					if(StatisticsManager.Instance)
					{
						int otherPlayerID = playerToKill.GetComponent<PlayerMovement>().playerID;
						StatisticsManager.Instance.AddListItem(playerID,otherPlayerID);
					}

					
				}

			}
			// The run animation resumes only while the game has not ended.
			if(!(DeathManager.instance.gameHasEnded))
			{
				myAnimator.Play("Player_Run");
			}
		}

	
	}
	 /// <summary>
	 /// Frees the victim this player was holding. It is called on a player who is being killed, so
	 /// that player's own victim escapes.
	 /// </summary>
	 public void InterruptPlayer()
	{
		if(playerToKill)
		{
			playerToKill.LetPlayerFree();
		}
		isHittingSomeone=false;
	}

	/// <summary>
	/// Dead players stay dead. A freed player returns to layer 10 from the layer 9 set by
	/// KillThisPlayer.
	/// </summary>
	public void LetPlayerFree()
	{
		if(!isDead)
		{
			isFree=true;
			canMove = true;
			isHittingSomeone=false;
			gameObject.layer = 10;
			myAnimator.Play("Player_Run");
		}
	}



	public void KillThisPlayer(Transform killedByObject,bool killedByBot)
	{
		isFree = false;
		canMove = false;
		myAnimator.Play("Player_GetHit");
		gameObject.layer = 9;
		StartCoroutine(WaitAndKillThisPlayer(killedByObject,killedByBot));
	}

	/// <summary>
	/// Each frame, for up to playerKillingTime, the victim moves 2×deltaTime of the gap toward the
	/// kill area, about 3% per frame at 60 fps. The loop ends early once isFree is set. If the kill
	/// area no longer exists, the victim frees itself.
	/// </summary>
	IEnumerator WaitAndKillThisPlayer(Transform killedByObject,bool killedByBot)
	{
		
		float t = 0;
		while(t < playerKillingTime && !isFree)
		{
			t +=Time.deltaTime;
			if(killedByObject)
			{
				transform.Translate((killedByObject.position-transform.position)*Time.deltaTime*2, Space.World);
			}
			else
			{
				isFree = true;
				canMove =true;
				myAnimator.Play("Player_Run");
			}

			yield return new WaitForEndOfFrame();
		}
		if(!isFree && !isDead)
		{
			isDead=true;
			if(DeathManager.instance!=null)
			{
			// The killer ID stays -1 unless this dying object has a BotMovement, in which case its
			// own botID is sent.
			int playerKillerID = -1;
			if(GetComponent<BotMovement>())
			{
				playerKillerID = GetComponent<BotMovement>().botID;
			}
			
			DeathManager.instance.SpawnNewCharacterForPlayer(playerID,playerKillerID,1,killedByBot);
			}

			// Destruction waits 1 s. Meanwhile canMove is back on with zero speed, so only gravity
			// moves the body, in the direction copied from the kill area's parent player.
			Invoke("DestroyPlayer",1);
			gravitySwitched = killedByObject.GetComponentInParent<PlayerMovement>().gravitySwitched;
			currentSpeed = 0;
			canMove=true;
			GameObject particles = Instantiate(playerHitParticles,transform.position,Quaternion.identity);
			StainBubble[] bubbles = particles.GetComponentsInChildren<StainBubble>();
			Color myColor = GetComponent<PlayerColor>().myColor;
			for(int i = 0;i<bubbles.Length;i++)
			{
				bubbles[i].upDirection = transform.up;
				bubbles[i].GetComponent<SpriteRenderer>().color = myColor;
			}

			// This player's control buttons are deactivated and its score texts refreshed.
			PlayerControlButton[] allButtons = FindObjectsOfType<PlayerControlButton>();
			for(int i = 0;i<allButtons.Length;i++)
			{
				if(allButtons[i].controlID == playerID)
				{
					allButtons[i].DeactivateButton();
				}
				
			}
			
			PlayerScoreText[] allScoreText = FindObjectsOfType<PlayerScoreText>();
			for(int i = 0;i<allScoreText.Length;i++)
			{
				if(allScoreText[i].playerID == playerID)
				{
					allScoreText[i].UpdateScore();
				}
				
			}

			
		}
		else
		{
			// Freed in time: the body goes back to layer 10.
			gameObject.layer = 10;
		}

	}

	

	public void TeleportPlayer(Transform teleportExit)
	{
		// After a teleport, further teleports are ignored for 0.5 s.
		if(canBeTeleported)
		{
			canBeTeleported = false;
			transform.position = teleportExit.position;
			StartCoroutine(WaitAndSetTeleportReady());
		}
	}

	IEnumerator WaitAndSetTeleportReady()
	{
		yield return new WaitForSeconds(.5f);
		canBeTeleported=true;
	}

	/// <summary>
	/// Leaves death particles where the body was, then removes it.
	/// </summary>
	void DestroyPlayer()
	{
		GameObject particles = Instantiate(playerDeathParticles,transform.position,Quaternion.identity);
		Destroy(gameObject);
	}
}
