// The scenes as the editor would have built them: scene 0 is the title, scene 1 a level. Art is
// blank and every clip is silent.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void Register()
    {
        // This only stores the builders. No object exists until LoadScene or a completed
        // LoadSceneAsync runs one of them.
        SceneManager.AddScene(0, BuildTitle);
        SceneManager.AddScene(1, BuildLevel);
    }

    /// <summary>
    /// The layer defaults to 0. The player uses layer 8 and the spikes use layer 11.
    /// </summary>
    static GameObject Make(string name, float x, float y, int layer = 0)
    {
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Width and height are full sizes, not half extents. A 2 by 0.5 box spans 1 unit left and
    /// right of its centre and 0.25 up and down.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody2D Body(GameObject go, bool kinematic = false)
    {
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        // Every body made here has a gravity scale of 0. Only the moving platform asks for a
        // kinematic body.
        rb.gravityScale = 0;
        rb.isKinematic = kinematic;
        return rb;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        // Mono audio at 44100 samples per second, with the sample count truncated: 0.2 s gives
        // 8820 samples. No data is written, so every clip is silent.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Source(GameObject go, AudioClip clip = null)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    /// <summary>What every scene holds: the main object, the HUD, the music, the player and the camera rig.</summary>
    static GameObject BuildCommon(float spawnX, float spawnY)
    {
        // BuildCommon returns the music object so that BuildLevel can hang the platform's
        // CycleManager and the MusicStrobe from it.
        GameObject main = Make("Main", 0, 0);
        main.AddComponent<MainScript>();
        main.AddComponent<LevelLoader>();

        HUDScript hud = Make("HUD", 0, 0).AddComponent<HUDScript>();
        hud.transition = Make("Transition", 0, 0).transform;
        hud.restartCircle = Make("RestartCircle", 0, 0).transform;
        hud.exitCircle = Make("ExitCircle", 0, 0).transform;

        GameObject music = Make("Music", 0, 0);
        AudioSource musicSource = Source(music);
        MusicLooper looper = music.AddComponent<MusicLooper>();
        // Track 0 names track 1 as next, and track 1 names itself.
        looper.musicTracks = new List<MusicTrack>
        {
            new MusicTrack { clip = Clip("Intro", 4), nextTrack = 1 },
            new MusicTrack { clip = Clip("Loop", 8), nextTrack = 1 },
        };
        looper.victoryMusic = Clip("Victory", 3);
        music.AddComponent<CycleManager>();
        // MusicCycleScript gets the same AudioSource that sits beside the looper on this object.
        music.AddComponent<MusicCycleScript>().musicSource = musicSource;

        GameObject body = Make("Player", 0, 0, 8);
        PlayerScript player = body.AddComponent<PlayerScript>();
        Body(body);
        // With the offset, the 1-unit-tall box spans y 0 to 1 above the player's position, so the
        // position marks its feet.
        Box(body, 0.8f, 1).offset = new Vector2(0, 0.5f);
        // This first source is stored in no field here. footASource is a second, separate source
        // on the same object.
        Source(body);
        player.footASource = Source(body);
        // Every bit set except bit 8, the player's layer given above.
        player.noPlayerLayerMask = ~(1 << 8);
        player.groundNormalEmpty = Make("GroundNormal", 0, 0).transform;
        player.rotEmpty = Make("RotEmpty", 0, 0).transform;
        player.pointer = Make("Pointer", 0, 0).transform;
        player.camTarget = Make("CamTarget", 0, 0).transform;
        player.camLookTarget = Make("CamLookTarget", 0, 0).transform;
        // Its name is what Program prints as the checkpoint.
        player.checkpoint = Make("Spawn", spawnX, spawnY).transform;
        player.hicSounds = new List<AudioClip> { Clip("Hic1", 0.2f), Clip("Hic2", 0.2f) };
        player.squishSound = Clip("Squish", 0.2f);
        player.hicBounce = Clip("HicBounce", 0.2f);
        player.footstepSound = Clip("Footstep", 0.1f);
        player.deathSound = Clip("Death", 0.5f);
        player.groundPoundSound = Clip("GroundPound", 0.3f);
        // The actions that the player's animations would run.
        Animator anim = body.AddComponent<Animator>();
        // Each trigger name runs its action when the Animator fires that trigger. Jump and
        // GroundPoundBounce set canLand after starting their move, and Land clears it before
        // BouncingOff.
        anim.OnTrigger("Jump", () => { player.JumpTrigger(); player.canLand = true; });
        anim.OnTrigger("GroundPound", () => player.groundPoundingAnim = player.groundPoundFall = true);
        anim.OnTrigger("GroundPoundLand", () => player.groundPoundingAnim = player.groundPoundFall = false);
        anim.OnTrigger("GroundPoundBounce", () =>
        {
            player.groundPoundingAnim = player.groundPoundFall = false;
            player.canLand = true;
            player.BounceTrigger();
        });
        anim.OnTrigger("Land", () => { player.canLand = false; player.BouncingOff(); });

        GameObject rig = Make("CameraRig", 0, 0);
        CamScript cam = rig.AddComponent<CamScript>();
        cam.cam = Make("Camera", 0, 2).transform;
        // Make put the camera at z = 0. This moves it 10 units back along z, keeping it 2 units
        // up.
        cam.cam.position = new Vector3(0, 2, -10);
        cam.cam.parent = rig.transform;
        cam.targetPos = player.camTarget;
        cam.targetLook = player.camLookTarget;
        return music;
    }

    /// <summary>The player floats above the button to level 1, with ground below.</summary>
    static void BuildTitle()
    {
        // The ground box is centred at y = -1 and is 2 tall, so its top is at y = 0. The spawn at
        // y = 4 is 4 units above it.
        BuildCommon(0, 4);
        Box(Make("Ground", 0, -1), 40, 2);

        GameObject button = Make("LevelButton", 0, 0.5f);
        Body(button);
        // The button spans y 0.25 to 0.75, a quarter unit above the ground's top.
        Box(button, 2, 0.5f);
        // 1 is the index under which Register stored BuildLevel.
        button.AddComponent<LevelButtonScript>().level = 1;

        TitleScript title = Make("Title", 0, 6).AddComponent<TitleScript>();
        title.camPos = Make("TitleCamPos", 0, 5).transform;
        title.camLook = Make("TitleCamLook", 0, 6).transform;
        Make("GroundPoundTutorial", 0, 3).AddComponent<GPtutScript>();
    }

    /// <summary>
    /// Left to right: the spawn, a checkpoint at x = 5, a hazard at x = 10, a token at x = 14 and
    /// the clear button at x = 22; above them a platform on the beat, a bouncy block and a
    /// strobing block.
    /// </summary>
    static void BuildLevel()
    {
        GameObject music = BuildCommon(0, 0);
        // Centred at x = 20 and 70 wide, the ground spans x -15 to 55 and covers every object
        // below, including the nodes at 30 and 36.
        Box(Make("Ground", 20, -1), 70, 2);

        GameObject checkpoint = Make("Checkpoint", 5, 0);
        // The trigger spans x 4.5 to 5.5 and y 0 to 2, standing on the ground.
        Box(checkpoint, 1, 2, true).offset = new Vector2(0, 1);
        checkpoint.AddComponent<Animator>();
        Source(checkpoint, Clip("Chime", 1));
        GameObject clockFace = Make("ClockFace", 5, 2);
        clockFace.transform.parent = checkpoint.transform;
        Renderer face = clockFace.AddComponent<Renderer>();
        // Each call builds its own Material, so the clock face shares its material with no other
        // renderer.
        face.sharedMaterial = new Material();
        CheckpointScript checkpointScript = checkpoint.AddComponent<CheckpointScript>();
        checkpointScript.clockFaceRend = face;
        checkpointScript.currentColor = new Color(1, 0.8f, 0.2f);

        // On layer 11, the trigger spans y 0 to 0.5 at x 9.5 to 10.5.
        Box(Make("Spikes", 10, 0.25f, 11), 1, 0.5f, true);

        GameObject token = Make("Token", 14, 0.5f);
        Box(token, 0.5f, 0.5f, true);
        Source(token);
        token.AddComponent<TokenScript>().clip = Clip("TokenChime", 0.5f);
        // The Collected trigger runs the token's own DestroyToken.
        token.AddComponent<Animator>().OnTrigger("Collected", token.GetComponent<TokenScript>().DestroyToken);

        GameObject clear = Make("ClearButton", 22, 0.3f);
        Body(clear);
        Box(clear, 2, 0.5f);
        clear.AddComponent<Animator>();
        LevelClearButton clearButton = clear.AddComponent<LevelClearButton>();
        // 0 is the title's build index.
        clearButton.level = 0;
        clearButton.timeText = Make("ClearTime", 0, 0).AddComponent<TextMeshProUGUI>();

        GameObject platform = Make("Platform", 30, 4);
        Body(platform, true);
        Box(platform, 3, 0.5f);
        MovingPlatformScript moving = platform.AddComponent<MovingPlatformScript>();
        // The two nodes are 6 units apart at the same height, and the platform starts on the
        // first.
        moving.nodes = new[] { Make("Node0", 30, 4).transform, Make("Node1", 36, 4).transform };
        moving.speed = 3;
        moving.acceleration = 5;
        // This CycleManager takes the music object's CycleManager as its parent.
        platform.AddComponent<CycleManager>().parentCycle = music.GetComponent<CycleManager>();

        GameObject bouncy = Make("BouncyBlock", 40, 3);
        Body(bouncy);
        Box(bouncy, 2, 1);
        bouncy.AddComponent<BouncyScript>();

        Material strobe = new Material(), strobe2 = new Material();
        MusicStrobe musicStrobe = music.AddComponent<MusicStrobe>();
        musicStrobe.mat = strobe;
        musicStrobe.mat2 = strobe2;
        musicStrobe.startColor = new Color(0.2f, 0.2f, 0.2f);
        musicStrobe.flashColor = Color.white;
        // The renderer given as sampleObject has no material set here.
        GameObject strobeBlock = Make("StrobeBlock", -5, 5);
        musicStrobe.sampleObject = strobeBlock.AddComponent<Renderer>();
        strobeBlock.AddComponent<StrobeMatScript>();
    }
}
