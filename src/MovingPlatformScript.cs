/*
 * Drives a 2D platform around a loop of node transforms. It moves to the next node once within a
 * squared distance of 0.1, and eases its velocity toward the current node. If a CycleManager is
 * attached with no parent cycle, the platform publishes its node index to it. If that manager has
 * a parent, the platform follows the shared index instead.
 */
using UnityEngine;

public class MovingPlatformScript : MonoBehaviour
{
    public Transform[] nodes;

    int currentNode;
    public float speed;
    public float acceleration;

    Rigidbody2D rb;
    CycleManager cm;

    // Start is called before the first frame update
    void Start()
    {
        transform.position = nodes[0].position;
        rb = GetComponent<Rigidbody2D>();
        cm = GetComponent<CycleManager>();
    }

    // Update is called once per frame
    void Update()
    {
        bool update = false;
        if ((transform.position - nodes[currentNode].position).sqrMagnitude < 0.1f)
        {
            currentNode++;
            update = true;
        }

        if(cm != null)
        {
            if (cm.parentCycle == null)
            {
                cm.currentNode = currentNode;
            }
            else
            {
                currentNode = cm.currentNode;
            }
        }
        // The wrap happens after syncing, so an index received from a cycle manager is also
        // brought into range. With 4 nodes, 4 becomes 0.
        currentNode %= nodes.Length;

        Vector2 targetVel = ((Vector2)nodes[currentNode].position - rb.position).normalized * speed;
        if (!update)
        {
            rb.velocity = Vector2.Lerp(rb.velocity, targetVel, Time.deltaTime * acceleration);
        }
        else
        {
            // On the frame of arrival the platform brakes hard at rate 15 instead of heading for
            // the new node.
            rb.velocity = Vector2.Lerp(rb.velocity, Vector2.zero, Time.deltaTime * 15f);
        }
    }
}
