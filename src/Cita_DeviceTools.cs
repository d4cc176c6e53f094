using UnityEngine;

/// <summary>
/// 坐标转换
/// </summary>
public class Cita_DeviceTools
{
    /// <summary>
    /// 设计尺寸转换到屏幕尺寸
    /// </summary>
	public static float TransformToDeviceX(int x)
    {
        // Design width is 750; e.g. x 375 on a 1080-wide screen gives 540.
        return x / 750f * Screen.width;
	}
    /// <summary>
    /// 设计尺寸转换到屏幕尺寸
    /// </summary>
    public static float TransformToDeviceY(int y)
    {
        // Design height is 1334; y 667 maps to half the screen height.
        return y / 1334f * Screen.height;
	}
}
