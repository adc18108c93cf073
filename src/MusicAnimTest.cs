using UnityEngine;

/// <summary>
/// Passes the CycleManager's node to the animator's "Beat" integer every frame.
/// </summary>
public class MusicAnimTest : MonoBehaviour
{
    Animator anim;
    CycleManager cm;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        cm = GetComponent<CycleManager>();
    }

    // Update is called once per frame
    void Update()
    {
        anim.SetInteger("Beat", cm.currentNode);
    }
}
