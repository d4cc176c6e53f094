using UnityEngine;
public class Gizmos_SkillControl : MonoBehaviour {}
