/*
 * Creates the local player's networked character after joining a Photon room. Start keeps one
 * instance, destroying later copies, and marks IDs 0–9 free except those held by
 * PlayerMovementOnline objects already present. After joining, a one-second wait passes; then, for
 * each prefab, the code picks a spawn point away from Player-tagged objects and claims a free ID
 * through GetAvailableID. It instantiates the prefab over the network, sets the ID and asks
 * DeathManagerOnline to reset that ID's lives and score on every client.
 * WaitAndTakeOwnershipOfPlayer follows the same steps with a room object whose ownership moves to
 * another player and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class OnJoinedInstantiateCatchYouPlayer : Photon.MonoBehaviour {
    //singleton
    public static OnJoinedInstantiateCatchYouPlayer Instance;

    /// <summary>
    /// Refilled just before each spawn-point search, because GetFurthestSpawnpoints reads this
    /// field.
    /// </summary>
    private GameObject[] spawnPositions;

    public GameObject[] prefabsToInstantiate;
    /// <summary>
    /// True means the ID is free; the ten entries line up with DeathManagerOnline's ten slots.
    /// </summary>
    public bool[] availablePlayerIDs;

    // Use this for initialization
    void Start ()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // The copy is destroyed and returns before touching the ID table.
            Destroy(gameObject);
            return;
        }

        availablePlayerIDs = new bool[10];

        for (int i = 0; i < availablePlayerIDs.Length; i++)
        {
            availablePlayerIDs[i] = true;
        }
        
        //get used players
        PlayerMovementOnline[] usedPlayers = FindObjectsOfType<PlayerMovementOnline>();
        for (int i = 0; i < usedPlayers.Length; i++)
        {
            int id = usedPlayers[i].playerID;

            // Bots hold negative IDs and are skipped, so they never block a human slot.
            if (id >= 0)
            {
                availablePlayerIDs[id] = false;
            }
        }
    }

    private int GetAvailableID()
    {
        //get used players
        PlayerMovementOnline[] usedPlayers = FindObjectsOfType<PlayerMovementOnline>();
        // Rescans before choosing, since other clients' characters may have appeared since Start.
        // IDs are only claimed here, never released.
        for (int i = 0; i < usedPlayers.Length; i++)
        {
            int id = usedPlayers[i].playerID;

            if (id >= 0)
            {
                availablePlayerIDs[id] = false;
            }
        }
        // Example: if players hold 0 and 2, this returns 1 and marks it taken, and the next call
        // returns 3. When all ten are taken it returns -1, which RefreshPlayerLives' range checks
        // then ignore.
        for (int i = 0; i < availablePlayerIDs.Length; i++)
        {
            if (availablePlayerIDs[i])
            {
                //give this ID to player
                availablePlayerIDs[i] = false;
                return i;
            }
        }

        //all IDs are in use
        return -1;
    }

    public void OnJoinedRoom()
    {
        StartCoroutine(WaitAndInstantiateFirstPlayer());
    }

    private IEnumerator WaitAndInstantiateFirstPlayer()
    {
        // The one-second wait runs on scaled time, so it does not finish while timeScale is 0.
        yield return new WaitForSeconds(1);

        if (prefabsToInstantiate != null)
        {
            foreach (GameObject o in prefabsToInstantiate)
            {
                Debug.Log("Instantiating: " + o.name);

                //get spawnpoints
                spawnPositions = GameObject.FindGameObjectsWithTag("SpawnPosition");

                Transform spawnTransform;
                //get furthes spawnpoints
                List<Transform> farSpawnPoints = GetFurthestSpawnpoints(1, 15f);
                spawnTransform = farSpawnPoints[Random.Range(0, farSpawnPoints.Count)];

                //update player lives for new player
                int playerID = GetAvailableID();

                //instantiate new player
                GameObject newPlayer = PhotonNetwork.Instantiate(o.name, spawnTransform.position, Quaternion.identity, 0);
                // The ID is set right after creation, tying the character to its lives and score
                // slot.
                newPlayer.GetComponent<PlayerMovementOnline>().SetPlayerID(playerID);

                // Sent AllBuffered, so later joiners also reset this ID to maxLives with a score
                // of 0.
                DeathManagerOnline.instance.RefreshPlayerLives(playerID);
            }
        }
    }



    public void OnPhotonPlayerConnected(PhotonPlayer other)
    {
    }

    private IEnumerator WaitAndTakeOwnershipOfPlayer(PhotonPlayer other)
    {
        if (prefabsToInstantiate != null)
        {
            foreach (GameObject o in prefabsToInstantiate)
            {
                Debug.Log("Instantiating: " + o.name);

                //get spawnpoints
                spawnPositions = GameObject.FindGameObjectsWithTag("SpawnPosition");

                Transform spawnTransform;
                //get furthes spawnpoints
                List<Transform> farSpawnPoints = GetFurthestSpawnpoints(1, 15f);
                spawnTransform = farSpawnPoints[Random.Range(0, farSpawnPoints.Count)];

                //update player lives for new player
                int playerID = GetAvailableID();

                // Created as a room object and handed to the other player. After two seconds
                // ownership goes to actor number 0, the room.
                GameObject newPlayer = PhotonNetwork.InstantiateSceneObject(o.name, spawnTransform.position, Quaternion.identity, 0, null);
                newPlayer.GetComponent<PlayerMovementOnline>().SetPlayerID(playerID);

                DeathManagerOnline.instance.RefreshPlayerLives(playerID);

                //give ownership to this player
                newPlayer.GetComponent<PhotonView>().TransferOwnership(other);

                //wait
                yield return new WaitForSeconds(2);

                //take over
                newPlayer.GetComponent<PhotonView>().TransferOwnership(0);
            }
        }
    }



    //tryhing to get furthest spawnpoints
    List<Transform> GetFurthestSpawnpoints(int tryCount, float minDistanceFromPlayers)
    {
        // Same relaxing distance search as the death managers: 15 units at first, 2 less per retry
        // down to 3, then the first spawn point.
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
