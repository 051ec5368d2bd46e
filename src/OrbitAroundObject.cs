using UnityEngine;

public class OrbitAroundObject : MonoBehaviour
{

    public Transform objectToOrbit;
    Quaternion initialRotation;
    public float speed = 15f;

    // Use this for initialization
    void Start()
    {
        initialRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(objectToOrbit.position, new Vector3(0, 0, 1), speed * Time.deltaTime);
        // RotateAround changes position and rotation. Restoring the rotation keeps only the
        // circular movement at speed degrees per second.
        transform.rotation = initialRotation;
    }
}
