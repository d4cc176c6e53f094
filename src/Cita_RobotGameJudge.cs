/*
 * Runs a local match between the human player and robot players, holding the shared table state
 * (deck, discard pile, hero pools) and every player's state, and advancing the game phase by
 * phase. InitGame builds the deck, heroes, players and robot objects, then a chain of Unity Invoke
 * calls moves play forward: SendMessageDelay_SelectHeroRoleStart asks each seat in turn to pick a
 * hero, OnRecvSelectHeroRoleComplete hands over to SendMessageDelay_HeroActionStart, and
 * OnRecvHeroActionComplete either starts a new round through InitNewRound or scores the game. The
 * OnRecvPlayerAction methods change coins, cards and buildings when a player acts, and every step
 * is passed on to the robots through Cita_SendMessageToRobotPlayer. The counters
 * completePlayerNum, nowActionPlayerID and nowActionHeroID are shared by both phases, so each
 * phase resets them before the next one starts. InitGame has to run before anything else, because
 * the other methods read tableData and playerDataList without creating them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Cita_RobotGameJudge : MonoBehaviour {

    /// <summary>
    /// GetPlayerActionTimeout returns this value for every player. Changing it changes the timeout
    /// sent with each hero pick and each hero turn.
    /// </summary>
    public static int ACTION_TIMEOUT = 45;

    private int totalPlayerNum = 2;


    /// <summary>
    /// Cached by Instance() after the first successful scene lookup.
    /// </summary>
    private static Cita_RobotGameJudge instance;

    private const int HERO_NUM = 8;

    private Cita_TableData tableData = null;
    private List<Cita_PlayerData> playerDataList;
    private List<Cita_Robot> robotList;
    /// <summary>
    /// A value of -1 means no player is acting. GetNextSelectHeroUserid treats -1 as the start of
    /// the selection phase.
    /// </summary>
    private int nowActionPlayerID = -1;
    private int nowActionHeroID = -1;
    /// <summary>
    /// Counts finished hero picks during selection and finished turns during the action phase. A
    /// phase ends when this equals totalPlayerNum, and it is reset to 0 between phases.
    /// </summary>
    private int completePlayerNum = 0;
    private int roundNum = 1;
    /// <summary>
    /// Selection starts from this player. It is set to seat 0 on the first pick and later follows
    /// whoever holds hero 4. It also decides the card 20 bonus in CalulatePlayerScore.
    /// </summary>
    private int currentCrownPlayerID = -1;
    /// <summary>
    /// Set once, to the first player seen with 7 or more buildings, and used for the end-of-game
    /// bonus.
    /// </summary>
    private int firstFinishPlayerID = -1;

    /// <summary>
    /// Rebuilt by GetGameOverPlayerScores and sorted best-first before it is sent to the robots.
    /// </summary>
    private List<Cita_GameOverPlayerResult> playerResultList;

    /// <summary>
    /// Holds the cards offered by OnRecvPlayerActionPickCardAskfor until
    /// OnRecvPlayerActionPickCardComplete sends the ones not chosen to the discard pile.
    /// </summary>
    private List<int> forPickCardList;
    
    public static Cita_RobotGameJudge Instance()
    {
        // Looks up the scene object named "RobotGameJudge" only while nothing is cached, and
        // returns null if that object does not exist.
        if (instance == null)
        {
            if (GameObject.Find("RobotGameJudge") != null)
            {
                instance = GameObject.Find("RobotGameJudge").GetComponent<Cita_RobotGameJudge>();
            }
        }
        return instance;
    }


    /// <summary>
    /// 游戏开始时，初始化游戏
    /// </summary>
    public void InitGame(int maxnum)
    {
        // Must be set before InitTableHeroData and InitGamePlayerDatas below, since both read
        // totalPlayerNum to decide how many heroes and players to create.
        totalPlayerNum = maxnum;
        Cita_CardHelper.Instance().InitCards();
        // tableData is created here, before the hero and player setup, because both write into it
        // and GetRandomCardsFromTable draws from tableData.freeCards.
        tableData = new Cita_TableData();
        /// 初始化牌桌上的牌
        tableData.freeCards = Cita_CardHelper.Instance().InitGameFreeCardids();
        tableData.abandonCards.Clear();

        /// 初始化牌桌上的英雄（手动创建）
        InitTableHeroData();


        /// 初始化玩家信息（手动创建）
        InitGamePlayerDatas();

        // These counters start from scratch for a new game. Unlike InitNewRound, this also clears
        // the crown holder and the first finisher.
        this.completePlayerNum = 0;
        this.nowActionPlayerID = -1;
        this.nowActionHeroID = -1;
        this.currentCrownPlayerID = -1;
        this.firstFinishPlayerID = -1;

        this.roundNum = 1;


        // The messaging helpers are set up only after InitGamePlayerDatas has filled robotList, so
        // the player helper receives every robot.
        Cita_SendMessageToRobotJudge.Instance().Init(this);
        Cita_SendMessageToRobotPlayer.Instance().Init(robotList);


        // The list and table passed here are this object's own fields, so the robots and the judge
        // share the same state objects.
        this.OnRecvInitGameInfo(playerDataList, tableData);
    }


    /// <summary>
    /// 本轮结束后，开始下一轮，重置英雄相关信息
    /// </summary>
    public void InitNewRound()
    {

        // Redraws the hero pools and sets every player's hero back to 0. currentCrownPlayerID and
        // firstFinishPlayerID carry over, so the crown holder still picks first in the next round.
        this.InitTableHeroData();
        
        if (this.playerDataList != null)
        {
            for (int i = 0; i < this.playerDataList.Count; i++)
            {
                this.playerDataList[i].ResetHeroInfo(0);
            }
        }
            
            

        this.completePlayerNum = 0;
        this.nowActionPlayerID = -1;
        this.nowActionHeroID = -1;
        // roundNum is increased here, and InitGame sets it back to 1.
        this.roundNum++;
    }

    /// <summary>
    /// 初始化桌子上的英雄数据（初始化、每轮开始调用）
    /// </summary>
    public void InitTableHeroData()
    {
        /// 随机牌堆上随机的牌
        this.InitTableHeroRolesByNum(this.totalPlayerNum);


        /// 暗杀队长ID
        this.tableData.killheroId = -1;
        /// 敲诈勒索ID
        this.tableData.stealheroId = -1;
    }


    /// <summary>
    /// 根据玩家数量分配英雄
    /// </summary>
    /// <param name="playerNum"></param>
    public void InitTableHeroRolesByNum(int playerNum)
    {
        // All four pools are cleared first so heroes from the previous round do not carry over.
        this.tableData.hideHeroRoles.Clear();
        this.tableData.showHeroRoles.Clear();
        this.tableData.selectedHeroRoles.Clear();
        this.tableData.heroRoles.Clear();


        // One face-down hero is drawn whatever the player count. This draw is not checked against
        // hero 4.
        this.tableData.hideHeroRoles.Add(Cita_Tools.Random(1, 9));

        int heroidRandom = 0;
        // With 4 players, two more heroes go face-up (1 hidden + 2 shown). With 5 players, one
        // goes face-up (1 hidden + 1 shown). Any other count draws no face-up heroes.
        switch (playerNum)
        {
            case 4:
                for (int i = 0; i < 2; i++)
                {
                    heroidRandom = Cita_Tools.Random(1, 9);
                    // Redraws until the hero is in neither pool and is not hero 4, so hero 4 can
                    // never be placed face-up.
                    while (this.tableData.hideHeroRoles.Contains(heroidRandom) ||
                        this.tableData.showHeroRoles.Contains(heroidRandom) ||
                        heroidRandom == 4)
                    {
                        heroidRandom = Cita_Tools.Random(1, 9);
                    }
                    this.tableData.showHeroRoles.Add(heroidRandom);
                }
                break;
            case 5:
                // Same rejection rule as the 4-player case, but only one face-up hero is drawn.
                heroidRandom = Cita_Tools.Random(1, 9);
                while (this.tableData.hideHeroRoles.Contains(heroidRandom) ||
                    heroidRandom == 4)
                {
                    heroidRandom = Cita_Tools.Random(1, 9);
                }

                this.tableData.showHeroRoles.Add(heroidRandom);

                break;
        }

        // 剩余的英雄
        for (int i = 1; i <= HERO_NUM; i++)
        {
            // heroRoles gets every hero from 1 to HERO_NUM not placed in a pool. For example, with
            // 4 players and pools {3} and {1,6}, the choosable heroes are 2,4,5,7,8.
            if (!this.tableData.hideHeroRoles.Contains(i) &&
                !this.tableData.showHeroRoles.Contains(i))
            {
                this.tableData.heroRoles.Add(i);
            }
        }
    }


    /// <summary>
    /// 初始化玩家数据
    /// </summary>
    public void InitGamePlayerDatas()
    {
        // New lists are built on each call, so robots created in an earlier game keep their own
        // references.
        this.playerDataList = new List<Cita_PlayerData>();
        robotList = new List<Cita_Robot>();

        for (int i = 0; i < this.totalPlayerNum; i++)
        {
            Cita_PlayerData playerData = new Cita_PlayerData();
            // 第一个玩家
            if (i == 0)
            {
                // Seat 0 is the local user, whose identity and skins come from NetManager.
                playerData.userid = NetManager.Instance().userData.userid;
                playerData.nickName = NetManager.Instance().userData.nickname;
                playerData.seatNum = i;
                playerData.skinUrlList = NetManager.Instance().userData.wearedUrlList; 
            }
            // 机器人玩家
            else
            {
                // Robot ids are 100001 plus the seat, so seat 2 gets 100003.
                playerData.userid = 100001 + i;
                playerData.nickName = "机器人" + i.ToString() + "号";
                playerData.seatNum = i;
                playerData.skinUrlList = new List<string>();
                playerData.skinUrlList.Add("http://cdn.example/skin/base.png");


                Transform trans = GameObject.Find("Canvas").transform;
                // Each robot seat creates one robot prefab under the scene's Canvas.
                GameObject gameObject = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_Cita_Robot);
                gameObject.transform.SetParent(trans);
                Cita_Robot robot = gameObject.GetComponent<Cita_Robot>();
                // The robot receives the same playerDataList this loop is still filling, so it
                // will also see the players added after it.
                robot.Init(tableData, playerDataList, playerData);
                robotList.Add(robot);
            }

            // Every player starts with 2 coins, 0 score and 4 cards taken out of
            // tableData.freeCards.
            playerData.coin = 2;
            playerData.score = 0;
            playerData.cards.AddRange(this.GetRandomCardsFromTable(4));

            playerDataList.Add(playerData);
            // Hero 0 is used here as "no hero chosen yet".
            playerData.ResetHeroInfo(0);
        }
    }

    /// <summary>
    /// 收到游戏初始化数据
    /// </summary>
    public void OnRecvInitGameInfo(List<Cita_PlayerData> list, Cita_TableData tableData)
    {
        Debug.Log("#### 初始化游戏数据 ####");

        // The delay scales with the number of cards dealt. For 4 players with 4 cards each,
        // interval = 16 × 0.2 = 3.2 s, and with 1 hidden and 2 shown heroes the call below waits
        // 3.2 + 3.6 + 1.5 = 8.3 s.
        float interval = 0;
        foreach (var item in playerDataList)
        {
            interval += item.cards.Count * 0.2f;
        }

        Cita_SendMessageToRobotPlayer.Instance().SendInitGameInfo(playerDataList, tableData);

        // 延时发送
        Invoke("SendMessageDelay_SelectHeroRoleStart",
            interval + 3.6f + 0.5f * (tableData.hideHeroRoles.Count + tableData.showHeroRoles.Count));
    }



    /// <summary>
    /// 每场（局）开始之前，初始化玩法数据
    /// </summary>
    public void OnRecvInitNewRound(Cita_TableData tableData)
    {
        // The first pick of a new round waits 3.6 s per hero in the two pools. For example, 3
        // heroes give a 10.8 s delay. Invoke finds the method by its string name, so renaming that
        // method would silently stop the game flow.
        Cita_SendMessageToRobotPlayer.Instance().SendInitNewRound(tableData);
        // 延时发送
        Invoke("SendMessageDelay_SelectHeroRoleStart", 3.6f * (tableData.hideHeroRoles.Count + tableData.showHeroRoles.Count));
    }


    /// <summary>
    /// 收到选择英雄的开始流程
    /// </summary>
    public void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")开始选择英雄 ####");

        // nowActionHeroID takes the player's current hero, which is 0 before this round's pick.
        this.nowActionPlayerID = userid;
        this.nowActionHeroID = GetPlayerDataByUserid(userid).heroid;

        // 7人情况特殊处理：最后一个玩家可以选择隐去的英雄
        if (this.playerDataList.Count == (HERO_NUM - 1) && this.IsLastActionPlayer() == true)
        {
            /// 将暗牌放入到可选择的英雄列表中
            this.tableData.heroRoles.AddRange(this.tableData.hideHeroRoles);
            // In a 7-player game, the last picker also gets the hidden heroes to choose from.
            // Clearing the hidden pool after moving them prevents those heroes from being listed
            // twice.
            this.tableData.hideHeroRoles.Clear();
        }

        // isLast comes from IsLastActionPlayer, checked before completePlayerNum is incremented
        // for this pick.
        Cita_SendMessageToRobotPlayer.Instance().SendSelectHeroRoleStart(userid, timeout, isLast);
    }

    /// <summary>
    /// 收到选择英雄完成
    /// </summary>
    /// <param name="userid">玩家ID</param>
    /// <param name="heroid">英雄ID</param>
    public void OnRecvSelectHeroRoleComplete(int userid, int heroid)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")选择英雄(" + heroid.ToString() + ")完成 ####");
        Cita_PlayerData playerData = this.GetPlayerDataByUserid(userid);

        // Counts this pick toward the selection phase total.
        this.completePlayerNum++;

        this.tableData.selectedHeroRoles.Add(heroid);
        playerData.ResetHeroInfo(heroid);

        

        // 下一个玩家选择英雄
        if (this.completePlayerNum != this.totalPlayerNum)
        {
            // Not the last pick, so the next seat is asked after 1.5 s. nowActionPlayerID still
            // holds this player, and GetNextSelectHeroUserid moves on from this player's seat.
            Cita_SendMessageToRobotPlayer.Instance().SendSelectHeroRoleComplete(userid, heroid, false);
            // 延时发送
            Invoke("SendMessageDelay_SelectHeroRoleStart", 1.5f);
        }
        /// 所有玩家都选择英雄完成，玩家行动开始
        else
        {
            // The selection counters are cleared for the action phase. Setting nowActionHeroID to
            // -1 makes GetNextActionHeroid start again from hero 1.
            this.completePlayerNum = 0;
            this.nowActionPlayerID = -1;
            this.nowActionHeroID = -1;

            /// 装入没有选择的英雄
            foreach (var roleid in this.tableData.heroRoles)
            {
                if (!this.tableData.selectedHeroRoles.Contains(roleid))
                {
                    // heroRoles entries no player picked are added to the hidden pool. They stay
                    // in heroRoles as well.
                    this.tableData.hideHeroRoles.Add(roleid);
                }
            }

            Cita_SendMessageToRobotPlayer.Instance().SendSelectHeroRoleComplete(userid, heroid, true);
            // 延时发送
            Invoke("SendMessageDelay_HeroActionStart", 1.5f);
        }
    }


    /// <summary>
    /// 收到英雄执行动作开始
    /// </summary>
    /// <param name="heroid"></param>
    /// <param name="timeout"></param>
    public void OnRecvHeroActionStart(int heroid, int timeout)
    {
        Debug.Log("#### 英雄(" + heroid.ToString() + ")开始执行动作 ####");
        // When hero 4 comes up and a player holds it, that player becomes the crown holder for the
        // next selection order.
        if(heroid == 4 && this.GetPlayerDataByHeroid(heroid) != null)
            this.currentCrownPlayerID = this.GetPlayerDataByHeroid(heroid).userid;

        // Heroes no player picked leave nowActionPlayerID at -1.
        this.nowActionPlayerID = this.GetPlayerDataByHeroid(heroid) == null ? -1 : this.GetPlayerDataByHeroid(heroid).userid;
        this.nowActionHeroID = heroid;
        /// 英雄无玩家选择 or 英雄被暗杀
        if (this.GetPlayerDataByHeroid(heroid) == null || heroid == this.tableData.killheroId)
        {
            // Unpicked or assassinated heroes are skipped after 1.5 s without increasing
            // completePlayerNum. An assassinated player's turn was already counted when the skill
            // was used, so the round still ends after totalPlayerNum counts.
            Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionStart(heroid, timeout);
            // 延时发送
            Invoke("SendMessageDelay_HeroActionStart", 1.5f);
        }
        else
        {
            Cita_PlayerData playerData = this.GetPlayerDataByHeroid(heroid);
            // Marks the hero as revealed.
            playerData.isHeroAppear = true;

            // 敲诈勒索的玩家金币归盗贼
            if (heroid == this.tableData.stealheroId)
            {
                // Coins go to whoever holds hero 2. If nobody holds it, the targeted player keeps
                // their coins, and the steal target is cleared either way.
                Cita_PlayerData playerThief = this.GetPlayerDataByHeroid(2);
                if (playerThief != null && playerData != null)
                {
                    playerThief.coin += playerData.coin;
                    playerData.coin = 0;
                }

                this.tableData.stealheroId = -1;
            }

            // The player holding hero 6 gets one extra coin when their turn starts, after any
            // steal has already taken place.
            if(heroid == 6)
            {
                playerData.coin++;
            }

            Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionStart(heroid, timeout);
        }
    }


    /// <summary>
    /// 收到英雄执行动作完成
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="heroid"></param>
    public void OnRecvHeroActionComplete(int userid, int heroid)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")-英雄(" + heroid.ToString() + ")执行动作结束 ####");
        Cita_PlayerData playerData = this.GetPlayerDataByUserid(userid);

        this.completePlayerNum++;


        // Only the first player seen with 7 or more buildings is recorded. Later finishers get the
        // smaller bonus in CalulatePlayerScore.
        if (playerData != null && playerData.buildCards.Count >= 7 && this.firstFinishPlayerID == -1)
        {
            this.firstFinishPlayerID = playerData.userid;
        }


        // 当前英雄回合执行动作结束，执行下一回合
        if (this.completePlayerNum != this.totalPlayerNum)
        {
            // Turns remain this round, so the next hero is started after 1 s from nowActionHeroID.
            Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionComplete(userid, heroid);
            // 延时发送
            Invoke("SendMessageDelay_HeroActionStart", 1.0f);
        }
        // 当前回合结束
        else
        {
            // The scan stops at the first player with 7 or more buildings, so the crown update
            // only covers players checked before that point.
            bool isGameOver = false;
            foreach (Cita_PlayerData item in this.playerDataList)
            {
                if(item != null && item.heroid == 4)
                {
                    this.currentCrownPlayerID = item.userid;
                }
                if (item.buildCards.Count >= 7)
                {
                    isGameOver = true;
                    break;
                }
            }


            // 游戏未结束，开始下一轮
            if (isGameOver == false)
            {
                Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionComplete(userid, heroid);

                this.completePlayerNum = 0;
                // InitNewRound redraws the hero pools before the delayed OnRecvInitNewRound, so
                // the robots receive the new round's pools.
                this.InitNewRound();
                // 延时发送
                Invoke("SendMessageDelay_InitNewRound", 2.0f);
            }
            // 游戏结束
            else
            {
                Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionComplete(userid, heroid);

                // 游戏结束，判定分数
                this.GetGameOverPlayerScores();
                // Final scores are computed just before sending, so playerResultList is already
                // sorted when the robots get it.
                Cita_SendMessageToRobotPlayer.Instance().SendGameOver(this.playerResultList);
            }
        }
    }

    /// <summary>
    /// 收到玩家【拿2枚金币】行动
    /// </summary>
    /// <param name="userid"></param>
    public void OnRecvPlayerActionPickCoin(int userid)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")拿2枚金币 ####");
        // Adds 2 coins and uses up one pick action. An unknown userid is not checked here.
        this.GetPlayerDataByUserid(userid).coin += 2;
        this.GetPlayerDataByUserid(userid).pickNum--;

        Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionPickCoin(userid);
    }



    /// <summary>
    /// 收到玩家【请求拿一张卡牌】行动
    /// </summary>
    /// <param name="userid"></param>
    public void OnRecvPlayerActionPickCardAskfor(int userid)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")请求拿1张卡牌 ####");
        // Two cards are taken out of freeCards and kept in forPickCardList for the completion
        // step.
        this.forPickCardList = this.GetRandomCardsFromTable(2);

        foreach (var cardid in forPickCardList)
        {
            // This check is repeated for each offered card. When the player has built card 30,
            // both offered cards also go straight into their hand.
            if (this.GetPlayerDataByUserid(userid).buildCards.Contains(30))
            {
                this.GetPlayerDataByUserid(userid).cards.Add(cardid);
            }
        }


        // The pick action is used up when cards are requested, not when one is chosen.
        this.GetPlayerDataByUserid(userid).pickNum--;
        Debug.Log("#### 玩家(" + userid.ToString() + ")请求拿1张卡牌 #### 222 forPickCardList:" + forPickCardList.Count.ToString());
        Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionPickCardAskfor(userid, this.forPickCardList);
    }


    /// <summary>
    /// 收到玩家【拿卡牌】行动
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="cardid"></param>
    public void OnRecvPlayerActionPickCardComplete(int userid, int cardid)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")拿卡牌(" + cardid.ToString() + ")完成 ####");
        // The chosen card goes into the hand, and the other offered cards go to the discard pile
        // below.
        this.GetPlayerDataByUserid(userid).cards.Add(cardid);


        if(this.forPickCardList != null)
        {
            foreach (var item in this.forPickCardList)
            {
                if(item != cardid && this.tableData != null)
                {
                    // Discarded cards go back into freeCards once it is empty, through
                    // GetRandomCardsFromTable.
                    this.tableData.abandonCards.Add(item);
                }
            }
        }

        Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionPickCardComplete(userid, cardid);
    }


    /// <summary>
    /// 收到玩家【手牌建造】行动
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="cardid"></param>
    public void OnRecvPlayerActionBuildCard(int userid, int cardid)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")建造卡牌(" + cardid.ToString() + ")完成 ####");
        // Card cost and type come from Cita_CardHelper.
        var cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
        var playerData = this.GetPlayerDataByUserid(userid);

        switch (cardid)
        {
            // Cards 22 and 25 give the player card skills 100 and 101, stored as not yet used
            // (false).
            case 22:
                playerData.cardSkill.Add(100.ToString(), false);
                break;
            case 25:
                playerData.cardSkill.Add(101.ToString(), false);
                break;
            default:
                break;
        }
        

        // Type-4 cards cost one coin less if card 23 is already built. For example, a cost-3 card
        // costs 2 coins, but the score still rises by the full 3.
        if (cardData.type == 4 && playerData.buildCards.Contains(23))
        {
            playerData.coin -= (cardData.cost - 1);
        }
        else
        {
            playerData.coin -= cardData.cost;
        }

        // 添加分数
        playerData.score += cardData.cost;
        // 移除手牌
        playerData.cards.Remove(cardid);
        // 添加到建造区
        playerData.buildCards.Add(cardid);
        // One build action is used up, and the card moves from hand to the build area.
        playerData.buildNum--;

        Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionBuildCard(userid, cardid);
    }


    /// <summary>
    /// 收到玩家【技能使用】行动
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="skillData"></param>
    public void OnRecvPlayerActionUseSkill(int userid, Cita_SkillData skillData)
    {
        Debug.Log("#### 玩家(" + userid.ToString() + ")使用技能(" + skillData.skillid.ToString() + ") ####");
        Cita_PlayerData playerData = this.GetPlayerDataByUserid(userid);
        // Skill effects that the robots need to see (coins gained, cards drawn) are collected here
        // and sent with the message.
        Cita_SkillResult skillResult = new Cita_SkillResult();


        switch (skillData.skillid)
        {
            /// 刺客（暗杀）
            case 0:
                // Stores the target so the target's turn is skipped in OnRecvHeroActionStart. If a
                // player picked that hero, the skipped turn is counted now.
                this.tableData.killheroId = skillData.targetHeroid;
                if (this.tableData.selectedHeroRoles.Contains(skillData.targetHeroid))
                {
                    this.completePlayerNum++;
                }

                break;
            /// 盗贼（敲诈）
            case 1:
                // The steal happens later, when the targeted hero's turn starts.
                this.tableData.stealheroId = skillData.targetHeroid;
                break;
            /// 魔术师（与牌堆交换手牌）
            case 2:
                {
                    // pCardidList refers to the hand list itself, so removing from it changes the
                    // player's hand directly.
                    List<int> pCardidList = playerData.cards;
                    List<int> cardidList = skillData.cards;

                    foreach (var cardid in cardidList)
                    {
                        pCardidList.Remove(cardid);
                        this.tableData.abandonCards.Add(cardid);
                    }

                    // The player draws as many cards as they gave up. For example, giving up 3
                    // cards draws 3 new ones.
                    List<int> giveBackList = this.GetRandomCardsFromTable(cardidList.Count);
                    pCardidList.AddRange(giveBackList);

                    skillResult.cards = giveBackList;
                }
                break;
            /// 魔术师（与玩家交换手牌）
            case 3:
                {
                    int targetuserid = skillData.targetUserid;
                    List<int> pcardidList = playerData.cards;
                    List<int> tarPlayerCardidList = this.GetPlayerDataByUserid(targetuserid).cards;
                    // The two players swap their hand list objects, not copies.
                    playerData.cards = tarPlayerCardidList;
                    this.GetPlayerDataByUserid(targetuserid).cards = pcardidList;
                }


                break;
            /// 道士
            case 4:
                // Each of these income skills pays one coin per building of its card type, counted
                // by GetBuildCardNumByCardType.
                skillResult.coin = this.GetBuildCardNumByCardType(playerData, 2);
                playerData.coin += skillResult.coin;
                break;
            /// 学者
            case 5:
                break;
            /// 龙王
            case 6:
                skillResult.coin = this.GetBuildCardNumByCardType(playerData, 0);
                playerData.coin += skillResult.coin;
                break;
            /// 国王
            case 7:
                break;
            /// 主教
            case 8:
                skillResult.coin = this.GetBuildCardNumByCardType(playerData, 3);
                playerData.coin += skillResult.coin;
                break;
            /// 商人
            case 9:
                // A flat single coin, not tied to buildings.
                playerData.coin++;
                break;
            /// 建筑师
            case 10:
                {
                    // Draws two cards into the hand and reports them to the robots.
                    List<int> pickCards = this.GetRandomCardsFromTable(2);
                    playerData.cards.AddRange(pickCards);

                    skillResult.cards = pickCards;
                }
                break;
            /// 将军
            case 11:
                break;
            /// 财政大臣
            case 12:
                skillResult.coin = this.GetBuildCardNumByCardType(playerData, 1);
                playerData.coin += skillResult.coin;
                break;
            /// 军事统领
            case 13:
                // Removes the target's building and lowers the target's score by its cost. The
                // user pays cost − 1, so destroying a cost-3 building costs 2 coins. The card goes
                // to the discard pile.
                this.GetPlayerDataByUserid(skillData.targetUserid).buildCards.Remove(skillData.destroyCardid);
                this.GetPlayerDataByUserid(skillData.targetUserid).score -= Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost;
                playerData.coin -= (Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost - 1);
                this.tableData.abandonCards.Add(skillData.destroyCardid);
                break;
            case 100:   /// 教堂
                {
                    // Card skill 100 is marked used, costs 2 coins and draws 3 cards.
                    if (playerData.cardSkill.ContainsKey(100.ToString()))
                    {
                        playerData.cardSkill[100.ToString()] = true;
                    }
                    playerData.coin -= 2;

                    List<int> pickCards = this.GetRandomCardsFromTable(3);
                    playerData.cards.AddRange(pickCards);

                    skillResult.cards = pickCards;
                    skillResult.coin = -2;
                }
                break;
            case 101:   /// 慈善堂
                {
                    if (playerData.cardSkill.ContainsKey(101.ToString()))
                    {
                        playerData.cardSkill[101.ToString()] = true;
                    }
                    
                    List<int> canrifice = skillData.abandonCards;

                    // Cards the player gave up are taken out of the hand and not added to the
                    // discard pile. The player gains 2 coins.
                    foreach (var item in canrifice)
                    {
                        playerData.cards.Remove(item);
                    }
                    playerData.coin += 2;

                    skillResult.coin = 2;
                }
                break;
        }

        // Marks the hero skill as used only if the player has that skill key and it is still
        // false.
        if (playerData.skill.ContainsKey(skillData.skillid.ToString()) &&
            playerData.skill[skillData.skillid.ToString()] == false)
        {
            playerData.skill[skillData.skillid.ToString()] = true;
        }


        Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionUseSkill(userid, skillData, skillResult);
    }


    /// <summary>
    /// 游戏结束
    /// </summary>
    public void OnGameOver()
    {
        Debug.Log("#### 收到游戏结束消息 ####");


        // Game over only logs and calls GameDestroy.
        this.GameDestroy();
    }


    /// <summary>
    /// 延时发消息
    /// </summary>
    public void SendMessageDelay_InitNewRound()
    {
        // Target of the string-named Invoke after a round ends.
        OnRecvInitNewRound(this.tableData);
    }

    /// <summary>
    /// 延时发消息
    /// </summary>
    public void SendMessageDelay_SelectHeroRoleStart()
    {
        Debug.Log("#### 延时发消息 - 选择英雄开始 #### 111 nowActionPlayerID:" + this.nowActionPlayerID.ToString());
        // A new pick is started only if a next player exists. Timeout and isLast are worked out
        // here, before the pick is counted.
        if (this.GetNextSelectHeroUserid(this.nowActionPlayerID) != null)
        {
            Debug.Log("#### 延时发消息 - 选择英雄开始 #### 222");
            int userid = this.GetNextSelectHeroUserid(this.nowActionPlayerID).userid;
            int timeout = this.GetPlayerActionTimeout(userid);
            bool isLast = this.IsLastActionPlayer();

            this.OnRecvSelectHeroRoleStart(userid, timeout, isLast);
        }
    }

    /// <summary>
    /// 延时发消息
    /// </summary>
    public void SendMessageDelay_HeroActionStart()
    {
        // Finds the next hero after the current one, skipping face-up heroes. A hero nobody picked
        // gets timeout 0.
        int nonextheroid = this.GetNextActionHeroid(this.nowActionHeroID);
        Cita_PlayerData pd = this.GetPlayerDataByHeroid(nonextheroid);
        int timeout = 0;
        if (pd != null)
        {
            timeout = this.GetPlayerActionTimeout(pd.userid);
        }
        this.OnRecvHeroActionStart(nonextheroid, timeout);
    }




    /// <summary>
    /// 获取游戏的分数
    /// </summary>
    public List<Cita_PlayerScores> GetGameOverPlayerScores()
    {
        // Builds two lists from the same score sets: the returned per-player scores, and
        // playerResultList for the results screen.
        playerResultList = new List<Cita_GameOverPlayerResult>();

        List<Cita_PlayerScores> list = new List<Cita_PlayerScores>();
        foreach (var playerData in this.playerDataList)
        {
            Cita_GameOverPlayerResult.ScoreSet scoreSet = this.CalulatePlayerScore(playerData);

            // 排行服务器需要的
            Cita_PlayerScores ps = new Cita_PlayerScores();
            // score1 carries the player's last hero.
            ps.playerId = playerData.userid;
            ps.score = scoreSet.totalScore;
            ps.score1 = playerData.heroid;
            list.Add(ps);

            // 结算需要的
            Cita_GameOverPlayerResult result = new Cita_GameOverPlayerResult();
            result.playerId = playerData.userid;
            result.nickname = playerData.nickName;
            if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
            {
                result.avatarUrl = playerData.skinUrlList[0];
            }
            result.scoreSet = scoreSet;
            playerResultList.Add(result);
        }

        // Sorts by total score from high to low, and breaks ties with the higher last hero first.
        // For example, totals 20/20/15 with heroes 3 and 7 order as (20, hero 7), (20, hero 3),
        // (15).
        playerResultList.Sort(delegate (Cita_GameOverPlayerResult x, Cita_GameOverPlayerResult y)
        {
            if ((-x.scoreSet.totalScore.CompareTo(y.scoreSet.totalScore)) == 0)
                return -x.scoreSet.lastHeroid.CompareTo(y.scoreSet.lastHeroid);
            else
                return -x.scoreSet.totalScore.CompareTo(y.scoreSet.totalScore);
        });



        return list;
    }

    /// <summary>
    /// 计算玩家的分数
    /// </summary>
    /// <param name="playerData"></param>
    /// <returns></returns>
    public Cita_GameOverPlayerResult.ScoreSet CalulatePlayerScore(Cita_PlayerData playerData)
    {
        // A null player gets an empty score set.
        Cita_GameOverPlayerResult.ScoreSet scoreSet = new Cita_GameOverPlayerResult.ScoreSet();
        if (playerData != null)
        {
            // 1、建造区卡牌上的分数
            foreach (var cardid in playerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                // Building score is the sum of built card costs.
                scoreSet.buildScore += cardData.cost;
            }

            // 2、特殊类型的分数
            List<int> hasType = new List<int>();
            int heroidNum = 0;
            foreach (var cardid in playerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);

                // 需要特殊处理的牌（第18牌）
                if (cardData.ID == 18)
                {
                    // Card 18 is not added as a type. Each copy counts as one extra toward the
                    // five-type bonus.
                    heroidNum++;
                }
                else
                {
                    if (hasType.Contains(cardData.type) == false)
                    {
                        hasType.Add(cardData.type);
                    }
                }
            }
            
            // For example, built types {0,1,2,3} plus one card 18 give 4 + 1 = 5, which adds 3
            // points.
            if (hasType.Count + heroidNum >= 5)
            {
                scoreSet.fiveTypeScore += 3;
            }

            /// 3、最先完成7个区域奖励
            if (playerData.userid == this.firstFinishPlayerID)
            {
                // The first finisher gets 4 points and every other player with 7 or more buildings
                // gets 2, so no player gets both.
                scoreSet.firstFinishScore += 4;
            }
            /// 4、其他完成7个区域的奖励
            if (playerData.buildCards.Count >= 7 && playerData.userid != this.firstFinishPlayerID)
            {
                scoreSet.otherFinishScore += 2;
            }
            // Card 20 is worth 5 more only for the current crown holder.
            if (playerData.buildCards.Contains(20) && playerData.userid == this.currentCrownPlayerID)
            {
                scoreSet.specialScore += 5;
            }

            if (playerData.buildCards.Contains(21))
            {
                // With card 21 built, each built type-4 card adds 1, card 21 included if it is
                // type 4.
                foreach (var cardid in playerData.buildCards)
                {
                    if (Cita_CardHelper.Instance().GetCardDataByID(cardid).type == 4)
                        scoreSet.specialScore += 1;
                }
            }

            if (playerData.buildCards.Contains(24))
            {
                // Card 24 adds remaining coins, card 26 adds cards in hand, and card 29 adds a
                // flat 2.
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

            // lastHeroid is stored for the tie-break in GetGameOverPlayerScores.
            scoreSet.totalScore = scoreSet.buildScore + scoreSet.fiveTypeScore + scoreSet.firstFinishScore + scoreSet.otherFinishScore + scoreSet.specialScore;
            scoreSet.lastHeroid = playerData.heroid;
        }

        return scoreSet;
    }


    /// <summary>
    /// 根据玩家ID获取玩家数据
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public Cita_PlayerData GetPlayerDataByUserid(int userid)
    {
        // Linear search that returns the first matching player, or null if none match or the list
        // was never created.
        if (playerDataList != null)
        {
            foreach (var playerData in playerDataList)
            {
                if (playerData.userid == userid)
                {
                    return playerData;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 根据英雄ID获取英雄对应的玩家数据
    /// </summary>
    /// <param name="heroid"></param>
    /// <returns></returns>
    public Cita_PlayerData GetPlayerDataByHeroid(int heroid)
    {
        if (playerDataList != null)
        {
            // Players reset to hero 0 all match heroid 0, so this returns the first of them.
            foreach (var playerData in playerDataList)
            {
                if (playerData.heroid == heroid)
                {
                    return playerData;
                }
            }
        }
        return null;
    }



    /// <summary>
    /// 获得ID的下一个英雄，如果超过了范围（1号到8号），则从1号开始，跳过明牌英雄
    /// </summary>
    /// <param name="heroid"></param>
    /// <returns></returns>
    public int GetNextActionHeroid(int heroid)
    {
        // An id outside 1..8 (such as -1 after selection) starts at hero 1. Otherwise the next id
        // is tried, so 8 gives 9.
        int result = 1;
        // 从当前英雄范围内开始
        if (heroid >= 1 && heroid <= 8)
        {
            result = heroid + 1;
        }
        // 增量逻辑，循环直到符合条件
        while (this.tableData != null && this.tableData.showHeroRoles != null && this.tableData.showHeroRoles.Contains(result))
        {
            // Steps past face-up heroes. For example, from hero 3 with face-up {4,5}, the result
            // is 6.
            ++result;
        }
        return result;
    }


    /// <summary>
    /// 获取下一个执行选择英雄操作的玩家（先isCrown == true，再按座位号）
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public Cita_PlayerData GetNextSelectHeroUserid(int userid)
    {
        /// 第一次选择，从isCrown为true
        if (userid == -1 && this.playerDataList != null && this.playerDataList.Count > 0)
        {
            // At the start of selection (userid -1), the crown holder picks first. If there is
            // none yet, seat 0 picks and becomes the crown holder.
            foreach (var playerData in this.playerDataList)
            {
                if (currentCrownPlayerID == -1)
                {
                    if (playerData.seatNum == 0)
                    {
                        currentCrownPlayerID = playerData.userid;
                        return playerData;
                    }
                }
                else
                    return this.GetPlayerDataByUserid(currentCrownPlayerID);
            }
        }
        /// 之后的选择
        int seatNum = this.GetPlayerDataByUserid(userid).seatNum + 1;
        // The next seat wraps around. With 4 players, seat 3 is followed by seat 0.
        if (seatNum >= this.playerDataList.Count)
            seatNum = 0;

        foreach (var playerData in this.playerDataList)
        {
            if (playerData.seatNum == seatNum)
                return playerData;
        }

        // If no player sits in the next seat, the same player is returned again.
        return this.GetPlayerDataByUserid(userid);
    }
    /// <summary>
    /// 获取指定类型的建造牌数量
    /// </summary>
    /// <param name="playerData"></param>
    /// <param name="cardType"></param>
    /// <returns></returns>
    private int GetBuildCardNumByCardType(Cita_PlayerData playerData, int cardType)
    {
        // Counts built cards whose type matches. For example, two type-2 buildings plus card 28
        // give 3.
        int cardNumResult = 0;

        foreach (var cardid in playerData.buildCards)
        {
            if (Cita_CardHelper.Instance().GetCardDataByID(cardid).type == cardType)
            {
                cardNumResult++;
            }
        }

        // 鬼魂特殊处理：可以代替任何卡牌
        if (playerData.buildCards.Contains(28))
        {
            cardNumResult++;
        }


        return cardNumResult;
    }



    /// <summary>
    /// 从牌堆中获取随机的num张牌的ID（remove操作）
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public List<int> GetRandomCardsFromTable(int num)
    {
        List<int> cardList = new List<int>();
        for (int i = 0; i < num; i++)
        {


            // When the draw pile is empty, the discard pile is moved back into it before drawing.
            if (tableData.freeCards.Count == 0)
            {
                tableData.freeCards.AddRange(tableData.abandonCards);
                tableData.abandonCards.Clear();
            }


            // Each card is taken from a random position and removed, so the same card cannot be
            // drawn twice in one call.
            int index = Cita_Tools.Random(0, tableData.freeCards.Count);

            cardList.Add(tableData.freeCards[index]);

            tableData.freeCards.RemoveAt(index);
        }

        return cardList;
    }

    public int GetNowActionPlayerID()
    {
        return this.nowActionPlayerID;
    }

    public int GetNowActionHeroID()
    {
        return this.nowActionHeroID;
    }

    /// <summary>
    /// 检查当前是否最后一个行动者
    /// </summary>
    /// <returns></returns>
    public bool IsLastActionPlayer()
    {
        // True when only one player is still to finish. For example, with 4 players and 3 done, 3
        // + 1 == 4.
        return this.completePlayerNum + 1 == this.totalPlayerNum;
    }

    /// <summary>
    /// 获取玩家行动的超时时间
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int GetPlayerActionTimeout(int userid)
    {
        // The userid is not used, so every player gets the same timeout.
        return ACTION_TIMEOUT;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void GameDestroy()
    {
        // Only logs. No objects or state are released here.
        Debug.Log("GameJudgeDestroy游戏销毁");
    }
}
