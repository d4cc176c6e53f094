using UnityEngine;
public class BearsPark_ScoreCardControl : MonoBehaviour {}
