using UnityEngine;
using TMPro;

/// <summary>
/// Shows a smoothed frame time and frame rate in a child text mesh every frame.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public static FPSCounter instance;

    TextMeshProUGUI myTextMesh;

    float deltaT = 0.0f;

    void Start()
    {
        instance = this;
        myTextMesh = GetComponentInChildren<TextMeshProUGUI>();
    }

    void Update()
    {
        // An exponential moving average that moves deltaT 10% toward the latest unscaled frame
        // time, so changing timeScale does not affect it; from 0.020 with a 0.010 frame, it
        // becomes 0.019.
        deltaT += (Time.unscaledDeltaTime - deltaT) * 0.1f;
        float msec = deltaT * 1000.0f;
        float fps = 1.0f / deltaT;
        string text = string.Format("{0:0000.0} ms ({1:0.} fps)", msec, fps);

        myTextMesh.text = text;
    }
}
