using UnityEngine;

public class RotateAround : MonoBehaviour
{
    public Vector3 direction;
    public float speed = 5f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Not scaled by Time.deltaTime, so speed is per frame and faster at higher frame rates.
        transform.Rotate(direction * speed);
    }
}
