/*
 * Runs the deal animation at game start. The real table cards are hidden, and temporary copies of
 * every trader and score card in tableData are stacked at the parents of trader slot 5 and score
 * slot 4. Each copy then flies to its own slot over one second. After that second the copies are
 * destroyed, the real table cards are shown again and the callback receives the same tableData.
 * The panel's trader list needs at least six entries and its score list at least five, and neither
 * may be shorter than the matching card list in tableData.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimGameStart
{
	public delegate void EventOnAnimFinish(Spice_TableData tableData);
	public EventOnAnimFinish eventOnAnimFinish;

	public float costTime;

	private MonoBehaviour monoBehaviour;
	Spice_TableData tableData;

	/// <summary>
	/// Temporary copies built in AnimStart, separate from the panel's lists of the same names.
	/// </summary>
	List<Spice_TableTraderCard> tableTraderCardList;
	List<Spice_TableScoreCard> tableScoreCardList;

	public Spice_AnimGameStart(MonoBehaviour monoBehaviour, Spice_TableData tableData, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
		this.tableData = tableData;
        this.eventOnAnimFinish = eventOnAnimFinish;
		this.tableTraderCardList = new List<Spice_TableTraderCard>();
		this.tableScoreCardList = new List<Spice_TableScoreCard>();
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(this.AnimStart());
    }

    private IEnumerator AnimStart()
    {
		Transform transCanvas = GameObject.Find("Canvas").transform;
		Spice_PanelTable panelTable = Spice_Game.Instance().panelTable;

		foreach(Spice_TableTraderCard tableTraderCard in panelTable.tableTraderCardList)
		{
			tableTraderCard.gameObject.SetActive(false);
		}
		foreach(Spice_TableScoreCard tableScoreCard in panelTable.tableScoreCardList)
		{
			tableScoreCard.gameObject.SetActive(false);
		}

		// Built in reverse, so list position k holds traderCards[Count-1-k], and traderCards[0] is
		// the last sibling created, drawn on top of the stack.
		for(int i = tableData.traderCards.Count - 1; i >= 0; i--)
		{
			Transform transReleasePosTrader = panelTable.tableTraderCardList[5].transform.parent;
			GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
			objectCard.transform.SetParent(transCanvas);
			objectCard.transform.position = transReleasePosTrader.position;
			objectCard.transform.localScale = Vector3.Scale (objectCard.transform.localScale, transCanvas.localScale);
			Spice_TableTraderCard tableTraderCard = objectCard.transform.GetComponent<Spice_TableTraderCard>();
			tableTraderCard.InitCommonCard(tableData.traderCards[i]);
			tableTraderCardList.Add(tableTraderCard);
		}
		for(int i = tableData.scoreCards.Count - 1; i >= 0; i--)
		{
			Transform transReleasePosTrader = panelTable.tableScoreCardList[4].transform.parent;
			int cardid = tableData.scoreCards[i];
			GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
			objectCard.transform.SetParent(transCanvas);
			objectCard.transform.position = transReleasePosTrader.position;
			objectCard.transform.localScale = Vector3.Scale (objectCard.transform.localScale, transCanvas.localScale);
			Spice_TableScoreCard tableScoreCard = objectCard.transform.GetComponent<Spice_TableScoreCard>();
			tableScoreCard.InitCommonCard(cardid);
			tableScoreCardList.Add(tableScoreCard);
		}

		for(int i = 0; i < tableTraderCardList.Count; i++)
		{
			var card = tableTraderCardList[i];
			// The mirrored index undoes the reversed build, so each card lands in the slot of its
			// own tableData index: with 3 cards, list positions 0,1,2 hold cards 2,1,0 and go to
			// slots 2,1,0.
			var transTargetPos = panelTable.tableTraderCardList [tableTraderCardList.Count - i - 1].transform.parent;
			card.transform.DOMove(transTargetPos.position, 1f);
		}
		for(int i = 0; i < tableScoreCardList.Count; i++)
		{
			var card = tableScoreCardList [i];
			var transTargetPos = panelTable.tableScoreCardList [tableScoreCardList.Count - i - 1].transform.parent;
			card.transform.DOMove(transTargetPos.position, 1f);
		}

		// Matches the one-second DOMove on every copy, so the copies are destroyed as they arrive.
		yield return new WaitForSeconds (1);
		foreach(Spice_TableTraderCard tableTraderCard in tableTraderCardList)
		{
			GameObject.Destroy (tableTraderCard.gameObject);
		}
		foreach(Spice_TableScoreCard tableScoreCard in tableScoreCardList)
		{
			GameObject.Destroy (tableScoreCard.gameObject);
		}
		// The real cards are shown again only after the copies are destroyed, so no slot shows two
		// cards at once.
		foreach(Spice_TableTraderCard tableTraderCard in panelTable.tableTraderCardList)
		{
			tableTraderCard.gameObject.SetActive(true);
		}
		foreach(Spice_TableScoreCard tableScoreCard in panelTable.tableScoreCardList)
		{
			tableScoreCard.gameObject.SetActive(true);
		}

		if (eventOnAnimFinish != null)
		{
			eventOnAnimFinish(tableData);
		}
    }
}
