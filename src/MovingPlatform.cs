/*
 * Moves the object back and forth from its start position along y or x, over distance units at
 * speed units per second. A phase offset, random by default, shifts where in the cycle each
 * platform starts.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    Vector3 initialPosition;

    public float startOffset;

    public bool movingVertically = true;
    public float speed = 4f;
    public float distance = 30f;
    public bool randomizeStartOffset = true;
    // Use this for initialization
    void Start()
    {
        initialPosition = transform.position;

        if(randomizeStartOffset)
            startOffset = Random.Range(0, distance * 2);
    }

    // Update is called once per frame
    void Update()
    {

        if (movingVertically)
            transform.position = new Vector3(initialPosition.x, initialPosition.y + Mathf.PingPong(Time.time * speed + startOffset, distance), initialPosition.z);
        else
            transform.position = new Vector3(initialPosition.x + Mathf.PingPong(Time.time * speed + startOffset, distance), initialPosition.y, initialPosition.z);
    }
}
