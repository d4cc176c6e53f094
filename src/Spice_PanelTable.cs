/*
 * Draws the shared table: the trader and score card slot rows and the gold and silver coin
 * markers, all filled from a Spice_TableData snapshot. The slots are a fixed list set on the
 * component. A slot is filled when the data has a card at its index and hidden otherwise. When a
 * card is taken, a coroutine hides the slots from the taken one onward and slides temporary clones
 * of the later cards one slot left over 0.5 seconds. It then plays a come-out animation for a
 * newly added card, destroys the clones and redraws the row from the data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

//桌面
public class Spice_PanelTable : MonoBehaviour {

	//桌面上的茶商卡
	public List<Spice_TableTraderCard> tableTraderCardList;	
	//桌面上的分数卡
	public List<Spice_TableScoreCard> tableScoreCardList;	
	//桌面上的金色币 
	public Transform transPos0GoldCoin;
	//桌面上的银色币 
	public Transform transPos0SilverCoin;
	//桌面上的银色币 
	public Transform transPos1SilverCoin;

	//更新桌面UI
	public void UpdateTableUI(Spice_TableData tableData){

		UpdateTableTraderCards (tableData.traderCards);
		UpdateTableScoreCards (tableData.scoreCards);
		UpdateTableCoins (tableData, true);
	}

    //更新卡牌状态
    public void UpdateCardState(Spice_TableData tableData, bool enable)
    {

        //是否显示卡牌的状态，无按钮操作权，只看
        int currentUserid = Spice_Game.Instance().GetCurrentUserid();
        int masterUserId = Spice_Game.Instance().GetMasterUserid();

        // An enable request holds only while the current user is the master user, so other
        // players' turns leave the cards view-only. A false request stays false.
        if (enable){
            enable = currentUserid == masterUserId;
        }

        //桌面上茶商卡状态
        for (int index = 0; index < tableTraderCardList.Count; index++)
        {
            // Only slots that have card data get a state; empty slots are left as they are.
            if (index < tableData.traderCards.Count)
            {
                tableTraderCardList[index].UpdateState(enable);
            }
        }

        //桌面上的分数卡状态
        for (int index = 0; index < tableScoreCardList.Count; index++)
        {
            if (index < tableData.scoreCards.Count)
            {
                tableScoreCardList[index].UpdateState(enable);
            }
        }

    }

	//桌面上茶商卡信息
	public void UpdateTableTraderCards(List<Spice_TableTraderCardData> traderCards){

		for (int index = 0; index < tableTraderCardList.Count; index++) {

			Spice_TableTraderCard tableTraderCard = tableTraderCardList [index];

			// Example: 6 slots and 4 cards fill slots 0 to 3, each with its index, and hide slots
			// 4 and 5.
			if (index < traderCards.Count) {

				tableTraderCard.InitTableCard (traderCards [index], index);
				tableTraderCard.Show ();

			} else {

				tableTraderCard.Dismiss ();

			}

		}

	}

	//桌面上的分数卡信息
	public void UpdateTableScoreCards(List<int> scoreCards){

		for (int index = 0; index < tableScoreCardList.Count; index++) {

			Spice_TableScoreCard tableScoreCard = tableScoreCardList [index];

			if (index < scoreCards.Count) {

				tableScoreCard.InitTableCard (scoreCards [index], index);
				tableScoreCard.Show ();

			} else {

				tableScoreCard.Dismiss ();

			}

		}
	}

	//桌面上的初始分值信息
	public void UpdateTableCoins(Spice_TableData tableData, bool isShow){

		// With isShow false, all three markers are hidden.
		if (isShow) {

			// Gold takes position 0 and silver goes to position 1. Without gold, silver moves up
			// to position 0: gold 0 and silver 3 hide gold and position 1 and show "3" at position
			// 0.
			if (tableData.goldCoinNum > 0) {

				transPos0GoldCoin.Find ("Text").GetComponent<Text> ().text = tableData.goldCoinNum.ToString ();
				transPos0GoldCoin.gameObject.SetActive (true);

				transPos0SilverCoin.gameObject.SetActive (false);

				if (tableData.silverCoinNum > 0) {

					transPos1SilverCoin.Find ("Text").GetComponent<Text> ().text = tableData.silverCoinNum.ToString ();
					transPos1SilverCoin.gameObject.SetActive (true);

				} else {

					transPos1SilverCoin.gameObject.SetActive (false);

				}

			} else {

				transPos0GoldCoin.gameObject.SetActive (false);
				transPos1SilverCoin.gameObject.SetActive (false);

				if (tableData.silverCoinNum > 0) {

					transPos0SilverCoin.Find ("Text").GetComponent<Text> ().text = tableData.silverCoinNum.ToString ();
					transPos0SilverCoin.gameObject.SetActive (true);

				} else {

					transPos0SilverCoin.gameObject.SetActive (false);
				}

			}

		} else {

			transPos0GoldCoin.gameObject.SetActive (false);
			transPos0SilverCoin.gameObject.SetActive (false);
			transPos1SilverCoin.gameObject.SetActive (false);
		}
	}

	//从桌面上取牌，表现动画，茶商卡
	public void PlayAnimTraderCardsMove(int toPosIndex, Spice_TableData tableData){
		
		StartCoroutine (AnimTraderCardsMove (toPosIndex, tableData));

	}

	//从桌面上取牌，表现动画，分数卡
	public void PlayAnimScoreCardsMove(int toPosIndex, Spice_TableData tableData){

		StartCoroutine (AnimScoreCardsMove (toPosIndex, tableData));

	}

	//从桌面上取牌，表现动画，茶商卡
	private IEnumerator AnimTraderCardsMove(int toPosIndex, Spice_TableData tableData){

		// GameObject.Find looks up the object by name, so a scene object named "Canvas" must
		// exist.
		Transform canvasTransform = GameObject.Find ("Canvas").transform;

		List<GameObject> tempObjectTableTraderCards = new List<GameObject> ();

		for (int index = 0; index < tableTraderCardList.Count; index++) {

			// Every slot from the taken index onward is hidden, including the taken card's own
			// slot.
			if(index >= toPosIndex){
				tableTraderCardList [index].Dismiss ();				
			}					

			// Example: taking from slot 2 when the new data has 6 cards clones slots 3, 4 and 5.
			// Each clone slides to the slot before it: 2, 3 and 4.
			if( index > toPosIndex && index <= tableData.traderCards.Count ){

				GameObject tableTraderCardPrefab = Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
				tableTraderCardPrefab.transform.SetParent (transform);
				tableTraderCardPrefab.transform.position = tableTraderCardList [index].transform.parent.position;

				tableTraderCardPrefab.transform.localScale = Vector3.Scale (tableTraderCardPrefab.transform.localScale, canvasTransform.localScale);

				Spice_TableTraderCard tableTraderCard = tableTraderCardPrefab.transform.GetComponent<Spice_TableTraderCard> ();
				// The clone takes the data still held by the hidden slot, which has not yet been
				// refreshed from tableData.
				tableTraderCard.InitCommonCard (tableTraderCardList [index].GetTableTraderCardData ());

				tableTraderCardPrefab.transform.DOMove (tableTraderCardList [index - 1].transform.parent.position, 0.5f);

				tempObjectTableTraderCards.Add (tableTraderCardPrefab);

			}

		}

		// Matches the 0.5 second DOMove duration, so the slide finishes before the coroutine
		// continues.
		yield return new WaitForSeconds (0.5f);

		//桌面上是否有新的茶商牌登场
		if (tableData.traderCards.Count >= 6) {

			//有的话，表现动画
			Spice_AnimCardComeOut animCardComeOut = new Spice_AnimCardComeOut(this, tableData.traderCards[5].ID, null);

			// A sixth trader card (index 5) in the new data counts as the newcomer. The coroutine
			// waits for its costTime before removing the clones.
			animCardComeOut.Play ();

			yield return new WaitForSeconds (animCardComeOut.costTime);
		}

		// Clones go only after both waits, and the real slots are redrawn afterwards, so the row
		// is rebuilt once from tableData.
		for (int index = 0; index < tempObjectTableTraderCards.Count; index++) {

			Destroy (tempObjectTableTraderCards [index]);
		}

		//刷新桌面
		UpdateTableTraderCards (tableData.traderCards);

	}

	//从桌面上取牌，表现动画，分数卡
	private IEnumerator AnimScoreCardsMove(int toPosIndex, Spice_TableData tableData){

		Transform canvasTransform = GameObject.Find ("Canvas").transform;

		List<GameObject> tempObjectTableScoreCards = new List<GameObject> ();

		for (int index = 0; index < tableScoreCardList.Count; index++) {

			// The score row follows the same steps as the trader row, but its data is a list of
			// card IDs.
			if (index >= toPosIndex) {
				tableScoreCardList [index].Dismiss ();
			}			

			if ( index > toPosIndex && index <= tableData.scoreCards.Count) {

				GameObject tableScoreCardPrefab = Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
				tableScoreCardPrefab.transform.SetParent (transform);
				tableScoreCardPrefab.transform.position = tableScoreCardList [index].transform.parent.position;

				tableScoreCardPrefab.transform.localScale = Vector3.Scale (tableScoreCardPrefab.transform.localScale, canvasTransform.localScale);

				Spice_TableScoreCard tableScoreCard = tableScoreCardPrefab.transform.GetComponent<Spice_TableScoreCard> ();
				// The clone is set up from the ID of the card held by the hidden slot.
				tableScoreCard.InitCommonCard (tableScoreCardList [index].GetTableScoreCardData ().ID);

				tableScoreCardPrefab.transform.DOMove (tableScoreCardList [index - 1].transform.parent.position, 0.5f);

				tempObjectTableScoreCards.Add (tableScoreCardPrefab);

			}

		}

		yield return new WaitForSeconds (0.5f);

		//桌面上是否有新的分数牌登场
		if (tableData.scoreCards.Count >= 5) {

			//有的话，表现动画
			Spice_AnimCardComeOut animCardComeOut = new Spice_AnimCardComeOut(this, tableData.scoreCards[4], null);

			// For score cards the newcomer is a fifth entry (index 4), and its animation plays
			// before the clones are destroyed.
			animCardComeOut.Play ();

			yield return new WaitForSeconds (animCardComeOut.costTime);
		}

		for (int index = 0; index < tempObjectTableScoreCards.Count; index++) {

			Destroy (tempObjectTableScoreCards [index]);
		}

		//刷新桌面
		UpdateTableScoreCards (tableData.scoreCards);
	}

}
