/*
 * Builds a local match in code, in the order a scene would wake. Create first makes the menu's
 * managers with their settings, then the arena, the HUD texts and one score text, control button
 * and statistics text per player. Last it makes DeathManager, which holds the player and bot
 * prefabs. The effect prefabs are made before Player, so both runner prefabs share the same hit,
 * death, score and spawn effects. Pickups and Portals are not called by Create; they place items
 * on the runner paths through OnCircle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The local match scene as the game's would hold it: the menu's lasting managers, the arena, the HUD and DeathManager with its prefabs.</summary>
public static class LocalScene
{
    // RunRadius and WallRunRadius: where a player's centre runs on the disc and, flipped, on the wall
    public const float ArenaRadius = 8f, WallRadius = 12f, RunRadius = 8.7f, WallRunRadius = 11.35f;
    /// <summary>
    /// ColorManager gets clones of these four colours, so changes to its arrays leave this table as
    /// it is.
    /// </summary>
    public static readonly Color[] Colors = { Color.red, Color.cyan, Color.yellow, Color.green };

    public static void Create(int players, bool bots, int fillCount, float gameTime)
    {
        // PlayerCountManager keeps only its first instance. If one already exists from the menu,
        // this copy destroys itself and the values set here are not used.
        Build.Make<PlayerCountManager>("PlayerCountManager", p =>
        {
            p.playerCount = players;
            p.botEnabled = bots;
            p.minPlayersBotFillCount = fillCount;
            p.timeForGame = gameTime;
        });
        Build.Make<ColorManager>("ColorManager", c =>
        {
            c.originalColors = (Color[])Colors.Clone();
            c.playerColors = (Color[])Colors.Clone();
            c.playerWeapons = new[] { new Sprite { name = "Weapon" } };
        });
        Build.Make<AdmobAdManager>("AdmobAdManager", a => a.interstitialID = "interstitial");
        Build.Make<ShowAdAfterGame>("ShowAdAfterGame");
        Build.Make<StatisticsManager>("StatisticsManager");
        Build.Make<AnalyticsGameDuration>("AnalyticsGameDuration");
        Arena();
        Build.Make<TextMeshPro>("TimeLeftText");
        // With players at 0 the array is empty and the loop makes no per-player HUD.
        TextMeshProUGUI[] statistics = new TextMeshProUGUI[players];
        for (int i = 0; i < players; i++)
        {
            int id = i;
            // The TextMeshPro and Button are added inside set, while the object is still inactive,
            // so they exist before the script wakes.
            Build.Make<PlayerScoreText>("PlayerScoreText" + id, s => { s.playerID = id; s.gameObject.AddComponent<TextMeshPro>(); });
            Build.Make<PlayerControlButton>("PlayerControlButton" + id, b => { b.controlID = id; b.gameObject.AddComponent<Button>(); });
            statistics[i] = Build.Make<TextMeshProUGUI>("KilledPlayers" + id);
        }
        Build.Make<StatisticsPanel>("StatisticsPanel", s =>
        {
            s.gameObject.AddComponent<Animator>();
            s.gameObject.AddComponent<AnimationManager>();
            s.killedPlayerTexts = statistics;
        });
        // The playlist stays inactive and empty; DeathManager only holds a reference to it.
        GameObject playlist = new GameObject("GameOverPlaylist");
        playlist.SetActive(false);
        GameObject hit = HitParticles(), death = Effect("PlayerDeathParticles", false);
        GameObject plus = Effect("PlusScoreText", true), spawn = Effect("PlayerSpawnText", true);
        GameObject player = Player("Player", false, hit, death, plus, spawn), bot = Player("Bot", true, hit, death, plus, spawn);
        Build.Make<DeathManager>("DeathManager", d =>
        {
            d.playerPrefab = player;
            d.botPrefab = bot;
            d.gameOverPlaylist = playlist;
        });
    }

    /// <summary>The arena disc, the wall a flipped player lands on, and spawn points above the disc.</summary>
    public static void Arena()
    {
        // The disc's ground layer matches the runners' groundLayerMask of 1 << 8 = 256, so ground
        // checks find it.
        GameObject arena = new GameObject("Arena") { tag = "Arena", layer = Build.GroundLayer };
        Build.Circle(arena, ArenaRadius);
        // There are 36 boxes at 10° steps, each rotated so its up points outward. Each centre sits
        // 12.5 from the origin, and a box is 1 thick, so its inner face lies at WallRadius 12. The
        // ring at 12.5 is about 78.5 long, which is 2.18 per box, so a width of 2.3 overlaps
        // neighbours and leaves no gap.
        for (int i = 0; i < 36; i++)
        {
            GameObject wall = new GameObject("Wall") { layer = Build.GroundLayer };
            wall.transform.rotation = Quaternion.Euler(0, 0, i * 10);
            wall.transform.position = wall.transform.up * (WallRadius + 0.5f);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(2.3f, 1f);
        }
        for (int i = 0; i < 8; i++)
        {
            GameObject spawn = new GameObject("SpawnPosition") { tag = "SpawnPosition" };
            // There are 8 points at 45° steps, 9 from the centre, one unit past the disc edge. i =
            // 0 gives (0, 9, 0) and i = 2 gives (-9, 0, 0).
            spawn.transform.position = Quaternion.Euler(0, 0, i * 45) * Vector3.up * (ArenaRadius + 1f);
        }
    }

    /// <summary>The match's pickups on the runners' paths (disc at RunRadius, wall at WallRunRadius) and a portal pair on the disc path.</summary>
    public static void Pickups()
    {
        // Each pair sits 180° apart: disc pickups at 20 and 200, wall pickups at 110 and 290, and
        // portals at 65 and 245.
        Pickup(SpeedBonus.BonusType.Speed, OnCircle(20, RunRadius));
        Pickup(SpeedBonus.BonusType.Shield, OnCircle(200, RunRadius));
        Pickup(SpeedBonus.BonusType.Life, OnCircle(110, WallRunRadius));
        Pickup(SpeedBonus.BonusType.Speed, OnCircle(290, WallRunRadius), true);
        Portals(OnCircle(65, RunRadius), OnCircle(245, RunRadius));
    }

    /// <summary>A speed, shield or life pickup (an optional crystal when asked) with its particles.</summary>
    public static SpeedBonus Pickup(SpeedBonus.BonusType type, Vector3 at, bool optional = false)
    {
        // The name comes from the enum, for example "ShieldBonus" or "OptionalSpeedBonus".
        return Build.Make<SpeedBonus>((optional ? "Optional" : "") + type + "Bonus", b =>
        {
            b.transform.position = at;
            b.myBonusType = type;
            b.isOptionalSpeedBonus = optional;
            // Each pickup gets its own new pair of effect prefabs.
            b.collectBonusParticles = Effect("CollectBonusParticles", false);
            b.bonusReadyParticles = Effect("BonusReadyParticles", false);
            Build.Circle(b.gameObject, 0.5f, true);
        });
    }

    /// <summary>Two portals, each leading to the other.</summary>
    public static Portal[] Portals(Vector3 at, Vector3 other)
    {
        // Both portals must exist before they can be linked. As a result, otherPortal and the
        // trigger collider are set after each portal has already woken.
        Portal[] pair = { Build.Make<Portal>("Portal", p => p.transform.position = at), Build.Make<Portal>("Portal", p => p.transform.position = other) };
        foreach (Portal p in pair)
        {
            // This takes the index of the other element: 1 for the first portal, 0 for the second.
            p.otherPortal = pair[pair[0] == p ? 1 : 0].transform;
            Build.Circle(p.gameObject, 0.5f, true);
        }
        return pair;
    }

    /// <summary>The point at an angle (degrees from the right, counterclockwise) and distance from the arena's centre.</summary>
    public static Vector3 OnCircle(float angle, float radius)
    {
        // A positive z rotation turns counterclockwise, so OnCircle(90, 2) gives (0, 2, 0).
        return Quaternion.Euler(0, 0, angle) * Vector3.right * radius;
    }

    static GameObject Player(string name, bool bot, GameObject hit, GameObject death, GameObject plus, GameObject spawn)
    {
        return Engine.Prefab(name, p =>
        {
            PlayerMovement move = p.AddComponent<PlayerMovement>();
            (move.groundCheck, move.shieldIndicatorParticles, GameObject kill) = Body(p);
            move.gravity = 10;
            // The mask is 1 << 8 = 256, the layer of the disc and the wall boxes.
            move.groundLayerMask = 1 << Build.GroundLayer;
            kill.AddComponent<PlayerKillArea>();
            move.myKillArea = kill.transform;
            move.playerHitParticles = hit;
            move.playerDeathParticles = death;
            move.plusScoreTextPrefab = plus;
            move.playerSpawnTextPrefab = spawn;
            // PlayerColor reads playerID in Start, so a bot's -1 is already in place when its
            // colour is chosen.
            p.AddComponent<PlayerColor>();
            if (bot)
            {
                // Human prefabs keep PlayerMovement's default playerID; only the bot is marked
                // with -1.
                move.playerID = -1;
                p.AddComponent<BotMovement>();
            }
        });
    }

    /// <summary>What a runner prefab holds beside its own scripts; gives its ground check, shield indicator and kill area.</summary>
    public static (Transform, GameObject, GameObject) Body(GameObject p)
    {
        p.tag = "Player";
        p.layer = Build.PlayerLayer;
        p.AddComponent<SpriteRenderer>();
        p.AddComponent<Animator>();
        p.AddComponent<Rigidbody2D>();
        Build.Circle(p, 0.5f);
        // At 0.5 below the centre, the ground check lies at the bottom of the 0.5 body circle.
        Transform ground = Build.Child(p, "GroundCheck", new Vector3(0, -0.5f, 0)).transform;
        // The kill trigger, of radius 0.35, is centred 0.6 ahead, so it spans 0.25 to 0.95 and
        // overlaps the body's edge at 0.5.
        GameObject kill = Build.Child(p, "KillArea", new Vector3(0.6f, 0, 0));
        Build.Circle(kill, 0.35f, true);
        GameObject shield = Build.Child(p, "ShieldIndicator", Vector3.zero);
        // The shield indicator starts hidden.
        shield.SetActive(false);
        return (ground, shield, kill);
    }

    /// <summary>A short-lived effect, with a text child when it shows one.</summary>
    public static GameObject Effect(string name, bool text)
    {
        return Engine.Prefab(name, e =>
        {
            e.AddComponent<WaitAndDestroy>().timeToWait = 1;
            if (text) Build.Child(e, "Text", Vector3.zero).AddComponent<TextMeshPro>();
        });
    }

    /// <summary>The hit particles: bubbles that fly off and leave stains on the arena.</summary>
    static GameObject HitParticles()
    {
        // One stain prefab is made and shared by all three bubbles.
        GameObject stain = Engine.Prefab("Stain", s =>
        {
            s.AddComponent<SpriteRenderer>();
            s.AddComponent<StainLayer>();
        });
        return Engine.Prefab("PlayerHitParticles", e =>
        {
            e.AddComponent<WaitAndDestroy>().timeToWait = 3;
            // Three bubbles start at the effect's centre, each with a 0.1 trigger. The effect
            // lasts 3 seconds, against 1 for the other effects.
            for (int i = 0; i < 3; i++)
            {
                GameObject bubble = Build.Child(e, "StainBubble", Vector3.zero);
                bubble.AddComponent<SpriteRenderer>();
                bubble.AddComponent<Rigidbody2D>();
                Build.Circle(bubble, 0.1f, true);
                bubble.AddComponent<StainBubble>().stainPrefab = stain;
            }
        });
    }
}
