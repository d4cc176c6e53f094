/*
 * Holds wonder card sprites assigned in the inspector.
 */
using UnityEngine;

public class Duel_WonderCardSprite : MonoBehaviour
{
    public Sprite[] spriteWonders;
}
