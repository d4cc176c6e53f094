/*
 * Deals card-back sprites from a pile to each seat position. The number of seats selects a
 * per-round table of cards per player. PlayHandOutCardAnim validates its input, tells
 * Art_AnimManager who acts next, and runs the dealing coroutine on the supplied MonoBehaviour. The
 * coroutine builds the pile under Canvas/HandOutCard and fans it out. It then moves cards one at a
 * time to each seat, destroying each on arrival and reporting dealt cards through animFinished.
 * After a final wait it calls Art_AnimManager.PlayAnimFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Art_AnimHandOutCard {
	//0代表第一局 1代表第二局 以此类推
	private static int[] roomType3 = new int[] {10, 6, 6,0};
	private static int[] roomType4 = new int[] {9, 4, 4,0};
	private static int[] roomType5 = new int[] {8, 3, 3,0};
	/// <summary>
	/// Keyed by seat count, which is the length of the position array.
	/// </summary>
	private static Dictionary<int, int[]> handOutCardInfo = new Dictionary<int, int[]>();

	public delegate void PlayAnimFinished(int cardNo);
	public PlayAnimFinished animFinished;

	
	static Art_AnimHandOutCard instance = null;
	public static Art_AnimHandOutCard GetInstance()
	{
		if (null == instance) 
		{
			instance = new Art_AnimHandOutCard();
			InitHandoutCardInfo();
		}
		return instance;
	}

	/// <summary>
	/// Clearing before the Add calls is required because Dictionary.Add throws on a duplicate key,
	/// and this method runs on every deal.
	/// </summary>
	private static void InitHandoutCardInfo()
	{
		if (null == handOutCardInfo)
						handOutCardInfo = new Dictionary<int, int[]> ();
				else if (handOutCardInfo.Count > 0)
						handOutCardInfo.Clear ();

		handOutCardInfo.Add (3, roomType3);
		handOutCardInfo.Add (4, roomType4);
		handOutCardInfo.Add (5, roomType5);
	}

	public  void PlayHandOutCardAnim(int season,int nextPlayerId, Vector3[] position,MonoBehaviour behaviour ,List<int> handCards)
	{
		// Returns silently, without notifying Art_AnimManager, on a missing behaviour, no seats or
		// a non-positive season.
		if (null == behaviour || null == position || 0 == position.Length || season <= 0)
			return;

		Art_AnimManager.Instance.NextActionHitCard (nextPlayerId);

		InitHandoutCardInfo ();
		// Seat counts other than 3, 4 or 5 stop here after NextActionHitCard has already been
		// called.
		if (handOutCardInfo.ContainsKey (position.Length)) {
			// For example, 4 seats in round 2 give everyPeopleNum 4 and cardsNum 16.
			int everyPeopleNum=handOutCardInfo[position.Length][season-1];
			int cardsNum=handOutCardInfo[position.Length][season-1]*position.Length;
			behaviour.StartCoroutine(PlayHandOutCardAnim(cardsNum,everyPeopleNum,position,season,handCards));
				}

	}

	public IEnumerator PlayHandOutCardAnim(int cardsNum,int everyPeopleNum,Vector3[] position,int season,List<int> handCards)
	{


		Transform canvas=GameObject.Find("Canvas").transform;
		Transform root = GameObject.Find ("Canvas/HandOutCard").transform;
		for (int i = 0; i < cardsNum; i++) 
		{
			GameObject bgImage = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_BgImageCard);
			// SetParent keeps world scale and so divides by the parent scale; pre-multiplying by
			// the canvas scale offsets that division.
			bgImage.transform.localScale=new Vector3(bgImage.transform.localScale.x*canvas.localScale.x,bgImage.transform.localScale.y*canvas.localScale.y,bgImage.transform.localScale.z*canvas.localScale.z);
			bgImage.transform.SetParent (root);
		}
		for (int i = 0; i < root.childCount; i++) {
			// Fans every child, including any leftovers, sideways by i * 0.5 * season; in round 2,
			// child 3 sits at x = 3.
			root.GetChild(i).GetComponent<RectTransform>().anchoredPosition=new Vector2(0+i*0.5f*season,0);
				}
		int cards_count=0;
		for (int positionCount = 0; positionCount<position.Length;positionCount++) 
		{
			// The number of cards that should still be in the pile when this seat starts; for
			// example, with 16 cards and 4 each, seat 1 starts at 12.
			int talble_cars=cardsNum-positionCount*everyPeopleNum;
			if(0!=positionCount)
				yield return new WaitForSeconds (0.2f);
			for (int everyCardTime = 0; everyCardTime < everyPeopleNum; everyCardTime++)
			{
				Art_AudioManager.Instance.PlayAnimSound("Sound_Handout_Card");
				Transform childCard=null;
				if(0!=everyCardTime)
					yield return new WaitForSeconds (0.1f);
				// Cards in flight stay children until their tween completes and Destroy runs, so
				// childCount can exceed the expected count. A negative index shifts the pick below
				// them. Example: 3 seats × 10, seat 1 expects 20; if 4 sent cards remain,
				// childCount is 24, index is -4, and the first pick is 24 - 1 - 0 - 4 = 19, the
				// top unsent card.
				int index=talble_cars-root.childCount;
				int indexChild=everyCardTime;
				if(0==index)
				{
				indexChild=root.childCount-1-everyCardTime;
				}
				else
				{
				indexChild=root.childCount-1-everyCardTime+index;
				}
				if(indexChild<root.childCount&&indexChild>=0)
				childCard=root.GetChild(indexChild).transform;
				if (null!=childCard)
				{
					childCard.transform.DOScale(new Vector3(0.2f,0.2f,0.2f),0.4f);
					childCard.transform.DOMove(position[positionCount],0.4f).OnComplete(()=>{

						   // animFinished is invoked without a null check, so it must be assigned
						   // before dealing; when no hand cards are given it receives -1.
						   GameObject.Destroy(childCard.gameObject);
							if((everyCardTime<everyPeopleNum&&0==positionCount)||(everyCardTime==everyPeopleNum&&1==positionCount)){
								if(null==handCards||0==handCards.Count)
								{
									animFinished(-1);
								}
								else
								{
								animFinished(handCards[cards_count++]);
								}

							}


								});

				}
			}

		}
		// Waits for the last tweens; for example, 4 seats × 4 cards gives 1.6 + 0.4 = 2 s.
		yield return new WaitForSeconds (position.Length*everyPeopleNum*0.1f +0.4f);
		Art_AnimManager.Instance.PlayAnimFinished ();
	}

}
