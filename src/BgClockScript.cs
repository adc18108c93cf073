using UnityEngine;

public class BgClockScript : MonoBehaviour
{
    /// <summary>
    /// Drift speed in units per second, picked once per instance.
    /// </summary>
    float speed;
    // Start is called before the first frame update
    void Start()
    {
        // Float overload, so any speed from 2 to 5 is possible.
        speed = Random.Range(2f, 5);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += Vector3.right * -speed * Time.deltaTime;
        // Past x = -100 the object wraps to the right. The int overload of Random.Range gives a
        // whole x from 250 to 269.
        if (transform.position.x < -100)
        {
            Vector3 v3 = transform.position;
            v3.x = Random.Range(250, 270);
            transform.position = v3;
        }
    }
}
