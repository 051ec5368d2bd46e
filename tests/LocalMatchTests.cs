using System.Linq;
using UnityEngine;
using Xunit;

public class LocalMatchTests : GameTest
{
    [Fact]
    public void DeathManagerSpawnsThePlayersAndBotsTheSettingsAskForAtSpawnPoints()
    {
        LocalScene.Create(2, true, 5, 30);
        Engine.Step(40);

        Vector3[] spawns = GameObject.FindGameObjectsWithTag("SpawnPosition").Select(s => s.transform.position).ToArray();
        PlayerMovement[] all = Object.FindObjectsOfType<PlayerMovement>();
        Assert.Equal(new[] { 0, 1 }, all.Where(p => !p.GetComponent<BotMovement>()).Select(p => p.playerID).OrderBy(i => i));
        Assert.Equal(new[] { 0, 1, 2 }, Object.FindObjectsOfType<BotMovement>().Select(b => b.botID).OrderBy(i => i));
        // one frame runs at full speed before the match waits paused, as DeathManager's last frames do
        Assert.All(all, p => Assert.Contains(spawns, s => Vector3.Distance(s, p.transform.position) < 0.5f));
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }
}
