/*
 * A poundable button that springs back to its starting position and loads its assigned level when
 * pounded.
 */
using UnityEngine;

public class LevelButtonScript : Poundable
{
    public int level;
    private Vector2 startPos;
    private Rigidbody2D rb;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        startPos = transform.position;
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Velocity toward the start is ten times the offset, eased at rate 4.
        Vector2 vel = (startPos - rb.position) * 10;
        rb.velocity = Vector2.Lerp(rb.velocity, vel, Time.deltaTime * 4);
        // The button is never allowed above its start height. Reaching it reflects the vertical
        // velocity and drops the horizontal part.
        if(rb.position.y > startPos.y)
        {
            rb.position = startPos;
            rb.velocity = Vector2.up * rb.velocity.y * -1f;
        }
    }

    public override void Pound()
    {
        LevelLoader.loader.LoadLevel(level);
    }
}
