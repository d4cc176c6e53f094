/*
 * Plays the hammer-strike overlay shown after a winning bid. Play stores the bid values and the
 * finish callback in fields, shows the panel with the winner's nickname and starts the AnimStart
 * coroutine. AnimStart swings the hammer from its start pose to its end pose and plays the hit
 * sound. It then hides the content, shows an emoji unless the game is in Watch run mode, and hands
 * off to Art_AnimGainCard. When that finishes, the object is deactivated and the stored callback
 * receives the saved values, so a second Play before then overwrites them.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
public class Art_AnimHammerHit : MonoBehaviour
{
	public delegate void EventOnAnimFinish(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard);
    public EventOnAnimFinish eventOnAnimFinish;

	public GameObject contentObject;
	public GameObject hammerObject;
    public GameObject bgObject;
	public Transform hammerTrans_Start;
	public Transform hammerTrans_End;
    public Text textBidTitle;

	static Art_AnimHammerHit instance;
	int playerId;
	int auctionPlayerId;
	int unionPlayerId;
	int price;
	int[] auctionCard;

	/// <summary>
	/// Looks up the component on the "AnimHammerHit" child of the object named "Canvas" on first
	/// use and caches it in the static field; later calls skip the search.
	/// </summary>
	public static Art_AnimHammerHit Instance()
	{
		if (instance == null)
		{
			Transform canvas = GameObject.Find("Canvas").transform;
			if (canvas != null)
			{
				instance = canvas.Find("AnimHammerHit").GetComponent<Art_AnimHammerHit>();
			}
		}
		return instance;
	}

	public void Play(Art_PanelTable panelTable,Art_PanelPlayerInfo panelPlayer, EventOnAnimFinish eventOnAnimFinish, int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard,Art_EmojiType emojiType)
	{
        // Activation must come first because StartCoroutine at the end of Play needs an active
        // GameObject; OnAnimFinish hides it again.
        this.gameObject.SetActive(true);
        contentObject.SetActive(true);
        textBidTitle.text = "恭喜 " + panelPlayer.GetPlayerInfo().nickname + ",  竞拍成功！";
		this.eventOnAnimFinish = eventOnAnimFinish;
		this.playerId = playerId;
		this.auctionPlayerId = auctionPlayerId;
		this.unionPlayerId = unionPlayerId;
		this.price = price;
		this.auctionCard = auctionCard;
        StartCoroutine(AnimStart (panelTable,panelPlayer,emojiType));
	}

	IEnumerator AnimStart(Art_PanelTable panelTable, Art_PanelPlayerInfo panelPlayer,Art_EmojiType emojiType)
	{
		// Resets the hammer to the start pose on every run, since the previous run left it at the
		// end pose.
		hammerObject.transform.localEulerAngles = hammerTrans_Start.transform.localEulerAngles;
		hammerObject.transform.localPosition = hammerTrans_Start.transform.localPosition;
		yield return new WaitForSeconds(1);

		Vector3 rotate = hammerTrans_End.transform.localEulerAngles;
		Vector3 goalPos = hammerTrans_End.transform.localPosition;
		// Both tweens last 0.2 s, matching the following wait, so the hit sound plays as the
		// hammer lands; 1 + 0.2 + 1.3 + 0.5 gives 3 s before the emoji step, or 4.5 s total when
		// the emoji is shown.
		hammerObject.transform.DOLocalMove(goalPos, 0.2f);
		hammerObject.transform.DOLocalRotate(rotate, 0.2f,RotateMode.Fast);
		yield return new WaitForSeconds(0.2f);
		Art_AudioManager.Instance.PlayAnimSound ("Sound_HammerHit");
		yield return new WaitForSeconds(1.3f);
		contentObject.SetActive (false);
		yield return new WaitForSeconds(0.5f);

        if (!Art_Game.Instance().IsRunMode(RunMode.Watch))
        {
            Art_PanelEmoji.Instance().ShowEmoji(emojiType);
            yield return new WaitForSeconds(1.5f);
        }

		// OnAnimGainCardFinish is passed as the completion callback, which leads to OnAnimFinish.
		new Art_AnimGainCard(this,panelTable, panelPlayer, OnAnimGainCardFinish).Play();
	}

	void OnAnimGainCardFinish()
	{
		OnAnimFinish ();
	}

    void OnAnimFinish()
    {
        // Deactivating before invoking the callback means a callback that calls Play again still
        // works, because Play reactivates the object.
        this.gameObject.SetActive(false);
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(playerId, auctionPlayerId, unionPlayerId, price, auctionCard);
        }
    }
}
