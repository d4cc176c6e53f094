/*
 * Shows the identity-card picking panel. ShowPlayerSelectedHero collects the table's hero ids that
 * nobody has picked yet, sorts them in ascending order and shows one face-down slot per id, so
 * slot i stands for heroIdList[i]. When the picker is the master user, the slots run flip
 * animations, and isPlayAnim makes OnSelectedHero ignore clicks until a flip animation reports
 * back. A click marks one slot with its border and confirm button, and OnConfirm sends the chosen
 * id. GetSelectedHeroPosition later reads a slot's position and hides that slot, using the
 * heroIdList built by the last ShowPlayerSelectedHero call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelSelectedHero : MonoBehaviour
{
	// 选择的英雄ID
	private int selected_heroid = -1;
	// 英雄ID列表
	private List<int> heroIdList = new List<int>();
	/// <summary>
	/// Set by ShowPlayerSelectedHero; OnSelectedHero ignores clicks unless this equals the master
	/// userid.
	/// </summary>
	private int currentUserid = -1;

	public GameObject[] objectHeros;
	public Text textTitle;
	/// <summary>
	/// Set by both animation starters but cleared only by PlayAnimTurnHeroFinished;
	/// PlayAnimPlaceHero passes no finish callback, so after it the flag stays set until a later
	/// flip animation reports back.
	/// </summary>
	private bool isPlayAnim = false;

	public void ShowPlayerSelectedHero(bool isLast, int userid)
	{
		currentUserid = userid;
		var tableData = Cita_Game.Instance().GetTableData();
		heroIdList.Clear();
		// Keeps each table hero id that is not in selectedHeroRoles; e.g. heroRoles {1,2,3,4} with
		// selected {2} gives {1,3,4}.
		foreach (var heroId in tableData.heroRoles)
		{
			bool isSelectedHeroId = false;
			foreach (var selectedHero in tableData.selectedHeroRoles)
			{
				if (heroId == selectedHero)
				{
					isSelectedHeroId = true;
					break;
				}
			}
			if (!isSelectedHeroId) heroIdList.Add(heroId);
		}
		// With seven player panels and isLast set, the hidden ids join both the offered list and
		// the table's heroRoles, then the hidden list is emptied, so a repeat call adds nothing
		// more.
		if (Cita_Game.Instance().panelPlayerList.Count == 7 && isLast)
		{
			heroIdList.AddRange(tableData.hideHeroRoles);
			tableData.heroRoles.AddRange(tableData.hideHeroRoles);
			tableData.hideHeroRoles.Clear();
		}
		// Ascending order fixes which slot shows which id; OnSelectedHero and
		// GetSelectedHeroPosition both index by this order.
		heroIdList.Sort(
			delegate (int x, int y)
			{
				return x.CompareTo(y);
			}
		);
		foreach (var objectHero in objectHeros) objectHero.SetActive(false);
		transform.Find("Content/Heros").GetComponent<GridLayoutGroup>().enabled = true;
		gameObject.SetActive(true);
		// Needs objectHeros to hold at least heroIdList.Count slots; every shown slot starts with
		// no border, no confirm button and sprite 0.
		for (int i = 0; i < heroIdList.Count; i++)
		{
			objectHeros[i].SetActive(true);
			objectHeros[i].transform.Find("Border").GetComponent<Image>().gameObject.SetActive(false);
			objectHeros[i].transform.Find("Comfirm").GetComponent<Button>().gameObject.SetActive(false);
			objectHeros[i].transform.Find("Image").GetComponent<Image>().sprite = 
				Cita_SpriteManager.Instance().GetHeroSprite(0);
		}
		textTitle.gameObject.SetActive(true);
		// Only the master user gets the prompt and the flip animation; for anyone else the title
		// names the player who is picking.
		if (userid == Cita_Game.Instance().GetMasterUserid())
		{
			textTitle.text = "请选择一张身份卡";
			PlayAnimTurnHero();
		}
		else
		{
			textTitle.text = string.Format("<color=#09FFFFFF>{0}</color>  正在选择身份", 
				Cita_Game.Instance().GetPlayerDataByUserid(userid).nickName);
		}
	}

	public void OnConfirm()
	{
		// In tutorial mode, confirming only advances the guide step and sends nothing.
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			Cita_GameGuide.Instance().OnStepFinish();
            return;
		}
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single)) return;
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
		// Sends the id stored by the last accepted click, or -1 if no click has been accepted yet.
		Cita_Game_SendMessage.Instance().SendSelectHeroRoleComplete(selected_heroid);
	}

	public void OnSelectedHero(int index)
	{
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
			// Tutorial mode highlights the last slot whatever index was clicked.
			objectHeros[heroIdList.Count - 1].transform.Find("Border").GetComponent<Image>().gameObject.SetActive(true);
			objectHeros[heroIdList.Count - 1].transform.Find("Comfirm").GetComponent<Button>().gameObject.SetActive(true);
			return;
		}
		if (index < 0 || index >= objectHeros.Length || index >= heroIdList.Count) return;
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single) || isPlayAnim) return;
		if (currentUserid != Cita_Game.Instance().GetMasterUserid()) return;
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
		selected_heroid = heroIdList[index];
		for (int i = 0; i < objectHeros.Length; i++)
		{
			Image imageBroder = objectHeros[i].transform.Find("Border").GetComponent<Image>();
			Button buttonConfirm = objectHeros[i].transform.Find("Comfirm").GetComponent<Button>();
			if (i == index)
			{
				// Clicking a slot that is already highlighted leaves it as it is, while every
				// other slot loses its border and confirm button.
				if (!imageBroder.gameObject.activeInHierarchy)
				{
					buttonConfirm.gameObject.SetActive(true);
					imageBroder.gameObject.SetActive(true);
				}
			}
			else
			{
				imageBroder.gameObject.SetActive(false);
				buttonConfirm.gameObject.SetActive(false);
			}
		}
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}

	private void PlayAnimTurnHero()
	{
		isPlayAnim = true;
		// Each slot gets its own flip animation toward its hero id, and each is handed
		// PlayAnimTurnHeroFinished, which clears isPlayAnim.
		for (int i = 0; i < heroIdList.Count && i < objectHeros.Length; i++)
		{
			Image image = objectHeros[i].transform.Find("Image").GetComponent<Image>();
			new Cita_AnimTurnHero(Cita_Game.Instance(), heroIdList[i], image, PlayAnimTurnHeroFinished).Play();
		}
	}

	private void PlayAnimTurnHeroFinished()
	{
		isPlayAnim = false;
	}

	/// <summary>
	/// Hides every slot and its highlight, then hands the whole slot array to the placing
	/// animation.
	/// </summary>
	public void PlayAnimPlaceHero()
	{
		isPlayAnim = true;
		gameObject.SetActive(true);
		textTitle.gameObject.SetActive(false);
		transform.Find("Content/Heros").GetComponent<GridLayoutGroup>().enabled = true;
		foreach (var objectHero in objectHeros)
		{
			objectHero.SetActive(false);
			objectHero.transform.Find("Border").GetComponent<Image>().gameObject.SetActive(false);
			objectHero.transform.Find("Comfirm").GetComponent<Button>().gameObject.SetActive(false);
		}
		new Cita_AnimPlaceHero(Cita_Game.Instance(), objectHeros, null).Play();
	}

	/// <summary>
   	/// 该接口由Cita_Game类调用。
   	/// </summary>
	/// <param name="userid"> 玩家userid </param>
	/// <param name="heroid"> 英雄ID </param>
    /// <returns>英雄位置</returns>
	public Vector3 GetSelectedHeroPosition(int userid, int heroid)
	{
		Vector3 position = Vector3.zero;
		// The grid layout is switched off so that hiding a slot does not move the slots still
		// shown.
		transform.Find("Content/Heros").GetComponent<GridLayoutGroup>().enabled = false;
		// For the master user the slot holding that id is used; for anyone else slot 0 is used. If
		// heroid is not offered, Vector3.zero is returned and no slot is hidden.
		if (heroIdList.Contains(heroid))
		{
			if (userid == Cita_Game.Instance().GetMasterUserid())
			{
				position = objectHeros[heroIdList.IndexOf(heroid)].transform.position;
				objectHeros[heroIdList.IndexOf(heroid)].SetActive(false);
			}
			else
			{
				position = objectHeros[0].transform.position;
				objectHeros[0].SetActive(false);
			}
		}
		return position;
	}
}
