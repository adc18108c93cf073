/*
 * Tests standalone gameplay and scenery scripts. Each test builds its own few objects with Add or
 * Music, advances time in frames through the World base class, and asserts on component state.
 * World's constructor clears the host and MainScript's static flags before each test, so nothing
 * carries over between tests. Most tests follow one order: Step once, change a single input such
 * as a cycle's currentNode or an audio time, then Step again and check the reaction. Since each
 * frame is 1/60 s, Step(30) is half a second of play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The scripts that work on their own, each on a small scene of its own.</summary>
public class ScriptTests : World
{
    /// <summary>
    /// Builds one object holding an AudioSource and a MusicLooper whose track list starts with
    /// exactly one clip of the given length. It returns the source and hands the looper back
    /// through out, so callers can add tracks or set nextTrack themselves.
    /// </summary>
    static AudioSource Music(float seconds, out MusicLooper looper)
    {
        GameObject music = new GameObject("Music");
        AudioSource source = music.AddComponent<AudioSource>();
        looper = music.AddComponent<MusicLooper>();
        looper.musicTracks = new List<MusicTrack> { new MusicTrack { clip = Scenes.Clip("Song", seconds) } };
        return source;
    }

    [Fact]
    public void TheLooperChainsTracksFadesAndPlaysVictoryOnce()
    {
        AudioSource source = Music(1, out MusicLooper looper);
        // Track 0 lasts 1 s and chains to track 1, which lasts 0.5 s and chains back to 0.
        looper.musicTracks[0].nextTrack = 1;
        looper.musicTracks.Add(new MusicTrack { clip = Scenes.Clip("Loop", 0.5f), nextTrack = 0 });
        looper.victoryMusic = Scenes.Clip("Victory", 0.5f);
        // After 30 frames (0.5 s) track 0 is still playing. The position is expected in samples at
        // 44100 a second, between 19845 and 22050.
        Step(30);
        Assert.Equal(0, looper.currentTrack);
        Assert.InRange(looper.currentPosition, 44100 * 0.45f, 44100 * 0.5f);
        // Not in the first second of a scene.
        looper.fadeOut = true;
        // The scene is only half a second old, so the fade request is expected to be dropped
        // within one frame and the volume left at 1.
        Step();
        Assert.False(looper.fadeOut);
        Assert.Equal(1, source.volume);

        // About 71 frames (roughly 1.18 s) have run, which is past the 1 s end of track 0, so the
        // chain has moved on to track 1.
        Step(40);
        Assert.Equal(1, looper.currentTrack);
        Step(30);
        Assert.Equal(0, looper.currentTrack);
        // The scene is now past its first second, so ten frames of fading should bring the volume
        // under 0.6.
        looper.fadeOut = true;
        Step(10);
        Assert.True(source.volume < 0.6f);

        // The victory clip lasts 0.5 s, so it is still playing 20 frames (0.33 s) after
        // SetVictory.
        looper.SetVictory();
        Step(20);
        Assert.True(looper.MusicPlaying());
        // By 40 frames (0.67 s) the clip has ended. The source still holds the victory clip, so
        // the looper has not gone back to its tracks.
        Step(20);
        Assert.False(looper.MusicPlaying());
        Assert.Same(looper.victoryMusic, source.clip);
        Assert.Equal(0, looper.currentTrack);
    }

    [Fact]
    public void TheMusicTimeGivesTheBeatToCyclesAndTheAnimator()
    {
        AudioSource source = Music(10, out MusicLooper looper);
        // The beat cycle reads the music source through MusicCycleScript. The child cycle follows
        // it through parentCycle, and MusicAnimTest passes the child's node into the Animator's
        // "Beat" integer.
        CycleManager beat = source.gameObject.AddComponent<CycleManager>();
        source.gameObject.AddComponent<MusicCycleScript>().musicSource = source;
        CycleManager child = Add<CycleManager>();
        child.parentCycle = beat;
        Animator anim = child.gameObject.AddComponent<Animator>();
        child.gameObject.AddComponent<MusicAnimTest>();
        Step();
        // The audio time is changed only after one frame has run, and node 7 is expected in all
        // three places.
        source.time = 3.7f;
        Step();
        Assert.Equal(7, beat.currentNode);
        Assert.Equal(7, child.currentNode);
        Assert.Equal(7, anim.GetInteger("Beat"));
        // A later time of 4.2 s is expected to wrap the beat back to node 0.
        source.time = 4.2f;
        Step();
        Assert.Equal(0, anim.GetInteger("Beat"));
    }

    [Fact]
    public void StrobesFlashOnBeatChangesAndBlocksTakeTheirMaterial()
    {
        CycleManager cm = Add<CycleManager>();
        MusicStrobe strobe = cm.gameObject.AddComponent<MusicStrobe>();
        strobe.mat = new Material();
        strobe.mat2 = new Material();
        strobe.startColor = new Color(0, 0, 0);
        strobe.flashColor = Color.white;
        Renderer block = Add<Renderer>();
        // After one frame the block is expected to share the strobe's first material as its own.
        block.gameObject.AddComponent<StrobeMatScript>();
        Step();
        Assert.Same(strobe.mat, block.material);

        // A change to node 1 flashes mat white on the next frame, and the following frame already
        // starts the fade back.
        cm.currentNode = 1;
        Step();
        Assert.Equal(Color.white, strobe.mat.GetColor("_Color"));
        Step();
        Assert.True(strobe.mat.GetColor("_Color").r < 1);
        // Sixty more frames bring both materials close to the black startColor.
        Step(60);
        Assert.True(strobe.mat.GetColor("_Color").r < 0.05f);
        Assert.True(strobe.mat2.GetColor("_Color").r < 0.05f);
        // Node 2 flashes the second material instead.
        cm.currentNode = 2;
        Step();
        Assert.Equal(Color.white, strobe.mat2.GetColor("_Color"));
    }

    [Fact]
    public void ALevelButtonSpringsBackWithoutRisingAboveItsStart()
    {
        Rigidbody2D rb = Add<Rigidbody2D>();
        rb.gravityScale = 0;
        rb.gameObject.AddComponent<LevelButtonScript>();
        Step();
        // Gravity is off, so only the script moves the body. It is pushed one unit down after its
        // first frame.
        rb.position = new Vector2(0, -1);
        float highest = -1;
        for (int i = 0; i < 120; i++)
        {
            Step();
            highest = Math.Max(highest, rb.position.y);
        }
        // highest starts at -1 and keeps the largest y over 120 frames. An exact 0 means the
        // button reached its start and never went past it.
        Assert.Equal(0, highest);
        Assert.Equal(0, rb.position.y, 0.05);
    }

    [Fact]
    public void ARotatingBlockTurnsTheShortWayToItsNode()
    {
        Rigidbody2D rb = Add<Rigidbody2D>();
        rb.gravityScale = 0;
        CycleManager cm = rb.gameObject.AddComponent<CycleManager>();
        RotatingBlock block = rb.gameObject.AddComponent<RotatingBlock>();
        // Going from 0 to 270 degrees, the short way is a 90-degree turn in the negative
        // direction.
        block.rotNodes = new float[] { 0, 270 };
        block.speed = 5;
        Step();
        cm.currentNode = 1;
        Step();
        // A negative angular velocity shows the turn through -90 was taken, not the long +270.
        Assert.True(rb.angularVelocity < 0);
        Step(120);
        // After two seconds the body is expected to report the node's own value, 270, within half
        // a degree.
        Assert.Equal(270, rb.rotation, 0.5);
    }

    [Fact]
    public void TheLightShiftsHueOnOddBeatsWhileActivatedAndRunsItsTriggers()
    {
        AudioSource source = Music(10, out MusicLooper looper);
        CycleManager cm = Add<CycleManager>();
        Light light = cm.gameObject.AddComponent<Light>();
        LightColorRandomizer randomizer = cm.gameObject.AddComponent<LightColorRandomizer>();
        randomizer.startColor = new Color(1, 0, 0);
        randomizer.activated = true;
        int fired = 0;
        // A timeStamp of 22050 samples is half a second at 44100 per sample-second.
        MusicTrigger trigger = new MusicTrigger { timeStamp = 22050, actions = new UnityEvent() };
        trigger.actions.AddListener(() => fired++);
        randomizer.musicTriggers = new List<MusicTrigger> { trigger };
        Step();
        // Node 1 is odd, so the hue moves away from pure red (hue 0) while saturation and value
        // stay at 1.
        cm.currentNode = 1;
        Step();
        Color first = light.color;
        Color.RGBToHSV(first, out float h, out float s, out float v);
        Assert.NotEqual(0, h);
        Assert.Equal(1, s, 0.001);
        Assert.Equal(1, v, 0.001);
        Step();
        // Node 2 is even, so the colour is left as it was. Node 3 is odd and shifts it again.
        cm.currentNode = 2;
        Step();
        Assert.Equal(first, light.color);
        cm.currentNode = 3;
        Step();
        Assert.NotEqual(first, light.color);
        // With activated off, even the odd node 5 leaves the colour unchanged.
        randomizer.activated = false;
        Color last = light.color;
        cm.currentNode = 5;
        Step();
        Assert.Equal(last, light.color);

        // About 46 frames (0.77 s) have run in total, past the half-second stamp, and the trigger
        // is expected to have fired exactly once.
        Step(40);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void MusicTriggersFireOnceAndRenderersFollowTheFlags()
    {
        AudioSource source = Music(10, out MusicLooper looper);
        MusicRenderTrigger renderTrigger = Add<MusicRenderTrigger>();
        int fired = 0;
        // A timeStamp of 44100 samples is one second of music. The listener counts each firing and
        // turns rendering on.
        MusicTrigger trigger = new MusicTrigger { timeStamp = 44100, actions = new UnityEvent() };
        trigger.actions.AddListener(() => { fired++; renderTrigger.SetRender(true); });
        renderTrigger.musicTriggers = new List<MusicTrigger> { trigger };
        Renderer hidden = Add<Renderer>(), shown = Add<Renderer>();
        hidden.gameObject.AddComponent<MusicRender>();
        shown.gameObject.AddComponent<MusicRender>().startVisible = true;
        // At 0.5 s the trigger has not fired, and the renderer without startVisible starts
        // disabled.
        Step(30);
        Assert.Equal(0, fired);
        Assert.False(hidden.enabled);
        // At about 1.17 s the trigger has fired once, and its SetRender(true) call has enabled the
        // hidden renderer.
        Step(40);
        Assert.Equal(1, fired);
        Assert.True(hidden.enabled);
        Step(10);
        Assert.Equal(1, fired);
        // Re-armed once the position falls back behind the time stamp.
        source.time = 0;
        // Seventy frames from time 0 carry the position past one second again, so the trigger
        // fires a second time.
        Step(70);
        Assert.Equal(2, fired);

        // SetRender(false) is expected to turn off even the renderer that started visible.
        renderTrigger.SetRender(false);
        Step();
        Assert.False(shown.enabled);
        // With SetAffectStarting(false), the startVisible renderer is expected back on while the
        // other stays off.
        renderTrigger.SetAffectStarting(false);
        Step();
        Assert.True(shown.enabled);
        Assert.False(hidden.enabled);
        // testingOn is expected to show the renderer that the flags had hidden.
        renderTrigger.testingOn = true;
        Step();
        Assert.True(hidden.enabled);
    }

    [Fact]
    public void APlatformLoopsThroughItsNodesAndAChildFollowsItsCycle()
    {
        Rigidbody2D rb = Add<Rigidbody2D>();
        // Kinematic bodies ignore gravity, so only the platform script moves them.
        rb.isKinematic = true;
        MovingPlatformScript platform = rb.gameObject.AddComponent<MovingPlatformScript>();
        // Node A stays at the origin where the platform starts, and node B is 4 units to its
        // right.
        platform.nodes = new[] { new GameObject("A").transform, new GameObject("B").transform };
        platform.nodes[1].position = new Vector3(4, 0, 0);
        platform.speed = 4;
        platform.acceleration = 10;
        CycleManager cycle = rb.gameObject.AddComponent<CycleManager>();
        Rigidbody2D follower = Add<Rigidbody2D>();
        follower.isKinematic = true;
        follower.gameObject.AddComponent<MovingPlatformScript>().nodes = new[] { new GameObject("C").transform, new GameObject("D").transform };
        follower.GetComponent<MovingPlatformScript>().nodes[1].position = new Vector3(0, 10, 0);
        follower.GetComponent<MovingPlatformScript>().speed = 4;
        follower.GetComponent<MovingPlatformScript>().acceleration = 10;
        // The follower has no cycle driver of its own. It takes its node from the platform's cycle
        // through parentCycle, moving toward D at y 10.
        follower.gameObject.AddComponent<CycleManager>().parentCycle = cycle;
        Step(2);
        Assert.Equal(1, cycle.currentNode);
        float farthest = 0, highest = 0;
        for (int i = 0; i < 120; i++)
        {
            Step();
            farthest = Math.Max(farthest, rb.position.x);
            highest = Math.Max(highest, follower.position.y);
        }
        // Within two seconds the platform comes within 0.4 of node B, and the follower has climbed
        // more than one unit.
        Assert.True(farthest > 3.6f);
        Assert.True(highest > 1);
        float nearest = farthest;
        for (int i = 0; i < 120; i++)
        {
            Step();
            nearest = Math.Min(nearest, rb.position.x);
        }
        // The next two seconds bring the platform back within 0.4 of node A, so the node sequence
        // loops.
        Assert.True(nearest < 0.4f);
    }

    [Fact]
    public void ABouncyBlockSpringsBackUnlessGravityTakesIt()
    {
        Rigidbody2D rb = Add<Rigidbody2D>();
        rb.gravityScale = 0;
        BouncyScript bouncy = rb.gameObject.AddComponent<BouncyScript>();
        Step();
        // The body is displaced down and tilted 30 degrees after its first frame.
        rb.position = new Vector2(0, -1);
        rb.rotation = 30;
        Step();
        // A single frame is expected to cut the 30-degree tilt to 10.
        Assert.Equal(10, rb.rotation, 0.5);
        Step(180);
        Assert.Equal(0, rb.position.y, 0.05);
        Assert.Equal(0, rb.rotation, 1.0);
        // The script's own gravity flag makes the block fall even though the body's gravityScale
        // is 0.
        bouncy.gravity = true;
        Step(30);
        Assert.True(rb.position.y < -0.5f);
    }

    [Fact]
    public void ATokenIsCollectedOnceAndLeavesAfterItsClip()
    {
        TokenScript token = Add<TokenScript>();
        token.clip = Scenes.Clip("Chime", 0.5f);
        AudioSource source = token.gameObject.AddComponent<AudioSource>();
        BoxCollider2D trigger = token.gameObject.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        int collected = 0;
        // The Animator's "Collected" trigger counts each collection and calls DestroyToken.
        token.gameObject.AddComponent<Animator>().OnTrigger("Collected", () => { collected++; token.DestroyToken(); });
        Rigidbody2D other = Add<Rigidbody2D>(0, 3);
        other.gravityScale = 0;
        other.gameObject.AddComponent<BoxCollider2D>();
        Step();
        // The other body is on the default layer and overlaps the token, which is expected not to
        // collect it: the trigger stays on and no sound plays.
        other.position = Vector2.zero;
        Step(2);
        Assert.True(trigger.enabled);
        Assert.False(source.isPlaying);

        // On layer 8 the overlap counts. The body first moves away for a frame so that its return
        // is a fresh entry.
        other.gameObject.layer = 8;
        other.position = new Vector2(0, 3);
        Step();
        other.position = Vector2.zero;
        Step(2);
        Assert.False(trigger.enabled);
        Assert.True(source.isPlaying);
        // The chime lasts 0.5 s. At about 0.37 s the token still exists, and by 0.7 s it is
        // destroyed, which Unity's == null reports.
        Step(20);
        Assert.True(token != null);
        Step(20);
        Assert.True(token == null);
        Assert.Equal(1, collected);
    }

    [Fact]
    public void TheBodyPatrolsBetweenItsTargetsAndStops()
    {
        Rigidbody2D rb = Add<Rigidbody2D>();
        rb.gravityScale = 0;
        Animator anim = rb.gameObject.AddComponent<Animator>();
        CallieScript callie = rb.gameObject.AddComponent<CallieScript>();
        // The targets sit 3 units either side of the start. Over 600 frames (10 s) the body should
        // reach each side, within a 2.5 to 4.5 range.
        callie.target1 = new GameObject("Left").transform;
        callie.target1.position = new Vector3(-3, 0, 0);
        callie.target2 = new GameObject("Right").transform;
        callie.target2.position = new Vector3(3, 0, 0);
        float left = 0, right = 0;
        for (int i = 0; i < 600; i++)
        {
            Step();
            left = Math.Min(left, rb.position.x);
            right = Math.Max(right, rb.position.x);
        }
        Assert.InRange(left, -4.5f, -2.5f);
        Assert.InRange(right, 2.5f, 4.5f);
        // The Animator's "Xv" float is expected to be the horizontal velocity divided by speed.
        Assert.Equal(rb.velocity.x / callie.speed, anim.GetFloat("Xv"), 0.001);
        // Setting stop should bring the body fully to rest within two seconds.
        callie.stop = true;
        Step(120);
        Assert.Equal(Vector2.zero, rb.velocity);
    }

    [Fact]
    public void TheBodyTracksItsTargetOnALeashOrSnaps()
    {
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 0);
        Rigidbody2D rb = Add<Rigidbody2D>();
        rb.gravityScale = 0;
        // The body starts 10 units from its target and tilted 30 degrees.
        rb.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
        TrackingScript tracking = rb.gameObject.AddComponent<TrackingScript>();
        tracking.target = target;
        Step();
        // After one frame the body is expected within about 5 units of the target.
        Assert.True((target.position - rb.transform.position).magnitude <= 5.01f);
        rb.transform.rotation = Quaternion.identity;
        // The transform's rotation is reset here, yet after two seconds the body is expected back
        // at the 30 degrees it started with.
        Step(120);
        Assert.True((target.position - rb.transform.position).magnitude < 0.5f);
        Assert.Equal(30, rb.rotation, 0.01);
        // With snap on, one frame puts the body exactly on the moved target.
        tracking.snap = true;
        target.position = new Vector3(20, 3, 0);
        Step();
        Assert.Equal(target.position, rb.transform.position);
    }

    [Fact]
    public void FullScreenTogglesAndTheTimerRunsUntilVictory()
    {
        LoadExample(0);
        // The window starts at 800 by 450. One frame holding FullScreen should switch to
        // FullScreenWindow at 1920 wide.
        Screen.SetResolution(800, 450, FullScreenMode.Windowed);
        Hold(1, "FullScreen");
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal(1920, Screen.width);
        // A frame with no buttons held lets the next hold count as a new press, which should
        // return the window to 450 high.
        Hold(1);
        Hold(1, "FullScreen");
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(450, Screen.height);

        MainScript main = MainScript.main;
        float before = main.levelTime;
        Step(60);
        Assert.Equal(before + 1, main.levelTime, 0.01);
        // Sixty frames added one second to the level time. With victory set, the timer is expected
        // to stop.
        MainScript.victory = true;
        Step(60);
        Assert.Equal(before + 1, main.levelTime, 0.01);
        // Loading another level is expected to keep the same MainScript instance but restart its
        // level time.
        LevelLoader.loader.LoadLevel(1);
        Step(60);
        Assert.Same(main, MainScript.main);
        Assert.True(main.levelTime < 1);
    }

    [Fact]
    public void SceneryUnparentsDriftsRecoloursAndSorts()
    {
        Transform parent = new GameObject("Parent").transform;
        AutoUnparent loose = Add<AutoUnparent>(2, 3);
        loose.transform.parent = parent;
        // The clock starts at x -99.99. After one frame it should sit on a whole number between
        // 250 and 269.
        BgClockScript clock = Add<BgClockScript>(-99.99f, 1);
        Renderer book = Add<Renderer>();
        Material original = new Material();
        original.SetColor("_Color", new Color(0.5f, 0.25f, 0.25f));
        book.sharedMaterial = original;
        book.gameObject.AddComponent<BookRandomColor>();
        book.gameObject.AddComponent<SortOrderScript>().sortOrder = 5;
        Step();
        // The object lost its parent in the first frame, so moving the old parent leaves it at (2,
        // 3, 0).
        parent.position = new Vector3(50, 0, 0);
        Assert.Null(loose.transform.parent);
        Assert.Equal(new Vector3(2, 3, 0), loose.transform.position);
        float x = clock.transform.position.x;
        Assert.InRange(x, 250, 269);
        Assert.Equal(Mathf.FloorToInt(x), x);
        Step();
        // The clock's x falls by 2/60 to 5/60 in one frame, a leftward drift of 2 to 5 units a
        // second.
        Assert.InRange(x - clock.transform.position.x, 2 / 60f, 5 / 60f);
        Assert.Equal(new Color(0.5f, 0.25f, 0.25f), original.GetColor("_Color"));
        // The original colour (0.5, 0.25, 0.25) has saturation (0.5 - 0.25) / 0.5 = 0.5 and value
        // 0.5. The replaced shared material keeps both numbers while the original material is left
        // untouched.
        Color.RGBToHSV(book.sharedMaterial.GetColor("_Color"), out float h, out float s, out float v);
        Assert.Equal(0.5f, s, 0.001);
        Assert.Equal(0.5f, v, 0.001);
        Assert.Equal(5, book.sortingOrder);
    }

    [Fact]
    public void ANoodleBendsFromStartToEndTowardTheHandle()
    {
        Transform[] joints = new Transform[7];
        for (int i = 0; i < joints.Length; i++)
        {
            joints[i] = new GameObject("Joint" + i).transform;
            // Each joint is parented to the previous one, making a chain of seven from joints[0]
            // to joints[6].
            joints[i].parent = i > 0 ? joints[i - 1] : null;
        }
        NoodleScript noodle = Add<NoodleScript>();
        noodle.startJoint = joints[0];
        noodle.endJoint = joints[6];
        noodle.startPoint = new GameObject("Start").transform;
        noodle.endPoint = new GameObject("End").transform;
        noodle.endPoint.position = new Vector3(6, 0, 0);
        noodle.handle = new GameObject("Handle").transform;
        noodle.handle.position = new Vector3(3, 4, 0);
        // Start is at the origin, end at x 6, and the handle at (3, 4).
        Step(120);
        Assert.Equal(Vector3.zero, joints[0].position);
        Assert.Equal(6, joints[6].position.x, 0.01);
        // The middle joint is pulled above y 1, and y rises from joint 1 to joint 2, so the chain
        // bows toward the handle.
        Assert.True(joints[3].position.y > 1);
        Assert.True(joints[1].position.y < joints[2].position.y);

        // Without its joints a noodle only follows its start point.
        NoodleScript bare = Add<NoodleScript>();
        // With all three points set to the handle and no joints assigned, one frame should move
        // the noodle's own transform onto the handle.
        bare.startPoint = bare.endPoint = bare.handle = noodle.handle;
        Step();
        Assert.Equal(noodle.handle.position, bare.transform.position);
    }
}
