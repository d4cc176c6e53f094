/*
 * Two integer lists, left and right, with a readable text form of both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_ResourceSelection
{
    public List<int> selection_Left = new List<int>();
    public List<int> selection_Right = new List<int>();

    /// <summary>
    /// Delegates the formatting of each list to Wonder_Tools.ListToString.
    /// </summary>
    public override string ToString()
    {
        return " selection_Left:" + Wonder_Tools.ListToString(selection_Left) + " selection_Right:"+Wonder_Tools.ListToString(selection_Right);
    }
}
