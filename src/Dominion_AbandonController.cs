/*
 * Shows the discard pile, as a top card image and a count sprite, but only for the local player or
 * the watched user; other ids are ignored. ChangeTopImage rebuilds the display from the player's
 * stored abandonCardList. CellarEndChangeAbandon previews it with pending discards added to the
 * stored count. BeforeClearCard shows the child "Image" and hides the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dominion_AbandonController : MonoBehaviour
{
	public Sprite abandonTop;

	public Transform NumImage;

	public Transform countImage;

	public Transform topImage;

	private Dominion_GameProcedure pro;

	private void Awake()
	{
		// Needs an object named "Canvas" carrying Dominion_GameProcedure, whose NumberSprites
		// supply the count images.
		pro = GameObject.Find("Canvas").GetComponent<Dominion_GameProcedure>();
	}

	private void Start()
	{
	}

	public void BeforeClearCard(int userid)
	{
		if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
		{
			base.gameObject.transform.Find("Image").gameObject.SetActive(true);
			NumImage.gameObject.SetActive(false);
			countImage.gameObject.SetActive(false);
		}
	}

	public void ChangeTopImage(int userid)
	{
		if (!NetManager.Instance().CheckIsSelf(userid) && userid != Dominion_Data.Instance().watchUserid)
		{
			return;
		}
		PlayerData playerDataWithUserid = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
		if (playerDataWithUserid != null)
		{
			// With an empty pile, the default back sprite and sprite 0 are restored, and the count
			// and child "Image" are hidden.
			if (playerDataWithUserid.abandonCardList.Count == 0)
			{
				topImage.GetComponent<Image>().sprite = abandonTop;
				NumImage.GetComponent<Image>().sprite = pro.NumberSprites[0];
				NumImage.gameObject.SetActive(false);
				countImage.gameObject.SetActive(false);
				base.gameObject.transform.Find("Image").gameObject.SetActive(false);
				return;
			}
			base.gameObject.transform.Find("Image").gameObject.SetActive(true);
			// The last list entry is treated as the top card; its artwork comes from the card
			// prefab's "front/CardImage".
			string cardEnName = Dominion_Func.GetCardEnName(playerDataWithUserid.abandonCardList[playerDataWithUserid.abandonCardList.Count - 1]);
			GameObject gameObject = GameObject.Find("Canvas");
			if (gameObject != null)
			{
				Transform transform = gameObject.GetComponent<Dominion_GameProcedure>().GetCardPrefab(cardEnName).transform.Find("front/CardImage");
				topImage.GetComponent<Image>().sprite = transform.GetComponent<Image>().sprite;
				NumImage.gameObject.SetActive(true);
				// The count selects a sprite by index; for example, 3 discards shows
				// NumberSprites[3], so NumberSprites must be longer than the largest pile.
				NumImage.GetComponent<Image>().sprite = pro.NumberSprites[playerDataWithUserid.abandonCardList.Count];
				countImage.gameObject.SetActive(true);
			}
		}
	}

	public void CellarEndChangeAbandon(int userid, System.Collections.Generic.List<string> qipais)
	{
		if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
		{
			// An empty list of new discards leaves the current display unchanged.
			if (qipais.Count == 0)
			{
				return;
			}
			// Activates this whole object, whereas ChangeTopImage toggles only the child "Image".
			base.gameObject.SetActive(true);
			GameObject gameObject = GameObject.Find("Canvas");
			// Entries arrive as strings and are parsed as card ids, so a non-numeric entry throws
			// here.
			string cardEnName = Dominion_Func.GetCardEnName(int.Parse(qipais[qipais.Count - 1]));
			if (gameObject != null)
			{
				Transform transform = gameObject.GetComponent<Dominion_GameProcedure>().GetCardPrefab(cardEnName).transform.Find("front/CardImage");
				topImage.GetComponent<Image>().sprite = transform.GetComponent<Image>().sprite;
				NumImage.gameObject.SetActive(true);
				PlayerData playerDataWithUserid = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
				// The shown total is the stored discards plus the new ones; for example, 2 stored
				// and 3 new gives NumberSprites[5].
				NumImage.GetComponent<Image>().sprite = pro.NumberSprites[playerDataWithUserid.abandonCardList.Count + qipais.Count];
				countImage.gameObject.SetActive(true);
			}
		}
	}
}
