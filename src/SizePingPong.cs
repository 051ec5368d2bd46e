using UnityEngine;

/// <summary>
/// Pulses the object's uniform scale back and forth between its starting x scale and largerScale.
/// </summary>
public class SizePingPong : MonoBehaviour
{
    float initialScale;

    //used for lerp
    float t = 0;
    float pingPongT = 0;

    //use for scale
    Vector3 largeScale;
    Vector3 smallScale;

    public float startOffset;
    public bool randomizeStartOffset;
    public float largerScale = 1.2f;
    public float speed = 0.5f;

    void Start()
    {
        // Only x is read, so a non-uniform starting scale becomes uniform.
        initialScale = transform.localScale.x;
        smallScale = new Vector3(initialScale, initialScale, initialScale);
        largeScale = new Vector3(largerScale, largerScale, largerScale);
        if(randomizeStartOffset)
        {
            startOffset = Random.Range(0f, 1f);
        }    
    }
    
    void Update()
    {
        pingPongT += Time.deltaTime * speed;

        // PingPong bounces t within 0 to 1, so with speed 0.5 a full grow-and-shrink cycle takes 4
        // seconds; startOffset shifts the phase, and randomizing it stops pickups from pulsing in
        // step.
        t = Mathf.PingPong(pingPongT + startOffset, 1);

        transform.localScale = Vector3.Lerp(smallScale, largeScale, t);
    }

}
