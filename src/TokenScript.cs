/*
 * Handles a collectible token: an object on layer 8 entering its trigger disables the collider,
 * plays the clip once, and fires the Animator's "Collected" trigger. The token is then destroyed
 * once the clip has finished and DestroyToken has been called.
 */
using UnityEngine;

public class TokenScript : MonoBehaviour
{
    public AudioClip clip;

    bool dead;

    bool soundPlayed;
    AudioSource aSource;

    bool canDestroy;
    // Start is called before the first frame update
    void Start()
    {
        aSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (dead)
        {
            GetComponent<Collider2D>().enabled = false;
            if (!soundPlayed)
            {
                aSource.clip = clip;
                aSource.pitch = 1;
                aSource.Play();
                soundPlayed = true;
                GetComponent<Animator>().SetTrigger("Collected");
            }
            else if (!aSource.isPlaying && canDestroy)
            {
                // Destruction needs both conditions, so it waits for the sound and for
                // DestroyToken in whichever order they arrive.
                Destroy(gameObject);
            }
        }
    }

    public void DestroyToken()
    {
        canDestroy = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 8)
        {
            dead = true;
        }
    }
}
