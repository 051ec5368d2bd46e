using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Activates every object in objectsToEnable after waitingTime seconds. With useRealtime, the wait
/// uses unscaled time, so it still finishes while Time.timeScale is 0.
/// </summary>
public class WaitAndEnableObject : MonoBehaviour
{
    public float waitingTime = 0;
    public GameObject[] objectsToEnable;
    public bool useRealtime;

    void Start()
    {
        StartCoroutine(WaitAndEnable());
    }

    IEnumerator WaitAndEnable()
    {
        if(useRealtime)
        {
            yield return new WaitForSecondsRealtime(waitingTime);
        }
        else
        {
            yield return new WaitForSeconds(waitingTime);
        }

        // An unassigned array element would stop the loop with an error.
        for (int i = 0; i < objectsToEnable.Length; i++)
        {
            objectsToEnable[i].SetActive(true);
        }
    }
}
