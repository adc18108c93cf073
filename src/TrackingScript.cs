/*
 * Chases target with a rigidbody velocity proportional to the offset and leashed to maxDist, or
 * pins to it when snap is set; local rotation is restored every frame.
 */
using UnityEngine;

public class TrackingScript : MonoBehaviour
{
    public Transform target;
    public float speed = 10, acceleration = 5;
    public float maxDist = 5;
    public bool snap;

    Quaternion startRot;
    Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        startRot = transform.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (!snap)
        {
            // Beyond maxDist the object is placed maxDist from the target on the same side.
            if ((target.position - transform.position).magnitude > maxDist)
            {
                Vector3 dif = (transform.position - target.position).normalized;
                transform.position = target.position + dif * maxDist;
            }
            // At offset 2 and speed 10 the wanted velocity is 20, approached by acceleration * dt
            // each frame.
            Vector2 targetVel = (target.position - transform.position) * speed;
            rb.velocity = Vector2.Lerp(rb.velocity, targetVel, Time.deltaTime * acceleration);
        }
        else
        {
            rb.velocity = Vector2.zero;
            transform.position = target.position;
        }
        transform.localRotation = startRot;
    }
}
