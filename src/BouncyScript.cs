/*
 * Springs a 2D rigidbody back toward its starting position and upright direction each frame, and
 * clamps its rotation to a window around the starting angle. Setting gravity turns the spring off
 * and lets the body fall with normal gravity. Start records the rest pose, and adds a Rigidbody2D
 * with rotation frozen and zero gravity when none exists. Update also reads the shared
 * MainScript.reset flag to snap rotation back. It skips the position spring when a
 * MovingPlatformScript is attached, so that script alone drives velocity.
 */
using UnityEngine;

public class BouncyScript : MonoBehaviour
{
    public bool spring = true, gravity;
    public float springiness = 10;
    public float springinessAcc = 3;
    public float angleSpringiness = 10;
    public float angleSpringinessAcc = 3;
    public float angleMax = 10;

    private Rigidbody2D rb;
    private Vector3 startPos, targetPos;
    private float startRot;
    private Vector2 startUp;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
        targetPos = startPos;
        rb = GetComponent<Rigidbody2D>();
        // A body added here leaves startRot and startUp at their default values, because only the
        // else branch records them.
        if(rb == null)
        {
            gameObject.AddComponent<Rigidbody2D>();
            rb = GetComponent<Rigidbody2D>();
            rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            rb.gravityScale = 0;
        }
        else
        {
            startRot = rb.rotation;
            startUp = transform.up;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!gravity)
        {
            if (spring)
            {
                if (GetComponent<MovingPlatformScript>() == null)
                {
                    // Target velocity is proportional to the offset. At 0.5 units away with
                    // springiness 10 it asks for 5 units/s, and the Lerp eases the current
                    // velocity toward that at rate springinessAcc.
                    Vector3 velTarget = (targetPos - transform.position) * springiness;
                    rb.velocity = Vector3.Lerp(rb.velocity, velTarget, Time.deltaTime * springinessAcc);
                }
                // Angular velocity is proportional to the signed angle between the current up and
                // the recorded up, so the body swings back toward its starting tilt.
                float targetAngVel = Vector2.SignedAngle(transform.up, startUp) * angleSpringiness;
                rb.angularVelocity = Mathf.Lerp(rb.angularVelocity, targetAngVel, Time.deltaTime * angleSpringinessAcc);
                // With startRot 0 and angleMax 10, a rotation of 12 is set back to 10 and its spin
                // is stopped, so the body rests at the edge of the window.
                if (rb.rotation > startRot + angleMax)
                {
                    rb.rotation = startRot + angleMax;
                    rb.angularVelocity = 0;
                }
                if (rb.rotation < startRot - angleMax)
                {
                    rb.rotation = startRot - angleMax;
                    rb.angularVelocity = 0;
                }
                if (rb.rotation > 360) rb.rotation -= 360;
                if (rb.rotation < -360) rb.rotation += 360;
            }
        }
        else
        {
            rb.gravityScale = 1;
        }

        // Reset only restores the rotation; position is left to the spring.
        if (MainScript.reset)
        {
            rb.angularVelocity = 0;
            rb.rotation = startRot;
        }
    }

    void KillPlatform()
    {

    }

    public void Bounce()
    {
        KillPlatform();
    }
}
