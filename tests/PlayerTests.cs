using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The player's jobs, through the scenes of the example.</summary>
public class PlayerTests : World
{
    static PlayerScript Player => PlayerScript.player;
    static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;

    class Target : Poundable
    {
        public int pounds;

        public override void Pound()
        {
            pounds++;
        }
    }

    /// <summary>Steps one frame at a time until the scene changes, at most frames times.</summary>
    static void StepUntilScene(int scene, int frames)
    {
        for (int i = 0; i < frames && SceneManager.GetActiveScene().buildIndex != scene; i++)
            Step();
    }

    [Fact]
    public void TheTitleHoldsTheCameraUntilFire1StartsAPound()
    {
        LoadExample(0);
        Step(10);
        Assert.Equal(PlayerState.Title, Player.currentState);
        Assert.Equal(TitleScript.titleScript.camPos.position, Player.camTarget.position);
        Assert.Equal(TitleScript.titleScript.camLook.position, Player.camLookTarget.position);
        Assert.NotNull(Object.FindObjectOfType<GPtutScript>());

        Hold(1, "Fire1");
        Assert.Equal(PlayerState.GroundPounding, Player.currentState);
        Hold(30);
        Assert.True(TitleScript.titleScript.transform.localScale.x < 0.99f);
    }

    [Fact]
    public void PoundingTheLevelButtonLoadsItsLevelOnce()
    {
        LoadExample(0);
        Step(30);
        Rigidbody2D button = Object.FindObjectOfType<LevelButtonScript>().GetComponent<Rigidbody2D>();
        float start = button.position.y, lowest = start, cover = 0;
        Hold(1, "Fire1");
        Step(10);
        Assert.Equal(PlayerState.Loading, Player.currentState);
        for (int i = 0; i < 120 && SceneManager.GetActiveScene().buildIndex == 0; i++)
        {
            // Later requests, while the first is pending or its scene loads, are ignored.
            LevelLoader.loader.LoadLevel(0);
            lowest = Math.Min(lowest, button.position.y);
            cover = HUDScript.HUD.transition.localScale.x;
            Step();
        }
        Assert.True(lowest < start - 0.05f);
        Assert.Equal(1, cover);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(MainScript.main.levelTime < 0.05f);
        Step(60);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PoundingTheClearButtonStopsTheTimerThenLoadsTheTitle()
    {
        LoadExample(0);
        Hold(1, "Fire1");
        StepUntilScene(1, 120);
        Step(30);
        Player.transform.position = new Vector3(22, 2, 0);
        Hold(5);
        Hold(1, "Fire1");
        Hold(20);
        LevelClearButton button = Object.FindObjectOfType<LevelClearButton>();
        Assert.True(MainScript.victory);
        Assert.Equal(PlayerState.Victory, Player.currentState);
        float time = MainScript.main.levelTime;
        TimeSpan shown = TimeSpan.ParseExact(button.timeText.text, @"mm\:ss\.fff", null);
        Assert.Equal(time, shown.TotalSeconds, 0.001);

        // Later pounds change nothing: the victory clip plays on.
        AudioSource music = MusicLooper.looper.GetComponent<AudioSource>();
        float played = music.time;
        button.Pound();
        Step(30);
        Assert.True(music.time > played);
        Assert.Equal(time, MainScript.main.levelTime);

        StepUntilScene(0, 300);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Step();
        Assert.Null(Object.FindObjectOfType<GPtutScript>());
    }

    [Fact]
    public void HorizontalRunsAndTurnsTheBodyAndTheCameraFollows()
    {
        LoadExample(1);
        Step(30);
        Walk(60, 1);
        Assert.Equal(Player.maxSpeed, Velocity.x, 0.01);
        Assert.True(Player.transform.position.x > 2);
        Assert.Equal(-1, Player.transform.localScale.x);
        Assert.True(Player.camTarget.position.x > 1);
        Assert.Equal(Player.camTarget.position, CamScript.camScript.transform.position);

        Walk(30, -1);
        Assert.True(Velocity.x < 0);
        Assert.Equal(1, Player.transform.localScale.x);
    }

    [Fact]
    public void JumpGoesHigherWhileJumpIsHeld()
    {
        LoadExample(1);
        Step(30);
        float Apex(int held)
        {
            float top = 0;
            for (int i = 0; i < 120; i++)
            {
                Hold(1, i < held ? new[] { "Jump" } : new string[0]);
                top = Math.Max(top, Player.transform.position.y);
            }
            return top;
        }
        float tapped = Apex(2), full = Apex(60);
        Assert.True(tapped > 1);
        Assert.True(full > tapped + 1);
    }

    [Fact]
    public void Fire1InTheAirPoundsWhatThePlayerLandsOn()
    {
        LoadExample(1);
        Step(30);
        Hold(1, "Fire1");
        Assert.Equal(PlayerState.Moving, Player.currentState);

        Target target = Add<Target>(-5, 2);
        target.gameObject.AddComponent<BoxCollider2D>();
        Player.transform.position = new Vector3(-5, 5, 0);
        Hold(5);
        Hold(1, "Fire1");
        Assert.Equal(PlayerState.GroundPounding, Player.currentState);
        Assert.Equal(Vector2.zero, Velocity);
        Hold(30);
        Assert.Equal(1, target.pounds);
        Assert.Equal(PlayerState.Moving, Player.currentState);
        Assert.Equal(2.5f, Player.transform.position.y, 0.05);
        Assert.Same(Player.squishSound, Player.GetComponent<AudioSource>().clip);
        Assert.Same(Player.footstepSound, Player.footASource.clip);
    }

    [Fact]
    public void HazardsAndFallingKillAndThePlayerRespawnsAtItsCheckpoint()
    {
        LoadExample(1);
        Step(30);
        AudioSource voice = Player.GetComponent<AudioSource>();
        Player.transform.position = new Vector3(10, 0, 0);
        Step();
        Assert.Equal(PlayerState.Dead, Player.currentState);
        Assert.Same(Player.deathSound, voice.clip);
        Assert.True(voice.isPlaying);

        int resets = 0;
        bool covered = false;
        for (int i = 0; i < 60; i++)
        {
            Step();
            covered |= HUDScript.HUD.transition.localScale.x == 1;
            resets += MainScript.reset ? 1 : 0;
        }
        Assert.True(covered);
        Assert.Equal(PlayerState.Moving, Player.currentState);
        Assert.Equal(Player.checkpoint.position.x, Player.transform.position.x, 0.01);
        Assert.Equal(1, resets);
        Assert.True(HUDScript.HUD.transition.localScale.x < 1);

        Player.transform.position = new Vector3(0, -51, 0);
        Step();
        Assert.Equal(PlayerState.Dead, Player.currentState);
        Step(60);

        // No death once the level is cleared.
        MainScript.victory = true;
        Player.transform.position = new Vector3(10, 0, 0);
        Step(2);
        Assert.Equal(PlayerState.Victory, Player.currentState);
        Assert.False(voice.isPlaying);
    }

    class Pickup : MonoBehaviour
    {
        public static int spawned;

        // Start is called before the first frame update
        void Start()
        {
            spawned++;
        }
    }

    [Fact]
    public void AddedPickupsRespawnOnTheNextResetOnly()
    {
        LoadExample(1);
        Pickup prefab = Add<Pickup>(-100, -100);
        Step();
        Pickup.spawned = 0;
        MainScript.main.moustachePrefab = prefab.gameObject;
        MainScript.main.AddMoustache(new Vector3(3, 1, 0));
        MainScript.main.AddMoustache(new Vector3(7, 1, 0));
        MainScript.main.ResetLevel();
        Step();
        Assert.Equal(2, Pickup.spawned);
        MainScript.main.ResetLevel();
        Step();
        Assert.Equal(2, Pickup.spawned);
    }

    [Fact]
    public void RunningThroughACheckpointMakesItThePlayers()
    {
        LoadExample(1);
        Step(30);
        CheckpointScript checkpoint = Object.FindObjectOfType<CheckpointScript>();
        Animator anim = checkpoint.GetComponent<Animator>();
        AudioSource chime = checkpoint.GetComponent<AudioSource>();
        Walk(90, 1);
        Assert.Same(checkpoint.transform, Player.checkpoint);
        Assert.True(anim.GetBool("Active"));
        Assert.True(chime.isPlaying);
        Assert.Equal(checkpoint.currentColor, checkpoint.clockFaceRend.material.GetColor("_Color"));

        // The sound plays only when it turns on.
        chime.Stop();
        checkpoint.SetActive(true);
        Assert.False(chime.isPlaying);
        checkpoint.SetActive(false);
        Assert.False(anim.GetBool("Active"));
        Assert.False(chime.isPlaying);
        // Nor while its clock face is hidden.
        checkpoint.clockFaceRend.gameObject.SetActive(false);
        checkpoint.SetActive(true);
        Assert.True(anim.GetBool("Active"));
        Assert.False(chime.isPlaying);
    }

    [Fact]
    public void HoldingRestartOrExitLoadsOnceAfterTheHold()
    {
        LoadExample(1);
        Step(30);
        PlayerScript first = Player;
        Hold(30, "Restart");
        Assert.Equal(-1, LevelLoader.level);
        Assert.Equal(0.25f, HUDScript.HUD.restartCircle.localScale.x, 0.01);
        Hold(12, "Restart");
        Assert.Equal(1, LevelLoader.level);
        // Still held: the new scene does not restart again.
        Hold(120, "Restart");
        Assert.NotSame(first, Player);
        Assert.Equal(-1, LevelLoader.level);
        float circle = HUDScript.HUD.restartCircle.localScale.x;
        Hold(10);
        Assert.True(HUDScript.HUD.restartCircle.localScale.x < circle);

        Hold(59, "ExitLevel");
        Assert.Equal(-1, LevelLoader.level);
        Hold(2, "ExitLevel");
        Assert.Equal(0, LevelLoader.level);
        Hold(60);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        // No restart on the title scene, whatever the player's state.
        Player.currentState = PlayerState.Moving;
        Hold(60, "Restart");
        Assert.Equal(-1, LevelLoader.level);
    }

    [Fact]
    public void APlatformCarriesThePlayerStandingOnIt()
    {
        LoadExample(1);
        Step();
        Rigidbody2D platform = Object.FindObjectOfType<MovingPlatformScript>().GetComponent<Rigidbody2D>();
        Player.transform.position = platform.position + new Vector2(0.5f, 0.25f);
        Step(5);
        float start = platform.position.x, offset = Player.transform.position.x - start;
        Step(60);
        Assert.True(Math.Abs(platform.position.x - start) > 0.5f);
        Assert.Equal(offset, Player.transform.position.x - platform.position.x, 0.1);
        Assert.Equal(platform.position.y + 0.25f, Player.transform.position.y, 0.05);
    }

    [Fact]
    public void PoundingABouncyBlockBouncesThePlayerOff()
    {
        LoadExample(1);
        Step();
        Player.transform.position = new Vector3(40, 6, 0);
        Hold(5);
        Hold(1, "Fire1");
        float top = 0;
        for (int i = 0; i < 60; i++)
        {
            Step();
            top = Math.Max(top, Player.transform.position.y);
        }
        Assert.True(top > 8);
        Assert.Equal(PlayerState.Moving, Player.currentState);
    }
}
