/*
 * Runs a scripted tutorial match against a fixed robot opponent. StartGuide fills both player
 * slots and enters step 0. From then on each step follows one cycle: GoToStep sets up the table
 * and the step's guide child; the player's action calls OnStepFinish, which replays the scripted
 * result and hides that child; AnimStart then waits, plays the opponent's moves, increments
 * step_num and calls GoToStep again. Every entry point returns at once unless the run mode is
 * Tutorial, and the chain ends when step 20 switches to Online.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Duel_Guide : MonoBehaviour
{
    /// <summary>
    /// Evaluated when the component instance is created, so NetManager's user data must already
    /// exist at that point.
    /// </summary>
    private int playerId_self = NetManager.Instance().userData.userid;
    /// <summary>
    /// Fixed id for the robot; every lookup of the second player's data or panel uses it, so it
    /// must not equal the local user's id.
    /// </summary>
    private int playerId_oppo = -100;

    /// <summary>
    /// Highest step number; GoToStep treats any step above it as the end of the tutorial and
    /// switches to online mode.
    /// </summary>
    private const int STEP_MAX = 20;

    /// <summary>
    /// Each value doubles as the index of a child of this object: RefreshViewByStep shows child
    /// (int)step_num and OnStepFinish hides it.
    /// </summary>
    public enum GuideStep
    {
        STEP_0 = 0,
        /// <summary>
        /// 选择奇迹卡
        /// </summary>
        STEP_1 = 1,
        STEP_2 = 2,
        STEP_3 = 3,
        /// <summary>
        /// 完成一张卡
        /// </summary>
        STEP_4 = 4,
        STEP_5 = 5,
        STEP_6 = 6,
        STEP_7 = 7,
        STEP_8 = 8,
        STEP_9 = 9,
        /// <summary>
        /// 获得一张军事卡
        /// </summary>
        STEP_10 = 10,
        STEP_11 = 11,
        STEP_12 = 12,
        STEP_13 = 13,
        STEP_14 = 14,
        STEP_15 = 15,
        STEP_16 = 16,
        STEP_17 = 17,
        STEP_18 = 18,
        STEP_19 = 19,
        STEP_20 = 20,
        /// <summary>
        /// One past STEP_MAX, reached after step 20 increments step_num.
        /// </summary>
        None = 21,  //教学结束
    }

    /// <summary>
    /// Public flag written per step (true in steps 4, 5 and 13, false in 15); this class never
    /// reads it.
    /// </summary>
    public bool isBuildCard = true;

    private static Duel_Guide instance;
    /// <summary>
    /// Starts at STEP_0, the enum's zero value.
    /// </summary>
    private GuideStep step_num;

    /// <summary>
    /// 获取实例 
    /// </summary>
    /// <returns></returns>
    public static Duel_Guide Instance()
    {
        // Lazily caches the component on the scene object named GameGuide; if that object is
        // absent, GameObject.Find returns null and GetComponent throws.
        if (instance == null)
        {
            instance = GameObject.Find("GameGuide").GetComponent<Duel_Guide>();
        }
        return instance;
    }

    /// <summary>
    /// GoToStep reads playerInfoArray slots 0 and 1, so the player data must be built before the
    /// first step runs.
    /// </summary>
    public void StartGuide()
    {
        Instance();
        InitPanelPlayerInfo();
        GoToStep();
    }

    private void InitPanelPlayerInfo()
    {
        // Slot 0 is the local user and slot 1 the robot; GoToStep relies on this order for
        // playerData1 and playerData2.
        Duel_Game.Instance().playerInfoArray[0] = new Duel_PlayerInfo();
        Duel_Game.Instance().playerInfoArray[0].playerId = playerId_self;
        Duel_Game.Instance().playerInfoArray[0].avatarurl = NetManager.Instance().userData.iconurl;
        Duel_Game.Instance().playerInfoArray[0].nickname = NetManager.Instance().userData.nickname;
        Duel_Game.Instance().playerInfoArray[0].InitData();

        Duel_Game.Instance().playerInfoArray[1] = new Duel_PlayerInfo();
        Duel_Game.Instance().playerInfoArray[1].playerId = playerId_oppo;
        Duel_Game.Instance().playerInfoArray[1].avatarurl = "http://static.example/icon/base.png";
        Duel_Game.Instance().playerInfoArray[1].nickname = "机器人";
        Duel_Game.Instance().playerInfoArray[1].InitData();

        // The panels are found by id, so the ids assigned above decide which panel each player
        // gets.
        Duel_Game.Instance().GetPanelPlayerInfoById(playerId_self).InitPanelInfo();
        Duel_Game.Instance().GetPanelPlayerInfoById(playerId_oppo).InitPanelInfo();
    }

    private void GoToStep()
    {
        if (Duel_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        if ((int)step_num > STEP_MAX)
        {
            Duel_Game.runMode = RunMode.Online;
            return;
        }

        Duel_PlayerInfo playerData1 = Duel_Game.Instance().playerInfoArray[0];
        Duel_PlayerInfo playerData2 = Duel_Game.Instance().playerInfoArray[1];

        // Steps 6, 11, 14, 16 and 18 have no setup case; here they only switch the visible guide
        // child, and their action, if any, runs in OnStepFinish.
        switch (step_num)
        {
            case GuideStep.STEP_0:
                {
                    Duel_PanelGuideNotice.Instance().Show();
                    break;
                }
            case GuideStep.STEP_1:
                {
                    // Eight wonder ids and five development card ids seed the draft at age 0; both
                    // players' data is reset first.
                    int[] wonderCards = { 5, 2, 3, 4, 1, 6, 7, 8 };
                    int[] developCards = { 401, 402, 403, 404, 405 };
                    List<int> lstId = new List<int>(wonderCards);
                    int age = 0;
                    playerData1.InitData();
                    playerData2.InitData();
                    Duel_Game.Instance().InitGameData(wonderCards, developCards);
                    Duel_Game.Instance().panelSelectWonderCard.InitWonderCardsData(lstId, age);
                    Duel_Game.Instance().panelSelectWonderCard.SetSelectedEnable(true);
                    break;
                }
            case GuideStep.STEP_2:
                {
                    // Same layout as step 1 with -1 in the slots whose ids 5, 2, 3, 4 and 6 were
                    // handed out during step 1, leaving 1, 7 and 8.
                    int[] wonderCards = { -1, -1, -1, -1, 1, -1, 7, 8 };
                    int[] developCards = { 404, 402, 403, 401, 405 };
                    List<int> lstId = new List<int>(wonderCards);
                    int age = 4;

                    Duel_Game.Instance().InitGameData(wonderCards, developCards);
                    Duel_Game.Instance().panelSelectWonderCard.InitWonderCardsData(lstId, age);
                    Duel_Game.Instance().panelSelectWonderCard.SetSelectedEnable(true);
                    break;
                }
            case GuideStep.STEP_3:
                {
                    // Twenty era card ids laid out as an age-1 table; only card 203 stays
                    // clickable, and step 4 completes it.
                    int[] cids = { 201, 219, 218, 205, 217, 214, 208, 204, 209, 210, 211, 206, 213, 207, 220, 202, 216, 203, 212, 215 };
                    UpdateTableCard(cids, 1);
                    // UpdateCardHight enables every card first, so SetClickedByCardNo must follow
                    // it for the single-card restriction to be the last change.
                    UpdateCardHight();
                    SetClickedByCardNo(203);
                    break;
                }
            case GuideStep.STEP_4:
                {
                    isBuildCard = true;
                    break;
                }
            case GuideStep.STEP_5:
                {
                    // Science symbols 1, 2, 4, 3 and 5 go to the local player; step 7 adds 2
                    // again, step 8 adds 0, and step 9 clears them all.
                    playerData1.AddScience(1);
                    playerData1.AddScience(2);
                    playerData1.AddScience(4);
                    playerData1.AddScience(3);

                    playerData1.AddScience(5);
                    isBuildCard = true;
                    UpdateCardHight();
                    SetClickedByCardNo(216);
                    break;
                }
            case GuideStep.STEP_7:
                {
                    playerData1.AddScience(2);
                    int[] dcs = { 404, 402, 403, 401, 405 };
                    // Opens development card selection with the same five ids as step 2;
                    // OnStepFinish for step 7 then completes card 401.
                    Duel_Game.Instance().OnRecvSelectedDevelopCardStart(playerId_self, dcs, 1);
                    break;
                }
            case GuideStep.STEP_8:
                {
                    // Step 8 finishes itself: OnStepFinish starts AnimStart, which runs to its
                    // 3-second wait, so step_num is still 8 when RefreshViewByStep below shows
                    // child 8 again during that wait.
                    playerData1.AddScience(0);
                    OnStepFinish();
                    break;
                }
            case GuideStep.STEP_9:
                {
                    // Removes the science collected in steps 5 to 8 before the military part
                    // begins.
                    playerData1.ownScience.Clear();
                    break;
                }
            case GuideStep.STEP_10:
                {
                    UpdateCardHight();
                    SetClickedByCardNo(212);
                    // Robot penalties zeroed and conflict indicator and force set to 7; card 212
                    // is completed in step 11, and a game over with win type 3 follows 6 seconds
                    // later.
                    playerData2.militaryGoldPunishment = new int[] { 0, 0, 0 };
                    Duel_Game.Instance().tableGameData.conflictIndicator = 7;
                    playerData1.forcePoint = 7;
                    Duel_Game.Instance().panelLeftConflict.RefreshPanel(7);
                    break;
                }
            case GuideStep.STEP_12:
                {
                    // Resets the conflict track to 0 and gives the robot penalties 0, 2 and 5
                    // after the step-11 game-over panel is dismissed.
                    playerData2.militaryGoldPunishment = new int[] { 0, 2, 5 };
                    Duel_Game.Instance().tableGameData.conflictIndicator = 0;
                    playerData1.forcePoint = 0;
                    Duel_Game.Instance().panelLeftConflict.RefreshPanel(0);
                    break;
                }
            case GuideStep.STEP_13:
                {
                    // 25 gold for the local player; card 206 is the only clickable card and is
                    // completed in step 14.
                    playerData1.rGold = 25;
                    UpdateCardHight();
                    SetClickedByCardNo(206);
                    isBuildCard = true;
                    break;
                }
            case GuideStep.STEP_15:
                {
                    UpdateCardHight();
                    // Adds era card entries 109 and 110 under key 3 before card 202 is made the
                    // only clickable card; step 16 completes 202 with a last argument of 1 instead
                    // of 0.
                    playerData1.AddEarCardInfo(3, 109);
                    playerData1.AddEarCardInfo(3, 110);
                    SetClickedByCardNo(202);
                    isBuildCard = false;
                    break;
                }
            case GuideStep.STEP_17:
                {
                    // Rebuilds the table as an age-3 layout in which only the first slot holds a
                    // card (301) and every other slot is -1.
                    Duel_Game.Instance().ResetGameTable();
                    int[] cards = { 301, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
                    UpdateTableCard(cards, 3);
                    playerData2.militaryGoldPunishment = new int[] { 0, 0, 5 };
                    Duel_Game.Instance().tableGameData.conflictIndicator = 3;
                    playerData1.forcePoint = 3;
                    Duel_Game.Instance().panelLeftConflict.RefreshPanel(4);
                    break;
                }
            case GuideStep.STEP_19:
                {
                    // The build panel is closed before the foundation panel is set to wonder 5.
                    Duel_Game.Instance().panelSeeOrBuildWonderCard.Dismiss();
                    UpdateCardHight();
                    GameObject canvas = GameObject.Find("/Canvas");
                    // Transform.Find resolves the panel by child name under the root Canvas even
                    // while the panel is inactive.
                    Duel_PanelConfirmWonderFoundation panelConfirmWonderFoundation = canvas.transform.Find("PanelConfirmWonderFoundation").
                        GetComponent<Duel_PanelConfirmWonderFoundation>();
                    panelConfirmWonderFoundation.SetBuildWonderCardNo(5);

                    // The hint asks the player to pick a card as the wonder's foundation.
                    Duel_Game.Instance().panelGameActionHint.Show("请选择一张卡牌作为奇观的基石！");
                    List<Duel_TableEraCard> tableEraCards = Duel_Game.Instance().GetTableEraCardList();
                    // Only card 301 is switched to wonder-building mode and left clickable; step
                    // 20 dismisses the panel and completes 301.
                    foreach (Duel_TableEraCard t in tableEraCards)
                    {
                        if (t.eraCard.GetCardData().ID == 301)
                        {
                            t.SetBuildWonder(true);
                            SetClickedByCardNo(301);
                            t.SetClickEnable(true);
                        }
                    }
                    canvas.transform.Find("BgBuildFoundationAction").gameObject.SetActive(true);
                    break;
                }
            case GuideStep.STEP_20:
                {
                    break;
                }
        }
        // Runs for every step, including those with no case, so the guide child and both player
        // panels always match the current step.
        RefreshViewByStep();
        Refresh_PlayeInfo(playerId_self);
        Refresh_PlayeInfo(playerId_oppo);
    }

    /// <summary>
    /// Called when the player finishes the current step's action, and directly by GoToStep in step
    /// 8; steps without a case only hide their child and advance.
    /// </summary>
    public void OnStepFinish()
    {
        if (Duel_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        switch (step_num)
        {
            case GuideStep.STEP_0:
                {
                    break;
                }
            case GuideStep.STEP_1:
                {
                    // Scripted wonder pick; AnimStart plays the rest of the draft for step 1.
                    int[] ids = { 5 };
                    Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId_oppo, 1, playerId_self, ids);
                    break;
                }
            case GuideStep.STEP_2:
                {
                    int[] ids = { 1, 8 };
                    Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId_oppo, 1, playerId_self, ids);
                    break;
                }
            case GuideStep.STEP_4:
                {
                    Duel_Game.Instance().OnRecvSelectedCardComplete(playerId_self, 203, -1, 0);
                    break;
                }
            case GuideStep.STEP_6:
                {
                    Duel_Game.Instance().OnRecvSelectedCardComplete(playerId_self, 216, -1, 0);
                    break;
                }
            case GuideStep.STEP_7:
                {
                    Duel_Game.Instance().OnRecvSelectedDevelopCardComplete(playerId_self, 401);
                    break;
                }
            case GuideStep.STEP_8:
                {
                    Duel_AnimGainScience anim8 = new Duel_AnimGainScience(this, 0, Duel_Game.Instance().GetPanelPlayerInfoById(playerId_self),
                        Duel_Game.Instance().GetPlayerInfoById(playerId_self));
                    anim8.Play();
                    break;
                }
            case GuideStep.STEP_11:
                {
                    Duel_Game.Instance().OnRecvSelectedCardComplete(playerId_self, 212, -1, 0);
                    break;
                }
            case GuideStep.STEP_14:
                {
                    Duel_Game.Instance().OnRecvSelectedCardComplete(playerId_self, 206, -1, 0);
                    break;
                }
            case GuideStep.STEP_16:
                {
                    Duel_Game.Instance().OnRecvSelectedCardComplete(playerId_self, 202, -1, 1);
                    break;
                }
            case GuideStep.STEP_20:
                {
                    GameObject canvas = GameObject.Find("/Canvas");
                    Duel_PanelConfirmWonderFoundation panelConfirmWonderFoundation = canvas.transform.Find("PanelConfirmWonderFoundation").
                        GetComponent<Duel_PanelConfirmWonderFoundation>();
                    panelConfirmWonderFoundation.Dismiss();
                    Duel_Game.Instance().OnRecvSelectedCardComplete(playerId_self, 301, 1, 2);
                    break;
                }
        }
        // GetChild throws unless this object has at least step_num + 1 children, so every step up
        // to STEP_20 needs its own child.
        transform.GetChild((int)step_num).gameObject.SetActive(false);
        StartCoroutine(AnimStart());
    }

    /// <summary>
    /// Plays the robot's moves for the finished step with pauses, then advances. Cases with no
    /// yield (9, 12 and steps without a case) run straight through inside StartCoroutine, so the
    /// next step starts before OnStepFinish returns.
    /// </summary>
    IEnumerator AnimStart()
    {
        switch (step_num)
        {
            case GuideStep.STEP_1:
                {
                    yield return new WaitForSeconds(1);
                    int[] ids = { 2, 3 };
                    Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId_self, 1, playerId_oppo, ids);
                    yield return new WaitForSeconds(1);
                    int[] ids2 = { 4 };
                    Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId_oppo, 2, playerId_self, ids2);
                    yield return new WaitForSeconds(1);
                    // After picks 5, 2, 3 and 4 the draft is re-seeded with 1, 6, 7 and 8 left,
                    // before the local player takes 6.
                    List<int> idss = new List<int>(new int[] { -1, -1, -1, -1, 1, 6, 7, 8 });
                    Duel_Game.Instance().panelSelectWonderCard.InitWonderCardsData(idss, 3);
                    int[] ids3 = { 6 };
                    Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId_self, 3, playerId_oppo, ids3);
                    yield return new WaitForSeconds(1);
                    break;
                }
            case GuideStep.STEP_2:
                {
                    yield return new WaitForSeconds(1);
                    int[] ids = { 7 };
                    Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId_self, 4, playerId_oppo, ids);
                    yield return new WaitForSeconds(1);
                    // The draft is over once wonder 7 is taken, leaving 1 and 8 from step 2.
                    Duel_Game.Instance().panelSelectWonderCard.Dismiss();
                    break;
                }
            case GuideStep.STEP_4:
                {
                    yield return new WaitForSeconds(2);
                    break;
                }
            case GuideStep.STEP_6:
                {
                    yield return new WaitForSeconds(5);
                    break;
                }
            case GuideStep.STEP_8:
                {
                    yield return new WaitForSeconds(3);
                    Duel_Game.Instance().OnRecvGameOver(BuildGameOverDataByWinType(2));
                    break;
                }
            case GuideStep.STEP_9:
                {
                    Duel_Game.Instance().panelGameOver.Dismiss();
                    break;
                }
            case GuideStep.STEP_11:
                {
                    yield return new WaitForSeconds(6);
                    Duel_Game.Instance().OnRecvGameOver(BuildGameOverDataByWinType(3));
                    break;
                }
            case GuideStep.STEP_12:
                {
                    Duel_Game.Instance().panelGameOver.Dismiss();
                    break;
                }
            case GuideStep.STEP_14:
                {
                    yield return new WaitForSeconds(2);
                    break;
                }
            case GuideStep.STEP_20:
                {
                    yield return new WaitForSeconds(5);
                    // Switching to Online before the game over makes the GoToStep call below
                    // return at its first check, ending the tutorial at None.
                    Duel_Game.runMode = RunMode.Online;
                    Duel_Game.Instance().OnRecvGameOver(BuildGameOverDataByWinType(0));
                    break;
                }
        }
        // Increments the enum's underlying int, moving to the next step value.
        step_num++;
        GoToStep();
    }

    /// <summary>
    /// Pushes the player's resources, avatar and every wonder to the panel, marking the built ones,
    /// then picks panel mode 0 in steps 1, 2 and 17 and mode 1 in all others.
    /// </summary>
    private void Refresh_PlayeInfo(int playerId)
    {
        Duel_PlayerInfo playerDta = Duel_Game.Instance().GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = Duel_Game.Instance().GetPanelPlayerInfoById(playerId);
        panelPlayerInfo.Refresh_ResPanel(playerDta);
        panelPlayerInfo.UpdateAvatarIcon(playerDta.avatarurl);
        foreach (int no in playerDta.wonders.Keys)
        {
            panelPlayerInfo.panelPlayerWondersCard.AddCard(playerDta.wonders[no]);
            if (playerDta.wonders[no].isBuilt)
            {
                panelPlayerInfo.panelPlayerWondersCard.BuildFinished(playerDta.wonders[no]);
            }
        }

        switch (step_num)
        {
            case GuideStep.STEP_1:
            case GuideStep.STEP_2:
            case GuideStep.STEP_17:
                {
                    panelPlayerInfo.ShowPanelInfo(0);
                    break;
                }
            default:
                {
                    panelPlayerInfo.ShowPanelInfo(1);
                    break;
                }
        }
    }

    /// <summary>
    /// Always names the local player as winner with a single player entry; this class passes win
    /// types 2, 3 and 0.
    /// </summary>
    private Duel_GameOverData BuildGameOverDataByWinType(int winType)
    {
        Duel_GameOverData data = new Duel_GameOverData();
        data.winType = winType;
        data.winner = playerId_self;
        data.playerlist = new List<Duel_GameOverData.Duel_GameOverPlayerInfo>();
        Duel_GameOverData.Duel_GameOverPlayerInfo p = new Duel_GameOverData.Duel_GameOverPlayerInfo();
        p.playerId = playerId_self;
        p.InitData();
        data.playerlist.Add(p);
        return data;
    }

    /// <summary>
    /// The child whose index equals the step number is shown and every other one hidden; at None or
    /// with too few children, all are hidden.
    /// </summary>
    private void RefreshViewByStep()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if ((int)step_num == i)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the table for the local player, then makes every live card clickable and clears
    /// wonder-building mode and the hint; callers narrow clickability afterwards.
    /// </summary>
    private void UpdateCardHight()
    {
        Duel_PlayerInfo playerData = Duel_Game.Instance().GetPlayerInfoById(playerId_self);
        Duel_Game.Instance().RefreshTableEraCards(playerData);
        Duel_Game.Instance().panelSeeOrBuildWonderCard.SetIsBuildEnable(true);
        for (int i = 0; i < Duel_Game.Instance().GetTableEraCardList().Count; i++)
        {
            Duel_TableEraCard card = Duel_Game.Instance().GetTableEraCardList()[i];
            // Unity's bool conversion treats a destroyed card as false, so destroyed entries are
            // skipped as well as null ones.
            if (card)
            {
                card.SetClickEnable(true);
            }
        }
        Duel_Game.Instance().SetBuildWonder(false);
        Duel_Game.Instance().panelGameActionHint.Dismiss();
    }

    private void UpdateTableCard(int[] eraCards, int eraAge)
    {
        // A null or empty layout returns before the table is touched.
        if (eraCards == null || eraCards.Length == 0)
        {
            return;
        }
        Duel_Game.Instance().InitTableData();
        // Only ages 1 and 3 add cards; any other age leaves the list as InitTableData leaves it.
        if (eraAge == 1)
        {
            Duel_Game.Instance().GetTableEraCardList().AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_1(eraCards));
        }
        else if (eraAge == 3)
        {
            Duel_Game.Instance().GetTableEraCardList().AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_3(eraCards));
        }
        foreach (Duel_TableEraCard tableEraCard in Duel_Game.Instance().GetTableEraCardList())
        {
            if (tableEraCard != null)
            {
                // Free cards are shown and turned face up only if selectable; cards that are not
                // free are hidden.
                if (tableEraCard.IsFree())
                {
                    tableEraCard.gameObject.SetActive(true);
                    if (tableEraCard.EnableSelected())
                    {
                        tableEraCard.SetDisplayFront(true);
                    }
                }
                else
                {
                    tableEraCard.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Enables the BoxCollider2D of each card whose ID matches and disables all others; if nothing
    /// matches, every collider ends up off, and cards without the component are left as they are.
    /// </summary>
    private void SetClickedByCardNo(int cardNo)
    {
        foreach (Duel_TableEraCard t in Duel_Game.Instance().GetTableEraCardList())
        {
            BoxCollider2D b2d = t.gameObject.GetComponent<BoxCollider2D>();
            if (b2d != null)
            {
                if (t.eraCard.GetCardData().ID == cardNo)
                {
                    b2d.enabled = true;
                }
                else
                {
                    b2d.enabled = false;
                }
            }
        }
    }
}
