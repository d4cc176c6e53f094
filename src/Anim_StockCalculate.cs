/*
 * Runs the end-of-game stock settlement as a coroutine on a host MonoBehaviour. For each price on
 * the market panel, it pulses that price label and pays each player holding that stock. It then
 * refreshes the coin totals on the player panels and on the user's own panel. Prices are settled
 * one at a time, 2.5 seconds apart.
 */
using Manila;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Anim_StockCalculate
{
    PanelMarketStockPrice panelMarketStockPrice;
    MonoBehaviour monoBehaviour;

    public Anim_StockCalculate(MonoBehaviour monoBehaviour)
    {
        this.monoBehaviour = monoBehaviour;
    }


    public void PlayStockAnim()
    {
        // The host MonoBehaviour runs the coroutine, so the coroutine stops if that object is
        // destroyed or its GameObject is deactivated.
        monoBehaviour.StartCoroutine(PlayStockAnimEnumerator());
    }

    public IEnumerator PlayStockAnimEnumerator()
    {
        Transform tsf = GameObject.Find("Canvas").transform;

        Transform searchObj = tsf.Find("MarketStockPrice").transform;

        if (searchObj != null)
        {
            panelMarketStockPrice = searchObj.GetComponent<PanelMarketStockPrice>();
        }

        int[] price = panelMarketStockPrice.GetStockPrice();

        // Only up to four prices are settled, matching the Price1 to Price4 labels that
        // StockScaleBig looks up; a longer array skips settlement entirely.
        if (price != null && price.Length <= 4)
        {
            for (int i = 0; i < price.Length; i++)
            {
                if (i >0)
                {
                    yield return new WaitForSeconds(2.5f);
                }

                AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Calculate_Result);

                StockScaleBig(i + 1);

                Transform Teamtsf = GameObject.Find("Canvas/PlayerInfo").transform;

                for (int j = 0; j < Teamtsf.childCount; j++)
                {
                    PanelPlayer player = Teamtsf.GetChild(j).GetComponent<PanelPlayer>();
                    if (player.GetPlayerInfoData() != null)
                    {
                        StockData[] array = player.GetPlayerInfoData().stocks.ToArray();

                        foreach (StockData child in array)
                        {
                            // A holding's flag is matched against the stock index i. At most one
                            // holding per player is settled for each price, because every path
                            // inside this block ends in break.
                            if (child.flag == i)
                            {
                                if (child.num <= 0)
                                {
                                    break;
                                }

                                // For 3 shares at price 20 with 1 loan, this gives 3*20 - 1*15 =
                                // 45 coins; the result is negative when loans outweigh the shares.
                                int gameOverPlayerCoin = child.num * price[i] - child.loannum * 15;//证券结算

                                // While this flag is false, no further payouts are made for any
                                // player.
                                if (MNL_MainGame.isGameCalculating == false)
                                {
                                    break;
                                }

                                //依赖 MonoBehaviour
                                Anim_PanelPlayerScore playerScore = new Anim_PanelPlayerScore(monoBehaviour, player, gameOverPlayerCoin);
                                playerScore.Play();

                                MNL_Player mNL_Player = MNL_MainGame.GetPlayers()[player.GetPlayerInfoData().seatnum];
                                mNL_Player.UpdatePlayerCoinNew(gameOverPlayerCoin);
                                // The panel shows the money read back after the update, not the
                                // payout itself.
                                player.SetGameOverPlayerCoinNum(mNL_Player.GetPlayerInfo().money);

                                if (player.GetPlayerInfoData().seatnum == MNL_MainGame.GetUserselfSeatnum())
                                {
                                    tsf.Find("UserInfo").transform.GetComponent<PanelUserInfo>().SetGameOverPlayerCoinNum(mNL_Player.GetPlayerInfo().money);                                }

                                break;
                            }
                        }
                    }
                }
            }
        }

        yield return null;
    }


    /// <summary>
    /// Scales Price{index} to 1.5 over 0.2 seconds, holds it for half a second, then scales it back
    /// over 0.2 seconds, well inside the 2.5-second gap before the next price.
    /// </summary>
    void StockScaleBig(int index)
    {
        Transform tfprice = GameObject.Find("Canvas/MarketStockPrice/StocksPrice/Price" + index).transform;

        tfprice.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f).OnComplete(delegate
        {
            monoBehaviour.StartCoroutine(PlayFinish(tfprice));
        });
    }

    IEnumerator PlayFinish(Transform transform)
    {
        yield return new WaitForSeconds(0.5f);

        transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);

        yield return null;
    }
}
