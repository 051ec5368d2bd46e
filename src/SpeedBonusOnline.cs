using UnityEngine;

/// <summary>
/// The networked pickup. The master client detects contact and broadcasts RPCCollectBonus, and each
/// client finds the player by ID, applies the bonus and resets its own readiness so regrowth runs
/// locally. Players who join are sent the current bonusReadyT, so their copy matches in size.
/// Unlike SpeedBonus, no settings disable pickups here.
/// </summary>
public class SpeedBonusOnline : Photon.MonoBehaviour
{

    public enum BonusType
    {
        Speed, Shield, Life
    }

    Vector3 initialSize;
    Vector3 smallSize;

    public GameObject collectBonusParticles;
    public GameObject bonusReadyParticles;
    public BonusType myBonusType = BonusType.Speed;

    public float bonusSpeedValue = 5;
    public float time = 5;
    public float bonusReadyT = 1;
    public float timeToReadyUp = 3;

    void Start()
    {
        initialSize = transform.localScale;
        smallSize = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// The Photon join callback sends this client's readiness only to the player who joined.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer other)
    {
        photonView.RPC("RPCSetSize", other, bonusReadyT);
    }

    [PunRPC]
    public void RPCSetSize(float readyT)
    {
        // The joiner adopts the value, and its Update continues regrowth from there.
        bonusReadyT = readyT;
    }

    [PunRPC]
    public void RPCCollectBonus(int playerID)
    {
        bonusReadyT = 0;
        //Get player with this id
        PlayerMovementOnline[] allPlayers = FindObjectsOfType<PlayerMovementOnline>();
        // If no player has the ID, the bonus goes to the first one found; if several share it, the
        // last one found wins.
        PlayerMovementOnline playerToTest = allPlayers[0];
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].playerID == playerID)
            {
                playerToTest = allPlayers[i];
            }
        }

        if (myBonusType == BonusType.Speed)
        {
            playerToTest.AddSpeed(bonusSpeedValue, time);
        }
        if (myBonusType == BonusType.Shield)
        {
            playerToTest.AddShieldTime(time);
        }
        if (myBonusType == BonusType.Life)
        {
            int id = playerToTest.playerID;
            DeathManagerOnline.instance.AddPlayerLife(id, 1);
        }
        // Every client spawns its own collect particles.
        Instantiate(collectBonusParticles, transform.position, Quaternion.identity);
    }

    void Update()
    {
        if (bonusReadyT < 1)
        {
            bonusReadyT += Time.deltaTime / timeToReadyUp;
            transform.localScale = Vector3.Lerp(smallSize, initialSize, bonusReadyT);
            if (bonusReadyT >= 1)
            {
                Instantiate(bonusReadyParticles, transform.position, Quaternion.identity);
            }
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {

            // Readiness is judged by the master's local value.
            if (bonusReadyT >= 1)
            {
                // Only networked players can collect; the master alone sends the RPC, to all, so
                // every client applies the same bonus once.
                if (collision.GetComponent<PlayerMovementOnline>() && PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("RPCCollectBonus", PhotonTargets.All, collision.GetComponent<PlayerMovementOnline>().playerID);
                }
            }

        }
    }


}
