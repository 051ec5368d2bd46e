/*
 * Builds the online room through Build.Make, so each manager and HUD object gets its fields before
 * Awake runs. Managers come first, then the shared arena from LocalScene, the control button, one
 * score text per player colour, the end panel, the countdown text and shared effect objects. Two
 * networked prefabs, player and bot, differ only by BotMovement_Online. The pickups,
 * DeathManagerOnline and the join instantiator then receive these objects.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The online room scene as the game's would hold it: its managers, the arena, the HUD, the pickups and the networked prefabs.</summary>
public static class OnlineScene
{
    /// <summary>
    /// Order sets placement: index n sits at 60 + 120n degrees, so Speed, Shield and Life land at
    /// 60, 180 and 300.
    /// </summary>
    public static readonly SpeedBonusOnline.BonusType[] Pickups = { SpeedBonusOnline.BonusType.Speed, SpeedBonusOnline.BonusType.Shield, SpeedBonusOnline.BonusType.Life };

    public static void Create(bool bots = true, int fillCount = 6)
    {
        Build.Make<PlayerCountManagerOnline>("PlayerCountManagerOnline", p =>
        {
            p.botEnabled = bots;
            p.minPlayersBotFillCount = fillCount;
        });
        // Clone gives the manager its own array, so changes there leave LocalScene.Colors as it
        // is.
        Build.Make<ColorManagerOnline>("ColorManagerOnline", c => c.playerColors = (Color[])LocalScene.Colors.Clone());
        Build.Make<AdmobAdManager>("AdmobAdManager", a => a.interstitialID = "interstitial");
        Build.Make<ShowAdAfterGame>("ShowAdAfterGame");
        Build.Make<SupportLogger>("SupportLogger");
        LocalScene.Arena();
        // A Button is added so SetInteractable on the control button finds one to toggle.
        Build.Make<PlayerControlButtonOnline>("PlayerControlButton", b => b.gameObject.AddComponent<Button>());
        for (int i = 0; i < LocalScene.Colors.Length; i++)
        {
            int id = i;
            // TextMeshPro is added inside set, so GetText finds it while scoreText is unassigned;
            // playerID equals the colour index.
            Build.Make<PlayerScoreTextOnline>("PlayerScoreText" + id, s => { s.playerID = id; s.gameObject.AddComponent<TextMeshPro>(); });
        }
        // Made directly rather than through Make; the tag lets OnlineRoom find it with
        // FindGameObjectWithTag, and its Animator holds isOpen.
        new GameObject("EndscorePanel") { tag = "EndscorePanel" }.AddComponent<Animator>();
        Build.Make<TextMeshProUGUI>("EndscoreText");
        Build.Make<ReturnToMenuText>("ReturnToMenuText", r => r.gameObject.AddComponent<TextMeshProUGUI>());
        GameObject hit = LocalScene.Effect("PlayerHitParticles", false), death = LocalScene.Effect("PlayerDeathParticles", false);
        GameObject plus = LocalScene.Effect("PlusScoreText", true), spawn = LocalScene.Effect("PlayerSpawnText", true);
        GameObject player = Player("OnlinePlayer", false, hit, death, plus, spawn), bot = Player("OnlineBot", true, hit, death, plus, spawn);
        GameObject collect = LocalScene.Effect("CollectBonusParticles", false), ready = LocalScene.Effect("BonusReadyParticles", false);
        for (int i = 0; i < Pickups.Length; i++)
        {
            int n = i;
            Build.Make<SpeedBonusOnline>("Pickup" + Pickups[n], b =>
            {
                // Rotating Vector3.up about z by the angle places each pickup 0.7 beyond
                // ArenaRadius; n = 1 gives 180 degrees, straight below the centre.
                b.transform.position = Quaternion.Euler(0, 0, 60 + n * 120) * Vector3.up * (LocalScene.ArenaRadius + 0.7f);
                // creatorID stays 0 and owner null, so the view counts as a scene view whose
                // isMine is true only on the master.
                b.gameObject.AddComponent<PhotonView>();
                Build.Circle(b.gameObject, 0.5f, true);
                b.myBonusType = Pickups[n];
                b.collectBonusParticles = collect;
                b.bonusReadyParticles = ready;
            });
        }
        Build.Make<DeathManagerOnline>("DeathManagerOnline", d =>
        {
            d.gameObject.AddComponent<PhotonView>();
            d.playerPrefab = player;
            d.botPrefab = bot;
        });
        // Only the player prefab is listed here, not the bot.
        Build.Make<OnJoinedInstantiateCatchYouPlayer>("OnJoinedInstantiate", o => o.prefabsToInstantiate = new[] { player });
    }

    /// <summary>A networked player (found by name), a bot when it has BotMovement_Online.</summary>
    static GameObject Player(string name, bool bot, GameObject hit, GameObject death, GameObject plus, GameObject spawn)
    {
        return Engine.Prefab(name, p =>
        {
            p.AddComponent<PhotonView>();
            PlayerMovementOnline move = p.AddComponent<PlayerMovementOnline>();
            (move.groundCheck, move.shieldIndicatorParticles, GameObject kill) = LocalScene.Body(p);
            move.gravity = 10;
            // Bit 8 gives mask 256, so ground checks see only GroundLayer.
            move.groundLayerMask = 1 << Build.GroundLayer;
            kill.AddComponent<PlayerKillAreaOnline>();
            move.myKillArea = kill.transform;
            move.playerHitParticles = hit;
            move.playerDeathParticles = death;
            move.plusScoreTextPrefab = plus;
            move.playerSpawnTextPrefab = spawn;
            p.AddComponent<PlayerColorOnline>();
            // Apart from this component the bot prefab is identical to the player's.
            if (bot) p.AddComponent<BotMovement_Online>();
        });
    }
}
