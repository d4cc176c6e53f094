using UnityEngine;
public class Gizmos_SearchCardsControl : MonoBehaviour {}
