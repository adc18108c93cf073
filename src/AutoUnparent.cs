using UnityEngine;

/// <summary>
/// Detaches from the parent on start so this object no longer follows the parent's movement.
/// </summary>
public class AutoUnparent : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Setting parent this way keeps the current world position.
        transform.parent = null;
    }
}
