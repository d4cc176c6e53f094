/*
 * Runs the scripted tutorial for the Cita game: it builds a five-seat table and feeds canned
 * events into Cita_Game as if a server had sent them, showing one guide overlay per step. GoToStep
 * prepares the UI for the current step_num and activates the child overlay whose index equals that
 * step. When the player completes it, the UI calls OnStepFinish, which sends the step's scripted
 * result, hides the overlay and starts the AnimStart coroutine. AnimStart plays the step's
 * follow-up, refreshes player panels, advances step_num by one and calls GoToStep again, so steps
 * run strictly in enum order. At the last step GetGameOverData scores the scripted players for the
 * result screen.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects to sit on a scene object named GameGuide whose children are the per-step overlays,
/// ordered so that child i belongs to step i.
/// </summary>
public class Cita_GameGuide : MonoBehaviour
{
    /// <summary>
    /// Only STEP_0 through STEP_13 are acted on; GoToStep treats any later value as the end of the
    /// tutorial.
    /// </summary>
    public enum GuideStep
    {
        STEP_0,
        STEP_1,
        STEP_2,
        STEP_3,
        STEP_4,
        STEP_5,
        STEP_6,
        STEP_7,
        STEP_8,
        STEP_9,
        STEP_10,
        STEP_11,
        STEP_12,
        STEP_13,
        STEP_14,
        STEP_15,
        STEP_16,
        STEP_17,
        STEP_18,
        STEP_19,
        STEP_20,
        None,
    }

    const int STEP_MAX = 13;
    private static Cita_GameGuide instance = null;
    /// <summary>
    /// Filled by InitPanelPlayerInfo: index 0 is the local user and indexes 1 to 4 are robots.
    /// Later steps address players by these indexes.
    /// </summary>
    private List<Cita_PlayerData> playerList = new List<Cita_PlayerData>();
    private Cita_TableData tableData = new Cita_TableData();
    /// <summary>
    /// Only AnimStart advances this value, and it moves by exactly one each time.
    /// </summary>
    private GuideStep step_num = GuideStep.STEP_0;
    /// <summary>
    /// Stays -1 until step 0 finishes and InitPanelPlayerInfo copies the local user's id here.
    /// Steps 1, 6 and 7 use it to address the local player.
    /// </summary>
    private int userid = -1;

    const int PLAYER_NUM = 5;

    /// <summary>
    /// The object named GameGuide is looked up only while nothing is cached; later calls return the
    /// cached component.
    /// </summary>
    public static Cita_GameGuide Instance()
    {
        if (instance == null)
        {
            instance = GameObject.Find("GameGuide").GetComponent<Cita_GameGuide>();
        }
        return instance;
    }

    public void StartGuide()
    {
        Cita_GameGuide.Instance();

        GoToStep();
    }

    /// <summary>
    /// Builds the fixed tutorial table: six hero roles plus one hidden and one shown role. It
    /// creates PLAYER_NUM players with 2 coins, score 0, one build and one pick each, and hand
    /// cards 7, 10, 14 and 16. It then hands everything to Cita_Game as initial game info.
    /// </summary>
    private void InitPanelPlayerInfo()
    {
        playerList.Clear();
        tableData.InitTableData();

        tableData.heroRoles.Add(1);
        tableData.heroRoles.Add(2);
        tableData.heroRoles.Add(4);
        tableData.heroRoles.Add(6);
        tableData.heroRoles.Add(7);
        tableData.heroRoles.Add(8);
        tableData.hideHeroRoles.Add(3);
        tableData.showHeroRoles.Add(5);

        for (int i = 0; i < PLAYER_NUM; i++)
        {
            Cita_PlayerData playerData = new Cita_PlayerData();

            playerData.skinUrlList = new List<string>();
            if (i == 0)
            {
                // Seat 0 mirrors the logged-in user from NetManager. If the user wears no skin,
                // the default skin address is used instead.
                playerData.userid = NetManager.Instance().userData.userid;
                playerData.nickName = NetManager.Instance().userData.nickname;
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                userid = NetManager.Instance().userData.userid;

                if(NetManager.Instance().userData.wearedUrlList != null && NetManager.Instance().userData.wearedUrlList.Count > 0)
                {
                    playerData.skinUrlList.Add(NetManager.Instance().userData.wearedUrlList[0]);
                }
                else
                {
                    playerData.skinUrlList.Add("http://assets.example/skin/base.png");
                }
            }
            else
            {
                // Robots get negative ids so they cannot match a real user id: seat 1 gets -101
                // and seat 4 gets -104. They reuse the user's icon.
                playerData.userid = -100 - i;
                playerData.nickName = string.Format("机器人{0}号", i);
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                playerData.skinUrlList.Add("http://assets.example/skin/base.png");
            }
            playerData.seatNum = i;
            playerData.coin = 2;
            playerData.score = 0;
            playerData.heroid = 0;
            // Every seat gets the same four hand cards; step 5 builds card 7 from this hand.
            playerData.cards.Add(7);
            playerData.cards.Add(10);
            playerData.cards.Add(14);
            playerData.cards.Add(16);
            playerData.buildCards.Clear();
            playerData.skill.Clear();
            playerData.cardSkill.Clear();
            playerData.skillKeys.Clear();
            playerData.buildNum = 1;
            playerData.pickNum = 1;
            playerData.isHeroAppear = false;

            playerList.Add(playerData);
        }

        Cita_Game.Instance().OnRecvInitGameInfo(playerList, tableData);
    }

    /// <summary>
    /// Does nothing outside tutorial mode. Steps 8, 10 and 12 have no branch here, so for them only
    /// the overlay changes.
    /// </summary>
    public void GoToStep()
    {
        if (Cita_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        // Past STEP_13 nothing is shown any more, so only a log line is written and no overlay is
        // refreshed.
        if (step_num > GuideStep.STEP_13)
        {
            Debug.Log("富饶之地新手教程讲解完毕！！！！！");
        }
        else
        {
            if (step_num == GuideStep.STEP_0)
            {
                Cita_PanelGameGuideNotice.Instance().Show();
            }
            else if (step_num == GuideStep.STEP_1)
            {
                Cita_Game.Instance().OnRecvSelectHeroRoleStart(userid, 45, false);
            }
            else if (step_num == GuideStep.STEP_2)
            {
                // Only the coin-or-card button is clickable, so the player must take that action
                // first.
                Cita_Game.Instance().panelPlayerAction.Show();
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(true);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(false);
            }
            else if (step_num == GuideStep.STEP_3)
            {
                Cita_Game.Instance().panelSelectCoinOrCardAction.Show();
            }
            else if (step_num == GuideStep.STEP_4)
            {
                // All three action buttons are locked, so the overlay is the only thing to tap.
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(false);
            }
            else if (step_num == GuideStep.STEP_5)
            {
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(true);
            }
            else if (step_num == GuideStep.STEP_6)
            {
                // Sets skill 12 off and skill 13 on; step 7 sets them the other way round.
                playerList[0].skill["12"] = false;
                playerList[0].skill["13"] = true;
                Cita_Game.Instance().GetPanelPlayerByUserid(userid).SetSkillClickEnable(true);
            }
            else if (step_num == GuideStep.STEP_7)
            {
                playerList[0].skill["12"] = true;
                playerList[0].skill["13"] = false;
                Cita_Game.Instance().GetPanelPlayerByUserid(userid).SetSkillClickEnable(true);
            }
            else if (step_num == GuideStep.STEP_9)
            {
                // Shows the buildings of seat 1, whose list AnimStart filled after step 1.
                Cita_Game.Instance().panelPreviewOrDestroyCard.ShowDestroyCards(playerList[1].buildCards, playerList[1].userid);
            }
            else if (step_num == GuideStep.STEP_11)
            {
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(true);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(false);
            }
            else if (step_num == GuideStep.STEP_13)
            {
                // Ends the game with results computed from the scripted table.
                Cita_Game.Instance().OnRecvGameOver(GetGameOverData());
            }

            RefreshViewByStep();
        }
    }

    // 刷新当前某一步的显示
    private void RefreshViewByStep()
    {
        // Exactly one child is active when a child exists at index step_num; for example, at
        // STEP_3 only child 3 is shown.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if ((int)step_num == i)
            {
                this.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                this.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Needs a child at index step_num, otherwise GetChild throws. Each call moves the guide
    /// forward by one step through AnimStart.
    /// </summary>
    public void OnStepFinish()
    {
        if (Cita_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        if (step_num == GuideStep.STEP_1)
        {
            // Completes hero selection for the local user with hero 8.
            Cita_Game.Instance().OnRecvSelectHeroRoleComplete(userid, 8, false);
        }
        else if (step_num == GuideStep.STEP_3)
        {
            Cita_Game.Instance().panelSelectCoinOrCardAction.Dismiss();
        }
        else if (step_num == GuideStep.STEP_6)
        {
            // Plays skill 12 for the local user with a result of 1 coin.
            Cita_SkillData skillData = new Cita_SkillData(12);
            Cita_SkillResult skillResult = new Cita_SkillResult();
            skillResult.coin = 1;
            Cita_Game.Instance().OnRecvPlayerActionUseSkill(userid, skillData, skillResult);
        }
        else if (step_num == GuideStep.STEP_10)
        {
            // Plays skill 13 against seat 1, destroying card 1, with no coin change.
            Cita_SkillData skillData = new Cita_SkillData(13);
            skillData.targetUserid = playerList[1].userid;
            skillData.destroyCardid = 1;
            Cita_SkillResult skillResult = new Cita_SkillResult();
            skillResult.coin = 0;
            Cita_Game.Instance().OnRecvPlayerActionUseSkill(userid, skillData, skillResult);
        }
        
        // The overlay is hidden before AnimStart's waits, so it is not visible while the follow-up
        // plays.
        this.transform.GetChild((int)step_num).gameObject.SetActive(false);
        StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        if (step_num == GuideStep.STEP_0)
        {
            // Finishing step 0 builds the table, then waits 10 seconds before step 1 opens hero
            // selection.
            InitPanelPlayerInfo();

            yield return new WaitForSeconds(10);
        }
        else if (step_num == GuideStep.STEP_1)
        {
            yield return new WaitForSeconds(1);
            Cita_Game.Instance().panelSelectedHero.Dismiss();

            // Gives every seat a scripted set of buildings and a score, and gives seats 1 to 4
            // hero identities 1, 2, 4 and 5. Seat 2 gets seven buildings.
            List<int> cards = new List<int>() { 2, 1, 9, 15, 25, 28 };
            playerList[0].buildCards.AddRange(cards);
            playerList[0].score = 20;
            cards = new List<int>() { 1, 5, 8, 20 };
            playerList[1].buildCards.AddRange(cards);
            playerList[1].score = 10;
            playerList[1].ResetHeroInfo(1, true);
            cards = new List<int>() { 5, 12, 4, 7, 13, 19, 21 };
            playerList[2].buildCards.AddRange(cards);
            playerList[2].score = 20;
            playerList[2].ResetHeroInfo(2, true);
            cards = new List<int>() { 3, 9, 15, 22 };
            playerList[3].buildCards.AddRange(cards);
            playerList[3].score = 14;
            playerList[3].ResetHeroInfo(4, true);
            cards = new List<int>() { 4, 10, 15, 18, 2 };
            playerList[4].buildCards.AddRange(cards);
            playerList[4].score = 16;
            playerList[4].ResetHeroInfo(5, true);
        }
        else if (step_num == GuideStep.STEP_3)
        {
            Cita_Game.Instance().OnRecvPlayerActionPickCoin(userid);
            yield return new WaitForSeconds(1);
        }
        else if (step_num == GuideStep.STEP_5)
        {
            Cita_Game.Instance().OnRecvPlayerActionBuildCard(userid, 7);
            yield return new WaitForSeconds(3);
        }
        else if (step_num == GuideStep.STEP_6)
        {
            yield return new WaitForSeconds(1);
        }
        else if (step_num == GuideStep.STEP_7)
        {
            // Turns skill 13 back on and locks the local skill button. It then highlights player
            // panels for choosing a card to destroy.
            playerList[0].skill[13.ToString()] = true;
            Cita_Game.Instance().GetPanelPlayerByUserid(userid).SetSkillClickEnable(false);
            Cita_Game.Instance().SetPanelPlayerHight(true, Cita_ClickPanelType.Type_DestroyCard);
        }
        else if (step_num == GuideStep.STEP_9)
        {
            // Clears the destroy-target highlight set during step 7.
            Cita_Game.Instance().SetPanelPlayerHight(false, Cita_ClickPanelType.None);
        }
        else if (step_num == GuideStep.STEP_10)
        {
            yield return new WaitForSeconds(2);
        }
        else if (step_num == GuideStep.STEP_11)
        {
            Cita_Game.Instance().panelPlayerAction.Dismiss();

            yield return new WaitForSeconds(1);
        }
        else if (step_num == GuideStep.STEP_12)
        {
            yield return new WaitForSeconds(1);
        }

        // Every finished step except STEP_4 refreshes all player panels before moving on.
        if (GuideStep.STEP_4 != step_num)
        {
            UpdatePlayerInfo();
        }
        // Casting to int and back advances the enum by one; for example, STEP_12 becomes STEP_13,
        // and after STEP_13 the value becomes STEP_14, so GoToStep only logs.
        step_num = (GuideStep)(int)step_num + 1;
        GoToStep();
    }

    // 更新英雄身份变更后玩家的显示
    private void UpdatePlayerInfo()
    {
        // Players without a panel are skipped.
        for (int i = 0; i < playerList.Count; i++)
        {
            Cita_PanelPlayer panelPlayer = Cita_Game.Instance().GetPanelPlayerByUserid(playerList[i].userid);
            if (panelPlayer != null)
            {
                panelPlayer.UpdateHeroRole();
                panelPlayer.UpdatePlayerInfo();
            }
        }
    }

    /// <summary>
    /// Every entry gets iswin 1 and zero exp, gold and standing, so only the scores differ between
    /// players.
    /// </summary>
    public List<Cita_GameOverPlayerResult> GetGameOverData()
    {
        List<Cita_GameOverPlayerResult> list = new List<Cita_GameOverPlayerResult>();
        for (int i = 0; i < playerList.Count; i++)
        {
            Cita_GameOverPlayerResult data = new Cita_GameOverPlayerResult();
            data.addExp = 0;
            data.addGold = 0;
            data.addStanding = 0;
            data.playerId = playerList[i].userid;
            data.nickname = playerList[i].nickName;
            data.avatarUrl = playerList[i].iconUrl;
            data.scoreSet = CalulatePlayerScore(playerList[i]);
            data.iswin = 1;

            list.Add(data);
        }

        // Comparing b to a sorts by total score from highest to lowest. List.Sort is not stable,
        // so equal totals may come out in either order.
        list.Sort((a, b) =>
        {
            return b.scoreSet.totalScore.CompareTo(a.scoreSet.totalScore);
        });

        return list;
    }

    /// <summary>
    /// Adds five parts into totalScore; a null player returns the ScoreSet as constructed. Reads
    /// playerList[2], so playerList must hold at least three players.
    /// </summary>
    public Cita_GameOverPlayerResult.ScoreSet CalulatePlayerScore(Cita_PlayerData playerData)
    {
        Cita_GameOverPlayerResult.ScoreSet scoreSet = new Cita_GameOverPlayerResult.ScoreSet();
        if (playerData != null)
        {
            //计算总分：
            //1.建造价值总和
            //2.五种建造卡
            //3.率先达成的分
            //4.达成的分
            //5.特殊计分

            //1.建造价值总和
            foreach (int id in playerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(id);
                // The building score is the sum of the cost of every built card.
                scoreSet.buildScore += cardData.cost;
            }
            //2.五种建造卡
            List<int> totalBuildType = new List<int>();
            int cardType = 0;
            foreach (int id in playerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(id);
                // Card 18 adds one extra type each time instead of adding its own type to the set.
                // For example, four distinct types plus card 18 gives 4 + 1 = 5, which earns the 3
                // bonus points.
                if (cardData.ID == 18)
                {
                    cardType++;
                }
                else if (!totalBuildType.Contains(cardData.type))
                {
                    totalBuildType.Add(cardData.type);
                }
            }
            if (totalBuildType.Count + cardType >= 5)
            {
                scoreSet.fiveTypeScore += 3;
            }
            //3.率先达成的分
            if (playerData.userid == playerList[2].userid)
            {
                scoreSet.firstFinishScore += 4;
            }
            //4.达成的分
            if (playerData.buildCards.Count >= 7 && playerData.userid != playerList[2].userid)
            {
                scoreSet.otherFinishScore += 2;
            }
            //5.特殊计分
            if (playerData.buildCards.Contains(20) && playerData.heroid == 4)
            {
                scoreSet.specialScore += 5;
            }
            // Card 21 adds 1 for every built card of type 4, and counts itself if its own type is
            // 4.
            if (playerData.buildCards.Contains(21))
            {
                foreach (int id in playerData.buildCards)
                {
                    if (Cita_CardHelper.Instance().GetCardDataByID(id).type == 4)
                    {
                        scoreSet.specialScore += 1;
                    }
                }
            }
            // Card 24 adds the player's coins, card 26 adds the hand size, and card 29 adds a flat
            // 2.
            if (playerData.buildCards.Contains(24))
            {
                scoreSet.specialScore += playerData.coin;
            }
            if (playerData.buildCards.Contains(26))
            {
                scoreSet.specialScore += playerData.cards.Count;
            }
            if (playerData.buildCards.Contains(29))
            {
                scoreSet.specialScore += 2;
            }


            scoreSet.totalScore = scoreSet.buildScore + scoreSet.fiveTypeScore + scoreSet.firstFinishScore +
                                  scoreSet.otherFinishScore + scoreSet.specialScore;
        }
        return scoreSet;
    }
}
