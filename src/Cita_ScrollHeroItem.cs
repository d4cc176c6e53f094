/*
 * Shows an enlarged copy of a hero item in the scrolling list while it is held. Cita_ScrollHeros
 * calls Init with the item's scroll position and index. Update fires the long press after
 * durationTime unless the list is dragging; the item's own image is then hidden and a prefab copy
 * is spawned under Canvas and tweened to three times its size. Releasing tweens the copy back,
 * destroys it and shows the image again. IsLongPressTriggered lets other code read the hold state.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_ScrollHeroItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private const float EXPAND_SCALE = 3f;
	private const float NORMAL_SCALE = 1f;
	private const float COST_TIME = 0.2f;

	public float durationTime = 0.5f;

	private int indexInAll;
	private Vector2 posInScroll;
	private Vector3 startExpandPos;

	private GameObject objectCard;
	private bool isPointerDown;
	private bool longPressTriggered;
	private float pressDownTime;
	private float pressUpTime;

	public int IndexInAll
	{
		get { return indexInAll; }
		set { indexInAll = value; }
	}

	private void Awake()
	{
	}

	void Update()
	{
		if (isPointerDown && !longPressTriggered)
		{
			if (Time.time - pressDownTime > durationTime)
			{
				longPressTriggered = true;
				// If the list is dragging when the threshold passes, the flag is still set but no
				// copy is made. On release, AnimCardNormalStart finds no copy, skips the tween and
				// only re-enables the image.
				if (longPressTriggered && !Cita_Game.Instance().panelTable.scrollHeros.isDraging)
				{
					PlayAnimCardExpand();
				}
			}
		}
	}

	public void Init(Vector2 posInScroll, int indexInAll)
	{
		this.posInScroll = posInScroll;
		this.indexInAll = indexInAll;
	}

	public Vector3 GetPosInScroll()
	{
		return posInScroll;
	}

	public bool IsLongPressTriggered()
	{
		return longPressTriggered;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("Cita_ScrollHeroItem OnPointerDown");
		pressDownTime = Time.time;
		if (longPressTriggered)
		{
			// A press within 0.1 seconds of a release that followed a long press is ignored.
			if (pressDownTime - pressUpTime <= 0.1f)
			{
				return;
			}
		}

		isPointerDown = true;
		longPressTriggered = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Debug.Log("Cita_ScrollHeroItem OnPointerUp");
		isPointerDown = false;
		pressUpTime = Time.time;
		if (longPressTriggered)
		{
			PlayAnimCardNormal();
			longPressTriggered = false;
		}
	}

	private void PlayAnimCardExpand()
	{
		Debug.Log("Cita_ScrollHeroItem PlayAnimExpandCard");
		StartCoroutine(AnimCardExpandStart());
	}

	private void PlayAnimCardNormal()
	{
		Debug.Log("Cita_ScrollHeroItem PlayAnimExpandCard");
		StartCoroutine(AnimCardNormalStart());
	}

	IEnumerator AnimCardExpandStart()
	{
		transform.GetComponent<Image>().enabled = false;

		startExpandPos = transform.position;
		Transform root = GameObject.Find("Canvas").transform;
		objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimHero);
		objectCard.transform.SetParent(root);
		objectCard.transform.position = startExpandPos;
		objectCard.transform.localScale = new Vector3(objectCard.transform.localScale.x * root.localScale.x
			, objectCard.transform.localScale.y * root.localScale.y, objectCard.transform.localScale.z * root.localScale.z);

		Image imageCard = objectCard.transform.GetComponent<Image>();
		// Sprites are looked up by index plus one, so item 0 uses hero sprite 1.
		imageCard.sprite = Cita_SpriteManager.Instance().GetHeroSprite(indexInAll + 1);
		float width = imageCard.GetComponent<RectTransform>().sizeDelta.x;
		float height = imageCard.GetComponent<RectTransform>().sizeDelta.y;

		float imageWidth = imageCard.GetComponent<RectTransform>().sizeDelta.x * EXPAND_SCALE;
		float imageHeight = imageCard.GetComponent<RectTransform>().sizeDelta.y * EXPAND_SCALE;
		// With a 100 by 150 card and canvas scale 1, the copy grows to 300 by 450. endPos then
		// lies (300 - 33.3) / 2 ≈ 133.3 to the left of the start and (450 - 50) / 2 = 200 above
		// it.
		Vector3 endPos = startExpandPos + new Vector3(-(imageWidth - width / 3f) / 2f * root.localScale.x, (imageHeight - height / 3f) / 2f * root.localScale.y, 0f);
		objectCard.transform.DOMove(endPos, COST_TIME);
		objectCard.transform.DOScale(EXPAND_SCALE, COST_TIME);

		yield return new WaitForSeconds(COST_TIME);
	}

	IEnumerator AnimCardNormalStart()
	{
		if (objectCard != null)
		{
			objectCard.transform.DOMove(startExpandPos, COST_TIME);
			objectCard.transform.DOScale(NORMAL_SCALE, COST_TIME);
			// The copy is destroyed only after the shrink tween's COST_TIME wait.
			yield return new WaitForSeconds(COST_TIME);
		}
		DestroyImmediate(objectCard);
		transform.GetComponent<Image>().enabled = true;
	}
}
