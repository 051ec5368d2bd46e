/*
 * Translates the object each frame along direction in its own local space, at speed plus a
 * temporary boost that decays linearly to zero.
 */
using UnityEngine;

public class MoveInDirection : MonoBehaviour
{
    public Vector3 direction;
    public float speed;
    public float temporarySpeedBoost = 0;
    public float speedBoostReduction = 2f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(direction * (speed + temporarySpeedBoost) * Time.deltaTime);

        if (temporarySpeedBoost > 0)
        {
            // The boost drops by speedBoostReduction per second and is clamped at 0; e.g. a boost
            // of 4 with reduction 2 is gone after 2 seconds.
            temporarySpeedBoost -= Time.deltaTime * speedBoostReduction;

            if (temporarySpeedBoost < 0)
            {
                temporarySpeedBoost = 0;
            }
        }
    }

    public void AddTemporarySpeedBoost(float value)
    {
        // Boosts stack by addition onto whatever is left.
        temporarySpeedBoost += value;
    }
}
