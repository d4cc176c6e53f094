/*
 * Runs a scripted two-player tutorial locally. It builds a fixed table and player list, sends them
 * to Spice_Game, then walks through numbered steps. GoToStep sets up the panels for step_num and
 * shows the matching child object. OnStepFinish hides that child and starts AnimStart, which
 * replays that step's scripted action through Spice_Game.OnRecvPlayerActionComplete, waits,
 * increments step_num and calls GoToStep again. Later steps edit tableData and playerList in
 * place, so STEP_0 must run first to create them, and nothing happens unless Spice_Game.runMode is
 * Tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class Spice_GameGuide : MonoBehaviour {
    /// <summary>
    /// GoToStep returns as soon as step_num is above this value, so enum steps after 13 are never
    /// set up or shown by it.
    /// </summary>
    private const int STEP_MAX = 13;
    private const int PLAYER_NUM = 2;
    private const string BASE_SKIN_URL = "http://assets.example/wao/skin/base.png";
    private static Spice_GameGuide instance;
    /// <summary>
    /// Stays -1 until InitPanelPlayerInfo copies the local user's id; later steps use it to find
    /// the local player's panel.
    /// </summary>
    int userid = -1;
    /// <summary>
    /// Starts at STEP_0 as the enum default; its integer value is also used as a child index of
    /// this transform.
    /// </summary>
    GuideStep step_num; //当前所处步骤

    List<Spice_PlayerData> playerList = null;
    Spice_TableData tableData = null;
    /// <summary>
    /// Looks up the GameObject named "GameGuide" on the first call only and caches its component
    /// for later calls.
    /// </summary>
    public static Spice_GameGuide Instance() {
        if (null == instance) {
            instance = GameObject.Find("GameGuide").GetComponent<Spice_GameGuide>();
        }

        return instance;
    }

    /// <summary>游戏指导步骤</summary>
    public enum GuideStep {
        STEP_0 = 0,
        STEP_1 = 1,
        STEP_2 = 2,
        STEP_3 = 3,
        STEP_4 = 4,
        STEP_5 = 5,
        STEP_6 = 6,
        STEP_7 = 7,
        STEP_8 = 8,
        STEP_9 = 9,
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
        None
    }
    /// <summary>开始指导</summary>
    public void StartGuide() {
        // Runs whatever step step_num currently holds, which is STEP_0 unless SetStepNum changed
        // it.
        GoToStep();
    }

    /// <summary>初使化台面数据</summary>
    void InitTableData() {
        //台面数据初使化
        tableData = new Spice_TableData();
        // The two piles come from Spice_CardHelper; the face-up cards below are fixed so the
        // scripted actions in AnimStart hit known positions.
        tableData.traderCardPile = Spice_CardHelper.Instance().GetCommonTraderCards();
        tableData.scoreCardPile = Spice_CardHelper.Instance().GetScoreCards();
        //翻开卡牌
        List<Spice_TableTraderCardData> droleTrader = new List<Spice_TableTraderCardData>();
        droleTrader.Add(new Spice_TableTraderCardData(31));
        droleTrader.Add(new Spice_TableTraderCardData(18));
        droleTrader.Add(new Spice_TableTraderCardData(9));
        droleTrader.Add(new Spice_TableTraderCardData(29));
        droleTrader.Add(new Spice_TableTraderCardData(35));
        droleTrader.Add(new Spice_TableTraderCardData(40));

        // AnimStart STEP_2 removes index 1 while sending cardid 18, which lines up with the second
        // card added here.
        tableData.traderCards.AddRange(droleTrader);
        //积分卡牌翻牌
        tableData.scoreCards.AddRange(new List<int>() { 51, 47, 48, 49, 50 });
        // Each scripted ScoreBuyGold step decrements goldCoinNum, so it goes 4 to 3 after STEP_7
        // and 3 to 2 after STEP_10.
        tableData.goldCoinNum = 4;
        tableData.silverCoinNum = 4;
    }

    /// <summary>初使化玩家信息面板</summary>
    void InitPanelPlayerInfo() {
        //按座位号顺序排列
        playerList = new List<Spice_PlayerData>();
        // Seat 0 is the local user from NetManager's userData; every other seat is a robot.
        for (int i = 0; i < PLAYER_NUM; i++) {
            Spice_PlayerData playerData = new Spice_PlayerData();
            playerData.skinUrlList = new List<string>();
            if (0 == i) {
                playerData.userid = NetManager.Instance().userData.userid;
                playerData.nickName = NetManager.Instance().userData.nickname;
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                userid = NetManager.Instance().userData.userid;
                //玩家皮肤地址
                if (null != NetManager.Instance().userData.wearedUrlList && NetManager.Instance().userData.wearedUrlList.Count > 0) {
                    playerData.skinUrlList.Add(NetManager.Instance().userData.wearedUrlList[0]);
                } else {
                    playerData.skinUrlList.Add(BASE_SKIN_URL);
                }
            } else {
                // For i = 1 this gives -101, the id AnimStart STEP_10 uses to play the robot's
                // action.
                playerData.userid = -100 - i;
                playerData.nickName = string.Format("机器人{0}号", i);
                // The robot reuses the local user's icon.
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                playerData.skinUrlList.Add(BASE_SKIN_URL);
            }
            // Both fields take the loop index, so list order, seat order and action order match.
            playerData.seatNum = i;
            playerData.actionNo = i;
            // Both seats start with 4 yellow; STEP_10 later overwrites these counts.
            switch (i) {
                case 0:
                    playerData.spiceGroup.yellow_num = 4;
                    break;
                case 1:
                    playerData.spiceGroup.yellow_num = 4;
                    break;
            }
            // Each player holds trader cards 1 and 2, which AnimStart STEP_4 and STEP_6 upgrade by
            // cardid.
            playerData.traderCards.AddRange(new List<int>() { 1, 2 });

            playerList.Add(playerData);
        }
    }
    /// <summary>游戏引导到步骤</summary>
    public void GoToStep() {
        // Both guards return before RefreshViewByStep, so in these cases child visibility is left
        // as it was.
        if (RunMode.Tutorial != Spice_Game.runMode) {
            return;
        }
        if ((int)step_num > STEP_MAX) {
            return;
        }

        // Steps with no case here (such as STEP_9, STEP_12, STEP_13) only refresh which child is
        // visible.
        switch (step_num) {
            case GuideStep.STEP_0:
                InitTableData();
                InitPanelPlayerInfo();
                //玩家信息数据下发
                Spice_Game.Instance().InitPanelPlayerInfo(Spice_Tools.Clone(playerList));
                //台面信息数据下发                
                Spice_Game.Instance().InitPanelTable(Spice_Tools.Clone(tableData));
                Spice_PanelGameGuideNotice.Instance().Show();
                break;
            case GuideStep.STEP_1:
                // Shows the local player's used card heap by hierarchy path; AnimStart STEP_1
                // hides it again when the step finishes.
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/UsedCardHeap").gameObject.SetActive(true);
                break;
            case GuideStep.STEP_2:
                // Makes the local player current and refreshes table and hand card states from the
                // guide's tableData.
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);

                break;
            case GuideStep.STEP_3:
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);
                break;
            case GuideStep.STEP_4:
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);
                break;
            case GuideStep.STEP_5:
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);
                break;
            case GuideStep.STEP_6:
                // Opens the upgrade panel; the choice made there is replayed as fixed upgrade
                // entries by AnimStart STEP_6.
                Spice_Game.Instance().panelSpiceUpgrade.Show(2);//卡牌升级选择品质与数量
                break;
            case GuideStep.STEP_7:
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);

                break;
            case GuideStep.STEP_8:
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);
                break;
            case GuideStep.STEP_10:
                // Overwrites spice counts and scores in place (yellow 4 becomes 3 and 1) and adds
                // score cards, then sends the whole player list again.
                playerList[0].spiceGroup.yellow_num = 3;
                playerList[0].spiceGroup.red_num = 2;
                playerList[0].scoreCards.AddRange(new List<int>() { 52,53,54,55,56 });
                playerList[0].score = 66;
                playerList[1].spiceGroup.yellow_num = 1;
                playerList[1].spiceGroup.red_num = 1;
                playerList[1].scoreCards.AddRange(new List<int>() { 57, 58, 59, 60});
                playerList[1].score = 50;
                Spice_Game.Instance().InitPanelPlayerInfo(Spice_Tools.Clone(playerList));
                Spice_Game.Instance().panelTable.UpdateCardState(tableData, true);
                break;
            case GuideStep.STEP_11:
                // Final scores of 76 and 51 make seat 0 the only highest score when
                // GetGameOverData computes iswin.
                playerList[0].score = 76;
                playerList[1].score = 51;
                Spice_Game.Instance().roundNum = 25;
                Spice_Game.Instance().OnRecvGameOver(GetGameOverData());
                break;
        }
        // Runs after every case, including steps that have no case.
        RefreshViewByStep();
    }
    /// <summary>根据当前步骤刷新视图</summary>
    void RefreshViewByStep() {
        // Only the child whose index equals step_num is active; at step 3, child 3 is on and all
        // others are off, and all are off if step_num is past the last child.
        for (int i = 0; i < transform.childCount; i++) {
            if ((int)step_num == i) {
                transform.GetChild(i).gameObject.SetActive(true);
            } else {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>步骤完成指定号数步骤</summary>
    public void OnStepFinish(GuideStep stepNum) {
        // Finish reports for any step other than the current one are ignored, so they cannot
        // advance the guide.
        if (stepNum == step_num) {
            OnStepFinish();
        }
    }
    /// <summary>步骤完成</summary>
    public void OnStepFinish() {
        if (RunMode.Tutorial != Spice_Game.runMode) {
            return;
        }
        // Hides the current step's child before the coroutine starts; GetChild needs more children
        // than step_num.
        transform.GetChild((int)step_num).gameObject.SetActive(false);
        StartCoroutine(AnimStart());
    }
    /// <summary>
    /// Replays the finished step's action, waits so it can play out, then advances one step; steps
    /// without a case advance at once.
    /// </summary>
    IEnumerator AnimStart() {
        Spice_ActionData actionData = new Spice_ActionData();
        switch (step_num) {
            case GuideStep.STEP_1:
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/UsedCardHeap").gameObject.SetActive(false);
                break;
            case GuideStep.STEP_2:
                actionData.actionid = (int)EActionType.SendTraderCard;
                actionData.cardid = 18;
                // With cards 31, 18, 9, 29, 35, 40, this removes 18 and appends 33, giving 31, 9,
                // 29, 35, 40, 33.
                tableData.traderCards.RemoveAt(1);
                tableData.traderCards.Add(new Spice_TableTraderCardData(33));
                // Adds a yellow spice to the payment list of the card now at index 0.
                tableData.traderCards[0].paySpiceOnCardList.Add((int)Spice_ConstDefineQuality.quality_n_yellow);
                // Sends the table as it stands after the edits above.
                actionData.tableData = Spice_Tools.Clone(tableData);
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_3:
                actionData.actionid = (int)EActionType.UpgradeTraderCard;
                actionData.cardid = 18;
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_4:
                actionData.actionid = (int)EActionType.UpgradeTraderCard;
                actionData.cardid = 1;
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_6:
                actionData.actionid = (int)EActionType.UpgradeTraderCard;
                actionData.cardid = 2;
                List<Spice_UpgradeSpice> upSpiceList = new List<Spice_UpgradeSpice>();
                upSpiceList.Add(new Spice_UpgradeSpice((int)Spice_ConstDefineQuality.quality_n_yellow, (int)Spice_ConstDefineQuality.quality_n_red, 1));
                upSpiceList.Add(new Spice_UpgradeSpice((int)Spice_ConstDefineQuality.quality_n_blue, (int)Spice_ConstDefineQuality.quality_n_green, 1));
                actionData.upgradeSpiceGroup = upSpiceList;
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_7:
                actionData.actionid = (int)EActionType.ScoreBuyGold;
                actionData.cardid = 51;
                // Removes 51 and appends 67, leaving 47, 48, 49, 50, 67.
                tableData.scoreCards.RemoveAt(0);
                tableData.scoreCards.Add(67);
                tableData.goldCoinNum--;
                actionData.coinNo = 1;
                actionData.tableData = Spice_Tools.Clone(tableData);
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_8:
                actionData.actionid = (int)EActionType.PassRound;
                actionData.tableData = Spice_Tools.Clone(tableData);
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                // Passing a round waits 2 seconds instead of the usual 4.
                yield return new WaitForSeconds(2.0f);
                break;
            case GuideStep.STEP_10:
                actionData.actionid = (int)EActionType.ScoreBuyGold;
                actionData.cardid = 47;
                // Removes 47 and appends 68, leaving 48, 49, 50, 67, 68, with gold at 2.
                tableData.scoreCards.RemoveAt(0);
                tableData.scoreCards.Add(68);
                tableData.goldCoinNum--;
                actionData.coinNo = 1;
                actionData.tableData = Spice_Tools.Clone(tableData);
                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);

                // A fresh action object so none of the buy action's fields carry over into the
                // robot's upgrade.
                actionData = new Spice_ActionData();
                actionData.actionid = (int)EActionType.UpgradeTraderCard;
                actionData.cardid = 1;
                Spice_Game.Instance().OnRecvPlayerActionComplete(-101, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
        }
        // Past STEP_13 this yields 14, and GoToStep then returns without doing anything.
        step_num += 1;
        GoToStep();
        yield return null;
    }

    /// <summary>
    /// Builds one result per player in list order; when scores tie, every player holding the
    /// maximum gets iswin 1. avatarUrl stays unset when a player has no skin.
    /// </summary>
    public List<Spice_PlayerResultClient> GetGameOverData() {
        List<Spice_PlayerResultClient> playerResultList = new List<Spice_PlayerResultClient>();
        for (int i = 0; i < playerList.Count; i++) {
            Spice_PlayerData playerData = playerList[i];
            Spice_PlayerResultClient playerResult = new Spice_PlayerResultClient();
            playerResult.userid = playerData.userid;
            playerResult.nickname = playerData.nickName;
            playerResult.score = playerData.score;
            playerResult.seatnum = playerData.seatNum;
            // The player with the highest score is marked as the winner in the tutorial result.
            playerResult.iswin = (playerData.score == playerList.Max(p => p.score)) ? 1 : 0;
            if ((null != playerData.skinUrlList) && playerData.skinUrlList.Count > 0) {
                playerResult.avatarUrl = playerData.skinUrlList[0];
            }
            playerResultList.Add(playerResult);
        }
        return playerResultList;
    }

    //*********************不重要的************************
    //下一子步骤
    public void OnClickNextStep(int step_num) {
        // Casts the int to a step, so a click only advances when it names the current step.
        OnStepFinish((GuideStep)step_num);
    }
    public void ShowStepNumObject() {
        // Shows the current step's child again without changing the step.
        transform.GetChild((int)step_num).gameObject.SetActive(true);
    }
    public void DismissStepNumObject(GuideStep stepNum) {
        if (stepNum == step_num) {
            transform.GetChild((int)step_num).gameObject.SetActive(false);
        }
    }
    public bool IsStepNum(GuideStep stepNum) {
        return step_num == stepNum;
    }
    public void SetStepNum(GuideStep stepNum) {
        // Only sets the step; call GoToStep or StartGuide afterwards to set it up and show its
        // child.
        step_num = stepNum;
    }
}
