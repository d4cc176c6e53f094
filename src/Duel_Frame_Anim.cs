using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 序列帧动画: shows the sprites one after another on this object's Image, once, then calls back.
/// </summary>
public class Duel_Frame_Anim : MonoBehaviour
{
	public Sprite[] sprites;
	public float frameTime = 0.1f;

	private bool isPlaying;
	private int index;
	private float timer;
	private Action onFinish;

	// 播放一次，结束时回调
	public void play_once(Action onFinish)
	{
		this.onFinish = onFinish;
		isPlaying = true;
		index = 0;
		timer = 0;
		ShowFrame();
	}

	private void ShowFrame()
	{
		Image image = GetComponent<Image>();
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
		if (sprites == null || index >= sprites.Length)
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
		ShowFrame();
	}
}
