/*
 * Plays a whole local match with no one at the controls. It resets the engine, builds the local
 * scene with pickups, then steps frame by frame while pressing the two players' control buttons at
 * fixed frame intervals. After every step, Watch compares players, score texts, the time-left text
 * and the end flag with what it last printed, and prints only the changes. It keeps that memory in
 * the shared seen dictionary. The loop stops 120 frames after DeathManager reports the game ended,
 * and a summary of animators, bots, panels, the ad counter, analytics and logged exceptions
 * follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using Object = UnityEngine.Object;

/// <summary>A local match run to its end: the two players press their buttons on a schedule; each change is printed.</summary>
public static class LocalMatch
{
    /// <summary>
    /// Last value noted per key. Keys are mixed: player, score-text and death-manager objects, the
    /// dictionary itself for the end flag, and player names as strings, which let a new player
    /// object with a known name count as a respawn.
    /// </summary>
    static readonly Dictionary<object, string> seen = new Dictionary<object, string>();

    public static void Run()
    {
        Engine.Reset();
        seen.Clear();
        Console.WriteLine("Local match: 2 players, bots up to 4, 40 s, pickups and portals; P1 presses every 2.5 s, P2 every 4.2 s");
        LocalScene.Create(2, true, 4, 40);
        LocalScene.Pickups();
        Engine.RunSeconds(1);
        Watch();
        // The scene waits paused here; PlayerControlButton sets timeScale to 1 on the first press.
        Console.WriteLine("waiting paused (timeScale " + Time.timeScale + ") for the first press");
        // Sorted by controlID so buttons[0] and buttons[1] are the two lowest IDs, whatever order
        // FindObjectsOfType returns.
        PlayerControlButton[] buttons = Object.FindObjectsOfType<PlayerControlButton>().OrderBy(b => b.controlID).ToArray();
        // over stays 0 until the game has ended, then grows by one per frame; frame 0 presses both
        // buttons, which also starts the paused match.
        for (int frame = 0, over = 0; over < 120; frame++, over += DeathManager.instance.gameHasEnded ? 1 : 0)
        {
            // Button 0 is pressed at frames 0, 150, 300 and so on, button 1 at 0, 250, 500; no
            // presses happen once the match is over.
            if (over == 0 && frame % 150 == 0) Press(buttons[0]);
            if (over == 0 && frame % 250 == 0) Press(buttons[1]);
            Engine.Step();
            Watch();
        }
        Console.WriteLine("All idle: " + Players().All(p => p.GetComponent<Animator>().currentState == "Player_Idle") + "; bots moving: " + Object.FindObjectsOfType<BotMovement>().Count(b => b.enabled) + "; game-over playlist on: " + GameObject.Find("GameOverPlaylist").activeSelf);
        GameObject panel = GameObject.Find("StatisticsPanel");
        Console.WriteLine("Statistics panel open: " + panel.GetComponent<Animator>().GetBool("isOpen") + "; "
            + string.Join("; ", panel.GetComponent<StatisticsPanel>().killedPlayerTexts.Select(t => t.text)));
        Console.WriteLine("Games counted for an ad: " + ShowAdAfterGame.Instance.currentScore + " of " + ShowAdAfterGame.Instance.requiredScore
            + "; analytics events: " + string.Join(", ", Analytics.Events.Select(e => e.Name)));
        Console.WriteLine("Stains on the arena: " + GameObject.Find("Arena").GetComponentsInChildren<StainLayer>().Length
            + "; exceptions logged: " + Engine.Errors.Count);
    }

    static void Press(PlayerControlButton button)
    {
        // The press targets the living player whose playerID matches the button; with none,
        // nothing is printed but the press still reaches the button.
        PlayerMovement p = Players().FirstOrDefault(m => m.playerID == button.controlID && !m.isDead);
        bool flipped = p && p.gravitySwitched;
        button.OnPointerDown(null);
        // An unchanged gravitySwitched after the press means the flip did not happen; isFree tells
        // whether the player was in the air or caught.
        if (p && p.gravitySwitched == flipped) Print(Name(p) + " presses: flip refused" + (p.isFree ? " (in the air)" : " (caught)"));
    }

    static void Watch()
    {
        PlayerMovement[] all = Players();
        foreach (PlayerMovement p in all)
        {
            string state = p.isDead ? "out" : !p.isFree ? "caught" : p.gravitySwitched ? "up to the wall" : "down to the disc";
            // The catcher is taken as the player now hitting someone whose kill area is nearest to
            // p.
            PlayerMovement by = all.Where(q => q.isHittingSomeone).OrderBy(q => Vector3.Distance(q.myKillArea.position, p.transform.position)).FirstOrDefault();
            // The arguments are built before Note stores the new state, so seen[p] still holds the
            // previous one: leaving caught prints nothing, and going out after the game has ended
            // is silent.
            Note(p, state, !seen.ContainsKey(p) ? Name(p) + (seen.ContainsKey(Name(p)) ? " respawns" : " spawns")
                : state == "caught" ? (by ? Name(by) : "?") + " catches " + Name(p)
                : state == "out" ? (DeathManager.instance.gameHasEnded ? null : Name(p) + " is out")
                : seen[p] == "caught" ? null : Name(p) + " flips " + state);
            // Marks the name so a later object with it prints respawns.
            seen[Name(p)] = "";
        }
        // Keyed on the component, so each score text prints whenever its text changes.
        foreach (PlayerScoreText s in Object.FindObjectsOfType<PlayerScoreText>()) Note(s, s.scoreText.text, "P" + (s.playerID + 1) + ": " + s.scoreText.text);
        string left = GameObject.Find("TimeLeftText").GetComponent<TextMeshPro>().text;
        Note(DeathManager.instance, left, left == "" ? null : "time left: " + left);
        // The dictionary serves as a key no other entry uses; the first call stores False silently
        // and the end prints once.
        Note(seen, DeathManager.instance.gameHasEnded + "", DeathManager.instance.gameHasEnded ? "the match ends" : null);
    }

    static PlayerMovement[] Players() { return Object.FindObjectsOfType<PlayerMovement>(); }

    /// <summary>
    /// playerID 0 gives P1; a negative playerID is a bot named from its BotMovement botID, so botID
    /// 2 gives Bot3.
    /// </summary>
    static string Name(PlayerMovement p) { return p.playerID >= 0 ? "P" + (p.playerID + 1) : "Bot" + (p.GetComponent<BotMovement>().botID + 1); }

    /// <summary>Prints the line when the value under the key changes.</summary>
    static void Note(object key, string value, string line)
    {
        // The first value for a key is stored even when line is null, so later identical values
        // stay silent.
        if (seen.TryGetValue(key, out string old) && old == value) return;
        seen[key] = value;
        if (line != null) Print(line);
    }

    /// <summary>
    /// Time.time 3.5 prints as "  3.50" before the line.
    /// </summary>
    static void Print(string line) { Console.WriteLine(Time.time.ToString("F2").PadLeft(6) + "  " + line); }
}
