/*
 * Applies the effects of triggered card skills, and animates score popups and the movement of
 * balls. PlayerBoomACard reads the flags of a triggered card and applies at most one reward to the
 * seat's PlayerBean. It then calls ReachCardAction, which uses ShowUseCard to mark the card used,
 * light the beams from the player's head icon and refresh the UI. ShowUseCard returns a 0.8-second
 * sequence, and the caller's finishCallback runs when that sequence ends. The score popups spawn a
 * "+N" label under layer_activeShow, float it upward, fade it and destroy it. PlayerPayABall and
 * PlayerRechARandomBall move balls between a player's counters and the shared boxBallsData list,
 * and refresh the seat once the animated ball lands.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    /*--------------------功能方法--------------------*/
    /// <summary>
    /// 显示玩家引爆技能
    /// </summary>
    /// <param name="seatNum"></param>
    /// <param name="boomCardBean">引爆的卡片</param>
    /// <param name="ball">引爆的小球</param>
    /// <param name="isOrdered"></param>
    /// <param name="buildCardBean">前置的玩家卡牌</param>
    private void PlayerBoomACard(int seatNum, Gizmos_CardBean boomCardBean, int ball, bool isOrdered, Gizmos_CardBean buildCardBean, System.Action finishCallback)
    {
        // The reward branches below change playerBean's counters in place, so RefreshPlayerData
        // sees the new values when ReachCardAction runs.
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        Gizmos_PlayerBean playerBean = playerControl.playerBean;

        // Only card types 3, 4 and 5 act. Each reward branch first increments a counter and then
        // calls ReachCardAction, so the refresh it triggers already shows the change.
        // finishCallback is attached to the returned sequence, so it runs about 0.8 s later.
        switch (boomCardBean.type)
        {
            case 3://乘胜追击（选一颗球，等概率变抽1球，加1分）
                Gizmos_OrderCardSkillBean orderCardSkillBean = boomCardBean.orderCardSkillBean;
                // The flags are tested in the order choose1Ball, random1Ball, random3Ball,
                // add1Score, and only the first one that is true takes effect.
                if (orderCardSkillBean.choose1Ball)
                {
                    playerBean.enableChooseBallNum++;
                    // The lambda null-checks finishCallback, so callers may pass null. It is added
                    // with +=, so it runs after ShowUseCard's own onComplete has hidden the light
                    // chains.
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else if (orderCardSkillBean.random1Ball)
                {
                    playerBean.randomBallNum++;
                    // lightChain.target must be set before ReachCardAction is called. ShowUseCard
                    // only sets the beam's start and activates it, so the target chosen here, the
                    // ball box, is where the beam ends.
                    lightChain.target = transform_ballBox;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else if (orderCardSkillBean.random3Ball)
                {
                    // random3Ball grants three draws at once, so randomBallNum 0 becomes 3.
                    playerBean.randomBallNum += 3;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else if (orderCardSkillBean.add1Score)
                {
                    playerControls[seatNum].playerBean.scoreCardsNum++;
                    // PlayerAddScoreCard only plays the popup. The counter itself is raised on the
                    // line above.
                    PlayerAddScoreCard(seatNum, 1);
                    lightChain.target = playerControl.image_cardScore_num1.transform;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else
                {
                    if (finishCallback != null) { finishCallback(); }
                }
                break;
            case 4://暗牌小魔
                // Type 4 acts only when the given ball value is in chooseBallSkillToRandomColors.
                // It then grants one random draw with the beam aimed at the ball box.
                if (boomCardBean.chooseBallSkillToRandomColors.Contains(ball))
                {
                    playerBean.randomBallNum++;
                    lightChain.target = transform_ballBox;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else
                {
                    if (finishCallback != null) { finishCallback(); }
                }
                break;
            case 5://遵命引爆建造卡（引爆颜色 - 追加技能
                // Type 5 tests the skill flags in a fixed order: choose-ball, +1 score, +2 score,
                // append order, append search, free level 1 build card, and then the ordered and
                // level 2 fallbacks. Only the first flag that matches the build card's color
                // applies. For example, with blueAdd1Score and redAdd2Score both set and a color 2
                // build card, only +1 score is given.
                Gizmos_BuildCardSkillBean buildCardSkillBean = boomCardBean.buildCardSkillBean;
                if (buildCardSkillBean.blackChooseBall)
                {
                    // Color 5 passes every color check in this case. A color 5 build card
                    // therefore triggers the first enabled skill in the list, whatever its color
                    // prefix.
                    if (buildCardBean.color == 1 || buildCardBean.color == 5)
                    {
                        playerBean.enableChooseBallNum++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        // This break leaves the whole switch, not just the if, and that is what
                        // stops the later flags from also applying.
                        break;
                    }
                }
                if (buildCardSkillBean.blueChooseBall)
                {
                    if (buildCardBean.color == 2 || buildCardBean.color == 5)
                    {
                        playerBean.enableChooseBallNum++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.yellowChooseBall)
                {
                    if (buildCardBean.color == 3 || buildCardBean.color == 5)
                    {
                        playerBean.enableChooseBallNum++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.redChooseBall)
                {
                    if (buildCardBean.color == 4 || buildCardBean.color == 5)
                    {
                        playerBean.enableChooseBallNum++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.blackAdd1Score)
                {
                    if (buildCardBean.color == 1 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum++;
                        PlayerAddScoreCard(seatNum, 1);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.blueAdd1Score)
                {
                    if (buildCardBean.color == 2 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum++;
                        PlayerAddScoreCard(seatNum, 1);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.yellowAdd1Score)
                {
                    if (buildCardBean.color == 3 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum++;
                        PlayerAddScoreCard(seatNum, 1);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.redAdd1Score)
                {
                    if (buildCardBean.color == 4 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum++;
                        PlayerAddScoreCard(seatNum, 1);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.blackAdd2Score)
                {
                    if (buildCardBean.color == 1 || buildCardBean.color == 5)
                    {
                        // The 2-score variants add 2 both to scoreCardsNum and in the popup. For
                        // example, scoreCardsNum 3 becomes 5 and "+2" floats up from
                        // image_cardScore_num1.
                        playerControls[seatNum].playerBean.scoreCardsNum += 2;
                        PlayerAddScoreCard(seatNum, 2);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.blueAdd2Score)
                {
                    if (buildCardBean.color == 2 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum += 2;
                        PlayerAddScoreCard(seatNum, 2);

                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.yellowAdd2Score)
                {
                    if (buildCardBean.color == 3 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum += 2;
                        PlayerAddScoreCard(seatNum, 2);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.redAdd2Score)
                {
                    if (buildCardBean.color == 4 || buildCardBean.color == 5)
                    {
                        playerControls[seatNum].playerBean.scoreCardsNum += 2;
                        PlayerAddScoreCard(seatNum, 2);
                        lightChain.target = playerControl.image_cardScore_num1.transform;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }

                // The append-order skills are considered only while wantCards.Count is below
                // orderMaxNum and forbidOrder is false. For example, with 2 wanted cards and
                // orderMaxNum 2 the whole block is skipped and the search checks are tried next.
                if (playerBean.wantCards.Count < playerBean.orderMaxNum && !playerBean.forbidOrder)
                {
                    if (buildCardSkillBean.blackAppendOrder)
                    {
                        if (buildCardBean.color == 1 || buildCardBean.color == 5)
                        {
                            playerBean.enableOrderNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                    if (buildCardSkillBean.blueAppendOrder)
                    {
                        if (buildCardBean.color == 2 || buildCardBean.color == 5)
                        {
                            playerBean.enableOrderNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                    if (buildCardSkillBean.yellowAppendOrder)
                    {
                        if (buildCardBean.color == 3 || buildCardBean.color == 5)
                        {
                            playerBean.enableOrderNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                    if (buildCardSkillBean.redAppendOrder)
                    {
                        if (buildCardBean.color == 4 || buildCardBean.color == 5)
                        {
                            playerBean.enableOrderNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                }

                // The search skills are considered only when forbidSearch is false. Otherwise
                // evaluation drops through to the free level 1 build card skills.
                if (!playerBean.forbidSearch)
                {
                    if (buildCardSkillBean.blackAppendSearch)
                    {
                        if (buildCardBean.color == 1 || buildCardBean.color == 5)
                        {
                            playerBean.enableSearchNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                    if (buildCardSkillBean.blueAppendSearch)
                    {
                        if (buildCardBean.color == 2 || buildCardBean.color == 5)
                        {
                            playerBean.enableSearchNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                    if (buildCardSkillBean.yellowAppendSearch)
                    {
                        if (buildCardBean.color == 3 || buildCardBean.color == 5)
                        {
                            playerBean.enableSearchNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                    if (buildCardSkillBean.redAppendSearch)
                    {
                        if (buildCardBean.color == 4 || buildCardBean.color == 5)
                        {
                            playerBean.enableSearchNum++;
                            ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                            break;
                        }
                    }
                }

                // The free level 1 build card grants follow the same color rule, with color 5
                // matching all of them, and raise enableFreeBuildCard1Num by one.
                if (buildCardSkillBean.blackAppendFreeBuyBuildLevel1Card)
                {
                    if (buildCardBean.color == 1 || buildCardBean.color == 5)
                    {
                        playerBean.enableFreeBuildCard1Num++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.blueAppendFreeBuyBuildLevel1Card)
                {
                    if (buildCardBean.color == 2 || buildCardBean.color == 5)
                    {
                        playerBean.enableFreeBuildCard1Num++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.yellowAppendFreeBuyBuildLevel1Card)
                {
                    if (buildCardBean.color == 3 || buildCardBean.color == 5)
                    {
                        playerBean.enableFreeBuildCard1Num++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }
                if (buildCardSkillBean.redAppendFreeBuyBuildLevel1Card)
                {
                    if (buildCardBean.color == 4 || buildCardBean.color == 5)
                    {
                        playerBean.enableFreeBuildCard1Num++;
                        ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                        break;
                    }
                }

                // These fallbacks are reached only when no color-based skill matched. The first
                // two require isOrdered to be true. The third requires the build card's level to
                // be 2, and it also grants two choose-ball uses.
                if (buildCardSkillBean.buildOrderCardChoose2Ball && isOrdered)
                {
                    playerBean.enableChooseBallNum += 2;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else if (buildCardSkillBean.buildOrderCardAdd2Score && isOrdered)
                {
                    playerControls[seatNum].playerBean.scoreCardsNum += 2;
                    PlayerAddScoreCard(seatNum, 2);
                    lightChain.target = playerControl.image_cardScore_num1.transform;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else if (buildCardSkillBean.buildCard2Choose2Ball && buildCardBean.level == 2)
                {
                    playerBean.enableChooseBallNum += 2;
                    ReachCardAction(seatNum, boomCardBean).onComplete += () => { if (finishCallback != null) { finishCallback(); } };
                }
                else
                {
                    // Nothing matched, so the callback runs at once. ShowUseCard is not reached,
                    // so hasUse stays unchanged and no beam is shown.
                    if (finishCallback != null) { finishCallback(); }
                }
                break;

            default: return;
        }
    }

    /// <summary>
    /// 玩家增加分数
    /// </summary>
    /// <param name="seatNum"></param>
    /// <param name="score"></param>
    void PlayerAddScore(int seatNum, int score)
    {
        // Plays the score sound, then spawns a label over the seat's text_score. For a score of 3
        // the label reads "+3".
        audioPlayer.playSound(sound_addScore);

        Gizmos_PlayerControl playerControl = playerControls[seatNum];

        GameObject aScore = Instantiate(Prefab_Score);
        aScore.GetComponent<Text>().text = string.Format("+{0}", score);

        // Parenting with worldPositionStays false and then assigning the world position places the
        // label exactly over the score text, whatever layer_activeShow's own transform is.
        aScore.transform.SetParent(layer_activeShow, false);
        aScore.transform.position = playerControl.text_score.transform.position;
        aScore.transform.localScale = Vector3.zero;
        // finalPos is read after the position is assigned, so it is 60 local units above the
        // label's starting point.
        Vector3 finalPos = aScore.transform.localPosition + new Vector3(0, 60, 0);

        // The move takes 1 s, and the scale from 0 to 1 is joined to it over its first 0.5 s. The
        // fade is appended after the move ends and lasts 0.5 s, so the label is destroyed about
        // 1.5 s after it spawns.
        DOTween.Sequence()
            .Append(aScore.transform.DOLocalMove(finalPos, 1))
            .Join(aScore.transform.DOScale(1f, 0.5f))
            .Append(aScore.GetComponent<Text>().DOFade(0, 0.5f))
            .onComplete = () =>
            {
                Destroy(aScore);
            };
    }

    /// <summary>
    /// 玩家增加评分卡得分
    /// </summary>
    /// <param name="seatNum"></param>
    /// <param name="score"></param>
    private void PlayerAddScoreCard(int seatNum, int score)
    {
        // Works like PlayerAddScore but plays sound_addScoreCard and starts at
        // image_cardScore_num1. It only animates, and callers update scoreCardsNum themselves.
        audioPlayer.playSound(sound_addScoreCard);

        Gizmos_PlayerControl playerControl = playerControls[seatNum];

        GameObject aScore = Instantiate(Prefab_Score);
        aScore.GetComponent<Text>().text = string.Format("+{0}", score);

        aScore.transform.SetParent(layer_activeShow, false);
        aScore.transform.position = playerControl.image_cardScore_num1.transform.position;
        aScore.transform.localScale = Vector3.zero;


        Vector3 finalPos = aScore.transform.localPosition + new Vector3(0, 60, 0);

        DOTween.Sequence()
            .Append(aScore.transform.DOLocalMove(finalPos, 1))
            .Join(aScore.transform.DOScale(1f, 0.5f))
            .Append(aScore.GetComponent<Text>().DOFade(0, 0.5f))
            .onComplete = () =>
            {
                Destroy(aScore);
            };
    }

    /// <summary>
    /// 技能到达效果
    /// </summary>
    /// <param name="seatNum"></param>
    /// <param name="boomCardBean"></param>
    private Sequence ReachCardAction(int seatNum, Gizmos_CardBean boomCardBean)
    {
        // ShowUseCard runs this callback synchronously, before it builds its delay. The reach
        // sound, the action-count refresh and the seat refresh therefore happen immediately, and
        // the returned sequence only decides when the effect ends.
        return ShowUseCard(seatNum, boomCardBean, () =>
        {
            audioPlayer.playSound(sound_reachSkill);

            RefreshPlayerActionNum(false);
            RefreshPlayerData(seatNum);
        });
    }

    private Sequence ShowUseCard(int seatNum, Gizmos_CardBean boomCardBean, System.Action showingCallBack)
    {
        // hasUse is set before RefreshPlayerSkillBox so that the redrawn skill box shows this card
        // as used.
        boomCardBean.hasUse = true;
        RefreshPlayerSkillBox(seatNum);

        var playerControl = playerControls[seatNum];

        // cardLightChain1 to 3 all get the head icon as both start and target, which collapses
        // them onto that single point while cardLightChain is active.
        cardLightChain.SetActive(true);
        cardLightChain1.start = playerControl.image_headIcon.transform;
        cardLightChain1.target = playerControl.image_headIcon.transform;
        cardLightChain2.start = playerControl.image_headIcon.transform;
        cardLightChain2.target = playerControl.image_headIcon.transform;
        cardLightChain3.start = playerControl.image_headIcon.transform;
        cardLightChain3.target = playerControl.image_headIcon.transform;


        //技能特写：光效
        lightChain.gameObject.SetActive(true);
        // Only the start is set here. The target is whatever the caller assigned last, such as the
        // ball box or the score card image.
        lightChain.start = playerControls[seatNum].image_headIcon.transform;

        if (showingCallBack != null)
        {
            showingCallBack();
        }

        //停0.8秒
        Sequence seq = DOTween.Sequence();
        // This onComplete is assigned with =, and callers add theirs with +=. Both chains are
        // therefore hidden first, and then the callers' continuations run.
        seq.AppendInterval(0.8f).onComplete = () =>
        {
            cardLightChain.SetActive(false);

            lightChain.gameObject.SetActive(false);
        };
        return seq;
    }

    //玩家支付一颗球
    private void PlayerPayABall(int seatNum, int ball, float delay, bool hasMinus, bool isPull, System.Action callback)
    {
        Gizmos_PlayerControl playerControl = playerControls[seatNum];

        // hasMinus true means the caller has already removed the ball from the player, so it is
        // not deducted twice.
        if (!hasMinus)
            playerControl.playerBean.MinusBall(ball);

        // The paid ball goes to the front of the shared boxBallsData list. PlayerRechARandomBall
        // draws by index from the same list, so index 0 is the ball most recently returned here.
        boxBallsData.Insert(0, ball);

        //启动动画，减扣状态
        GameObject newBall = CreateABall(ball, false);
        newBall.transform.SetParent(layer_activeShow, false);
        // The start position and sound depend on the ball value, using the same 1 to 4 mapping
        // onto the black, blue, yellow and red counters that PlayerRechARandomBall uses for
        // targets.
        switch (ball)
        {
            case 1:
                newBall.transform.position = playerControl.image_black_num1.transform.position;
                audioPlayer.playSound(sound_blackBall);
                break;
            case 2:
                newBall.transform.position = playerControl.image_blue_num1.transform.position;
                audioPlayer.playSound(sound_blueBall);
                break;
            case 3:
                newBall.transform.position = playerControl.image_yellow_num1.transform.position;
                audioPlayer.playSound(sound_yellowBall);
                break;
            case 4:
                newBall.transform.position = playerControl.image_red_num1.transform.position;
                audioPlayer.playSound(sound_redBall);
                break;
        }


        // Balls that are not pulled are kept in exchangeBalls and stay on screen after the move.
        // Pulled balls are not tracked and are destroyed when they arrive.
        if (!isPull)
        {
            exchangeBalls.Add(newBall);
        }
        else
        {
            audioPlayer.playSound(sound_pullBall);
        }

        // exchangeBalls is added to before this line, so Count - 1 is this ball's own slot. The
        // third non-pulled ball goes to child index 2 of transform_exchangeBalls, which must have
        // at least that many children.
        Vector3 movePos = isPull ? transform_ballBox.position : transform_exchangeBalls.GetChild(exchangeBalls.Count - 1).position;//判断抢夺
        Sequence seq = DOTween.Sequence();
        // delay lets callers stagger several payments. The seat refresh and the callback wait
        // until the ball lands, about delay + 0.5 s after this call.
        seq.AppendInterval(delay).Append(newBall.transform.DOMove(movePos, 0.5f)).onComplete = () =>
        {

            if (isPull)
            {
                Destroy(newBall);
            }

            RefreshPlayerData(seatNum);

            if (callback != null)
            {
                callback();
            }
        };
    }

    //玩家绘制一颗随机球
    private void PlayerRechARandomBall(int seatNum, int ballIndex)
    {
        // ballIndex must be a valid index into boxBallsData. The ball leaves the shared box, joins
        // the player, and randomBallNum drops by one, all before the animation starts.
        int ball = boxBallsData[ballIndex];

        boxBallsData.RemoveAt(ballIndex);

        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        playerControl.playerBean.AddBall(ball);
        playerControl.playerBean.randomBallNum--;

        GameObject newBall = CreateABall(ball, false);
        newBall.transform.SetParent(layer_activeShow, false);
        newBall.transform.position = transform_ballBox.position;

        Transform target = null;
        // The ball flies from the ball box to its color counter, picked with the same 1 to 4
        // mapping that PlayerPayABall uses for start positions.
        switch (ball)
        {
            case 1: target = playerControl.image_black_num1.transform; break;
            case 2: target = playerControl.image_blue_num1.transform; break;
            case 3: target = playerControl.image_yellow_num1.transform; break;
            case 4: target = playerControl.image_red_num1.transform; break;
        }

        Sequence seq = DOTween.Sequence();
        seq.Append(newBall.transform.DOMove(target.position, 0.5f)).onComplete = () =>
        {
            Destroy(newBall);

            RefreshPlayerData(seatNum);
            // JudgeAfterBoom runs on landing only while isBooming is false, so draws made during a
            // boom do not trigger it from here.
            if (!isBooming)
            {
                JudgeAfterBoom(playerControl.playerBean);
            }
        };
    }

    /*--------------------按钮响应--------------------*/
    public void Btn_GuideContinue_Click()
    {
        // Each click advances the guide by one step.
        ShowGuideStep();
    }
}
