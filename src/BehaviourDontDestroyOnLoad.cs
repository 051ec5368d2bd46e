using UnityEngine;

/// <summary>
/// Each load of a scene containing this object adds another persistent copy.
/// </summary>
public class BehaviourDontDestroyOnLoad : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
