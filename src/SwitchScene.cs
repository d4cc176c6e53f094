/*
 * Static state shared across a scene switch: the target scene name and two callbacks. IsVertical
 * asks CommonFunc whether that scene is portrait.
 */
using System;

public class SwitchScene
{
    public static string nextSceneName;
    public static Action beforeLoadAction;
    public static Action completeAction;

    public static bool IsVertical()
    {
        return CommonFunc.IsScreenOrientPortraitBySceneName(nextSceneName);
    }
}
