/*
 * Base for a player seat widget. Subclasses supply the player data object through GetPlayerBean.
 * RefreshPlayerInfo copies the shared fields from incoming data into that object, then shows the
 * nickname, head icon, VIP and offline flags, and an optional skin. A head click hands the stored
 * player id to whatever listener was set on callBack_ClickHead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class AlvaraBasePlayerControl : MonoBehaviour
{
	public GameObject flag_vip;

	public GameObject flag_offLine;

	public Text label_nickname;

	public Image image_headIcon;

	public Image image_skin;

	public GameObject flag_speaking;

	public GameObject flag_turn;

	public GameObject flag_cover;

	[HideInInspector]
	public Action<int> callBack_ClickHead;

	public abstract AlvaraBasePlayerBean GetPlayerBean();

	public void RefreshPlayerInfo(AlvaraBasePlayerBean playerData)
	{
		// The subclass's own bean is updated first, so GetPlayerBean().playerId reflects this data
		// before any later head click reads it.
		GetPlayerBean().RefreshBaseInfo(playerData);
		label_nickname.text = playerData.nickname;
		image_headIcon.GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.iconUrl, image_headIcon);
		flag_vip.SetActive(playerData.isVip);
		flag_offLine.SetActive(playerData.offLine);
		if (image_skin != null)
		{
			// Only the first skin URL is used, so skinUrlList needs at least one entry whenever
			// image_skin is assigned.
			image_skin.GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.skinUrlList[0], image_skin);
		}
	}

	public abstract void ResetPlayerControl();

	public abstract void RefreshPlayerActionTime(float persent, bool hasChanged, int second);

	public abstract void RefreshPlayerGameShowInfo();

	public void Btn_Head_Click()
	{
		// With no listener set, the click does nothing.
		if (callBack_ClickHead != null)
		{
			callBack_ClickHead(GetPlayerBean().playerId);
		}
	}
}
