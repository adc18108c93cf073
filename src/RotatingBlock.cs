/*
 * Turns a rigidbody toward the rotNodes angle chosen by CycleManager's currentNode, slowing as the
 * gap closes.
 */
using UnityEngine;

public class RotatingBlock : MonoBehaviour
{
    public float[] rotNodes;
    int currentNode;
    public float speed;
    Rigidbody2D rb;
    CycleManager cm;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        cm = GetComponent<CycleManager>();
    }

    // Update is called once per frame
    void Update()
    {
        currentNode = cm.currentNode;
        float targetAngle = rotNodes[currentNode] - rb.rotation;
        // Shifts rotation by 360 to keep the gap within ±180, taking the short way: target 10 from
        // 350 gives -340, so rotation becomes -10 and the gap 20.
        if (targetAngle > 180)
        {
            rb.rotation += 360;
            targetAngle = rotNodes[currentNode] - rb.rotation;
        }
        else if (targetAngle < -180)
        {
            rb.rotation -= 360;
            targetAngle = rotNodes[currentNode] - rb.rotation;
        }
        rb.angularVelocity = targetAngle * speed;
    }
}
