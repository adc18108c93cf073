using UnityEngine;

/// <summary>
/// Removes this object on start once MainScript has turned showGPtut off.
/// </summary>
public class GPtutScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // MainScript.main has to be set before this Start runs.
        if (!MainScript.main.showGPtut)
        {
            Destroy(gameObject);
        }
    }
}
