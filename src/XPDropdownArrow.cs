/*
 * Holds the three arrow sprites that XPDropdown swaps into its caption image as the list opens and
 * closes.
 */
using UnityEngine;

/// <summary>
/// 用在Dropdown箭头上
/// </summary>
public class XPDropdownArrow : MonoBehaviour {

    public Sprite gray_arrow_down;
    public Sprite blue_arrow_down;
    public Sprite blue_arrow_up;
}
