/*
 * Drives a panel Animator through its "isOpen" bool. On Awake the panel either opens after
 * waitingTimeOnStart seconds, optionally closing again later, or is closed at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{

    Animator _anim;

    public bool isOpenOnStart = false;
    public float waitingTimeOnStart;

    public bool closeAfterStart = false;
    public float waitingTimeToClose;

    // Use this for initialization
    void Awake()
    {
        // Needs an Animator on the same object with an "isOpen" bool parameter.
        _anim = GetComponent<Animator>();

        // Open at begin
        if (isOpenOnStart)
        {
            StartCoroutine(WaitAndOpenPanel());

            // Both coroutines start together, so the close delay counts from Awake, not from
            // opening; e.g. open at 1 s and close at 3 s leave it open about 2 s.
            if (closeAfterStart)
                StartCoroutine(WaitAndClosePanel());
        }
        else
        {
            ClosePanel();
        }
    }

    IEnumerator WaitAndOpenPanel()
    {

        // make a delay that the scene is loaded
        yield return new WaitForSeconds(waitingTimeOnStart);

        OpenPanel();
    }

    IEnumerator WaitAndClosePanel()
    {

        // Let opened
        yield return new WaitForSeconds(waitingTimeToClose);

        ClosePanel();
    }

    public void OpenPanel()
    {
        _anim.SetBool("isOpen", true);
    }

    public void ClosePanel()
    {
        _anim.SetBool("isOpen", false);
    }
}
