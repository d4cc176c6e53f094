/*
 * Runs the shop screen, which switches between three tabs (skins, owned goods, VIP) and fills a
 * looping scroll list from the goods lists held in NetManager's user data. Enabling the dialog
 * shows the diamond balance, requests the shop catalogue if the cached list is empty, and opens
 * the skin tab. The skin and bag tabs set bInSkinMode, which ShowSkins reads here and SkinInfoItem
 * cells read through GetInSkinMode to pick their data. Purchases are done in two steps: a cell
 * stores its goods id in skinInfoItemID, and the AskBuy confirm button sends that id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SG;

public class ShopDlg : MonoBehaviour
{
    [SerializeField]
    private Button buttonSkin;
    [SerializeField]
    private Button buttonBag;
    [SerializeField]
    private Button buttonVIP;

    [SerializeField]
    private Sprite skinOff;
    [SerializeField]
    private Sprite skinOn;
    [SerializeField]
    private Sprite bagOff;
    [SerializeField]
    private Sprite bagOn;
    [SerializeField]
    private Sprite vipOff;
    [SerializeField]
    private Sprite vipOn;

    /// <summary>
    /// Written by SkinInfoItem.OnClick_Buy before the AskBuy panel is confirmed;
    /// OnClick_ConfirmAskBuy sends whatever value was stored last.
    /// </summary>
    public int skinInfoItemID;

    [Space]
    [SerializeField]
    private Text TextDiamond;

    /// <summary>
    /// Selects shop goods (true) or owned goods (false), both for ShowSkins and for every cell that
    /// asks through GetInSkinMode.
    /// </summary>
    private bool bInSkinMode = true;

    /// <summary>
    /// Static, so the scene that opened the shop sets it before loading; it decides where
    /// OnClick_Return goes.
    /// </summary>
    public static CallScene callScene;

    public bool GetInSkinMode()
    {
        return bInSkinMode;
    }

    /// <summary>
    /// Reads the TextDiamond text by path instead of through the serialized field. The skin tab is
    /// shown at once, even when the catalogue request has just been sent, so the list can start
    /// with zero rows.
    /// </summary>
    public void OnEnable()
    {
        //iiiiiiii Get User Coin iiiiiiiiiiiiiiiiiiiiii// 
        transform.Find("Top/Diamond/TextDiamond").GetComponent<Text>().text = NetManager.Instance().userData.diamond.ToString();
        if ( NetManager.Instance().userData.shopGoods.Count == 0)
        {
            WebSendMessage.Instance().SendGetGoodsListService();
        }
        OnClick_Skin();
    }

    public void OnClick_Return()
    {
        // Only Login and Hall lead anywhere; for any other value the return button does nothing.
        switch (callScene)
        {
            case CallScene.Login:
                SceneManager.LoadScene("Login");
                break;
            case CallScene.Hall:
                SceneManager.LoadScene("Hall");
                break;
        }
    }

    public void OnClick_AddDiamond()
    {
        AudioManager.Instance().PlayBtnClick();
        CommonFunc.ShowChargeDlg();
    }

    public void OnClick_Skin()
    {
        bInSkinMode = true;
        buttonSkin.GetComponent<Image>().sprite = skinOn;
        buttonBag.GetComponent<Image>().sprite = bagOff;
        buttonVIP.GetComponent<Image>().sprite = vipOff;

        ShowSkins();
    }

    public void OnClick_Bag()
    {
        bInSkinMode = false;
        buttonSkin.GetComponent<Image>().sprite = skinOff;
        buttonBag.GetComponent<Image>().sprite = bagOn;
        buttonVIP.GetComponent<Image>().sprite = vipOff;

        // Unlike the skin tab, this does not redraw the list; it only switches mode and requests
        // the owned-goods list.
        WebSendMessage.Instance().SendGetMyGoodsListService();

    }

    public void OnClick_VIP()
    {
        // Clearing skin mode means cells still on screen read the owned-goods list if they are
        // redrawn while the Support panel is open.
        bInSkinMode = false;
        buttonSkin.GetComponent<Image>().sprite = skinOff;
        buttonBag.GetComponent<Image>().sprite = bagOff;
        buttonVIP.GetComponent<Image>().sprite = vipOn;


        GameObject goChild = GameObject.Find("Canvas").transform.Find("Support").gameObject;
        if (goChild != null)
        {
            goChild.gameObject.SetActive(true);
            gameObject.SetActive(false);
            // Support's return shows the shop again, as it does for AllGame.
            goChild.GetComponent<SupportDlg>().OnClickReturnCallback = () => { gameObject.SetActive(true); };
        }
    }

    public void OnClick_ConfirmAskBuy()
    {
        AudioManager.Instance().PlayBtnClick();
        // Buys one unit of the item the last Buy button recorded.
        WebSendMessage.Instance().SendBuyGoodsService(skinInfoItemID, 1);
    }


    public void OnClick_CloseAskBuy()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("Canvas").transform.Find("AskBuy").gameObject.SetActive(false);
    }


    /// <summary>
    /// Rebuilds the scroll view so its row count equals the list for the current tab, e.g. 12 shop
    /// goods make 12 rows; each row then fills itself by index.
    /// </summary>
    public void ShowSkins()
    {
        List<GoodsData> tmpAllGoodsData;
        if (bInSkinMode)
        {
            tmpAllGoodsData = NetManager.Instance().userData.shopGoods;
        }
        else
        {
            tmpAllGoodsData = NetManager.Instance().userData.myGoodsDataList;
        }

        Transform LoopVScrollRect = transform.Find("Loop Vertical Scroll Rect");
        LoopVScrollRect.GetComponent<InitOnStart>().ClearScrollView();
        LoopVScrollRect.GetComponent<LoopVerticalScrollRect>().totalCount = tmpAllGoodsData.Count;
        LoopVScrollRect.GetComponent<InitOnStart>().Refresh();
    }

    internal void SendRefreshUserDataRequest()
    {
        // Skips the request when no Canvas object is in the scene.
        if (GameObject.Find("Canvas") != null)
        {
            WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
        }
    }

    internal void RefreshDiamond()
    {
        TextDiamond.text = NetManager.Instance().userData.diamond.ToString();
    }
}
