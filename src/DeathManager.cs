/*
 * Runs a local round. Awake claims the static instance, collects spawn points, and then either
 * starts the initial spawn or freezes time. Human lives sit in livesLeft and bot lives in
 * botLives, both indexed by ID. After a death, SpawnNewCharacterForPlayer lowers lives, asks the
 * two end checks, and then either queues a delayed respawn through WaitAndSpawnCharacter or calls
 * EndGame. Update counts timeLeft down and ends the round at zero. gameHasEnded, set once by
 * EndGame, stops the timer and any spawn coroutines still waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DeathManager : MonoBehaviour {
    //singleton
    public static DeathManager instance;

    /// <summary>
    /// Seconds left in the round; Start replaces the inspector value with
    /// PlayerCountManager.instance.timeForGame.
    /// </summary>
    public float timeLeft = 60f;

    public GameObject playerPrefab;
    public GameObject botPrefab;

    /// <summary>
    /// One entry per human player, filled with maxLives by WaitAndSpawnInitialPlayers after its 0.3
    /// s wait.
    /// </summary>
    public int[] livesLeft;
    /// <summary>
    /// Indexed by botIndex and filled only in WaitAndSpawnInitialPlayers. It gets one slot per
    /// needed bot, or two slots in the solo case without bots. WaitAndSpawnCharacter skips bots
    /// whose entry is 0 or less.
    /// </summary>
    public int[] botLives;
    public int maxLives = 2;

    /// <summary>
    /// Copied from PlayerCountManager during the initial spawn; SpawnNewCharacterForPlayer lowers
    /// lives only when this equals 1.
    /// </summary>
    private int playerCount;
    public GameObject[] spawnPositions;

    public bool gameHasEnded;
    /// <summary>
    /// When false, Awake freezes time and nothing spawns until SpawnInitialPlayers is called from
    /// outside.
    /// </summary>
    public bool spawnInitialPlayers = true;
    public GameObject gameOverPlaylist;
    public GameObject restartButton;

    private TextMeshPro timeLeftText;

    private void Awake()
    {
        // Only the first instance does setup, so a duplicate neither spawns characters nor reads
        // spawn points.
        if(instance == null)
        {
            instance = this;

            //get all spawnpositions
            spawnPositions = GameObject.FindGameObjectsWithTag("SpawnPosition");

            //do things on start
            if (spawnInitialPlayers)
            {
                SpawnInitialPlayers();
            }
            else
            {
                // The world stays frozen until SpawnInitialPlayers runs; its coroutine sets
                // timeScale back to 1.
                Time.timeScale = 0;
            }
        }
    }

    private void Start()
    {
        // Start runs after every Awake in the scene, so PlayerCountManager.instance is read only
        // once all singletons have had their Awake.
        timeLeft = PlayerCountManager.instance.timeForGame;
        timeLeftText = GameObject.Find("TimeLeftText").GetComponent<TextMeshPro>();
    }

    private void Update()
    {
        if (!gameHasEnded)
        {
            // Uses scaled time, so the countdown stands still while timeScale is 0.
            timeLeft -= Time.deltaTime;

            // The label is written only in the last ten seconds. The ceiling means 9.2 s shows
            // "10" and 0.4 s shows "1".
            if(timeLeft <= 10f && timeLeftText)
            {
                timeLeftText.text = Mathf.CeilToInt(timeLeft).ToString("F0");
            }

            if(timeLeft <= 0)
            {
                // Clamped at zero; EndGame sets gameHasEnded, so Update stops counting after this
                // frame.
                timeLeft = 0;
                EndGame();
            }
        }
    }

    //add a life to the dedicated score
    public void AddPlayerLife(int playerID, int amount)
    {
        // Negative IDs, used for bots, are ignored; the change is shown only on matching score
        // texts.
        if(playerID >= 0)
        {
            livesLeft[playerID] += amount;
            UpdateScoreTextOfPlayer(playerID);
        }
    }

    //update the dedicated score text
    public void UpdateScoreTextOfPlayer(int playerID)
    {
        // Scans the whole scene on each call, and every text whose playerID matches is refreshed,
        // whether that is none or several.
        PlayerScoreText[] allScoreTexts = FindObjectsOfType<PlayerScoreText>();
        for(int i = 0; i < allScoreTexts.Length; i++)
        {
            if(allScoreTexts[i].playerID == playerID)
            {
                allScoreTexts[i].UpdateScore();
            }
        }
    }

    public void SpawnInitialPlayers()
    {
        StartCoroutine(WaitAndSpawnInitialPlayers());
    }

    private IEnumerator WaitAndSpawnInitialPlayers()
    {
        // WaitForSeconds runs on scaled time, so with timeScale 0 from Awake the 0.3 s wait would
        // never end.
        Time.timeScale = 1;

        yield return new WaitForSeconds(0.3f);

        //get number of available players
        playerCount = PlayerCountManager.instance.playerCount;

        //initialize lives left array for all players
        livesLeft = new int[playerCount];
        for(int i = 0; i < livesLeft.Length; i++)
        {
            livesLeft[i] = maxLives;
        }

        Debug.Log("spawn initial players");

        // Characters are created while the world is frozen.
        Time.timeScale = 0;

        //start players
        for(int i = 0; i < playerCount; i++)
        {
            // Humans get botIndex -1, and each spawn starts one frame after the previous one.
            StartCoroutine(WaitAndSpawnCharacter(i, -1, 0f, false));
            yield return new WaitForEndOfFrame();
        }

        //start Bots
        int botAndPlayerCount = PlayerCountManager.instance.minPlayersBotFillCount;

        if (PlayerCountManager.instance.botEnabled)
        {
            // For example, with a fill count of 4 and 1 human, 3 bots are spawned, each with 2
            // lives. If humans already meet the fill count, no bots are made and botLives stays
            // unassigned.
            int botsRequiredCount = botAndPlayerCount - playerCount;
            if (botsRequiredCount > 0)
            {
                botLives = new int[botsRequiredCount];
                for (int i = 0; i < botsRequiredCount; i++)
                {
                    StartCoroutine(WaitAndSpawnCharacter(-1, i, 0f, true));
                    // Assigned after StartCoroutine. This is still in time, because
                    // WaitAndSpawnCharacter yields before it reads botLives.
                    botLives[i] = 2;
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            // With bots disabled, a solo player still gets a single bot opponent, while a game
            // with more than one human gets none.
            if(PlayerCountManager.instance.playerCount == 1)
            {
                //slot 1 answers the extra spawn below; it has no lives, so one bot plays
                botLives = new int[2];
                for (int i = 0; i < 1; i++)
                {
                    StartCoroutine(WaitAndSpawnCharacter(-1, i, 0f, true));
                    botLives[i] = 2;
                    yield return new WaitForEndOfFrame();
                }
                StartCoroutine(WaitAndSpawnCharacter(-1, 1, 0f, true));
            }
        }

        // Time runs for exactly one frame, then timeScale stays at 0, so the round timer does not
        // advance until timeScale is raised again.
        Time.timeScale = 1;
        yield return new WaitForEndOfFrame();
        Time.timeScale = 0;
    }

    /// <summary>
    /// Entry point after a death. A playerIndex of 0 or more is a human, and -1 is a bot named by
    /// botIndex. Lives are counted down only in single player: the human always loses one, and a
    /// bot loses one unless another bot killed it.
    /// </summary>
    public void SpawnNewCharacterForPlayer(int playerIndex, int botIndex, float waitingTime, bool killedByBot)
    {
        //decrease lives
        if (playerIndex >= 0 && playerCount == 1)
        {
            // The decrement comes before the end checks. A solo player going from 1 to 0 leaves no
            // living entries, so CheckOnlyOnePlayerLeft returns true and the round ends.
            livesLeft[playerIndex]--;
        }
        else if (playerIndex == -1 && !killedByBot && playerCount == 1)
        {
            botLives[botIndex]--;
        }



        //check if there is only one player left, than end game
        if(!CheckOnlyOnePlayerLeft() && !CheckOnlyOnePlayerModeAndBotsDead())
        {
            //there are more than one players left - WaitAndSpawn again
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
        else
        {
            // Reached when fewer than two humans have lives, except a lone single-player survivor,
            // or when a solo player has no bot with lives left.
            Debug.Log("End Game");
            //end game if there is only one player left
            EndGame();
        }
    }

    public void EndGame()
    {
        // Guards against repeat calls from the timer and from deaths in the same round.
        if(!gameHasEnded)
        {
            gameHasEnded = true;

            //player - set idle animation and stop them moving
            PlayerMovement[] allPlayers = FindObjectsOfType<PlayerMovement>();
            for (int i = 0; i < allPlayers.Length; i++)
            {
                // Every PlayerMovement is marked dead and forced into Player_Idle, while bots only
                // have their BotMovement component disabled.
                allPlayers[i].isDead = true;
                allPlayers[i].canMove = true;

                //set animation
                allPlayers[i].GetComponent<Animator>().Play("Player_Idle");
            }

            //bot - disable their move scripts
            BotMovement[] allBots = FindObjectsOfType<BotMovement>();
            for (int i = 0; i < allBots.Length; i++)
            {
                allBots[i].enabled = false;
            }

            //activate music playlist
            if (gameOverPlaylist)
            {
                gameOverPlaylist.SetActive(true);
            }

            //activate statisticspanel
            StartCoroutine(WaitAndShowStatisticsPanel());

            //show ad
            StartCoroutine(WaitAndShowAd());

            //send analytics data
            AnalyticsGameDuration agd = FindObjectOfType<AnalyticsGameDuration>();
            if (agd)
            {
                agd.EndTime();
            }
        }
    }

    private IEnumerator WaitAndShowAd()
    {
        yield return new WaitForSeconds(1);
        // The ad score is raised before the show attempt, on the first ShowAdAfterGame found.
        FindObjectOfType<ShowAdAfterGame>().IncreaseScore(1);
        FindObjectOfType<ShowAdAfterGame>().TryToShowAdd();
    }

    private IEnumerator WaitAndShowStatisticsPanel()
    {
        yield return new WaitForSeconds(1.5f);

        // The panel is looked up by name, and nothing happens if it is absent.
        if (GameObject.Find("StatisticsPanel"))
        {
            GameObject.Find("StatisticsPanel").GetComponent<AnimationManager>().OpenPanel();
            GameObject.Find("StatisticsPanel").GetComponent<StatisticsPanel>().FillKilledPlayerPanels();
        }
    }

    private IEnumerator WaitAndActivateRestartButton()
    {
        yield return new WaitForSeconds(1.5f);

        restartButton.SetActive(true);
    }


    //some checks
    bool CheckOnlyOnePlayerModeAndBotsDead()
    {
        // With more than one human the bot check never ends the round. Otherwise it returns true
        // when every botLives entry is 0 or less, and an empty array counts as all dead.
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
        // Example: with 3 humans, [0,2,1] gives 2 living and play goes on, while [0,0,1] gives 1
        // living and returns true. With a solo player, [1] returns false and [0] returns true.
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
        // waitingTime is the respawn delay; 0 still yields once before spawning.
        yield return new WaitForSeconds(waitingTime);

        if (!gameHasEnded)
        {
            // Spawn points are re-read on each spawn, so points added or removed since Awake are
            // used.
            spawnPositions = GameObject.FindGameObjectsWithTag("SpawnPosition");

            Transform finalSpawnTransform;

            //get furthes spawnpoints
            List<Transform> farSpawnPoints = GetFurthestSpawnpoints(1, 15f);

            // Random.Range with ints excludes the upper bound, so any returned point may be
            // picked.
            finalSpawnTransform = farSpawnPoints[Random.Range(0, farSpawnPoints.Count)];

            //player or bot to spawn?
            if (!newCharacterIsBot)
            {
                GameObject player = Instantiate(playerPrefab, finalSpawnTransform.position, Quaternion.identity);
                // The ID ties this character to its livesLeft entry and its score text.
                player.GetComponent<PlayerMovement>().playerID = playerIndex;
            }
            else if (PlayerCountManager.instance.botEnabled || PlayerCountManager.instance.playerCount == 1)
            {
                // A bot whose lives reached 0 is simply not recreated, which is how bots drop out.
                if (botLives[botIndex] > 0)
                {
                    GameObject bot = Instantiate(botPrefab, finalSpawnTransform.position, Quaternion.identity);
                    bot.GetComponent<BotMovement>().botID = botIndex;
                }
            }
        }
    }

    //tryhing to get furthest spawnpoints
    List<Transform> GetFurthestSpawnpoints(int tryCount, float minDistanceFromPlayers)
    {
        // Returns every spawn point at least minDistanceFromPlayers from all Player-tagged
        // objects. If none qualifies, it retries with 2 units less, trying 15, 13, 11, 9, 7, 5 and
        // 3. After the seventh try it falls back to the first spawn point alone.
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
                // The comparison is strict, so a point exactly at the bound stays valid, and with
                // no players present every point is kept.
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
        if(spawnTransforms.Count > 0)
        {
            return spawnTransforms;
        }
        else
        {
            if(tryCount < 7)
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
