using UnityEngine;

/// <summary>
/// Destroys its own GameObject timeToWait seconds after Start.
/// </summary>
public class WaitAndDestroy : MonoBehaviour
{
    public float timeToWait = 1;

    void Start()
    {
        Destroy(gameObject, timeToWait);
    }
}
