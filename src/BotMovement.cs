/*
 * Makes a bot flip gravity at random intervals by counting a timer down each frame and calling
 * SwitchGravity on the movement component attached.
 */
using UnityEngine;

public class BotMovement : MonoBehaviour
{
    public int botID;

    public float switchGravityT = 2;

    private void Start()
    {
        // The first flip comes after 3 to 8 seconds, replacing the inspector value.
        switchGravityT = Random.Range(3f, 8f);
    }

    void Update()
    {
        switchGravityT -= Time.deltaTime;
        if(switchGravityT <= 0)
        {
            // If both movement components are present, both are switched.
            if(GetComponent<PlayerMovement>())
            {
                GetComponent<PlayerMovement>().SwitchGravity();
            }
            if (GetComponent<PlayerMovementOnline>())
            {
                GetComponent<PlayerMovementOnline>().SwitchGravity();
            }
            switchGravityT = Random.Range(1f, 6f);
        }
    }
}
