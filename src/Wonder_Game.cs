/*
 * Drives the client side of one multi-player card game from the network callbacks it receives: the
 * tribe draw and tribe card choice, era card actions, skills, tribe wars, game over and recovery.
 * Each callback updates the shared player and table data and then shows or hides UI panels in the
 * order the messages arrive. The player list from the init or recovery message is sorted by seat,
 * filled with the draw results, and then changed in place by build passes that move coins between
 * seat neighbours and recompute scores. Build checks find resource shortfalls, branch them through
 * the player's or-resources, and split what remains between the left and right neighbours to price
 * the cheapest purchase. The master user id decides whose choice panels open, and the three
 * on-screen panels show that player and both seat neighbours.
 */
using System.Linq;

public class Wonder_Game : UnityEngine.MonoBehaviour, INetRecvMsgWonderCallback
{
    /// <summary>
    /// Scene references set in the inspector. DismissAllPanels hides the phase panels among them
    /// between steps; the top bar, ranking, help, rule, voice and player panels are not touched by
    /// it.
    /// </summary>
    public Wonder_PanelRandomTribe panelRandomTribe;
    public Wonder_PanelSelectEraCard panelSelectEraCard;
    public Wonder_PanelSelectTribeCard panelSelectTribeCard;
    public Wonder_PanelBuildNotice panelBuildNotice;
    public Wonder_PanelBuildNotice2 panelBuildNotice2;
    public Wonder_PanelSeeAndSelectEraCards panelSeeAndSelectEraCards;
    public Wonder_PanelButtons panelButtons;
    public Wonder_PanelTop panelTop;
    public Wonder_PanelRank panelRank;
    public Wonder_PanelWar panelWar;
    public Wonder_PanelHelp panelHelp;
    public Wonder_PanelSeeAllCards panelSeeAllCards;
    public Wonder_PanelPlayerAcitonHint panelPlayerAcitonHint;
    public Wonder_PanelGameRule panelGameRule;
    public Wonder_PanelSeePlayerCards panelSeePlayerCards;
    public Wonder_PanelVoice panelVoice;
    /// <summary>
    /// 3个玩家展示的玩家信息面板（中间玩家，左边玩家，右边玩家）
    /// </summary>
    public System.Collections.Generic.List<Wonder_PanelPlayer> panelPlayerList;
    /// <summary>
    /// 观战玩家查看规则赠送礼物时的展示位置
    /// </summary>
    public UnityEngine.Transform watchPosition;
    /// <summary>
    /// Timeout that GetCountDownTime gives a room member marked offline, in place of the room's
    /// configured timeout.
    /// </summary>
    public static int ACTION_TIMEOUT_OFFLINE = 10;
    /// <summary>
    /// Static, so it outlives this component and scene loads. SetRunMode writes it and IsRunMode
    /// reads it, and SingleGameOverContinue puts it back to Online before returning to the hall.
    /// </summary>
    public static RunMode runMode = RunMode.Online;
    private static Wonder_Game instance = null;
    //游戏登陆之后判断延迟判断是否切出后台返回，断线重连无法获取问题
    public static bool gameScenceFine = false;
    /// <summary>
    /// Replaced by each OnRecvPlayerActionStart and by recovery; its eraAge and roundNum choose
    /// which animations and timers run.
    /// </summary>
    private Wonder_TableData tableData = null;
    /// <summary>
    /// Holds the list object the init or recovery message passed in, not a copy.
    /// OnRandomTribeFinish sorts it in place and every score update changes its entries.
    /// </summary>
    private System.Collections.Generic.List<Wonder_PlayerData> playerDataList = null;
    //3个展示玩家 左边玩家，中间玩家，右边玩家
    public int leftUserid = -1;
    public int centerUserid = -1;
    public int rightUserid = -1;
    /// <summary>
    /// Player whose own choice panels open: the local user when they are a room member or in
    /// tutorial mode, otherwise the first player in the list.
    /// </summary>
    private int masterUserid = -1;
    /// <summary>
    /// Set by a game-over message or a recovery of the game-over state; while it is set, resuming
    /// the application no longer asks for recovery.
    /// </summary>
    private bool isGameOver = false;
    /// <summary>
    /// Local count of action-start messages, separate from tableData.roundNum; it goes to the
    /// game-over dialog and the debug logs.
    /// </summary>
    public int roundNum;

    public static Wonder_Game Instance()
    {
        // The scene lookup runs only while the cache is null. Unity's overloaded null check also
        // treats a destroyed component as null, so the object is found again after a reload; with
        // no object named Game this returns null.
        if (instance == null && UnityEngine.GameObject.Find("Game") != null)
        {
            instance = UnityEngine.GameObject.Find("Game").GetComponent<Wonder_Game>();
        }

        return instance;
    }

    void Awake()
    {
        // Keeps the app running while unfocused so that network callbacks keep being processed.
        UnityEngine.Application.runInBackground = true;
        isGameOver = false;
        // The card tables are loaded here, before any message handler calls GetCardDataByID.
        Wonder_EraCardHelper.Instance().InitCards();
        Wonder_TribeCardHelper.Instance().InitCards();
    }

    /// <summary>
    /// 返回游戏时调用
    /// </summary>
    /// <param name="isPause"></param>
    void OnApplicationPause(bool isPause)
    {
        // Only online and watch modes react; pausing in tutorial mode changes nothing here.
        if (IsRunMode(RunMode.Online, RunMode.Watch))
        {
            // Resuming an unfinished game rebuilds all state from the server instead of patching
            // it; a finished game, or a pause, only marks the scene as not yet synced.
            if (!isPause && !isGameOver)
            {
                //  请求游戏恢复数据
                NetManager.Instance().RecoverGame();
            }
            else
            {
                gameScenceFine = false;
            }
        }
    }

    void Start()
    {
        panelVoice.UpdateVoiceStates();
    }

    /// <summary>
    /// 收到初始化游戏信息
    /// </summary>
    public void OnRecvInitGameInfo(System.Collections.Generic.List<Wonder_PlayerData> playerDataList, Wonder_TableData tableData)
    {
        UnityEngine.Debug.Log(" ### OnRecvInitGameInfo ### playerDataList:" + playerDataList.Count.ToString());

        //加载玩家信息
        InitGameInfo(playerDataList, tableData);

        // No one acts during the draw animation, so all acting flags are cleared before it starts;
        // the animation calls OnRandomTribeFinish with the results.
        UpdateAllActioning(false);

        //随机种族卡 展示动画
        panelRandomTribe.Show(playerDataList.Count, 2, tableData.gameSeatNums, tableData.gameTribeIDs, OnRandomTribeFinish);
    }

    /// <summary>
    /// 加载玩家信息
    /// </summary>
    public void InitGameInfo(System.Collections.Generic.List<Wonder_PlayerData> playerDataList, Wonder_TableData tableData)
    {
        UserData userData = NetManager.Instance().userData;
        // Example: a local user who is not in the room member list, outside tutorial mode, gets
        // the first player's id, so choices and the centre panel follow that player.
        int userid = (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0 || IsRunMode(RunMode.Tutorial)) ? userData.userid : playerDataList[0].userid;
        SetMasterUserid(userid);
        // The centre starts on the master player; the left and right ids are filled only later, by
        // InitGameMainUI.
        SetCenterUserid(masterUserid);
        // Both are kept by reference, so the later sort and the score updates also change the
        // caller's objects.
        this.playerDataList = playerDataList;
        this.tableData = tableData;
    }

    void OnRandomTribeFinish(System.Collections.Generic.List<int> resultSeatNums, System.Collections.Generic.List<int> resultTribeIDs)
    {
        // The draw results are in seat order, so the list is sorted by seatNum first; result entry
        // i then goes to the player with the i-th lowest seatNum. Both result lists need at least
        // as many entries as there are players.
        playerDataList.Sort((Wonder_PlayerData x, Wonder_PlayerData y) => { return x.seatNum.CompareTo(y.seatNum); });
        for (int i = 0; i < playerDataList.Count; i++)
        {
            playerDataList[i].gameSeatNum = resultSeatNums[i];
            playerDataList[i].tribeID = resultTribeIDs[i];
        }
    }

    /// <summary>
    /// 收到玩家选择种族卡开始
    /// </summary>
    public void OnRecvPlayerSelectTribeCardStart(int timeout)
    {
        panelRandomTribe.Dismiss();
        Wonder_AudioManager.Instance.PlayBackGroundSound("music_background_trible");
        // Depends on tribeID having been set by OnRandomTribeFinish or by recovered data; a master
        // id that is not in the list yields null here.
        Wonder_PlayerData masterData = GetPlayerDataByUserid(masterUserid);
        panelSelectTribeCard.Show(masterData.tribeID, timeout);

        // Every player is marked as acting and the shared top timer starts with the server's
        // timeout.
        UpdateAllActioning(true);
        StartAllCountDown(timeout);
    }

