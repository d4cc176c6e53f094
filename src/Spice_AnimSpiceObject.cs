/*
 * Stores a spice token's type and heap slot indices for the animation classes, which sort and move
 * tokens by these values. Every field starts at -1 until Init or a setter assigns it.
 */
using UnityEngine;

public class Spice_AnimSpiceObject : MonoBehaviour
{
    public void Init(int fromSpiceType, int fromIndex, int toIndex)
    {
        this.fromSpiceType = fromSpiceType;
        this.fromIndex = fromIndex;
        this.toIndex = toIndex;
    }

    public void SetFromIndex(int fromIndex)
    {
        this.fromIndex = fromIndex;
    }

    public void SetToIndex(int toIndex)
    {
        this.toIndex = toIndex;
    }

    public void SetFromSpiceType(int fromSpiceType)
    {
        this.fromSpiceType = fromSpiceType;
    }

    public void SetToSpiceType(int toSpiceType)
    {
        this.toSpiceType = toSpiceType;
    }

    public int GetFromIndex()
    {
        return fromIndex;
    }

    public int GetToIndex()
    {
        return toIndex;
    }

    public int GetFromSpiceType()
    {
        return fromSpiceType;
    }

    public int GetToSpiceType()
    {
        return toSpiceType;
    }

    /// <summary>
    /// Callers use type codes 0 to 3, and a toIndex of -1 marks a newly gained token.
    /// </summary>
    private int fromSpiceType = -1;
    private int toSpiceType = -1;
    private int fromIndex = -1;
    private int toIndex = -1;
}
