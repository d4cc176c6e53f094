using UnityEngine;
public class BearsPark_PlayerControl : MonoBehaviour {}
