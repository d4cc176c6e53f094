/*
 * Fills one row of the shop's looping list and handles that row's buttons. A row reads the tab
 * mode from the ShopDlg found under "Canvas/Shop" and draws the goods at its index from either the
 * shop list or the owned list. Buying opens the AskBuy panel with the price and hands the id to
 * ShopDlg for confirmation; using sends a request that flips the worn state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinInfoItem : MonoBehaviour
{
    [SerializeField]
    private Button btnGive;
    [SerializeField]
    private Button btnBuy;
    [SerializeField]
    private Button btnUse;
    [SerializeField]
    private Button btnCancel;
    [SerializeField]
    private GameObject imageDiamond;
    [SerializeField]
    private Text textDiamond;
    [SerializeField]
    private Text textName;
    [SerializeField]
    private Image image;


    public int id;
    /// <summary>
    /// Cached on the first ScrollCellIndex call so the scene is searched only once per row.
    /// </summary>
    private ShopDlg dlg;

    public void OnClick_Give()
    {

    }

    /// <summary>
    /// Looks the price up by id in the shop list; if no goods entry has this id, the panel shows 0.
    /// </summary>
    public void OnClick_Buy()
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        Transform AskBuy = goCanvas.transform.Find("AskBuy");
        AskBuy.gameObject.SetActive(true);
        int num = 0;
        foreach(GoodsData goodsData in NetManager.Instance().userData.shopGoods)
        {
            if(goodsData.id == id)
            {
                num = goodsData.diamondNum;
                break;
            }
        }
        AskBuy.Find("ImageBG/TextNum").GetComponent<Text>().text = num.ToString();
        goCanvas.transform.Find("Shop").GetComponent<ShopDlg>().skinInfoItemID = id;
    }

    public void OnClick_Use()
    {
        GoodsData goodsData = NetManager.Instance().userData.GetMyGoodsDataByid(id);
        if (goodsData == null)
        {
            return;
        }
        // Sends the opposite of the current worn flag, so the one handler both puts goods on and
        // takes them off.
        WebSendMessage.Instance().SendUpdateGoodsUseService(id, !goodsData.isweared);
    }

    /// <summary>
    /// Receives the row index and fills this row from the list that ShopDlg.ShowSkins counted for
    /// the same mode.
    /// </summary>
    private void ScrollCellIndex(int idx)
    {
        if ((dlg == null))
        {
            GameObject goDlg = GameObject.Find("Canvas/Shop");
            if (goDlg == null)
            {
                return;
            }
            dlg = goDlg.GetComponent<ShopDlg>();
        }
        if (dlg == null)
        {
            return;
        }
        bool bInSkinMode = dlg.GetInSkinMode();

        btnGive.gameObject.SetActive(bInSkinMode);
        btnBuy.gameObject.SetActive(bInSkinMode);
        // Set here by mode alone; when the index is past the end of the list, the row returns with
        // only this setting.
        btnUse.gameObject.SetActive(!bInSkinMode);

        List<GoodsData> tmpAllGoodsData;
        if (bInSkinMode)
        {
            tmpAllGoodsData = NetManager.Instance().userData.shopGoods;
        }
        else
        {
            tmpAllGoodsData = NetManager.Instance().userData.myGoodsDataList;
        }
        if (idx >= tmpAllGoodsData.Count)
        {
            return;
        }
        GoodsData goodsData = tmpAllGoodsData[idx];

        id = goodsData.id;
        // Owned goods show Use when not worn and Cancel when worn; in shop mode both stay hidden.
        btnUse.gameObject.SetActive(!bInSkinMode && !goodsData.isweared);
        btnCancel.gameObject.SetActive(!bInSkinMode && goodsData.isweared);
        imageDiamond.SetActive(bInSkinMode);
        textDiamond.gameObject.SetActive(bInSkinMode);
        if (bInSkinMode)
        {
            textName.text = goodsData.goodsname;
        }
        else
        {
            // Owned goods show their description in place of their name.
            textName.text = goodsData.goodsdec;
        }
        textDiamond.text = goodsData.diamondNum.ToString();


        image.GetComponent<AsyncImageDownload>().SetAsyncImage(goodsData.iconurl, image);
    }
}
