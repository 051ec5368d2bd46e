/*
 * Plays local matches built by LocalScene and checks movement, flips, catches, pickups, portals,
 * stains, statistics and match end through the running engine. Helpers find a living player by ID
 * (bots have ID -1), a control button by control ID and a score text. They also measure a player's
 * distance from the origin, compared with RunRadius and WallRunRadius. Match builds the scene,
 * runs 40 frames and presses P1's button once. Touch places a player and runs one frame so the
 * engine reacts before the checks. Tests that need several matches rebuild with Engine.Reset.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using Bonus = SpeedBonus.BonusType;

public class LocalMatchTests : GameTest
{
    /// <summary>
    /// Filtering out dead players finds a caught player's replacement after respawn. Bots share ID
    /// -1, so P(-1) is the first living bot.
    /// </summary>
    static PlayerMovement P(int id) { return Object.FindObjectsOfType<PlayerMovement>().First(p => p.playerID == id && !p.isDead); }
    static PlayerControlButton Button(int id) { return Object.FindObjectsOfType<PlayerControlButton>().First(b => b.controlID == id); }
    static string Score(int id) { return Object.FindObjectsOfType<PlayerScoreText>().First(s => s.playerID == id).scoreText.text; }
    static float Radius(PlayerMovement p) { return p.transform.position.magnitude; }

    /// <summary>Builds the match and starts it with P1's press, refused as the new players are still in the air.</summary>
    static void Match(int players, bool bots = false, int fill = 0, float time = 60)
    {
        LocalScene.Create(players, bots, fill, time);
        Engine.Step(40);
        Button(0).OnPointerDown(null);
    }

    static void Touch(PlayerMovement p, Vector3 at)
    {
        p.transform.position = at;
        Engine.Step();
    }

    [Fact]
    public void TheMatchSpawnsWaitsForTheFirstPressShowsTheLastSecondsAndEnds()
    {
        LocalScene.Create(2, true, 4, 12);
        Engine.RunSeconds(2);
        Vector3[] spawns = GameObject.FindGameObjectsWithTag("SpawnPosition").Select(s => s.transform.position).ToArray();
        PlayerMovement[] all = Object.FindObjectsOfType<PlayerMovement>();
        // Two players and a fill of 4 give two bots with player ID -1 and bot IDs 0 and 1, all
        // starting near a spawn point.
        Assert.Equal(new[] { -1, -1, 0, 1 }, all.Select(p => p.playerID).OrderBy(i => i));
        Assert.Equal(new[] { 0, 1 }, Object.FindObjectsOfType<BotMovement>().Select(b => b.botID).OrderBy(i => i));
        Assert.All(all, p => Assert.Contains(spawns, s => Vector3.Distance(s, p.transform.position) < 0.5f));
        // The match waits at time scale 0 until a press, and P2's press below starts it.
        Assert.Equal(0, Time.timeScale);

        Button(1).OnPointerDown(null);
        Engine.RunSeconds(1.5f);
        Assert.Equal(1, Time.timeScale);
        // The remaining-time text stays empty until the last seconds and then shows whole seconds,
        // 10 here.
        Assert.Equal("", GameObject.Find("TimeLeftText").GetComponent<TextMeshPro>().text);
        Engine.RunSeconds(1);
        Assert.Equal("10", GameObject.Find("TimeLeftText").GetComponent<TextMeshPro>().text);
        Engine.RunSeconds(10.8f);
        // At the end the clock is 0, players are idle, bots are disabled, the game-over music is
        // on, the after-game ad count rises by 1 and the statistics panel opens. Only GameEnded is
        // sent, with player count 2 and a duration of at most 60 seconds.
        Assert.True(DeathManager.instance.gameHasEnded && DeathManager.instance.timeLeft == 0);
        Assert.All(Object.FindObjectsOfType<PlayerMovement>(), p => Assert.Equal("Player_Idle", p.GetComponent<Animator>().currentState));
        Assert.All(Object.FindObjectsOfType<BotMovement>(), b => Assert.False(b.enabled));
        Assert.True(GameObject.Find("GameOverPlaylist").activeSelf);
        Assert.Equal(1, ShowAdAfterGame.Instance.currentScore);
        Assert.True(GameObject.Find("StatisticsPanel").GetComponent<Animator>().GetBool("isOpen"));
        Assert.Equal(("GameEnded", 2), (Analytics.Events.Single().Name, (int)Analytics.Events[0].Data["PlayerCount"]));
        Assert.InRange((int)Analytics.Events[0].Data["GameDuration"], 0, 60);
    }

    [Fact]
    public void PlayersRunAlongTheArenaFlipToTheWallAndArePushedWhenStuck()
    {
        Match(2);
        PlayerMovement p = P(0);
        Engine.RunSeconds(0.5f);
        Vector3 before = p.transform.position;
        Engine.RunSeconds(0.5f);
        Assert.True(p.isGrounded);
        Assert.Equal(LocalScene.RunRadius, Radius(p), 0.1f);
        // Moving 2.4 to 2.6 units in half a second is about 5 units per second, the base speed
        // that the pickup tests read as currentSpeed 5.
        Assert.InRange(Vector3.Distance(before, p.transform.position), 2.4f, 2.6f);

        Button(0).OnPointerDown(null);
        Engine.Step(5);
        // Five frames after the press, the player has flipped, left the ground and been mirrored
        // on y. Within a second it lands at the wall radius.
        Assert.True(p.gravitySwitched && !p.isGrounded);
        Assert.Equal(-1, p.transform.localScale.y);
        Engine.RunSeconds(1);
        Assert.True(p.isGrounded);
        Assert.Equal(LocalScene.WallRunRadius, Radius(p), 0.1f);

        p.currentSpeed = 0;
        // With speed 0 the player cannot move by itself. Within 0.35 seconds the stuck check logs
        // and moves it, yet its angle stays at 45 degrees, so the push is along the radius rather
        // than around the arena.
        p.transform.position = LocalScene.OnCircle(45, LocalScene.WallRunRadius);
        Engine.RunSeconds(0.35f);
        Assert.Contains("trying to get unstuck", Debug.Logs);
        Assert.Equal(45, Mathf.Atan2(p.transform.position.y, p.transform.position.x) * Mathf.Rad2Deg, 0.5f);
    }

    [Fact]
    public void AKillAreaCatchesAFreePlayerWhoDiesAndRespawnsWhileTheCatcherScores()
    {
        Match(2);
        PlayerMovement catcher = P(0), victim = P(1);
        catcher.transform.position = LocalScene.OnCircle(270, LocalScene.RunRadius);
        Engine.Step();
        // Placed 0.6 to the catcher's right of its kill area, the victim is held at once. It is
        // drawn to within 0.4 in 0.3 seconds and dies before a second has passed.
        Touch(victim, catcher.myKillArea.position + catcher.transform.right * 0.6f);
        Assert.True(!victim.isFree && catcher.isHittingSomeone);
        Engine.RunSeconds(0.3f);
        Assert.InRange(Vector3.Distance(victim.transform.position, catcher.myKillArea.position), 0, 0.4f);
        Engine.RunSeconds(0.65f);
        Assert.True(victim.isDead);
        // A caught player is worth 3 points. 2 lives is the starting count, since a Life pickup
        // raises it to 3. The catch is stored as catcher, then victim.
        Assert.Equal("3 pts  2 lives", Score(0));
        Assert.Equal("+3", GameObject.Find("PlusScoreText(Clone)").GetComponentInChildren<TextMeshPro>().text);
        Assert.Equal(new[] { 0, 1 }, StatisticsManager.Instance.catches.Single());
        Assert.False(Button(1).GetComponent<Button>().interactable);
        Engine.RunSeconds(2);
        // The victim's button is off while it is dead. After two seconds the old object is
        // destroyed and a new P2 exists, whose first press flips at once.
        Assert.True(victim == null && Button(1).GetComponent<Button>().interactable);
        Button(1).OnPointerDown(null);
        Assert.True(P(1).gravitySwitched);
    }

    [Fact]
    public void BotsFlipAfterThreeToEightSecondsThenEveryOneToSix()
    {
        Match(1, true, 2);
        BotMovement bot = Object.FindObjectOfType<BotMovement>();
        float first = bot.switchGravityT;
        // The first flip is set 3 to 8 seconds ahead and happens within 0.05 seconds of that time.
        // The next interval is checked to lie from 0.9 to 6.
        Assert.InRange(first, 3, 8);
        Engine.RunSeconds(first - 0.05f);
        Assert.False(bot.GetComponent<PlayerMovement>().gravitySwitched);
        Engine.RunSeconds(0.1f);
        Assert.True(bot.GetComponent<PlayerMovement>().gravitySwitched);
        Assert.InRange(bot.switchGravityT, 0.9f, 6);
    }

    [Fact]
    public void PickupsGiveSpeedShieldAndALifeThenShrinkAndRegrow()
    {
        Match(3);
        SpeedBonus speed = LocalScene.Pickup(Bonus.Speed, P(0).transform.position), shield = LocalScene.Pickup(Bonus.Shield, P(1).transform.position);
        LocalScene.Pickup(Bonus.Life, P(2).transform.position);
        Engine.Step();
        // Speed doubles from 5 to 10, the shield turns on with its particles, and the life pickup
        // raises lives from 2 to 3. A taken pickup shrinks to almost nothing and is full size
        // again within 3.1 seconds.
        Assert.Equal(10, P(0).currentSpeed);
        Assert.True(P(1).isShielded && P(1).shieldIndicatorParticles.activeSelf);
        Assert.Equal("0 pts  3 lives", Score(2));
        Assert.InRange(speed.transform.localScale.x, 0, 0.01f);
        Engine.RunSeconds(3.1f);
        Assert.Equal(1, speed.transform.localScale.x);
        // After the shield is taken again, the player is still shielded two seconds later, when
        // the speed boost has already ended. 3.1 seconds after that, the shield and its particles
        // are off.
        Touch(P(1), shield.transform.position);
        Engine.RunSeconds(2);
        Assert.Equal(5, P(0).currentSpeed);
        Assert.True(P(1).isShielded);
        Engine.RunSeconds(3.1f);
        Assert.False(P(1).isShielded || P(1).shieldIndicatorParticles.activeSelf);
    }

    [Fact]
    public void APortalSendsAPlayerToTheOtherWhichDoesNotSendItBack()
    {
        Match(2);
        Portal[] pair = LocalScene.Portals(P(0).transform.position, LocalScene.OnCircle(20, LocalScene.RunRadius));
        Engine.Step();
        // A player standing on the first portal is moved exactly onto the second in one frame.
        // Five frames on, it has run 0.3 to 0.5 beyond it instead of being sent back.
        Assert.Equal(pair[1].transform.position, P(0).transform.position);
        Engine.Step(5);
        Assert.InRange(Vector3.Distance(pair[1].transform.position, P(0).transform.position), 0.3f, 0.5f);
    }

    [Fact]
    public void ACaughtPlayerLeavesStainsOfItsColourOnTheArenaEachAboveTheLast()
    {
        Match(2);
        Touch(P(1), P(0).myKillArea.position);
        Engine.RunSeconds(2.5f);
        SpriteRenderer[] stains = GameObject.Find("Arena").GetComponentsInChildren<StainLayer>().Select(s => s.GetComponent<SpriteRenderer>()).ToArray();
        // One caught player leaves three stains, all in its colour, with consecutive sorting
        // orders so each draws above the last.
        Assert.Equal(3, stains.Length);
        Assert.All(stains, s => Assert.Equal(LocalScene.Colors[1], s.color));
        Assert.Equal(Enumerable.Range(stains[0].sortingOrder, 3), stains.Select(s => s.sortingOrder));
    }

    [Fact]
    public void TheStatisticsPanelShowsTheMatchsCatchesAtTheEnd()
    {
        Match(2, true, 3, 5);
        Touch(P(1), P(0).myKillArea.position);
        Engine.RunSeconds(1);
        Touch(P(-1), P(0).myKillArea.position);
        Engine.RunSeconds(1);
        TextMeshProUGUI[] texts = GameObject.Find("StatisticsPanel").GetComponent<StatisticsPanel>().killedPlayerTexts;
        // Catching a player gives 3 points and catching a bot gives 1, so 3 + 1 = 4. The texts are
        // filled only at match end, with IDs shown from 1 and a dash for no catches.
        Assert.Equal("4 pts  2 lives", Score(0));
        Assert.All(texts, t => Assert.Equal("", t.text));
        Engine.RunSeconds(5);
        Assert.Equal(new[] { "P1 caught: P2, Bot", "P2 caught: -" }, texts.Select(t => t.text));
    }

    [Fact]
    public void SinglePlayerEndsWhenThePlayerHasNoLivesLeftOrEveryBotIsOut()
    {
        Match(1, true, 2);
        Touch(P(0), P(-1).myKillArea.position);
        Engine.RunSeconds(2);
        // Caught by the bot, the player keeps 0 points and drops from 2 lives to 1. A second catch
        // ends the match.
        Assert.Equal("0 pts  1 lives", Score(0));
        Assert.Equal(new[] { -1, 0 }, StatisticsManager.Instance.catches.Single());
        Assert.Empty(Engine.Errors);
        Touch(P(0), P(-1).myKillArea.position);
        Engine.RunSeconds(1);
        Assert.True(DeathManager.instance.gameHasEnded);

        Engine.Reset();
        Match(1, true, 2);
        Touch(P(-1), P(0).myKillArea.position);
        Engine.RunSeconds(2);
        // A bot caught once has 1 life left. The second catch ends the match with 1 point per bot
        // caught.
        Assert.Equal(new[] { 1 }, DeathManager.instance.botLives);
        Touch(P(-1), P(0).myKillArea.position);
        Engine.RunSeconds(1);
        Assert.True(DeathManager.instance.gameHasEnded);
        Assert.Equal("2 pts  2 lives", Score(0));

        Engine.Reset();
        Match(1);
        Engine.RunSeconds(1);
        // Even with no bots requested, a single-player match has one bot.
        Assert.Single(Object.FindObjectsOfType<BotMovement>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFlipIsRefusedInTheAirWithoutALandingOrAtFallSpeedFour()
    {
        Match(2);
        PlayerMovement p = P(0);
        Assert.False(p.gravitySwitched);
        Engine.RunSeconds(0.5f);
        // Two presses a frame apart leave the player flipped, not flipped and flipped back.
        Button(0).OnPointerDown(null);
        Engine.Step();
        Button(0).OnPointerDown(null);
        Assert.True(p.gravitySwitched);
        Engine.RunSeconds(1);
        // At radius 10 the player is off its running surface. A press 0.45 seconds into the fall
        // is refused, so the player stays flipped and airborne.
        p.transform.position = p.transform.position.normalized * 10;
        Engine.RunSeconds(0.45f);
        Button(0).OnPointerDown(null);
        Assert.True(p.gravitySwitched && !p.isGrounded);
    }

    [Fact]
    public void ACaughtOrShieldedPlayerIsNotCaught()
    {
        Match(3);
        Touch(P(1), P(0).myKillArea.position);
        // A player touching one who is already caught is not caught in turn. Later, a 5-second
        // shield keeps P3 free even inside P1's kill area.
        Touch(P(2), P(1).transform.position);
        Assert.True(P(2).isFree && !P(2).isHittingSomeone);
        Engine.RunSeconds(1);
        P(2).AddShieldTime(5);
        Touch(P(2), P(0).myKillArea.position);
        Assert.True(P(2).isFree && !P(0).isHittingSomeone);
    }

    [Fact]
    public void APickupCannotBeTakenWhileItRegrows()
    {
        Match(2);
        SpeedBonus bonus = LocalScene.Pickup(Bonus.Speed, P(0).transform.position);
        Engine.RunSeconds(1);
        Touch(P(1), bonus.transform.position);
        // One second after P1 took the pickup, it is still regrowing and gives P2 nothing. At 3.1
        // seconds it gives the boost.
        Assert.Equal(5, P(1).currentSpeed);
        Engine.RunSeconds(2.1f);
        Touch(P(1), bonus.transform.position);
        Assert.Equal(10, P(1).currentSpeed);
    }

    [Fact]
    public void SettingsRemoveShieldsAndOptionalCrystals()
    {
        Match(2);
        PlayerCountManager.instance.allowShields = PlayerCountManager.instance.allCrystals = false;
        SpeedBonus[] all = { LocalScene.Pickup(Bonus.Shield, Vector3.zero), LocalScene.Pickup(Bonus.Speed, Vector3.zero, true), LocalScene.Pickup(Bonus.Speed, Vector3.zero) };
        Engine.Step();
        // With both settings off, the shield and the speed pickup created with true are inactive,
        // while the plain speed pickup stays.
        Assert.Equal(new[] { false, false, true }, all.Select(b => b.gameObject.activeSelf));
    }

    [Fact]
    public void APortalSendsNoOneOnWithinHalfASecondOfATeleport()
    {
        Match(2);
        Portal[] pair = LocalScene.Portals(P(0).transform.position, LocalScene.OnCircle(20, LocalScene.RunRadius));
        Engine.Step(2);
        Touch(P(0), pair[0].transform.position);
        // Two frames after a teleport, stepping on the first portal leaves the player where it
        // stands. After half a second the same touch sends it to the second portal.
        Assert.InRange(Vector3.Distance(pair[0].transform.position, P(0).transform.position), 0, 0.2f);
        Engine.RunSeconds(0.5f);
        Touch(P(0), pair[0].transform.position);
        Assert.Equal(pair[1].transform.position, P(0).transform.position);
    }
}
