using UnityEngine;

public class KeepZRotation : MonoBehaviour
{
    float initialZRotation;

    // Use this for initialization
    void Start()
    {
        initialZRotation = transform.rotation.eulerAngles.z;
    }

    // Update is called once per frame
    void Update()
    {
        // Only z is reset; x and y stay free.
        Vector3 newRotation = transform.rotation.eulerAngles;
        newRotation.z = initialZRotation;
        transform.rotation = Quaternion.Euler(newRotation);
    }
}
