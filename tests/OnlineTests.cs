/*
 * Tests for online play, driven through a local room in place of a networked one. Join() builds
 * the online scene, joins as master or guest and returns this client's own player once it appears.
 * Other() adds players owned by a second client, or room bots, so that catches, pickups, IDs and
 * colours can be checked. The tests place players on the ground ring with At() and Place(), then
 * advance time. They check DeathManagerOnline's lives and scores, the RPCs recorded in
 * PhotonNetwork.SentToOthers, spawn positions, panels and scene changes.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    static DeathManagerOnline Dm => DeathManagerOnline.instance;
    /// <summary>
    /// The tests expect dead or waiting players to be parked at this point.
    /// </summary>
    static readonly Vector3 Away = new Vector3(100, 0, 0);

    /// <summary>The online scene; this client joins, as master unless told otherwise, and its player comes after 1 s.</summary>
    static PlayerMovementOnline Join(bool bots = false, bool pickups = false, bool master = true)
    {
        OnlineScene.Create(bots);
        // Without pickups, stray speed or life bonuses cannot change the lives and shields a test
        // checks.
        if (!pickups) foreach (SpeedBonusOnline b in Object.FindObjectsOfType<SpeedBonusOnline>()) Object.Destroy(b.gameObject);
        PhotonNetwork.JoinLocalRoom(master);
        Engine.RunSeconds(1.1f);
        // Picks the one player owned by this client that is not a scene object, which leaves out
        // the room's players and bots added by Other.
        return Object.FindObjectsOfType<PlayerMovementOnline>().Single(p => p.photonView.isMine && !p.photonView.isSceneView);
    }

    /// <summary>A point on the ground ring at an angle, some way ahead along the running direction.</summary>
    static Vector3 At(float angle, float ahead = 0) { return Quaternion.Euler(0, 0, angle) * new Vector3(ahead, 8.7f, 0); }

    /// <summary>Another client's player with its lives, or a room bot (negative ID), as the room would hold them.</summary>
    static PlayerMovementOnline Other(int id, Vector3 at)
    {
        // Negative IDs make room bots from the OnlineBot prefab. Zero and above make players. Both
        // are scene objects.
        GameObject o = PhotonNetwork.InstantiateSceneObject(id < 0 ? "OnlineBot" : "OnlinePlayer", at, Quaternion.identity, 0, null);
        PlayerMovementOnline p = o.GetComponent<PlayerMovementOnline>();
        p.SetPlayerID(id);
        if (id >= 0)
        {
            // Player objects are handed to a separate client (ID 7) and get fresh lives, as a
            // joined guest's player would. Bots stay with the room.
            p.photonView.TransferOwnership(new PhotonPlayer(7, "Guest"));
            Dm.RefreshPlayerLives(id);
        }
        return p;
    }

    static void Place(PlayerMovementOnline catcher, PlayerMovementOnline victim, float angle)
    {
        catcher.transform.position = At(angle);
        // The victim is 1.1 units ahead of the catcher at the same angle, close enough for a
        // catch.
        victim.transform.position = At(angle, 1.1f);
    }

    static string Text(int id) { return GameObject.Find("PlayerScoreText" + id).GetComponent<TextMeshPro>().text; }
    static Animator Panel => GameObject.FindGameObjectWithTag("EndscorePanel").GetComponent<Animator>();

    [Fact]
    public void JoiningMakesThisClientsPlayerWithTheFirstFreeIdFreshLivesItsButtonAndSpawnText()
    {
        PlayerMovementOnline me = Join();

        Assert.Equal(0, me.playerID);
        Assert.Equal(3, Dm.livesLeft[0]);
        Assert.Equal("0 pts  3 lives", Text(0));
        // The spawn label "P1" belongs to player ID 0 and is drawn in that player's red.
        Assert.Equal(Color.red, Object.FindObjectsOfType<TextMeshPro>().Single(t => t.text == "P1").color);
        // A pointer-down on the control button is enough to switch this player's gravity.
        Object.FindObjectOfType<PlayerControlButtonOnline>().OnPointerDown(null);
        Assert.True(me.gravitySwitched);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMasterFillsTheRoomWithBotsTopsThemUpAndFlipsThem()
    {
        // The scene is built with bots and the extra argument 6. After 0.5 s the master has added
        // between 4 and 6 bots, with IDs -1 to -n.
        OnlineScene.Create(true, 6);
        PhotonNetwork.JoinLocalRoom();
        Engine.RunSeconds(0.5f);
        BotMovement_Online[] bots = Object.FindObjectsOfType<BotMovement_Online>();
        int n = bots.Length;
        Assert.InRange(n, 4, 6);
        Assert.Equal(Enumerable.Range(1, n).Select(i => -i), bots.Select(b => b.GetComponent<PlayerMovementOnline>().playerID).OrderByDescending(i => i));
        Assert.All(bots, b => Assert.True(b.photonView.isSceneView));

        // Keeping three bots and waiting 2.6 s lets the master top up. The new bot takes the next
        // unused ID, -(n + 1), rather than reusing a freed one.
        foreach (BotMovement_Online b in bots.Skip(3)) PhotonNetwork.Destroy(b.gameObject);
        Engine.RunSeconds(2.6f);
        Assert.Equal(-(n + 1), Object.FindObjectsOfType<BotMovement_Online>().Min(b => b.GetComponent<PlayerMovementOnline>().playerID));
        // No gravity flip is sent in the first seconds. After 6 more seconds at least one bot has
        // sent RPCSwitchGravity.
        Assert.DoesNotContain(PhotonNetwork.SentToOthers, r => r.method == "RPCSwitchGravity");
        Engine.RunSeconds(6);
        Assert.Contains(PhotonNetwork.SentToOthers, r => r.method == "RPCSwitchGravity");
    }

    [Fact]
    public void TheMasterResolvesACatchByIdAndTheVictimComesBackAtTheFurthestSpawnPoint()
    {
        PlayerMovementOnline me = Join(), other = Other(1, At(0));
        Place(me, other, 0);
        Engine.RunSeconds(1);
        // Catching another player gives the catcher 3 points and costs the victim one of its 3
        // lives.
        Assert.Equal(3, Dm.playerScores[0]);
        Assert.Equal(2, Dm.livesLeft[1]);
        Assert.Equal("3 pts  3 lives", Text(0));

        Engine.RunSeconds(1);
        Assert.Equal(Away, other.transform.position);
        Assert.False(other.GetComponent<SpriteRenderer>().enabled);
        // Steps until the victim leaves the parking point, up to 300 steps.
        for (int i = 0; i < 300 && other.transform.position == Away; i++) Engine.Step();
        Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPosition"), s => s.transform.position == other.transform.position);
        // The victim respawns at one of the tagged spawn points, more than 13 units from its
        // catcher.
        Assert.True(Vector3.Distance(other.transform.position, me.transform.position) > 13);
        Engine.RunSeconds(0.2f);
        Assert.True(other.isFree && !other.isDead && other.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Panel.GetBool("isOpen"));
        // Asking for another character for player 0 creates a second object with ID 0 from this
        // client, instead of replacing the first.
        Dm.SpawnNewCharacterForPlayer(0, 0, 0, false);
        Engine.Step();
        Assert.Equal(2, Object.FindObjectsOfType<PlayerMovementOnline>().Count(p => p.playerID == 0 && p.photonView.creatorID == PhotonNetwork.player.ID));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AGuestLeavesPickupsAndRespawnsToTheMaster()
    {
        // Joined as a guest with pickups kept. This client's player stands on the life pickup and
        // is then caught.
        PlayerMovementOnline me = Join(false, true, false), other = Other(1, At(0));
        me.transform.position = Object.FindObjectsOfType<SpeedBonusOnline>().Single(b => b.myBonusType == SpeedBonusOnline.BonusType.Life).transform.position;
        Engine.Step(2);
        Place(other, me, 180);
        other.RPCKillOtherPlayer(0, false);
        Engine.RunSeconds(2.5f);
        Assert.True(me.isDead);
        // The guest neither applies the life pickup nor sends the pickup or temporary-kill RPCs.
        // Lives stay at 3 while the player waits dead.
        Assert.Equal(3, Dm.livesLeft[0]);
        Assert.DoesNotContain(PhotonNetwork.SentToOthers, r => r.method == "RPCCollectBonus" || r.method == "RPCKillPlayerTemporarily");
    }

    [Fact]
    public void APickupAppliesByPlayerIdAndANewcomerIsSentItsRegrowStateLivesAndScores()
    {
        PlayerMovementOnline me = Join(false, true), other = Other(1, At(0));
        SpeedBonusOnline[] pickups = Object.FindObjectsOfType<SpeedBonusOnline>();
        SpeedBonusOnline life = pickups.Single(b => b.myBonusType == SpeedBonusOnline.BonusType.Life);
        SpeedBonusOnline shield = pickups.Single(b => b.myBonusType == SpeedBonusOnline.BonusType.Shield);
        me.transform.position = life.transform.position;
        other.transform.position = shield.transform.position;
        Engine.Step(2);
        // The master applies each pickup to the player standing on it, by ID: player 0 gains a
        // fourth life and player 1 gets a shield.
        Assert.Equal(new[] { 4, 3 }, Dm.livesLeft.Take(2));
        Assert.True(other.isShielded && other.shieldIndicatorParticles.activeSelf);
        Assert.False(me.isShielded);
        // The pickup is sent to all clients with the collecting player's ID, 1, as its first
        // parameter.
        Assert.Contains(PhotonNetwork.SentToOthers, r => r.method == "RPCCollectBonus" && r.target == "All" && (int)r.parameters[0] == 1);

        Engine.RunSeconds(1);
        me.transform.position = life.transform.position;
        Engine.Step(2);
        Assert.Equal(4, Dm.livesLeft[0]);
        // A second visit one second later gains nothing, because the life pickup is still
        // regrowing at a scale between 0.2 and 0.6.
        Assert.InRange(life.transform.localScale.x, 0.2f, 0.6f);

        PhotonPlayer newcomer = PhotonNetwork.ConnectOtherPlayer("Newcomer");
        // A newcomer is sent only the pickup's regrowth time, aimed at that player, plus the full
        // lives and scores arrays.
        PhotonNetwork.SentRpc size = PhotonNetwork.SentToOthers.Single(r => r.method == "RPCSetSize" && r.view == life.photonView);
        Assert.Equal(newcomer.ToString(), size.target);
        Assert.Equal(life.bonusReadyT, (float)size.parameters[0]);
        Assert.Equal(Dm.livesLeft, PhotonNetwork.SentToOthers.Single(r => r.method == "RPCSetPlayerLives").parameters[0]);
        Assert.Equal(Dm.playerScores, PhotonNetwork.SentToOthers.Single(r => r.method == "RPCSetPlayerScores").parameters[0]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayersTakeTheirRoomColourAndTheSupportLoggerIsMadeOnceAndKept()
    {
        PlayerMovementOnline me = Join(), other = Other(1, At(120)), bot = Other(-1, At(240));
        Engine.Step();
        // Colours follow player IDs: ID 0 is red and ID 1 cyan, and a bot is white.
        Assert.Equal(Color.red, me.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.cyan, other.GetComponent<PlayerColorOnline>().myColor);
        Assert.Equal(Color.white, bot.GetComponent<PlayerColorOnline>().myColor);

        // An extra logger with traffic stats off, then a scene change. Afterwards exactly one
        // SupportLogging remains, with traffic stats on, and the expected log line is recorded.
        Build.Make<SupportLogger>("SupportLogger2", s => s.LogTrafficStats = false);
        SceneManager.LoadScene("Menu");
        Engine.Step(2);
        Assert.True(Object.FindObjectsOfType<SupportLogging>().Single().LogTrafficStats);
        Assert.Contains("SupportLogging: room joined, traffic stats logged", Debug.Logs);
    }

    [Fact]
    public void IdsAlreadyTakenAreSkipped()
    {
        OnlineScene.Create(false);
        // Players 0 and 2 and bot -1 are already in the room before joining.
        Other(0, At(0));
        Other(2, At(120));
        Other(-1, At(240));
        OnJoinedInstantiateCatchYouPlayer joiner = Object.FindObjectOfType<OnJoinedInstantiateCatchYouPlayer>();
        // Two prefabs are joined together. Each takes the lowest ID not yet used by a player, so
        // they get 1 and 3.
        joiner.prefabsToInstantiate = new[] { joiner.prefabsToInstantiate[0], joiner.prefabsToInstantiate[0] };
        PhotonNetwork.JoinLocalRoom();
        Engine.RunSeconds(1.1f);

        // Objects made by Other have creator ID 0, so this filter keeps only the two players made
        // by joining.
        Assert.Equal(new[] { 1, 3 }, Object.FindObjectsOfType<PlayerMovementOnline>().Where(p => p.photonView.creatorID != 0).Select(p => p.playerID).OrderBy(i => i));
    }

    [Fact]
    public void ABotVictimIsDestroyedWhileAPlayerVictimRespawns()
    {
        // Two catches at once: this player catches bot -1 at angle 0, and bot -2 catches player 1
        // at 240.
        PlayerMovementOnline me = Join(), bot = Other(-1, At(0)), catcher = Other(-2, At(240)), other = Other(1, At(240));
        Place(me, bot, 0);
        Place(catcher, other, 240);
        Engine.RunSeconds(3);
        // A caught bot is destroyed and scores 1 point. A caught player loses a life and stays in
        // the scene.
        Assert.True(bot == null);
        Assert.Equal(1, Dm.playerScores[0]);
        Assert.Equal(2, Dm.livesLeft[1]);
        Assert.True(other != null);

        Engine.RunSeconds(1);
        Assert.True(other.isFree && other.GetComponent<SpriteRenderer>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLastLifeEndsInTheEndPanelTheCountdownBackToTheMenuAndTheAdCounter()
    {
        PlayerMovementOnline me = Join(), bot = Other(-1, At(0));
        // Two lives are taken first, so the bot's catch removes the last one, and the score of 3
        // gives the end text.
        Dm.DecreasePlayerLife(0);
        Dm.DecreasePlayerLife(0);
        Dm.RPCIncreasePlayerScore(0, 3);
        Place(bot, me, 0);
        Engine.RunSeconds(4);

        Assert.Equal(0, Dm.livesLeft[0]);
        Assert.Equal(Away, me.transform.position);
        Assert.False(Object.FindObjectOfType<PlayerControlButtonOnline>().GetComponent<Button>().interactable);
        Assert.True(Panel.GetBool("isOpen"));
        Assert.Equal("You scored 3 points!", GameObject.Find("EndscoreText").GetComponent<TextMeshProUGUI>().text);
        // Once the last life is gone, the player stays parked, its button is disabled, the end
        // panel opens and a countdown from 5 begins.
        Assert.Equal("Back to menu in 5", Object.FindObjectOfType<ReturnToMenuText>().GetComponent<TextMeshProUGUI>().text);
        Engine.RunSeconds(2);
        // Two seconds later the ad counter has counted this game. Three more seconds return to the
        // menu scene.
        Assert.Equal(1, ShowAdAfterGame.Instance.currentScore);
        Engine.RunSeconds(3);
        Assert.Equal("Menu", Engine.activeScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OutOfRangeIdsLeaveLivesAndScoresAlone()
    {
        Join();
        Dm.RPCIncreasePlayerScore(0, 2);
        int[] lives = (int[])Dm.livesLeft.Clone(), scores = (int[])Dm.playerScores.Clone();
        // IDs -1 and 10 are outside the player range. Score, life and refresh calls with them must
        // change nothing and log no error.
        foreach (int id in new[] { -1, 10 })
        {
            Dm.RPCIncreasePlayerScore(id, 3);
            Dm.RPCDecreasePlayerLife(id);
            Dm.RPCRefreshPlayerLives(id);
        }
        Assert.Equal(lives, Dm.livesLeft);
        Assert.Equal(scores, Dm.playerScores);
        Assert.Equal("2 pts  3 lives", Text(0));
        Assert.Empty(Engine.Errors);
    }
}
