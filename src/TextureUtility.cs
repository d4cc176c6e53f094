using UnityEngine;

/// <summary>
/// Image scaling for avatars before they are uploaded (PersonalDlg, ChangeAvatar).
/// </summary>
public static class TextureUtility
{
    /// <summary>
    /// Scales source in place to newWidth x newHeight, each pixel blended from the four source
    /// pixels around its position (bilinear), and returns it.
    /// </summary>
    public static Texture2D ScaleBilinear(Texture2D source, int newWidth, int newHeight)
    {
        if (newWidth < 1) newWidth = 1;
        if (newHeight < 1) newHeight = 1;
        Color[] result = new Color[newWidth * newHeight];
        // Pixel centres are mapped onto each other, so the corners keep their colours.
        float ratioX = newWidth > 1 ? (float)(source.width - 1) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (float)(source.height - 1) / (newHeight - 1) : 0f;
        for (int y = 0; y < newHeight; y++)
        {
            float sy = y * ratioY;
            int y0 = (int)sy;
            int y1 = Mathf.Min(y0 + 1, source.height - 1);
            float ty = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = x * ratioX;
                int x0 = (int)sx;
                int x1 = Mathf.Min(x0 + 1, source.width - 1);
                float tx = sx - x0;
                Color top = Color.Lerp(source.GetPixel(x0, y0), source.GetPixel(x1, y0), tx);
                Color bottom = Color.Lerp(source.GetPixel(x0, y1), source.GetPixel(x1, y1), tx);
                result[y * newWidth + x] = Color.Lerp(top, bottom, ty);
            }
        }
        source.Resize(newWidth, newHeight);
        for (int i = 0; i < result.Length; i++) source.SetPixel(i % newWidth, i / newWidth, result[i]);
        source.Apply();
        return source;
    }
}
