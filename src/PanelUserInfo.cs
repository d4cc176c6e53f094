/*
 * Shows a player's summary: seat and partner icons, gold, partner count, VIP and director marks,
 * and one card per owned stock share. Unlike PanelPlayer it keeps no player data; each setter
 * takes its value directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelUserInfo : MonoBehaviour
{

    public Text textGoldNum;
    public Text textPartnerNum;
    public Image imageDirectorIcon;
    public Image[] stocks;
    public Sprite[] spriteStock;
    public Sprite[] spriteMortgageStock;
    public Sprite[] spritePartner;
    public Sprite[] spriteSeatnum;
    public Image imageSeatnum;
    public Image imagePartner;
    public Image imageVipIcon;

    public void ResetPanel()
    {

    }

    public void Init(PlayerInfoData playerInfoData)
    {
        if (playerInfoData == null) return;

        imageDirectorIcon.gameObject.SetActive(false);

        // The seat number indexes both sprite arrays, so it must be within spriteSeatnum and
        // spritePartner.
        imageSeatnum.sprite = spriteSeatnum[playerInfoData.seatnum];
        imagePartner.sprite = spritePartner[playerInfoData.seatnum];

        SetPlayerCoinNum(playerInfoData.money);
        SetPlayerPartnerNum(playerInfoData.partnernum);
        SetVipIcon(playerInfoData.isvip);

        this.gameObject.SetActive(true);
    }

    public void SetPlayerCoinNum(int coinnum)
    {
        // Same clamping as PanelPlayer: negative gold shows 0, except in SetGameOverPlayerCoinNum.
        if (coinnum < 0) coinnum = 0;
        textGoldNum.text = coinnum + "";
    }

    public void SetGameOverPlayerCoinNum(int coinnum)
    {
        textGoldNum.text = coinnum + "";
    }

    public void SetVipIcon(bool isVip)
    {
        imageVipIcon.gameObject.SetActive(isVip);
    }

    public void SetPlayerPartnerNum(int partnernum)
    {
        if (partnernum < 0) return;
        textPartnerNum.text = partnernum + "";
    }

    public void ShowDirectorIcon(bool isvisible)
    {
        imageDirectorIcon.gameObject.SetActive(isvisible);
    }

    public void UpdateUserStockNumIcon(System.Collections.Generic.List<StockData> list)
    {
        if (list != null)
        {
            int index = 0;
            foreach (StockData stockData in list)
            {
                // loannum is a local copy, so the StockData entries are not changed.
                int loannum = stockData.loannum;
                if (stockData.num > 0)
                {
                    // Cards fill in list order, with the first loannum of each goods mortgaged.
                    // Example: {flag 1, num 2, loan 1} then {flag 3, num 1} give mortgaged 1,
                    // plain 1, plain 3. Slots past the last card keep their old sprites.
                    for (int j = 0; j < stockData.num; j++)
                    {
                        if (loannum > 0)
                        {
                            stocks[index].sprite = spriteMortgageStock[stockData.flag];
                            loannum--;
                        }
                        else
                        {
                            stocks[index].sprite = spriteStock[stockData.flag];
                        }
                        index++;
                    }
                }
            }
        }
    }

    public void SetPlayerAvatar(string iconurl)
    {
        // A null or empty URL leaves the current avatar in place.
        if (iconurl == null || iconurl.Length <= 0) return;
        CircleImage avatar = this.transform.Find("ImagePlayerAvatar").GetComponent<CircleImage>();
        this.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(iconurl, avatar);
    }
}
