using UnityEngine;

public class LimitVelocity : MonoBehaviour
{
    Rigidbody2D myRigidbody;
    public float maxVelocityMagnitude = 5f;
    // Use this for initialization
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Slows the body to maxVelocityMagnitude and keeps its direction.
        if (myRigidbody.velocity.magnitude > maxVelocityMagnitude)
        {
            myRigidbody.velocity =
                myRigidbody.velocity.normalized * maxVelocityMagnitude;
        }
    }
}
