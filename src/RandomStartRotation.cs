using UnityEngine;

public class RandomStartRotation : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The int overload gives whole degrees 0 to 359.
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
    }
}
