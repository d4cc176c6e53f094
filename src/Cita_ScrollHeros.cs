/*
 * Keeps a row of Cita_ScrollHeroItem children, enlarges the current hero, tints the heroes before
 * it and animates the switch to the next hero. Start stores each child's strip position using the
 * spacing of the first two children. Init hooks the scroll view's drag callbacks once, so
 * isDraging, which the items read, tracks dragging. UpdateCurrentHero jumps straight to a hero,
 * while PlayAnimSwitch tweens over 0.3 seconds and, after 0.5 seconds, passes the new hero id to
 * the stored callback. Hero ids are one-based and item indices are zero-based.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_ScrollHeros : MonoBehaviour
{
	public delegate void EventOnAnimFinish(int currentHeroId);

	public Cita_ScrollRectView scrollRect;

	private const float NORMAL_SCALE = 1f;
	private const float EXPAND_SCALE = 1.35f;

	private EventOnAnimFinish eventOnAnimFinish;


	private List<Cita_ScrollHeroItem> scrollHeroItems = new List<Cita_ScrollHeroItem>();
	public bool isDraging = false;
	private bool hasInit = false;
	private int currentHeroIndex = -1;

	public void Start()
	{
		// 初始位置
		Vector2 pos = gameObject.GetComponent<RectTransform>().anchoredPosition;
		// 每个Item之间间隔
		float interval = 0f;
		if (transform.childCount >= 2)
		{
			// The spacing of the first two children is applied to all items. With fewer than two
			// children it stays 0 and every item gets the starting position.
			interval = transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x - transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x;
		}
		// 布置Item的位置
		for (int i = 0; i < transform.childCount; i++)
		{
			Cita_ScrollHeroItem item = transform.GetChild(i).GetComponent<Cita_ScrollHeroItem>();
			Vector2 posInScroll = pos;
			if (i != 0)
			{
				// Stored x runs against the spacing: with start x 0 and spacing 200, item 2 is
				// stored at x -400.
				posInScroll.x -= interval * i;
			}
			item.Init(posInScroll, i);
			scrollHeroItems.Add(item);
		}
	}

	public void Init(EventOnAnimFinish eventOnAnimFinish = null)
	{
		// hasInit keeps repeated calls from adding the value-changed listener more than once.
		if (!hasInit)
		{
			scrollRect.onValueChanged.AddListener ((Vector2 data) => { ScrollCallback(data); } );
			scrollRect.eventOnBeginDrag = OnBeginDrag;
			scrollRect.eventOnEndDrag = OnEndDrag;
			hasInit = true;
		}
	}

	private void ScrollCallback(Vector2 data)
	{
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		Debug.Log("***** OnBeginDrag *****");
		isDraging = true;
		scrollRect.StopMovement();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		Debug.Log("***** OnEndDrag *****");
		isDraging = false;
		scrollRect.StopMovement();
	}

	/// <summary>
	/// Returns the item at currentHeroIndex, or null when the index is -1 or beyond the list.
	/// </summary>
	private Cita_ScrollHeroItem GetCurrentItem()
	{
		if (scrollHeroItems != null)
		{
			for (int i = 0; i < scrollHeroItems.Count; i++)
			{
				if (currentHeroIndex == i)
				{
					return scrollHeroItems[i];
				}
			}
		}
		return null;
	}

	public void UpdateCurrentHero(int heroId)
	{
		// For heroId 3 the index is 2: items 0 and 1 get the tint for earlier heroes, item 2 is
		// scaled to EXPAND_SCALE, and the strip jumps to its stored position.
		currentHeroIndex = heroId - 1;
		for (int i = 0; i < scrollHeroItems.Count; i++)
		{
			if (currentHeroIndex == i)
			{
				transform.localPosition = new Vector3(scrollHeroItems[i].GetPosInScroll().x, scrollHeroItems[i].GetPosInScroll().y, 0f);
				scrollHeroItems[i].transform.localScale = new Vector3(EXPAND_SCALE, EXPAND_SCALE, EXPAND_SCALE);
			}
			else
			{
				scrollHeroItems[i].transform.localScale = new Vector3(NORMAL_SCALE, NORMAL_SCALE, NORMAL_SCALE);
			}
			if (i < currentHeroIndex)
			{
				scrollHeroItems[i].GetComponent<Image>().color = new Color32(0xB1, 0xB1, 0xB1, 0xBB);
			}
			else
			{
				scrollHeroItems[i].GetComponent<Image>().color = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
			}
		}
	}

	public void PlayAnimSwitch(int nextHeroId, EventOnAnimFinish eventOnAnimFinish)
	{
		this.eventOnAnimFinish = eventOnAnimFinish;
		StartCoroutine(AnimSwitchStart(nextHeroId));
	}

	IEnumerator AnimSwitchStart(int nextHeroId)
	{
		int nextHeroIndex = nextHeroId - 1;
		// 播放滚动动画
		if (scrollHeroItems != null && currentHeroIndex != nextHeroIndex)
		{
			for (int i = 0; i < scrollHeroItems.Count; i++)
			{
				// 缩小
				if (i == currentHeroIndex)
				{
					scrollHeroItems[i].transform.DOScale(NORMAL_SCALE, 0.3f).SetEase(Ease.Linear);
				}
				// 放大
				if (i == nextHeroIndex)
				{
					scrollHeroItems[i].transform.DOScale(EXPAND_SCALE, 0.3f).SetEase(Ease.Linear);
					transform.DOLocalMoveX(scrollHeroItems[i].GetPosInScroll().x, 0.3f);
				}

				if (i < nextHeroIndex)
				{
					scrollHeroItems[i].GetComponent<Image>().color = new Color32(0xB1, 0xB1, 0xB1, 0xBB);
				}
				else
				{
					scrollHeroItems[i].GetComponent<Image>().color = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
				}
			}
		}
		currentHeroIndex = nextHeroIndex;

		yield return new WaitForSeconds(0.5f);
		// Converts back to a one-based hero id for the callback.
		OnAnimFinish(currentHeroIndex + 1);
	}

	private void OnAnimFinish(int currentHeroIndex)
	{
		if (eventOnAnimFinish != null)
		{
			eventOnAnimFinish(currentHeroIndex);
		}
	}
}
