using UnityEngine;

/// <summary>
/// Holds the current beat or node index. With a parent, it copies the parent's value every frame.
/// Without one, another component writes it.
/// </summary>
public class CycleManager : MonoBehaviour
{
    public CycleManager parentCycle;
    public int currentNode;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (parentCycle != null)
        {
            currentNode = parentCycle.currentNode;
        }
    }
}
