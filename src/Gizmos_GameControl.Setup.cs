/*
 * Sets up, restores and tears down a match board, and drives the local player's ball picks, card
 * searches and card builds. RecoverGame turns a server snapshot into piles, face-up rows, balls
 * and player panels, using ShowCards, CreateACard and RefreshPlayerSkillBox. ResetTheGame destroys
 * those same objects and returns the shared lists and flags to their empty state. Each local
 * action updates that player's counters through ChangeEnableActionNum, sends a code-301 JSON
 * message through SendMsg, and plays the result locally. The skill slots under transform_skills
 * are shared by RefreshPlayerSkillBox, CleanSkillBox and Btn_SkillBox_Click, and skillBoxOpen
 * decides whether slots past the sixth are shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{

    #region 重写方法

    /// <summary>
    /// 公布对局结束结果
    /// </summary>
    private void ShowGuideGameOver()
    {
        // Builds a fixed two-player result for the guide game over screen. It does not read any
        // real score.
        List<Gizmos_PlayerBean> players = new List<Gizmos_PlayerBean>();
        // Reads only the first two panels, so playerControls must hold at least two entries when
        // this runs.
        for (int i = 0; i < 2; i++)
        {
            Gizmos_PlayerBean player = playerControls[i].playerBean;
            // A fresh bean is filled so the scores written below never touch the panel's own bean.
            // skinUrlList is assigned by reference, so both beans point to one list.
            Gizmos_PlayerBean newPlayer = new Gizmos_PlayerBean
            {
                playerId = player.playerId,
                nickname = player.nickname,
                iconUrl = player.iconUrl,
                isVip = player.isVip,
                skinUrlList = player.skinUrlList
            };
            // Seat 0 is replaced by the logged-in user with 27 points, and seat 1 keeps its panel
            // identity with 26 points. The local user is therefore always shown one point ahead.
            if (i == 0)
            {
                newPlayer.playerId = NetManager.Instance().userData.userid;
                newPlayer.score = 27;
                newPlayer.nickname = NetManager.Instance().userData.nickname;
            }
            else
            {
                newPlayer.score = 26;
            }
            players.Add(newPlayer);
        }
        // Time and step totals are zero because no real play took place.
        Gizmos_GameOverBean scoreBean = new Gizmos_GameOverBean
        {
            useTime = 0,
            useStep = 0,
            players = players
        };
        ShowGameOver(scoreBean);
    }

    /// <summary>
    /// 初始化玩家面板数量
    /// </summary>
    public override void InitPlayerControls()
    {
        // The count is taken before the loop because surplus panels are removed from the list
        // during it. Example: 4 panels and playerNum 2. Steps i=0 and i=1 activate panels 0 and 1.
        // Steps i=2 and i=3 each remove and destroy whatever panel is last at that moment, which
        // leaves exactly 2.
        int panelCount = playerControls.Count;
        for (int i = 0; i < panelCount; i++)
        {
            Gizmos_PlayerControl c = null;
            if (i < playerNum)
            {
                c = playerControls[i];
                c.gameObject.SetActive(true);
                c.callback_ShowOrderCards = ShowPlayerCardBoard;       //点击头像查看已完销卡牌
                c.callback_ShowCardBoard = ShowPlayerSkillsBox;    //长按头像查看技能卡
            }
            else
            {
                // Removal always takes the current tail, so panels at indexes below playerNum are
                // never touched.
                c = playerControls[playerControls.Count - 1];
                playerControls.Remove(c);
                Destroy(c.gameObject);
            }
        }
    }

    /// <summary>
    /// Empty override, so seat order stays exactly as the panels were laid out.
    /// </summary>
    public override void ChangePlayerControlsSeatIndex()
    {
    }

    /// <summary>
    /// 恢复游戏到服务器记录状态
    /// </summary>
    /// <param name="message"></param>
    public override void RecoverGame(string message)
    {
        // The message is JSON encoded twice. The outer AlvaraBaseMessageBean carries a body
        // string, and that string is itself the JSON of the recovery snapshot.
        Gizmos_RecoverDataBean recoverBean = JsonMapper.ToObject<Gizmos_RecoverDataBean>(JsonMapper.ToObject<AlvaraBaseMessageBean>(message).body);

        startSeat = recoverBean.startSeat;
        boxBallsData = recoverBean.boxBalls;

        // cardFrom 5, 6 and 7 are the three draw piles. Passing animated=false makes every card
        // visible at once instead of waiting for InvokeShowDeskCards.
        ShowCards(5, recoverBean.cards1, false);
        ShowCards(6, recoverBean.cards2, false);
        ShowCards(7, recoverBean.cards3, false);
        // Rows 1 to 3 are the face-up card rows that match the three piles.
        RecoverShowCards(1, recoverBean.cards1_show);
        RecoverShowCards(2, recoverBean.cards2_show);
        RecoverShowCards(3, recoverBean.cards3_show);

        boxBallsData = recoverBean.boxBalls;
        RecoverShowBalls(recoverBean.showBalls);

        // Snapshot entries are matched to panels by index, so the snapshot must not list more
        // players than there are panels.
        for (int i = 0; i < recoverBean.playersData.Count; i++)
        {
            Gizmos_PlayerBean playerBean = recoverBean.playersData[i];
            Gizmos_PlayerControl playerControl = playerControls[i];
            playerControl.playerBean = playerBean;

            // If any player has finished their last turn, the game is marked over and that
            // player's panel is covered.
            if (playerBean.hasFinishLastTurn)
            {
                hasGameOver = true;
                playerControl.flag_cover.SetActive(true);
            }

            // Only the local seat gets its full data, its skill slots and its wanted-card stack
            // rebuilt. Other seats refresh just their summary display.
            if (i == meSeat)
            {
                RefreshPlayerData(meSeat);

                RefreshPlayerSkillBox(meSeat);

                // Every wanted card is placed at the wanted-cards anchor, converted into
                // layer_activeShow local space, and shifted 20 units left for each card already
                // placed. Example: the third card lands at anchor x minus 40.
                Vector3 from = transform_wantCards.position;
                foreach (var item in playerBean.wantCards)
                {
                    Vector3 toPosition = layer_activeShow.transform.InverseTransformPoint(from);
                    GameObject moveItem = CreateACard(item);
                    // cardFrom 4 marks a card that came from the wanted stack rather than from a
                    // pile or a row.
                    moveItem.GetComponent<Gizmos_CardControl>().cardFrom = 4;
                    moveItem.transform.SetParent(layer_activeShow, false);
                    moveItem.transform.localScale = new Vector3(0.325f, 0.325f, 1);
                    toPosition.x -= wantedCards.Count * 20;
                    moveItem.transform.localPosition = toPosition;
                    wantedCards.Add(moveItem);
                    // Sibling order is refreshed after each add so the stack draws correctly as it
                    // grows.
                    RefreshSiblingIndexs(wantedCards);
                }
            }
            else
            {
                playerControl.RefreshPlayerGameShowInfo();
            }
        }

        turnSeat = recoverBean.currentSeatNum;
        timeLeft = recoverBean.leftTime;
        // An offline player whose turn it is gets a 10-second action timer. Everyone else gets the
        // normal timeout.
        timeAction = playerControls[turnSeat].playerBean.offLine ? 10 : timeout;
        HighlightTurnPlayer(true);
        isNeedPullBall = recoverBean.isNeedPullBall;
        isFirstAct = recoverBean.isFirstAct;
        nowSearchCardFrom = recoverBean.nowSearchCardFrom;
        // Only the local player's own turn restores the action state, shows the finish button,
        // reopens an unfinished search when nowSearchCardFrom is nonzero, and shows the pull-ball
        // markers.
        if (turnSeat == meSeat)
        {
            HighlightFlag(true);
            playerActionState = recoverBean.currentActionState;
            Btn_FinishAction.SetActive(true);
            if (nowSearchCardFrom != 0)
            {
                ShowSearchCards(nowSearchCardFrom);
            }
            if (isNeedPullBall)
            {
                ShowToast("请退球");
                RefreshPullBallFlags();
            }
        }
        else
        {
            HighlightFlag(false);
            if (isNeedPullBall)
            {
                // Seat numbers are shown 1-based, so turnSeat 2 appears as player 3.
                ShowToast("等待" + (turnSeat + 1).ToString() + "号玩家退球");
            }
        }
        RefreshPlayerActionNum(false);
    }

    #endregion

    /// <summary>
    /// 打开查看玩家技能卡界面
    /// </summary>
    /// <param name="seatNum"></param>
    private void ShowPlayerSkillsBox(int seatNum)
    {
        // The view is activated first and then filled for the requested seat.
        // RefreshPlayerSkillBox later uses the view's theSeatNum to keep it current.
        showPlayerSillControl.gameObject.SetActive(true);
        showPlayerSillControl.ShowPlayerSkills(this, seatNum);
    }

    /// <summary>
    /// 查看自己的技能卡
    /// </summary>
    public void Btn_ShowSelfSkillsBox()
    {
        // Redraws the local player's slots without changing skillBoxOpen.
        RefreshPlayerSkillBox(meSeat);
    }
    #region 技能卡相关

    /// <summary>
    /// 刷新技能列表
    /// </summary>
    /// <param name="seatNum"></param>
    private void RefreshPlayerSkillBox(int seatNum)
    {
        // The seat's bean is read even when only the open skill viewer is refreshed below.
        Gizmos_PlayerBean playerData = playerControls[seatNum].playerBean;

        // The slot grid is rebuilt only for the local seat. For any other seat, only the skill
        // viewer is redrawn, and only if it is open for that seat.
        if (seatNum == meSeat)
        {
            // There are five groups, and each group is one row of slots. The first six slots in a
            // row are always active, while slot 7 onward is active only while the box is open.
            for (int t = 0; t < 5; t++)
            {
                for (int i = transform_skills[t].childCount, j = 0; j < i; j++)
                {
                    if (j < 6)
                    {
                        transform_skills[t].GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        transform_skills[t].GetChild(j).gameObject.SetActive(skillBoxOpen);
                    }
                }
            }

            // Group t reads one card list of the player's bean: 0 is build, 1 is exchange, 2 is
            // append, 3 is choose and 4 is order.
            for (int t = 0; t < 5; t++)
            {
                // existsType records each skill type in the order its slot was handed out, so a
                // type's slot index equals its position in this list.
                List<int> existsType = new List<int>();
                List<Gizmos_CardBean> sameCards = null;
                switch (t)
                {
                    case 0:
                        sameCards = playerData.buildCards;
                        break;
                    case 1:
                        sameCards = playerData.exchangeCards;
                        break;
                    case 2:
                        sameCards = playerData.appendCards;
                        break;
                    case 3:
                        sameCards = playerData.chooseCards;
                        break;
                    case 4:
                        sameCards = playerData.orderCards;
                        break;
                }
                foreach (var item in sameCards)
                {
                    // A repeated skill type adds to its existing slot's count only when the card
                    // is still unused. Example: unused, then used, then unused cards of one type
                    // give a single slot that first reads 1, stays at 1, then reads 2.
                    if (existsType.Contains(item.skillType))
                    {
                        if (!item.hasUse)
                        {
                            Gizmos_SkillControl mySkill = transform_skills[t].GetChild(existsType.IndexOf(item.skillType)).GetComponent<Gizmos_SkillControl>();
                            mySkill.num += 1;
                            // The count indexes numSprites directly, so the count sprites must
                            // cover the largest possible stack.
                            mySkill.numImage.sprite = numSprites[mySkill.num];
                        }
                    }
                    else//大组件显示不出，申请小件
                    {
                        // A seventh distinct type does not fit in the six fixed slots. The expand
                        // button is shown, and while the box is closed the arrow points left and
                        // the break stops this group, so its remaining cards are not drawn.
                        if (existsType.Count == 6)
                        {
                            btn_skillBox.gameObject.SetActive(true);
                            if (skillBoxOpen)
                            {
                                btn_skillBox.transform.GetChild(0).GetComponent<Image>().sprite = btn_rightArrow;
                            }
                            else
                            {
                                btn_skillBox.transform.GetChild(0).GetComponent<Image>().sprite = btn_leftArrow;
                                break;
                            }
                        }
                        // A new type takes the next free slot. Child 1 of the slot is its skill
                        // icon.
                        Transform skillTransform = transform_skills[t].GetChild(existsType.Count);
                        skillTransform.GetChild(1).gameObject.SetActive(true);
                        skillTransform.GetChild(1).GetComponent<Image>().sprite = cardSkillSprites[item.skillType];
                        Gizmos_SkillControl mySkill = skillTransform.GetComponent<Gizmos_SkillControl>();
                        mySkill.gameObject_num.SetActive(true);
                        // When the first card of a type is already used, the slot still appears
                        // but shows a count of 0.
                        if (item.hasUse)
                        {
                            mySkill.num = 0;
                            mySkill.numImage.sprite = numSprites[0];
                        }
                        else
                        {
                            mySkill.num = 1;
                            mySkill.numImage.sprite = numSprites[1];
                        }
                        existsType.Add(item.skillType);
                    }
                }
            }
        }
        // Keeps the skill viewer in step when it is open for the seat that just changed.
        if (showPlayerSillControl.gameObject.activeInHierarchy && seatNum == showPlayerSillControl.theSeatNum)
        {
            showPlayerSillControl.ShowPlayerSkills(this, seatNum);
        }
    }

    /// <summary>
    /// 打开或者关闭技能卡列表
    /// </summary>
    public void Btn_SkillBox_Click()
    {
        audioPlayer.playSound(sound_openView);
        // Toggling happens before the resize and redraw, so both of them see the new state.
        skillBoxOpen = !skillBoxOpen;
        if (skillBoxOpen)
        {
            // Opening widens the box by 460 to the left and closing undoes it. ResetTheGame must
            // add the same 460 back when it forces the box shut.
            transform_skillBox.GetComponent<RectTransform>().offsetMin -= new Vector2(460, 0);
        }
        else
        {
            transform_skillBox.GetComponent<RectTransform>().offsetMin += new Vector2(460, 0);
        }
        // Slots are cleared first so that icons and extra slots from the previous layout do not
        // stay visible after the redraw.
        CleanSkillBox();
        RefreshPlayerSkillBox(meSeat);
    }

    /// <summary>
    /// 重置所有技能卡小图
    /// </summary>
    private void CleanSkillBox()
    {
        // Slots at index 6 and above are hidden. Every slot has its icon and count badge hidden.
        for (int t = 0; t < 5; t++)
        {
            for (int i = transform_skills[t].childCount, j = 0; j < i; j++)
            {
                Transform skill = transform_skills[t].GetChild(j);
                if (j > 5)
                {
                    skill.gameObject.SetActive(false);
                }
                skill.GetChild(1).gameObject.SetActive(false);
                skill.GetComponent<Gizmos_SkillControl>().gameObject_num.SetActive(false);
            }
        }
        // The expand button is hidden here, and RefreshPlayerSkillBox shows it again only if a
        // group reaches a seventh distinct type.
        btn_skillBox.gameObject.SetActive(false);
    }
    #endregion
    /// <summary>
    /// Tries to settle a build automatically. If the player's exchange cards give no way to pay in
    /// another colour, it computes the discounted ball cost in a single colour, sends the build,
    /// updates the counters and shows it, then returns true. Otherwise it returns false and sends
    /// nothing, and ShowSearchCards opens the pay view instead. Colours 1 to 4 are black, blue,
    /// yellow and red, matching the player fields used below. Colour 5 means any colour.
    /// </summary>
    private bool JudgePlayerDerectBuildCard(Gizmos_CardBean theCard, Gizmos_PlayerBean thePlayer, int cardFrom, int chooseIndex, bool isSearch = false)
    {
        int targetColor = theCard.payColor;
        // Each of these four lists belongs to one source colour, at index colour minus 1. start1
        // holds exchange cards that turn that colour into any colour, plus cards whose rule starts
        // from any colour. start2 holds cards that turn that colour into one specific colour.
        List<List<Gizmos_CardBean>> start1 = new List<List<Gizmos_CardBean>>()//必须
        {
                new List<Gizmos_CardBean>(),
                new List<Gizmos_CardBean>(),
                new List<Gizmos_CardBean>(),
                new List<Gizmos_CardBean>()
        };
        List<List<Gizmos_CardBean>> start2 = new List<List<Gizmos_CardBean>>()//不必须
        {
                new List<Gizmos_CardBean>(),
                new List<Gizmos_CardBean>(),
                new List<Gizmos_CardBean>(),
                new List<Gizmos_CardBean>()
        };
        foreach (var item in thePlayer.exchangeCards)
        {
            foreach (var exchangeRule in item.exchangeCardSkillBean.exchangeList)
            {
                // A rule that starts from any colour puts its card into all four start1 lists,
                // once for each such rule.
                if (exchangeRule.fromColor == 5)
                {
                    start1[0].Add(item);
                    start1[1].Add(item);
                    start1[2].Add(item);
                    start1[3].Add(item);
                }
                else
                {
                    int fromIndex = exchangeRule.fromColor - 1;
                    if (exchangeRule.toColor == 5)
                    {
                        if (start1[fromIndex].Count == 0)
                        {
                            start1[fromIndex].Add(item);
                        }
                        else
                        {
                            if (exchangeRule.toNum == 2)
                            {
                                // The scan runs from the end of the list. The card is inserted
                                // just before the last entry whose first rule does not start from
                                // colour 5, or at the front if the scan reaches index 0.
                                for (int i = start1[fromIndex].Count - 1; i > -1; i--)
                                {
                                    if (start1[fromIndex][i].exchangeCardSkillBean.exchangeList[0].fromColor != 5 || i == 0)
                                    {
                                        start1[fromIndex].Insert(i, item);
                                        break;
                                    }
                                }
                            }
                            else if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                // Two-rule cards are inserted, scanning from the end, before the
                                // last entry whose first rule neither yields 2 nor starts from
                                // colour 5. If no such entry is found, the card goes to the front.
                                for (int i = start1[fromIndex].Count - 1; i > -1; i--)
                                {
                                    var compareCard = start1[fromIndex][i];
                                    if (compareCard.exchangeCardSkillBean.exchangeList[0].toNum != 2 && compareCard.exchangeCardSkillBean.exchangeList[0].fromColor != 5 || i == 0)
                                    {
                                        start1[fromIndex].Insert(i, item);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                start1[fromIndex].Insert(0, item);
                            }
                        }
                    }
                    else
                    {
                        // In start2, two-rule cards are appended and single-rule cards are put at
                        // the front.
                        if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                        {
                            start2[fromIndex].Add(item);
                        }
                        else
                        {
                            start2[fromIndex].Insert(0, item);
                        }
                    }
                }
            }
        }
        // A price in any colour is settled in the colour the player can reach most: own balls of
        // that colour, plus specific converters from it, plus any-colour converters from the other
        // three colours. Ties go to the lower colour. Example: reaches of 3, 3, 2, 1 give black.
        // Reaches of 1, 3, 3, 2 give blue.
        if (targetColor == 5)//设置全通
        {
            int maxNum1 = thePlayer.black + start2[0].Count + start1[1].Count + start1[2].Count + start1[3].Count;
            int maxNum2 = thePlayer.blue + start2[1].Count + start1[0].Count + start1[2].Count + start1[3].Count;
            int maxNum3 = thePlayer.yellow + start2[2].Count + start1[0].Count + start1[1].Count + start1[3].Count;
            int maxNum4 = thePlayer.red + start2[3].Count + start1[0].Count + start1[1].Count + start1[2].Count;
            targetColor = 1;
            if (maxNum2 > maxNum1 && maxNum2 >= maxNum3 && maxNum2 >= maxNum4)
            {
                targetColor = 2;
            }
            else if (maxNum3 > maxNum1 && maxNum3 > maxNum2 && maxNum3 >= maxNum4)
            {
                targetColor = 3;
            }
            else if (maxNum4 > maxNum1 && maxNum4 > maxNum2 && maxNum4 > maxNum3)
            {
                targetColor = 4;
            }
        }
        bool needPay = true;
        // A specific-colour converter that starts from the target colour is enough to hand the
        // payment over to the pay view.
        if (start2[targetColor - 1].Count > 0)
        {
            needPay = !needPay;
        }
        else
        {
            List<int> otherColor = new List<int>();
            otherColor.Add(1);
            otherColor.Add(2);
            otherColor.Add(3);
            otherColor.Add(4);
            otherColor.Remove(targetColor);
            // For every other colour, payment is left to the pay view if the player either holds
            // balls of that colour together with an any-colour converter from it, or holds a
            // specific converter from it together with more than two any-colour converters. The
            // check stops at the first colour that matches.
            foreach (var item in otherColor)
            {
                switch (item)
                {
                    case 1:
                        if ((thePlayer.black > 0 && start1[0].Count > 0) || (start2[0].Count > 0 && start1[0].Count > 2))
                        {
                            needPay = !needPay;
                        }
                        break;
                    case 2:
                        if ((thePlayer.blue > 0 && start1[1].Count > 0) || (start2[1].Count > 0 && start1[1].Count > 2))
                        {
                            needPay = !needPay;
                        }
                        break;
                    case 3:
                        if ((thePlayer.yellow > 0 && start1[2].Count > 0) || (start2[2].Count > 0 && start1[2].Count > 2))
                        {
                            needPay = !needPay;
                        }
                        break;
                    case 4:
                        if ((thePlayer.red > 0 && start1[3].Count > 0) || (start2[3].Count > 0 && start1[3].Count > 2))
                        {
                            needPay = !needPay;
                        }
                        break;
                    default:
                        break;
                }
                if (!needPay)
                {
                    break;
                }
            }
        }
        if (needPay)
        {
            // Discounts are applied in a fixed order: free level-1 build, then search discount,
            // then wanted-card discount, then level-2 discount. Each discount either clears the
            // remaining cost when it is larger, or subtracts from it, so the cost never goes below
            // 0. Example: payNum 4, search discount 1, wanted discount 2, level-2 discount 1 gives
            // 3, then 1, then 0.
            int needCount = theCard.payNum;
            if (theCard.level == 1 && thePlayer.enableFreeBuildCard1Num > 0)
            {
                needCount = 0;
            }
            if (needCount > 0)
            {
                if (isSearch)
                {
                    if (thePlayer.enableBuildSearchCardMinus1BallNum > needCount)
                    {
                        needCount = 0;
                    }
                    else
                    {
                        needCount -= thePlayer.enableBuildSearchCardMinus1BallNum;
                    }
                }
            }
            if (needCount > 0)
            {
                if (thePlayer.wantCards.Contains(theCard))
                {
                    if (thePlayer.enableBuildOrderCardMinus1BallNum > needCount)
                    {
                        needCount = 0;
                    }
                    else
                    {
                        needCount -= thePlayer.enableBuildOrderCardMinus1BallNum;
                    }
                }
            }
            if (needCount > 0)
            {
                if (theCard.level == 2)
                {
                    if (thePlayer.enableBuildCard2Minus1BallNum > needCount)
                    {
                        needCount = 0;
                    }
                    else
                    {
                        needCount -= thePlayer.enableBuildCard2Minus1BallNum;
                    }
                }
            }
            // The payment repeats the chosen colour once for each ball owed. A cost of 3 in colour
            // 2 becomes [2, 2, 2], with no exchange-card actions attached.
            List<int> needBalls = new List<int>();
            for (int i = 0; i < needCount; i++)
            {
                needBalls.Add(targetColor);
            }
            Gizmos_PayBallActionBean buildPayActionBean = new Gizmos_PayBallActionBean
            {
                payBalls = needBalls,
                useCardActions = new List<Gizmos_PayBallCardActionBean>()
            };
            // actionType 2 is a build. The message is sent to the server first and then played
            // locally through ShowPlayerBuidACard.
            Gizmos_PlayerActionBean buildActionBean = new Gizmos_PlayerActionBean
            {
                playerId = NetManager.Instance().userData.userid,
                playerSeat = meSeat,
                actionType = 2,
                cardFrom = cardFrom,
                cardIndex = chooseIndex,
                payBalls = buildPayActionBean
            };
            string backMsg = JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(buildActionBean) });
            SendMsg(backMsg);
            // A build from a search counts as counter action 7. Any other build counts as 2.
            ChangeEnableActionNum(thePlayer, isSearch ? 7 : 2, theCard);
            ShowPlayerBuidACard(buildActionBean, thePlayer);
        }

        // A return of true means the build has already been sent. Callers must not open the pay
        // view in that case.
        return needPay;
    }

    #region 卡牌相关

    /// <summary>
    /// 按cardFrom显示查看卡牌界面
    /// </summary>
    /// <param name="cardFrom">卡牌来源</param>
    private void ShowSearchCards(int cardFrom)
    {
        // The view is activated before it is filled. Only the local player's bean and searchMaxNum
        // limit are used.
        searchCardsControl.gameObject.SetActive(true);
        Gizmos_PlayerBean playerBean = playerControls[meSeat].playerBean;

        List<GameObject> cardsList = new List<GameObject>();
        List<GameObject> cards = null;
        // cardFrom 5, 6 and 7 select the first, second and third draw pile.
        switch (cardFrom)
        {
            case 5:
                cards = cards1;
                break;
            case 6:
                cards = cards2;
                break;
            case 7:
                cards = cards3;
                break;
        }
        // Takes up to searchMaxNum cards from the end of the pile, with the top card first.
        // Example: with 5 cards and a limit of 3, indexes 4, 3 and 2 are shown. With 2 cards, only
        // indexes 1 and 0 are shown.
        for (int i = 0; i < playerControls[meSeat].playerBean.searchMaxNum; i++)
        {
            if (cards.Count - 1 - i >= 0)
                cardsList.Add(cards[cards.Count - 1 - i]);
        }
        searchCardsControl.ShowCard(this, cardsList, (chooseIndex) =>         //拿卡牌回调方法   ---   11<-
        {
            // Taking a searched card uses counter action 6 and sends actionType 3. It is then
            // applied locally through PlayerOrderCard.
            ChangeEnableActionNum(playerBean, 6, null);
            string heroOrderMsg = JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 3, cardFrom = cardFrom, cardIndex = chooseIndex }) });
            SendMsg(heroOrderMsg);
            PlayerOrderCard(meSeat, cardFrom, chooseIndex);
        }, (chooseIndex) =>                                                  //免费建卡牌回调方法（余额判断在显示界面做了） ---   10<-
        {
            // A direct build is tried first. Only when that returns false does the pay view open
            // so the player can choose which balls to pay.
            Gizmos_CardBean theCard = GetTheCardBean(playerBean, cardFrom, chooseIndex);
            if (JudgePlayerDerectBuildCard(theCard, playerBean, cardFrom, chooseIndex, true))
            {
                return;
            }
            // If the payment is confirmed, the build uses counter action 7 and sends actionType 2
            // with the balls the player picked. Cancelling instead sends actionType 8 and uses
            // counter action 8.
            payBallsControl.gameObject.SetActive(true);
            //付球界面的确认按钮   --- 9<-
            payBallsControl.ShowPayView(this, GetTheCardBean(playerBean, cardFrom, chooseIndex), true, (obj) =>
            {
                //技能卡计数减
                ChangeEnableActionNum(playerBean, 7, GetTheCardBean(playerBean, cardFrom, chooseIndex));
                //发通知
                Gizmos_PlayerActionBean buildActionBean = new Gizmos_PlayerActionBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    playerSeat = meSeat,
                    actionType = 2,
                    cardFrom = cardFrom,
                    cardIndex = chooseIndex,
                    payBalls = obj
                };
                string backMsg = JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(buildActionBean) });
                SendMsg(backMsg);
                ShowPlayerBuidACard(buildActionBean, playerBean);
            }, () =>       //付球界面的取消按钮 --- 8<-
              {
                  //发通知
                  string backMsg = JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 8 }) });
                  SendMsg(backMsg);
                  ChangeEnableActionNum(playerBean, 8, null);
              });
        }, () =>      //查看卡牌界面的"取消"回调方法   ---   0<-
        {
            // Cancelling the search view ends the search in the same way as cancelling the pay
            // view, with actionType 8 and counter action 8.
            string backMsg = JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 8 }) });
            SendMsg(backMsg);
            ChangeEnableActionNum(playerBean, 8, null);
        });
    }
    #endregion

    /// <summary>
    /// 重置该游戏
    /// </summary>
    public override void ResetTheGame()
    {
        // Both viewers are closed before the objects they might show are destroyed.
        showPlayerSillControl.CloseView();
        showCardsBoardControl.CloseView();

        foreach (var item in cards1)
        {
            Destroy(item);
        }
        foreach (var item in cards2)
        {
            Destroy(item);
        }
        foreach (var item in cards3)
        {
            Destroy(item);
        }
        // Face-up rows keep fixed positions and may hold null for an empty position, so each entry
        // is checked before it is destroyed.
        foreach (var item in cards1_show)
        {
            if (item != null)
                Destroy(item);
        }
        foreach (var item in cards2_show)
        {
            if (item != null)
                Destroy(item);
        }
        foreach (var item in cards3_show)
        {
            if (item != null)
                Destroy(item);
        }
        foreach (var item in showBalls)
        {
            Destroy(item);
        }
        foreach (var item in wantedCards)
        {
            Destroy(item);
        }

        cards1.Clear();
        cards2.Clear();
        cards3.Clear();
        // The rows are rebuilt as fixed-size null slots with lengths 4, 3 and 2, so that row
        // positions stay addressable by index.
        cards1_show = new List<GameObject>() { null, null, null, null };
        cards2_show = new List<GameObject>() { null, null, null };
        cards3_show = new List<GameObject>() { null, null };
        showBalls.Clear();
        boxBallsData = null;
        wantedCards.Clear();

        foreach (var item in playerControls)
        {
            item.ResetPlayerControl();
        }
        // A meSeat of -1 means the local user has no seat, so there is no own panel to refresh.
        if (meSeat != -1)
            RefreshPlayerData(meSeat);

        isNeedPullBall = false;
        hasGameOver = false;

        // All buff and counter markers for the local player are hidden, since the new game starts
        // without any active effects.
        buff_forbidOrder.SetActive(false);
        buff_forbidSearch.SetActive(false);
        buff_freeBuildCard1Num.SetActive(false);
        buff_buildCard2Minus1Ball.SetActive(false);
        buff_buildOrderCardMinus1Ball.SetActive(false);
        buff_buildSearchCardMinus1Ball.SetActive(false);
        flag_orderNum.SetActive(false);
        flag_chooseNum.SetActive(false);
        flag_searchNum.SetActive(false);

        // A box left open is shut by reversing the 460 shift used when it was opened, before the
        // slots are cleared.
        if (skillBoxOpen)
        {
            skillBoxOpen = false;
            transform_skillBox.GetComponent<RectTransform>().offsetMin += new Vector2(460, 0);
        }
        // Cleaning runs after the box is forced shut, so slot 7 onward and the expand button are
        // hidden as well.
        CleanSkillBox();

        ResetMessagesHolder();
    }

    #region 卡牌和销售卡牌初始化和交互

    /// <summary>
    /// 重置一个玩家数据的方法，不包括技能卡（行动结束时调用）
    /// </summary>
    private void ResetNowPlayerAction()
    {
        // A turnSeat of -1 means nobody is acting, so there is nothing to reset. Otherwise
        // pull-ball state and the acting player's per-turn cards and counts are cleared, but their
        // skill cards are kept.
        if (turnSeat != -1)
        {
            isNeedPullBall = false;
            pullBalls.Clear();
            playerControls[turnSeat].playerBean.ResetCards();
            playerControls[turnSeat].playerBean.ResetActionNum();
            // The slot grid is redrawn only when the acting seat is the local one.
            // RefreshPlayerSkillBox skips other seats.
            RefreshPlayerSkillBox(turnSeat);
        }
    }

    /// <summary>
    /// 显示牌组的方法
    /// </summary>
    /// <param name="cardFrom">卡牌类型</param>
    /// <param name="cardBeans">卡牌数据</param>
    /// <param name="animated">初始化出场还是拿卡出场（是否动画）</param>
    private void ShowCards(int cardFrom, List<Gizmos_CardBean> cardBeans, bool animated)
    {
        Sequence sequence = DOTween.Sequence();
        for (int i = 0; i < cardBeans.Count; i++)
        {
            // Pile cards use the desk prefab and show only the pile's card back. cardFrom 5, 6 and
            // 7 map to back sprites 0, 1 and 2.
            GameObject cardPrefab = Instantiate(Prefab_DeskCard);
            var cardScript = cardPrefab.GetComponent<Gizmos_CardControl>();
            cardScript.callback_click = ClickTheCard;
            cardScript.cardImage.sprite = cardBackSprites[cardFrom - 4 - 1];
            cardScript.cardFrom = cardFrom;
            cardScript.cardBean = cardBeans[i];
            Vector3 setPosition = Vector3.zero;
            switch (cardFrom)
            {
                case 5:
                    setPosition = transform_deskCard1.position;
                    cards1.Add(cardPrefab);
                    break;
                case 6:
                    setPosition = transform_deskCard2.position;
                    cards2.Add(cardPrefab);
                    break;
                case 7:
                    setPosition = transform_deskCard3.position;
                    cards3.Add(cardPrefab);
                    break;
            }
            // The card is parented without keeping its world position, placed at the pile anchor
            // in world space, and then its local position is read back so the stack offset can be
            // added in layer space.
            cardPrefab.transform.SetParent(layer_activeShow, false);
            cardPrefab.transform.position = setPosition;
            setPosition = cardPrefab.transform.localPosition;
            // Cards fan out 3 units apart for the first five, and every later card sits at 12. The
            // last card is raised 6. Example: 8 cards get x offsets 0, 3, 6, 9, 12, 12, 12, 12,
            // and card 8 also gets y plus 6.
            if (i < 5)
                setPosition.x += i * 3;
            else
                setPosition.x += 3 * 4;
            if (i == cardBeans.Count - 1)
                setPosition.y += 2 * 3;
            cardPrefab.transform.localPosition = setPosition;
            // Animated cards start hidden so that InvokeShowDeskCards can reveal them one at a
            // time.
            if (animated)
                cardPrefab.SetActive(false);
            else
                cardPrefab.SetActive(true);
        }
    }

    /// <summary>
    /// Reveals card invokeShowNum in all three piles and schedules itself again after 0.01 seconds
    /// until it reaches the length of cards1, then resets the counter to 0. cards2 and cards3 must
    /// be at least as long as cards1.
    /// </summary>
    private void InvokeShowDeskCards()
    {
        //显示的延迟方法，默认调用
        audioPlayer.playSound(sound_initCards);
        cards1[invokeShowNum].SetActive(true);
        cards2[invokeShowNum].SetActive(true);
        cards3[invokeShowNum].SetActive(true);
        invokeShowNum += 1;
        if (invokeShowNum < cards1.Count)
        {
            // Invoke resolves the method by its name string, so renaming this method breaks the
            // chain.
            Invoke("InvokeShowDeskCards", 0.01f);
        }
        else
        {
            invokeShowNum = 0;
        }
    }

    /// <summary>
    /// 给一个CardBean数据，创建一个Card实例
    /// </summary>
    /// <param name="cardBean"></param>
    /// <returns></returns>
    public GameObject CreateACard(Gizmos_CardBean cardBean)
    {
        // Face cards use a separate prefab from pile cards. Every card gets the same click
        // callback as pile cards.
        GameObject cardPrefab = Instantiate(Prefab_Card);
        var cardScript = cardPrefab.GetComponent<Gizmos_CardControl>();
        cardScript.callback_click = ClickTheCard;
        cardScript.cardBean = cardBean;
        // A color of 0 or less marks a starting card. It gets only the start sprite, with no
        // colour or type art.
        if (cardBean.color > 0)
        {
            switch (cardBean.color)
            {
                case 1:
                    // Card sprites for colours 1 to 4 are indexed by level minus 1, so level 1
                    // uses index 0.
                    cardScript.cardImage.sprite = blackCardSprites[cardBean.level - 1];
                    break;
                case 2:
                    cardScript.cardImage.sprite = blueCardSprites[cardBean.level - 1];
                    break;
                case 3:
                    cardScript.cardImage.sprite = yellowCardSprites[cardBean.level - 1];
                    break;
                case 4:
                    cardScript.cardImage.sprite = redCardSprites[cardBean.level - 1];
                    break;
                case 5:
                    // A full-colour card has a single sprite for every level, and it also turns on
                    // star 8.
                    cardScript.cardImage.sprite = fullColorCardSprite;
                    cardScript.stars[8].SetActive(true);
                    break;
                default:
                    break;
            }
            // Type 1 is append, 2 exchange, 3 order, 4 choose and 5 build. Each type sprite is
            // picked by colour minus 1.
            switch (cardBean.type)
            {
                case 1:
                    cardScript.typeImage.sprite = cardTypeSprites_append[cardBean.color - 1];
                    break;
                case 2:
                    cardScript.typeImage.sprite = cardTypeSprites_exchange[cardBean.color - 1];
                    break;
                case 3:
                    cardScript.typeImage.sprite = cardTypeSprites_order[cardBean.color - 1];
                    break;
                case 4:
                    cardScript.typeImage.sprite = cardTypeSprites_choose[cardBean.color - 1];
                    break;
                case 5:
                    cardScript.typeImage.sprite = cardTypeSprites_build[cardBean.color - 1];
                    break;
                default:
                    break;
            }
        }
        else
        {
            cardScript.cardImage.sprite = startCardSprite;
        }
        cardScript.skillImage.sprite = cardSkillSprites[cardBean.skillType];
        // One star is shown for each point of score, starting from star 0.
        for (int i = 0; i < cardBean.score; i++)
        {
            cardScript.stars[i].SetActive(true);
        }
        // The price badge appears only for a positive cost. The cost indexes numSprites directly.
        if (cardBean.payNum > 0)
        {
            cardScript.numImage.gameObject.SetActive(true);
            cardScript.numImage.sprite = numSprites[cardBean.payNum];
        }
        return cardPrefab;
    }
    #endregion
    #region 显卡和钱球初始化及交互

    /// <summary>
    /// 给一个球类型，创建一个球
    /// </summary>
    /// <param name="ball"></param>
    /// <param name="clickAble"></param>
    /// <returns></returns>
    private GameObject CreateABall(int ball, bool clickAble)
    {
        GameObject ballPrefab = Instantiate(Prefab_Ball);
        var ballScript = ballPrefab.GetComponent<Gizmos_BallControl>();
        ballScript.ball = ball;
        // Only clickable balls get a click handler, so display-only balls ignore taps.
        if (clickAble)
        {
            ballScript.callback_click = ClickTheBall;
        }
        // Ball values 1 to 4 map to sprite indexes 0 to 3.
        ballScript.ballImage.sprite = ballSprites[ball - 1];
        return ballPrefab;
    }

    /// <summary>
    /// 触发球点击时的方法，判断行动是否允许，在允许点击数量内则可以生成一个申请协议，协议内容为点击Id，通知服务器
    /// </summary>
    /// <param name="ball"></param>
    private void ClickTheBall(Gizmos_BallControl ball)
    {
        // Clicks are ignored while isBooming is set or while the player is not in action state 1.
        if(isBooming || playerActionState != 1)
        {
            return;
        }
        bool allowed = true;

        // In the tutorial, a ball click counts only at step 3 of the first guide, and that click
        // hides the guide step. Every other tutorial click is blocked.
        if(AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if(guideIndex == 0 && guideStep == 3)
            {
                HideGuideStep();
            }
            else
            {
                allowed = false;
            }
        }

        Gizmos_PlayerBean playerBean = playerControls[meSeat].playerBean;

        // A pick also needs at least one remaining ball choice on the local player's bean.
        if (allowed && playerActionState == 1 && playerBean.enableChooseBallNum > 0)//行动允许次数大于0则
        {
            switch (ball.ball)
            {
                case 1:
                    audioPlayer.playSound(sound_blackBall);
                    break;
                case 2:
                    audioPlayer.playSound(sound_blueBall);
                    break;
                case 3:
                    audioPlayer.playSound(sound_yellowBall);
                    break;
                case 4:
                    audioPlayer.playSound(sound_redBall);
                    break;
            }
            // The choice counter is reduced before the message is built, so a quick second click
            // sees the reduced count.
            ChangeEnableActionNum(playerBean, 1);
            // The chosen ball is identified by its index in showBalls. That index is read before
            // PlayerChooseBall runs, so it still refers to the clicked ball.
            string message = JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 1, chooseBallIndex = showBalls.IndexOf(ball.gameObject) }) });
            // The pick is applied locally before the message is sent to the server.
            PlayerChooseBall(meSeat, showBalls.IndexOf(ball.gameObject));
            SendMsg(message);
        }
    }

    #endregion
}
