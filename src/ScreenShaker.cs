using UnityEngine;

/// <summary>
/// Jitters this transform to random local offsets within shakeAmount while shakeTime runs down,
/// then snaps it back to the world origin.
/// </summary>
public class ScreenShaker : MonoBehaviour
{
    [SerializeField]
    private float shakeTime;
    [SerializeField]
    private float shakeAmount = 0.7f;
    [SerializeField]
    private float decreaseFactor = 1.0f;

    void Start()
    {
        transform.position = new Vector3(0, 0, 0);
    }


    void Update()
    {
        if(shakeTime > 0)
        {
            transform.localPosition = Random.insideUnitSphere * shakeAmount;
            // With decreaseFactor 1, a shake lasts the given number of seconds; with 2, it lasts
            // half as long.
            shakeTime -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeTime = 0;
            transform.position = new Vector3(0, 0, 0);
        }

    }

    /// <summary>
    /// A new call replaces any shake in progress instead of adding to it.
    /// </summary>
    public void ShakeScreen(float value, float amount)
    {
        shakeTime = value;
        shakeAmount = amount;
    }

}
