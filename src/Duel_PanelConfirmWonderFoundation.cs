/*
 * Confirmation panel for building a wonder with a chosen era card. ShowWonderFoundation stores and
 * shows the era card and SetBuildWonderCardNo stores the wonder; ConfirmBuildWonder needs both
 * before it sends the build request, then clears them. Closed passes true to SetBuildWonder, where
 * confirming passes false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelConfirmWonderFoundation : MonoBehaviour
{
    private int wonderCardNo = -1;
    private int eraCardNo = -1;

    public void ShowWonderFoundation(int eraCardNo) {

        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);

        // Non-positive numbers are ignored, keeping the previous card.
        if (eraCardNo <= 0) {
            return;
        }
        this.eraCardNo = eraCardNo;
        transform.Find("Content/Image").GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(eraCardNo);
        gameObject.SetActive(true);
    }

    public void SetBuildWonderCardNo(int wonderCardNo) {
        if (wonderCardNo <= 0) {
            return;
        }
        this.wonderCardNo = wonderCardNo;
    }

    public void ConfirmBuildWonder() {

        if (Duel_Game.runMode == RunMode.Tutorial) {
            Duel_Guide.Instance().OnStepFinish();
            Duel_Game.Instance().SetBuildWonder(false);
            return;
        }

        // Both numbers must be set; the -1 reset below makes each confirm need a new pair.
        if(eraCardNo <=0 || wonderCardNo <= 0) {
            return;
        }

        NetManager.Instance().netSendMsg.duel.SendBuildWonderCard(eraCardNo, wonderCardNo,
            Duel_WonderCardHelper.GetInstance().GetBuildWonderNeedRes(wonderCardNo,Duel_Game.Instance().GetSelfPlayerInfo())
            );

        Duel_Game.Instance().SetBuildWonder(false);
        Dismiss();

        eraCardNo = -1;
        wonderCardNo = -1;
    }

    public void Dismiss() {
        gameObject.SetActive(false);
    }

    public void Closed() {

        if (Duel_Game.runMode == RunMode.Tutorial) {
            return;
        }

        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);

        Duel_Game.Instance().SetBuildWonder(true);
        Dismiss();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
