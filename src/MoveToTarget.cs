using UnityEngine;

public class MoveToTarget : MonoBehaviour
{
    public Transform target;
    public float speed;

    Vector2 direction;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves speed units per second and stops at the target without overshooting. target must
        // be assigned.
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
    }
}
