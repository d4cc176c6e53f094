/*
 * Drives a portrait tile-library panel: on enable it forces portrait orientation, writes a
 * remaining-count header, fills the used/total count of each card slot and resizes the card grid
 * to fit. On disable the previous orientation is restored. The header count comes from the local
 * tile manager in single-player mode or from the network message otherwise. Closing through
 * OnClick_Return hides the panel and shows the game top, bottom and tile root again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using LitJson;
using UnityEngine.UI;

public class CCS_GameTileLibraryDlg : MonoBehaviour
{
    public Transform tileRoot;

    [SerializeField]
    GridLayoutGroup cardContent;
    void RefreshTileLib()
    {
        Vector2 contentSize = gameObject.GetComponent<RectTransform>().rect.size;
        // Usable width is capped at 0.7 times the height; e.g. a 1000x1200 rect gives min(1000,
        // 840) = 840.
        float per_content_width = contentSize.x > (contentSize.y * 0.7f) ? (contentSize.y * 0.7f) : contentSize.x;
        // The horizontal gap spreads what is left of 80% of that width over the constraintCount -
        // 1 gaps; e.g. 840 * 0.8 = 672, and 5 columns of 120 leave 72, giving 18 per gap.
        float spaceing_x = (per_content_width * 0.8f - (int)cardContent.constraintCount * cardContent.cellSize.x) / (cardContent.constraintCount - 1);
        // Cells shrink by 10% per pass until each gap is at least 5 units, so a grid that is too
        // wide is scaled down.
        while (spaceing_x < 5f)
        {
            cardContent.cellSize = cardContent.cellSize * 0.9f;
            spaceing_x = (per_content_width * 0.8f - (int)cardContent.constraintCount * cardContent.cellSize.x) / (cardContent.constraintCount - 1);
        }

        // Screens wider than 0.7 aspect get no vertical spacing; narrower ones get 70% of the
        // horizontal gap between rows.
        if ((float)Screen.width / (float)Screen.height > 0.7f)
        {
            cardContent.spacing = new Vector2(spaceing_x, 0);
        }
        else
        {
            cardContent.spacing = new Vector2(spaceing_x, spaceing_x * 0.7f);
        }
    }

    void OnEnable()
    {
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        RefreshTotal();
        RefreshTilesCount();
        RefreshTileLib();
    }

    void OnDisable()
    {
        SysInfo.SetLastScreenOrientation();
    }

    void RefreshTotal()
    {
        int nMaxIndex = 0;
        if (CCS_Data.runMode == RunMode.Single)
        {
            GameObject objTileRoot = GameObject.Find("TileRoot");
            if (objTileRoot != null)
            {
                nMaxIndex = objTileRoot.GetComponent<CCS_TilesMgr>().GetCurTileIndex() - 1;
            }
        }
        else
        {
            NetRecvMsgCarcassonne netRecvMsgCCS = null;
            if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
                netRecvMsgCCS = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
            nMaxIndex = netRecvMsgCCS.GetNetRecvTileIndex();
        }
        // The header shows 70 minus the index over 72; e.g. an index of 10 gives "60/72".
        transform.Find("ImageTop/Number").GetComponent<Text>().text = string.Format("{0}/72", 70 - nMaxIndex);
    }

    void RefreshTilesCount()
    {
        string szTextPath = "";
        string szImgPath = "";
        Text textTileNum = null;
        Image imgTile = null;
        // Card slots are found by name, "CardContent/CardInfo (i)", so slots 0 to 23 must exist
        // under this object.
        for (int i = 0; i < 24; ++i)
        {
            //使用了多少个瓦片
            int nCount = CCS_Data.Instance().usedTileIDArray[i];
            //总共有多少个瓦片（原始版+场景版瓦片）
            int nTotalCount = CCS_Data.Instance().tileInfoMgr.tileCountArray[i];

            if (i == 3 && CCS_Data.Instance().gameMode == 0)
            {//古堡无初始地块，算上最后一个翻开的瓦片
                nTotalCount += 1;
            }

            szTextPath = string.Format("CardContent/CardInfo ({0})/Text", i);
            szImgPath = string.Format("CardContent/CardInfo ({0})/Image", i);
            textTileNum = transform.Find(szTextPath).GetComponent<Text>();
            imgTile = transform.Find(szImgPath).GetComponent<Image>();
            // The remaining count is clamped at zero for display; e.g. a total of 4 with 5 used
            // shows "0/4".
            string szTileNum = string.Format("{0}/{1}", (nTotalCount - nCount) < 0 ? 0 : (nTotalCount - nCount), nTotalCount);
            // Slots with none left get red rich-text and a grey image; slots with any left get
            // plain text and a white image.
            if ((nTotalCount - nCount) > 0)
            {
                textTileNum.text = szTileNum;
                imgTile.color = Color.white;
            }
            else
            {
                textTileNum.text = "<color=#ff0000ff>" + szTileNum + "</color>";
                imgTile.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
        }
    }

    private void SetGameTopAndBottomVisible(bool visible)
    {
        Transform trans = GameObject.Find("Canvas").transform;
        trans.Find("GameTop").gameObject.SetActive(visible);
        trans.Find("GameBottom").gameObject.SetActive(visible);
    }

    private void SetTileRootVisible(bool visible)
    {
        tileRoot.gameObject.SetActive(visible);
    }

    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        SetGameTopAndBottomVisible(true);
        SetTileRootVisible(true);
    }
}
