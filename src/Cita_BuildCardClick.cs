/*
 * Handles pointer input on a built card. Holding it longer than durationTime lifts it out of its
 * horizontal layout, shifts it up and left, and scales it to scaleSize as a preview; releasing
 * puts it back. OnPointerDown disables the parent HorizontalLayoutGroup and records the card's
 * position and sibling index. Update detects the long press and calls AnimPreviewCard, and
 * OnPointerUp restores the saved state and re-enables the layout. A short click acts only in
 * Online or Single mode and only for the current user: for card ids 22 and 25 it checks the
 * per-turn flag and the coin or hand precondition, then shows the skill hint panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Cita_BuildCardClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public Transform transformCard;
	public float durationTime = 0.5f;
	public float scaleSize = 3f;

	private bool isPointerDown;
	private bool longPressTriggered;
	private float pressDownTime;
	private float pressUpTime;

	private Vector3 position;
	private int sibling_index;
	/// <summary>
	/// Set through UpdateBuildedCardId. A value of zero or less suppresses the preview, and only 22
	/// and 25 react to clicks.
	/// </summary>
	private int cardid;

	public void UpdateBuildedCardId(int cardid)
	{
		this.cardid = cardid;
	}
	
	void Update()
	{
		if (isPointerDown && !longPressTriggered)
		{
			// The long press fires once per hold, because longPressTriggered stays true until the
			// next accepted pointer down resets it.
			if (Time.time - pressDownTime > durationTime)
			{
				longPressTriggered = true;
				if (longPressTriggered)
				{
					AnimPreviewCard();
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressDownTime = Time.time;
		// After a long press, a new press within 0.1 seconds of the last release is ignored, so
		// longPressTriggered stays set and the click that follows is not treated as a tap.
		if (longPressTriggered)
		{
			if (pressDownTime - pressUpTime <= 0.1f)
			{
				return;
			}
		}
		isPointerDown = true;
		longPressTriggered = false;

		// The layout is disabled so it does not re-place the card while it is moved and
		// re-ordered; OnPointerUp turns it back on.
		HorizontalLayoutGroup hLayout = transform.parent.GetComponentInParent<HorizontalLayoutGroup>();
		if (hLayout != null)
		{
			hLayout.enabled = false;
		}
		position = transform.position;
		sibling_index = transform.GetSiblingIndex();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
		pressUpTime = Time.time;
		if (longPressTriggered)
		{
			transform.DOMove(position, 0);
			transform.DOScale(new Vector3(1f, 1f, 1f), 0f);
			transform.SetSiblingIndex(sibling_index);
		}
		HorizontalLayoutGroup hLayout = transform.parent.GetComponentInParent<HorizontalLayoutGroup>();
		if (hLayout != null)
		{
			hLayout.enabled = true;
		}
	}

	public void AnimPreviewCard()
	{
		if (longPressTriggered)
		{
			if (Cita_Game.Instance().IsRunMode(new RunMode[] { RunMode.Online, RunMode.Single, RunMode.Watch }))
			{
				if (cardid <= 0)
				{
					return;
				}
				Transform canvas = GameObject.Find("Canvas").transform;
				// The offset is 120 units times the canvas y scale, so with scale 0.5 the card
				// moves 60 left and 60 up. A duration of 0 applies the move at once, and
				// SetAsLastSibling draws the card above its siblings.
				transform.DOMove(new Vector2(position.x - 120f * canvas.localScale.y, position.y + 120f * canvas.localScale.y), 0);
				transform.DOScale(new Vector3(scaleSize, scaleSize, scaleSize), 0f);
				transform.SetAsLastSibling();
			}
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
			if (!longPressTriggered)
			{
				
				if (Cita_Game.Instance().IsRunMode(new RunMode[] { RunMode.Online, RunMode.Single }))
				{
					Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(NetManager.Instance().userData.userid);
					//玩家数据空 或者 非玩家自己（观战/本局结束玩家核对技能）
					if (playerData == null || playerData.userid != Cita_Game.Instance().GetCurrentUserid())
					{
						return;
					}
					// Each case returns early with a message when its cardSkill flag is already
					// set or its resource check fails; other ids pass through the switch
					// unchanged.
					switch (cardid)
					{
						case 22:
							Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
							if (playerData.cardSkill[((int)BuildType.Library).ToString()])
							{
								CommonFunc.ShowMessage("每回合只能使用一次此技能！");
								return;
							}
							//金币不足
							if (playerData.coin < 2)
							{
								CommonFunc.ShowMessage("金币不足，无法使用此技能！");
								return;
							}
							break;
						case 25:
							Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
							if (playerData.cardSkill[((int)BuildType.Observatory).ToString()])
							{
								CommonFunc.ShowMessage("每回合只能使用一次此技能！");
								return;
							}
							//手牌没有
							if (playerData.cards.Count <= 0)
							{
								CommonFunc.ShowMessage("暂无手牌，无法使用此技能！");
								return;
							}
							break;
					}
						if (cardid == 22 || cardid == 25)
						{
							Transform canvas = GameObject.Find("Canvas").transform;
							if (canvas == null)
							{
								return;
							}
							Cita_UseCardSkillHint hint = canvas.Find("PanelUseCardSkillHint").GetComponent<Cita_UseCardSkillHint>();
							if (hint != null)
							{
								hint.Show(cardid);
							}
						}
				}
			}
	}
}
