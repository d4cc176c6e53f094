/*
 * Builds the end-of-game results panel. Start resizes the panel and hides unused result slots
 * according to playerNum and isVs. Then showGameResult or ShowGameOver fills one slot per player
 * and plays a win or loss sound. showGameResult ranks the players itself by reordering the passed
 * array in place. ShowGameOver instead takes the ranking from the order of the given PlayerBean
 * list and matches each bean to a Player by userid. Both fill slots in rank order, and with two or
 * three players the last-ranked player goes to slot 3, one of the slots Start leaves visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Stones;

namespace Stones
{
    public class GameResult :MonoBehaviour
    {
        /// <summary>
        /// Avatar sprite given to every non-local player in an offline game, instead of downloading
        /// their icon.
        /// </summary>
        public Sprite robot;
        /// <summary>
        /// Outer panel whose RectTransform height Start adjusts: +100 for a vs game, -150 for two
        /// players, -75 for three.
        /// </summary>
        public GameObject allView;
        public GameObject vsView;
        public Text topInfo;
        public Text bottomInfo;
        /// <summary>
        /// Set to "2" or "3" by Start for two- or three-player games; left untouched for other
        /// counts.
        /// </summary>
        public Text textNum4;

        /// <summary>
        /// Read only in Start, so it must be set before the first frame to take effect.
        /// </summary>
        public bool isVs = false;
        /// <summary>
        /// Chooses the layout in Start; values other than 2 and 3 keep the full layout. Like isVs,
        /// it must be set before Start runs.
        /// </summary>
        public int playerNum;
        /// <summary>
        /// The result methods index sounds[0] and sounds[1], so the list needs at least two
        /// entries.
        /// </summary>
        public AlvaraAudioPlayer audioPlayer;
        public GameObject gameTime;

        /// <summary>
        /// Result slots by child index. Each slot is read by fixed child positions: 0 avatar image,
        /// 2 a holder whose first child is shown only for the local user, 3 name, 4 score, and 5 to
        /// 9 the white, blue, green, red and brown card counts.
        /// </summary>
        public GameObject playerResultGroup;

        public GameObject game_experience;
        public GameObject game_golds;

        //判断是否在线或者离线游戏
        public bool isOnlineGame = false;
        public bool isOnline = false;
        /// <summary>
        /// Seat number the online tie-break measures from; see the seat comparison in
        /// showGameResult.
        /// </summary>
        public int startSeat = 0;
        private void Start()
        {
            // The size changes are added to whatever the RectTransforms hold when Start runs. A vs
            // game with two players therefore ends up 50 shorter on allView (+100 then -150) and
            // 100 shorter on playerResultGroup (+50 then -150).
            if (isVs)
            {
                var size = allView.GetComponent<RectTransform>().sizeDelta;
                size.y = size.y + 100;
                allView.GetComponent<RectTransform>().sizeDelta = size;

                var size2 = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
                size2.y = size2.y + 50;
                playerResultGroup.GetComponent<RectTransform>().sizeDelta = size2;

                vsView.SetActive(true);
            }

            switch (playerNum)
            {
                // Two players use slots 0 and 3, so slots 1 and 2 are hidden and both containers
                // lose 150 in height.
                case 2:
                    textNum4.text = "2";
                    playerResultGroup.transform.GetChild(1).gameObject.SetActive(false);
                    playerResultGroup.transform.GetChild(2).gameObject.SetActive(false);

                    var size1 = allView.GetComponent<RectTransform>().sizeDelta;
                    size1.y = size1.y - 150;
                    allView.GetComponent<RectTransform>().sizeDelta = size1;

                    var size3 = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
                    size3.y = size3.y - 150;
                    playerResultGroup.GetComponent<RectTransform>().sizeDelta = size3;

                    break;
                // Three players use slots 0, 1 and 3, so only slot 2 is hidden and the containers
                // lose 75.
                case 3:
                    textNum4.text = "3";
                    playerResultGroup.transform.GetChild(2).gameObject.SetActive(false);

                    var size4 = allView.GetComponent<RectTransform>().sizeDelta;
                    size4.y = size4.y - 75;
                    allView.GetComponent<RectTransform>().sizeDelta = size4;

                    var size5 = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
                    size5.y = size5.y - 75;
                    playerResultGroup.GetComponent<RectTransform>().sizeDelta = size5;

                    break;
                default: break;
            }
        }

        /**
             * 比较规则：
             *  1）得分高为第一名=>胜利
             *  （2）如果得分相同则拥有牌数少者为第一名
             *  （3）如果卡牌数量相同 为座次靠前者
             */
        public void showGameResult(GameObject[] players)
        {
            // The array object is shared with the caller, so the reordering done here is visible
            // outside: afterwards players[0] is the winner. temp is only the swap buffer.
            GameObject temp = null;
            // Outside CityExpand the ranking keys are score, then card count, then seat.
            // CityExpand puts holding the city card ahead of all of them.
            if (GameRuleSetting.instance().stoneVersion != StoneGameVersion.CityExpand)
            {
                //按分数、牌数、座次进行排序，找出胜利的那一方,后期赋值名次
                for (int i = 0; i < players.Length - 1; i++)
                {
                    // Exchange sort. players[i] is re-read on each pass of j, so whenever a later
                    // entry should rank ahead, the two swap and the newcomer is compared with the
                    // rest. Once j runs out, players[i] holds the entry that won every remaining
                    // comparison. With fewer than two players no comparison happens.
                    for (int j = i + 1; j < players.Length; j++)
                    {
                        GameObject go1 = players[i];
                        GameObject go2 = players[j];
                        Player p1 = go1.GetComponent<Player>();
                        Player p2 = go2.GetComponent<Player>();

                        // A swap happens when the later entry has the higher score, so higher
                        // scores move forward. On equal scores, the entry with more cards
                        // (allCardNum) is moved back.
                        if (p1.bean.score < p2.bean.score)
                        {
                            temp = players[i];
                            players[i] = players[j];
                            players[j] = temp;
                        }
                        else if (p1.bean.score == p2.bean.score)
                        {
                            //得分相等，拥有卡牌的数量少获胜
                            if (p1.bean.allCardNum() > p2.bean.allCardNum())
                            {
                                temp = players[i];
                                players[i] = players[j];
                                players[j] = temp;
                            }
                            else if (p1.bean.allCardNum() == p2.bean.allCardNum())
                            {
                                //如果卡牌数量相同 为座次靠前者
                                if (isOnlineGame)
                                {
                                    // Online seat tie-break relative to startSeat. The pair swaps
                                    // if both seats are above startSeat or both below and p1's
                                    // seat is lower, if p1 is above and p2 below, or if p1 sits
                                    // exactly at startSeat. Example with startSeat 2: seats 3 then
                                    // 1 swap, putting 1 ahead; seats 3 then 4 swap, putting 4
                                    // ahead; seats 2 then 3 swap, putting 3 ahead; seats 3 then 2
                                    // do not swap.
                                    bool tempOnlineAssignment = false;
                                    if (p1.bean.seatnum > startSeat && p2.bean.seatnum > startSeat)
                                    {
                                        if (p1.bean.seatnum < p2.bean.seatnum)
                                        {
                                            tempOnlineAssignment = true;
                                        }
                                    }
                                    else if (p1.bean.seatnum < startSeat && p2.bean.seatnum < startSeat)
                                    {
                                        if (p1.bean.seatnum < p2.bean.seatnum)
                                        {
                                            tempOnlineAssignment = true;
                                        }
                                    }
                                    else if (p1.bean.seatnum > startSeat && p2.bean.seatnum < startSeat)
                                    {
                                        tempOnlineAssignment = true;
                                    }
                                    else if (p1.bean.seatnum == startSeat)
                                    {
                                        tempOnlineAssignment = true;
                                    }

                                    if (tempOnlineAssignment)
                                    {
                                        temp = players[i];
                                        players[i] = players[j];
                                        players[j] = temp;
                                    }
                                }
                                else
                                {
                                    // Offline ties swap when p1's seat number is lower, so the
                                    // larger seat number ends up ahead; equal seat numbers keep
                                    // their order.
                                    if (p1.bean.seatnum < p2.bean.seatnum)
                                    {
                                        temp = players[i];
                                        players[i] = players[j];
                                        players[j] = temp;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            else
            {
                //按照玩家是否拥有城市卡位最高优先级，分数、牌数、座次进行排序，找出胜利的那一方,后期赋值名次
                for (int i = 0; i < players.Length - 1; i++)
                {
                    for (int j = i + 1; j < players.Length; j++)
                    {
                        GameObject go1 = players[i];
                        GameObject go2 = players[j];
                        Player p1 = go1.GetComponent<Player>();
                        Player p2 = go2.GetComponent<Player>();

                        // When both hold the city card, the same score, card-count and seat rules
                        // as above decide.
                        if (p1.bean.isGetCityCard && p2.bean.isGetCityCard)    //都拥有城市卡，则比较分数与牌数
                        {
                            if (p1.bean.score < p2.bean.score)
                            {
                                temp = players[i];
                                players[i] = players[j];
                                players[j] = temp;
                            }
                            else if (p1.bean.score == p2.bean.score)
                            {
                                //得分相等，拥有卡牌的数量少获胜
                                if (p1.bean.allCardNum() > p2.bean.allCardNum())
                                {
                                    temp = players[i];
                                    players[i] = players[j];
                                    players[j] = temp;
                                }
                                else if (p1.bean.allCardNum() == p2.bean.allCardNum())
                                {
                                    //如果卡牌数量相同 为座次靠前者
                                    if (isOnlineGame)
                                    {
                                        bool tempOnlineAssignment = false;
                                        if (p1.bean.seatnum > startSeat && p2.bean.seatnum > startSeat)
                                        {
                                            if (p1.bean.seatnum < p2.bean.seatnum)
                                            {
                                                tempOnlineAssignment = true;
                                            }
                                        }
                                        else if (p1.bean.seatnum < startSeat && p2.bean.seatnum < startSeat)
                                        {
                                            if (p1.bean.seatnum < p2.bean.seatnum)
                                            {
                                                tempOnlineAssignment = true;
                                            }
                                        }
                                        else if (p1.bean.seatnum > startSeat && p2.bean.seatnum < startSeat)
                                        {
                                            tempOnlineAssignment = true;
                                        }
                                        else if (p1.bean.seatnum == startSeat)
                                        {
                                            tempOnlineAssignment = true;
                                        }

                                        if (tempOnlineAssignment)
                                        {
                                            temp = players[i];
                                            players[i] = players[j];
                                            players[j] = temp;
                                        }
                                    }
                                    else
                                    {
                                        if (p1.bean.seatnum < p2.bean.seatnum)
                                        {
                                            temp = players[i];
                                            players[i] = players[j];
                                            players[j] = temp;
                                        }
                                    }

                                }
                            }
                        }
                        else if (!p1.bean.isGetCityCard && p2.bean.isGetCityCard)
                        {
                            // Only a later entry holding the city card displaces one without it; a
                            // pair where neither holds it is never swapped.
                            temp = players[i];
                            players[i] = players[j];
                            players[j] = temp;
                        }
                    }
                }
            }

            // isFind records whether the local user, matched by userid against NetManager, is
            // among the players; isFirst records whether that user ranked first.
            bool isFind = false;
            bool isFirst = false;

            Transform childT = null;
            for (int i = 0; i < players.Length; i++)
            {
                Player p = (Player)players[i].GetComponent<Player>();

                // Maps rank to slot: with two or three players the last rank goes to slot 3, so
                // two players fill slots 0 and 3 and three fill 0, 1 and 3. With four or more,
                // rank i uses slot i, so playerResultGroup needs a child for each.
                int realIndex = i;
                if (players.Length == 2 || players.Length == 3)
                {
                    if (i == players.Length - 1)
                    {
                        realIndex = 3;
                    }
                }

                childT = playerResultGroup.transform.GetChild(realIndex);
                childT.gameObject.SetActive(true);

                // The local user's icon is always downloaded. Other players get theirs downloaded
                // only in an online game, and the robot sprite otherwise.
                if (p.bean.userid == NetManager.Instance().userData.userid)
                {
                    isFind = true;
                    isFirst = (i == 0);

                    GameObject go = childT.GetChild(0).gameObject;
                    go.GetComponent<AsyncImageDownload>().SetAsyncImage(p.bean.iconurl, go.GetComponent<Image>());
                }
                else
                {
                    if (isOnlineGame)
                    {
                        GameObject go = childT.GetChild(0).gameObject;
                        go.GetComponent<AsyncImageDownload>().SetAsyncImage(p.bean.iconurl, go.GetComponent<Image>());
                    }
                    else
                    {
                        childT.GetChild(0).gameObject.GetComponent<Image>().sprite = robot;
                    }
                }
                Text txtName = childT.GetChild(3).GetComponent<Text>();

                childT.GetChild(2).GetChild(0).gameObject.SetActive(false);
                // Only the local user's slot ends up showing this child.
                if (p.bean.userid == NetManager.Instance().userData.userid)
                {
                    childT.GetChild(2).GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    childT.GetChild(2).GetChild(0).gameObject.SetActive(false);
                }

                txtName.text = p.bean.nickname;
                // Score text gets the 分 suffix. Children 5 to 9 each hold their count text in
                // their first child, one per card color list.
                childT.GetChild(4).GetComponent<Text>().text = p.bean.score + "分";
                (childT.GetChild(5).GetChild(0)).GetComponent<Text>().text = "" + p.bean.whiteCards.Count;
                (childT.GetChild(6).GetChild(0)).GetComponent<Text>().text = "" + p.bean.blueCards.Count;
                (childT.GetChild(7).GetChild(0)).GetComponent<Text>().text = "" + p.bean.greenCards.Count;
                (childT.GetChild(8).GetChild(0)).GetComponent<Text>().text = "" + p.bean.redCards.Count;
                (childT.GetChild(9).GetChild(0)).GetComponent<Text>().text = "" + p.bean.brownCards.Count;
            }

            // sounds[0] plays when the local user won or is not among the players at all;
            // sounds[1] plays when the user is present but not first.
            if (isFirst || !isFind)
            {
                audioPlayer.playSound(audioPlayer.sounds[0]);
            }
            else
            {
                audioPlayer.playSound(audioPlayer.sounds[1]);
            }
        }

        /// <summary>
        /// Ranking comes from the order of playerBeans, not from sorting. Each bean only selects
        /// which Player to display, and all shown values come from that Player's own bean.
        /// </summary>
        public void ShowGameOver(List<PlayerBean> playerBeans, GameObject[] players)
        {
            // Hides slots by players.Length. The loop below reactivates every slot it fills, so
            // with two players slot 3 is hidden here and shown again for the last bean.
            switch (players.Length)
            {
                case 2:
                    playerResultGroup.transform.GetChild(2).gameObject.SetActive(false);
                    playerResultGroup.transform.GetChild(3).gameObject.SetActive(false);

                    break;
                case 3:
                    playerResultGroup.transform.GetChild(3).gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            bool isFind = false;
            bool isFirst = false;

            Transform childT = null;
            PlayerBean p = null;
            for (int i = 0; i < playerBeans.Count; i++)
            {
                p = (PlayerBean)playerBeans[i];

                Player player = null;
                // Linear search by userid. If no Player matches, player stays as the last
                // element's Player; with an empty array it stays null.
                foreach (GameObject go in players)
                {
                    player = (Player)go.GetComponent<Player>();
                    if (player.bean.userid == p.userid)
                    {
                        break;
                    }
                }

                // Same rank-to-slot mapping as showGameResult, but based on playerBeans.Count, so
                // i is the bean's rank.
                int realIndex = i;
                if (playerBeans.Count == 2 || playerBeans.Count == 3)
                {
                    if (i == playerBeans.Count - 1)
                    {
                        realIndex = 3;
                    }
                }

                childT = playerResultGroup.transform.GetChild(realIndex);
                childT.gameObject.SetActive(true);

                if (player.bean.userid == NetManager.Instance().userData.userid)
                {
                    isFind = true;
                    // True only when the local user's Player was matched for the first bean.
                    isFirst = (i == 0);

                    GameObject go = childT.GetChild(0).gameObject;
                    go.GetComponent<AsyncImageDownload>().SetAsyncImage(player.bean.iconurl, go.GetComponent<Image>());
                }
                else
                {
                    if (isOnlineGame)
                    {
                        GameObject go = childT.GetChild(0).gameObject;
                        go.GetComponent<AsyncImageDownload>().SetAsyncImage(player.bean.iconurl, go.GetComponent<Image>());
                    }
                    else
                    {
                        childT.GetChild(0).gameObject.GetComponent<Image>().sprite = robot;
                    }
                }
                Text txtName = childT.GetChild(3).GetComponent<Text>();

                childT.GetChild(2).GetChild(0).gameObject.SetActive(false);
                if (player.bean.userid == NetManager.Instance().userData.userid)
                {
                    childT.GetChild(2).GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    childT.GetChild(2).GetChild(0).gameObject.SetActive(false);
                }

                txtName.text = player.bean.nickname;
                childT.GetChild(4).GetComponent<Text>().text = player.bean.score + "分";
                (childT.GetChild(5).GetChild(0)).GetComponent<Text>().text = "" + player.bean.whiteCards.Count;
                (childT.GetChild(6).GetChild(0)).GetComponent<Text>().text = "" + player.bean.blueCards.Count;
                (childT.GetChild(7).GetChild(0)).GetComponent<Text>().text = "" + player.bean.greenCards.Count;
                (childT.GetChild(8).GetChild(0)).GetComponent<Text>().text = "" + player.bean.redCards.Count;
                (childT.GetChild(9).GetChild(0)).GetComponent<Text>().text = "" + player.bean.brownCards.Count;
            }

            // Same sound rule as showGameResult.
            if (isFirst || !isFind)
            {
                audioPlayer.playSound(audioPlayer.sounds[0]);
            }
            else
            {
                audioPlayer.playSound(audioPlayer.sounds[1]);
            }
        }
    }
}
