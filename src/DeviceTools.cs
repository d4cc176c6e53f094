/*
 * Scales x against 750 and y against 1334 into pixels of the current screen width and height.
 */
using UnityEngine;

public class DeviceTools  {

    public DeviceTools() { }

    public static float TransformToDeviceX(int x) {
        return x / 750f * UnityEngine.Screen.width;
    }

    public static  float TransformToDeviceY(int y) {
        return y / 1334f * UnityEngine.Screen.height;
    }
}
