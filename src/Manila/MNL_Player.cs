/*
 * Holds one Manila player's board-side state. That covers the three partner pieces on the player's
 * hand, the clickable spots where partners can be laid (red cost buttons, ships, pirates), and the
 * PlayerInfoData last saved for the player. InitPlayerInfo must run first: it wires the spots,
 * allocates the partner slots and disables placement. After that, EnableLayPartner turns placement
 * on and off, and GetFreePartner hands out, creating it lazily if needed, the next partner not yet
 * placed. ResetPlayer destroys all placed partners. The money, stock, loan and partner helpers
 * read and change the saved PlayerInfoData and do nothing when none has been saved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Manila
{
    /***
   * 玩家类
   ***/
    public class MNL_Player : MonoBehaviour
    {
        // 玩家昵称
        public string nickname = "";
        // 玩家红色成本牌数组
        private RedCostButton[] redCostButtons;

        // 公司数组
        private Ship[] ships;

        // 指示地图
        private Pirates pirates;

        // 玩家信息
        private PlayerInfoData playerInfoData;

        // 预制器件
        public GameObject[] partnerPrefabs;

        // 玩家手上的合作伙伴
        private Partner[] partners;

        // 玩家id
        public int userid;

        // 玩家座位号
        private int my_seatnum;

        /****
         * 初始化玩家信息
         * ****/
        public void InitPlayerInfo(int userid, int seatnum, string nickname, RedCostButton[] redCostButtons, Ship[] ships, Pirates pirates)
        {
            this.userid = userid;
            this.seatnum = seatnum;
            this.nickname = nickname;
            this.redCostButtons = redCostButtons;
            this.ships = ships;
            this.pirates = pirates;
            // Called for its side effect of allocating the partner array, which GetFreePartner
            // indexes without a null check.
            GetPartners();

            EnableLayPartner(false);
        }

        /****
        * 玩家座位号
        *****/
        public int seatnum
        {
            get
            {
                return my_seatnum;
            }

            set
            {
                this.my_seatnum = value;
            }
        }

        /****
         * 放置合作伙伴使能
         * ****/
        public void EnableLayPartner(bool enable)
        {
            // Every red cost button and the pirates follow the enable flag directly. Ships are
            // handled separately below.
            for (int i = 0; i < redCostButtons.Length; i++)
            {
                redCostButtons[i].SetLayPartnerEnable(enable);
            }

            for (int i = 0; i < ships.Length; i++)
            {
                // A ship that has reached port stays unselectable even when enable is true.
                if (!ships[i].isShipArrivedPort())
                {
                    ships[i].SetStayOnShipEnable(enable);
                }
                else
                {
                    // 等待船只到港动画播放,所以设置放置不可用
                    ships[i].SetStayOnShipEnable(false);
                }
            }

            pirates.SetStayOnEnable(enable);
        }

        /****
         * 重置玩家
         * 其实就是销毁已经在场上的“合作伙伴”
         * ***/
        public void ResetPlayer()
        {
            // Destroyed slots are set to null so that GetFreePartner creates fresh partner objects
            // next time.
            if (partners != null && partners.Length > 0)
            {
                for (int i = 0; i < partners.Length; i++)
                {
                    if (partners[i] != null)
                    {
                        partners[i].DestoryObject();
                        partners[i] = null;
                    }
                }
            }
        }
        /****
         * 返回玩家手上的合作伙伴
         * ****/
        public Partner[] GetPartners()
        {
            // The array is created once, with three slots. Later calls return that same array, so
            // callers share its contents.
            if (partners == null)
            {
                partners = new Partner[3];
            }
            return partners;
}

    /****
     * 返回可用的合作伙伴
     * ***/
    public Partner GetFreePartner(int positionflag)
        {
            GameObject prefab = null;

            // Takes the first slot that is either empty or holds a partner not yet placed. When
            // all three are placed, the method returns null. An unplaced existing partner is
            // returned as-is, whatever positionflag is passed.
            for (int i = 0; i < partners.Length; i++)
            {
                if (partners[i] == null || !partners[i].isStayedOn())
                {
                    if (partners[i] == null)
                    {
                        // 初始化并返回指定类型的合作伙伴
                        switch (positionflag)
                        {
                            // The prefab depends on the target position. POSITION_11 through
                            // POSITION_23 use partnerPrefabs[0], positions 0–1 use [1], 2–3 use
                            // [2], 4–6 use [3], 7–9 use [4] and 10 uses [5]. So partnerPrefabs
                            // needs at least six entries.
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_11:
                                prefab = partnerPrefabs[0];
                                break;
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_12:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_13:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_14:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_15:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_16:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_17:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_18:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_19:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_20:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_21:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_22:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_23:
                                prefab = partnerPrefabs[0];
                                break;
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_0:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_1:
                                prefab = partnerPrefabs[1];
                                break;
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_2:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_3:
                                prefab = partnerPrefabs[2];
                                break;
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_4:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_5:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_6:
                                prefab = partnerPrefabs[3];
                                break;
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_7:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_8:
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_9:
                                prefab = partnerPrefabs[4];
                                break;
                            case (int)CommonFunc.ELayPartnerPosition.POSITION_10:
                                prefab = partnerPrefabs[5];
                                break;
                            default:
                                break;
                        }
                        partners[i] = Instantiate<GameObject>(prefab).GetComponent<Partner>();
                        // Tags the new piece with this player's seat, read from the seatnum
                        // property rather than from PlayerInfoData.
                        partners[i].playerSeatnum = seatnum;
                    }
                    return partners[i];
                }
            }
            return null;
        }

        /****
         * 保存玩家信息
         * ****/
        public void SavePlayerInfo(PlayerInfoData infoData)
        {
            if (infoData == null)
            {
                return;
            }

            // The totals are worked out from the stock list before the data is stored. Later
            // changes keep them up to date in steps: UpdateStockInfo adds to stocknum.
            infoData.stocknum = InitStockNum(infoData.stocks);
            infoData.loannum = InitLoanNum(infoData.stocks);

            this.playerInfoData = infoData;
        }

        /****
         * 玩家“股票”数量
         * ****/
        private int InitStockNum(List<StockData> list)
        {
            int totalnum = 0;
            if (list != null && list.Count > 0)
            {
                // Adds up every positive num. For example, entries with num 2, 0 and 3 give 5.
                // Entries with zero or negative counts add nothing.
                for (int i = 0; i < list.Count; i++)
                {
                    StockData data = list[i];
                    if (data.num > 0)
                    {
                        for (int j = 0; j < data.num; j++)
                        {
                            totalnum++;
                        }
                    }
                }
            }
            return totalnum;
        }

        /****
         * 玩家贷款数量
         * ****/
        private int InitLoanNum(List<StockData> list)
        {
            int totalnum = 0;
            if (list != null && list.Count > 0)
            {
                // Adds up the positive loannum values across all stock entries. A null or empty
                // list gives 0.
                for (int i = 0; i < list.Count; i++)
                {
                    StockData data = list[i];
                    if (data.loannum > 0)
                    {
                        totalnum += data.loannum;
                    }
                }
            }
            return totalnum;
        }

        /***
         * 返回玩家信息
         * ***/
        public PlayerInfoData GetPlayerInfo()
        {
            if (playerInfoData != null)
            {
                return playerInfoData;
            }
            return null;
        }

        /*****
         * 更新玩家金币
         * ****/
        public void UpdatePlayerCoin(int coinnum)
        {
            if (playerInfoData != null)
            {
                // Subtracts: a positive coinnum is a payment. UpdatePlayerCoinNew below adds
                // instead.
                playerInfoData.money -= coinnum;
            }
        }

        public void UpdatePlayerCoinNew(int coinnum)
        {
            if (playerInfoData != null)
            {
                playerInfoData.money += coinnum;
            }
        }

        /***
         * 更新“股票”
         * ***/
        public void UpdateStockInfo(int flag)
        {
            if (playerInfoData != null)
            {
                if (playerInfoData.stocks != null && playerInfoData.stocks.Count > 0)
                {
                    for (int i = 0; i < playerInfoData.stocks.Count; i++)
                    {
                        // Each entry whose flag matches gains one share, and the stocknum total
                        // grows with it, so the two stay in step.
                        if (flag == playerInfoData.stocks[i].flag)
                        {
                            playerInfoData.stocks[i].num += 1;
                            playerInfoData.stocknum += 1; // 持股数量
                        }
                    }
                }
            }
        }

        /***
         * 更新“合作伙伴”
         * ***/
        public void UpdatePlayerPartnerNum(int partnernum)
        {
            if (playerInfoData != null)
            {
                // Subtracts the given count from the partners left on the player's hand.
                playerInfoData.partnernum -= partnernum;
            }
        }

        /***
         * 返回玩家Id
         * ***/
        public int GetUserid()
        {
            // Reads the id from the saved PlayerInfoData rather than from the userid field, and
            // returns -1 until SavePlayerInfo has been called. GetSeatNum works the same way.
            if (playerInfoData != null)
            {
                return playerInfoData.userid;
            }
            return -1;
        }

        /***
         * 返回玩家座位号
         * ***/
        public int GetSeatNum()
        {
            if (playerInfoData != null)
            {
                return playerInfoData.seatnum;
            }
            return -1;
        }

        /***
         * 比较玩家是否有足够的金币
         * ***/
        public bool CompareCoin(int costcoin)
        {
            // A cost of zero or less always passes, even when no player info has been saved.
            if (costcoin <= 0)
            {
                return true;
            }

            if (playerInfoData != null)
            {
                if (playerInfoData.money >= costcoin)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /***
         * 检测是否允许贷款
         * 拿出所有股票来衡量
         * ***/
        public bool CompareLoanStock(int costcoin)
        {
            if (costcoin <= 0)
            {
                return true;
            }

            if (playerInfoData != null)
            {
                if (playerInfoData.money >= costcoin)
                {
                    return true;
                }
                else
                {
                    // When cash alone is short, each share not yet covered by a loan adds 12 to
                    // the reachable amount. Example: money 5, stocknum 3, loannum 1 gives 5 + 2*12
                    // = 29, so a cost of 20 passes and a cost of 30 fails.
                    if ((playerInfoData.money + (playerInfoData.stocknum - playerInfoData.loannum) * 12) >= costcoin)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }


        /***
         * 玩家“无奈OR强力”取消当前的交易
         * ***/
        public void GiveupStockLoan(int type)
        {
            // Each state that makes a deal impossible maps to a network message that closes the
            // matching step with its cancel flag set to true. Types not listed send nothing.
            switch (type)
            {
                case (int)CommonFunc.IM.ESTATE_STOCK_IOU_COST_NOT_ENOUGH:
                    NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(0, true); //取消董事的投票
                    break;
                case (int)CommonFunc.IM.ESTATE_STOCK_STOCK_COST_NOT_ENOUGH:
                    NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(-1, true); //取消购买
                    break;
                case (int)CommonFunc.IM.ESTATE_STOCK_HIGH_PRICE:
                    NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(0, 0, true); //取消购买合作伙伴
                    break;
                default:
                    break;
            }
        }
    }
}
