using UnityEngine;

public class KeepInitialRotation : MonoBehaviour
{
    Quaternion initialRotation;
    // Use this for initialization
    void Start()
    {
        initialRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Reset every frame, so the world rotation stays fixed even when a parent turns.
        transform.rotation = initialRotation;
    }
}