    /// <summary>
    /// 收到玩家选择种族卡完成
    /// </summary>
    public void OnRecvPlayerSelectTribeCardComplete(int userid, int tribeCardid, System.Collections.Generic.List<Wonder_SelectTribeCardData> result)
    {
        Wonder_PlayerData playerData = GetPlayerDataByUserid(userid);

        // The flag is cleared even for an unknown user id; every on-screen panel redraws anyway.
        UpdatePlayerActioning(userid, false);

        if (playerData != null)
        {
            playerData.tribeCardID = tribeCardid;
            Wonder_TribeCard_Data tribeCard = Wonder_TribeCardHelper.Instance().GetCardDataByID(tribeCardid);
            // Adds the chosen tribe card's starting resources to the player's resource pool.
            playerData.AddResources(tribeCard.originResources);
        }

        // The master's own choice closes the choice panel and builds the main table; another
        // player's choice only re-initialises that player's panel, if it is on screen.
        if (userid == masterUserid)
        {
            panelSelectTribeCard.Close();
            InitGameMainUI();
            //移除顶部年代图标
            panelTop.transTopTittle.gameObject.SetActive(false);
        }
        else
        {
            Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
            if (panelPlayer != null)
            {
                panelPlayer.Init(GetPlayerDataByUserid(userid));
            }
        }

        if (result != null)
        {
            foreach (Wonder_SelectTribeCardData tribeCardData in result)
            {
                Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(tribeCardData.userid);
                if (panelPlayer != null)
                {
                    panelPlayer.UpdateActioning();
                }
            }

            // result lists the players who have chosen so far, and the phase timer stops once it
            // covers all of them. Example: 3 players with 3 entries stop it, while 2 entries leave
            // it running.
            if (playerDataList.Count == result.Count)
            {
                StopAllCountDown();
            }
        }
    }

    /// <summary>
    /// 展示门面板和卡牌
    /// </summary>
    public void InitGameMainUI()
    {
        // Needs seat numbers to be set, because the neighbours come from gameSeatNum. Panel slots
        // are 0 for centre, 1 for left and 2 for right, and UpdateCurrentThreePanelPlayer uses the
        // same mapping.
        UpdateCurrentThreePlayerid(masterUserid);

        panelTop.UpdateUI();
        panelRank.UpdateUI();
        panelButtons.UpdateUI();
        this.panelPlayerList[0].Init(GetPlayerDataByUserid(this.centerUserid));
        this.panelPlayerList[1].Init(GetPlayerDataByUserid(this.leftUserid));
        this.panelPlayerList[2].Init(GetPlayerDataByUserid(this.rightUserid));
    }


    /// <summary>
    /// 5.3 收到游戏阶段开始
    /// </summary>
    /// <param name="tableData">桌面数据</param>
    /// <param name="timeout">玩家选卡阶段的倒计时</param>
    public void OnRecvPlayerActionStart(Wonder_TableData tableData, int timeout)
    {
        // The new table data replaces the old before the top bar redraws from it.
        this.tableData = tableData;

        panelTop.UpdateUI();

        // Any timer and phase panel left over from the previous step are cleared before the new
        // round is shown.
        StopAllCountDown();

        DismissAllPanels();

        // Counts this message only; the server's own round number stays in tableData.roundNum.
        roundNum++;

        // Only round 1 of era 1 plays the title move-in, and its callback
        // AnimTopTittleMoveInFinish calls EraAgeStart with the same timeout. Example: round 1 of
        // era 2 goes straight to EraAgeStart.
        if (tableData.eraAge == 1 && tableData.roundNum == 1)
        {
            panelTop.transTopTittle.gameObject.SetActive(false);
            Wonder_AudioManager.Instance.StopBackGroundSound();
            //播放顶部年代图标移动动画
            panelTop.PlayAnimTopTittleMoveIn(timeout, AnimTopTittleMoveInFinish);
        }
        else
        {
            EraAgeStart(timeout);
        }
    }

    #region 收到玩家选卡开始
    /// <summary>
    /// 收到玩家选卡开始
    /// </summary>
    public void EraAgeStart(int timeout)
    {
        // Round 1 of each era starts the game music and uses the appear animation; later rounds
        // use the round animation. Both call OnAnimAppearSelectEraCardsFinish when they end.
        if (tableData.roundNum == 1)
        {
            Wonder_AudioManager.Instance.PlayBackGroundSound("music_background_game");
            //展示出可用卡牌
            new Wonder_AnimSelectEraCardAppear(this, tableData.eraAge, tableData.playerCanSelectEraCards, timeout, OnAnimAppearSelectEraCardsFinish).Play();
        }
        else
        {
            //展示出可用卡牌
            new Wonder_AnimSelectEraCardRound(this, tableData.eraAge, tableData.playerCanSelectEraCards, timeout, OnAnimAppearSelectEraCardsFinish).Play();
        }
    }

    /// <summary>
    /// 动画 - 顶部年代图标移入完成回调
    /// </summary>
    public void AnimTopTittleMoveInFinish(int timeout)
    {
        EraAgeStart(timeout);
    }


    /// <summary>
    /// 动画 - 出现选卡牌列表完成回调
    /// </summary>
    public void OnAnimAppearSelectEraCardsFinish(int timeout)
    {
        // Acting flags and timers are set only once the card animation has finished, and then the
        // master's selection panel opens.
        UpdateAllActioning(true);
        StartAllCountDown(timeout);
        PlayerActionStart();
    }
    #endregion

    #region 玩家执行动作（选卡）相关
    /// <summary>
    /// 玩家执行动作开始
    /// </summary>
    public void PlayerActionStart()
    {
        //展示玩家的选卡面板
        panelRank.SetEnableSelected(true);
        // Returns null when the master has no entry in playerCanSelectEraCards; that null is
        // passed to AnimToShow as it is.
        System.Collections.Generic.List<int> canSelectCards = GetPlayerCanSelectEraCards(masterUserid, tableData.playerCanSelectEraCards);
        panelSelectEraCard.AnimToShow(canSelectCards);
    }

