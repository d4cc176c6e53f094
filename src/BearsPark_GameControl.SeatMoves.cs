using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The table's moves shown for any seat (a card taken or placed, scores, rewards), the result, the
/// park scale and the tutorial's set-up.
/// </summary>
public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
    /// <summary>One list of bonus-card objects per pile (at most one pile per BearType).</summary>
    private static List<List<GameObject>> NewGoldCardsLists()
    {
        var lists = new List<List<GameObject>>();
        for (int i = 0; i < 10; i++) lists.Add(new List<GameObject>());
        return lists;
    }

    private List<BearsPark_CardBean> CenterCards(int type)
    {
        switch (type)
        {
            case 1: return wcCardBeans;
            case 2: return playgroundBeans;
            case 3: return foodStreetBeans;
            case 4: return riverBeans;
            case 5: return houses_bjxBeans;
            case 6: return houses_xmBeans;
            case 7: return houses_gbxBeans;
            case 8: return houses_wwxBeans;
            default: return fenceBeans;
        }
    }

    /// <summary>
    /// A seat takes a card of this type from the centre: the top one (last) of its pile, or for
    /// fences the one of that type. For the own seat the reward it used is taken off: the smallest
    /// reward that allows the card (1 small, 2 up to a house, 3 any card).
    /// </summary>
    private void PlayerChooseACard(int seatNum, int type, Action callback)
    {
        soundPlayer.playSound(sound_sendResource);
        var pile = CenterCards(type);
        var cardBean = type > 8 ? pile.Find(c => c.type == type) : (pile.Count > 0 ? pile[pile.Count - 1] : null);
        if (cardBean == null)
        {
            if (callback != null) callback();
            return;
        }
        pile.Remove(cardBean);
        BearsPark_Tool.ChangeCardBeanForRotateCard(cardBean, cardBean.rotateIndex);
        var playerControl = players[seatNum];
        playerControl.bean.HandCards(type).Add(cardBean);

        if (seatNum == meSeat)
        {
            if (actionType == BearsPark_PlayerActionState.ChooseResource && canChooseResource != null)
            {
                int need = type < 5 ? 1 : (type < 9 ? 2 : 3);
                int used = -1;
                for (int i = 0; i < canChooseResource.Count; i++)
                {
                    int r = canChooseResource[i];
                    if (r != 4 && r >= need && (used == -1 || r < canChooseResource[used])) used = i;
                }
                if (used != -1) canChooseResource.RemoveAt(used);
                RemoveResourceNums();
            }
            else
            {
                // Taking a small card is the whole turn.
                actionType = BearsPark_PlayerActionState.Idle;
                falg_Resource1.SetActive(false);
            }
        }

        var from = type < 5 ? btn_card1.transform : (type < 9 ? btn_card2.transform : btn_card3.transform);
        var showCardUI = CreateAUICard(cardBean);
        showCardUI.transform.SetParent(layer_activeShow, false);
        showCardUI.transform.position = from.position;
        DOTween.Sequence().Append(showCardUI.transform.DOMove(playerControl.headIconImage.transform.position, 0.8f))
            .Join(showCardUI.transform.DOScale(0.5f, 0.8f)).onComplete = () =>
        {
            Destroy(showCardUI);
            if (seatNum == meSeat)
            {
                RefreshCardsView();
            }
            if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide && guideIndex == 0)
            {
                ShowGuidePage(1);
            }
            if (callback != null) callback();
        };
    }

    /// <summary>
    /// Turns a card to rotateIndex (0-11, as in RecoverDatas) and its bean's cells with it.
    /// </summary>
    private void ChangeCardShape(BearsPark_CardControl card, int rotateIndex, bool animate, Action callback)
    {
        BearsPark_Tool.ChangeCardBeanForRotateCard(card.bean, rotateIndex);
        Vector3[] angles =
        {
            Vector3.zero, new Vector3(0, 0, -90), new Vector3(0, 0, -180), new Vector3(0, 0, -270),
            new Vector3(0, 180, 0), new Vector3(0, 180, 90), new Vector3(0, 180, 180), new Vector3(0, 180, 270),
            new Vector3(180, 0, 0), new Vector3(180, 0, 90), new Vector3(180, 0, 180), new Vector3(180, 0, 270),
        };
        var angle = rotateIndex >= 0 && rotateIndex < 12 ? angles[rotateIndex] : Vector3.zero;
        var shape = card.transform.GetChild(0);
        if (animate)
        {
            shape.DORotate(angle, 0.2f).onComplete = () =>
            {
                shape.eulerAngles = angle;
                if (callback != null) callback();
            };
        }
        else
        {
            shape.eulerAngles = angle;
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// Another seat's card (or a robot's on the own seat) is laid with its first cell on map cell
    /// xy. Scores, bonus cards and full maps are worked out as for the own card in PutTheCard;
    /// the rewards come as that seat's next moves.
    /// </summary>
    private void PlayerPutACard(int seatNum, BearsPark_CardControl card, int[] xy, Action callback)
    {
        soundPlayer.playSound(sound_putCard);
        var playerControl = players[seatNum];
        var playerBean = playerControl.bean;
        var cardBean = card.bean;
        var holder = transform_playersMaps[seatNum].GetChild(1);
        card.transform.SetParent(holder, false);
        playerControl.cardControls.Add(card);
        playerBean.HandCards(cardBean.type).Remove(cardBean);
        playerBean.finishedCards.Add(cardBean);
        if (seatNum == meSeat)
        {
            RefreshCardsView();
        }
        if (cardBean.score > 0)
        {
            playerBean.score += cardBean.score;
            PlayerAddScore(seatNum, cardBean.score);
        }

        var firstPice = playerControl.mapPiceControls.Find(p => p.bean.mapXy[0] == xy[0] && p.bean.mapXy[1] == xy[1]);
        if (firstPice != null)
        {
            Vector3 target = firstPice.transform.position + (card.transform.position - card.transform.GetChild(0).GetChild(0).position);
            card.transform.position = new Vector3(target.x, target.y, holder.position.z);
        }
        BearsPark_Tool.PlayerPutACard(playerBean, cardBean, xy);

        BearsPark_Tool.JudgePlayerReceiveAGoldCard(playerBean, goldCardBeansList, (listIndex, cardBeans, mapBeans) =>
        {
            var goldCardBean = goldCardBeansList[listIndex][goldCardBeansList[listIndex].Count - 1];
            goldCardBeansList[listIndex].Remove(goldCardBean);
            playerBean.goldCards.Add(goldCardBean);
            playerBean.score += goldCardBean.score;
            var goldCard = goldCards[listIndex][goldCards[listIndex].Count - 1];
            goldCards[listIndex].Remove(goldCard);
            soundPlayer.playSound(sound_sendGoldCard);
            DOTween.Sequence().Append(goldCard.transform.DOMove(playerControl.headIconImage.transform.position, 1f))
                .Join(goldCard.transform.DOScale(0.2f, 1f)).onComplete = () =>
            {
                Destroy(goldCard);
                PlayerAddScore(seatNum, goldCardBean.score);
            };
        });

        BearsPark_Tool.JudgePlayerFinishAMap(playerBean, map =>
        {
            soundPlayer.playSound(sound_finishMap);
            var scoreCardBean = scoreCardBeans[scoreCardBeans.Count - 1];
            scoreCardBeans.RemoveAt(scoreCardBeans.Count - 1);
            playerBean.scoreCards.Add(scoreCardBean);
            playerBean.score += scoreCardBean.score;
            var flyCard = scoreCards[scoreCards.Count - 1];
            scoreCards.Remove(flyCard);
            // The score card goes on the map's 不能进 cell.
            var lockPice = map.pices.Find(p => p.actionType == 5);
            if (lockPice != null)
            {
                lockPice.filled = true;
                scoreCardBean.xyOnMap = lockPice.mapXy;
                var piceControl = playerControl.mapPiceControls.Find(p => p.bean == lockPice);
                if (piceControl != null)
                {
                    var scoreCard = CreateAScoreCard(scoreCardBean);
                    scoreCard.transform.SetParent(holder, false);
                    var localP = holder.InverseTransformPoint(piceControl.transform.position);
                    localP.z = 0f;
                    scoreCard.transform.localPosition = localP;
                }
            }
            DOTween.Sequence().Append(flyCard.transform.DOMove(playerControl.headIconImage.transform.position, 1f))
                .Join(flyCard.transform.DOScale(0.2f, 1f)).onComplete = () =>
            {
                Destroy(flyCard);
                PlayerAddScore(seatNum, scoreCardBean.score);
            };
            if (playerBean.finishedMaps.Count == 4 && playerBean.finishedMaps.TrueForAll(m => m.isFull))
            {
                hasGameOver = true;
                playerControl.flag_cover.SetActive(true);
            }
        });

        card.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        card.transform.DOScale(1f, 0.5f).onComplete = () =>
        {
            if (callback != null) callback();
        };
    }

    /// <summary>
    /// Shows a seat's new total; the gain floats up from the seat's head.
    /// </summary>
    private void PlayerAddScore(int seatNum, int score)
    {
        var playerControl = players[seatNum];
        playerControl.scoreLabel.text = playerControl.bean.score.ToString();
        if (Prefab_Score == null || score <= 0)
        {
            return;
        }
        var scoreGo = Instantiate(Prefab_Score);
        scoreGo.GetComponentInChildren<Text>().text = "+" + score;
        scoreGo.transform.SetParent(layer_activeShow, false);
        scoreGo.transform.position = playerControl.headIconImage.transform.position;
        scoreGo.transform.DOMoveY(scoreGo.transform.position.y + 1f, 1f).onComplete = () => Destroy(scoreGo);
    }

    /// <summary>
    /// The own card covered reward cells: the rewards (canChooseResource) are shown on the pile
    /// buttons and the player now chooses them.
    /// </summary>
    private void ShowCoveredResources(BearsPark_PlayerControl playerControl, List<BearsPark_MapPiceBean> resourcePices)
    {
        soundPlayer.playSound(sound_aResource);
        foreach (var piceControl in playerControl.mapPiceControls)
        {
            if (resourcePices.Contains(piceControl.bean))
            {
                piceControl.transform.DOShakeScale(0.5f, new Vector3(0.1f, 0.1f, 0f));
            }
        }
        actionType = BearsPark_PlayerActionState.ChooseResource;
        RemoveResourceNums();
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide && guideIndex == 1)
        {
            ShowGuideStep(3);
        }
    }

    /// <summary>One more reward of this kind on its pile button (1 small, 2 house, 3 fence, 4 map).</summary>
    private void ChangeResourceNum(int resource)
    {
        GameObject num;
        Text text;
        switch (resource)
        {
            case 1: num = numCard1; text = text_numCard1; break;
            case 2: num = numCard2; text = text_numCard2; break;
            case 3: num = numCard3; text = text_numCard3; break;
            case 4: num = numMap; text = text_numMap; break;
            default: return;
        }
        int count;
        int.TryParse(text.text, out count);
        text.text = (num.activeSelf ? count + 1 : 1).ToString();
        num.SetActive(true);
        falg_Resource2.SetActive(true);
        toastView.SetActive(true);
        toastText.text = "请选取奖励";
    }

    /// <summary>
    /// Redraws the reward numbers from canChooseResource; with none left the reward hints close.
    /// </summary>
    private void RemoveResourceNums()
    {
        foreach (var num in new[] { numCard1, numCard2, numCard3, numMap })
        {
            num.SetActive(false);
        }
        text_numCard1.text = text_numCard2.text = text_numCard3.text = text_numMap.text = "0";
        falg_Resource2.SetActive(false);
        toastView.SetActive(false);
        if (canChooseResource == null || canChooseResource.Count == 0)
        {
            if (actionType == BearsPark_PlayerActionState.ChooseResource)
            {
                actionType = BearsPark_PlayerActionState.Idle;
            }
            return;
        }
        foreach (int resource in canChooseResource)
        {
            ChangeResourceNum(resource);
        }
    }

    /// <summary>
    /// Fits a park to its place: the more map slots it spans, the smaller its resting scale.
    /// </summary>
    private void RefreshMapScale(int seatNum)
    {
        var maps = players[seatNum].bean.finishedMaps;
        if (maps.Count == 0)
        {
            return;
        }
        int minX = int.MaxValue, maxX = int.MinValue, minY = int.MaxValue, maxY = int.MinValue;
        foreach (var map in maps)
        {
            minX = Math.Min(minX, map.placeXy[0]);
            maxX = Math.Max(maxX, map.placeXy[0]);
            minY = Math.Min(minY, map.placeXy[1]);
            maxY = Math.Max(maxY, map.placeXy[1]);
        }
        float factor = 1f / Math.Max(maxX - minX + 1, maxY - minY + 1);
        var playerControl = players[seatNum];
        playerControl.scale_hold = playerControl.scale_init * factor;
        if (seatNum == watchSeat)
        {
            transform_playersMaps[seatNum].localScale = transform_center.localScale * factor;
        }
    }

    /// <summary>
    /// The result: a line per player, best first, in the game's result dialog.
    /// </summary>
    private void ShowGameOver(BearsPark_GameOverBean gameOverBean)
    {
        hasGameOver = true;
        timeNow = 0f;
        actionType = BearsPark_PlayerActionState.Idle;
        CancelAction();
        var results = new List<PlayerGameResult>();
        foreach (var playerBean in gameOverBean.players)
        {
            results.Add(new PlayerGameResult
            {
                userid = playerBean.playerId,
                nickname = playerBean.nickname,
                avatarUrl = playerBean.skinUrlList != null && playerBean.skinUrlList.Count > 0 ? playerBean.skinUrlList[0] : playerBean.iconUrl,
                score = playerBean.score,
                sortnum = playerBean.sortnum,
                iswin = playerBean.iswin,
                addGold = playerBean.gold,
                addStanding = playerBean.standings,
                addExp = playerBean.exp
            });
        }
        bool won = results.Count > 0 && (results[0].userid == NetManager.Instance().userData.userid || meSeat == -1);
        soundPlayer.playSound(won ? sound_victory : sound_fail);
        // useTime is text such as "75秒"; the dialog takes the seconds.
        int seconds = 0;
        foreach (char c in gameOverBean.useTime ?? "")
        {
            if (c >= '0' && c <= '9') seconds = seconds * 10 + (c - '0');
        }
        var mode = BearsPark_GameSettingControl.Instance().mode;
        CommonFunc.ShowGameOverDlg("Root/UI/Canvas/UI", mode == GameMode.Online || mode == GameMode.History, gameOverBean.useStep, results, seconds, Btn_Continue_Click);
        InvokeCompleteMessage();
    }

    /// <summary>
    /// The tutorial: the user at seat 1 against a robot at seat 0, three pages, each a saved table
    /// (a BearsPark_RecoverBean). Page 0 takes a food street card, page 1 lays it on a 留言 and a
    /// 拍照 cell and takes the rewards, page 2 fills the first map.
    /// </summary>
    private void StartGuide()
    {
        BearsPark_GameSettingControl.Instance().playerNum = 2;
        meSeat = 1;
        watchSeat = 1;
        InitGameScene();
        MoveSelfSeat();

        var master = new BearsPark_Master { mode = AlvaraBaseMaster.Mode_Single, playerNum = 2 };
        master.InitPlayers(new List<AlvaraBasePlayerBean> { new AlvaraBasePlayerBean { seatNum = 0, isrobot = true }, new AlvaraBasePlayerBean { playerId = -1000, seatNum = 1 } });
        master.InitGameData();
        master.GiveStartMaps(new List<int> { MapType.map1, MapType.map2 });
        var pages = new string[3];
        // Page 0: the user's first turn.
        pages[0] = master.GuideRecoverJson(-1000, 1, 1);
        // Page 1: a food street card in hand, turned to 6; turned on to 7 it runs down from the
        // 留言 at the top left of map2 to the 拍照 two cells under it.
        master.TakeCard(1, CardType.Tree_3, 6);
        pages[1] = master.GuideRecoverJson(-1000, 1, 1);
        // Page 2: that card laid, a second food street taken and a map laid right of the start
        // map; the start map full but for its right column, which the card turned to 1 fills.
        master.PutCard(1, CardType.Tree_3, 7, new[] { 0, 0 });
        master.TakeCard(1, CardType.Tree_3, 0);
        master.TakeMap(1, 1);
        master.PutMap(1, new[] { 1, 0 });
        master.FillForGuide(1, new[] { new[] { 3, 0 }, new[] { 3, -1 }, new[] { 3, -2 } });
        pages[2] = master.GuideRecoverJson(-1000, 1, 1);
        guideDatas = pages;
        ShowGuidePage(0);
    }
}
