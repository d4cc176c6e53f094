/*
 * Runs the VIP panel: each time it is enabled it asks the web service for the VIP packages, and
 * UpdateVIPList shows the packages it is given in the item rows. A pay button passes its row index
 * to Pay, which checks login and the index against the package list in NetManager's userData,
 * stores the pay method and asks the server for a pay order. CreateVIPPayOrderServiceSuccess then
 * starts Alipay or WeChat Pay with the order id, and PayCallback reports the outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 会员（VIP）界面：打开时请求会员套餐，选一项后创建支付单并调起支付。
/// 返回时执行打开者设置的 OnClickReturnCallback。
/// </summary>
public class SupportDlg : MonoBehaviour
{
    /// <summary>
    /// Run once by OnClick_Return and then cleared, so an opener must set it again each time it
    /// opens the panel.
    /// </summary>
    public Action OnClickReturnCallback;

    /// <summary>
    /// Kept from Pay because the order reply carries only the order id; any value other than 1
    /// later takes the WeChat branch.
    /// </summary>
    private int payType;    // 1支付宝  2微信
    private int selIndex;

    private void OnEnable()
    {
        WebSendMessage.Instance().SendGetVIPInfoService();
    }

    public void UpdateVIPList(List<VIPInfoData> vipInfoDataList)
    {
        Transform items = transform.Find("Image/VIPItems");
        // Rows past the list's count are hidden, so an empty list hides every row, and packages
        // beyond the row count are not shown.
        for (int i = 0; i < items.childCount; ++i)
        {
            Transform item = items.GetChild(i);
            if (i >= vipInfoDataList.Count)
            {
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);
            item.Find("TextTitle").GetComponent<Text>().text = vipInfoDataList[i].title;
            item.Find("Button/Text").GetComponent<Text>().text = string.Format("¥{0}元", vipInfoDataList[i].costMoney);
        }
    }

    /// <summary>
    /// 购买第 index 项会员，paytype 1 支付宝 2 微信
    /// </summary>
    public void Pay(int index, int paytype)
    {
        List<VIPInfoData> list = NetManager.Instance().userData.vipInfoDataList;
        if (NetManager.Instance().userData.userid == -1)
        {
            CommonFunc.ShowMessage("请先登录");
            return;
        }
        if (index < 0 || index >= list.Count)
        {
            CommonFunc.ShowMessage("商品清单异常，请稍后再试");
            return;
        }
        selIndex = index;
        payType = paytype;
        WebSendMessage.Instance().SendCreateVipPayOrderService(paytype, list[index].id, list[index].costMoney);
    }

    public void OnClick_AliPay(int index)
    {
        Pay(index, 1);
    }

    public void OnClick_WechatPay(int index)
    {
        Pay(index, 2);
    }

    public void CreateVIPPayOrderServiceSuccess(string orderid)
    {
        if (payType == 1)
        {
            XLPay.Pay.aliPay("YOUR_ALIPAY_APP_ID", orderid, PayCallback);
        }
        else
        {
            XLPay.Pay.wxPay("YOUR_WECHAT_APP_ID", orderid, PayCallback);
        }
    }

    private void PayCallback(XLPay.Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case XLPay.Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功");
                // After a successful payment the user's info is requested again from the server.
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                break;
            case XLPay.Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试");
                break;
            case XLPay.Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付");
                break;
            case XLPay.Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看");
                break;
        }
    }

    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        if (OnClickReturnCallback != null)
        {
            // Copied and cleared before the call, so the callback runs only once and can set a new
            // callback without it being wiped.
            Action callback = OnClickReturnCallback;
            OnClickReturnCallback = null;
            callback();
        }
        else if (SceneManager.GetActiveScene().name == "Hall")
        {
            // Opened from the hall's main page (HallDlg hid it): back to it.
            Transform tfCanvas = GameObject.Find("Canvas").transform;
            tfCanvas.Find("Hall").gameObject.SetActive(true);
            tfCanvas.Find("HallBottom").gameObject.SetActive(true);
        }
    }
}
