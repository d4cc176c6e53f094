using UnityEngine;
public class Gizmos_ChooseCardControl : MonoBehaviour {}
