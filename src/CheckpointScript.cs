using UnityEngine;

/// <summary>
/// Changes the player's checkpoint on contact. The animator's "Active" flag and the clock face
/// colour show its state.
/// </summary>
public class CheckpointScript : MonoBehaviour
{
    public Color currentColor = Color.white; //can be set when not yet activated
    public Renderer clockFaceRend; //set in inspector
    Animator anim;
    AudioSource aSource;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Colour is written every frame, so changes to currentColor show up right away.
        clockFaceRend.material.SetColor("_Color", currentColor);
    }

    /// <summary>
    /// Acts only when the state actually changes. The sound plays only on turning active, and only
    /// while the clock face is active in the hierarchy.
    /// </summary>
    public void SetActive(bool b)
    {
        if (anim.GetBool("Active") != b)
        {
            anim.SetBool("Active", b);
            if (b&&clockFaceRend.gameObject.activeInHierarchy) aSource.Play();
        } 
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders on layer 8 set the checkpoint.
        if(collision.gameObject.layer == 8)
        {
            PlayerScript.player.SetCheckpoint(transform);
        }
    }
}
