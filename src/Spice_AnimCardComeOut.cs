/*
 * Plays a half-second fade-in of one card over the table, then reports completion. Card type 3 is
 * built from the score-card prefab at the parent of score slot 4, and any other type from the
 * trader-card prefab at the parent of trader slot 5. The caller builds it with a host
 * MonoBehaviour, a card id and a callback, then calls Play. The coroutine destroys the temporary
 * card after 0.5 seconds and then invokes the callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimCardComeOut
{
	public delegate void EventOnAnimFinish();
	/// <summary>
	/// Invoked once, after the temporary card is destroyed; may be null.
	/// </summary>
	public EventOnAnimFinish eventOnAnimFinish;

	public float costTime;

	/// <summary>
	/// Used only to run the coroutine, so the animation lives as long as this host keeps running
	/// coroutines.
	/// </summary>
	private MonoBehaviour monoBehaviour;
	private int cardid;

	public Spice_AnimCardComeOut(MonoBehaviour monoBehaviour, int cardid, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
		this.cardid = cardid;
        this.eventOnAnimFinish = eventOnAnimFinish;

        // Matches the 0.5-second fades and wait in CardComeOutStart.
        this.costTime = 0.5f;
    }

    public void Play()
    {
        // Returns at once; the callback fires about 0.5 seconds later.
        monoBehaviour.StartCoroutine(this.CardComeOutStart());
    }

    private IEnumerator CardComeOutStart()
    {
		Transform transCanvas = GameObject.Find("Canvas").transform;
		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);

		GameObject objectCard = null;
		if (cardData.type == 3)
		{
			Transform transReleasePosTrader = Spice_Game.Instance().panelTable.tableScoreCardList[4].transform.parent;
			objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
			objectCard.transform.SetParent(transCanvas);
			objectCard.transform.position = transReleasePosTrader.position;
			// Vector3.Scale is a component-wise product: a local scale of (2,2,1) and a canvas
			// scale of (0.5,0.5,1) give (1,1,1).
			objectCard.transform.localScale = Vector3.Scale (objectCard.transform.localScale, transCanvas.localScale);
			objectCard.transform.GetComponent<Spice_TableScoreCard>().InitCommonCard(cardData.ID);

			Image imageCard = objectCard.GetComponent<Image>();
			// Each graphic starts fully transparent and fades on its own, because fading the root
			// Image leaves the Text and Region children untouched.
			imageCard.color = new Color32(255, 255, 255, 0);
			imageCard.DOFade(1, 0.5f);

			// Only the score-card branch fades a Text child; the trader branch fades the Image and
			// Region children alone.
			Text textScore = objectCard.transform.Find("Text").GetComponent<Text>();
			textScore.color = new Color32(255, 255, 255, 0);
			textScore.DOFade(1, 0.5f);

			Transform transRegion = objectCard.transform.Find("Region");
			for (int i = 0; i < transRegion.childCount; i++)
			{
				Image imageRegion = transRegion.GetChild(i).GetComponent<Image>();
				imageRegion.color = new Color32(255, 255, 255, 0);
				imageRegion.DOFade(1, 0.5f);
			}
		}
        else
		{
			Transform transReleasePosTrader = Spice_Game.Instance().panelTable.tableTraderCardList[5].transform.parent;
			objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
			objectCard.transform.SetParent(transCanvas);
			objectCard.transform.position = transReleasePosTrader.position;
			objectCard.transform.localScale = Vector3.Scale (objectCard.transform.localScale, transCanvas.localScale);
			objectCard.transform.GetComponent<Spice_TableTraderCard>().InitCommonCard(new Spice_TableTraderCardData(cardData.ID));

			Image imageCard = objectCard.GetComponent<Image>();
			imageCard.color = new Color32(255, 255, 255, 0);
			imageCard.DOFade(1, 0.5f);

			Transform transRegion = objectCard.transform.Find("Region");
			for (int i = 0; i < transRegion.childCount; i++)
			{
				Image imageRegion = transRegion.GetChild(i).GetComponent<Image>();
				imageRegion.color = new Color32(255, 255, 255, 0);
				imageRegion.DOFade(1, 0.5f);
			}
		}
		// The wait equals the fade length, so the card is destroyed just as it becomes fully
		// opaque.
		yield return new WaitForSeconds(0.5f);
		GameObject.Destroy(objectCard);

		OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
