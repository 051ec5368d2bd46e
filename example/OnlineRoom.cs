using UnityEngine;

public static class OnlineRoom
{
    public static void Run()
    {
        Engine.Reset();
    }
}
