/*
 * Shows one seated player's gold, partner count, VIP and director marks, stock cards and an action
 * countdown, and game code keeps it current through the setters. Init must come first, because it
 * stores the player data that both the stock layout and the countdown read. Stock cards are built
 * from a cloned stock list, with the player's starting stocks first and any remaining shares after
 * them. Each card is marked mortgaged while that goods still has loans left. The countdown is a
 * repeating 0.1 s invoke that drains a radial fill.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelPlayer : MonoBehaviour {

    public Text textGoldNum;
    public Text textPartnerNum;
    public Image ImageCoinIcon;
    public Image imageDirectorIcon;
    public Image imageVipIcon;
    public Image[] stocks;
    public Sprite[] stockIcon;
    public Sprite[] mortgageStockIcon;
    public Image imageCountDown;
    private float actionRunTime = 0f;
    public float actionTotalTime = 0f;

    private PlayerInfoData playerInfoData;
    private List<PlayerPanelStockInfo> panelStockList = new List<PlayerPanelStockInfo>();

    public void Init(PlayerInfoData playerInfoData)
    {
        // Null data leaves the panel and its stored data unchanged.
        if (playerInfoData == null) return;

        this.playerInfoData = playerInfoData;

        imageDirectorIcon.gameObject.SetActive(false);

        SetPlayerCoinNum(playerInfoData.money);
        SetPlayerPartnerNum(playerInfoData.partnernum);
        SetVipIcon(playerInfoData.isvip);
        UpdateStockNumIcon(playerInfoData.stocks);

        this.gameObject.SetActive(true);
    }

    public void SetPlayerAvatar(string iconurl)
    {
        if (iconurl == null || iconurl.Length <= 0) return;
        CircleImage avatar = this.transform.Find("ImagePlayerAvatar").GetComponent<CircleImage>();
        this.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(iconurl, avatar);
    }

    public void SetPlayerCoinNum(int coinnum)
    {
        // Negative amounts show as 0, while SetGameOverPlayerCoinNum below shows the raw value.
        if (coinnum < 0) coinnum = 0;
        textGoldNum.text = coinnum + "";
    }

    public void SetVipIcon(bool isVip)
    {
        imageVipIcon.gameObject.SetActive(isVip);
    }

    public void SetGameOverPlayerCoinNum(int coinnum)
    {
        textGoldNum.text = coinnum + "";
    }

    public void SetPlayerPartnerNum(int partnernum)
    {
        // A negative count is ignored and the previous text stays.
        if (partnernum < 0) return;
        textPartnerNum.text = partnernum + "";
    }

    public void ShowDirectorIcon(bool isvisible)
    {
        imageDirectorIcon.gameObject.SetActive(isvisible);
    }

    public void UpdateStockNumIcon(List<StockData> list)
    {
        if (list != null && list.Count > 0 && playerInfoData != null)
        {
            // This rebuilds panelStockList in place, so its return value is not needed here.
            UpdateStockList(list, playerInfoData.initstocks);

            if (panelStockList != null && panelStockList.Count > 0)
            {
                // The stocks array needs at least as many images as panelStockList has entries.
                for (int i = 0; i < panelStockList.Count; i++)
                {
                    // The first two cards always use the last sprite of their array rather than
                    // the sprite for their goods flag.
                    if (i < 2)
                    {
                        if (panelStockList[i].isMortgage)
                        {
                            stocks[i].sprite = mortgageStockIcon[mortgageStockIcon.Length - 1];
                        }
                        else
                        {
                            stocks[i].sprite = stockIcon[stockIcon.Length - 1];
                        }
                    }
                    else
                    {
                        if (panelStockList[i].isMortgage)
                        {
                            stocks[i].sprite = mortgageStockIcon[panelStockList[i].flag];
                        }
                        else
                        {
                            stocks[i].sprite = stockIcon[panelStockList[i].flag];
                        }
                    }
                }
            }
        }
    }

    public void StartCountDown(int time)
    {
        imageCountDown.gameObject.SetActive(true);
        this.imageCountDown.fillAmount = 0;
        actionRunTime = 0;
        // The total time comes from the game's per-seat timeout, so Init must already have set
        // playerInfoData.
        actionTotalTime = MNL_MainGame.GetPlayerActionTimeout(playerInfoData.seatnum);

        // Cancelling first keeps a restarted countdown from running two repeating invokes at once.
        if (this.IsInvoking("UpdateImageCountDown"))
        {
            this.CancelInvoke("UpdateImageCountDown");
        }
        this.InvokeRepeating("UpdateImageCountDown", 0, 0.1f);
    }

    private void UpdateImageCountDown()
    {
        if (this.actionTotalTime - this.actionRunTime > 0)
        {
            this.actionRunTime += 0.1f;
        }
        else
        {
            if (this.IsInvoking("UpdateImageCountDown"))
            {
                this.CancelInvoke("UpdateImageCountDown");
            }
        }
        // Example: with a 15 s total, after 30 ticks the run time is 3 and the fill is 1 - 3/15 =
        // 0.8. The fill stops at 0 once the run time reaches the total.
        this.imageCountDown.fillAmount = 1 - this.actionRunTime / this.actionTotalTime;
    }

    public void StopCountDown()
    {
        this.actionRunTime = 0;
        this.actionTotalTime = 0;

        this.CancelInvoke("UpdateImageCountDown");
        imageCountDown.gameObject.SetActive(false);
    }

    public PlayerInfoData GetPlayerInfoData()
    {
        return playerInfoData;
    }

    private List<PlayerPanelStockInfo> UpdateStockList(List<StockData> list, List<int> currentList)
    {
        // If either list is empty the method returns before Clear, so panelStockList keeps its
        // previous entries.
        if (list == null || list.Count <= 0) return null;
        if (currentList == null || currentList.Count <= 0) return null;

        panelStockList.Clear();

        List<StockData> newList = new List<StockData>();
        // The method works on a deep copy, so decrementing num and loannum never touches the
        // caller's StockData.
        newList.AddRange(Clone<List<StockData>>(list));

        // Each starting flag takes one share from the first entry with that flag, mortgaged while
        // that entry still has loans. Duplicates in currentList take one share each.
        foreach (int i in currentList)
        {
            foreach (StockData stockData in newList)
            {
                if (stockData.flag == i)
                {
                    PlayerPanelStockInfo panelStockInfo = new PlayerPanelStockInfo();
                    panelStockInfo.flag = i;
                    if (stockData.loannum > 0)
                    {
                        panelStockInfo.isMortgage = true;
                        stockData.loannum = stockData.loannum - 1;
                    }
                    else
                    {
                        panelStockInfo.isMortgage = false;
                    }

                    stockData.num = stockData.num - 1;

                    panelStockList.Add(panelStockInfo);

                    break;
                }
            }
        }

        // Remaining shares follow in list order and use up any loans still left. Example: starting
        // [2,0] with stocks {flag 0, num 2, loan 1} and {flag 2, num 1, loan 0} gives the cards 2
        // plain, 0 mortgaged, then 0 plain.
        foreach (StockData stockData in newList)
        {
            if (stockData.num > 0)
            {
                for (int i = 0; i < stockData.num; i++)
                {
                    PlayerPanelStockInfo info = new PlayerPanelStockInfo();
                    info.flag = stockData.flag;
                    if (stockData.loannum > 0)
                    {
                        info.isMortgage = true;
                        stockData.loannum--;
                    }
                    else
                    {
                        info.isMortgage = false;
                    }
                    panelStockList.Add(info);
                }
            }
        }

        return panelStockList;
    }

    public static T Clone<T>(T RealObject)
    {
        // A round trip through BinaryFormatter gives a deep copy. T and everything it references
        // must be marked serializable, or Serialize throws.
        using (Stream objectStream = new MemoryStream())
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(objectStream, RealObject);
            objectStream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(objectStream);
        }
    }
}
