using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from an empty engine: no objects, prefs, time, recorded events or room.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Debug.printLogs = false;
    }
}
