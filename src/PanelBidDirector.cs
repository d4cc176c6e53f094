/*
 * Lets the player bid for the director seat. Show puts the offer one above the current highest
 * bid, and the buttons change it without going below that bid. In Tutorial mode, Confirm sends a
 * higher bid straight to MNL_MainGame and advances the guide. Otherwise it first registers
 * StockLoanComplete with loan type 1. It then sends the bid only if CompareCoin accepts the price,
 * shows panelHintMessage if CompareLoanStock does, and shows panelUnableActionHintMessage if
 * neither does. Outside Tutorial the panel closes itself after the timeout.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// 主持人竞价
/// </summary>
public class PanelBidDirector : MonoBehaviour {
    public PanelMortgageHintMessage panelHintMessage;
    public PanelUnableActionHintMessage panelUnableActionHintMessage;
    public Text textPrice;
    public Text textCurrentPrice;
    private int currentPrice;
    private int price;

    // 显示界面
    public void Show(int curPrice, int timeout) {
        // A negative bid is clamped, so the first offer is at least 1.
        if (curPrice < 0) {
            curPrice = 0;
        }
        textCurrentPrice.text = curPrice + "";
        price = curPrice + 1;
        currentPrice = curPrice;
        textPrice.text = price + "";
        this.gameObject.SetActive(true);
        if (Manila.MNL_MainGame.mode != RunMode.Tutorial) {
            // The timeout is in seconds; the tutorial panel stays open until the guide closes it.
            Invoke("Dismiss", timeout);
        }
    }

    // 隐藏界面
    public void Dismiss() {
        this.gameObject.SetActive(false);
        if (Manila.MNL_MainGame.mode != RunMode.Tutorial) {
            // Clears any pending timer, so an old timeout cannot close a panel that was reopened
            // later.
            CancelInvoke("Dismiss");
        }
    }

    // 增加出价
    public void OnClickInc() {
        Manila.AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        price++;
        textPrice.text = price + "";
    }

    // 减少出价
    public void OnClickDec() {
        Manila.AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // The offer can drop to exactly currentPrice (for example from 11 to 10 when the bid is
        // 10); Confirm ignores an equal bid.
        if (price <= currentPrice) {
            return;
        }
        price--;
        textPrice.text = price + "";
    }

    // 确定出价
    public void Confirm() {
        Manila.AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // 教学模式
        if (Manila.MNL_MainGame.mode == RunMode.Tutorial && price > currentPrice) {
            Manila.MNL_MainGame.Instance().OnRecvBidDirectorComplete(0, price);
            MNL_GameGuide.Instance().OnStepFinish();
            Dismiss();
            return;
        }
        // Registered before the coin check, so a loan finished from the hint panel can call
        // StockLoanComplete and resubmit this bid.
        Manila.MNL_MainGame.eventStockLoanComplete = new Manila.MNL_MainGame.EventStockLoanComplete(StockLoanComplete);
        Manila.MNL_MainGame.temp_loan_type = 1;
        if (price > currentPrice) {
            BidPriceComplelte();
        }
    }

    // 取消出价
    public void Cancel() {

        // Passing works only in Online mode.
        if (Manila.MNL_MainGame.mode != RunMode.Online) {
            return;
        }

        Manila.AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // A pass sends price 0 with the pass flag set.
        NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(0, true);
        Dismiss();
    }

    // 贷款完成
    private void StockLoanComplete(int type) {
        // Only loan type 1, the type set in Confirm, resumes the bid.
        if (1 == type) {
            BidPriceComplelte();
        }
    }


    // 出价完成
    private void BidPriceComplelte() {
        // The panel closes only when the bid is actually sent; in the hint branches it stays open.
        if (Manila.MNL_MainGame.GetPlayer().CompareCoin(price)) {
            NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(price, false);
            Dismiss();
        } else if (Manila.MNL_MainGame.GetPlayer().CompareLoanStock(price)) {
            panelHintMessage.Show(1);
        } else {
            panelUnableActionHintMessage.Show(1);
        }
    }
}
