using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 序列帧动画: shows the sprites one after another on this object's Image, looping until stopped.
/// </summary>
public class Wonder_Anim_Frame : MonoBehaviour
{
    public Sprite[] sprites;
    public float frameTime = 0.1f;

    private Image image;
    private bool isPlaying;
    private int index;
    private float timer;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    // 循环播放
    public void play_loop()
    {
        isPlaying = true;
        index = 0;
        timer = 0;
        ShowFrame();
    }

    // 停止播放
    public void stop_anim()
    {
        isPlaying = false;
    }

    private void ShowFrame()
    {
        if (image != null && sprites != null && index < sprites.Length)
        {
            image.sprite = sprites[index];
        }
    }

    void Update()
    {
        if (!isPlaying || sprites == null || sprites.Length == 0)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer < frameTime)
        {
            return;
        }
        timer -= frameTime;
        index = (index + 1) % sprites.Length;
        ShowFrame();
    }
}
