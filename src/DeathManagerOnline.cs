/*
 * Keeps round state for a Photon room. Awake sizes livesLeft and playerScores to ten slots indexed
 * by player ID and starts a periodic score refresh. The master client is the authority: it tops up
 * bots every two seconds, spawns initial bots when it joins, and sends lives and scores to
 * newcomers as buffered RPCs. Life decrements and refreshes go out as AllBuffered RPCs, so every
 * client, including later joiners, applies them. Bots use negative IDs from decreasingBotID, which
 * keeps them apart from human slots and out of life bookkeeping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class DeathManagerOnline : Photon.MonoBehaviour {
    //singleton
    public static DeathManagerOnline instance;

    public GameObject playerPrefab;
    public GameObject botPrefab;

    public int[] livesLeft;
    public int[] botLives;
    /// <summary>
    /// Coin score per player ID; RPCSetPlayerScores replaces the whole array with the master's
    /// copy.
    /// </summary>
    public int[] playerScores;
    /// <summary>
    /// The value RPCRefreshPlayerLives writes into a slot; Awake leaves every slot at 0 until then.
    /// </summary>
    public int maxLives = 3;

    private int playerCount;
    /// <summary>
    /// Number of Player-tagged objects when this client joined; it sizes the initial bot fill.
    /// </summary>
    private int currentPlayerCount;
    public GameObject[] spawnPositions;

    public bool gameHasEnded;
    public bool spawnInitialBots = true;
    public GameObject gameOverPlaylist;
    public GameObject restartButton;

    /// <summary>
    /// Each bot spawn takes the current value and then lowers it, so bots get -1, -2, -3 and so on.
    /// The playerIndex &gt;= 0 tests then skip them in life handling.
    /// </summary>
    private int decreasingBotID = -1;
    /// <summary>
    /// Seconds until the next CheckBotsNeeded, reset to 2 after each check.
    /// </summary>
    private float botRespawnCheckCounter = 2f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            //get spawnpoints
            spawnPositions = GameObject.FindGameObjectsWithTag("SpawnPosition");

            // Ten slots, matching the ten IDs OnJoinedInstantiateCatchYouPlayer hands out.
            livesLeft = new int[10];
            playerScores = new int[10];

            //activate score update
            StartCoroutine(KeepUpdatingScores());
        }
    }

    private void Update()
    {
        //check the correct amount of bots
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master counts down, so other clients never change the number of bots.
            botRespawnCheckCounter = botRespawnCheckCounter - Time.deltaTime;

            if (botRespawnCheckCounter <= 0)
            {
                botRespawnCheckCounter = 2f;
                CheckBotsNeeded();
            }
        }
    }

    //checking for required amount of bots
    private void CheckBotsNeeded()
    {
        // Bots carry PlayerMovementOnline too, so this count includes them and the difference
        // below is the human count.
        int playerCount = FindObjectsOfType<PlayerMovementOnline>().Length;
        int botCount = FindObjectsOfType<BotMovement_Online>().Length;

        // Example: 2 humans and 1 bot gives 3 - 1 = 2, at most 4 with fewer than 4 bots, so a bot
        // is added. 3 humans and 4 bots fails this test but passes the next one 10% of the time,
        // up to 6 bots.
        if((playerCount - botCount <= 4) && botCount < 4)
        {
            // A negative playerIndex skips every life step, and a bot appears after 1 s with
            // botIndex fixed at 1.
            SpawnNewCharacterForPlayer(decreasingBotID, 1, 1f, true);
            decreasingBotID--;
        }
        else if(Random.Range(0,100) < 10 && botCount < 6 && (playerCount - botCount <= 3))
        {
            SpawnNewCharacterForPlayer(decreasingBotID, 1, 1f, true);
            decreasingBotID--;
        }
    }

    //update scores
    IEnumerator KeepUpdatingScores()
    {
        while (!gameHasEnded)
        {
            // The int overload excludes the upper bound, so the refresh runs every 3 or 4 seconds
            // until the round is marked ended.
            yield return new WaitForSeconds(Random.Range(3, 5));

            UpdatePlayerScores();
        }
    }


    public void OnJoinedRoom()
    {
        //get number of available players (automatic)
        currentPlayerCount = GameObject.FindGameObjectsWithTag("Player").Length;

        //here apply code on masterclient
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master fills, and only when fewer Player-tagged objects exist than the fill
            // count.
            if (spawnInitialBots && currentPlayerCount < PlayerCountManagerOnline.instance.minPlayersBotFillCount)
            {
                SpawnInitialBots();
            }
        }
    }

    //player joined - send them the right lives
    public void OnPhotonPlayerConnected(PhotonPlayer other)
    {
        if(PhotonNetwork.isMasterClient)
        {
            // Buffered in the room, so players who join later also receive these arrays as they
            // were at send time.
            photonView.RPC("RPCSetPlayerLives", PhotonTargets.OthersBuffered, livesLeft);
            photonView.RPC("RPCSetPlayerScores", PhotonTargets.OthersBuffered, playerScores);
        }
    }

    //add some coins to a players score
    [PunRPC]
    public void RPCIncreasePlayerScore(int playerID, int value)
    {
        // Out-of-range IDs, including negative bot IDs, are dropped without touching the display.
        if (!IsIndexInRange(playerScores, playerID))
        {
            return;
        }

        playerScores[playerID] += value;

        UpdatePlayerScores();
    }

    public void UpdatePlayerScores()
    {
        PlayerScoreTextOnline[] allUsedScoreTexts = FindObjectsOfType<PlayerScoreTextOnline>();
        PlayerMovementOnline[] allCurrentPlayers = FindObjectsOfType<PlayerMovementOnline>();

        // Loops over score texts, capped at the scores length. A text shows its ID's score only if
        // a PlayerMovementOnline with that ID exists; otherwise it is cleared.
        for (int i = 0; i < playerScores.Length && i < allUsedScoreTexts.Length; i++)
        {
            int playerIDToCheck = allUsedScoreTexts[i].playerID;

            bool playerFound = false;

            for (int k = 0; k < allCurrentPlayers.Length; k++)
            {
                if (allCurrentPlayers[k].playerID == playerIDToCheck)
                {
                    playerFound = true;
                }
            }

            if (playerFound && IsIndexInRange(playerScores, playerIDToCheck))
            {
                allUsedScoreTexts[i].myScore = playerScores[playerIDToCheck];
                allUsedScoreTexts[i].UpdateScore();
            }
            else
            {
                allUsedScoreTexts[i].EmptyScore();
            }
        }
    }

    /// <summary>
    /// Refreshes on a leave, so the leaver's score text is emptied once their character is gone.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        ///update scores
        UpdatePlayerScores();
    }
    void OnDisconnectedFromPhoton(PhotonPlayer otherPlayer)
    {
        ///update scores
        UpdatePlayerScores();
    }

    //receive scores from master
    [PunRPC]
    public void RPCSetPlayerScores(int[] currentScores)
    {
        if (currentScores == null)
        {
            return;
        }

        // The master's array replaces the local one as a whole, so its length can differ from ten.
        playerScores = currentScores;
        Debug.Log("scores: " + playerScores.ToString());

        UpdatePlayerScores();
    }

    //receive lives from master
    [PunRPC]
    public void RPCSetPlayerLives(int[] currentLives)
    {
        if (currentLives == null)
        {
            return;
        }

        livesLeft = currentLives;
        Debug.Log("lives: " + livesLeft.ToString());

        UpdatePlayerScores();
    }

    //decrease a players life - masterclient calls RPC
    public void DecreasePlayerLife(int playerID)
    {
        // Only the master sends. AllBuffered includes the sender and the room buffer, so late
        // joiners replay each decrement.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RPCDecreasePlayerLife", PhotonTargets.AllBuffered, playerID);
        }
    }

    //send to all players which player to decrease lives
    [PunRPC]
    public void RPCDecreasePlayerLife(int playerID)
    {
        // Bad IDs change nothing, but the display still refreshes.
        if (IsIndexInRange(livesLeft, playerID))
        {
            livesLeft[playerID]--;
        }

        UpdatePlayerScores();
    }

    //refresh a players lives
    public void RefreshPlayerLives(int playerID)
    {
        // Any client can send this; it is not limited to the master.
        photonView.RPC("RPCRefreshPlayerLives", PhotonTargets.AllBuffered, playerID);
    }

    [PunRPC]
    public void RPCRefreshPlayerLives(int playerID)
    {
        //refresh player lives
        if (IsIndexInRange(livesLeft, playerID))
        {
            // A slot taken by a new player starts with maxLives and a score of 0.
            livesLeft[playerID] = maxLives;
        }
        if (IsIndexInRange(playerScores, playerID))
        {
            playerScores[playerID] = 0;
        }

        //update text of that player
        UpdatePlayerScores();
    }

    private static bool IsIndexInRange(int[] values, int index)
    {
        return values != null && index >= 0 && index < values.Length;
    }

    //add a life to the dedicated score
    public void AddPlayerLife(int playerID, int amount)
    {
        if (playerID >= 0)
        {
           // Changes only this client's copy; no RPC is sent.
           livesLeft[playerID] += amount;

            UpdateScoreTextOfPlayer(playerID);
        }
    }

    //update the dedicated score text
    public void UpdateScoreTextOfPlayer(int playerID)
    {
        // Targets PlayerScoreText, the offline text type, not PlayerScoreTextOnline.
        PlayerScoreText[] allScoreTexts = FindObjectsOfType<PlayerScoreText>();

        for (int i = 0; i < allScoreTexts.Length; i++)
        {
            if (allScoreTexts[i].playerID == playerID)
            {
                allScoreTexts[i].UpdateScore();
            }
        }
    }

    public void SpawnInitialBots()
    {
        StartCoroutine(WaitAndSpawnInitialBots());
    }

    private IEnumerator WaitAndSpawnInitialBots()
    {
        //only automatically done on master
        if (PhotonNetwork.isMasterClient)
        {
            // Needed so the scaled 0.3 s wait below can finish.
            Time.timeScale = 1;

            yield return new WaitForSeconds(0.3f);

            //start Bots
            int botAndPlayerCount = PlayerCountManagerOnline.instance.minPlayersBotFillCount;

            if (PlayerCountManagerOnline.instance.botEnabled)
            {
                // Random.Range(-2, 1) yields -2, -1 or 0. For example, a fill count of 6 with 2
                // players gives 2 to 4 bots.
                int botsRequiredCount = botAndPlayerCount - currentPlayerCount + Random.Range(-2, 1);
                if (botsRequiredCount > 0)
                {
                    botLives = new int[botsRequiredCount];
                    for (int i = 0; i < botsRequiredCount; i++)
                    {
                        // i becomes the botIndex, and the negative decreasingBotID becomes the
                        // bot's player ID.
                        StartCoroutine(WaitAndSpawnCharacter(decreasingBotID, i, 0f, true));
                        botLives[i] = 2;
                        decreasingBotID--;
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            Time.timeScale = 1;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Called after a death and by CheckBotsNeeded. Humans lose a life through the master's RPC,
    /// and bots are always respawned.
    /// </summary>
    public void SpawnNewCharacterForPlayer(int playerIndex, int botIndex, float waitingTime, bool killedByBot)
    {
        //decrease lives for player
        if (playerIndex >= 0)
        {
            // On non-master clients DecreasePlayerLife sends nothing, so the check below reads
            // whatever livesLeft holds locally.
            DecreasePlayerLife(playerIndex);
        }

        //check if player has lives left
        if (playerIndex >= 0)
        {
            //player
            if (livesLeft[playerIndex] > 0)
            {
                //respawn player
                StartCoroutine(WaitAndSpawnCharacter(playerIndex, botIndex, waitingTime, false));
            }
            else
            {
                //player locked out - do nothing
            }
        }
        else
        {
            //bot
            StartCoroutine(WaitAndSpawnCharacter(playerIndex, botIndex, waitingTime, true));
        }
    }


    /// <summary>
    /// Negative IDs, meaning bots, report 0 lives.
    /// </summary>
    public int GetPlayerLives(int playerID)
    {
        if(playerID >= 0)
        {
            return livesLeft[playerID];
        }

        return 0;
    }

    /// <summary>
    /// Stops bots by disabling BotMovement_Online and idles every PlayerMovement. The restart
    /// button shows after 1.5 s if assigned, and the ad attempt comes after 1 s.
    /// </summary>
    public void EndGame()
    {
        //player - set idle animation and stop them moving
        PlayerMovement[] allPlayers = FindObjectsOfType<PlayerMovement>();
        for (int i = 0; i < allPlayers.Length; i++)
        {
            allPlayers[i].isDead = true;
            allPlayers[i].canMove = true;

            //set animation
            allPlayers[i].GetComponent<Animator>().Play("Player_Idle");
        }

        //bot - disable their move scripts
        BotMovement_Online[] allBots = FindObjectsOfType<BotMovement_Online>();
        for (int i = 0; i < allBots.Length; i++)
        {
            allBots[i].enabled = false;
        }

        //activate music playlist
        if (gameOverPlaylist)
        {
            gameOverPlaylist.SetActive(true);
        }

        //activate restart button
        if (restartButton)
        {
            StartCoroutine(WaitAndActivateRestartButton());
        }

        StartCoroutine(WaitAndShowAd());

        //send analytics data
        AnalyticsGameDuration agd = FindObjectOfType<AnalyticsGameDuration>();

        if (agd)
        {
            agd.EndTime();
        }
    }

    private IEnumerator WaitAndShowAd()
    {
        // Waits on scaled time before raising the ad score and trying to show an ad.
        yield return new WaitForSeconds(1);

        FindObjectOfType<ShowAdAfterGame>().IncreaseScore(1);
        FindObjectOfType<ShowAdAfterGame>().TryToShowAdd();
    }

    private IEnumerator WaitAndActivateRestartButton()
    {
        yield return new WaitForSeconds(1.5f);

        restartButton.SetActive(true);
    }

    //some checks
    bool CheckOnlyOnePlayerModeAndBotsDead()
    {
        if (PlayerCountManager.instance.playerCount > 1)
        {
            return false;
        }

        bool dead = true;
        for (int i = 0; i < botLives.Length; i++)
        {
            if (botLives[i] > 0)
            {
                dead = false;
            }
        }

        return dead;
    }

    bool CheckOnlyOnePlayerLeft()
    {
        // Counts every livesLeft slot above 0, including slots nobody holds, which stay 0 unless
        // refreshed.
        int livingCounter = 0;

        //count lives
        for (int i = 0; i < livesLeft.Length; i++)
        {
            if (livesLeft[i] > 0)
            {
                livingCounter++;
            }
        }

        //if only 1 player is left (or playercount was one (singleplayer)) return true (t´game should end)
        if (livingCounter >= 2 || (livingCounter == 1 && playerCount == 1))
        {
            //2players left or player left and it was singleplayer - return false
            return false;
        }
        else
        {
            //only one player left - return true
            return true;
        }
    }

    //spawn player with a waiting time
    private IEnumerator WaitAndSpawnCharacter(int playerIndex, int botIndex, float waitingTime, bool newCharacterIsBot)
    {
        // Respawn delay on scaled time.
        yield return new WaitForSeconds(waitingTime);

        if (!gameHasEnded)
        {
            // Re-read so GetFurthestSpawnpoints, which uses this field, sees the current spawn
            // points.
            spawnPositions = GameObject.FindGameObjectsWithTag("SpawnPosition");

            Transform finalSpawnTransform;

            //get furthes spawnpoints
            List<Transform> farSpawnPoints = GetFurthestSpawnpoints(1, 15f);

            finalSpawnTransform = farSpawnPoints[Random.Range(0, farSpawnPoints.Count)];

            //player or bot to spawn?
            if (!newCharacterIsBot)
            {
                // PhotonNetwork.Instantiate loads the prefab by name and the calling client owns
                // the result. Bots are instead scene objects owned by the room, which PUN allows
                // only on the master.
                GameObject player = PhotonNetwork.Instantiate(playerPrefab.name, finalSpawnTransform.position, Quaternion.identity, 0);
                player.GetComponent<PlayerMovementOnline>().SetPlayerID(playerIndex);
            }
            else if (PlayerCountManagerOnline.instance.botEnabled)
            {
                GameObject bot = PhotonNetwork.InstantiateSceneObject(botPrefab.name, finalSpawnTransform.position, Quaternion.identity, 0, null);
                // botID takes botIndex, while the player ID takes the negative value passed as
                // playerIndex.
                bot.GetComponent<BotMovement_Online>().botID = botIndex;
                bot.GetComponent<PlayerMovementOnline>().SetPlayerID(playerIndex);
            }
        }
    }

    //tryhing to get furthest spawnpoints
    public List<Transform> GetFurthestSpawnpoints(int tryCount, float minDistanceFromPlayers)
    {
        // Same relaxing search as the offline manager, using 15, 13 and so on down to 3 units,
        // then the first point. It reads the spawnPositions field, so callers fill it first.
        List<Transform> spawnTransforms = new List<Transform>();

        //get all players
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        bool spawnPointValid = true;
        //check all spawnpoints
        for (int i = 0; i < spawnPositions.Length; i++)
        {
            spawnPointValid = true;
            //check distance to all players
            for (int k = 0; k < players.Length; k++)
            {
                if (Vector3.Distance(spawnPositions[i].transform.position, players[k].transform.position) < minDistanceFromPlayers)
                {
                    //spawnpoint cant be used
                    spawnPointValid = false;
                }
            }

            //add if valid
            if (spawnPointValid)
            {
                spawnTransforms.Add(spawnPositions[i].transform);
            }
        }

        //select one
        if (spawnTransforms.Count > 0)
        {
            return spawnTransforms;
        }
        else
        {
            if (tryCount < 7)
            {
                minDistanceFromPlayers = minDistanceFromPlayers - 2f;
                return GetFurthestSpawnpoints(tryCount + 1, minDistanceFromPlayers);
            }
            else
            {
                //all spawnpoints are invalid - return the first spawnpoint
                spawnTransforms.Add(spawnPositions[0].transform);
                return spawnTransforms;
            }
        }
    }
}
