using UnityEngine;
public class Gizmos_BallControl : MonoBehaviour {}
