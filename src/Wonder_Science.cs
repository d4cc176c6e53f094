/*
 * Integer codes for the three science types, numbered 1 to 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_Science
{
    public const int UFO = 1;
    public const int BOOK = 2;
    public const int PEN = 3;
}
