/*
 * Lets the player pick a target hero for a kill or a steal action. Each of the two Show entry
 * points builds a list of candidate hero ids from the table's selected and hidden heroes, and Show
 * sorts that list and fills one slot per id. OnSelectedHero marks one slot and records its hero
 * id, and OnConfirm sends a use-skill message for the action type with that hero as target.
 * actionType and heroIdList are state shared across these steps, so one of the entry points must
 * run before selecting and confirming.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelImplementActionByHero : MonoBehaviour
{
	public GameObject[] objectHeros;
	public Text textTitle;
	public Sprite[] actionFlag;

	/// <summary>
	/// Stays -1 until OnSelectedHero records a hero; it is not reset when a new list is shown.
	/// </summary>
	int selected_heroid = -1;
	ActionByHero_Type actionType = ActionByHero_Type.None;
	List<int> heroIdList = new List<int>();

	void Show()
	{
		// The list is sorted ascending so slot i shows heroIdList[i]; for example, [5, 3, 7] fills
		// slots with 3, 5, 7. OnSelectedHero relies on this same index mapping.
		heroIdList.Sort((x, y) => x.CompareTo(y));

		foreach (var go in objectHeros)
		{
			go.SetActive(false);
		}

		// objectHeros must have at least as many entries as the candidate list, or indexing
		// throws.
		for (int i = 0; i < heroIdList.Count; i++)
		{
			objectHeros[i].SetActive(true);
			// Clears the border and confirm button left over from an earlier selection.
			objectHeros[i].transform.Find("Border").GetComponent<Image>().gameObject.SetActive(false);
			objectHeros[i].transform.Find("Comfirm").GetComponent<Button>().gameObject.SetActive(false);
			objectHeros[i].transform.Find("Image").GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(heroIdList[i]);
		}

		// Only the kill and steal types set the title; any other type keeps the previous text.
		switch (actionType)
		{
			case ActionByHero_Type.Kill_Hero:
				textTitle.text = "请选择刺杀对象";
				break;
			case ActionByHero_Type.Steal_Hero:
				textTitle.text = "请选择被偷对象";
				break;
		}

		gameObject.SetActive(true);
	}

	public void ShowPlayerKillHero()
	{
		Cita_TableData tableData = Cita_Game.Instance().GetTableData();

		actionType = ActionByHero_Type.Kill_Hero;

		heroIdList.Clear();

		List<int> extraHeroList = new List<int>();
		extraHeroList.AddRange(tableData.selectedHeroRoles);
		extraHeroList.AddRange(tableData.hideHeroRoles);
		// List.Remove drops only the first matching id and does nothing if the id is absent.
		extraHeroList.Remove(1); // 不能刺杀刺客自己

		heroIdList.AddRange(extraHeroList);

		Show();
	}

	public void ShowPlayerStealHero()
	{
		Cita_TableData tableData = Cita_Game.Instance().GetTableData();

		actionType = ActionByHero_Type.Steal_Hero;

		heroIdList.Clear();

		List<int> extraHeroList = new List<int>();
		extraHeroList.AddRange(tableData.selectedHeroRoles);
		extraHeroList.AddRange(tableData.hideHeroRoles);
		// The steal list also excludes ids 1, 2 and the table's killheroId.
		extraHeroList.Remove(1);
		extraHeroList.Remove(2);
		extraHeroList.Remove(Cita_Game.Instance().GetTableData().killheroId);
		heroIdList.AddRange(extraHeroList);

		Show();
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}

	/**
     * 披选中角色
     */
	public void OnSelectedHero(int index)
	{
		if (index < 0 || index > objectHeros.Length || !Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");

		selected_heroid = heroIdList[index];

		// These checks reject a hero with a message and leave the current marks unchanged.
		if (actionType == ActionByHero_Type.Kill_Hero && selected_heroid == 1)
		{
			CommonFunc.ShowMessage("不能刺杀自己！");
			return;
		}

		// IsStealedByHeroid is false when the hero equals the table's killheroId or when there is
		// no table data, so either case blocks a steal.
		if (actionType == ActionByHero_Type.Steal_Hero && !IsStealedByHeroid())
		{
			CommonFunc.ShowMessage("被刺杀玩家，不能被偷！");
			return;
		}
		if (actionType == ActionByHero_Type.Steal_Hero && selected_heroid == 1)
		{
			CommonFunc.ShowMessage("1号刺客不能被偷！");
			return;
		}

		for (int i = 0; i < objectHeros.Length; i++)
		{
			var border = objectHeros[i].transform.Find("Border").GetComponent<Image>();
			var yes = objectHeros[i].transform.Find("Comfirm").GetComponent<Button>();

			if (i == index)
			{
				// Clicking a slot that is already marked leaves it marked; there is no toggle off
				// here.
				if (!border.gameObject.activeInHierarchy)
				{
					yes.gameObject.SetActive(true);
					border.gameObject.SetActive(true);
					// The border sprite is picked by the action type's integer value minus one, so
					// actionFlag must be ordered to match those values.
					border.sprite = actionFlag[(int)actionType - 1];
				}
			}
			else
			{
				border.gameObject.SetActive(false);
				yes.gameObject.SetActive(false);
			}
		}
	}

	public void OnConfirm()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");

		// The panel closes before the message is sent, whichever action type applies.
		Dismiss();

		switch (actionType)
		{
			case ActionByHero_Type.Kill_Hero:
				// The kill action sends skill id 0 and the steal action sends skill id 1, each
				// with the recorded hero as targetHeroid.
				var skillData = new Cita_SkillData(0);
				skillData.targetHeroid = selected_heroid;
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);

				break;
			case ActionByHero_Type.Steal_Hero:
				var skillData2 = new Cita_SkillData(1);
				skillData2.targetHeroid = selected_heroid;
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData2);
				break;
		}
	}

	/**
     * 是否可以偷该角色
     */
	bool IsStealedByHeroid()
	{
		var table = Cita_Game.Instance().GetTableData();
		if (table != null)
		{
			if (selected_heroid == table.killheroId)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}
}
