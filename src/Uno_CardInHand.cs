/*
 * Lets the local player drag a hand card upward to play it. Awake scales the drop height to the
 * screen and caches the Image, and Init then sets the card's ID and sprite. OnBeginDrag asks
 * Uno_GameController once per drag whether this card may move, checking run mode, turn, card
 * match, animation state and tutorial step. OnDrag and OnEndDrag only read that answer. A card
 * released above the drop height is played locally or sent to the server, depending on mode;
 * otherwise it snaps back to originPos, which the hand layout and ChangePos keep current.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
	标题：    Uno_CardInHand.cs
	功能：    手中的牌的显示和出牌操作
*/

public class Uno_CardInHand : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Stays -1 until Init assigns a real card ID.
	/// </summary>
	private int cardID = -1;
	private Image img;
	private Vector3 originPos;
	private float fDropY = 250f;	// 专门为 Uno 写的 出牌位置 Y 坐标

	/// <summary>
	/// Set only in OnBeginDrag and held for the whole drag, so a failed check makes OnDrag and
	/// OnEndDrag do nothing.
	/// </summary>
	private bool bCoundDrag;

	/// <summary>
	/// Scales the 250 set for a 750-high reference to the real screen. For example, a
	/// 1500-pixel-high screen gives a fDropY of 500.
	/// </summary>
	private void Awake()
	{
		// 参考分辨率 750：1334
		fDropY = fDropY / 750f * Screen.height;
		img = gameObject.GetComponent<Image>();
	}

	public void Init(int nCardID, Sprite sprImg)
	{
		cardID = nCardID;
		img.sprite = sprImg;
	}

	public int GetCardID()
	{
		return cardID;
	}

	public void SetOriginPos(Vector3 v)
	{
		originPos = v;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		bCoundDrag = (Uno_GameController.runMode == RunMode.Online || Uno_GameController.runMode == RunMode.Human2machine
           		 || Uno_GameController.runMode == RunMode.Tutorial)				// 自己当前是否可出牌的前提
			&& Uno_GameController.Instance().IsLocalPlayerTurn()			// 自己是否当前可操作
			&& Uno_GameController.Instance().gameData.CouldCastCard(cardID)	// 当前牌是否匹配
			&& Uno_GameController.Instance().IsDrawCard(transform)			// 现在不是动画中
			&& Uno_GameController.Instance().IsLocalAnimCardNull()			// 已经没有出的动画牌了
			&& Uno_GameController.Instance().CheckTutorialUnoStep();		// 新手引导与当前牌匹配
		if (!bCoundDrag)
		{
			return;
		}

		// Snaps the card to the pointer straight away, before any movement.
		transform.position = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!bCoundDrag)
		{
			return;
		}

		transform.position = eventData.position;
	}

	/*
	 * 拖动中断的 有 三种情况，需要处理的只有 出牌 这一种
	 * 1. 如果不出牌回去（手动拖动），最后位置还原
	 * 2. OnDrag 本身会截断响应，在界面层的展现效果上表现为 不响应
	 * 3. Unity 自身会截断并发送最终通知，在 Drag Begin 与 Drag End 之间有一帧的时间，是会出现的
	 */
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!bCoundDrag)
		{
			return;
		}
		
		// eventData.position is in screen pixels, so this compares against the scaled fDropY.
		if (eventData.position.y > fDropY)
		{
			if (Uno_GameController.runMode == RunMode.Human2machine)
			{
				// 单机模式
				Uno_GameController.Instance().CastFromLocalPlayer(transform, cardID);
			}
			else if (Uno_GameController.runMode == RunMode.Tutorial)
			{
				// 新手引导
				Uno_GameController.Instance().EndGuideTurn();
				Uno_GameController.Instance().CastFromLocalPlayer(transform, cardID);
			}
			else if (Uno_GameController.runMode == RunMode.Online)
			{
				// 联机模式
				Uno_GameController.Instance().SetLocalAnimCard(this);
				// In online play the card goes to SetLocalAnimCard and the play is only requested
				// through Send_ReqCast. The card stays where it was dropped instead of returning
				// to originPos.
				Uno_GameController.Instance().HideActBtns();
				NetManager.Instance().netSendMsg.uno.Send_ReqCast(cardID);
			}
		}
		else
		{
			// 手动收回
			transform.localPosition = originPos;
		}
	}

	/// <summary>
	/// Sets y to 30 or 0 in the parent and keeps x. It records the result as originPos, so a
	/// cancelled drag returns to the raised or lowered spot.
	/// </summary>
	public void ChangePos(bool bUp)
	{
		float fy = 0f;
		if (bUp)
		{
			fy = 30f;
		}
		transform.localPosition = new Vector3(transform.localPosition.x, fy, transform.localPosition.z);
		SetOriginPos(transform.localPosition);
	}

	public void ResetPos()
	{
		// Zeroes y and z but, unlike ChangePos, leaves originPos unchanged.
		transform.localPosition = new Vector3(transform.localPosition.x, 0f, 0f);
	}
}
