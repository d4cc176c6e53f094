/*
 * Shows the not-enough-gold dialog. Refresh fills in the required amount and opens the dialog.
 * RefreshFreeGet shows the daily free-gold count cached in userData.adFreeGoldcount and enables
 * the claim button only while that count is positive. Each button hides the dialog before sending
 * its request, and every enable asks the server for the ad count.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughGoldDlg : MonoBehaviour
{
    [SerializeField]
    Text textNeed;
    [SerializeField]
    Text textGetFree;
	[SerializeField]
	Button btnGetFree;


	void OnEnable()
    {
        // 获取当天广告免费领取情况
        WebSendMessage.Instance().SendAdGetCount();
    }

    void Start()
    {
        RefreshFreeGet();
    }

    // 关闭的点击响应
    public void OnClick_Close()
    {
        this.gameObject.SetActive(false);
    }

    // 充值的点击响应
    public void OnClick_Recharge()
    {
        this.gameObject.SetActive(false);
        CommonFunc.ShowExchangeDiamondDlg();
    }

    // 播放广告
    public void OnClick_PlayAd()
    {
        this.gameObject.SetActive(false);
        // 请求广告金额
        WebSendMessage.Instance().SendAdCanGetGold();
    }

    // 免费领取
    public void OnClick_GetFree()
    {
        this.gameObject.SetActive(false);
        WebSendMessage.Instance().SendGetFreeGold();
    }

    // 刷新对话框的显示
    public void Refresh(int nNeedGold)
    {
        this.gameObject.SetActive(true);
        textNeed.text = string.Format("此房间需要拥有<color=#0098d7ff>{0}</color>金币才能游戏", nNeedGold);
        RefreshFreeGet();
    }

    public void RefreshFreeGet()
    {
        // 免费领取的情况
        int nCount = NetManager.Instance().userData.adFreeGoldcount;
        // A count of 3 shows "(3)免费领取" with the button enabled; a count of 0 or below clears the
        // label and disables the button.
        if (nCount > 0)
        {
            textGetFree.text = string.Format("({0})免费领取", nCount);
        }
        else
        {
            textGetFree.text = "";
        }
		// 今日免费领取已达上限？
		btnGetFree.interactable = nCount > 0;
    }
}
