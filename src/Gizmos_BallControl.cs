using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ball on the table: its colour code (1 black, 2 blue, 3 yellow, 4 red) and image. Only the
/// balls in the display get callback_click; a tap on one hands the ball to the game.
/// </summary>
public class Gizmos_BallControl : MonoBehaviour
{
    [HideInInspector]
    public int ball;
    public Image ballImage;
    public Action<Gizmos_BallControl> callback_click;

    public void Btn_Ball_Click()
    {
        if (callback_click != null)
            callback_click(this);
    }
}
