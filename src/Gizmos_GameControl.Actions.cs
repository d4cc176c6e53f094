using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The table's own start (its lists), the action counters, the trigger state, the highlights and
/// the moves of the other seats as the server reports them.
/// </summary>
public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    public override void Start()
    {
        cards1 = new List<GameObject>();
        cards2 = new List<GameObject>();
        cards3 = new List<GameObject>();
        cards1_show = new List<GameObject>() { null, null, null, null };
        cards2_show = new List<GameObject>() { null, null, null };
        cards3_show = new List<GameObject>() { null, null };
        showBalls = new List<GameObject>();
        wantedCards = new List<GameObject>();
        exchangeBalls = new List<GameObject>();
        boxBallsData = new List<int>();
        flag1_hold = new List<GameObject>();
        flag2_hold = new List<GameObject>();
        if (pullBalls == null)
            pullBalls = new List<int>();
        base.Start();
    }

    /// <summary>
    /// The tutorial's two pages (Gizmos_GameGuide), each a table in the form RecoverGame reads.
    /// </summary>
    public override void InitGuideData()
    {
        guideDatas = Gizmos_GameGuide.Pages(playerNum);
    }

    /// <summary>
    /// Counts one use of an action (kinds as the callers use them: 1 take a ball, 2 build,
    /// 3 order, 5 search, 6 order from the search, 7 build from the search, 8 close the search)
    /// with the same rule the computer side uses, then refreshes the flags.
    /// </summary>
    private void ChangeEnableActionNum(Gizmos_PlayerBean playerBean, int kind, Gizmos_CardBean cardBean = null)
    {
        Gizmos_Master.UseAction(playerBean, kind, cardBean, ref isFirstAct);
        if (kind == 8)
        {
            if (nowSearchCardFrom != 0)
                PutBackSearchingCards(playerBean, true);
            RefreshPlayerActionNum(false);
            JudgeAfterBoom(playerBean);
            return;
        }
        RefreshPlayerActionNum(false);
    }

    private void ChangeBoomStatus(bool booming)
    {
        isBooming = booming;
    }

    /// <summary>
    /// Runs when a move and its triggers are over. Only the local player on their own turn acts:
    /// random balls still owed are drawn one by one (each sent as action 4), then balls over the
    /// limit must be handed back, and a turn with nothing left to do ends here, as the server ends
    /// it by the same rule.
    /// </summary>
    private void JudgeAfterBoom(Gizmos_PlayerBean playerBean)
    {
        int seat = playerControls.FindIndex(c => c.playerBean == playerBean);
        RefreshPlayerActionNum(false);
        if (seat < 0 || seat != meSeat || seat != turnSeat || playerActionState != 1 || isBooming || mode == RunMode.Replay)
            return;
        if (playerBean.randomBallNum > 0 && boxBallsData.Count == 0)
            playerBean.randomBallNum = 0;
        if (playerBean.randomBallNum > 0)
        {
            int index = Random.Range(0, boxBallsData.Count);
            SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 4, randomBallIndex = index }) }));
            PlayerRechARandomBall(meSeat, index);
            return;
        }
        RefreshPlayerData(meSeat);
        if (isNeedPullBall)
        {
            ShowToast("请退球");
            RefreshPullBallFlags();
            Btn_FinishAction.SetActive(false);
            return;
        }
        if (nowSearchCardFrom == 0 && Gizmos_Master.TurnDone(playerBean))
        {
            // In the tutorial a page's turn done opens the next page; the last page ends with its result.
            if (mode == RunMode.Tutorial)
            {
                if (guideIndex == guideDatas.Length - 1)
                    ShowGuideGameOver();
                else
                    Invoke("ShowGuidePage", 1);
                return;
            }
            ShowTurnFinished(meSeat);
        }
        else
        {
            Btn_FinishAction.SetActive(true);
        }
    }

    /// <summary>
    /// A seat's turn is over: the flags go blank and the end of the game is checked as on the
    /// finish button.
    /// </summary>
    private void ShowTurnFinished(int seat)
    {
        RefreshPlayerActionNum(true);
        if (seat == meSeat)
        {
            Btn_FinishAction.SetActive(false);
            playerActionState = 0;
        }
        if (!hasGameOver)
        {
            JudgeGameOver(playerControls[seat].playerBean);
            if (hasGameOver)
            {
                CoverForPlayerFinished(seat);
            }
        }
        else
        {
            playerControls[seat].flag_cover.SetActive(true);
        }
    }

    /// <summary>
    /// kind 1: a buff, shown only while its count is above 0; kind 2: an action counter, always
    /// shown with its count.
    /// </summary>
    private void RefreshFlagAndTextNum(GameObject flag, Image image, int num, int kind)
    {
        num = Mathf.Clamp(num, 0, numSprites.Count - 1);
        flag.SetActive(kind == 2 || num > 0);
        image.sprite = numSprites[num];
    }

    private void RefreshFlagShow(GameObject flag, bool show)
    {
        flag.SetActive(show);
    }

    /// <summary>
    /// Lights the face-up and wanted cards the seat can build now (only level-1 ones when
    /// onlyFreeLevel1, the free build), and clears the rest.
    /// </summary>
    private void HighlightBuildCards(int seatNum, bool onlyFreeLevel1 = false)
    {
        if (seatNum < 0)
            return;
        Gizmos_PlayerBean playerBean = playerControls[seatNum].playerBean;
        foreach (GameObject card in TableCards())
        {
            Gizmos_CardControl control = card.GetComponent<Gizmos_CardControl>();
            bool can = (!onlyFreeLevel1 || control.cardBean.level == 1) && Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, control.cardBean, false, false);
            control.bg_hightlight.SetActive(can);
        }
    }

    private void CancelHightlightAllCards()
    {
        foreach (GameObject card in TableCards())
        {
            card.GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(false);
        }
    }

    private List<GameObject> TableCards()
    {
        List<GameObject> cards = new List<GameObject>();
        foreach (List<GameObject> row in new List<List<GameObject>> { cards1_show, cards2_show, cards3_show, wantedCards })
        {
            if (row == null)
                continue;
            foreach (GameObject card in row)
            {
                if (card != null)
                    cards.Add(card);
            }
        }
        return cards;
    }

    /// <summary>
    /// A seat takes ball ballIndex of the display: it flies to the seat, the display closes up and
    /// takes a new ball from the box, then the seat's unused take-cards matching its colour fire
    /// one after another.
    /// </summary>
    private void PlayerChooseBall(int seatNum, int ballIndex)
    {
        ChangeBoomStatus(true);
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        GameObject ballObj = showBalls[ballIndex];
        int ball = ballObj.GetComponent<Gizmos_BallControl>().ball;
        showBalls.RemoveAt(ballIndex);
        playerControl.playerBean.AddBall(ball);
        if (boxBallsData.Count > 0)
        {
            AddABall(ballIndex);
        }

        Transform target = null;
        switch (ball)
        {
            case 1: target = playerControl.image_black_num1.transform; break;
            case 2: target = playerControl.image_blue_num1.transform; break;
            case 3: target = playerControl.image_yellow_num1.transform; break;
            default: target = playerControl.image_red_num1.transform; break;
        }
        ballObj.GetComponent<Gizmos_BallControl>().callback_click = null;
        DOTween.Sequence().Append(ballObj.transform.DOMove(target.position, 0.5f)).onComplete = () =>
        {
            Destroy(ballObj);
            audioPlayer.playSound(sound_receiveBall);
            RefreshPlayerData(seatNum);
            StartChooseBoom(seatNum, 0, ball);
        };
    }

    private void StartChooseBoom(int seatNum, int index, int ball)
    {
        Gizmos_PlayerBean playerBean = playerControls[seatNum].playerBean;
        if (index >= playerBean.chooseCards.Count)
        {
            ChangeBoomStatus(false);
            JudgeAfterBoom(playerBean);
            return;
        }
        Gizmos_CardBean cardBean = playerBean.chooseCards[index];
        if (cardBean.hasUse)
        {
            StartChooseBoom(seatNum, index + 1, ball);
            return;
        }
        PlayerBoomACard(seatNum, cardBean, ball, false, null, () => StartChooseBoom(seatNum, index + 1, ball));
    }

    /// <summary>
    /// A seat builds: its paid balls fly to the exchange area (the exchange cards it used are
    /// marked), then go back to the box, and the card is built with its triggers.
    /// </summary>
    private void ShowPlayerBuidACard(Gizmos_PlayerActionBean actionBean, Gizmos_PlayerBean playerBean)
    {
        int seatNum = actionBean.playerSeat;
        Gizmos_PlayerBean builder = playerControls[seatNum].playerBean;
        ChangeBoomStatus(true);
        Gizmos_PayBallActionBean pay = actionBean.payBalls;
        if (pay != null && pay.useCardActions != null)
        {
            foreach (Gizmos_PayBallCardActionBean use in pay.useCardActions)
            {
                if (use.cardIndex >= 0 && use.cardIndex < builder.exchangeCards.Count)
                    builder.exchangeCards[use.cardIndex].hasUse = true;
            }
            RefreshPlayerSkillBox(seatNum);
        }
        List<int> balls = (pay != null && pay.payBalls != null) ? pay.payBalls : new List<int>();
        if (balls.Count == 0)
        {
            PlayerBuildCard(seatNum, actionBean.cardFrom, actionBean.cardIndex);
            return;
        }
        audioPlayer.playSound(sound_exchangeBall);
        for (int i = 0; i < balls.Count; i++)
        {
            System.Action last = null;
            if (i == balls.Count - 1)
            {
                last = () =>
                {
                    foreach (GameObject item in exchangeBalls)
                    {
                        Destroy(item);
                    }
                    exchangeBalls.Clear();
                    PlayerBuildCard(seatNum, actionBean.cardFrom, actionBean.cardIndex);
                };
            }
            PlayerPayABall(seatNum, balls[i], 0.1f * i, false, false, last);
        }
    }

    /// <summary>
    /// A move reported by the server (action 4 in the player-action message). The local player's
    /// own moves are already on the table, so their echo is skipped unless the server made it for
    /// them (isrobot, e.g. after a timeout), which first undoes what the player had started.
    /// </summary>
    private void PlayerAction(Gizmos_PlayerActionBean actionBean)
    {
        int seatNum = actionBean.playerSeat;
        if (seatNum < 0 || seatNum >= playerControls.Count)
            return;
        if (seatNum == meSeat && mode != RunMode.Replay)
        {
            if (actionBean.isrobot)
            {
                CancelSelfAction();
            }
            else
            {
                return;
            }
        }
        Gizmos_PlayerBean playerBean = playerControls[seatNum].playerBean;
        switch (actionBean.actionType)
        {
            case 1:
                ChangeEnableActionNum(playerBean, 1);
                PlayerChooseBall(seatNum, actionBean.chooseBallIndex);
                break;
            case 2:
                ChangeEnableActionNum(playerBean, actionBean.cardFrom > 4 ? 7 : 2, GetTheCardBean(playerBean, actionBean.cardFrom, actionBean.cardIndex));
                ShowPlayerBuidACard(actionBean, playerBean);
                break;
            case 3:
                ChangeEnableActionNum(playerBean, actionBean.cardFrom > 4 ? 6 : 3);
                PlayerOrderCard(seatNum, actionBean.cardFrom, actionBean.cardIndex);
                break;
            case 4:
                PlayerRechARandomBall(seatNum, actionBean.randomBallIndex);
                break;
            case 5:
                audioPlayer.playSound(sound_searchCards);
                nowSearchCardFrom = actionBean.cardFrom;
                ChangeEnableActionNum(playerBean, 5);
                break;
            case 6:
                for (int i = 0; i < actionBean.pullBalls.Count; i++)
                {
                    PlayerPayABall(seatNum, actionBean.pullBalls[i], 0.1f * i, false, true, null);
                }
                if (Gizmos_Master.TurnDone(playerBean))
                {
                    ShowTurnFinished(seatNum);
                }
                break;
            case 7:
                ShowTurnFinished(seatNum);
                break;
            case 8:
                ChangeEnableActionNum(playerBean, 8);
                break;
        }
        if (mode == RunMode.Replay)
        {
            // 播放下一条
            Invoke("InvokeRunNextReplayMsg", 2);
        }
    }
}