    /// <summary>
    /// 收到玩家动作完成
    /// </summary>
    public void OnRecvPlayerActionComplete(int userid, System.Collections.Generic.Dictionary<string, Wonder_ActionData> result, bool isAllComplete)
    {
        UnityEngine.Debug.Log(" ### OnRecvPlayerActionComplete 111 ### userid:" + userid + " result.Count:" + result.Count + " isAllComplete:" + isAllComplete);

        //更新玩家动作信息
        Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        // The sender's flag is cleared before its panel redraws; the selection panel closes only
        // for the master's own action.
        UpdatePlayerActioning(userid, false);
        if (panelPlayer != null)
        {
            panelPlayer.UpdateActioning();
        }

        if (userid == masterUserid)
        {
            panelSelectEraCard.Dismiss();
        }

        // The last action closes the phase: flags are cleared, panels hidden, ranking selection
        // turned off, and every collected action is animated.
        if (isAllComplete)
        {
            UpdateAllActioning(false);
            DismissAllPanels();
            panelRank.SetEnableSelected(false);
            int countDownTimeOut;
            // The timer length for the animation step depends only on eraAge: 1 gives 20, 2 gives
            // 22, 3 gives 27 and any other value 20.
            switch (tableData.eraAge)
            {
                case 1:
                    countDownTimeOut = 20;
                    break;
                case 2:
                    countDownTimeOut = 22;
                    break;
                case 3:
                    countDownTimeOut = 27;
                    break;
                default:
                    countDownTimeOut = 20;
                    break;
            }

            #region 测试
            /// 测试功能分数
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                // Debug dump of each player's coins and score parts; it changes no state.
                UnityEngine.Debug.Log("### 执行动作完成 ### roundNum:" + roundNum
                    + " Userid：" + playerData.userid + " Coin：" + playerData.coin
                    + " Score：" + playerData.scoreSet.GetTotalScore()
                    + " -realScore：" + playerData.scoreSet.realScore
                    + " -scienceScore：" + playerData.scoreSet.scienceScore
                    + " -warScore：" + playerData.scoreSet.warScore
                    + " -elementScore：" + playerData.scoreSet.elementScore
                    + " -coinScore：" + playerData.scoreSet.coinScore);
            }
            #endregion

            // The top timer runs while its text is hidden; OnAnimAllActions shows the text again
            // outside tutorial mode.
            panelTop.StartCountDown(countDownTimeOut);
            panelTop.textCountDown.gameObject.SetActive(false);
            // The animation receives the whole result dictionary and then calls OnAnimAllActions
            // with it, where the data changes are applied.
            new Wonder_AnimAllActions(this, result, OnAnimAllActions).Play();
        }
    }
    #endregion

    #region 玩家发动技能相关
    /// <summary>
    /// 玩家发动技能
    /// </summary>
    public void OnRecvPlayerSkillStart(System.Collections.Generic.Dictionary<string, Wonder_SkillData> allPlayerOptions, int timeout)
    {
        foreach (string key in allPlayerOptions.Keys)
        {
            // Keys are user ids stored as strings, and int.Parse throws on any key that is not a
            // number. Only players who have a skill option are marked as acting.
            UpdatePlayerActioning(int.Parse(key), true);
        }

        StartAllCountDownBySkillData(allPlayerOptions, timeout);

        PlayerSkillStart(allPlayerOptions, timeout);
    }

    /// <summary>
    /// 玩家发动技能开始
    /// </summary>
    public void PlayerSkillStart(System.Collections.Generic.Dictionary<string, Wonder_SkillData> allPlayerOptions, int timeout)
    {
        // 等待其他玩家技能操作
        DismissAllPanels();
        // When the master has no skill to use, a hint panel lists the players being waited on
        // instead of opening a choice panel.
        if (!allPlayerOptions.ContainsKey(masterUserid.ToString()))
        {
            panelPlayerAcitonHint.ShowPlayerSkill(allPlayerOptions, timeout);
        }
        panelRank.SetEnableSelected(true);

        //确保点击技能按钮时，已收到技能推送
        foreach (string playerIdStr in allPlayerOptions.Keys)
        {
            // The master's skillid chooses the panel: 3 opens the see-and-select panel in
            // AbandonCard mode, 4 in PurpleEraCard mode, and 2 opens the era card selection with
            // its flag set; any other id opens nothing.
            if (int.Parse(playerIdStr) == masterUserid)
            {
                Wonder_SkillData skillData = allPlayerOptions[playerIdStr];

                switch (skillData.skillid)
                {
                    case 3:
                        panelSeeAndSelectEraCards.InitToShow(skillData.eraCardList, Wonder_SeeAndSelectType.AbandonCard);
                        break;
                    case 4:
                        panelSeeAndSelectEraCards.InitToShow(skillData.eraCardList, Wonder_SeeAndSelectType.PurpleEraCard);
                        break;
                    case 2:
                        panelSelectEraCard.InitToShow(skillData.eraCardList, true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 收到玩家技能完成
    /// </summary>
    public void OnRecvPlayerSkillComplete(int userid, System.Collections.Generic.Dictionary<string, Wonder_ActionData> result, bool isAllComplete)
    {
        UnityEngine.Debug.Log(" ### OnRecvPlayerSkillComplete 111 ### userid:" + userid + " result.Count:" + result.Count + " isAllComplete:" + isAllComplete);

        //更新玩家动作信息
        Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        UpdatePlayerActioning(userid, false);
        if (panelPlayer != null)
        {
            panelPlayer.UpdateActioning();
        }

        if (userid == masterUserid)
        {
            // Closes whichever panel PlayerSkillStart opened for the same skillid, found through
            // the master's string key in result.
            if (result.ContainsKey(masterUserid.ToString()))
            {
                switch (result[masterUserid.ToString()].skillid)
                {
                    case 2:
                        panelSelectEraCard.Dismiss();
                        break;
                    case 3:
                    case 4:
                        panelSeeAndSelectEraCards.Dismiss();
                        break;
                    default:
                        break;
                }
            }
        }

        // Same ending as the action phase, but with a fixed timer of 15, and the hint panel is
        // closed as well.
        if (isAllComplete)
        {
            UpdateAllActioning(false);
            panelPlayerAcitonHint.Close();
            DismissAllPanels();
            panelRank.SetEnableSelected(false);

            #region 测试
            /// 测试功能分数
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                UnityEngine.Debug.Log("### 执行动作完成 ### roundNum:" + roundNum
                    + " Userid：" + playerData.userid + " Coin：" + playerData.coin
                    + " Score：" + playerData.scoreSet.GetTotalScore()
                    + " -realScore：" + playerData.scoreSet.realScore
                    + " -scienceScore：" + playerData.scoreSet.scienceScore
                    + " -warScore：" + playerData.scoreSet.warScore
                    + " -elementScore：" + playerData.scoreSet.elementScore
                    + " -coinScore：" + playerData.scoreSet.coinScore);
            }
            #endregion

            panelTop.StartCountDown(15);
            panelTop.textCountDown.gameObject.SetActive(false);
            new Wonder_AnimAllActions(this, result, OnAnimAllActions).Play();
        }
        else
        {
            // A partial completion only refreshes the names on the hint panel, and only while that
            // panel is shown.
            if (panelPlayerAcitonHint.IsShow())
            {
                panelPlayerAcitonHint.UpdateSkillHintNames(result);
            }
        }
    }
    #endregion

    #region 收到部落战 动作数据 相关
    /// <summary>
    /// 收到部落战 动作数据
    /// </summary>
    public void OnRecvTribeWar(System.Collections.Generic.List<Wonder_TribeWarResult> tribeWarResults, int timeout)
    {
        UnityEngine.Debug.Log(" ### OnRecvTribeWar ### tribeWarResults.Count:" + tribeWarResults.Count);
        if (tribeWarResults != null)
        {
            // Each result appends its left and right war scores to that player's history lists and
            // adds both to the war total. Example: -1 and 3 add 2 to warScore.
            foreach (Wonder_TribeWarResult tribeWarResult in tribeWarResults)
            {
                Wonder_PlayerData playerData = GetPlayerDataByUserid(tribeWarResult.userid);
                playerData.leftWarScore.Add(tribeWarResult.warScore_Left);
                playerData.rightWarScore.Add(tribeWarResult.warScore_Right);
                playerData.scoreSet.warScore += tribeWarResult.warScore_Left;
                playerData.scoreSet.warScore += tribeWarResult.warScore_Right;
            }

            //更新军阀收集箱分数
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                // Holders of era card 349 recompute their reward score against all players only
                // after every war score has been added, so the recompute reads the updated values.
                if (playerData.ContainEraCard(349))
                {
                    playerData.UpdateRewardScore(playerDataList);
                }
            }

            // The timer text stays hidden while the war panel plays; OnTribeWarFinish shows it
            // again outside tutorial mode.
            panelTop.StartCountDown(timeout);
            panelTop.textCountDown.gameObject.SetActive(false);

            panelWar.Show(tribeWarResults, OnTribeWarFinish);
        }
    }

    public void OnTribeWarFinish()
    {
        panelTop.textCountDown.gameObject.SetActive(!IsRunMode(RunMode.Tutorial));
    }

    /// <summary>
    /// 动画 - 触发所有动作
    /// </summary>
    public void OnAnimAllActions(System.Collections.Generic.Dictionary<string, Wonder_ActionData> actionDataList)
    {
        // Data changes are applied first; the ranking and the on-screen player panels then redraw
        // from them.
        UpdateAllPlayerInfoByActionData(actionDataList);
        panelRank.UpdateTotalScore();

        foreach (Wonder_PlayerData playerData in playerDataList)
        {
            Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(playerData.userid);
            if (panelPlayer != null)
            {
                panelPlayer.UpdatePlayerInfo();
            }
        }

        panelTop.textCountDown.gameObject.SetActive(!IsRunMode(RunMode.Tutorial));

        #region 测试
        /// 测试功能分数
        foreach (Wonder_PlayerData playerData in playerDataList)
        {
            UnityEngine.Debug.Log("### 执行动作完成 ### roundNum:" + roundNum
                + " Userid：" + playerData.userid + " Coin：" + playerData.coin
                + " Score：" + playerData.scoreSet.GetTotalScore()
                + " -realScore：" + playerData.scoreSet.realScore
                + " -scienceScore：" + playerData.scoreSet.scienceScore
                + " -warScore：" + playerData.scoreSet.warScore
                + " -elementScore：" + playerData.scoreSet.elementScore
                + " -coinScore：" + playerData.scoreSet.coinScore);
        }
        #endregion
    }

    /// <summary>
    /// 更新所有玩家所有信息
    /// </summary>
    public void UpdateAllPlayerInfoByActionData(System.Collections.Generic.Dictionary<string, Wonder_ActionData> actionDataDict)
    {
        // 更新玩家年代卡、功能列表
        foreach (string useridStr in actionDataDict.Keys)
        {
            // First pass: each player's built era card (actionid 1) or function id (actionid 2) is
            // registered unless it is already present, which the action animation may have done.
            Wonder_ActionData actionData = actionDataDict[useridStr];
            Wonder_PlayerData playerData = GetPlayerDataByUserid(int.Parse(useridStr));
            Wonder_EraCard_Data eraCard = Wonder_EraCardHelper.Instance().GetCardDataByID(actionData.eraCardid);
            // eraCards is keyed by the card type as a string, and each list holds card ids.
            if (actionData.actionid == 1 && !playerData.eraCards[eraCard.type.ToString()].Contains(eraCard.ID))
            {
                playerData.AddEraCard(eraCard.type, eraCard.ID);
                playerData.AddReward(eraCard.worth.reward);
            }

            if (actionData.actionid == 2 && !playerData.functionList.Contains(actionData.functionid))
            {
                playerData.functionList.Add(actionData.functionid);
            }
        }

        // 更新玩家其他数值
        foreach (string useridStr in actionDataDict.Keys)
        {
            // Second pass: actionid 1 and 2 go to the build methods, actionid 3 adds 3 coins, and
            // any other id changes nothing. Builds can also change the neighbours' coins.
            Wonder_ActionData actionData = actionDataDict[useridStr];
            switch (actionData.actionid)
            {
                case 1:
                    BuildEraCardToUpdatePlayerInfo(actionData);
                    break;
                case 2:
                    BuildTribeCardToUpdatePlayerInfo(actionData);
                    break;
                case 3:
                    Wonder_PlayerData playerData = GetPlayerDataByUserid(actionData.userid);
                    playerData.coin = playerData.coin + 3;
                    break;
            }
        }

        //更新资源和颜色数量分数
        foreach (string useridStr in actionDataDict.Keys)
        {
            // Third pass: reward scores are recomputed only after every player's coin and card
            // changes are done, since each recompute is given the whole player list.
            Wonder_ActionData actionData = actionDataDict[useridStr];
            Wonder_PlayerData playerData = GetPlayerDataByUserid(actionData.userid);
            playerData.UpdateRewardScore(playerDataList);
        }
    }

    /// <summary>
    /// 更新所有玩家信息面板
    /// </summary>
    public void UpdateAllPanelPlayers()
    {
        foreach (Wonder_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.UpdatePlayerInfo();
            }
        }
    }

    /// <summary>
    /// 玩家修建年代卡更新玩家信息
    /// </summary>
    public void BuildEraCardToUpdatePlayerInfo(Wonder_ActionData actionData)
    {
        int userid = actionData.userid;
        int eraCardid = actionData.eraCardid;
        Wonder_ResourceBean resBuyPlan = actionData.buyResPlan;
        Wonder_PlayerData playerData = GetPlayerDataByUserid(userid);
        Wonder_EraCard_Data eraCard = Wonder_EraCardHelper.Instance().GetCardDataByID(eraCardid);

        // When the build needed bought resources, the builder pays both sides' costs and each
        // neighbour receives its own side. Example: left cost 2 and right cost 1 take 3 coins and
        // give 2 to the left neighbour and 1 to the right.
        if (resBuyPlan != null)
        {
            int lackResCostLeft = resBuyPlan.GetNeedResCostLeft();
            int lackResCostRight = resBuyPlan.GetNeedResCostRight();
            playerData.coin -= lackResCostLeft + lackResCostRight;

            GetLeftPlayerDataByUserid(userid).coin += lackResCostLeft;
            GetRightPlayerDataByUserid(userid).coin += lackResCostRight;
        }

        //玩家建造的卡牌
        if (!playerData.eraCards[eraCard.type.ToString()].Contains(eraCard.ID))
        {
            // The Contains guard stops a card that the first pass already added from being added
            // twice.
            playerData.AddEraCard(eraCard.type, eraCard.ID);
            playerData.AddReward(eraCard.worth.reward);
        }

        // The card's coin cost comes off after the purchase payment, then its gains are added.
        // Example: 5 coins, a purchase of 2, need.coin 1 and worth.coin 0 leave 2 coins.
        playerData.coin -= eraCard.need.coin;
        playerData.coin += eraCard.worth.coin;
        playerData.scoreSet.realScore += eraCard.worth.realScore;
        playerData.warNum += eraCard.worth.warNum;
        playerData.AddChainTag(eraCard.worth.chainTagID);
        UnityEngine.Debug.Log("### BuildEraCardToUpdatePlayerInfo ### cardid:" + eraCardid + " playerData.chainTagIDs:" + Wonder_Tools.ListToString(playerData.chainTagIDs));
        playerData.AddResources(eraCard.worth.resources);
        // The second argument is false for era cards of type 3 and true for every other type.
        playerData.AddOrResources(eraCard.worth.orResources, eraCard.type != 3);
        playerData.AddOneResources(eraCard.worth.oneResource);
        playerData.AddScience(eraCard.worth.scienceID);

        // Reward coins, science score and reward score are recomputed only after every gain of
        // this card is in, so they read the updated player data.
        playerData.AddRewardCoin(eraCard.worth.reward, playerDataList);
        playerData.UpdateScienceScore();
        playerData.UpdateRewardScore(playerDataList);

        //清空指定技能的 是否满足发动技能条件 记录
        int eraAge = tableData.eraAge;
        // Skill 1 with a count stored for the current era resets that era's count to 0; otherwise
        // skill 3 or 4 is removed from the player's dict. Any other skill id is left as it is.
        if (actionData.skillid == 1 && playerData.skillDataDict.ContainsKey("1") &&
            playerData.skillDataDict["1"].skillEraAgeNumDict != null &&
            playerData.skillDataDict["1"].skillEraAgeNumDict.ContainsKey(eraAge.ToString()))
        {
            playerData.skillDataDict["1"].skillEraAgeNumDict[eraAge.ToString()] = 0;
        }
        else
        {
            if (playerData.skillDataDict.ContainsKey(actionData.skillid.ToString()))
            {
                switch (actionData.skillid)
                {
                    case 3:
                    case 4:
                        playerData.skillDataDict.Remove(actionData.skillid.ToString());
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 玩家修建种族卡功能更新玩家信息
    /// </summary>
    public void BuildTribeCardToUpdatePlayerInfo(Wonder_ActionData actionData)
    {
        int userid = actionData.userid;
        Wonder_ResourceBean resBuyPlan = actionData.buyResPlan;
        Wonder_PlayerData playerData = GetPlayerDataByUserid(userid);
        Wonder_TribeCard_Data tribeCard = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);

        // Same neighbour payment as for era card builds.
        if (resBuyPlan != null)
        {
            int lackResCostLeft = resBuyPlan.GetNeedResCostLeft();
            int lackResCostRight = resBuyPlan.GetNeedResCostRight();
            playerData.coin -= lackResCostLeft + lackResCostRight;

            GetLeftPlayerDataByUserid(userid).coin += lackResCostLeft;
            GetRightPlayerDataByUserid(userid).coin += lackResCostRight;
        }

        // This indexes the function the player has just built. It relies on the first pass of
        // UpdateAllPlayerInfoByActionData (or the action animation) having already appended the
        // function id, so Count - 1 points at the new entry. If this is called without that pass,
        // it reads the function one step behind, or index -1 when the list is empty.
        Wonder_TribeCard_Data.Function function = tribeCard.functionList[playerData.functionList.Count - 1];
        //玩家建造的卡牌
        // The action animation has registered the skill already for the three players on screen;
        // the others' is registered here.
        if (!playerData.skillDataDict.ContainsKey(function.worth.skillData.skillid.ToString()))
        {
            // Skills with id 0 or 3 are not registered in skillDataDict.
            if (function.worth.skillData.skillid != 0 && function.worth.skillData.skillid != 3)
            {
                // The dict is keyed by skill id as a string, so a skill that is already registered
                // keeps its first entry.
                playerData.skillDataDict.Add(function.worth.skillData.skillid.ToString(), function.worth.skillData);
            }

        }

        // A function's gains are added with no coin cost; the only payment is the resource
        // purchase above.
        playerData.coin += function.worth.coin;
        playerData.scoreSet.realScore += function.worth.realScore;
        playerData.warNum += function.worth.warNum;
        playerData.AddResources(function.worth.resources);
        // Or-resources that come from functions are always added with the flag false.
        playerData.AddOrResources(function.worth.orResources, false);
        playerData.AddOneResources(function.worth.oneResource);

        playerData.UpdateScienceScore();
    }

    /// <summary>
    /// 收到游戏结束
    /// </summary>
    public void OnRecvGameOver(System.Collections.Generic.List<PlayerGameResult> playerResultList)
    {
        // An empty or missing result list leaves the game running: isGameOver is not set and
        // nothing closes.
        if (playerResultList == null || playerResultList.Count <= 0)
        {
            return;
        }

        isGameOver = true;
        DismissAllPanels();
        StopAllCountDown();

        /// 把游戏中展示的玩家信息保存上去
        System.Collections.Generic.List<PlayerGameResult> gameResultListSave = new System.Collections.Generic.List<PlayerGameResult>();
        if (playerDataList != null)
        {
            // Copies the in-game nickname and first skin URL onto the matching server results,
            // which changes the input list. Results with no matching player keep the server's
            // values.
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                foreach (PlayerGameResult playerResult in playerResultList)
                {
                    if (playerResult.userid == playerData.userid)
                    {
                        playerResult.nickname = playerData.nickName;
                        if (playerData.skinUrlList.Count > 0)
                        {
                            playerResult.avatarUrl = playerData.skinUrlList[0];
                        }
                        break;
                    }
                }
            }
        }

        // A separate list of copies is then built from the filled-in results and handed to the
        // coroutine.
        foreach (PlayerGameResult playerResult in playerResultList)
        {
            PlayerGameResult gameResultSave = new PlayerGameResult();
            gameResultSave.userid = playerResult.userid;
            gameResultSave.addGold = playerResult.addGold;
            gameResultSave.addStanding = playerResult.addStanding;
            gameResultSave.addExp = playerResult.addExp;
            gameResultSave.avatarUrl = playerResult.avatarUrl;
            gameResultSave.nickname = playerResult.nickname;
            gameResultSave.score = playerResult.score;
            gameResultSave.iswin = playerResult.iswin;

            gameResultListSave.Add(gameResultSave);
        }

        //播放动画 - 计算钢币分数
        StartCoroutine(PlayAnimCalculateScore(gameResultListSave));
    }

    public System.Collections.IEnumerator PlayAnimCalculateScore(System.Collections.Generic.List<PlayerGameResult> gameResultList)
    {
        // Handles one player at a time with a 3-second wait each, so with 4 players the dialog
        // opens about 12 seconds after the coroutine starts.
        foreach (Wonder_PlayerData playerData in playerDataList)
        {
            // The shown coin score uses integer division: 10 coins show 3, and negative coins show
            // 0.
            int showCoin = playerData.coin >= 0 ? playerData.coin / 3 : 0;
            panelRank.PlayAnimCalculateCoinScore(playerData.userid, showCoin);
            Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(playerData.userid);
            // The panel animation plays only for on-screen players who have more than 0 coins.
            if (playerData.coin > 0 && (playerData.userid == leftUserid || playerData.userid == centerUserid || playerData.userid == rightUserid))
            {
                panelPlayer.PlayAnimCalculateCoinScore();
            }
            yield return new UnityEngine.WaitForSeconds(3);
            // The score is written after the wait; a player with 0 or fewer coins keeps whatever
            // coinScore they had.
            int coin = playerData.coin;
            if (coin > 0)
            {
                playerData.scoreSet.coinScore = coin / 3;
            }
        }

        #region 测试
        //测试功能分数
        foreach (Wonder_PlayerData playerData in playerDataList)
        {
            UnityEngine.Debug.Log("## 游戏结束结算前 ## Userid:" + playerData.userid + " Coin:" + playerData.coin
                + " TotalScore:" + playerData.scoreSet.GetTotalScore());
        }
        #endregion

        panelRank.SetEnableSelected(true);
        ShowGameOverDlg(gameResultList);


        yield return null;
    }

    public void ShowGameOverDlg(System.Collections.Generic.List<PlayerGameResult> gameResultList)
    {
        panelRank.UpdateTotalScore();
        foreach (PlayerGameResult gameResult in gameResultList)
        {
            // Only the centre player's iswin picks the music: 1 or 2 plays the win track, and any
            // other value the lose track.
            if (gameResult.userid == centerUserid)
            {
                Wonder_AudioManager.Instance.PlayGame1AudioSource((gameResult.iswin == 1 || gameResult.iswin == 2) ? "music_game_win" : "music_game_lose");
            }
        }
        // Tutorial mode passes SingleGameOverContinue as the dialog's continue callback; other
        // modes pass whether the run mode is Online.
        if (runMode == RunMode.Tutorial)
        {
            CommonFunc.ShowGameOverDlg("/Canvas", false, roundNum, gameResultList, 0, SingleGameOverContinue);
        }
        else
        {
            CommonFunc.ShowGameOverDlg("/Canvas", IsRunMode(RunMode.Online), roundNum, gameResultList);
        }
    }

    public void SingleGameOverContinue()
    {
        //切换到多人游戏模式
        runMode = RunMode.Online;
        // runMode has already been reset to Online, so the hall starts in online mode after the
        // room is left.
        NetManager.Instance().RequestLeaveRoom();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
    }

    /// <summary>
    /// 玩家游戏恢复推送
    /// </summary>
    public void OnRecvGameDataSyn(int userid, Wonder_GameRecoverData recoverData)
    {
        UnityEngine.Debug.Log(" $$$ 游戏恢复 $$$ userid:" + userid);
        // Incomplete recovery data is ignored and the current screen stays as it is.
        if (recoverData == null || recoverData.tableData == null || recoverData.playerDataList == null)
        {
            return;
        }

        // The over state is set before the user id check, so it also holds when the sync is for
        // another player.
        if (recoverData.nowMsgCode == NetConstant.WONDER_125)
        {
            isGameOver = true;
        }
        // Panels are hidden on every sync, including syncs meant for another player.
        DismissAllPanels();
        //游戏恢复只恢复发送方
        if (userid == NetManager.Instance().userData.userid)
        {
            // Only the local user's own sync rebuilds state: player and table data are replaced
            // and the master is worked out again, then nowMsgCode picks which phase to re-enter.
            InitGameInfo(recoverData.playerDataList, recoverData.tableData);
            bool isAllActionComplete;
            switch (recoverData.nowMsgCode)
            {
                case NetConstant.WONDER_301:
                    //收到游戏创建
                    OnRecvInitGameInfo(recoverData.playerDataList, recoverData.tableData);
                    break;
                case NetConstant.WONDER_302:
                case NetConstant.WONDER_303:
                    //种族卡
                    if (GetPlayerDataByUserid(masterUserid).tribeCardID <= 0)
                    {
                        // A master without a tribe card (id 0 or less) re-enters the tribe choice
                        // with the time left; otherwise the main table opens and only players
                        // still without a tribe card show as waiting.
                        OnRecvPlayerSelectTribeCardStart(recoverData.timeLeft);
                    }
                    else
                    {
                        InitGameMainUI();
                        StartUnTribeCountDown(recoverData.timeLeft);
                    }
                    break;
                case NetConstant.WONDER_304:
                    //回调选卡
                    InitGameMainUI();
                    PlayerActionStart();
                    StartAllCountDown(recoverData.timeLeft);
                    Wonder_AudioManager.Instance.PlayBackGroundSound("music_background_game");
                    break;
                case NetConstant.WONDER_305:
                    //回调所有玩家动作
                    InitGameMainUI();
                    // Every action is in once the action dict has one entry per player, e.g. 3 of
                    // 3. If not, the master's selection panel reopens only when they have not
                    // acted yet; if so, only the recovering hint shows.
                    isAllActionComplete = (recoverData.allActionDataDict.Count >= recoverData.playerDataList.Count);
                    panelRank.SetEnableSelected(!isAllActionComplete);
                    StartAllCountDownByActionData(recoverData.allActionDataDict, recoverData.timeLeft);
                    if (!isAllActionComplete)
                    {
                        if (!recoverData.allActionDataDict.Keys.Contains(masterUserid.ToString()))
                        {
                            PlayerActionStart();
                        }
                    }
                    else
                    {
                        panelPlayerAcitonHint.ShowGameRecovering(recoverData.timeLeft);
                    }
                    break;
                case NetConstant.WONDER_306:
                    //回调技能发动
                    InitGameMainUI();
                    OnRecvPlayerSkillStart(recoverData.allSkillDataDict, recoverData.timeLeft);
                    break;
                case NetConstant.WONDER_307:
                    //回调有技能动作未完成
                    InitGameMainUI();
                    // Here completion means that no skill entries are left. The master resumes the
                    // skill choice if still listed; otherwise the hint shows whom the table is
                    // waiting on.
                    isAllActionComplete = (recoverData.allSkillDataDict.Count <= 0);
                    panelRank.SetEnableSelected(!isAllActionComplete);
                    StartAllCountDownBySkillData(recoverData.allSkillDataDict, recoverData.timeLeft);
                    if (!isAllActionComplete)
                    {
                        if (recoverData.allSkillDataDict.ContainsKey(masterUserid.ToString()))
                        {
                            PlayerSkillStart(recoverData.allSkillDataDict, recoverData.timeLeft);
                        }
                        else
                        {
                            panelPlayerAcitonHint.ShowPlayerSkill(recoverData.allSkillDataDict, recoverData.timeLeft);
                        }

                    }
                    else
                    {
                        panelPlayerAcitonHint.ShowGameRecovering(recoverData.timeLeft);
                    }
                    break;
                case NetConstant.WONDER_308:
                    //回调所有技能动作
                    InitGameMainUI();
                    panelPlayerAcitonHint.ShowGameRecovering(recoverData.timeLeft);
                    break;
                case NetConstant.WONDER_125:
                    //游戏结束
                    InitGameMainUI();
                    this.ShowGameOverDlg(recoverData.playerResultList);
                    break;
            }
            // Set after every code, known or not, as long as the sync was for the local user.
            gameScenceFine = true;
        }
    }

    //返回数据异常
    public void OnRecvPlayerDataError(int userid, string dataError)
    {
        // Only an error about the local user sends a recovery request.
        if (userid == NetManager.Instance().userData.userid)
        {
            NetManager.Instance().RecoverGame();
        }
    }

    //收到通知主动认输请求落败
    public void OnRecvPlayerAdmitDefeatFailed(int failedStatusCode, int surrenderPlayerId, int leftTime)
    {
    }
    #endregion

    /// <summary>
    /// Hides only the phase panels; panelButtons loses just its skill button.
    /// </summary>
    void DismissAllPanels()
    {
        panelRandomTribe.Dismiss();
        panelSelectEraCard.Dismiss();
        panelSelectTribeCard.Dismiss();
        panelBuildNotice.Dismiss();
        panelBuildNotice2.Dismiss();
        panelSeeAndSelectEraCards.Dismiss();
        panelButtons.DismissBtnSkill();
        panelWar.Dismiss();
        panelPlayerAcitonHint.Dismiss();
    }

    #region 条件相关
    public Wonder_BuildConditionsResult BuildConditions(int cardid, int userid)
    {
        Wonder_EraCard_Data card = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
        Wonder_PlayerData playerData = GetPlayerDataByUserid(userid);
        Wonder_BuildConditionsResult result = new Wonder_BuildConditionsResult();
        if (playerData != null)
        {
            //建筑一：链式卡牌
            int chainCardid = playerData.GetChainCard(card.ID);
            if (chainCardid > 0)
            {
                UnityEngine.Debug.Log("### BuildConditions ### need.chainTagID:" + Wonder_Tools.ArrayToString(card.need.chainTagID));
                UnityEngine.Debug.Log("### BuildConditions ### playerData.chainTagIDs:" + Wonder_Tools.ListToString(playerData.chainTagIDs) + " chainCardid:" + chainCardid);
                result.isChain = true;
                result.canTake = true;
                result.chainCardID = chainCardid;
                return result;
            }
            // Shortfall plans that remain after or-resources are applied; an empty list means
            // nothing needs to be bought.
            System.Collections.Generic.List<Wonder_ResourceBean> needToBuyResPlans = GetBuildNeedToBuyResPlans(card.need.resources, playerData);
            if (needToBuyResPlans.Count > 0)
            {
                System.Collections.Generic.List<Wonder_ResourceBean> allBuyResPlans = GetAllBuyResPlans(needToBuyResPlans, playerData);
                // -1 marks a shortfall that no split between the neighbours can cover; otherwise
                // this is the cheapest plan's cost.
                result.minLackResCost = allBuyResPlans.Count > 0 ? GetMinLackResCost(allBuyResPlans, playerData) : -1;
                result.allBuyResPlans = allBuyResPlans;
            }
            // When nothing has to be bought, minLackResCost keeps the value
            // Wonder_BuildConditionsResult starts with. Example: coin cost 1 plus a cheapest
            // purchase of 2 against 2 coins gives totalCost 3 and canTake false.
            result.totalCost = card.need.coin + result.minLackResCost;
            result.canTake = true;
            if (result.minLackResCost == -1 || result.totalCost > playerData.coin)
            {
                result.canTake = false;
            }
        }
        else
        {
            result.totalCost = -1;
            result.minLackResCost = -1;
            result.canTake = false;
        }
        return result;
    }

    public Wonder_BuildConditionsResult BuildFunction(int userid)
    {
        Wonder_PlayerData playerData = GetPlayerDataByUserid(userid);
        Wonder_TribeCard_Data tribeCard = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);

        //建造的功能
        int tribblesFunction = playerData.functionList.Count;
        Wonder_BuildConditionsResult result = new Wonder_BuildConditionsResult();

        // Functions are built in order, so the number already built is the index of the next one.
        // Example: 2 built selects functionList[2]; once all are built, both costs are -1 and
        // canTake is false.
        if (playerData != null && tribblesFunction < tribeCard.functionList.Count)
        {
            Wonder_TribeCard_Data.Function nextFunction = tribeCard.functionList[tribblesFunction];
            System.Collections.Generic.List<Wonder_ResourceBean> needToBuyResPlans = GetBuildNeedToBuyResPlans(nextFunction.need.resources, playerData);
            if (needToBuyResPlans.Count > 0)
            {
                System.Collections.Generic.List<Wonder_ResourceBean> allBuyResPlans = GetAllBuyResPlans(needToBuyResPlans, playerData);
                result.minLackResCost = allBuyResPlans.Count > 0 ? GetMinLackResCost(allBuyResPlans, playerData) : -1;
                result.allBuyResPlans = allBuyResPlans;
            }

            // A function has no coin cost, so the total is the purchase cost alone.
            result.totalCost = result.minLackResCost;
            result.canTake = true;
            if (result.minLackResCost == -1 || result.totalCost > playerData.coin)
            {
                result.canTake = false;
            }
        }
        else
        {
            result.totalCost = -1;
            result.minLackResCost = -1;
            result.canTake = false;
        }
        return result;
    }

    public System.Collections.Generic.List<Wonder_ResourceBean> GetBuildNeedToBuyResPlans(int[] resources, Wonder_PlayerData playerData)
    {
        Wonder_ResourceBean needRes = new Wonder_ResourceBean();
        Wonder_ResourceBean resourceNeed = new Wonder_ResourceBean(resources);
        // Per-slot shortfall is what the player has minus what the card needs, kept only when
        // negative. Example: holding 1 of a slot that needs 3 records 2; slots with enough are not
        // written.
        for (int i = 0; i < playerData.resource.rsInfos.Length; i++)
        {
            int lackResNum = playerData.resource.rsInfos[i].num - resourceNeed.rsInfos[i].num;
            if (lackResNum < 0)
            {
                needRes.rsInfos[i].num = UnityEngine.Mathf.Abs(lackResNum);
            }
        }

        //将或资源转换成具体资源
        System.Collections.Generic.List<Wonder_ResourceBean> selfNeedPlans = OrResourceReplaceRes(needRes, playerData);
        // Plans whose or-resource choices covered the whole shortfall have nothing left to buy and
        // are dropped; the loop runs from the end so removals keep the indexes valid.
        if (selfNeedPlans != null && selfNeedPlans.Count > 0)
        {
            for (int i = selfNeedPlans.Count - 1; i >= 0; i--)
            {
                if (selfNeedPlans[i].GetResCount() == 0)
                {
                    selfNeedPlans.RemoveAt(i);
                }
            }
        }

        return selfNeedPlans;
    }

    private System.Collections.Generic.List<Wonder_ResourceBean> OrResourceReplaceRes(Wonder_ResourceBean needRes, Wonder_PlayerData playerData)
    {
        System.Collections.Generic.List<Wonder_ResourceBean> selfNeedPlans = new System.Collections.Generic.List<Wonder_ResourceBean>();
        // No shortfall returns an empty list. Otherwise the shortfall is the single starting plan,
        // and each of the player's or-resources, taken from the last, branches every plan through
        // OrResourceReplace; the copies keep the player's own beans unchanged.
        if (needRes.GetResCount() > 0)
        {
            selfNeedPlans.Add(needRes.Copy());

            System.Collections.Generic.List<Wonder_ResourceBean> orReources = new System.Collections.Generic.List<Wonder_ResourceBean>();
            foreach (Wonder_ResourceBean res in playerData.orResources)
            {
                orReources.Add(res.Copy());
            }

            for (int i = orReources.Count - 1; i >= 0; i--)
            {
                selfNeedPlans = OrResourceReplace(selfNeedPlans, orReources[i]);
            }
        }
        return selfNeedPlans;
    }

    private System.Collections.Generic.List<Wonder_ResourceBean> OrResourceReplace(System.Collections.Generic.List<Wonder_ResourceBean> selfNeedPlans, Wonder_ResourceBean tempOrRes)
    {
        // For each plan and each slot where the or-resource offers something and the plan still
        // needs it, a copy with that slot lowered by one is produced. Example: plan {A:2, B:1}
        // with an or-resource offering A or B yields {A:1, B:1} and {A:2, B:0}.
        System.Collections.Generic.List<Wonder_ResourceBean> tempSelfNeedPlans = new System.Collections.Generic.List<Wonder_ResourceBean>();
        //标识是否被替换
        bool isReplaced = false;
        System.Collections.Generic.List<Wonder_ResourceBean> thisSelfNeedPlans = new System.Collections.Generic.List<Wonder_ResourceBean>(selfNeedPlans);
        foreach (Wonder_ResourceBean selfNeedPlan in thisSelfNeedPlans)
        {
            for (int j = 0; j < tempOrRes.rsInfos.Length; j++)
            {
                Wonder_ResourceBean tempNeedRes = selfNeedPlan.Copy();
                if (tempOrRes.rsInfos[j].num <= 0 || tempNeedRes.rsInfos[j].num <= 0)
                {
                    continue;
                }

                tempNeedRes.rsInfos[j].num--;
                tempSelfNeedPlans.Add(tempNeedRes);
                isReplaced = true;
            }
        }

        // If the or-resource matched no slot in any plan, the plans pass through unchanged; when
        // it matched any, only the lowered copies are returned.
        if (!isReplaced)
        {
            return selfNeedPlans;
        }
        return tempSelfNeedPlans;
    }

    #region 购买资源方案相关
    /// <summary>
    /// 获取所有的购买资源的方案
    /// </summary>
    private System.Collections.Generic.List<Wonder_ResourceBean> GetAllBuyResPlans(System.Collections.Generic.List<Wonder_ResourceBean> needToBuyPlans, Wonder_PlayerData playerData)
    {
        //存放所有的购买资源的方案
        System.Collections.Generic.List<Wonder_ResourceBean> allBuyResPlans = new System.Collections.Generic.List<Wonder_ResourceBean>();

        // Prices come from the builder's own resource bean, which holds a left and a right price
        // for each slot.
        Wonder_ResourceBean maxBuyNum = playerData.resource;
        Wonder_PlayerData leftPlayerData = GetLeftPlayerDataByUserid(playerData.userid);
        Wonder_PlayerData rightPlayerData = GetRightPlayerDataByUserid(playerData.userid);

        foreach (Wonder_ResourceBean resourceBean in needToBuyPlans)
        {
            //购买方案中具体的资源
            int[] incompleteOneResources = new int[resourceBean.GetResCount()];
            // Flattens the plan into one slot index per missing unit. Example: 2 of slot 1 and 1
            // of slot 3 give [1, 1, 3].
            int j = 0;
            for (int i = 0; i < resourceBean.rsInfos.Length; ++i)
            {
                Wonder_ResourceBean.Wonder_ResourceInfo rInfo = resourceBean.rsInfos[i];
                for (int k = 0; k < rInfo.num; ++k)
                {
                    incompleteOneResources[j] = i;
                    ++j;
                }
            }

            // The empty selection means buying everything from the right neighbour; each
            // combination of 1 to n units from Wonder_Tools.CombinationSelect then becomes a
            // candidate purchase from the left.
            System.Collections.Generic.List<Wonder_ResourceSelection> resSelections = new System.Collections.Generic.List<Wonder_ResourceSelection>();
            resSelections.Add(new Wonder_ResourceSelection());
            for (int selectionNum = 1; selectionNum <= incompleteOneResources.Length; ++selectionNum)
            {
                foreach (System.Collections.Generic.List<int> selection in Wonder_Tools.CombinationSelect(incompleteOneResources, selectionNum))
                {
                    Wonder_ResourceSelection rs = new Wonder_ResourceSelection();
                    rs.selection_Left.AddRange(selection);
                    resSelections.Add(rs);
                }
            }

            //根据一选择情况计算分分到给每个玩家
            foreach (Wonder_ResourceSelection resSelection in resSelections)
            {
                // Units not in the left selection go to the right, matched and removed one at a
                // time so repeated slots count correctly. Example: left [1] with [1, 1, 3] leaves
                // [1, 3] for the right.
                System.Collections.Generic.List<int> playerRightNeeds = new System.Collections.Generic.List<int>(resSelection.selection_Left);
                System.Collections.Generic.List<int> playerLeftNeeds = new System.Collections.Generic.List<int>();

                for (j = 0; j < incompleteOneResources.Length; j++)
                {
                    bool isRighrNeeds = false;
                    for (int i = 0; i < playerRightNeeds.Count; i++)
                    {
                        if (playerRightNeeds[i] == incompleteOneResources[j])
                        {
                            playerRightNeeds.RemoveAt(i);
                            isRighrNeeds = true;
                            break;
                        }
                    }
                    if (!isRighrNeeds)
                    {
                        playerLeftNeeds.Add(incompleteOneResources[j]);
                    }
                }

                resSelection.selection_Right.AddRange(playerLeftNeeds);
            }

            for (int selectionId = 0; selectionId < resSelections.Count; ++selectionId)
            {
                Wonder_ResourceSelection resSelection = resSelections[selectionId];

                bool canBuy = true;
                Wonder_ResourceBean usedRes = new Wonder_ResourceBean();

                // Each candidate is tried against fresh copies of both neighbours' resources, so
                // one failed candidate cannot affect the next. The or-resource lists are new
                // lists, so removing an entry uses up that whole or-resource without touching the
                // neighbour's data.
                Wonder_ResourceBean leftPlayerRes = leftPlayerData.resource.Copy();
                Wonder_ResourceBean rightPlayerRes = rightPlayerData.resource.Copy();
                System.Collections.Generic.List<Wonder_ResourceBean> leftPlayerOrRes = new System.Collections.Generic.List<Wonder_ResourceBean>(leftPlayerData.orResources);
                System.Collections.Generic.List<Wonder_ResourceBean> rightPlayerOrRes = new System.Collections.Generic.List<Wonder_ResourceBean>(rightPlayerData.orResources);

                //1.选中为左家
                foreach (int leftPlayerRsIndex in resSelection.selection_Left)
                {
                    bool isSelectLeft = false;

                    //有对应资源
                    if (leftPlayerRes.rsInfos[leftPlayerRsIndex].num > 0)
                    {
                        isSelectLeft = true;
                        leftPlayerRes.rsInfos[leftPlayerRsIndex].num--;
                    }
                    else
                    {  //无对应资源 使用或资源
                        // A plain resource is used first; only if none is left does the first
                        // or-resource that is marked canSell and offers this slot cover the unit.
                        for (int index = 0; index < leftPlayerOrRes.Count; index++)
                        {
                            if (leftPlayerOrRes[index].rsInfos[leftPlayerRsIndex].num > 0 && leftPlayerOrRes[index].canSell)
                            {
                                isSelectLeft = true;
                                leftPlayerOrRes.RemoveAt(index);
                                break;
                            }
                        }
                    }

                    if (isSelectLeft)
                    {
                        usedRes.rsInfos[leftPlayerRsIndex].num_Left++;
                        usedRes.rsInfos[leftPlayerRsIndex].price_Left = maxBuyNum.rsInfos[leftPlayerRsIndex].price_Left;
                    }
                    else
                    {
                        // A unit the left neighbour cannot supply discards the whole candidate.
                        canBuy = false;
                        break;
                    }
                }

                if (!canBuy)
                {
                    continue;
                }

                //2.选中为右家
                foreach (int rightPlayerRsIndex in resSelection.selection_Right)
                {
                    bool isSelectRight = false;
                    //有对应资源
                    if (rightPlayerRes.rsInfos[rightPlayerRsIndex].num > 0)
                    {
                        isSelectRight = true;
                        rightPlayerRes.rsInfos[rightPlayerRsIndex].num--;
                    }
                    else
                    {
                        //无对应资源 使用或资源
                        for (int index = 0; index < rightPlayerOrRes.Count; index++)
                        {
                            if (rightPlayerOrRes[index].rsInfos[rightPlayerRsIndex].num > 0 && rightPlayerOrRes[index].canSell)
                            {
                                isSelectRight = true;
                                rightPlayerOrRes.RemoveAt(index);
                                break;
                            }
                        }
                    }

                    if (isSelectRight)
                    {
                        usedRes.rsInfos[rightPlayerRsIndex].num_Right++;
                        usedRes.rsInfos[rightPlayerRsIndex].price_Right = maxBuyNum.rsInfos[rightPlayerRsIndex].price_Right;
                    }
                    else
                    {
                        canBuy = false;
                        break;
                    }
                }

                // A candidate is kept only when both neighbours can supply all their units;
                // usedRes records, per slot, how many units come from each side and at what price.
                if (canBuy)
                {
                    allBuyResPlans.Add(usedRes);
                }
            }
        }

        //去重
        for (int i = 0; i < allBuyResPlans.Count; i++)
        {
            // Removes any later plan whose left and right counts match an earlier plan's in every
            // slot; prices are not compared. j steps back after each removal so the entry that
            // shifted into place is checked too.
            Wonder_ResourceBean tempRes1 = allBuyResPlans[i];
            for (int j = i + 1; j < allBuyResPlans.Count; j++)
            {
                Wonder_ResourceBean tempRes2 = allBuyResPlans[j];
                bool isSelf = true;
                for (int k = 0; k < tempRes1.rsInfos.Length; k++)
                {
                    if (tempRes1.rsInfos[k].num_Left != tempRes2.rsInfos[k].num_Left ||
                        tempRes1.rsInfos[k].num_Right != tempRes2.rsInfos[k].num_Right)
                    {
                        isSelf = false;
                        break;
                    }
                }
                if (isSelf)
                {
                    allBuyResPlans.RemoveAt(j);
                    j--;
                }
            }

        }

        return allBuyResPlans;
    }

    public int GetMinLackResCost(System.Collections.Generic.List<Wonder_ResourceBean> buyResPlans, Wonder_PlayerData playerData)
    {
        // Starts at 10000, which is also what an empty list returns; the callers shown only pass
        // non-empty lists.
        int minLackResCost = 10000;
        foreach (Wonder_ResourceBean buyResPlan in buyResPlans)
        {
            int tempCost = buyResPlan.GetBuyResTotalCost();
            if (tempCost < minLackResCost)
            {
                minLackResCost = tempCost;
            }
        }

        return minLackResCost;
    }

    #endregion

    public Wonder_PlayerData GetPlayerDataByGameSeatNum(int gameSeatNum)
    {
        // Linear search; returns null when the list is missing or empty or has no match.
        if (playerDataList != null && playerDataList.Count > 0)
        {
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                if (playerData.gameSeatNum == gameSeatNum)
                {
                    return playerData;
                }
            }
        }
        return null;
    }

    public Wonder_PlayerData GetPlayerDataByUserid(int userid)
    {
        // Linear search by user id; returns null when the list is missing or empty or has no
        // match.
        if (playerDataList != null && playerDataList.Count > 0)
        {
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                if (playerData.userid == userid)
                {
                    return playerData;
                }
            }
        }
        return null;
    }

    public Wonder_PanelPlayer GetPanelPlayerByUserid(int userid)
    {
        // Searches only the three on-screen panels, so a player who is not shown gives null.
        foreach (Wonder_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer.GetPlayerData() != null && panelPlayer.GetPlayerData().userid == userid)
            {
                return panelPlayer;
            }
        }
        return null;
    }

    public System.Collections.Generic.List<int> GetPlayerCanSelectEraCards(int userid, System.Collections.Generic.List<Wonder_SelectEraCardData> playerCanSelectEraCards)
    {
        System.Collections.Generic.List<int> canSelectCards = null;
        // Returns the first matching entry's card id list itself, not a copy, or null when the
        // user has no entry; null entries are skipped.
        foreach (Wonder_SelectEraCardData data in playerCanSelectEraCards)
        {
            if (data != null && data.userid == userid)
            {
                canSelectCards = data.eraCardids;
                break;
            }
        }

        return canSelectCards;
    }

    /// <summary>
    /// 玩家是否执行动作完成
    /// </summary>
    public bool IsPlayerActionComplete(int userid, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Wonder_ActionData>> allActionDataDict, System.Collections.Generic.Dictionary<string, int> allPlayerSkillDict)
    {
        // Complete means the user has an action entry and no skill counter above 0. Example: an
        // entry with a skill count of 2 gives false.
        if (!allActionDataDict.Keys.Contains(userid.ToString()))
        {
            return false;
        }
        if (allPlayerSkillDict != null && allPlayerSkillDict.Keys.Contains(userid.ToString()) && allPlayerSkillDict[userid.ToString()] > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是否存在玩家技能操作
    /// </summary>
    public bool ExistPlayerSkill(int userid, System.Collections.Generic.Dictionary<string, int> allPlayerSkillDict)
    {
        // True only when the user has a skill counter above 0; a null dict gives false.
        if (allPlayerSkillDict != null && allPlayerSkillDict.Keys.Contains(userid.ToString())
            && allPlayerSkillDict[userid.ToString()] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 更新默认的当前展示的三个玩家id （中间玩家，左边玩家，右边玩家）
    /// </summary>
    public void UpdateCurrentThreePlayerid(int centerUserid)
    {
        // Neighbours wrap around the seat numbers. Example with 4 players: seat 0 gets left 3 and
        // right 1, and seat 3 gets left 2 and right 0. Seats must run from 0 to Count-1, or the
        // seat lookup returns null.
        int myGameSeatNum = GetPlayerDataByUserid(centerUserid).gameSeatNum;
        int leftGameSeatNum = myGameSeatNum - 1 < 0 ? playerDataList.Count - 1 : myGameSeatNum - 1;
        int rightGameSeatNum = myGameSeatNum + 1 >= playerDataList.Count ? 0 : myGameSeatNum + 1;
        this.centerUserid = centerUserid;
        this.leftUserid = GetPlayerDataByGameSeatNum(leftGameSeatNum).userid;
        this.rightUserid = GetPlayerDataByGameSeatNum(rightGameSeatNum).userid;
    }

    /// <summary>
    /// 更新默认的当前展示的三个玩家信息 （中间玩家，左边玩家，右边玩家）
    /// </summary>
    public void UpdateCurrentThreePanelPlayer()
    {
        this.panelPlayerList[0].Init(GetPlayerDataByUserid(this.centerUserid));
        this.panelPlayerList[1].Init(GetPlayerDataByUserid(this.leftUserid));
        this.panelPlayerList[2].Init(GetPlayerDataByUserid(this.rightUserid));
    }

    public void SetMasterUserid(int masterUserid)
    {
        this.masterUserid = masterUserid;
    }

    public int GetMasterUserid()
    {
        return this.masterUserid;
    }

    public void SetCenterUserid(int centerUserid)
    {
        this.centerUserid = centerUserid;
    }

    public int GetCenterUserid()
    {
        return this.centerUserid;
    }

    public Wonder_PlayerData GetLeftPlayerDataByUserid(int userid)
    {
        // Same wrap-around as UpdateCurrentThreePlayerid, but for any player.
        int myGameSeatNum = GetPlayerDataByUserid(userid).gameSeatNum;
        int leftGameSeatNum = myGameSeatNum - 1 < 0 ? playerDataList.Count - 1 : myGameSeatNum - 1;
        int leftUserid = GetPlayerDataByGameSeatNum(leftGameSeatNum).userid;
        return GetPlayerDataByUserid(leftUserid);
    }

    public Wonder_PlayerData GetRightPlayerDataByUserid(int userid)
    {
        int myGameSeatNum = GetPlayerDataByUserid(userid).gameSeatNum;
        int rightGameSeatNum = myGameSeatNum + 1 >= playerDataList.Count ? 0 : myGameSeatNum + 1;
        int rightUserid = GetPlayerDataByGameSeatNum(rightGameSeatNum).userid;
        return GetPlayerDataByUserid(rightUserid);
    }

    public UnityEngine.UI.Image GetTargetEraCardImage(int userid, int eraCardid)
    {
        // transTopEraCards has one child per column, matched to the dictionary keys in their
        // enumeration order. Children are scanned from last to first, and child j maps to card
        // index childCount-1-j. Example: a column of 3 children holding 2 cards checks the last
        // child against card 0 and the middle one against card 1.
        Wonder_PanelPlayer panelPlayer = Instance().GetPanelPlayerByUserid(userid);
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> allEraCards = panelPlayer.GetColumnEraCardsDict();
        for (int i = 0; i < panelPlayer.transTopEraCards.childCount; i++)
        {
            for (int j = panelPlayer.transTopEraCards.GetChild(i).childCount - 1; j >= 0; j--)
            {
                UnityEngine.UI.Image image = panelPlayer.transTopEraCards.GetChild(i).GetChild(j).GetComponent<UnityEngine.UI.Image>();
                if (i < allEraCards.Keys.Count && ((panelPlayer.transTopEraCards.GetChild(i).childCount - 1 - j) < allEraCards[System.Linq.Enumerable.ElementAt(allEraCards.Keys, i)].Count))
                {
                    int column = panelPlayer.transTopEraCards.GetChild(i).childCount - 1 - j;
                    int eraCardid_ = allEraCards[System.Linq.Enumerable.ElementAt(allEraCards.Keys, i)][column];

                    if (eraCardid == eraCardid_)
                    {
                        return image;
                    }
                }
            }
        }

        // Null when the card is not shown on that player's panel.
        return null;
    }

    public void PlayAnimUpdateAllImagesLight(bool isLight)
    {
        foreach (Wonder_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.PlayAnimUpdateAllImagesLight(isLight);
            }
        }
    }

    public Wonder_TableData GetTableData()
    {
        return tableData;
    }

    public System.Collections.Generic.List<Wonder_PlayerData> GetPlayerDataList()
    {
        return this.playerDataList;
    }

    public bool IsGameOver()
    {
        return isGameOver;
    }

    public void DebugLog(string msg)
    {
    }

    #endregion

    #region  ##### Wonder_Game ##### RunMode相关（通过游戏逻辑模式判断客户端做何逻辑处理） #####

    /// <summary>
    /// 是否为指定的游戏逻辑模式
    /// </summary>
    public bool IsRunMode(params RunMode[] modes)
    {
        // True if the static runMode equals any of the given modes; passing no modes gives false.
        foreach (RunMode mode in modes)
        {
            if (runMode == mode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置当前游戏逻辑模式
    /// </summary>
    public static void SetRunMode(RunMode mode)
    {
        runMode = mode;
    }

    #endregion

    public void OnClick_Chat()
    {
        //只有游戏中和观战中才能显示聊天窗
        if (IsRunMode(RunMode.Online, RunMode.Watch))
        {
            CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
        }
    }

    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Wonder_PanelPlayer sendPanel = GetPanelPlayerByUserid(receiveGiftData.userid);
        Wonder_PanelPlayer targetPanel = GetPanelPlayerByUserid(receiveGiftData.targetuserid);

        UnityEngine.Transform sendTrans = null;
        UnityEngine.Transform targetTrans = null;

        if (sendPanel != null)
        {
            sendTrans = sendPanel.imageSkin.transform;
        }
        if (targetPanel != null)
        {
            targetTrans = targetPanel.imageSkin.transform;
        }

        // Each end point falls back from the player panel's avatar to that player's ranking row;
        // if the sender has neither, watchPosition is used as the start.
        if (sendTrans == null)
        {
            sendTrans = panelRank.GetTransRow(receiveGiftData.userid);
        }

        if (targetTrans == null)
        {
            targetTrans = panelRank.GetTransRow(receiveGiftData.targetuserid);
        }

        if (receiveGiftData != null && targetTrans != null)
        {
            UnityEngine.Transform beginPoint = null;
            if (sendTrans == null)
            {
                beginPoint = watchPosition;
            }
            else
            {
                beginPoint = sendTrans;
            }

            UnityEngine.Transform endPoint = targetTrans;

            if (beginPoint != null && endPoint != null)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(beginPoint.position, endPoint.position, receiveGiftData.giftid);
            }
        }
    }

    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Wonder_PanelPlayer sendPanel = GetPanelPlayerByUserid(receiveGiftData.userid);
        Wonder_PanelPlayer targetPanel = GetPanelPlayerByUserid(receiveGiftData.targetuserid);
        UnityEngine.Transform sendTrans = null;
        UnityEngine.Transform targetTrans = null;

        if (sendPanel != null)
        {
            sendTrans = sendPanel.imageSkin.transform;
        }
        if (targetPanel != null)
        {
            targetTrans = targetPanel.imageSkin.transform;
        }

        if (sendTrans == null)
        {
            sendTrans = panelRank.GetTransRow(receiveGiftData.userid);
        }

        if (targetTrans == null)
        {
            targetTrans = panelRank.GetTransRow(receiveGiftData.targetuserid);
        }

        if (receiveGiftData != null && targetTrans != null)
        {
            // The send animation is handed to the GiftDlg on Canvas/ImageGift; nothing plays if
            // that object or component is missing.
            UnityEngine.GameObject imageGift = UnityEngine.GameObject.Find("Canvas/ImageGift");
            if (imageGift != null)
            {
                GiftDlg dlg = imageGift.GetComponent<GiftDlg>();
                if (dlg != null)
                {
                    dlg.StartWonderSendGiftAnim(sendTrans, targetTrans, receiveGiftData.giftid);
                }
            }
        }
    }

    public void OnRecvFlushRoomPlayers()
    {
        // Refreshes the offline marker of each room member who is shown on screen.
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            Wonder_PanelPlayer panelPlayer = GetPanelPlayerByUserid(roomMemberData.userid);
            if (panelPlayer != null)
            {
                panelPlayer.UpdatePlayerOfflineStatus(roomMemberData.offLine);
            }
        }
    }

    private int GetCountDownTime(int playerId)
    {
        // Stays 0 for an id that is not in the room member list; offline members get
        // ACTION_TIMEOUT_OFFLINE and online ones the room's timeout.
        int timeout = 0;

        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if (roomMemberData.offLine)
                {
                    timeout = ACTION_TIMEOUT_OFFLINE;

                }
                else
                {
                    timeout = NetManager.Instance().userData.curRoomData.timeOut;
                }

                break;
            }
        }

        return timeout;
    }

    public void UpdatePlayerActioning(int userid, bool isActioning)
    {
        // After the flag changes, every on-screen panel redraws its acting state.
        foreach (Wonder_PlayerData playerData in playerDataList)
        {
            if (userid == playerData.userid)
            {
                playerData.isActioning = isActioning;
            }
        }

        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.UpdateActioning();
            }
        }
    }

    public void UpdateAllActioning(bool isActioning)
    {
        foreach (Wonder_PlayerData playerData in playerDataList)
        {
            playerData.isActioning = isActioning;
        }

        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.UpdateActioning();
            }
        }
    }

    /// <summary>
    /// Panels redraw their acting state; the shared top timer is the only timer that is stopped or
    /// started.
    /// </summary>
    public void StopAllCountDown()
    {
        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.UpdateActioning();
            }
        }

        panelTop.StopCountDown();
    }

    public void StartAllCountDown(int timeout)
    {
        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.UpdateActioning();
            }
        }

        panelTop.StartCountDown(timeout);
    }

    /// <summary>
    /// The dictionary is only logged; each panel redraws from its own player's flag and the top
    /// timer starts.
    /// </summary>
    public void StartAllCountDownByActionData(System.Collections.Generic.Dictionary<string, Wonder_ActionData> allPlayerResults, int timeout)
    {
        UnityEngine.Debug.Log(" ### StartAllCountDownByActionData ### ");
        foreach (string useridStr in allPlayerResults.Keys)
        {
            UnityEngine.Debug.Log(" ### StartAllCountDownByActionData ### 111 - userid:" + useridStr);
        }
        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null)
            {
                UnityEngine.Debug.Log(" ### StartAllCountDownByActionData ### 222 - userid:" + panelPlayer.GetPlayerData().userid);
                panelPlayer.UpdateActioning();
            }
        }

        panelTop.StartCountDown(timeout);
    }

    public void StartAllCountDownBySkillData(System.Collections.Generic.Dictionary<string, Wonder_SkillData> allPlayerOptions, int timeout)
    {
        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.UpdateActioning();
            }
        }

        panelTop.StartCountDown(timeout);
    }

    /// <summary>
    /// Only panels of players still without a tribe card (id 0 or less) redraw; the top timer
    /// starts for everyone.
    /// </summary>
    public void StartUnTribeCountDown(int timeout)
    {
        foreach (Wonder_PanelPlayer panelPlayer in this.panelPlayerList)
        {
            if (panelPlayer != null && panelPlayer.GetPlayerData().tribeCardID <= 0)
            {
                panelPlayer.UpdateActioning();
            }
        }

        panelTop.StartCountDown(timeout);
    }
}
