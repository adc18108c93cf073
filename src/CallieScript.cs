/*
 * Moves a 2D body back and forth between two target transforms. It steers velocity toward the
 * current target at a capped rate and switches targets once within 0.5 units of either one. When
 * stop is set it brakes to rest instead. The animator receives horizontal velocity as a fraction
 * of speed.
 */
using UnityEngine;

public class CallieScript : MonoBehaviour
{
    public float speed = 3;
    public float acceleration = 5;
    public bool stop;
    public Transform target1, target2;
    Transform currentTarget;
    Rigidbody2D rb;
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        currentTarget = target1;
    }

    // Update is called once per frame
    void Update()
    {
        if (!stop)
        {
            Vector2 targetVel = (currentTarget.position - transform.position).normalized * speed;
            // MoveTowards changes velocity by at most acceleration per second. With acceleration
            // 5, reversing from +3 to -3 takes about 1.2 s.
            rb.velocity = Vector2.MoveTowards(rb.velocity, targetVel, Time.deltaTime * acceleration);

            if ((transform.position - target1.position).magnitude < 0.5f)
            {
                currentTarget = target2;
            }
            if ((transform.position - target2.position).magnitude < 0.5f)
            {
                currentTarget = target1;
            }
        }
        else
        {
            rb.velocity = Vector2.MoveTowards(rb.velocity, Vector2.zero, Time.deltaTime * acceleration);
        }
        // At full speed "Xv" is about -1 or 1.
        anim.SetFloat("Xv", rb.velocity.x / speed);
    }
}
