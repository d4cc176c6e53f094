using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of a skill row: child 1 is the skill icon (set by the game), gameObject_num the count
/// badge whose numImage shows num, the number of unused cards of that skill.
/// </summary>
public class Gizmos_SkillControl : MonoBehaviour
{
    [HideInInspector]
    public int num;
    public GameObject gameObject_num;
    public Image numImage;
}
