using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 序列帧动画: shows the sprites one after another on this object's Image, once or looping until
/// stopped. The other games' frame animations (Spice_Anim_Frame, Duel_Frame_Anim, Wonder_Anim_Frame)
/// are this one under their names.
/// </summary>
public class Ciat_Anim_Frame : MonoBehaviour
{
	public Sprite[] sprites;
	public float frameTime = 0.1f;

	private Image image;
	private bool isPlaying;
	private bool isLoop;
	private int index;
	private float timer;
	private Action onFinish;

	void Awake()
	{
		image = GetComponent<Image>();
	}

	// 播放一次，结束时回调
	public void play_once(Action onFinish)
	{
		this.onFinish = onFinish;
		Play(false);
	}

	// 循环播放
	public void play_loop()
	{
		Play(true);
	}

	// 停止播放
	public void stop_anim()
	{
		isPlaying = false;
	}

	private void Play(bool loop)
	{
		isLoop = loop;
		isPlaying = true;
		index = 0;
		timer = 0;
		ShowFrame();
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
		if (!isPlaying)
		{
			return;
		}
		timer += Time.deltaTime;
		if (timer < frameTime)
		{
			return;
		}
		timer -= frameTime;
		index++;
		int count = sprites == null ? 0 : sprites.Length;
		if (index >= count)
		{
			if (isLoop && count > 0)
			{
				index = 0;
			}
			else
			{
				isPlaying = false;
				Action callback = onFinish;
				onFinish = null;
				if (callback != null)
				{
					callback();
				}
				return;
			}
		}
		ShowFrame();
	}
}
