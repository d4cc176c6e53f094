using UnityEngine;

/// <summary>
/// The Carcassonne tutorial (/Canvas/Tutorial).
/// </summary>
public class CCS_Tutorial : MonoBehaviour
{
}
