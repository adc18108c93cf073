/*
 * Drives a 2D player character as a state machine. Update does each frame's shared work: restart
 * and exit holds, gravity, ground detection, camera height, tilt and platform carry. It then hands
 * off to one per-state method, and collision callbacks feed grounding, landing and bounce data
 * back into shared fields. Vertical motion is kept in the scalar yV along groundNormalEmpty.up and
 * added to the rigidbody velocity after the state method runs. FixedUpdate swings the player with
 * spinning rigidbody platforms, and LateUpdate steers the two camera target transforms.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Update dispatches on this value; only Moving reads movement and jump input, and Title reads only
/// Fire1.
/// </summary>
public enum PlayerState
{
    Moving, GroundPounding, Dead, Victory, Title, Loading
}

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Start and read by other scripts such as TitleScript.
    /// </summary>
    public static PlayerScript player;

    public PlayerState currentState;
    /// <summary>
    /// groundNormalEmpty's up axis is the ground normal that yV and movement are measured against;
    /// checkpoint is the respawn point; pointer sits above the player and is turned to face the
    /// velocity.
    /// </summary>
    public Transform groundNormalEmpty, checkpoint, pointer;
    /// <summary>
    /// Helper transform the player is briefly parented to in FixedUpdate so it swings around a
    /// rotating platform.
    /// </summary>
    public Transform rotEmpty;
    Vector2 lastRotUp;
    public float camMoveSpeed = 2, camLookSpeed = 3, maxSpeed = 4, acceleration = 10, bounceMoveSens = 12, gravity = 10, fallGravity = 20, bounceGravity = 15, jumpStrength = 10, bounceStrength = 15, groundPoundSpeed = -10;
    public Transform camTarget, camLookTarget;
    /// <summary>
    /// Read by GroundPounding: groundPoundFall switches from hovering to falling at
    /// groundPoundSpeed, and groundPoundingAnim stops the GroundPound trigger being re-set; neither
    /// is assigned in this class.
    /// </summary>
    public bool groundPoundFall, groundPoundingAnim;
    /// <summary>
    /// When set, Update zeroes velocity and yV at the end of the frame, after all other movement.
    /// </summary>
    public bool freeze;
    private bool lastFreeze;
    private Vector2 freezePos = Vector2.zero;

    /// <summary>
    /// When true, each floor contact while Moving fires the Land trigger and a footstep.
    /// </summary>
    public bool canLand;
    public AudioSource footASource;
    /// <summary>
    /// Index into hicSounds of the clip Hic played last.
    /// </summary>
    int lastHic;
    public List<AudioClip> hicSounds;
    public AudioClip squishSound, hicBounce, footstepSound, deathSound, groundPoundSound;

    bool facingLeft;
    /// <summary>
    /// grounded is a timer rather than a flag: contacts set it to groundedMax and it falls toward
    /// -1 at one unit per second once the ground ray misses, so grounded &gt; 0 still holds for up
    /// to 0.05 s after leaving a ledge.
    /// </summary>
    float yV, grounded, jumpStart, airTime, currentBounceOffset;
    /// <summary>
    /// Scale that mirrors the sprite on x, used whenever facingLeft is false.
    /// </summary>
    Vector3 flipVector = new Vector3(-1, 1, 1);
    float groundedMax = 0.05f;
    bool bouncing;
    /// <summary>
    /// Launch direction for BounceTrigger; reset to straight up every frame while not bouncing.
    /// </summary>
    Vector2 bounceDir = Vector2.up;
    /// <summary>
    /// Smoothed height the camera target uses; it follows more slowly while airborne.
    /// </summary>
    float camHeight;

    /// <summary>
    /// Ramps to 1 outside the title screen; LateUpdate follows the player only above 0.25, and
    /// TitleScript also reads it.
    /// </summary>
    public float camSpeedMod;

    /// <summary>
    /// Object carrying the player, chosen in CollisionStuff2D; its rigidbody velocity is added in
    /// Update and its spin applied in FixedUpdate.
    /// </summary>
    GameObject currentPlatform;
    Vector2 currentPlatformV;
    Animator anim;
    Rigidbody2D rb;
    AudioSource aSource;
    public LayerMask noPlayerLayerMask;

    /// <summary>
    /// Hold timers for the Restart and ExitLevel buttons; each action fires when its timer reaches
    /// 1.
    /// </summary>
    float restartTimer, exitLevelTimer;
    /// <summary>
    /// Cleared once a restart or exit fires, and set again only after both buttons are up and the
    /// level has run over 0.1 s, so one long press cannot fire twice.
    /// </summary>
    bool canRestart;

    // Start is called before the first frame update
    void Start()
    {
        player = this;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        aSource = GetComponent<AudioSource>();
        // Respawn sets the state to Moving, so the title scene (build index 0) overrides it
        // afterwards.
        Respawn();
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            currentState = PlayerState.Title;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (canRestart)
        {
            if (currentState != PlayerState.Loading && currentState != PlayerState.Victory && currentState != PlayerState.Title && Input.GetButton("Restart") && !Input.GetButton("ExitLevel") && SceneManager.GetActiveScene().buildIndex != 0)
            {
                // At 1.5 per second the restart fires after about 0.67 s of holding; the HUD
                // circle gets 1 - timer, clamped to at least 0.001.
                restartTimer += Time.deltaTime * 1.5f;
                HUDScript.HUD.SetRestartCircle(Mathf.Clamp(1 - restartTimer, 0.001f, 1));
            }
            else
                restartTimer = 0;
            if (restartTimer >= 1)
            {
                LevelLoader.loader.RestartLevel();
                canRestart = false;
            }
            // Exit works the same way at 1 per second and loads build index 0; while ExitLevel is
            // down, holding Restart does not count toward a restart.
            if (currentState != PlayerState.Loading && currentState != PlayerState.Victory && currentState != PlayerState.Title && Input.GetButton("ExitLevel") && SceneManager.GetActiveScene().buildIndex != 0)
            {
                exitLevelTimer += Time.deltaTime * 1f;
                HUDScript.HUD.SetExitCircle(Mathf.Clamp(1 - exitLevelTimer, 0.001f, 1));
            }
            else
                exitLevelTimer = 0;
            if (exitLevelTimer >= 1)
            {
                LevelLoader.loader.LoadLevel(0);
                canRestart = false;
            }
        }
        else
        {
            HUDScript.HUD.ShrinkRestartCircle();
        }
        // With both buttons up the circle shrinks and the holds are re-armed.
        if (!Input.GetButton("ExitLevel") && !Input.GetButton("Restart"))
        {
            HUDScript.HUD.ShrinkRestartCircle();
            if (Time.timeSinceLevelLoad > 0.1f)
                canRestart = true;
        }


        if (MainScript.victory)
        {
            currentState = PlayerState.Victory;
        }
        // Undoes any parenting left by FixedUpdate's platform rotation.
        transform.parent = null;

        if (!bouncing)
            bounceDir = Vector2.up;
        // About 0.15 s after leaving the ground (grounded from 0.05 down to -0.1) the normal eases
        // back to world up; while rising it snaps there at once.
        if (grounded <= -0.1f)
            groundNormalEmpty.up = Vector3.Slerp(groundNormalEmpty.up, Vector3.up, Time.deltaTime * 10);
        if (yV > 0)
            groundNormalEmpty.up = Vector3.up;
        airTime += Time.deltaTime;
        if (grounded > 0)
            airTime = 0;

        // Removes last frame's platform velocity before this frame's movement, so platform speed
        // is carried one frame at a time and never accumulates; it is added back below if the
        // player still stands on a rigidbody platform.
        rb.velocity -= currentPlatformV;
        currentPlatformV = Vector2.zero;

        // Light gravity applies only while rising with Jump held; falling or releasing Jump uses
        // fallGravity (20 against 10 by default), which gives variable jump height, and bounce
        // ascents use bounceGravity.
        float g = gravity;
        if (yV < 0 || !Input.GetButton("Jump"))
            g = fallGravity;
        if (bouncing && yV > 0)
            g = bounceGravity;
        yV -= Time.deltaTime * g;

        // Casts from 0.1 above the origin along the normal for 0.15, so ground within 0.05 below
        // counts; a hit only stops the timer decaying, since collisions refill it.
        RaycastHit2D groundCollision = Physics2D.Raycast(rb.position + Tools.V3toV2(groundNormalEmpty.up) * 0.1f, -groundNormalEmpty.up, 0.15f, noPlayerLayerMask);
        if (groundCollision.transform == null)
            grounded = Mathf.MoveTowards(grounded, -1, Time.deltaTime);
        jumpStart = Mathf.MoveTowards(jumpStart, -1, Time.deltaTime);

        // Each state method may rewrite yV and rb.velocity before yV is applied below.
        if (currentState == PlayerState.Moving)
        {
            Moving();
        }
        else if (currentState == PlayerState.GroundPounding)
        {
            GroundPounding();
        }
        else if (currentState == PlayerState.Dead)
        {
            Dead();
        }
        else if (currentState == PlayerState.Victory)
        {
            Victory();
        }
        else if (currentState == PlayerState.Title)
        {
            Title();
        }
        else if (currentState == PlayerState.Loading)
        {
            rb.velocity = Vector2.zero;
            yV = 0;
        }

        Vector2 vtoUp = groundNormalEmpty.up;
        // In Moving the normal component was stripped earlier this frame, so this sets rather than
        // stacks the speed along the normal.
        rb.velocity += vtoUp * yV;

        if (currentState != PlayerState.Title)
            camSpeedMod = Mathf.MoveTowards(camSpeedMod, 1, Time.deltaTime * 0.5f);

        anim.SetFloat("Yv", yV);

        if (grounded > 0)
            camHeight = Mathf.Lerp(camHeight, transform.position.y, Time.deltaTime * camMoveSpeed);
        else
            camHeight = Mathf.Lerp(camHeight, transform.position.y, Time.deltaTime * camMoveSpeed * 0.25f);

        // Spins the body toward the ground normal at ten times the angle gap per second; the
        // checks after it snap any tilt beyond 45 degrees back to 45.
        rb.angularVelocity = Vector3.SignedAngle(groundNormalEmpty.up, transform.up, -Vector3.forward) * 10;

        float tilt = Vector3.SignedAngle(Vector3.up, transform.up, Vector3.forward);
        if (tilt < -45)
        {
            transform.rotation = Quaternion.Euler(Vector3.forward * -45);
            print("fixed -45");
        }
        else if (tilt > 45)
        {
            transform.rotation = Quaternion.Euler(Vector3.forward * 45);
            print("fixed 45");
        } 

        // Carries the player with a moving rigidbody platform; the next Update removes this again
        // first.
        if (grounded > 0 && currentPlatform != null && currentPlatform.GetComponent<Rigidbody2D>() != null)
        {
            Rigidbody2D target = currentPlatform.GetComponent<Rigidbody2D>();
            currentPlatformV = target.velocity;

            rb.velocity += currentPlatformV;
        }

        pointer.position = transform.position + transform.up * 0.5f;
        float targ = Vector3.SignedAngle(Vector3.up, rb.velocity, Vector3.forward);
        pointer.rotation = Quaternion.Euler(Vector3.forward * targ);

        if (freeze)
        {
            rb.velocity = Vector3.zero;
            yV = 0;
        }

        // Falling below y = -50 counts as death.
        if (transform.position.y < -50)
            Kill();

        anim.SetFloat("Grounded", grounded);
    }

    void FixedUpdate()
    {
        // Moves rotEmpty to where the platform will be after this step and turns it by the
        // platform's spin for the step (90 degrees per second over 0.02 s is 1.8 degrees). While
        // parented, the player swings around that point by the same angle.
        if (grounded > 0 && currentPlatform != null && currentPlatform.GetComponent<Rigidbody2D>() != null)
        {
            Rigidbody2D target = currentPlatform.GetComponent<Rigidbody2D>();

            rotEmpty.position = target.position + target.velocity * Time.fixedDeltaTime;

            transform.parent = rotEmpty;
            rotEmpty.Rotate(Vector3.forward, currentPlatform.GetComponent<Rigidbody2D>().angularVelocity * Time.fixedDeltaTime);
            transform.parent = null;
        }
    }

    void LateUpdate()
    {
        // On the title screen the camera targets are pinned to TitleScript's markers when an
        // instance exists.
        if (currentState == PlayerState.Title)
        {
            if (TitleScript.titleScript != null)
            {
                camTarget.position = TitleScript.titleScript.camPos.position;
                camHeight = camTarget.position.y;

                camLookTarget.position = TitleScript.titleScript.camLook.position;
            }
        }
        else
        if (camSpeedMod > 0.25f)
        {
            // The camera leads by a quarter of the horizontal velocity, takes its height from
            // camHeight and is held within diff (10) units of the player on x.
            float diff = 10;
            Vector3 vel = Tools.FlattenV2(rb.velocity);
            camTarget.position = Vector3.Lerp(camTarget.position, transform.position + vel * 0.25f, Time.deltaTime * camMoveSpeed * camSpeedMod);
            camTarget.position = Tools.FlattenV3(camTarget.position) + Vector3.up * camHeight;
            if (camTarget.position.x < transform.position.x - diff)
            {
                Vector3 pos = camTarget.position;
                pos.x = transform.position.x - diff;
                camTarget.position = pos;
            }
            else if (camTarget.position.x > transform.position.x + diff)
            {
                Vector3 pos = camTarget.position;
                pos.x = transform.position.x + diff;
                camTarget.position = pos;
            }


            // The look target leads by the full horizontal velocity; its height moves 10% of the
            // way to the player each frame, not scaled by frame time.
            camLookTarget.position = Vector3.Lerp(camLookTarget.position, transform.position + vel, Time.deltaTime * camLookSpeed * camSpeedMod);
            float newHeight = Mathf.Lerp(camLookTarget.position.y, transform.position.y, 0.1f);
            camLookTarget.position = Tools.FlattenV3(camLookTarget.position) + Vector3.up * newHeight;
        }
    }

    void Kill()
    {
        // Death is ignored once the level is won.
        if (!MainScript.victory)
        {
            currentState = PlayerState.Dead;
            PlayDeathSound();
        }
    }

    void Moving()
    {
        rb.constraints = RigidbodyConstraints2D.None;
        // Clears any pending Jump trigger while the grounded timer is negative.
        if (grounded < 0)
            anim.ResetTrigger("Jump");
        if (facingLeft)
            transform.localScale = Vector3.one;
        else
            transform.localScale = flipVector;

        // Input moves along the ground's right axis, so on slopes it follows the surface, at up to
        // maxSpeed.
        Vector2 targetVel = groundNormalEmpty.right * Input.GetAxisRaw("Horizontal") * maxSpeed;
        // Strips the velocity component along the ground normal, so yV alone sets it when Update
        // adds it back.
        rb.velocity = Tools.FlattenV2toPlane(rb.velocity, new Plane(groundNormalEmpty.up, Vector3.zero));
        // Normally velocity steers straight toward the target at acceleration units per second;
        // during a bounce only a force scaled by dt * 120 is added, so the launch momentum is not
        // overwritten.
        if (!bouncing)
        {
            rb.velocity = Vector2.MoveTowards(rb.velocity, targetVel, Time.deltaTime * acceleration);
        }
        else
        {
            rb.AddForce(targetVel * bounceMoveSens * (Time.deltaTime * 120), ForceMode2D.Force);
        }

        anim.SetFloat("Speed", Mathf.Abs(rb.velocity.x) / maxSpeed);

        // Skid plays when input points against the current horizontal velocity.
        if (rb.velocity.x < 0 && targetVel.x > 0 || rb.velocity.x > 0 && targetVel.x < 0)
            anim.SetBool("Skid", true);
        else
            anim.SetBool("Skid", false);
        // Facing changes only on nonzero input, so it keeps the last direction at rest.
        if (Input.GetAxisRaw("Horizontal") > 0)
            facingLeft = false;
        else if (Input.GetAxisRaw("Horizontal") < 0)
            facingLeft = true;

        // Only triggers the animation; JumpTrigger is what sets yV.
        if (Input.GetButtonDown("Jump") && grounded > 0)
        {
            anim.SetTrigger("Jump");
        }
        if (Input.GetButtonDown("Fire1"))
        {
            // A ground pound is allowed once the grounded timer has run out or while moving
            // upward.
            if (!(grounded > 0 && yV <= 0))
            {
                currentState = PlayerState.GroundPounding;
                bouncing = false;
                anim.SetTrigger("GroundPound");
                rb.velocity = Vector2.zero;
                yV = 0;
                // grounded = -1 lets the landing branch in CollisionStuff2D run on the next floor
                // contact and eases the ground normal back to up.
                grounded = -1;
            }
                
        }
    }

    void GroundPounding()
    {
        // The body stays upright with rotation frozen during the pound; Moving lifts the
        // constraint again.
        rb.rotation = 0;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        // yV holds at 0 (hovering) until groundPoundFall is set, then stays at groundPoundSpeed.
        if (!groundPoundFall)
            yV = 0;
        else
            yV = groundPoundSpeed;

        // The trigger is set again each frame until groundPoundingAnim becomes true.
        if (!groundPoundingAnim)
            anim.SetTrigger("GroundPound");
        else
            anim.ResetTrigger("GroundPound");
    }

    void Dead()
    {
        yV = 0;
        // Coasts to a stop while the HUD transition runs, and respawns when the HUD allows it.
        rb.velocity = Vector2.Lerp(rb.velocity, Vector2.zero, Time.deltaTime * 3);
        HUDScript.HUD.StartTransition();
        if (HUDScript.HUD.CanRespawn())
        {
            Respawn();
        }
    }

    void Victory()
    {
        anim.SetBool("Victory", true);
        // Holds a constant downward speed equal to gravity with no speed along the normal.
        rb.velocity = Vector2.up *-gravity;
        yV = 0;
    }

    void Title()
    {
        transform.localScale = flipVector;
        yV = 0;
        rb.velocity = Vector2.zero;
        anim.SetTrigger("Air");
        // Fire1 on the title screen starts a ground pound as in Moving, also clearing the Air
        // trigger.
        if (Input.GetButtonDown("Fire1"))
        {
            {
                currentState = PlayerState.GroundPounding;
                bouncing = false;
                anim.ResetTrigger("Air");
                anim.SetTrigger("GroundPound");
                rb.velocity = Vector2.zero;
                yV = 0;
                grounded = -1;
            }

        }
    }

    public void Respawn()
    {
        // Resets position, motion, camera targets and facing so the camera starts at the
        // checkpoint rather than gliding there.
        transform.position = checkpoint.position;
        rb.velocity = Vector3.zero;
        yV = 0;
        currentState = PlayerState.Moving;
        anim.SetTrigger("Respawn");
        camTarget.position = transform.position;
        camLookTarget.position = transform.position;
        camHeight = transform.position.y;
        facingLeft = false;

        // Level reset is skipped when no MainScript instance exists.
        if (MainScript.main != null)
        {
            MainScript.main.ResetLevel();
        }
    }

    public void JumpTrigger()
    {
        // Adds half of an upward platform speed: on a platform rising at 4, yV = 10 + 2 = 12 with
        // default strength.
        yV = jumpStrength;
        if (currentPlatformV.y > 0)
        {
            yV += currentPlatformV.y * 0.5f;
        }
        jumpStart = groundedMax;
    }

    public void BounceTrigger()
    {
        // bounceDir is not normalized and x is tripled: with a 0.3 sideways push off flat ground,
        // (0.3, 1) * 15 = (4.5, 15) becomes (13.5, 15), and yV takes the 15.
        rb.velocity = bounceDir * bounceStrength;
        rb.velocity = new Vector2(rb.velocity.x * 3, rb.velocity.y);
        yV = rb.velocity.y;
    }

    public void BouncingOff()
    {
        bouncing = false;
    }

    public void SetCheckpoint(Transform g)
    {
        // Touching the current checkpoint again does nothing; otherwise the old one's
        // CheckpointScript, if any, is switched off and the new one's on.
        if (g != checkpoint)
        {
            CheckpointScript prev = checkpoint.GetComponent<CheckpointScript>();
            if (prev != null)
                prev.SetActive(false);
            checkpoint = g;
            g.GetComponent<CheckpointScript>().SetActive(true);
        }
    }

    #region SFX
    public void Hic()
    {
        // Skipped while the death sound plays so it is not cut off.
        if (!(aSource.isPlaying && aSource.clip == deathSound))
        {
            // Adds 1 to Count - 1 and wraps, so with two or more clips the same one never plays
            // twice in a row: with 4 clips and lastHic 2, adding 3 gives 5 % 4 = 1.
            lastHic += Random.Range(1, hicSounds.Count);
            lastHic %= hicSounds.Count;
            aSource.Stop();
            aSource.pitch = Random.Range(0.9f, 1.1f);
            aSource.volume = 1;
            aSource.clip = hicSounds[lastHic];
            aSource.Play();
        }
    }
    public void Squish()
    {
        // Each sound on aSource stops the current clip first, so a later call cuts an earlier one
        // off.
        aSource.Stop();
        aSource.pitch = Random.Range(0.9f, 1.1f);
        aSource.volume = 1;
        aSource.clip = squishSound;
        aSource.Play();
    }
    public void HicBounce()
    {
        aSource.Stop();
        aSource.pitch = Random.Range(0.9f, 1.1f);
        aSource.volume = 1;
        aSource.clip = hicBounce;
        aSource.Play();
    }
    public void PlayGroundPound(float pitch)
    {
        aSource.Stop();
        aSource.pitch = pitch;
        aSource.volume = 1;
        aSource.clip = groundPoundSound;
        aSource.Play();
    }
    public void PlayGroundPound2()
    {
        aSource.Stop();
        aSource.pitch = 1.3f;
        aSource.volume = 1;
        aSource.clip = groundPoundSound;
        aSource.Play();
    }
    public void Footstep()
    {
        // Footsteps and landings use footASource so they do not interrupt sounds on aSource.
        footASource.Stop();
        footASource.pitch = Random.Range(1.3f, 1.5f);
        footASource.volume = Random.Range(0.2f, 0.3f);
        footASource.clip = footstepSound;
        footASource.Play();
    }
    public void LandSound()
    {
        footASource.Stop();
        footASource.pitch = Random.Range(0.8f, 1f);
        footASource.volume = 0.8f;
        footASource.clip = footstepSound;
        footASource.Play();
    }
    public void PlayDeathSound()
    {
        // Not restarted if already playing, so repeated Kill calls play it once.
        if (!(aSource.isPlaying && aSource.clip == deathSound))
        {
            aSource.Stop();
            aSource.pitch = 1f;
            aSource.volume = 1f;
            aSource.clip = deathSound;
            aSource.Play();
        }
    }
    #endregion

    /// <summary>
    /// Runs on both collision enter and stay. Contacts within 40 degrees of up count as floor and
    /// are averaged into the new ground normal; contacts with normals more than 170 degrees from up
    /// count as ceiling.
    /// </summary>
    void CollisionStuff2D(Collision2D collision)
    {
        Vector3 normAdd = Vector3.zero;
        int addCount = 0;
        Vector2 avgColPos = Vector2.zero;
        bool bounceSound = false;
        PlayerState lastState = currentState;
        foreach (ContactPoint2D c in collision.contacts)
        {
            Vector3 norm = c.normal;
            float angle = Vector2.Angle(norm, Vector2.up);

            if (angle < 40)
            {
                currentPlatform = c.collider.gameObject;
                GameObject parent = currentPlatform;
                // Climbs to the root, so currentPlatform ends as the highest ancestor with a
                // Rigidbody2D, or the touched object if none has one.
                while (parent.transform.parent != null)
                {
                    parent = parent.transform.parent.gameObject;
                    if (parent.GetComponent<Rigidbody2D>() != null)
                        currentPlatform = parent;
                }
                normAdd += norm;
                addCount += 1;
                avgColPos += c.point;

                if (currentState == PlayerState.Moving)
                {
                    if (canLand)
                    {
                        anim.SetTrigger("Land");
                        Footstep();
                    }
                }
                    
                // Landing handling runs only after the grounded timer has expired and while not
                // rising.
                if (grounded <= 0 && yV <= 0)
                {
                    if (currentState != PlayerState.Moving || !canLand)
                    {
                        if (currentState == PlayerState.GroundPounding)
                        {
                            Squish();
                            LandSound();
                            // On a bouncy floor motion is zeroed and bounceSound set, which after
                            // the loop sets bouncing and can trigger HicBounce.
                            if (c.collider.gameObject.GetComponent<BouncyScript>() != null)
                            {
                                anim.SetTrigger("GroundPoundBounce");
                                rb.velocity = Vector2.zero;
                                yV = 0;
                                c.collider.gameObject.GetComponent<BouncyScript>().Bounce();
                                bounceSound = true;
                            }
                            else
                            {
                                anim.SetTrigger("GroundPoundLand");
                                bouncing = false;
                                
                                groundNormalEmpty.up = c.normal;
                                // Sideways shove grows with the slope: flat ground gives up.x = 0
                                // and no shove, a 20-degree slope about 0.34 * 150 ≈ 51.
                                rb.velocity = groundNormalEmpty.right * groundNormalEmpty.up.x * 150;
                            }
                            if (c.collider.gameObject.GetComponent<Poundable>() != null)
                            {
                                c.collider.gameObject.GetComponent<Poundable>().Pound();
                            }
                            // Landing a pound on a level button puts the player in Loading, which
                            // the next check keeps.
                            if (c.collider.gameObject.GetComponent<LevelButtonScript>() != null)
                            {
                                currentState = PlayerState.Loading;
                            }
                        }
                    }
                    if (currentState != PlayerState.Loading)
                        currentState = PlayerState.Moving;

                }
                // Falling onto floor damps yV toward 0 and refills the grounded timer to 0.05.
                if (yV < 0)
                {
                    yV = Mathf.Lerp(yV, 0, Time.deltaTime * 15);
                    grounded = groundedMax;
                }
            }
            else if (angle > 170)
            {
                // Ceiling hit: cancels upward speed, and a descending ceiling rigidbody adds its
                // downward speed so it pushes the player down.
                yV = -0.1f;
                if (c.collider.GetComponent<Rigidbody2D>() != null)
                {
                    Rigidbody2D targ = c.collider.GetComponent<Rigidbody2D>();
                    if (targ.velocity.y < 0)
                    {
                        yV += targ.velocity.y;
                    }
                }
            }
        }
        if (addCount > 0)
        {
            // Averages the floor normals into the ground normal; avgColPos becomes the mean
            // contact point.
            groundNormalEmpty.up = normAdd / addCount;
            avgColPos /= addCount;
        }
        // After a pound lands, bounceDir becomes the ground normal. If the ray from the centre
        // finds nothing within 0.5 below, it is tilted 0.3 away from the contacts; contacts to the
        // left push it right.
        if (!bouncing && (lastState == PlayerState.GroundPounding) && bounceDir.x < 0.1f)
        {
            bounceDir = groundNormalEmpty.up;

            RaycastHit2D centreCollision = Physics2D.Raycast(Tools.V3toV2(transform.position) + Vector2.up * 0.5f, Vector2.down, 1f, noPlayerLayerMask);
            if (centreCollision.transform == null)
            {
                int xSign = 0;
                if (avgColPos.x < rb.position.x)
                    xSign = 1;
                else if (avgColPos.x > rb.position.x)
                    xSign = -1;
                bounceDir += Vector2.right * 0.3f * Mathf.Clamp(xSign, -1, 1);
                if ((xSign != 0) && bounceSound)
                    HicBounce();
            }
        }
        // Set last so the checks above used the state from before this bounce.
        if (bounceSound)
            bouncing = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        CollisionStuff2D(collision);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        CollisionStuff2D(collision);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Entering any trigger on layer 11 kills the player.
        if (collision.gameObject.layer == 11)
        {
            Kill();
        }
    }
}
