/*
 * Dialog for bidding on a card and for setting the asking price of cards put up for auction. Show
 * configures it by mode, and the confirm handlers check the value picked in the price scroller
 * before sending the result through NetManager. Mode 6 is the price-setting flow: SetFixedPrice
 * enters it and keeps the chosen card numbers for ConfirmFixedPrice. Modes 1 to 3 are bidding
 * flows, and Art_Game pushes new public-bid prices through the handler registered in
 * IintPanelBidDialog. Player actions are ignored in Replay and Tutorial run modes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Art_PanelBidLandDialog : MonoBehaviour
{
    [SerializeField] private Text textTitle;
    [SerializeField] private Text textHint;
    [SerializeField] private InfinityGridLayoutGroup scrollPrice;
    [SerializeField] private Button BtnBidPrice;
    [SerializeField] private Button BtnGiveUp;
    [SerializeField] private Button BtnFixedPrice;
    [SerializeField] private GameObject previewCard;

    private int bid_type = 1;   /// 竞价类型
    /// <summary>
    /// Card numbers from SetFixedPrice. ConfirmFixedPrice reads indexes 0 and 1, where -1 or lower
    /// means no card in that slot.
    /// </summary>
    private int[] bidCardNos;
    private int maxPrice;
    private int currentPrice;//当前卡片拥有者标的价格

    /// <summary>
    /// Assigns the price handler on Art_Game rather than adding to it, so it replaces any earlier
    /// handler; the dialog then starts hidden.
    /// </summary>
    public void IintPanelBidDialog()
    {
        Art_Game.Instance().eventUpdatePriceByPublicBid = UpdatePriceByPublicBid;

        Dismiss();
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show(int type, int currentPrice)
    {
        // The scroller's upper bound is the player's current money, read again at every Show.
        maxPrice = Art_Game.Instance().GetPlayerSelfInfo().money;
        this.currentPrice = currentPrice;
        bid_type = type;
        string strTitle = "";
        switch (type)
        {
            case 1:
                strTitle = "公开拍卖";
                break;
            case 2:
                strTitle = "一轮竞拍";
                break;
            case 3:
                strTitle = "暗标拍卖";
                break;
            case 6:
                strTitle = "请确定拍卖价格";
                break;
        }

        if(type == 6)
        {
            BtnFixedPrice.gameObject.SetActive(true);
            BtnGiveUp.gameObject.SetActive(false);
            BtnBidPrice.gameObject.SetActive(false);
        }
        else
        {
            BtnFixedPrice.gameObject.SetActive(false);
            BtnGiveUp.gameObject.SetActive(true);
            BtnBidPrice.gameObject.SetActive(true);
        }

        textTitle.text = strTitle;
        textHint.text = string.Format("<color=#FFFFFFFF>当前标价：</color><color=#FDEA33FF>{0}W</color>", currentPrice);
        this.gameObject.SetActive(true);
        Art_GameAlphaBg.Instance().SetActive(true);

        scrollPrice.Init(maxPrice);
        // Preselects one above the current price, capped at the player's money: current 40 with
        // money 72 preselects 41, and current 72 preselects 72.
        scrollPrice.SetCurrentPrice(currentPrice < maxPrice ? currentPrice + 1 : maxPrice);
        previewCard.SetActive(false);
    }

    /// <summary>
    /// 取消显示
    /// </summary>
    public void Dismiss()
    {
        this.gameObject.SetActive(false);
        Art_GameAlphaBg.Instance().SetActive(false);
    }

    /// <summary>
    /// 更新价格
    /// </summary>
    private void UpdatePriceByPublicBid(int price)
    {
        int currentPrice = 0;
        if (scrollPrice != null)
        {
            currentPrice = scrollPrice.GetCurrentPrice();
        }
        if (gameObject.activeSelf)
        {
            // While the dialog is open, it is reopened only if the incoming price reaches the
            // player's selection, which resets the selection to price + 1. A lower price keeps the
            // player's selection and only updates the hint below.
            if (price >= currentPrice)
            {
                Show(1, price);
            }
        }
        else
        {
            Show(1, price);
        }
        textHint.text = string.Format("<color=#FFFFFFFF>当前标价：</color><color=#FDEA33FF>{0}</color>", price);
    }

    /// <summary>
    /// 投标金额
    /// </summary>
    public void Confirm_BidPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");

        int bidPrice = scrollPrice.GetCurrentPrice();
        if (bidPrice <= currentPrice)
        {
            CommonFunc.ShowMessage("不能低于当前价格！！！");
            return;
        }
        if (bidPrice > Art_Game.Instance().GetPlayerSelfInfo().money)
        {
            CommonFunc.ShowMessage("出价不能超过您拥有的金钱总数！！！");
            return;
        }
        // The three bidding modes send the same accepted bid. In any other mode nothing is sent
        // here, but the dialog still closes.
        switch (bid_type)
        {
            case 1:
                NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(bidPrice,true);
                break;
            case 2:
                NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(bidPrice, true);
                break;
            case 3:
                NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(bidPrice, true);
                break;
        }
        Dismiss();
    }
    /// <summary>
    /// 放弃
    /// </summary>
    public void GiveUp_BidPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");

        // Giving up is sent as price 0 with the accepted flag false.
        NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(0, false);
        Dismiss();
    }

    /// <summary>
    ///标价操作完成
    /// </summary>
    public void SetFixedPrice(int[] cardNos)
    {
        bidCardNos = cardNos;
        Show(6, 0);
    }

    /// <summary>
    /// 确定定价
    /// </summary>
    public void ConfirmFixedPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");

        if (bidCardNos == null || bidCardNos.Length == 0) return;

        int price = scrollPrice.GetCurrentPrice();
        if(price < 0)
        {
            CommonFunc.ShowMessage("定价不能小于0！！！");
            return;
        }
        if (price > Art_Game.Instance().GetPlayerSelfInfo().money)
        {
            CommonFunc.ShowMessage("定价不能超过您拥有的金钱总数！！！");
            return;
        }

        // The array takes three shapes. [7, -1] sells card 7 alone with no partner, [-1, 7] sends
        // card 7 through the union message, and [3, 7] sells card 7 with card 3 as partner. The
        // array must hold at least two entries.
        if(bidCardNos[1] <= -1)
        {
            NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(bidCardNos[0], price, -1);
        }
        else if (bidCardNos[0] <= -1 && bidCardNos[1] > -1)
        {
            NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(bidCardNos[1], price,false);
        }
        else
        {
            NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(bidCardNos[1], price, bidCardNos[0]);
        }
        Dismiss();
        Art_Game.Instance().DismissButton();
    }

    public void OnClickBtnAdd20()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");

        if (scrollPrice != null)
        {
            int price = scrollPrice.GetCurrentPrice() + 20;
            // The check uses the value before 20 is added, so 60 with 72 money sets 80. The
            // confirm handlers then refuse any value above the player's money.
            if(scrollPrice.GetCurrentPrice() < maxPrice)
            {
                scrollPrice.SetCurrentPrice(price);
            }
            else
            {
                CommonFunc.ShowMessage("没有钱加价啦！");
            }
        }
    }
    public void OnClickBtnReset()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");

        if (scrollPrice != null)
        {
            scrollPrice.SetCurrentPrice(0);
        }
    }
}
