/*
 * Checks the small gameplay and UI behaviours one component at a time. Each test builds components
 * on fresh objects, runs the engine for some frames or seconds, and compares positions, rotations,
 * colours and texts. Make names each object after its component type and can parent it, Many
 * builds a batch for statistical checks, and Near compares vectors within a distance. Frames and
 * seconds are converted at 60 frames per second, as in the 10/60f split of one second in the mover
 * test. Random behaviours are checked against ranges rather than exact values.
 */
using System.Linq;
using ExitGames.UtilityScripts;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests : GameTest
{
    static T Make<T>(System.Action<T> set = null, Transform parent = null) where T : Component => Build.Make(typeof(T).Name, set, parent);
    static T[] Many<T>(int n) where T : Component => Enumerable.Range(0, n).Select(i => Make<T>()).ToArray();
    /// <summary>
    /// Fails with both vectors in the message when they are at least `by` apart. The default of
    /// 0.001 absorbs float rounding.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float by = 1e-3f) { Assert.True(Vector3.Distance(want, got) < by, want + " != " + got); }
    static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

    /// <summary>
    /// These inactive objects stand for things that a timer or wait enables later.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void CameraFollowsThePlayerAndAShakeEndsAtTheOrigin()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        // The shaker starts at (5, 5) and the camera is its child. The first check shows that the
        // shaker returns to the origin while not shaking.
        var shaker = Make<ScreenShaker>(s => s.transform.position = V(5, 5));
        var cam = Make<FollowObject>(f => f.transform.position = V(4, 4, -10), shaker.transform);
        Engine.Step();
        Near(Vector3.zero, shaker.transform.position);
        player.transform.position = V(10, -3);
        Engine.RunSeconds(2);
        // 14 and 1 are the player's 10 and -3 plus the camera's starting offset of 4 on each axis.
        // After two seconds the camera approaches from below, within 1 on x and 0.3 on y.
        Assert.InRange(14 - cam.transform.position.x, 0f, 1f);
        Assert.InRange(1 - cam.transform.position.y, 0f, 0.3f);
        shaker.ShakeScreen(0.5f, 0.7f);
        Engine.Step(10);
        // Ten frames into a half-second shake, the shaker is off the origin but within the 0.7
        // passed as the second argument. The next half second ends the shake at the origin.
        Assert.InRange(shaker.transform.position.magnitude, 0.001f, 0.7f);
        Engine.RunSeconds(0.5f);
        Near(Vector3.zero, shaker.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MoversMoveTurnAndScaleFrameByFrame()
    {
        var platform = Make<MovingPlatform>(p => { p.randomizeStartOffset = false; p.transform.position = V(1, 2); });
        var mover = Make<MoveInDirection>(m => { m.tag = "Player"; m.direction = Vector3.right; m.speed = 1; });
        var asleep = Make<MoveInDirection>(m => { m.tag = "Player"; m.speed = 1; });
        var other = Make<MoveInDirection>(m => m.speed = 1);
        asleep.gameObject.SetActive(false);
        Make<SetMoveInDirectionSpeed>();
        Transform target = new GameObject("Target").transform;
        target.position = V(3, 4);
        var seeker = Make<MoveToTarget>(m => { m.target = target; m.speed = 2; });
        var orbiter = Make<OrbitAroundObject>(o => { o.objectToOrbit = target; o.speed = 90; o.transform.position = V(5, 4); });
        var spinner = Make<RotateAround>(r => r.direction = Vector3.forward);
        var upright = Make<KeepInitialRotation>(null, spinner.transform);
        var tilted = Make<KeepZRotation>(k => k.transform.rotation = Quaternion.Euler(0, 0, 30), spinner.transform);
        var body = Make<Rigidbody2D>(b => b.velocity = new Vector2(6, 8));
        body.gameObject.AddComponent<LimitVelocity>();
        var pulse = Make<SizePingPong>();

        // Ten frames turn the spinner 50 degrees, 5 per frame. Meanwhile the KeepInitialRotation
        // child stays at zero and the KeepZRotation child keeps its 30 degrees. LimitVelocity cuts
        // the velocity (6, 8), of length 10, to (3, 4), of length 5, in the same direction.
        Engine.Step(10);
        Assert.Equal(50, spinner.transform.rotation.eulerAngles.z, 2);
        Near(Vector3.zero, upright.transform.rotation.eulerAngles);
        Assert.Equal(30, tilted.transform.rotation.eulerAngles.z, 2);
        Near(V(3, 4), body.velocity);
        // With the ten frames above, this makes one second at 60 frames per second, the time the
        // checks below are worked out for.
        Engine.RunSeconds(1 - 10 / 60f);
        Near(V(1, 6), platform.transform.position);
        // SetMoveInDirectionSpeed gives 14 to every mover tagged Player, the inactive one
        // included, and leaves the untagged one at 1. The active tagged mover then covers 14 units
        // in the second.
        Assert.Equal(new[] { 14f, 14f, 1f }, new[] { mover.speed, asleep.speed, other.speed });
        Near(V(14, 0), mover.transform.position);
        // Moving 2 units toward (3, 4), which is 5 away, covers 2/5 of the way and ends at (1.2,
        // 1.6). The orbiter starts 2 to the right of the target, and a quarter turn at 90 degrees
        // per second puts it 2 above, at (3, 6), with its own rotation unchanged.
        Near(V(1.2f, 1.6f), seeker.transform.position);
        Near(V(3, 6), orbiter.transform.position);
        Near(Vector3.zero, orbiter.transform.rotation.eulerAngles);
        Near(Vector3.one * 1.1f, pulse.transform.localScale);
        Engine.RunSeconds(2);
        // The remaining 3 units take 1.5 seconds at speed 2, so two seconds end on the target.
        Near(target.position, seeker.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RandomStartsStayInTheirRanges()
    {
        AudioClip[] clips = { new AudioClip(), new AudioClip() };
        var coins = Many<RandomDisableOnStart>(100);
        var turned = Many<RandomStartRotation>(20);
        var tilted = Many<RandomStartRotationDimension>(20);
        var moved = Make<RandomStartTranslation>(t => t.transform.position = V(10, 10, 1));
        var pitch = Make<AudioSource>(a => a.gameObject.AddComponent<PitchVariation>().keepSwitching = true);
        var picked = Make<AudioSource>(a => a.gameObject.AddComponent<SelectRandomAudioClip>().availableClips = clips);
        Engine.Step();

        // About half of the 100 coins stay active, and the range 35 to 65 allows for chance.
        Assert.InRange(coins.Count(c => c.gameObject.activeSelf), 35, 65);
        float[] z = turned.Select(t => t.transform.rotation.eulerAngles.z).ToArray();
        // Each turned object's angle is a whole degree to two decimals.
        Assert.All(z, a => Assert.Equal(Mathf.RoundToInt(a), a, 2));
        // Adding 30 and taking the rest mod 360 maps angles from -30 to 30 (stored as 330 to 360
        // or 0 to 30) into 0 to 60. For example, 350 gives 20.01 and passes, while 40 gives 70.01
        // and fails. The extra 0.01 and 0.02 allow for rounding.
        Assert.All(tilted, t => Assert.True((t.transform.rotation.eulerAngles.z + 30.01f) % 360 <= 60.02f));
        Vector3 offset = moved.transform.position - V(10, 10, 1);
        // The offset is at most 4 on x and y, leaves z at 1 and is not zero.
        Assert.True(Mathf.Abs(offset.x) <= 4 && Mathf.Abs(offset.y) <= 4 && offset.z == 0 && offset != Vector3.zero);
        float first = pitch.pitch;
        Engine.RunSeconds(0.5f);
        // With keepSwitching, the pitch changes within half a second, and both values stay within
        // 5 percent of 1.
        Assert.NotEqual(first, pitch.pitch);
        Assert.All(new[] { first, pitch.pitch }, p => Assert.InRange(p, 0.95f, 1.05f));
        Assert.Contains(picked.clip, clips);
        // The chosen clip is one of the two given, and it is the one playing.
        Assert.True(picked.isPlaying && picked.lastPlayedClip == picked.clip);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimersDestroyDisableEnableAndPanelsOpenAndClose()
    {
        GameObject hidden = Hidden("Hidden");
        var doomed = Make<WaitAndDestroy>();
        var frozen = Make<Animator>(a => a.gameObject.AddComponent<WaitAndDisableAnimator>().secondsToWait = 2);
        Make<WaitAndEnableObject>(w => { w.waitingTime = 1; w.objectsToEnable = new[] { hidden }; });
        var panel = Make<Animator>(a =>
        {
            var m = a.gameObject.AddComponent<AnimationManager>();
            m.isOpenOnStart = m.closeAfterStart = true;
            m.waitingTimeOnStart = 1;
            m.waitingTimeToClose = 3;
        });
        panel.AddStateBehaviour("Idle", new SetIdleIndex { maxIndex = 3 });
        var kept = Make<BehaviourDontDestroyOnLoad>();

        Engine.RunSeconds(0.9f);
        // At 0.9 seconds nothing timed for one second has fired. A destroyed object tests false,
        // so at 1.1 the checks show the object destroyed, the hidden one enabled and the panel
        // open, while the animator waiting 2 seconds is still enabled.
        Assert.True(doomed && !hidden.activeSelf && !panel.GetBool("isOpen"));
        Engine.RunSeconds(0.2f);
        Assert.True(!doomed && hidden.activeSelf && panel.GetBool("isOpen") && frozen.enabled);
        Engine.RunSeconds(1);
        // At 2.1 seconds the 2-second wait has disabled the animator.
        Assert.False(frozen.enabled);
        Engine.RunSeconds(1);
        // By 3.1 seconds the panel set to close after start is closed again.
        Assert.False(panel.GetBool("isOpen"));
        // Thirty plays of Idle pick random indices below maxIndex 3, and all of 0, 1 and 2 must
        // occur. The query runs when the assertion enumerates it.
        var idle = Enumerable.Range(0, 30).Select(i => { panel.Play("Idle"); return panel.GetInteger("IdleIndex"); });
        Assert.Equal(new[] { 0, 1, 2 }, idle.Distinct().OrderBy(i => i));
        SceneManager.LoadScene("Menu");
        // Loading a scene destroys the hidden object and the panel, which then test false, but not
        // the object marked to survive loads.
        Assert.True(kept && !hidden && !panel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UiHelpersOutlineCountScrollHoverAndSpawn()
    {
        var sprite = Make<SpriteRenderer>(s => s.gameObject.AddComponent<SpriteOutline>().color = Color.red);
        var fps = Make<FPSCounter>();
        var fpsText = Make<TextMeshProUGUI>(null, fps.transform);
        var list = Make<ScrollRect>();
        var button = Make<ButtonInsideScrollList>(null, list.transform);
        var label = Make<TextButtonTransition>(t => t.NormalColor = Color.cyan);
        Font font = new Font { material = new Material() };
        Make<Benchmark03>(b => b.NumberOfNPC = 3);
        Make<Benchmark03>(b => { b.NumberOfNPC = 2; b.SpawnType = 1; b.TheFont = font; });
        // Time scale is 0 for the 120 frames, yet the counter below still reports 60 fps, which is
        // 1000 / 60 = 16.7 ms per frame.
        Time.timeScale = 0;
        Engine.Step(120);

        var block = new MaterialPropertyBlock();
        sprite.GetPropertyBlock(block);
        // The outline is written through the renderer's property block: 1 and red while the
        // component is enabled, 0 once it is disabled.
        Assert.True(block.GetFloat("_Outline") == 1 && block.GetColor("_OutlineColor") == Color.red);
        sprite.GetComponent<SpriteOutline>().enabled = false;
        sprite.GetPropertyBlock(block);
        Assert.Equal(0f, block.GetFloat("_Outline"));
        Assert.Equal("0016.7 ms (60 fps)", fpsText.text);
        ((IPointerDownHandler)button).OnPointerDown(null);
        // Pressing a button inside the list stops the list's movement once and disables the list
        // until release.
        Assert.True(list.stopMovementCount == 1 && !list.enabled);
        ((IPointerUpHandler)button).OnPointerUp(null);
        Assert.True(list.enabled);
        label.OnPointerEnter(null);
        // Hovering turns the text black, and leaving restores the NormalColor set above.
        Assert.Equal(Color.black, label.GetComponent<Text>().color);
        label.OnPointerExit(null);
        Assert.Equal(Color.cyan, label.GetComponent<Text>().color);
        // The first benchmark spawns 3 TextMeshPro objects showing @ at size 96 in yellow. The
        // second, with SpawnType 1, spawns 2 TextMesh objects that use the given font's material.
        Assert.Equal(3, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@" && t.fontSize == 96 && t.color == new Color(1, 1, 0)));
        Assert.Equal(2, Object.FindObjectsOfType<TextMesh>().Count(m => m.text == "@" && m.GetComponent<Renderer>().sharedMaterial == font.material));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FollowMovesAnAxisOnlyOnceItsGapPassesTheMargin()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        var cam = Make<FollowObject>(f => f.transform.position = V(4, 4, -10));
        // With the camera's offset of 4, gaps of 0.9 on x and 0.25 on y leave it still for 30
        // frames. After the player moves to x 3, the camera heads toward 7 and after 60 frames is
        // 0.5 to 1 short. Its y stays exactly 4 because that gap is unchanged.
        player.transform.position = V(0.9f, 0.25f);
        Engine.Step(30);
        Near(V(4, 4, -10), cam.transform.position);
        player.transform.position = V(3, 0.25f);
        Engine.Step(60);
        Assert.InRange(7 - cam.transform.position.x, 0.5f, 1f);
        Assert.Equal(4f, cam.transform.position.y);
    }

    [Fact]
    public void ShakeLastsItsTimeAndANewShakeReplacesTheOld()
    {
        var shaker = Make<ScreenShaker>();
        shaker.ShakeScreen(5, 0.2f);
        Engine.Step();
        shaker.ShakeScreen(0.5f, 0.7f);
        // The first shake would last 5 seconds, but the second replaces it. After 29 more frames
        // the shaker still moves, and two frames later, just past 30 frames or 0.5 seconds, it is
        // at the origin.
        Engine.Step(29);
        Assert.InRange(shaker.transform.position.magnitude, 0.001f, 0.7f);
        Engine.Step(2);
        Near(Vector3.zero, shaker.transform.position);
    }

    [Fact]
    public void SpeedBoostsStackAndDecayToZero()
    {
        var mover = Make<MoveInDirection>(m => { m.direction = Vector3.right; m.speed = 1; });
        mover.AddTemporarySpeedBoost(2);
        mover.AddTemporarySpeedBoost(2);
        Engine.RunSeconds(1);
        // Two boosts of 2 stack to 4 and fall to 2 after one second, a decay of 2 per second,
        // reaching 0 after two seconds.
        Assert.Equal(2f, mover.temporarySpeedBoost, 3);
        Engine.RunSeconds(2);
        Assert.Equal(0f, mover.temporarySpeedBoost);
        // The distance is 1 unit per second for 3 seconds plus the area under the boost, which
        // falls from 4 to 0 over 2 seconds and adds 4. In total, 3 + 4 = 7.
        Near(V(7, 0), mover.transform.position, 0.1f);
    }

    [Fact]
    public void RealtimeWaitEnablesWhilePausedAndScaledWaitDoesNot()
    {
        GameObject realtime = Hidden("Realtime"), scaled = Hidden("Scaled");
        // With time scale 0, only the realtime wait fires at about one second. The scaled one
        // enables only after time scale is 1 again and another second has passed.
        Time.timeScale = 0;
        Make<WaitAndEnableObject>(w => { w.waitingTime = 1; w.useRealtime = true; w.objectsToEnable = new[] { realtime }; });
        Make<WaitAndEnableObject>(w => { w.waitingTime = 1; w.objectsToEnable = new[] { scaled }; });
        Engine.RunSeconds(0.9f);
        Assert.False(realtime.activeSelf);
        Engine.RunSeconds(0.2f);
        Assert.True(realtime.activeSelf && !scaled.activeSelf);
        Time.timeScale = 1;
        Engine.RunSeconds(1.1f);
        Assert.True(scaled.activeSelf);
    }
}
