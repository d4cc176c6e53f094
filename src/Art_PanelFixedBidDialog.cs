/*
 * Shows a fixed-price bid prompt with the shared backdrop and lets the player accept or decline
 * it. Replay and tutorial modes ignore both buttons; accepting sends the stored price only if the
 * player's info exists and covers it, while declining sends zero and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class Art_PanelFixedBidDialog : MonoBehaviour {

	[SerializeField] private Text textHint;

	private int curPrice;

	public void Show(int price)
	{
		// Stored so Confirm_BidPrice sends the same price that was displayed.
		this.curPrice = price;
		textHint.text = string.Format("<color=#FFFFFFFF>当前标价：</color><color=#FDEA33FF>{0}W</color>", price);
		this.gameObject.SetActive(true);
		Art_GameAlphaBg.Instance().SetActive(true);
	}
    public void Dismiss()
    {
        this.gameObject.SetActive(false);
        Art_GameAlphaBg.Instance().SetActive(false);
	}

	public void Confirm_BidPrice()
	{
		if( Art_Game.Instance().IsRunMode(RunMode.Replay , RunMode.Tutorial))
            return;

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");

		if (Art_Game.Instance().GetPlayerSelfInfo() != null)
        {
            // A price equal to the player's money passes; a larger one shows a message and sends
            // nothing.
            if (this.curPrice > Art_Game.Instance().GetPlayerSelfInfo().money)
            {
                CommonFunc.ShowMessage("出价不能超过您拥有的金钱总数！！！");
                return;
            }
            NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(this.curPrice, true);
        }
	}

	public void GiveUp_BidPrice()
	{
		if( Art_Game.Instance().IsRunMode(RunMode.Replay , RunMode.Tutorial))
            return;

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");	
        NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(0, false);
        Dismiss();
	}
}
