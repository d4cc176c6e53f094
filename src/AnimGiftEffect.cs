/*
 * Holds the start and end sprites for a gift animation effect.
 */
using UnityEngine;

public class AnimGiftEffect : MonoBehaviour
{
    [SerializeField] public Sprite startIcon;
    [SerializeField] public Sprite endIcon;
}
