/*
 * Tests for the main menu. Each test builds the menu scene through Menu(), which creates the
 * managers and controls and wires each control's change or click event to its handler. The test
 * then moves a control or presses a button, and checks the shared singletons, the saved
 * PlayerPrefs, the mixer parameters, the shown figures and the loaded scene. Some tests write
 * preferences before Menu() to check that they are restored. Others destroy and rebuild a manager
 * to check that its values were saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.PlayerPrefs;
using static Xunit.Assert;

public class MenuTests : GameTest
{
    /// <summary>
    /// The three starting colours, one per customisable player. Colors() clones them, so a test
    /// that changes the manager's arrays leaves these values as they are for later comparisons.
    /// </summary>
    static readonly Color[] Originals = { Color.red, Color.green, Color.blue };
    static PlayerCountManager Pcm => PlayerCountManager.instance;
    static ColorManager Cm => ColorManager.instance;

    /// <summary>
    /// These fields hold the controls built by Menu(), so tests can drive them directly and read
    /// back what they show.
    /// </summary>
    Toggle bots, shields, crystals; Slider botCount, time, volume; TextMeshProUGUI botText, timeText; GameObject[] figures;
    MapSelectionButton[] maps; Button play; Dictionary<string, float> mixer; SoundOnOffMixer sound;
    PlayerCustomizationScript custom; PlayerCustomizationSelection select; ColorPicker picker;

    const string Info = "Min. Number Of Players+Bots: ";
    static T Make<T>(Action<T> set) where T : Component => Build.Make(typeof(T).Name, set);
    static T Ui<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();
    static Button Click(Action a) { Button b = Ui<Button>(); b.onClick.AddListener(a); return b; }
    static void Press(Component c) => c.GetComponent<Button>().onClick.Invoke();
    static Slider Range(float max) { Slider s = Ui<Slider>(); s.maxValue = max; return s; }
    /// <summary>
    /// Counts the menu figures that are active. With bots on and a bot count of 6 this is 6, and
    /// with bots off it is 1.
    /// </summary>
    int Shown => figures.Count(g => g.activeSelf);
    float Fx => mixer["EffectsVolume"];
    /// <summary>
    /// Expects exactly one analytics event and returns its EffectsVolume entry. Single() fails the
    /// test if no event or more than one event was sent.
    /// </summary>
    object Sent => Analytics.Events.Single().Data["EffectsVolume"];
    Sprite Icon => sound.GetComponent<Image>().sprite;
    /// <summary>
    /// One character per map button: 'v' when only the check mark is active, 'x' when only the
    /// cross is active, and '?' when both or neither are active. For example, maps 0 and 2 unticked
    /// give "xvx".
    /// </summary>
    string Marks => string.Concat(maps.Select(b => b.crossImage.activeSelf == b.checkMarkImage.activeSelf ? '?' : b.crossImage.activeSelf ? 'x' : 'v'));
    (bool, bool, string) Ends => (select.previousButton.interactable, select.nextButton.interactable, select.displayText.text);

    /// <summary>
    /// Registers a fresh ColorManager with three colours and three weapon sprites. The colours are
    /// cloned, so rebuilding it later starts from the originals plus whatever was saved.
    /// </summary>
    static void Colors() => Make<ColorManager>(c =>
    {
        c.originalColors = (Color[])Originals.Clone(); c.playerColors = (Color[])Originals.Clone(); c.playerWeapons = new[] { new Sprite(), new Sprite(), new Sprite() };
    });

    /// <summary>
    /// Three scenes named Map0 to Map2, with an allowed flag for each. The test expects the manager
    /// to fill in the flags itself.
    /// </summary>
    static MapSelectionManager Maps() => Make<MapSelectionManager>(t => { t.allAvailableGameScenes = Enumerable.Range(0, 3).Select(i => new SceneObject("Map" + i)).ToArray(); t.allowedGameScenes = new bool[3]; });

    // the menu scene, UI events wired to their handlers
    void Menu()
    {
        // The PlayerCountManager comes first because the selection components built after it write
        // into it.
        Make<PlayerCountManager>(null);
        figures = Enumerable.Range(0, 10).Select(_ => new GameObject()).ToArray();
        Make<PlayerSelection>(p => p.menuPlayers = figures);
        botCount = Range(10);
        // The bot toggle sits on the BotSelection object, and the info text is kept in botText so
        // tests can read the "Min. Number Of Players+Bots" label.
        var b = Make<BotSelection>(b => { bots = b.gameObject.AddComponent<Toggle>(); b.mySlider = botCount; b.infoTextMesh = botText = Ui<TextMeshProUGUI>(); });
        bots.onValueChanged.AddListener(_ => b.HandleToggleSwitch());
        botCount.onValueChanged.AddListener(_ => b.HandleSliderValueChanged());
        time = Range(2);
        var g = Make<GameTimeSelection>(t =>
        {
            t.mySlider = time; t.myTextMesh = timeText = Ui<TextMeshProUGUI>();
            // The slider value is an index into both arrays: index 0 gives 30 and "30s", index 2
            // gives 90 and "1.5m", which is why the slider's maximum is 2.
            t.availableGameTimes = new[] { 30f, 60f, 90f }; t.textToDisplay = new[] { "30s", "1m", "1.5m" };
        });
        time.onValueChanged.AddListener(_ => g.UpdateGameTimeValues());
        var s = Make<AllowShieldToggle>(t => shields = t.myToggle = t.gameObject.AddComponent<Toggle>());
        shields.onValueChanged.AddListener(_ => s.HandleToggleSwitch());
        var c = Make<AllowAllCrystalsToggle>(t => crystals = t.myToggle = t.gameObject.AddComponent<Toggle>());
        crystals.onValueChanged.AddListener(_ => c.HandleToggleSwitch());
        var manager = Maps();
        // Each button's mapManagerMapID matches its index in the manager's scene array, and its
        // click toggles that map's allowed flag.
        maps = Enumerable.Range(0, 3).Select(i => Build.Make<MapSelectionButton>("Map" + i, b =>
        {
            b.mapManagerMapID = i; b.checkMarkImage = new GameObject("Check"); b.crossImage = new GameObject("Cross");
            b.gameObject.AddComponent<Button>().onClick.AddListener(b.SwitchMapSelection);
        })).ToArray();
        play = Click(manager.LoadRandomAllowedMap);
        Colors();
        picker = Ui<ColorPicker>();
        custom = Make<PlayerCustomizationScript>(s => { s.myBodyImages = new[] { Ui<Image>(), Ui<Image>() }; s.myWeaponImage = Ui<Image>(); s.colorPicker = picker; });
        // A colour change in the picker only previews on the customisation images. Nothing reaches
        // the ColorManager's player colours until ApplyChanges.
        picker.onValueChanged.AddListener(_ => custom.ChangePlayerColor());
        select = Make<PlayerCustomizationSelection>(s =>
        {
            // With maxPlayerID 2, the selection covers three players, shown as "Player 1" to
            // "Player 3".
            s.maxPlayerID = 2; s.customizationScript = custom; s.displayText = Ui<TextMeshProUGUI>();
            s.previousButton = Click(s.PreviousPlayer); s.nextButton = Click(s.NextPlayer);
        });
        // The sound button and the volume slider share one mixer, so both effects and music volume
        // can be read from its parameters.
        AudioMixer m = new AudioMixer();
        sound = Make<SoundOnOffMixer>(s =>
        {
            s.myMixer = m; s.soundOnSprite = new Sprite(); s.soundOffSprite = new Sprite();
            s.gameObject.AddComponent<Image>(); s.gameObject.AddComponent<Button>().onClick.AddListener(s.SwitchSound);
        });
        var v = Make<SoundOnOffMixerSlider>(s => { s.myMixer = m; s.variableNameOnMixer = "Music"; volume = s.mySlider = Ui<Slider>(); });
        volume.onValueChanged.AddListener(_ => v.ChangeSoundVolumeWithSlider());
        mixer = m.parameters;
        // One step lets the components run their start-up code, which restores saved preferences
        // before the test checks anything.
        Engine.Step();
    }

    [Fact]
    public void BotsAreRestoredSavedAndShown()
    {
        Menu();
        // Some values are only applied after about a second, so this waits 1.1 s. With no saved
        // preferences, bots default to on with a count of 6.
        Engine.RunSeconds(1.1f);
        Equal((true, true, 6f, Info + 6, 6), (bots.isOn, Pcm.botEnabled, botCount.value, botText.text, Shown));
        botCount.value = 8;
        // Moving the slider to 8 saves BotCount, updates the manager, the figures and the label
        // together.
        Equal((8, 8, 8, Info + 8), (GetInt("BotCount"), Pcm.minPlayersBotFillCount, Shown, botText.text));
    }

    [Fact]
    public void GameTimeSliderPicksTheTime()
    {
        Menu();
        // With no saved GameTimer, the middle index 1 is chosen, giving 60 s and "1m".
        Equal((60f, "1m"), (Pcm.timeForGame, timeText.text));
        time.value = 2;
        Equal((90f, "1.5m", 2), (Pcm.timeForGame, timeText.text, GetInt("GameTimer")));
    }

    [Fact]
    public void ShieldAndCrystalTogglesSetTheMatch()
    {
        Menu();
        foreach (bool on in new[] { false, true })
        {
            shields.isOn = crystals.isOn = on;
            // Both preferences are saved as 0 or 1, so their sum is 0 when both toggles are off
            // and 2 when both are on.
            Equal((on, on, on ? 2 : 0), (Pcm.allowShields, Pcm.allCrystals, GetInt("ShieldAllowed") + GetInt("CrystalsAllowed")));
        }
    }

    [Fact]
    public void MapButtonsFlipTheirMapAndAllowedMapsLoad()
    {
        Menu();
        Equal("vvv", Marks);
        Press(maps[0]);
        Press(maps[2]);
        // The default of 1 passed to GetInt means a 0 here proves the flag for map 2 was actually
        // written.
        Equal(("xvx", 0), (Marks, GetInt("AllowedGameScenes2", 1)));
        // With only Map1 allowed, every random pick must land on it. Six tries make a wrong pick
        // likely to show up.
        for (int i = 0; i < 6; i++) { play.onClick.Invoke(); Equal("Map1", Engine.activeScene); }
        // A second manager built from scratch reads the saved flags, so it too can only choose
        // Map1.
        Maps().LoadRandomAllowedMap();
        Equal("Map1", Engine.activeScene);
    }

    [Fact]
    public void PickedColourIsAppliedSavedAndLoaded()
    {
        Menu();
        Press(select.nextButton);
        // The next button moves to index 1, so the label reads "Player 2" and the weapon image
        // takes that player's sprite.
        Equal(("Player 2", Cm.playerWeapons[1]), (select.displayText.text, custom.myWeaponImage.sprite));
        picker.CurrentColor = Color.cyan;
        // Until changes are applied, the body image shows cyan while the saved player colour stays
        // green.
        Equal((Color.cyan, Color.green), (custom.myBodyImages[1].color, Cm.GetPlayerColor(1)));
        custom.ApplyChanges();
        // The colour is stored as a hex string with alpha, under a key built from the player
        // index.
        Equal("#00FFFFFF", GetString("ColorPlayer1"));
        UnityEngine.Object.Destroy(Cm.gameObject);
        Engine.Step();
        Colors();
        // After the old ColorManager is destroyed, a rebuilt one loads the saved cyan for player 1
        // and keeps the other two original colours.
        Equal(new[] { Color.red, Color.cyan, Color.blue }, Cm.playerColors);
    }

    [Fact]
    public void SoundButtonAndSliderDriveTheMixer()
    {
        Menu();
        // Sound starts on, with effects at 1 and the music slider ranging from -80 to 20.
        Equal((sound.soundOnSprite, 1f, -80f, 20f, 1f), (Icon, Fx, volume.minValue, volume.maxValue, mixer["Music"]));
        Press(sound);
        // Turning sound off sets the effects to -90, saves SoundOn as 0 and sends one analytics
        // event with "Off".
        Equal((sound.soundOffSprite, -90f, 0, "Off"), (Icon, Fx, GetInt("SoundOn", 1), Sent));
        volume.value = -30;
        Equal((-30f, -30f), (mixer["Music"], GetFloat("SoundVolume")));
    }

    [Fact]
    public void RemoteOnlineSwitchOpensPanels()
    {
        // Two panels with animators: one should open while online mode is active, the other while
        // it is not.
        Animator on = Ui<Animator>(), off = Ui<Animator>();
        Make<RemoteOnlineModeActive>(r => { r.isEnabledWhenOnlineModeActive = true; r.objectsToEnableOrDisable = new[] { on.gameObject }; });
        Make<RemoteOnlineModeActive>(r => r.objectsToEnableOrDisable = new[] { off.gameObject });
        (bool, bool) Open() => (on.GetBool("isOpen"), off.GetBool("isOpen"));
        Engine.RunSeconds(0.5f);
        // At 0.5 s neither panel has reacted yet. By 1.1 s the inactive-mode panel is open, so
        // online mode counts as off until a remote update arrives.
        Equal((false, false), Open());
        Engine.RunSeconds(0.6f);
        Equal((false, true), Open());
        RemoteSettings.HostUpdate(new Dictionary<string, object> { ["OnlineModeActive"] = true });
        // A remote update switching online mode on swaps which panel is open.
        Equal((true, false), Open());
        foreach (var r in UnityEngine.Object.FindObjectsOfType<RemoteOnlineModeActive>()) UnityEngine.Object.Destroy(r.gameObject);
        Engine.Step();
        RemoteSettings.HostUpdate(new Dictionary<string, object> { ["OnlineModeActive"] = false });
        // Once the components are destroyed, a later remote update no longer changes the panels.
        Equal((true, false), Open());
    }

    [Fact]
    public void PlatformOnlyObjectsAreHidden()
    {
        foreach (bool android in new[] { true, false })
        {
            Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.IPhonePlayer;
            // Each pass builds new components under the chosen platform and checks which of the
            // two objects stays active.
            Component a = Make<DisableIfNotAndroid>(null), i = Make<DisableButtonIfNotIOS>(null);
            Engine.Step();
            Equal((android, !android), (a.gameObject.activeSelf, i.gameObject.activeSelf));
        }
    }

    [Fact]
    public void SavedPreferencesRestoreEachControl()
    {
        // Presetting these keys to 0 turns off bots, shields and crystals, picks time index 0 and
        // disallows map 1.
        foreach (var k in new[] { "BotsEnabled", "GameTimer", "ShieldAllowed", "CrystalsAllowed", "AllowedGameScenes1" }) SetInt(k, 0);
        SetInt("BotCount", 3); SetFloat("SoundVolume", -20);
        Menu();
        // The bot count and label are restored straight away, before the 1.1 s wait the toggles
        // need.
        Equal((3f, Info + 3, false), (botCount.value, botText.text, Pcm.botEnabled));
        Engine.RunSeconds(1.1f);
        False(bots.isOn || botCount.interactable || shields.isOn || crystals.isOn || Pcm.allowShields || Pcm.allCrystals);
        // With bots off, only one figure shows. Time index 0 gives 30 s, and the saved -20 reaches
        // both the volume slider and the Music parameter.
        Equal((1, 30f, "30s", -20f, -20f), (Shown, Pcm.timeForGame, timeText.text, volume.value, mixer["Music"]));
        Equal("vxv", Marks);
        Empty(Engine.Errors);
    }

    [Fact]
    public void BotSliderOnlyWorksWhileBotsAreOn()
    {
        Menu();
        foreach (bool on in new[] { false, true })
        {
            bots.isOn = on;
            // Turning bots off disables the slider and shows one figure. Turning them on again
            // shows 6, the default count.
            Equal((on, on, on ? 1 : 0, on ? 6 : 1), (botCount.interactable, Pcm.botEnabled, GetInt("BotsEnabled"), Shown));
        }
    }

    [Fact]
    public void NoAllowedMapLoadsTheFirst()
    {
        Menu();
        // Pressing every map button unticks all three maps.
        Array.ForEach(maps, Press);
        Press(play);
        // With no allowed map, Play falls back to the first scene.
        Equal("Map0", Engine.activeScene);
    }

    [Fact]
    public void ColourSelectionStopsAtBothEnds()
    {
        Menu();
        // Pressing Previous at the first player does nothing and leaves Previous disabled. Three
        // Next presses from there stop at the third player with Next disabled.
        Press(select.previousButton);
        Equal((false, true, "Player 1"), Ends);
        for (int i = 0; i < 3; i++) Press(select.nextButton);
        Equal((true, false, "Player 3"), Ends);
    }

    [Fact]
    public void PendingColoursAreDiscardedOrReset()
    {
        Menu();
        picker.CurrentColor = Color.yellow;
        // Discarding returns the pending colour for player 0 to its current red.
        custom.DiscardAllChanges();
        Equal(Color.red, Cm.GetCustomizeColor(0));
        picker.CurrentColor = Color.cyan;
        custom.ApplyChanges();
        custom.ResetChanges();
        // ResetChanges puts the pending colour and the picker back to the original red, while the
        // applied cyan stays until the next ApplyChanges.
        Equal((Color.red, Color.red, Color.cyan), (Cm.GetCustomizeColor(0), picker.CurrentColor, Cm.GetPlayerColor(0)));
        custom.ApplyChanges();
        // Applying after a reset restores all three original colours.
        Equal(Originals, Cm.playerColors);
    }

    [Fact]
    public void SoundSwitchesBackOn()
    {
        // A saved SoundOn of 0 makes the menu start muted, with effects at -90 and the off icon.
        SetInt("SoundOn", 0);
        Menu();
        Equal((-90f, sound.soundOffSprite), (Fx, Icon));
        Press(sound);
        Equal((1f, sound.soundOnSprite, 1, "On"), (Fx, Icon, GetInt("SoundOn"), Sent));
    }
}
