/*
 * Each frame, including in the editor, copies the public sorting order and layer name onto this
 * object's Renderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortOrderScript : MonoBehaviour
{
    public int sortOrder;
    public string sortLayer = "Layer"; 
    private Renderer rend;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        rend.sortingOrder = sortOrder;
        rend.sortingLayerName = sortLayer;
    }
}
