using UnityEngine;

public class RandomStartTranslation : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // A one-time offset of up to 4 units on x and y, in local space.
        transform.Translate(Random.Range(-4f, 4f), Random.Range(-4f, 4f), 0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
