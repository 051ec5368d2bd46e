/*
 * Drives a networked runner: each FixedUpdate moves it along its local right axis, pulls it along
 * local up or down with its own gravity, and turns it toward the center or along the ground.
 * Gravity flips, kills, releases and respawns travel as Photon RPCs so every client applies the
 * same changes. The master client broadcasts speed and status flags about once a second and picks
 * respawn positions. A kill has two halves: the killer pauses itself and calls KillThisPlayer on
 * the victim, which pulls the victim toward the killer's kill area and, unless it is freed in
 * time, marks it dead and schedules its removal or respawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PlayerMovementOnline : Photon.MonoBehaviour {

    public int playerID = 1;
    /// <summary>
    /// Set to the origin in Start; the center-facing rotation uses it as the point local down
    /// faces.
    /// </summary>
    Vector2 centerPoint;

    public bool rotateTowardsCenter = true;
    public bool rotateTowardsGround;
    public Transform groundCheck;
    public float currentSpeed = 5;
    /// <summary>
    /// Holds the inspector value of currentSpeed from Start. Boost expiry never leaves the speed
    /// below it, and respawn restores it.
    /// </summary>
    float normalSpeed = 5;
    public float maxSpeed = 15;
    public float gravity = 1;
    /// <summary>
    /// Fall speed along the gravity side. It grows by gravity per second while airborne, resets to
    /// zero on ground, and gravity flips are refused once it reaches 4.
    /// </summary>
    float gravityMoveSpeed = 1;
    float groundRadius = 0.2f;
    public bool isGrounded;
    public LayerMask groundLayerMask;
    /// <summary>
    /// Allows one flip after leaving the ground. Each flip clears it, and the next ground contact
    /// sets it again.
    /// </summary>
    bool wasGrounded = true;
    /// <summary>
    /// Teleport cooldown flag, cleared for 0.5 s after each teleport.
    /// </summary>
    bool canBeTeleported = true;

    public bool gravitySwitched;
    public bool gravityCanBeSwitched = true;

    public bool canMove = true;
    public bool isDead;
    /// <summary>
    /// Set while this player holds a victim. RPCInterruptPlayer clears it, which cancels the
    /// pending resume and scoring.
    /// </summary>
    public bool isHittingSomeone;
    /// <summary>
    /// False while this player is being pulled in by a killer.
    /// </summary>
    public bool isFree = true;
    public float playerKillingTime = 0.8f;

	public bool isShielded;
	float shieldTime;

    /// <summary>
    /// Master-only countdown in seconds. It resets to 1 after each broadcast, so with a 0.02 s
    /// fixed step an update goes out every 50 ticks.
    /// </summary>
    float sendSpeedUpdateT = 1;

    /// <summary>
    /// The victim chosen by the last RPCKillOtherPlayer. Scoring and InterruptPlayer read it.
    /// </summary>
    PlayerMovementOnline playerToKill;

    public GameObject shieldIndicatorParticles;
    public Transform myKillArea;
    Animator myAnimator;
    public GameObject playerHitParticles;
    public GameObject playerDeathParticles;
    public GameObject plusScoreTextPrefab;
    public GameObject playerSpawnTextPrefab;
    PlayerScoreTextOnline myScoreText;

    // Use this for initialization
    void Start () {
        // Takes the inspector speed as the baseline before any boost can change it.
        normalSpeed = currentSpeed;
        centerPoint = new Vector2(0, 0);
        myAnimator = GetComponent<Animator>();
 
        // Only the locally owned, non-scene player binds the on-screen control button.
        if (photonView.isMine && photonView.isSceneView == false) {
            PlayerControlButtonOnline myControlButton = FindObjectOfType<PlayerControlButtonOnline>();
            myControlButton.SetPlayerToControl(this);
        }

        // Every score text with a matching playerID is enabled; if several match, the last one
        // becomes myScoreText.
        PlayerScoreTextOnline[] scoreTexts = FindObjectsOfType<PlayerScoreTextOnline>();
        for (int i = 0; i < scoreTexts.Length; i++) {
            if (scoreTexts[i].playerID == this.playerID) {
                myScoreText = scoreTexts[i];
                scoreTexts[i].EnableText();
            }
        }

        if (playerSpawnTextPrefab) {
            GameObject newPlayerSpawnText = Instantiate(playerSpawnTextPrefab, transform.position, Quaternion.identity);
            TextMeshPro newPlayerSpawnTextMesh = newPlayerSpawnText.GetComponentInChildren<TextMeshPro>();
            newPlayerSpawnTextMesh.color = ColorManagerOnline.instance.GetPlayerColor(playerID);
			// playerID is zero based, so ID 0 shows as P1.
			newPlayerSpawnTextMesh.text = "P" + (playerID + 1);
		}
    }

    public void SetPlayerID(int id) {
        // Buffered, so clients that join later also get the ID.
        GetComponent<PhotonView>().RPC("ApplyPlayerID", PhotonTargets.AllBuffered, id);
    }

    [PunRPC]
    public void ApplyPlayerID(int id) {
        playerID = id;
    }

    [PunRPC]
    public void RPCSendSpeedUpdate(float speed, bool gravitySwi, bool iFree, bool iCanMove, bool iDead) {
        // Receiver of the master's periodic broadcast. It overwrites the local flags with the
        // master's values.
        currentSpeed = speed;
        gravitySwitched = gravitySwi;
        isFree = iFree;
        canMove = iCanMove;
        isDead = iDead;
    }

    void FixedUpdate () {

        // Send Update to others
        if (PhotonNetwork.isMasterClient == true && sendSpeedUpdateT > 0) {
            sendSpeedUpdateT -= Time.deltaTime;
            if (sendSpeedUpdateT <= 0) {
                sendSpeedUpdateT = 1;
                photonView.RPC("RPCSendSpeedUpdate", PhotonTargets.Others, currentSpeed, gravitySwitched, isFree, canMove, isDead);
            }
        }
        
		// Grounded when any collider on groundLayerMask overlaps a 0.2 radius circle at
		// groundCheck.
		isGrounded = Physics2D.OverlapCircle (groundCheck.position,groundRadius,groundLayerMask);

		if (rotateTowardsCenter) {
			Vector2 towards = centerPoint - (Vector2)transform.position;
			// Turns local down toward the center. A player at (0,-5) gets an angle of 90 + 90 =
			// 180, so local right is (-1,0) and local down is (0,1), toward the origin.
			float rotateAngle = Mathf.Atan2 (towards.y, towards.x) * 180 / Mathf.PI + 90;
			transform.rotation = Quaternion.AngleAxis (rotateAngle, Vector3.forward);
		}

		// Casts two rays from half a unit left and right of the body along local down, or local up
		// when the sprite is mirrored by a negative y scale. It then aligns local right with the
		// line between the two hits so the player follows the slope.
		if (rotateTowardsGround && isGrounded) {
			Vector3 outwards1 = transform.position;
			Vector3 outwards2 = transform.position;
			outwards1 -= transform.right * 0.5f;
			outwards2 += transform.right * 0.5f;
            RaycastHit2D hit1;
            RaycastHit2D hit2;
            if (transform.localScale.y > 0) {
                hit1 = Physics2D.Raycast(outwards1, -transform.up, 2.5f, groundLayerMask);
                hit2 = Physics2D.Raycast(outwards2, -transform.up, 2.5f, groundLayerMask);

                Debug.DrawLine(transform.position, transform.position + transform.up, Color.red);
            } else {
                hit1 = Physics2D.Raycast(outwards1, transform.up, 2.5f, groundLayerMask);
                hit2 = Physics2D.Raycast(outwards2, transform.up, 2.5f, groundLayerMask);

                Debug.DrawLine(transform.position, transform.position - transform.up, Color.red);
            }

            // Both rays must hit within 2.5 units; otherwise the rotation from the previous step
            // is kept.
            if (hit1 && hit2) {
				Vector3 towards = hit2.point - hit1.point;
				float rotateAngle = Mathf.Atan2 (towards.y, towards.x) * 180 / Mathf.PI;
				if (rotateAngle < 0) {
					rotateAngle = rotateAngle % 360;
				}
				transform.rotation = Quaternion.AngleAxis (rotateAngle, Vector3.forward);
			}


		} else if (rotateTowardsGround) {
			// When airborne, ground alignment falls back to facing the center.
			Vector2 towards = centerPoint - (Vector2)transform.position;
			float rotateAngle = Mathf.Atan2 (towards.y, towards.x) * 180 / Mathf.PI +90;
			transform.rotation = Quaternion.AngleAxis (rotateAngle, Vector3.forward);
		}
        if (canMove == true) {

            if (isDead == false) {
                // Forward speed is capped at maxSpeed, so boosts above it do nothing until they
                // expire.
                transform.Translate(Vector2.right * Mathf.Min(currentSpeed, maxSpeed) * Time.deltaTime);
            }

            if (isGrounded == false) {
                // gravity acts as an acceleration: with gravity 1, the fall speed grows by 1
                // unit/s for each second in the air.
                gravityMoveSpeed += gravity * Time.deltaTime;
            } else {
                wasGrounded = true;
                gravityMoveSpeed = 0;
            }

            // Translate works in the rotated local axes. gravitySwitched, not the mirrored scale,
            // picks the side.
            if (gravitySwitched == false) {
                transform.Translate(-Vector2.up * gravityMoveSpeed * Time.deltaTime);
            } else {
                transform.Translate(Vector2.up * gravityMoveSpeed * Time.deltaTime);
            }
        }
	}

    /// <summary>
    /// Returns one second of motion as a vector: the current fall speed along the side chosen by
    /// localScale.y, plus the capped forward speed along local right. For example, fall speed 2 and
    /// speed 5 give 5 units right and 2 units down in local axes.
    /// </summary>
    public Vector3 GetPositionPredictionDirection() {
        Vector3 futurePos = transform.position;
        
        if (transform.localScale.y < 0) {
            futurePos += transform.up * gravityMoveSpeed;
        } else {
            futurePos += -transform.up * gravityMoveSpeed;
        }
        futurePos += transform.right * Mathf.Min(currentSpeed,maxSpeed);
        Vector3 direction = futurePos - transform.position;
        Debug.DrawLine(transform.position,transform.position + direction, Color.cyan);
        return futurePos - transform.position;
    }

    public void AddSpeed(float value, float time) {
        StartCoroutine(AddSpeedAndTakeAwayAgain(value, time));
    }
    /// <summary>
    /// Overlapping boosts stack, and each removes only its own amount. The floor matters when speed
    /// was reset during a boost: normal 5, boost +3, respawn resets speed to 5, so expiry gives 2,
    /// which is raised back to 5.
    /// </summary>
    IEnumerator AddSpeedAndTakeAwayAgain(float value, float time) {
        currentSpeed += value;
        yield return new WaitForSeconds(time);
        currentSpeed -= value;
        if (currentSpeed < normalSpeed) {
            currentSpeed = normalSpeed;
        }
    }

    public void AddShieldTime(float time) {
        StartCoroutine(AddShieldTimeAndTakeAwayAgain(time));
    }
    /// <summary>
    /// shieldTime sums the active grants, so overlapping shields stay on until the last one ends.
    /// Grants of 3 s and then 2 s one second later total 5. The first expiry leaves 2, and the
    /// second leaves 0 and turns the shield off.
    /// </summary>
    IEnumerator AddShieldTimeAndTakeAwayAgain(float time) {
        isShielded = true;
        shieldTime += time;
        shieldIndicatorParticles.SetActive(true);
        yield return new WaitForSeconds(time);
		shieldTime -= time;
		if (shieldTime <= 0) {
			shieldTime = 0;
			isShielded = false;
        	shieldIndicatorParticles.SetActive(false);
		}
    }

    public bool GravityCanBeSwitched() {
        // A flip needs all of the following: alive, movable, not held, on the ground or not yet
        // flipped since touching it, fall speed under 4, and outside the 0.3 s cooldown.
        if (isDead == false && canMove == true && isFree == true) {
            if (isGrounded || wasGrounded) {
                if (gravityMoveSpeed < 4 && gravityCanBeSwitched) {
                    return true;
                }
            }
        }
        return false;
    }

    public void SwitchGravity() {
        if (GravityCanBeSwitched()) {

            // Buffered so late joiners replay every flip. The caller is among All, so its own flip
            // happens through this RPC too.
            photonView.RPC("RPCSwitchGravity", PhotonTargets.AllBuffered);

            // Only the owner applies the cooldown, because the 0.3 s cooldown coroutine is started
            // on the owner alone.
            if (photonView.isMine) {
                StartCoroutine(DenySwitchGravityForAWhile());
            }            
        }
    }
    /// <summary>
    /// Applies the same flip as RPCSwitchGravity, but only on this client.
    /// </summary>
    void SwitchGravitySelf() {
        gravitySwitched = !gravitySwitched;
        Vector3 flip = transform.localScale;
        flip.y *= -1;
        transform.localScale = flip;
        wasGrounded = false;
    }

    IEnumerator DenySwitchGravityForAWhile() {
        gravityCanBeSwitched = false;
        yield return new WaitForSeconds(0.3f);
        gravityCanBeSwitched = true;
    }

    [PunRPC]
    public void RPCSwitchGravity() {
        // Flips the gravity side, mirrors the sprite by negating the y scale, and clears
        // wasGrounded, so another flip needs a fresh ground contact.
        gravitySwitched = !gravitySwitched;
        Vector3 flip = transform.localScale;
        flip.y *= -1;
        transform.localScale = flip;
        wasGrounded = false;
    }


    public void KillOtherPlayer(int playerID, bool killedByBot) {
        // AllViaServer sends the kill through the server, so every client, the sender included,
        // runs it in the same order.
        photonView.RPC("RPCKillOtherPlayer", PhotonTargets.AllViaServer, playerID, killedByBot);
    }


    [PunRPC]
    public void RPCKillOtherPlayer(int playerID, bool killedByBot) {
        // Runs on the killer. It looks up the victim by playerID, falling back to the first found
        // object if none matches. It then cancels the victim's own attack and starts the victim's
        // pull toward myKillArea.
        StartCoroutine(WaitAndKillOtherPlayer());
        PlayerMovementOnline[] playerMovements = FindObjectsOfType<PlayerMovementOnline>();
        PlayerMovementOnline myPlayerScript = playerMovements[0];
        for (int i = 0; i < playerMovements.Length; i++) {
            if (playerMovements[i].playerID == playerID) {
                myPlayerScript = playerMovements[i];
            }
        }
        playerToKill = myPlayerScript;
        myPlayerScript.InterruptPlayer();
        myPlayerScript.KillThisPlayer(myKillArea, killedByBot);
        myAnimator.Play("Player_HitPlayer");
    }
    IEnumerator WaitAndKillOtherPlayer() {
        canMove = false;
        isHittingSomeone = true;
        // Waits 0.1 s past the victim's pull time, so the victim's death or release lands first.
        yield return new WaitForSeconds(playerKillingTime + 0.1f);
        // Resume and scoring are skipped if this player was itself caught (isFree false) or
        // interrupted.
        if (isFree == true && isHittingSomeone) {
            canMove = true;
            isHittingSomeone = false;
            
            if (plusScoreTextPrefab) {
                // Plus Score Text
                GameObject newPlusScore = Instantiate(plusScoreTextPrefab, transform.position, transform.rotation);
                TextMeshPro newScoreT = newPlusScore.GetComponentInChildren<TextMeshPro>();
                newScoreT.color = GetComponent<PlayerColorOnline>().myColor;

                int showScore = 0;
                if (playerToKill) {
                    if (playerToKill.GetComponent<BotMovement_Online>() != null) {
                        // A bot victim is worth 1 point and a player is worth 3. Scoring happens
                        // only when plusScoreTextPrefab is set.
                        showScore = 1;
                    } else {
                        showScore = 3;
                    }
                    DeathManagerOnline.instance.RPCIncreasePlayerScore(this.playerID, showScore);
                    newScoreT.text = "+" + showScore;

                }
            }
            myAnimator.Play("Player_Run");
        }
    }


    public void InterruptPlayer() {
        // Sent to all clients, so each one releases whoever this player holds and stops its
        // attack.
        photonView.RPC("RPCInterruptPlayer", PhotonTargets.All);
    }

    [PunRPC]
    public void RPCInterruptPlayer() {
        if (playerToKill) {
            playerToKill.LetPlayerFree();
        }
        isHittingSomeone = false;
    }

    public void LetPlayerFree() {
        // Every client runs the interrupt, but only the master sends the release, so it is
        // broadcast once.
        if (PhotonNetwork.isMasterClient) {
            photonView.RPC("RPCLetPlayerFree", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void RPCLetPlayerFree() {
        // Dead players stay dead. Otherwise it restores movement and returns to layer 10, which
        // KillThisPlayer swaps for 9.
        if (isDead == false) {
            isFree = true;
            canMove = true;
            isHittingSomeone = false;
            gameObject.layer = 10;
            myAnimator.Play("Player_Run");
        }
    }

    public void KillThisPlayer(Transform killedByObject, bool killedByBot) {
        // Runs on every client through RPCKillOtherPlayer. It stops the victim and moves it to
        // layer 9 for the duration of the pull.
        isFree = false;
        canMove = false;
        myAnimator.Play("Player_GetHit");
        gameObject.layer = 9;
        StartCoroutine(WaitAndKillThisPlayer(killedByObject, killedByBot));
    }

    /// <summary>
    /// Each frame, for up to playerKillingTime, moves the victim by twice its offset to the kill
    /// area per second, so the gap shrinks roughly exponentially. The loop ends early if the victim
    /// is freed, and a missing killer object frees the victim.
    /// </summary>
    IEnumerator WaitAndKillThisPlayer(Transform killedByObject, bool killedByBot) {
        float t = 0;
        while (t < playerKillingTime && isFree == false) {
            t += Time.deltaTime;
            if (killedByObject) {
                transform.Translate((killedByObject.position - transform.position) * Time.deltaTime * 2f, Space.World);
            } else {
                isFree = true;
                canMove = true;
                myAnimator.Play("Player_Run");
            }
            yield return new WaitForEndOfFrame();
        }
        // Still held at the end means death. A human player loses a life on the local
        // DeathManagerOnline; a bot does not.
        if (isFree == false && isDead == false) {
            isDead = true;

            // Keep Life Logic Local

            if (DeathManagerOnline.instance) {
                int theKillerID = -1;
                if (GetComponent<BotMovement_Online>()) {
                    theKillerID = GetComponent<BotMovement_Online>().botID;
                }  else {
                    DeathManagerOnline.instance.DecreasePlayerLife(playerID);
                }
            }

            // Keep DESTORY first because we need the MasterClient for Destroy
            Invoke("DestroyPlayer", 1f);
            // The body takes the killer's gravity side and stops running forward. canMove is
            // restored so gravity keeps moving it.
            gravitySwitched = killedByObject.GetComponentInParent<PlayerMovementOnline>().gravitySwitched;
            currentSpeed = 0;
            canMove = true;
            GameObject newHitParticles = Instantiate(playerHitParticles, transform.position, Quaternion.identity);
            StainBubble[] stainBubbles = newHitParticles.GetComponentsInChildren<StainBubble>();
            Color stainColor = GetComponent<PlayerColorOnline>().myColor;
            // Stain bubbles take the body's up direction and its player color.
            for (int i = 0; i < stainBubbles.Length; i++) {
                stainBubbles[i].upDirection = transform.up;
                stainBubbles[i].GetComponent<SpriteRenderer>().color = stainColor;
            }
            PlayerScoreTextOnline[] scoreTexts = FindObjectsOfType<PlayerScoreTextOnline>();
            for (int i = 0; i < scoreTexts.Length; i++) {
                if (scoreTexts[i].playerID == this.playerID) {
                    scoreTexts[i].UpdateScore();
                }
            }
        } else {
            // Freed in time, so it returns to the normal layer.
            gameObject.layer = 10;
        }
    }

    [PunRPC]
    public void RPCKillPlayerTemporarily() {
        // Reaches every client, buffered, when DestroyPlayer runs on the master for a human
        // player.
        StartCoroutine(KillWaitAndRespawn());
    }

    IEnumerator KillWaitAndRespawn() {
        // Move player out of scene and deactivate all renderers
        transform.position = new Vector3(100, 0, 0);
        Renderer[] myRenderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < myRenderers.Length; i++) {
            myRenderers[i].enabled = false;
        }

        gravityMoveSpeed = 0;
        isFree = false;
        canMove = false;

        
        yield return new WaitForSeconds(1.9f);

        // Only the master picks the respawn point from GetFurthestSpawnpoints(1, 15) and pushes
        // the pose to the others.
        if (PhotonNetwork.isMasterClient == true && DeathManagerOnline.instance.GetPlayerLives(playerID) >= 1) {
            
            List<Transform> spawnPoints = DeathManagerOnline.instance.GetFurthestSpawnpoints(1, 15);
            transform.position = spawnPoints[Random.Range(0, spawnPoints.Count)].position;
            transform.rotation = Quaternion.identity;
            transform.localScale = new Vector3(1, 1, 1);

            // Send new Position To Others
            photonView.RPC("RPCSendPositionUpdate", PhotonTargets.Others, transform.position, transform.rotation, transform.localScale);
        }

        yield return new WaitForSeconds(0.1f);

        // The owner with no lives left gets the end panel with its score, the return countdown,
        // and an ad attempt.
        if (photonView.isMine == true && DeathManagerOnline.instance.GetPlayerLives(playerID) <= 0) {

            PlayerControlButtonOnline myPlayerController = FindObjectOfType<PlayerControlButtonOnline>();
            myPlayerController.DeactivateButton();
            GameObject.FindGameObjectWithTag("EndscorePanel").GetComponent<Animator>().SetBool("isOpen", true);

            // playerScores is indexed by the zero-based playerID.
            int myScore = DeathManagerOnline.instance.playerScores[playerID];
            GameObject.Find("EndscoreText").GetComponent<TextMeshProUGUI>().text = "You scored " + myScore + " points!";

            FindObjectOfType<ReturnToMenuText>().StartCountdown();

            StartCoroutine(WaitAndTryToShowAd());
        }

        // Activate all Renderers again
        if (DeathManagerOnline.instance.GetPlayerLives(playerID) >= 1) {
            for (int i = 0; i < myRenderers.Length; i++) {
                myRenderers[i].enabled = true;
            }
            transform.rotation = Quaternion.identity;
            gravityMoveSpeed = 0;
            isFree = true;
            canMove = true;
            gravitySwitched = false;
            currentSpeed = normalSpeed;
            isHittingSomeone = false;
            isDead = false;
            gameObject.layer = 10;
            myAnimator.Play("Player_Run");
        }
    }

    [PunRPC]
    public void RPCSendPositionUpdate(Vector3 pos, Quaternion rot, Vector3 scal) {
        // Applies the master's respawn pose. The scale reset to (1,1,1) removes any mirroring left
        // by gravity flips.
        transform.position = pos;
        transform.rotation = rot;
        transform.localScale = scal;
    }

    public void TeleportPlayer(Transform teleportExit) {
        // Teleports that arrive within 0.5 s of the last one are ignored.
        if (canBeTeleported == true) {
            canBeTeleported = false;
            this.transform.position = teleportExit.position;
            StartCoroutine(WaitAndSetTeleportReady());
        }
    }

    IEnumerator WaitAndTryToShowAd() {
        // Waits 2 s before touching the ad singleton, and skips it when no instance exists.
        yield return new WaitForSeconds(2);
        if(ShowAdAfterGame.Instance) {
            ShowAdAfterGame.Instance.IncreaseScore(1);
            ShowAdAfterGame.Instance.TryToShowAdd();
        }
    }

    IEnumerator WaitAndSetTeleportReady() {
        yield return new WaitForSeconds(0.5f);
        canBeTeleported = true;
    }

    void DestroyPlayer() {
        // Runs on every client through Invoke, so each shows the death particles. Only the master
        // acts further: bots are destroyed network-wide, and human players get the buffered
        // temporary death that leads to respawn.
        GameObject newDeathParticles = Instantiate(playerDeathParticles, transform.position, Quaternion.identity);
        if (GetComponent<BotMovement_Online>() && PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(this.gameObject);
        } else if (GetComponent<BotMovement_Online>() == null && PhotonNetwork.isMasterClient) {
            photonView.RPC("RPCKillPlayerTemporarily", PhotonTargets.AllBufferedViaServer);
        }
    }

}
