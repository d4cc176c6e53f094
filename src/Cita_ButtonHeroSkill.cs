/*
 * Shows a hero skill button whose long press pops up a description panel and whose tap uses the
 * skill. Awake caches the PanelPreviewSkill objects under Canvas, and UpdateHeroSkill sets the
 * sprite and skill id. Update opens the panel after durationTime of holding, and OnPointerUp hides
 * it. OnPointerClick advances the guide in Tutorial mode; in Online or Single mode it calls
 * UseSkill when the master player's skill entry for this id exists and is false. UseSkill then
 * either opens a selection panel or sends a skill message, depending on the id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_ButtonHeroSkill : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private const float durationTime = 0.5f;

	private bool isPointerDown;
	private bool longPressTriggered;
	private float pressDownTime;

	/// <summary>
	/// Stays -1 until UpdateHeroSkill runs. For -1, GetSkillDescribe returns an empty string and
	/// UseSkill matches no case.
	/// </summary>
	private int skillid = -1;
	private GameObject objectPanelPreviewSkill;
	private Image imagePanelPreviewSkill;
	private Text textPanelPreviewSkill;

	private void Awake()
	{
		Transform canvas = GameObject.Find("Canvas").transform;
		objectPanelPreviewSkill = canvas.Find("PanelPreviewSkill").gameObject;
		imagePanelPreviewSkill = canvas.Find("PanelPreviewSkill/Content/Bg").GetComponent<Image>();
		textPanelPreviewSkill = canvas.Find("PanelPreviewSkill/Content/Text").GetComponent<Text>();
	}

	public void UpdateHeroSkill(int skillid)
	{
		gameObject.SetActive(true);
		transform.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetSkillSprite(skillid);
		this.skillid = skillid;
	}

	void Update()
	{
		if (isPointerDown && !longPressTriggered)
		{
			if (Time.time - pressDownTime > durationTime)
			{
				longPressTriggered = true;
				if (longPressTriggered)
				{
					//进行技能详情页显示
					textPanelPreviewSkill.text = GetSkillDescribe(skillid);
					objectPanelPreviewSkill.SetActive(true);
					// Worked example: a panel height of 200, a button height of 100 and
					// Screen.height of 1500 give an upward offset of (100 + 100) * 1500 / 750 =
					// 400 above the button's position.
					float hight = imagePanelPreviewSkill.GetComponent<RectTransform>().rect.height;
					float height = transform.GetComponent<RectTransform>().rect.height;
					objectPanelPreviewSkill.transform.position = transform.position + new Vector3(0f, (hight / 2f + height) * Screen.height / 750f, 0f);
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log(" ## Cita_ButtonHeroSkill OnPointerDown ##");
		pressDownTime = Time.time;
		if (longPressTriggered)
		{
			return;
		}
		isPointerDown = true;
		longPressTriggered = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Debug.Log(" ## Cita_ButtonHeroSkill OnPointerUp ##");
		isPointerDown = false;
		if (longPressTriggered)
		{
			objectPanelPreviewSkill.SetActive(false);
			// Clearing the flag here lets the next press start a fresh hold, since OnPointerDown
			// ignores presses while it is set.
			longPressTriggered = false;
		}
	}


	/// <summary>
	/// This class does not implement IPointerClickHandler, so this method takes no event data and
	/// runs only when called by other code.
	/// </summary>
	public void OnPointerClick()
	{
			if (!longPressTriggered)
			{
				if (Cita_Game.Instance().IsRunMode(new RunMode[] { RunMode.Tutorial }))
				{
					Cita_GameGuide.Instance().OnStepFinish();
					return;
				}
				if (Cita_Game.Instance().IsRunMode(new RunMode[] { RunMode.Online, RunMode.Single }))
				{
					Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

					Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(Cita_Game.Instance().GetMasterUserid());
					if (playerData != null)
					{
						// A missing key or a true entry leaves the tap without effect.
						if (playerData.skill.ContainsKey(skillid.ToString()) && (playerData.skill[skillid.ToString()] == false))
						{
							UseSkill(skillid);
						}
					}
				}
			}
	}


	public string GetSkillDescribe(int skillid)
	{
		string str = "";
		// Ids 0 to 13 each map to a description; any other id returns the empty string.
		switch (skillid)
		{
			case 0:
				str = "宣告一个角色，该角色被刺杀。\n该角色的回合直接跳过。";
				break;
			case 1:
				str = "宣告一个角色，该角色被扒窃。\n当被扒窃的角色卡翻开时，立刻拿取该玩家的所有金币。";
				break;
			case 2:
				str = "丢弃任意数量手牌并重新抽取等数量的手牌。";
				break;
			case 3:
				str = "与一位玩家交换手牌。";
				break;
			case 4:
				str = "你城市中每个皇家(黄色边框)建筑，获得1枚金币。";
				break;
			case 5:
				str = "获得皇冠。下一轮第一个选择角色。";
				break;
			case 6:
				str = "你城市中每个宗教(蓝色边框)建筑，获得1枚金币。";
				break;
			case 7:
				str = "8号角色不能对你的城市使用能力。";
				break;
			case 8:
				str = "你城市中每个商业(绿色边框)建筑，获得1枚金币。";
				break;
			case 9:
				str = "额外获得1枚金币。";
				break;
			case 10:
				str = "额外获得2张卡牌。";
				break;
			case 11:
				str = "你可以建造3个建筑。";
				break;
			case 12:
				str = "你城市中每个军事(红色边框)建筑，获得1枚金币。";
				break;
			case 13:
				str = "摧毁一个建筑，支付其费用减1数量的金币。";
				break;
		}

		return str;
	}

	private void UseSkill(int skill)
	{
		// Ids 4, 6, 8, 10 and 12 send a skill message directly, while 0, 1, 2, 3 and 13 open a
		// panel for further choice. Ids 5, 7, 9 and 11 do nothing here.
		switch (skill)
		{
			case 0:
				// ① 宣告一名角色并杀死。
				Cita_Game.Instance().panelImplementActionByHero.ShowPlayerKillHero();
				break;
			case 1:
				// ② 宣布一位角色并盗窃。
				Cita_Game.Instance().panelImplementActionByHero.ShowPlayerStealHero();
				break;
			case 2:
				// ③ 丢弃任意数量的手牌卡并获得相同数量的手牌卡。
				Cita_Game.Instance().panelPlayerAction.SavaMainButtonStatus();
				Cita_Game.Instance().panelPlayerAction.Show(1);
				Cita_Game.Instance().panelPlayerList[0].SetHandCardSelectedType(Cita_HandCardSelectedType.Type_Reset);
				break;
			case 3:
				// ④ 与一名玩家交换手牌。
				Cita_Game.Instance().SetPanelPlayerHight(true, Cita_ClickPanelType.Type_ExchangeCards);
				break;
			case 4:
				// ⑤ 你的城市中有你的每个皇室（黄色框）的1金币（每个角色）
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(new Cita_SkillData(4));
				break;
			case 5:
				// ⑥ 获得王冠，成为系列中的下一个。角色选择顺序中的第一个
				break;
			case 6:
				// ⑦ 对于你的城市中的每个宗教建筑（带有蓝色边框）获得1个金币
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(new Cita_SkillData(6));
				break;
			case 7:
				// ⑧ 你的城市将防止8号角色使用其能力。
				break;
			case 8:
				// ⑨ 你的城市中的每个商业（绿色框）建筑都会获得1个金币
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(new Cita_SkillData(8));
				break;
			case 9:
				// ⑩ 额外获得1枚金币
				break;
			case 10:
				// ⑪ 额外获得2张卡牌
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(new Cita_SkillData(10));
				break;
			case 11:
				// ⑫ 你可以建造3栋建筑。
				break;
			case 12:
				// ⑬ 你的城市中的每座军事建筑（红色框）获得1个金币
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(new Cita_SkillData(12));
				break;
			case 13:
				// ⑭ 拆除一座建筑并支付其费用减1的金币。
				if (Cita_Game.Instance().IsExistBuildedCard())
				{
					Cita_Game.Instance().SetPanelPlayerHight(true, Cita_ClickPanelType.Type_DestroyCard);
				}
				else
				{
					CommonFunc.ShowMessage("暂无可以摧毁的建筑！");
				}
				break;
		}
	}

}
