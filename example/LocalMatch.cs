using UnityEngine;
using UnityEngine.EventSystems;

public static class LocalMatch
{
    public static void Run()
    {
        Engine.Reset();
        LocalScene.Create(2, true, 4, 30);
        Engine.RunSeconds(1);
        Object.FindObjectOfType<PlayerControlButton>().OnPointerDown(new PointerEventData());
        for (int i = 0; i < 20; i++)
        {
            Engine.RunSeconds(0.5f);
            foreach (PlayerMovement p in Object.FindObjectsOfType<PlayerMovement>())
                Debug.Log(p.name + " " + p.playerID + " r=" + p.transform.position.magnitude.ToString("F2") + " grounded=" + p.isGrounded + " sw=" + p.gravitySwitched);
            if (i == 4) foreach (PlayerControlButton b in Object.FindObjectsOfType<PlayerControlButton>()) if (b.controlID == 1) b.OnPointerDown(null);
        }
    }
}
