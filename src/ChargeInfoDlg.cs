/*
 * Lists charge packages from the user data held by NetManager, lets the player pick one, and
 * routes the purchase through a payment-method popup. Clicking an item records its index in
 * selIndex and spawns the popup from LoginImageTipPrefab. The ButtonZhifubao choice calls Pay(1),
 * which stores the type and asks WebSendMessage to create an order, while the ButtonWechat choice
 * opens the configured web charge URL instead. When the order reply arrives through
 * CreatePayOrderServiceSuccess, the stored payType picks the XLPay SDK call, and its callback
 * reports the result and, on success, hides the dialog and requests the user's info again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLPay;

public class ChargeInfoDlg : MonoBehaviour
{
    /// <summary>
    /// Index into chargeInfoDataList of the package last clicked; it is the child's sibling index,
    /// so the order of the item children must match the list order.
    /// </summary>
    public int selIndex = 0;
    [SerializeField]
    private GameObject LoginImageTipPrefab = null;

    private GameObject goImgTip = null;
    /// <summary>
    /// Set in Pay before the order request is sent, so that the asynchronous reply knows which SDK
    /// to call.
    /// </summary>
    private int payType;  //   1支付宝  2微信

    private void Awake()
    {
        Transform chargeItems = transform.Find("Image/ChargeItems");
        for (int i = 0; i < chargeItems.childCount; ++i)
        {
            Button button = chargeItems.GetChild(i).GetComponent<Button>();
            // The lambda reads the sibling index at click time rather than capturing i, so
            // reordering children changes which package is chosen; button is declared inside the
            // loop, so each listener gets its own button.
            button.onClick.AddListener(() => { OnClick_LoginTip(button.transform.GetSiblingIndex(), button); });
        }
    }

    public void ShowChargeInfo()
    {
        List<ChargeInfoData> chargeInfoDataList = NetManager.Instance().userData.chargeInfoDataList;
        Transform chargeItems = transform.Find("Image/ChargeItems");
        // Fills children in order from the list and hides the rest; for example, 6 children and 4
        // packages show children 0–3 and hide 4–5, while packages beyond the child count are not
        // shown.
        for (int i = 0; i < chargeItems.childCount; ++i)
        {
            if (i >= chargeInfoDataList.Count)
            {
                break;
            }

            Transform item = chargeItems.GetChild(i);
            item.gameObject.SetActive(true);

            item.Find("TextDiamond").GetComponent<Text>().text = string.Format("{0}钻石", chargeInfoDataList[i].diamondNum);
            item.Find("Button/Text").GetComponent<Text>().text = string.Format("¥{0}元", chargeInfoDataList[i].costMoney);
        }

        for (int i = chargeInfoDataList.Count; i < chargeItems.childCount; ++i)
        {
            chargeItems.GetChild(i).gameObject.SetActive(false);
        }
    }

    void Pay(int paytype)
    {
        // Only the upper bound is checked; reaching it shows a message and sends no order.
        if (selIndex >= NetManager.Instance().userData.chargeInfoDataList.Count)
        {
            CommonFunc.ShowMessage("商品清单异常，请稍后再试");
            return;
        }

        ChargeInfoData chargeInfoData = NetManager.Instance().userData.chargeInfoDataList[selIndex];
        // Must be set before the request, because CreatePayOrderServiceSuccess reads it when the
        // reply comes.
        payType = paytype;
        WebSendMessage.Instance().SendCreatePayOrderService(paytype, chargeInfoData.id, chargeInfoData.costMoney);
    }

    public void CreatePayOrderServiceSuccess(string strData)
    {
        // Any value other than 1 goes to the wxPay branch.
        if (payType == 1)
        {
            XLPay.Pay.aliPay("YOUR_ALIPAY_APP_ID", strData, XLAliPayCallback);
        }
        else
        {
            XLPay.Pay.wxPay("YOUR_WECHAT_APP_ID", strData, XLWxPayCallback);
        }
    }

    private void XLAliPayCallback(XLPay.Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case XLPay.Pay.PayResult.Success:
                {
                    CommonFunc.ShowMessage("支付成功");
                    // Success hides this dialog and requests the user's info again by userid.
                    gameObject.SetActive(false);
                    WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                }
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

    /// <summary>
    /// Handles each result exactly as XLAliPayCallback does.
    /// </summary>
    private void XLWxPayCallback(XLPay.Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case XLPay.Pay.PayResult.Success:
                {
                    CommonFunc.ShowMessage("支付成功");
                    gameObject.SetActive(false);
                    WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                }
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

    public void CreatePayOrderServiceFailure()
    {
        CommonFunc.ShowMessage("获取订单信息失败");
    }

    // 关闭按钮
    public void OnClick_LoginClose()
    {
        // Also destroys a GameOverConfirmDlg object found by name, if one exists, before
        // destroying this dialog.
        GameObject confirmDlgGO = GameObject.Find("GameOverConfirmDlg");
        if (confirmDlgGO)
        {
            Destroy(confirmDlgGO);
        }

        Destroy(gameObject);
    }

    public void OnClick_LoginTip(int nIndex, Button button)
    {
        // selIndex is updated even if the parent lookup fails and no popup appears.
        selIndex = nIndex;

        GameObject chargeDlgParent = GameObject.Find(CommonFunc.GetChargeDlgParentPath());
        if (chargeDlgParent == null)
        {
            return;
        }

        // Disables the clicked button for 3 seconds so repeated clicks do not open several popups.
        StartCoroutine(RestButtonInteractable(button));

        goImgTip = Instantiate(LoginImageTipPrefab);
        goImgTip.name = "ImageTip";

        Button buttonZhifubao = goImgTip.transform.Find("ButtonZhifubao").GetComponent<Button>();
        Button buttonWechat = goImgTip.transform.Find("ButtonWechat").GetComponent<Button>();
        Button buttonClose = goImgTip.transform.Find("ButtonClose").GetComponent<Button>();
        buttonZhifubao.onClick.AddListener(OnClick_LoginZhifubao);
        buttonWechat.onClick.AddListener(OnClick_LoginWechat);
        buttonClose.onClick.AddListener(OnClick_LoginCloseTip);
        // Passing false keeps the prefab's local position and scale under the new parent instead
        // of preserving its world placement.
        goImgTip.transform.SetParent(chargeDlgParent.transform, false);
    }

    private IEnumerator RestButtonInteractable(Button button)
    {
        // The button can be destroyed during the wait, for example by OnClick_LoginClose, so
        // Unity's overloaded bool check guards both accesses.
        if (button)
        {
            button.interactable = false;
        }
        yield return new WaitForSeconds(3);
        if(button)
        {
            button.interactable = true;
        }
    }

    // 支付宝支付
    public void OnClick_LoginZhifubao()
    {
        if (goImgTip != null)
        {
            Destroy(goImgTip);
        }

        // Removes the popup first, then starts an order for selIndex as type 1.
        Pay(1);
    }

    // 微信支付
    public void OnClick_LoginWechat()
    {
        if (goImgTip != null)
        {
            Destroy(goImgTip);
        }

        // Does not call Pay; it opens the web_charge_url from systemConfigData instead.
        Application.OpenURL(NetManager.Instance().systemConfigData.web_charge_url);
    }

    // 关闭提示图片
    public void OnClick_LoginCloseTip()
    {
        if (goImgTip != null)
        {
            // goImgTip still refers to the destroyed object afterwards, but Unity's null
            // comparison treats it as null, so later checks skip it.
            Destroy(goImgTip);
        }
    }
}
