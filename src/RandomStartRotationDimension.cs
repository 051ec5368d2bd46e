/*
 * Sets a random z rotation between minZRotation and maxZRotation at start, replacing any existing
 * rotation.
 */
using UnityEngine;

public class RandomStartRotationDimension : MonoBehaviour
{
    public float minZRotation = -30f;
    public float maxZRotation = 30f;
    void Start()
    {
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(minZRotation, maxZRotation));
    }
}
