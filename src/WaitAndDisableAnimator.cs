using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitAndDisableAnimator : MonoBehaviour
{

    public float secondsToWait = 5f;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(WaitAndDisable());

    }

    IEnumerator WaitAndDisable()
    {

        // make a delay that the scene is loaded
        yield return new WaitForSeconds(secondsToWait);

        // Freezes the object in the pose reached. Needs an Animator on this object.
        gameObject.GetComponent<Animator>().enabled = false;
    }
}
