/*
 * Creates one persistent "PunSupportLogger" object with a SupportLogging component and copies
 * LogTrafficStats to it; if an object with that name already exists, nothing happens.
 */
using UnityEngine;

public class SupportLogger : MonoBehaviour
{
    public bool LogTrafficStats = true;

    public void Start()
    {
        // Found by name only, so a later SupportLogger leaves the existing logger's setting
        // unchanged.
        GameObject supportLoggerObject = GameObject.Find("PunSupportLogger");
        if (supportLoggerObject == null)
        {
            supportLoggerObject = new GameObject("PunSupportLogger");
            DontDestroyOnLoad(supportLoggerObject);
            SupportLogging supportLogging = supportLoggerObject.AddComponent<SupportLogging>();
            supportLogging.LogTrafficStats = this.LogTrafficStats;
        }
    }
}
