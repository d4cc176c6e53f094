using UnityEngine;
public class Gizmos_CardControl : MonoBehaviour {}
