/*
 * Flips a networked bot's gravity at random intervals. Only the Photon master client counts down
 * and calls SwitchGravity, so on other clients this script never triggers a flip.
 */
using UnityEngine;

public class BotMovement_Online : Photon.MonoBehaviour
{
    public int botID;

    public float switchGravityT = 2;

    private void Start()
    {
        switchGravityT = Random.Range(3f, 8f);
    }

    void Update()
    {
        if(PhotonNetwork.isMasterClient)
        {
            switchGravityT -= Time.deltaTime;
            if (switchGravityT <= 0)
            {
                if (GetComponent<PlayerMovementOnline>())
                {
                    GetComponent<PlayerMovementOnline>().SwitchGravity();
                }
                // Later flips come every 1 to 6 seconds.
                switchGravityT = Random.Range(1f, 6f);
            }
        }
    }
}
