/*
 * Base class whose Pound method PlayerScript calls when a ground pound lands on the object.
 */
using UnityEngine;

public abstract class Poundable : MonoBehaviour
{
    public abstract void Pound();
}
