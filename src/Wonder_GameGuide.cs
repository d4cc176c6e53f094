/*
 * Runs a scripted three-player tutorial match by stepping through GuideStep values and feeding the
 * game fixed data in place of server messages. GoToStep sets up the scene for the current step_num
 * and shows the matching child object. A button, player action or animation callback then calls
 * OnStepFinish for that step, which hides the child and starts AnimStart. AnimStart sends that
 * step's simulated results to Wonder_Game, waits where needed, increments step_num and calls
 * GoToStep again, so the cycle repeats until STEP_16 shows game over. playerDataList and tableData
 * are built at STEP_1 and are read or overwritten by later steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 游戏指引脚本
/// </summary>
public class Wonder_GameGuide : MonoBehaviour
{

    /// <summary>
    /// Cast to GuideStep in GoToStep, so any step past STEP_16 does nothing there.
    /// </summary>
    private const int STEP_MAX = 16;  //游戏最大步骤
    private const int PLAYER_NUM = 3;   //玩家数量

    /// <summary>
    /// Cached by Instance() after the first scene lookup.
    /// </summary>
    private static Wonder_GameGuide instance;
    /// <summary>
    /// Starts at STEP_0, the enum default. Its integer value is also the index of the child object
    /// shown for that step, so the children under this transform must follow the enum order.
    /// </summary>
    private GuideStep step_num;  //当前引导的步数
    /// <summary>
    /// Created at STEP_1 in seat order with the local user first, then re-sorted by gameSeatNum.
    /// Later steps index into that second order.
    /// </summary>
    private List<Wonder_PlayerData> playerDataList;  //玩家数据
    private Wonder_TableData tableData;    //牌桌数据


    /// <summary>
    /// 新手指引步骤
    /// </summary>
    public enum GuideStep
    {
        STEP_0,  //提示1
        STEP_1,  //随机部落，从左往右淡入，中间停留1秒钟，然后所有部落落回原位置，此时直接进入下一步

        STEP_2,  //选择部落(出现选择部落的界面)  任意滑动屏幕的任意位置，飘出文字“滑动屏幕，选择部落卡”。滑动出现下一步操作文字“点击选择”和小手撑开双手的动画，选择部落卡后进入下一步

        STEP_3,  //操作时间介绍(进入用户选地图场景 四个角标均可) 显示头像和倒计时 提示：“选择时间内可完成操作，操作完成后会自动提交"['进入建造']"和“取消建造”按钮，显示“取消建造”按钮加亮动画，点击取消后进入下一步

        STEP_4,  //时代卡介绍(出现时代卡)  提示：“点击卡牌，查看卡牌详情”，出现3张卡牌并且会自动打开第一个时代类别的弹窗，并且翻转出导师卡牌，翻转动画完成后触发箭头动画，当用于点击第一张卡牌后进入下一步。提示：选择时代卡，往部落中拖拽进行建造。

        STEP_5,  //拖拽选卡牌(进入建造的确认弹窗)  提示：选择时代卡，往部落中拖拽进行建造。显示时代卡牌御用进度条动画，玩家左滑拖拽前往部落(最左边的方格子上) 然后出现确认框(显示时代卡建造金额，后续有多种组合的话，玩家需要确认某种支付方式才能继续) ，点击确认后进入下一步

        STEP_6,  //等待(上轮玩家1是神10玩家3先选择手放在墙10)  充满等待中的语音 10秒

        STEP_7, //出现选卡界面 出现选卡和前往部落字样，玩家选择AID为102的卡牌后进入下一步

        STEP_8,  //等待时闪动(AID为143的卡牌顶到了最上面取消了闪动，此时玩家需要购买资源"出现兑换界面") 点击【兑换】按钮进入兑换界面，显示需要兑换的资源类型（直接显示一种）,完成兑换进入下一步

        STEP_9,  //等待(上轮玩家1是神101玩家3先选择手放在墙101)  充满等待中的语音 10秒

        STEP_10, //重新定位卡牌(AID为136的卡牌顶到了最上面取消了闪动，此时玩家需要定位新位置3，点击【前往位置】按钮定位，出现多个不同的定位分支供玩家选择，选择后进入下一步

        STEP_11, //等待(上轮玩家1是神121玩家3先选择手放在墙121)  充满等待中的语音 10秒

        STEP_12,  //出现选卡时间(AID为131的卡牌顶到了最上面取消了闪动，此时玩家需要购买资源和定位新位置2) 点击【兑换】按钮进入兑换界面，显示需要兑换的资源类型（直接显示一种）,完成兑换后，进行前往新位置操作，操作完成后进入下一步

        STEP_13,  //等待(上轮玩家1是神125玩家3先选择手放在墙125)  充满等待中的语音 10秒

        STEP_14,  //出现部落对决界面 显示部落对决界面，选择查看后进入下一步

        STEP_15, //第二时代介绍（出现第二时代卡牌）

        STEP_16, //出现游戏结束界面

        /// <summary>
        /// STEP_17 to STEP_20 and None are above STEP_MAX, so GoToStep returns at once for them.
        /// </summary>
        STEP_17,

        STEP_18,

        STEP_19,

        STEP_20,
        None

    }

    /// <summary>
    /// The local user's id. It stays -1 until InitPanelPlayerInfo runs at STEP_1, and is then
    /// passed to Wonder_Game as the acting user in every simulated message.
    /// </summary>
    private int userid = -1;

    public static Wonder_GameGuide Instance()
    {
        // On the first call, the component is taken from the scene object named "GameGuide". If no
        // such object exists, Find returns null and the GetComponent call throws.
        if (instance == null)
        {
            instance = GameObject.Find("GameGuide").GetComponent<Wonder_GameGuide>();
        }

        return instance;
    }
    /// <summary>
    /// 开始进入新手教程
    /// </summary>
    public void StartGuide()
    {
        // Runs whatever step step_num holds, which is STEP_0 unless SetStepNum changed it first.
        GoToStep();
    }

    /// <summary>
    /// 设置当前牌桌基础数据
    /// </summary>
    private void InitTableData()
    {
        // Both card helpers are initialised before any pile is drawn from them.
        Wonder_EraCardHelper.Instance().InitCards();
        Wonder_TribeCardHelper.Instance().InitCards();
        tableData = new Wonder_TableData();
        // Three era piles, one per level, each sized for PLAYER_NUM players.
        tableData.eraCardPile_1 = Wonder_EraCardHelper.Instance().GetEraCardIDsByPlayerNum(Wonder_EraCard_Data.ERA_LEVEL.LOW, PLAYER_NUM);
        tableData.eraCardPile_2 = Wonder_EraCardHelper.Instance().GetEraCardIDsByPlayerNum(Wonder_EraCard_Data.ERA_LEVEL.MIDDLE, PLAYER_NUM);
        tableData.eraCardPile_3 = Wonder_EraCardHelper.Instance().GetEraCardIDsByPlayerNum(Wonder_EraCard_Data.ERA_LEVEL.TOP, PLAYER_NUM);

        tableData.eraAge = 1;
        tableData.roundNum = 1;

        // Fixed hands keyed by the seat-order playerDataList, so this method must run after
        // InitPanelPlayerInfo. Later steps remove cards by id from these lists before rotating
        // them.
        List<Wonder_SelectEraCardData> playerEraCards = new List<Wonder_SelectEraCardData>() {
            new Wonder_SelectEraCardData(playerDataList[0].userid,new List<int>() {
                143,  //神
                101,  //神
                122,
                142,//剑
                130,
                103,//盾
                124
            }),
            new Wonder_SelectEraCardData(playerDataList[1].userid,new List<int>() {
                102,  //神
                136,  //神
                106,
                114,//剑
                115,
                117,//盾
                138
            }),
            new Wonder_SelectEraCardData(playerDataList[2].userid,new List<int>() {
                105,  //神
                121,  //神
                131,
                123,//剑
                137,
                132,//盾
                126
            })
        };
        tableData.playerCanSelectEraCards = playerEraCards;

        // Paired by seat index. Seat 0 gets game seat 0 and tribe 1, seat 1 gets game seat 2 and
        // tribe 3, and seat 2 gets game seat 1 and tribe 2.
        List<int> gameSeatNums = new List<int>() { 0, 2, 1 };
        List<int> gameTribeIDs = new List<int>() { 1, 3, 2 };

        tableData.gameSeatNums = gameSeatNums;
        tableData.gameTribeIDs = gameTribeIDs;
    }

    /// <summary>
    /// 初始化左下角玩家数据
    /// </summary>
    private void InitPanelPlayerInfo()
    {

        // Rebuilt from scratch on each call. Index 0 is the logged-in user from NetManager, and
        // the other entries are robots.
        playerDataList = new List<Wonder_PlayerData>();
        for (int i = 0; i < PLAYER_NUM; i++)
        {
            Wonder_PlayerData data = new Wonder_PlayerData();
            data.skinUrlList = new List<string>();
            if (i == 0)
            {
                data.userid = NetManager.Instance().userData.userid;
                data.nickName = NetManager.Instance().userData.nickname;
                data.iconUrl = NetManager.Instance().userData.iconurl;
                data.isvip = NetManager.Instance().userData.isvip;
                userid = NetManager.Instance().userData.userid;

                // Uses the first worn skin if there is one, otherwise a default skin address.
                if (NetManager.Instance().userData.wearedUrlList != null && NetManager.Instance().userData.wearedUrlList.Count > 0)
                {
                    data.skinUrlList.Add(NetManager.Instance().userData.wearedUrlList[0]);
                }
                else
                {
                    data.skinUrlList.Add("http://skins.example/wao/skin/base.png");
                }
            }
            else
            {
                // Robot ids are -100 - i, giving -101 and -102. The nickname format takes i, and
                // the avatar reuses the local user's icon.
                data.userid = -100 - i;
                data.nickName = string.Format("机器人{0}号", i);
                data.iconUrl = NetManager.Instance().userData.iconurl;
                data.skinUrlList.Add("http://skins.example/wao/skin/base.png");
            }
            // seatNum keeps the creation order; GetGameOverData later sorts by it.
            data.InitData();
            data.seatNum = i;

            playerDataList.Add(data);

        }
    }

    /// <summary>
    /// 根据当前步数执行相应的动作
    /// </summary>
    public void GoToStep()
    {
        Debug.Log(" ####### GoToStep ####### step_num:" + step_num.ToString());

        // Outside Tutorial run mode the guide does nothing, and RefreshViewByStep is skipped as
        // well.
        if (Wonder_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        // Steps beyond STEP_16 return here without refreshing the view.
        if (step_num > (GuideStep)STEP_MAX)
        {
            return;
        }
        List<Wonder_TribeWarResult> unitResultList;
        switch (step_num)
        {
            case GuideStep.STEP_0: //提示

                Wonder_PanelGameGuideNotice.Instance().Show();

                break;
            case GuideStep.STEP_1: //随机部落，从左往右淡入，中间停留1秒钟，然后所有部落落回原位置，此时直接进入下一步

                // Player data must exist before InitTableData reads playerDataList[0] to
                // [2].userid.
                InitPanelPlayerInfo();
                InitTableData();
                //设置玩家基础数据
                playerDataList.Sort((Wonder_PlayerData x, Wonder_PlayerData y) => { return x.seatNum.CompareTo(y.seatNum); });
                // After the seatNum sort, index i takes gameSeatNums[i] and gameTribeIDs[i].
                for (int i = 0; i < playerDataList.Count; i++)
                {
                    playerDataList[i].gameSeatNum = tableData.gameSeatNums[i];
                    playerDataList[i].tribeID = tableData.gameTribeIDs[i];
                }
                // Orders the players by game seat: user (game seat 0, tribe 1), then robot -102
                // (game seat 1, tribe 2), then robot -101 (game seat 2, tribe 3).
                playerDataList.Sort((Wonder_PlayerData x, Wonder_PlayerData y) => { return x.gameSeatNum.CompareTo(y.gameSeatNum); });

                Wonder_Game.Instance().InitGameInfo(playerDataList, tableData);
                // OnRandomTribeFinish is the callback that ends STEP_1.
                Wonder_Game.Instance().panelRandomTribe.Show(PLAYER_NUM, 2, tableData.gameSeatNums, tableData.gameTribeIDs, OnRandomTribeFinish);

                break;
            case GuideStep.STEP_2: //选择部落(出现选择部落的界面)  

                Wonder_Game.Instance().panelRandomTribe.Dismiss();
                // gameTribeIDs[0] is the user's tribe, 1.
                Wonder_Game.Instance().panelSelectTribeCard.Show(tableData.gameTribeIDs[0], 45);
                break;
            case GuideStep.STEP_3: //操作时间介绍(进入用户选地图场景 四个角标均可)
                // There is no automatic advance here. STEP_3 ends only when something outside this
                // method calls OnStepFinish for it.
                Wonder_Game.Instance().StopAllCountDown();
                Wonder_Game.Instance().UpdateAllActioning(false);

                break;
            case GuideStep.STEP_4: //时代卡介绍(出现时代卡)

                Wonder_Game.Instance().panelTop.UpdateUI();
                // The finish callback is this class's OnAnimAppearSelectEraCardsFinish, which
                // advances STEP_4 straight to STEP_5.
                new Wonder_AnimSelectEraCardAppear(this, tableData.eraAge, tableData.playerCanSelectEraCards, 45, OnAnimAppearSelectEraCardsFinish).Play();
                break;
            case GuideStep.STEP_5: //拖拽选卡牌(进入建造的确认弹窗)  提示：选择时代卡，往部落中拖拽进行建造。显示时代卡牌御用进度条动画，玩家左滑拖拽前往部落(最左边的方格子上) 然后出现确认框(显示时代卡建造金额，后续有多种组合的话，玩家需要确认某种支付方式才能继续) ，点击确认后进入下一步
                // Calls Wonder_Game's own handler, not this class's callback, so STEP_5 does not
                // advance by itself.
                Wonder_Game.Instance().OnAnimAppearSelectEraCardsFinish(45);
                Wonder_Game.Instance().UpdateAllActioning(false);
                break;
            // STEP_6 has no case here. It only gets its child object shown, while its simulated
            // actions and its 10-second wait run in AnimStart.
            case GuideStep.STEP_7:
                tableData.roundNum = 2;

                // Removes the three ids AnimStart submitted at STEP_6 (143, 105, 102), each from
                // the list that held it, before the lists are rotated for round 2. STEP_9 and
                // STEP_11 repeat this with the ids sent at STEP_8 and STEP_10.
                tableData.playerCanSelectEraCards[0].eraCardids.Remove(143);
                tableData.playerCanSelectEraCards[1].eraCardids.Remove(102);
                tableData.playerCanSelectEraCards[2].eraCardids.Remove(105);

                tableData.playerCanSelectEraCards = tableData.RotatePlayerCanSelectEraCards(true);

                Wonder_Game.Instance().panelTop.UpdateUI();

                Wonder_Game.Instance().StopAllCountDown();
                // This animation calls back into OnAnimAppearSelectEraCardsFinish, which moves
                // STEP_7 on to STEP_8.
                new Wonder_AnimSelectEraCardRound(this, tableData.eraAge, tableData.playerCanSelectEraCards, 45, OnAnimAppearSelectEraCardsFinish).Play();
                break;
            case GuideStep.STEP_8:

                // After the gameSeatNum sort, playerDataList[2] is the robot with seatNum 1.
                playerDataList[2].resource.rsInfos[1].num = 1;

                // STEP_8 has no automatic advance because the animation callback ignores it. Only
                // the user is marked as acting.
                Wonder_Game.Instance().OnAnimAppearSelectEraCardsFinish(45);
                Wonder_Game.Instance().StopAllCountDown();

                Wonder_Game.Instance().UpdateAllActioning(false);
                Wonder_Game.Instance().UpdatePlayerActioning(userid, true);

                Wonder_Game.Instance().UpdateAllPanelPlayers();

                break;
            case GuideStep.STEP_9:

                tableData.roundNum = 3;

                tableData.playerCanSelectEraCards[0].eraCardids.Remove(136);
                tableData.playerCanSelectEraCards[1].eraCardids.Remove(121);
                tableData.playerCanSelectEraCards[2].eraCardids.Remove(101);

                tableData.playerCanSelectEraCards = tableData.RotatePlayerCanSelectEraCards(true);

                Wonder_Game.Instance().panelTop.UpdateUI();

                Wonder_Game.Instance().StopAllCountDown();
                // The callback moves STEP_9 on to STEP_10.
                new Wonder_AnimSelectEraCardRound(this, tableData.eraAge, tableData.playerCanSelectEraCards, 45, OnAnimAppearSelectEraCardsFinish).Play();
                break;
            case GuideStep.STEP_10:
                // Like STEP_8, STEP_10 is ignored by the animation callback and waits for an
                // outside OnStepFinish call.
                Wonder_Game.Instance().OnAnimAppearSelectEraCardsFinish(45);
                Wonder_Game.Instance().StopAllCountDown();
                Wonder_Game.Instance().UpdateAllActioning(false);
                Wonder_Game.Instance().UpdateAllPanelPlayers();
                break;
            case GuideStep.STEP_11:

                tableData.roundNum = 4;

                tableData.playerCanSelectEraCards[0].eraCardids.Remove(131);
                tableData.playerCanSelectEraCards[1].eraCardids.Remove(122);
                tableData.playerCanSelectEraCards[2].eraCardids.Remove(106);

                tableData.playerCanSelectEraCards = tableData.RotatePlayerCanSelectEraCards(true);

                Wonder_Game.Instance().panelTop.UpdateUI();

                Wonder_Game.Instance().StopAllCountDown();
                // The callback moves STEP_11 on to STEP_12.
                new Wonder_AnimSelectEraCardRound(this, tableData.eraAge, tableData.playerCanSelectEraCards, 45, OnAnimAppearSelectEraCardsFinish).Play();
                break;
            case GuideStep.STEP_12:

                // STEP_12 is not in the animation callback's switch, so it also waits for an
                // outside OnStepFinish call.
                Wonder_Game.Instance().OnAnimAppearSelectEraCardsFinish(45);
                Wonder_Game.Instance().StopAllCountDown();
                Wonder_Game.Instance().UpdateAllActioning(false);
                Wonder_Game.Instance().UpdateAllPanelPlayers();
                break;
            case GuideStep.STEP_13:
                // Sets a fixed round-6 state. Each player's data is re-initialised before its card
                // list is added, and coin and realScore are assigned outright rather than added
                // to.
                tableData.roundNum = 6;

                playerDataList[0].InitData();
                playerDataList[0].AddEraCards(new int[] { 143, 136, 124, 115 });

                playerDataList[1].InitData();
                playerDataList[1].AddEraCards(new int[] { 102, 121, 122, 125, 137 });

                playerDataList[2].InitData();
                playerDataList[2].AddEraCards(new int[] { 105, 101, 106, 123, 130, 117 });


                playerDataList[0].coin = 5;
                playerDataList[1].coin = 9;
                playerDataList[2].coin = 2;

                playerDataList[0].scoreSet.realScore = 6;
                playerDataList[1].scoreSet.realScore = 0;
                playerDataList[2].scoreSet.realScore = 1;

                Wonder_Game.Instance().panelTop.UpdateUI();
                Wonder_Game.Instance().StopAllCountDown();
                Wonder_Game.Instance().UpdateAllPanelPlayers();
                break;
            case GuideStep.STEP_14:

                // Each player gets one left and one right war entry. The last two arguments of
                // each result below repeat that player's entries, and panelWar's finish callback
                // ends STEP_14.
                unitResultList = new List<Wonder_TribeWarResult>();

                playerDataList[0].leftWarScore.Add(1);
                playerDataList[0].rightWarScore.Add(0);
                playerDataList[1].leftWarScore.Add(0);
                playerDataList[1].rightWarScore.Add(1);
                playerDataList[2].leftWarScore.Add(-1);
                playerDataList[2].rightWarScore.Add(-1);

                unitResultList.Add(new Wonder_TribeWarResult(playerDataList[0].userid, 1, 1, 0, 1, 1, 0));
                unitResultList.Add(new Wonder_TribeWarResult(playerDataList[1].userid, 1, 1, 1, 0, 0, 1));
                unitResultList.Add(new Wonder_TribeWarResult(playerDataList[2].userid, 1, 0, 1, 1, -1, -1));

                Wonder_Game.Instance().panelWar.Show(unitResultList, OnAnimTribeWarFinish);

                break;
            case GuideStep.STEP_15:

                // Moves to era 3 at round 6. Two more left/right entries per player follow, so
                // each list holds three, counting the one from STEP_14.
                tableData.eraAge = 3;
                tableData.roundNum = 6;

                playerDataList[0].leftWarScore.Add(1);
                playerDataList[0].rightWarScore.Add(1);
                playerDataList[1].leftWarScore.Add(-1);
                playerDataList[1].rightWarScore.Add(1);
                playerDataList[2].leftWarScore.Add(-1);
                playerDataList[2].rightWarScore.Add(-1);

                playerDataList[0].leftWarScore.Add(1);
                playerDataList[0].rightWarScore.Add(1);
                playerDataList[1].leftWarScore.Add(-1);
                playerDataList[1].rightWarScore.Add(1);
                playerDataList[2].leftWarScore.Add(-1);
                playerDataList[2].rightWarScore.Add(-1);

                // Cards, coins and scores are replaced wholesale, as in STEP_13.
                playerDataList[0].InitData();
                playerDataList[0].AddEraCards(new int[] { 143, 136, 124, 115, 211, 218, 227, 235, 243, 303, 322, 333, 342, 350 });

                playerDataList[1].InitData();
                playerDataList[1].AddEraCards(new int[] { 102, 121, 122, 144, 137, 205, 206, 212, 222, 313, 314, 325, 334, 345 });

                playerDataList[2].InitData();
                playerDataList[2].AddEraCards(new int[] { 105, 101, 106, 123, 130, 117, 208, 225, 231, 234, 244, 309, 310, 335, 341, 348, 349 });


                playerDataList[0].coin = 5;
                playerDataList[1].coin = 17;
                playerDataList[2].coin = 11;

                playerDataList[0].scoreSet.realScore = 45;
                playerDataList[1].scoreSet.realScore = 20;
                playerDataList[2].scoreSet.realScore = 29;

                Wonder_Game.Instance().panelTop.UpdateUI();
                Wonder_Game.Instance().UpdateAllPanelPlayers();

                break;
            case GuideStep.STEP_16:
                // Sets the game's round to 18 before delivering the built results through the
                // game-over handler.
                Wonder_Game.Instance().roundNum = 18;
                Wonder_Game.Instance().OnRecvGameOver(GetGameOverData());
                break;
        }

        // Runs for every step up to STEP_16, including those without a case, so STEP_3 and STEP_6
        // still get their child objects shown.
        RefreshViewByStep();
    }
    /// <summary>
    /// 根据步数刷新显示
    /// </summary>
    private void RefreshViewByStep()
    {
        // Child i is active only while step_num equals i.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (step_num == (GuideStep)i)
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
    /// 完成某步骤
    /// </summary>
    public void OnStepFinish(GuideStep stepNum)
    {
        // Callbacks for any step other than the current one are ignored, so a late callback does
        // not skip a step.
        if (stepNum == step_num)
        {
            OnStepFinish();
        }
    }

    /// <summary>
    /// Hides the current step's child and starts AnimStart without checking which step the caller
    /// meant. It needs a child at index step_num.
    /// </summary>
    public void OnStepFinish()
    {
        if (Wonder_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        transform.GetChild((int)step_num).gameObject.SetActive(false);
        StartCoroutine(AnimStart());
    }

    /// <summary>
    /// Coroutine that finishes the current step. For STEP_2, 6, 8, 10 and 12 it sends simulated
    /// results for all three players to Wonder_Game, and waits after all of these but STEP_2. It
    /// then advances step_num by one and calls GoToStep. Every other step reaches default and
    /// advances at once.
    /// </summary>
    private IEnumerator AnimStart()
    {
        Wonder_ActionData actionData = new Wonder_ActionData();
        Dictionary<string,Wonder_ActionData> actionDataList = new Dictionary<string, Wonder_ActionData>();
        Wonder_ResourceBean buyResPlan = null;
        List<Wonder_SelectTribeCardData> tribeCardsList;
        switch (step_num)
        {
           
            case GuideStep.STEP_2: //选择部落(出现选择部落的界面)  任意滑动屏幕的任意位置，飘出文字“滑动屏幕，选择部落卡”。滑动出现下一步操作文字“点击选择”和小手撑开双手的动画，选择部落卡后进入下一步

                 tribeCardsList = new List<Wonder_SelectTribeCardData>();

                for (int i = 0; i < playerDataList.Count; i++)
                {
                    // The tribe card id is 100 + 2 × tribeID. In list order this gives 102 for the
                    // user (tribe 1), 104 and 106 for the robots, and 102 matches the id passed
                    // for the user below.
                    playerDataList[i].tribeCardID = 100 + playerDataList[i].tribeID * 2;
                    tribeCardsList.Add(new Wonder_SelectTribeCardData(playerDataList[i].userid, playerDataList[i].tribeCardID));
                }
                Wonder_Game.Instance().OnRecvPlayerSelectTribeCardComplete(userid,102, tribeCardsList);
                break;

            case GuideStep.STEP_6: //等待(上轮玩家1是神10玩家3先选择手放在墙10)  充满等待中的语音 10秒

                actionDataList.Clear();
                // Keys are user ids as strings, and Add throws on a duplicate key, so each player
                // appears once. The second argument is 1 for these picks, while STEP_10 and
                // STEP_12 send 3 and 2 for the user.
                actionDataList.Add(playerDataList[0].userid.ToString(), new Wonder_ActionData(playerDataList[0].userid, 1, 143));
                actionDataList.Add(playerDataList[1].userid.ToString(), new Wonder_ActionData(playerDataList[1].userid, 1, 105));
                actionDataList.Add(playerDataList[2].userid.ToString(), new Wonder_ActionData(playerDataList[2].userid, 1, 102));

                Wonder_Game.Instance().OnRecvPlayerActionComplete(userid, actionDataList, true);

                Wonder_Game.Instance().StopAllCountDown();

                // Holds the step for 10 seconds before advancing to STEP_7.
                yield return new WaitForSeconds(10);

                break;

            case GuideStep.STEP_8: //等待时闪动(AID为143的卡牌顶到了最上面取消了闪动，此时玩家需要购买资源"出现兑换界面") 点击【兑换】按钮进入兑换界面，显示需要兑换的资源类型（直接显示一种）,完成兑换进入下一步

                actionDataList.Clear();
                // The user's pick carries a purchase plan: one unit of resource index 1 bought on
                // the left side at price 2.
                actionData = new Wonder_ActionData(playerDataList[0].userid, 1, 136);
                buyResPlan = new Wonder_ResourceBean();
                buyResPlan.rsInfos[1].num_Left = 1;
                buyResPlan.rsInfos[1].price_Left = 2;
                actionData.buyResPlan = buyResPlan;

                actionDataList.Add(playerDataList[0].userid.ToString(), actionData);
                actionDataList.Add(playerDataList[1].userid.ToString(), new Wonder_ActionData(playerDataList[1].userid, 1, 121));
                actionDataList.Add(playerDataList[2].userid.ToString(), new Wonder_ActionData(playerDataList[2].userid, 1, 101));

                Wonder_Game.Instance().OnRecvPlayerActionComplete(userid, actionDataList, true);

                Wonder_Game.Instance().StopAllCountDown();

                // A 12-second hold, then STEP_9.
                yield return new WaitForSeconds(12);
                break;

            case GuideStep.STEP_10:

                actionDataList.Clear();
                // The user's action uses 3 here instead of 1.
                actionDataList.Add(playerDataList[0].userid.ToString(), new Wonder_ActionData(playerDataList[0].userid, 3, 131));
                actionDataList.Add(playerDataList[1].userid.ToString(), new Wonder_ActionData(playerDataList[1].userid, 1, 122));
                actionDataList.Add(playerDataList[2].userid.ToString(), new Wonder_ActionData(playerDataList[2].userid, 1, 106));

                Wonder_Game.Instance().OnRecvPlayerActionComplete(userid, actionDataList, true);

                Wonder_Game.Instance().StopAllCountDown();

                yield return new WaitForSeconds(10);
                break;

            case GuideStep.STEP_12:

                actionDataList.Clear();
                // The plan buys one unit of resource index 3 from each side, at 2 per unit on each
                // side.
                actionData = new Wonder_ActionData(playerDataList[0].userid, 2, 142);
                buyResPlan = new Wonder_ResourceBean();
                buyResPlan.rsInfos[3].num_Left = 1;
                buyResPlan.rsInfos[3].price_Left = 2;
                buyResPlan.rsInfos[3].num_Right = 1;
                buyResPlan.rsInfos[3].price_Right = 2;
                actionData.buyResPlan = buyResPlan;
                actionDataList.Add(playerDataList[0].userid.ToString(), actionData);

                actionDataList.Add(playerDataList[1].userid.ToString(), new Wonder_ActionData(playerDataList[1].userid, 1, 125));
                actionDataList.Add(playerDataList[2].userid.ToString(), new Wonder_ActionData(playerDataList[2].userid, 1, 123));

                Wonder_Game.Instance().OnRecvPlayerActionComplete(userid, actionDataList, true);

                Wonder_Game.Instance().StopAllCountDown();

                // A 16-second hold, then STEP_13.
                yield return new WaitForSeconds(16);
                break;

            default:
                break;
        }
        // Enum arithmetic moves to the next declared step. GoToStep sets that step up before the
        // coroutine ends.
        step_num += 1;
        GoToStep();
        yield return null;
    }

    /// <summary>
    /// 随机部落琛邦后的回调
    /// </summary>
    public void OnRandomTribeFinish(List<int> resultSeatNums, List<int> resultTribeIDs)
    {
        // The shuffle results are not used, because the table already holds the fixed seats and
        // tribes.
        OnStepFinish(GuideStep.STEP_1);
    }

    /// <summary>
    /// 时代卡显示动画执行结束后的回调
    /// </summary>
    public void OnAnimAppearSelectEraCardsFinish(int timeout)
    {
        // Steps 4, 7, 9 and 11 advance as soon as their card animation ends. STEP_8 and STEP_10
        // are listed but do nothing, and any other step is ignored.
        switch (step_num)
        {
            case GuideStep.STEP_4: //时代卡介绍(出现时代卡)

                OnStepFinish(step_num);
                break;
            case GuideStep.STEP_7: //出现选卡界面

                OnStepFinish(step_num);
                break;
            case GuideStep.STEP_8:
                break;
            case GuideStep.STEP_9:

                OnStepFinish(step_num);
                break;
            case GuideStep.STEP_10:
                break;
            case GuideStep.STEP_11:
                OnStepFinish(step_num);
                break;
           
        }
    }

    /// <summary>
    /// 部落对决动画执行完成后的回调
    /// </summary>
    public void OnAnimTribeWarFinish()
    {
        // Ends STEP_14 only while it is the current step.
        OnStepFinish(GuideStep.STEP_14);
    }
 

    /// <summary>
    /// 获取游戏结束的数据
    /// </summary>
    /// <returns></returns>
    public List<PlayerGameResult> GetGameOverData()
    {
        List<PlayerGameResult> resultlist = new List<PlayerGameResult>();
        for(int i = 0;i<playerDataList.Count;i++)
        {
            Wonder_PlayerData playerdata = playerDataList[i];
            var model = new PlayerGameResult();
            model.userid = playerdata.userid;
            model.nickname = playerdata.nickName;
            // Coins add one point per full 3 coins by integer division. At STEP_15, the user's 5
            // coins add 1, 17 coins add 5 and 11 coins add 3.
            model.score = playerdata.scoreSet.GetTotalScore() + playerdata.coin / 3;
            model.sortnum = playerdata.seatNum;

            if (playerdata.skinUrlList != null && playerdata.skinUrlList.Count > 0)
            {
                model.avatarUrl = playerdata.skinUrlList[0];
            }

            resultlist.Add(model);
        }
        // The player with the highest score is flagged as the winner.
        int topScore = resultlist.Max(r => r.score);
        // Every player tied at the top score gets iswin 1.
        resultlist.ForEach(r => r.iswin = r.score == topScore ? 1 : 0);
        // Results come back in seatNum order, so the local user is first whatever the gameSeatNum
        // order of playerDataList.
        resultlist.Sort((PlayerGameResult x, PlayerGameResult y) => { return x.sortnum.CompareTo(y.sortnum); });
        return resultlist;
    }


    /// <summary>
    /// 按钮-下一步
    /// </summary>
    public void OnClickNextStep(int step_num)
    {
        // Buttons pass the step as an int, and the guide advances only if it equals the current
        // step.
        OnStepFinish((GuideStep)step_num);
    }

    /// <summary>
    /// 显示对应步骤序号的物体
    /// </summary>
    public void ShowStepNumObject()
    {
        // Shows the current step's child without changing the step.
        transform.GetChild((int)step_num).gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏对应步骤序号的物体
    /// </summary>
    public void DismissStepNumObject(GuideStep stepNum)
    {
        if (stepNum == step_num)
        {
            // Hides the child only when the given step is the current one.
            transform.GetChild((int)step_num).gameObject.SetActive(false);
        } 
    }

    /// <summary>
    /// 变量进入某种新手教程模式
    /// </summary>
    public bool IsStepNum(GuideStep stepNum)
    {
        return step_num == stepNum;
    }

    /// <summary>
    /// 设置游戏引导至某一步骤
    /// </summary>
    /// <param name="stepNum"></param>
    public void SetStepNum(GuideStep stepNum)
    {
        // Only assigns the step. Nothing runs until GoToStep or StartGuide is called.
        step_num = stepNum;
    }

}
