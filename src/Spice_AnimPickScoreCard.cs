/*
 * Animates a player taking a score card from the table. Play starts up to three coroutines in the
 * same frame: a coin flight when coinNo is 1 or 2, the card's flight from table slot placeIndex to
 * the player's score-card set, and the removal from the player's heap of the spices the card uses.
 * The coroutines share only the constructor's values. tableDataBefore is read from the game when
 * the object is built, so it must be constructed before the game's table data changes, while
 * tableDataAfter comes from actionData. eventOnAnimFinish1 fires when the spice animation ends
 * (0.5 or 1.2 seconds) and eventOnAnimFinish2 when the card flight ends (2.2 seconds), so their
 * order rests on these timings alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_AnimPickScoreCard
{
	public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData);
	public EventOnAnimFinish eventOnAnimFinish1;
	public EventOnAnimFinish eventOnAnimFinish2;

	public float costTime;

	private MonoBehaviour monoBehaviour;
	int userid;
	Spice_ActionData actionData;
	int placeIndex;
	Spice_TableData tableDataBefore;
	Spice_TableData tableDataAfter;

	public Spice_AnimPickScoreCard(MonoBehaviour monoBehaviour, int userid, Spice_ActionData actionData, int placeIndex, EventOnAnimFinish eventOnAnimFinish1, EventOnAnimFinish eventOnAnimFinish2)
    {
        this.monoBehaviour = monoBehaviour;
		this.userid = userid;
		this.actionData = actionData;
		this.placeIndex = placeIndex;
        this.eventOnAnimFinish1 = eventOnAnimFinish1;
		this.eventOnAnimFinish2 = eventOnAnimFinish2;

		// Only goldCoinNum of this snapshot is read, in AnimCoinStart.
		this.tableDataBefore = Spice_Game.Instance().GetTableData();
		this.tableDataAfter = actionData.tableData;
    }

    public void Play()
    {
		// The coin coroutine changes the player's score and coin counts itself, apart from either
		// callback.
		if (actionData.coinNo == 1 || actionData.coinNo == 2)
		{
        	monoBehaviour.StartCoroutine(this.AnimCoinStart());
		}
		monoBehaviour.StartCoroutine(this.AnimPickStart());

		monoBehaviour.StartCoroutine(this.AnimSpiceStart());
    }

	private IEnumerator AnimPickStart()
	{
		Spice_AudioManager.Instance.PlayGame1AudioSource("music_pick_trader_card");
		Transform transCanvas = GameObject.Find("Canvas").transform;
		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
		bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();

		Transform transFromPos = Spice_Game.Instance().panelTable.tableScoreCardList[placeIndex].transform;
		// The real table slot is hidden so that only the flying copy shows.
		transFromPos.gameObject.SetActive(false);
		Transform transTargetPos = isMasterUser ? Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Left/Right/ScoreCardSet") : Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/ScoreCardSet");

		GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
		objectCard.transform.SetParent(transCanvas);
		objectCard.transform.position = transFromPos.position;
		objectCard.transform.localScale = Vector3.Scale (objectCard.transform.localScale, transCanvas.localScale);
		objectCard.transform.GetComponent<Spice_TableScoreCard>().InitCommonCard(cardData.ID);

		// A 0.3-second pulse to 1.1 and back to 1 comes before the flight.
		objectCard.transform.DOScale(1.1f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		objectCard.transform.DOScale(1f, 0.3f);
		yield return new WaitForSeconds(0.3f);

		objectCard.transform.DOMove(transTargetPos.position, 1.6f);
		objectCard.transform.DOScale(isMasterUser ? 0.44f : 0.29f, 1.6f);
		// Turning to -90 on Y in 0.8 seconds puts the card edge-on. At that moment the sprite
		// becomes the card back and the face children are hidden. Rotate(-180) then sets the
		// opposite edge-on angle, so the next 0.8-second turn to 0 reveals the back.
		objectCard.transform.DOLocalRotate(new Vector3(0, -90, 0), 0.8f);
		yield return new WaitForSeconds (0.8f);
		objectCard.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetScoreCardBg();
		objectCard.transform.Find("Region").gameObject.SetActive(false);
		objectCard.transform.Find("Text").gameObject.SetActive(false);
		objectCard.transform.Rotate(new Vector3(0, -180, 0));
		objectCard.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.8f);
		// Only 0.5 seconds pass before the fade: 0.8 + 0.5 + 0.3 = 1.6, so the card is destroyed
		// just as the 1.6-second move and scale end.
		yield return new WaitForSeconds (0.5f);

		var imageCard = objectCard.GetComponent<Image>();
		imageCard.DOFade(0, 0.3f);
		var textScore = objectCard.transform.Find("Text").GetComponent<Text>();
		textScore.DOFade(0, 0.3f);
		var transRegion = objectCard.transform.Find("Region");
		for (int i = 0; i < transRegion.childCount; i++)
		{
			Image imageRegion = transRegion.GetChild(i).GetComponent<Image>();
			imageRegion.DOFade(0, 0.3f);
		}
		yield return new WaitForSeconds(0.3f);

		GameObject.Destroy(objectCard);

		// Fires 2.2 seconds after Play (0.3+0.3+0.8+0.5+0.3), before the optional happy animation.
		if (eventOnAnimFinish2 != null)
		{
			eventOnAnimFinish2(userid, actionData);
		}

		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		Transform transAnimScoreHappy = panelPlayer.transform.Find("AnimScoreHappy");
		// AnimScoreHappy may be absent from the player panel. When present, it plays one pass and
		// is hidden after 1.6 seconds.
		if (transAnimScoreHappy != null)
		{
			transAnimScoreHappy.gameObject.SetActive(true);
			transAnimScoreHappy.GetComponent<Spice_Anim_Frame>().play_once(null);
			yield return new WaitForSeconds(1.6f);
			transAnimScoreHappy.gameObject.SetActive(false);
		}
	}

    private IEnumerator AnimCoinStart()
    {
		Transform transCanvas = GameObject.Find("Canvas").transform;

		bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
		bool isGoldCoin = actionData.coinNo == 1;
		Spice_PanelTable panelTable = Spice_Game.Instance().panelTable;

		Spice_AudioManager.Instance.PlayGame2AudioSource(isGoldCoin ? "music_score_gold_coin" : "music_score_sliver_coin");

		// Gold coins, and a silver coin taken at placeIndex 0, start from the Image of
		// transPos0GoldCoin. Only a silver coin at any other index starts from
		// transPos1SilverCoin.
		Transform transFromPos = (isGoldCoin || (!isGoldCoin && placeIndex == 0)) ? panelTable.transPos0GoldCoin.Find("Image") : panelTable.transPos1SilverCoin.Find("Image");

		Transform transTargetPos = isMasterUser ? Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Left/Right/ScoreSet") : Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/ScoreSet");

		GameObject objectCoin = GameObject.Instantiate(Spice_PrefabsManager.Instance().animCoin);
		objectCoin.transform.SetParent(transCanvas);
		objectCoin.transform.position = transFromPos.position;
		objectCoin.transform.localScale = Vector3.Scale (objectCoin.transform.localScale, transCanvas.localScale);
		objectCoin.transform.GetComponent<Image>().sprite = actionData.coinNo == 1 ? Spice_SpriteManager.Instance().GetGoldCoinSprite() : Spice_SpriteManager.Instance().GetSilverCoinSprite();
		objectCoin.transform.DOMove(transTargetPos.position, 1f);
		// The coin fades to alpha 0.2 over the last 0.2 seconds, so it is destroyed at 1.0 second,
		// as the one-second move ends.
		yield return new WaitForSeconds(0.8f);

		objectCoin.GetComponent<Image>().DOFade(0.2f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		GameObject.Destroy(objectCoin);

		Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		// Gold adds 3 to the score and one gold coin; silver adds 1 and one silver coin. The
		// panel's number is refreshed right after.
		if (actionData.coinNo == 1)
		{
			playerData.score += 3;
			playerData.goldCoin++;
		}
		else if (actionData.coinNo == 2)
		{
			playerData.score += 1;
			playerData.silverCoin++;
		}
		panelPlayer.UpdateScoreNum();

		// If the table held exactly one gold coin before this pick and a gold coin was taken,
		// transPos1SilverCoin first slides onto transPos0SilverCoin, and the nested coroutine runs
		// to its end before this one finishes. Otherwise the table coins are redrawn from
		// tableDataAfter at once.
		if (tableDataBefore.goldCoinNum == 1 && isGoldCoin)
		{
			yield return this.AnimSilverCoinToGoldPlaceStart();
		}
		else
		{
			Spice_Game.Instance().panelTable.UpdateTableCoins(tableDataAfter, true);
		}
    }

	private IEnumerator AnimSilverCoinToGoldPlaceStart()
	{
		var transGoldCoin = Spice_Game.Instance().panelTable.transPos0GoldCoin;
		var transSliverCoin0 = Spice_Game.Instance().panelTable.transPos0SilverCoin;
		var transSliverCoin1 = Spice_Game.Instance().panelTable.transPos1SilverCoin;
		// The panel's own transforms are moved here, not copies. UpdateTableCoins runs only after
		// the one-second slide.
		transGoldCoin.gameObject.SetActive(false);
		transSliverCoin1.transform.DOMove(transSliverCoin0.position, 1f);
		yield return new WaitForSeconds(1f);

		Spice_Game.Instance().panelTable.UpdateTableCoins(tableDataAfter, true);
	}

	private IEnumerator AnimSpiceStart()
	{
		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
		Spice_SpiceGroup spiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
		// remainSpiceGroup holds, per colour, what the player owns minus what the card's content1
		// needs. A colour whose value is zero or negative keeps no spice in the loop below.
		Spice_SpiceGroup needSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
		var remainSpiceGroup = new Spice_SpiceGroup();
		remainSpiceGroup.yellow_num = spiceGroup.yellow_num - needSpiceGroup.yellow_num;
		remainSpiceGroup.red_num = spiceGroup.red_num - needSpiceGroup.red_num;
		remainSpiceGroup.green_num = spiceGroup.green_num - needSpiceGroup.green_num;
		remainSpiceGroup.brown_num = spiceGroup.brown_num - needSpiceGroup.brown_num;


		List<Spice_AnimSpiceObject> allObjectSpiceList = this.AppearOldObjectSpices();
		List<Spice_AnimSpiceObject> removeObjectSpiceList = new List<Spice_AnimSpiceObject>();
		List<Spice_AnimSpiceObject> remainObjectSpiceList = new List<Spice_AnimSpiceObject>();

		// Walks the heap in order, keeps the first remain count of each colour and marks the rest
		// for removal. Example: owning yellow 3 and red 2 and needing yellow 1 and red 2 gives
		// remain yellow 2 and red 0, so objects Y0 Y1 Y2 R3 R4 keep Y0 Y1 and remove Y2 R3 R4.
		for (int i = 0; i < allObjectSpiceList.Count; i++)
		{
			var objectSpice = allObjectSpiceList[i];
			if (remainSpiceGroup.yellow_num > 0 && objectSpice.GetFromSpiceType() == 0) // yellow
			{
				remainObjectSpiceList.Add(objectSpice);
				remainSpiceGroup.yellow_num--;
			}
			else if (remainSpiceGroup.red_num > 0 && objectSpice.GetFromSpiceType() == 1) // red
			{
				remainObjectSpiceList.Add(objectSpice);
				remainSpiceGroup.red_num--;
			}
			else if (remainSpiceGroup.green_num > 0 && objectSpice.GetFromSpiceType() == 2) // green
			{
				remainObjectSpiceList.Add(objectSpice);
				remainSpiceGroup.green_num--;
			}
			else if (remainSpiceGroup.brown_num > 0 && objectSpice.GetFromSpiceType() == 3) // brown
			{
				remainObjectSpiceList.Add(objectSpice);
				remainSpiceGroup.brown_num--;
			}
			else
			{
				removeObjectSpiceList.Add(objectSpice);
			}
		}

		foreach (var objectSpice in removeObjectSpiceList)
		{
			objectSpice.GetComponent<Image>().DOFade(0, 0.5f);
		}
		// Removed spices fade over 0.5 seconds and are then hidden, not destroyed, until the final
		// clean-up.
		yield return new WaitForSeconds(0.5f);

		foreach (var objectSpice in removeObjectSpiceList)
		{
			objectSpice.gameObject.SetActive(false);
		}

		if (remainObjectSpiceList != null && remainObjectSpiceList.Count > 0)
		{
			remainObjectSpiceList.Sort(delegate(Spice_AnimSpiceObject x, Spice_AnimSpiceObject y)
			{
				// Int CompareTo gives -1, 0 or 1, so whenever the doubled type term is non-zero it
				// decides the sign. The list is therefore sorted by spice type first and by
				// to-index second.
				return x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2;
			});
			for(int i = 0; i < remainObjectSpiceList.Count; i++)
			{
				// Renumbering packs the kept spices into heap slots 0..n-1. Example: owning yellow
				// 1 and red 2 with remain red 1 keeps only R1, which gets to-index 0 and moves to
				// slot 0.
				remainObjectSpiceList[i].SetToIndex(i);
			}
			this.AdjustSpicePlace(remainObjectSpiceList);
			// Matches the 0.7-second moves in AdjustSpicePlace.
			yield return new WaitForSeconds(0.7f);
		}

		// Every temporary spice, kept or removed, is destroyed before eventOnAnimFinish1 fires.
		foreach (var objectSpice in allObjectSpiceList)
		{
			GameObject.Destroy(objectSpice.gameObject);
		}
		if (eventOnAnimFinish1 != null)
		{
			eventOnAnimFinish1(userid, actionData);
		}
	}

	/// <summary>
	/// Calls UpdateSpices(false) on the player panel, then builds one temporary spice per owned
	/// spice on heap child i. The heap needs at least as many children as owned spices. Colours
	/// follow running totals: with yellow 2, red 1, green 0 and brown 1, objects 0 and 1 are
	/// yellow, 2 is red and 3 is brown, since i = 3 fails i &lt; 2+1+0.
	/// </summary>
	private List<Spice_AnimSpiceObject> AppearOldObjectSpices()
	{
		List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();

		Spice_SpiceGroup spiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		panelPlayer.UpdateSpices(false);

		Transform transCanvas = GameObject.Find("Canvas").transform;

		Transform transPanel = null;
		if (userid == Spice_Game.Instance().GetMasterUserid())
		{
			transPanel = panelPlayer.transform.Find("Content/Right/SpiceHeap");
		}
		else
		{
			transPanel = panelPlayer.transform.Find("Content/Center/SpiceHeap");
		}

		int count = spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num;
		bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
		for (int i = 0; i < count; i++)
		{
			// The master user gets the small prefab and the sprite variant for false; other users
			// get the little prefab and the variant for true.
			GameObject objectSpice = isMasterUser ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall) : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
			Spice_AnimSpiceObject animSpiceObject = objectSpice.GetComponent<Spice_AnimSpiceObject>();
			objectSpice.transform.SetParent(transCanvas);
			objectSpice.transform.position = transPanel.GetChild(i).position;
			objectSpice.transform.localScale = Vector3.Scale (objectSpice.transform.localScale, transCanvas.localScale);
			if (i < spiceGroup.yellow_num)
			{
				objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 0);
				// Init receives the type and i twice. The sort and AdjustSpicePlace later read
				// these values back through GetFromSpiceType and GetToIndex.
				animSpiceObject.Init(0, i, i);
			}
			else if (i < spiceGroup.yellow_num + spiceGroup.red_num)
			{
				objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 1);
				animSpiceObject.Init(1, i, i);
			}
			else if (i < spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num)
			{
				objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 2);
				animSpiceObject.Init(2, i, i);
			}
			else
			{
				objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 3);
				animSpiceObject.Init(3, i, i);
			}
			objectSpiceList.Add(animSpiceObject);
		}
		return objectSpiceList;
	}

	/// <summary>
	/// Moves each spice to the heap child at its to-index over 0.7 seconds, so each to-index must
	/// be below the heap's child count.
	/// </summary>
	private void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
	{
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

		Transform transPanel = userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap");
		if (objectSpiceList != null)
		{
			foreach (var spice in objectSpiceList)
			{
				spice.transform.DOMove(transPanel.GetChild(spice.GetToIndex()).position, 0.7f);
			}
		}
	}
}
