/*
 * Runs the client side of a two-player card duel scene. Server duel messages arrive through
 * INetRecvMsgDuelCallback. Each handler updates the two Duel_PlayerInfo records and the table card
 * list, then starts panel animations. playerInfoArray slot 0 is the local user when that user is a
 * room member, otherwise the first of two listed members; slot 1 is the other player. Every ID
 * lookup maps onto those slots and onto the self and opponent panels. Animation finish callbacks
 * call Duel_AnimationManager.FinishToContinueMessage to let the animation manager move on. selfID
 * and currentPlayerID decide whose countdown runs and whether table cards accept clicks. A restore
 * snapshot rebuilds all of this state from scratch.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 游戏对战核心场景
/// </summary>
public class Duel_Game : MonoBehaviour, INetRecvMsgDuelCallback
{
    /// <summary>
    /// Scene references set in the Inspector. GetPanelPlayerInfoById maps slot 0 of playerInfoArray
    /// to panelPlayerSelfInfo and slot 1 to panelPlayerOpponentInfo, so these two panels always
    /// follow the slot order, not the seat order on the server.
    /// </summary>
    public Duel_PanelPlayerInfo panelPlayerOpponentInfo;
    public Duel_PanelPlayerInfo panelPlayerSelfInfo;
    public Duel_PanelSelectWonderCard panelSelectWonderCard;
    public Duel_PanelLeftConflict panelLeftConflict;
    public Duel_PanelRightDevelop panelRightDevelop;
    public Duel_PanelBuildDevelopCard panelBuildDevelopCard;
    public Duel_PanelSelectNewEraPlayerStart panelSelectNewEraPlayerStart;
    public Duel_PanelSeeOrBuildEraCards panelSeeOrBuildEraCards;
    public Duel_PanelGameOver panelGameOver;
    public Duel_PanelSeeOrBuildWonderCard panelSeeOrBuildWonderCard;
    public Duel_PanelGameActionHint panelGameActionHint;
    public Duel_PanelAdmitGameDefeat panelAdmitGameDefeat;
    public Duel_PanelBuildEraCard panelBuildEraCard;
    public Duel_PanelSpeaking panelSpeaking;
    public Duel_AnimPanelCalculate animPanelCalculate;
    public Duel_AnimPanelBuildWonderFinish animPanelBuildWonderFinish;
    /// <summary>
    /// Anchor positions used as start and end points of gift and card-destroy animations.
    /// transformWatch is the gift source for any sender who is neither of the two players.
    /// </summary>
    public Transform transformSelf;
    public Transform transformOppo;
    public Transform transformWatch;
    /// <summary>
    /// These three buttons are switched by run mode at the end of InitPlayerInfo: Single and
    /// Tutorial hide the back button and show the defeat button, other modes do the reverse.
    /// </summary>
    public Transform transformBtnBack;
    public Transform transformDefeat;
    public Transform transformBtnAbandon;

    /// <summary>
    /// 奇观卡列表
    /// </summary>
    private List<int> wonderList;
    /// <summary>
    /// Local user ID read from NetManager in InitPlayerInfo. Incoming player IDs are compared with
    /// it to decide whether this client acts (panels open, clicks enabled) or only shows a waiting
    /// hint.
    /// </summary>
    private int selfID;
    /// <summary>
    /// Player whose action is pending. UpdateTableEraCardStatePanelShowOrClose re-enables table
    /// card clicks only when this equals selfID, so handlers that start a turn set it before the
    /// player can open a card panel.
    /// </summary>
    private int currentPlayerID;
    public Duel_ResourceRoot resourceRoot;

    private static Duel_Game instance = null;
    /// <summary>
    /// Lazily finds the component on the GameObject named "Game" and caches it. Returns null when
    /// no such object exists; OnDestroy clears the cache so a reloaded scene resolves the new
    /// component instead of a destroyed one.
    /// </summary>
    public static Duel_Game Instance()
    {
        if (null == instance)
        {
            if (GameObject.Find("Game") != null)
            {
                instance = GameObject.Find("Game").GetComponent<Duel_Game>();
            }
        }
        return instance;
    }

    /// <summary>
    /// Order matters here: InitPlayerInfo must fill playerInfoArray before InitTableData or any ID
    /// lookup runs. InitPlayerInfo reads NetManager userData without a null check, so the scene
    /// expects the user and room data to be loaded before it opens.
    /// </summary>
    void Awake()
    {
        Instance();
        // Keeps the game loop running while the application lacks focus.
        Application.runInBackground = true;
        InitPlayerInfo();
        InitTableData();

        InitVoiceModule();
    }

    /// <summary>
    /// 游戏进行的类型，在线，单机，游客模式
    /// </summary>
    public static RunMode runMode = RunMode.Online;

    /// <summary>
    /// Countdown lengths passed to the player panels. ACTION_TIMEOUT is overwritten from the room's
    /// timeOut in InitPlayerInfo and, being static, keeps that value into later scene loads.
    /// ACTION_TIMEOUT_OFFLINE applies to players the room list marks offline.
    /// </summary>
    public static int ACTION_TIMEOUT = 45;
    public static int ACTION_TIMEOUT_OFFLINE = 10;

    /// <summary>
    /// 游戏场景是否已恢复完毕
    /// </summary>
    public static bool gameScenceFine = false;

    /// <summary>
    /// 玩家的信息
    /// </summary>
    public Duel_PlayerInfo[] playerInfoArray = new Duel_PlayerInfo[2];

    /// <summary>
    /// 桌上的游戏数据
    /// </summary>
    public Duel_TableGameData tableGameData = new Duel_TableGameData();

    /// <summary>
    /// 桌上的时代卡
    /// </summary>
    private List<Duel_TableEraCard> tableEraCardList = new List<Duel_TableEraCard>();

    /// <summary>
    /// 获得游戏管理器
    /// </summary>
    /// <returns></returns>
    public SpriteManager GetSpriteManager()
    {
        // Searches the scene by path on every call, so each caller pays a lookup.
        return GameObject.Find("Game/SpriteManager").GetComponent<SpriteManager>();
    }

    void OnDestroy()
    {
        // Clearing the static cache lets Instance find the new component after this scene is
        // unloaded and loaded again.
        instance = null;
    }

    void Music()
    {
        Duel_AudioManager.Instance.PlayLongSound("Sound_GameStart");
    }

    public void Start()
    {
        // Start music is delayed one second. Invoke resolves the method by its string name, so
        // renaming Music would stop this without a compile error.
        Invoke("Music", 1f);
    }

    /// <summary>
    /// On resume, a recover request asks the server for a fresh snapshot; OnRecvGameDataSyn sets
    /// gameScenceFine back to true once that snapshot has been rebuilt. On pause, the flag is
    /// cleared to mark the scene as not yet restored.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if(!isPause)
        {
            NetSendMsgDuel netSendMsgDuel = new NetSendMsgDuel();
            netSendMsgDuel.Send_RequestRecover();
        }
        else
        {
            gameScenceFine = false;
        }
    }

    /// <summary>
    /// Copies the current microphone and speaker on/off state from GVoiceController onto the
    /// panelSpeaking icons. Does nothing when no user data is loaded.
    /// </summary>
    public void InitVoiceModule()
    {
        if (NetManager.Instance().userData != null)
        {
            if (GVoiceController.Instance().GetMicStatus())
            {
                panelSpeaking.SetMicImageOn(true);
            }
            else
            {
                panelSpeaking.SetMicImageOn(false);
            }
            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                panelSpeaking.SetSpeakerImageOn(true);
            }
            else
            {
                panelSpeaking.SetSpeakerImageOn(false);
            }
        }
    }

    /// <summary>
    /// 初始化游戏玩家
    /// </summary>
    public void InitPlayerInfo()
    {
        // When the room data is null the timeout keeps its previous static value, which starts at
        // 45.
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if (roomData != null)
        {
            ACTION_TIMEOUT = roomData.timeOut;
        }
        selfID = NetManager.Instance().userData.userid;
        // Detects whether the local user is one of the room members. If not, the client is only
        // watching, and the slots are filled from the member list order in the else branch further
        // down.
        bool isSelfExist = false;
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (roomMemberData.userid == NetManager.Instance().userData.userid)
            {
                isSelfExist = true;
            }
        }
        playerInfoArray[0] = new Duel_PlayerInfo();
        playerInfoArray[1] = new Duel_PlayerInfo();
        if (isSelfExist)
        {
            switch (runMode)
            {
                // Single mode pairs the local user with a robot whose playerId is 0. Click_Avatar
                // relies on that 0 to refuse gifts to the robot.
                case RunMode.Single:
                    foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
                    {
                        if (roomMemberData.userid == NetManager.Instance().userData.userid)
                        {
                            playerInfoArray[0].playerId = roomMemberData.userid;
                            playerInfoArray[0].nickname = roomMemberData.nickName;
                            playerInfoArray[0].avatarurl = roomMemberData.iconUrl;
                            playerInfoArray[0].isVip = roomMemberData.isvip;
                            playerInfoArray[0].InitData();
                        }
                    }
                    playerInfoArray[1].playerId = 0;
                    playerInfoArray[1].nickname = "机器人";
                    playerInfoArray[1].avatarurl = "http://cdn.game.example/pifu/xiuren/nanpifu1_face.png";
                    playerInfoArray[1].isVip = false;
                    playerInfoArray[1].InitData();
                    break;
                // Every member other than the local user is written into slot 1. With more than
                // two members, the last non-self member in the list ends up as the opponent.
                case RunMode.Online:
                case RunMode.Replay:
                    foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
                    {
                        if (roomMemberData.userid == NetManager.Instance().userData.userid)
                        {
                            playerInfoArray[0].playerId = roomMemberData.userid;
                            playerInfoArray[0].nickname = roomMemberData.nickName;
                            playerInfoArray[0].avatarurl = roomMemberData.iconUrl;
                            playerInfoArray[0].isVip = roomMemberData.isvip;
                            playerInfoArray[0].InitData();
                        }
                        else
                        {
                            playerInfoArray[1].playerId = roomMemberData.userid;
                            playerInfoArray[1].nickname = roomMemberData.nickName;
                            playerInfoArray[1].avatarurl = roomMemberData.iconUrl;
                            playerInfoArray[1].isVip = roomMemberData.isvip;
                            playerInfoArray[1].InitData();
                        }
                    }
                    break;
                // Tutorial mode reaches this default, so neither slot receives member data here.
                // Both keep whatever a new Duel_PlayerInfo holds.
                default: break;
            }
        }
        else
        {
            // Watching branch: slots are filled only when exactly two members are listed. Any
            // other count leaves both slots unfilled.
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            if (roomMemberDataList.Count == 2)
            {
                playerInfoArray[0].playerId = roomMemberDataList[0].userid;
                playerInfoArray[0].nickname = roomMemberDataList[0].nickName;
                playerInfoArray[0].avatarurl = roomMemberDataList[0].iconUrl;
                playerInfoArray[0].isVip = roomMemberDataList[0].isvip;
                playerInfoArray[0].InitData();

                playerInfoArray[1].playerId = roomMemberDataList[1].userid;
                playerInfoArray[1].nickname = roomMemberDataList[1].nickName;
                playerInfoArray[1].avatarurl = roomMemberDataList[1].iconUrl;
                playerInfoArray[1].isVip = roomMemberDataList[1].isvip;
                playerInfoArray[1].InitData();
            }
        }

        // The conflict indicator starts at 0 for every new initialisation, including the re-init
        // done during a restore.
        tableGameData.conflictIndicator = 0;
        // GetPanelPlayerInfoById checks slot 0 first. If both slots carry the same ID, both
        // iterations therefore resolve to the self panel.
        foreach (Duel_PlayerInfo playerInfo in playerInfoArray)
        {
            GetPanelPlayerInfoById(playerInfo.playerId).InitPanelInfo();
            GetPanelPlayerInfoById(playerInfo.playerId).UpdateAvatarIcon(playerInfo.avatarurl);
            GetPanelPlayerInfoById(playerInfo.playerId).Refresh_ResPanel(playerInfo);
        }
        switch (runMode)
        {
            case RunMode.Single:
            case RunMode.Tutorial:
                transformBtnBack.gameObject.SetActive(false);
                transformDefeat.gameObject.SetActive(true);
                transformBtnAbandon.gameObject.SetActive(true);
                break;
            case RunMode.Online:
            case RunMode.Replay:
            default:
                transformBtnBack.gameObject.SetActive(true);
                transformDefeat.gameObject.SetActive(false);
                transformBtnAbandon.gameObject.SetActive(true);
                break;
        }

        // Applies each member's offline flag to the avatar panels now that the panels are mapped
        // to IDs.
        OnRecvFlushRoomPlayers();
    }

    /// <summary>
    /// 初始化桌上数据
    /// </summary>
    public void InitTableData()
    {
        // Resets the era to 0 and destroys every table card object before clearing the list. The
        // list then holds no references to destroyed cards.
        tableGameData.earAge = 0;
        if (tableEraCardList != null)
        {
            foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
            {
                tableEraCard.CardDestroy();
            }
            tableEraCardList.Clear();
        }
    }

    /// <summary>
    /// 根据CardNo获取桌上的时代卡
    /// </summary>
    /// <param name="cardNo"></param>
    /// <returns></returns>
    public Duel_TableEraCard GetTableEraCard(int cardNo)
    {
        // Linear search for the first table card whose data ID equals cardNo; returns null when
        // the card is not on the table. Callers often call it several times in a row for the same
        // card.
        foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
        {
            if (tableEraCard.eraCard != null && tableEraCard.eraCard.GetCardData() != null && cardNo == tableEraCard.eraCard.GetCardData().ID)//桌上的卡
            {
                return tableEraCard;
            }
        }
        return null;
    }

    public Duel_EraCard_Data GetCardInfo(int cardid)
    {     
        return Duel_Create_EraCard.GetInstance().GetEraCardData(cardid);
    }

    /// <summary>
    /// 获得自己的ID
    /// </summary>
    /// <returns></returns>
    public int GetSelfID()
    {
        return selfID;
    }

    /// <summary>
    /// 获得游戏对手的信息
    /// </summary>
    /// <returns></returns>
    public Duel_PlayerInfo GetOppoPlayerInfo()
    {
        // Slot 1 is the opponent from the local point of view. For a watcher it is the second room
        // member.
        return playerInfoArray[1];
    }

    /// <summary>
    /// 获得自己的信息
    /// </summary>
    /// <returns></returns>
    public Duel_PlayerInfo GetSelfPlayerInfo()
    {
        return playerInfoArray[0];
    }

    /// <summary>
    /// 获得对局双方的玩家信息
    /// </summary>
    /// <returns></returns>
    public Duel_PlayerInfo[] GetPlayerInfos()
    {
        return playerInfoArray;
    }

    /// <summary>
    /// 获得桌上的游戏数据
    /// </summary>
    /// <returns></returns>
    public Duel_TableGameData GetTableGameData()
    {
        return tableGameData;
    }

    /// <summary>
    /// 通过玩家的ID获得玩家信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PlayerInfo GetPlayerInfoById(int playerId)
    {
        // Returns null for an ID in neither slot. Callers such as BuildCardToUpdatePlayerInfo use
        // the result without checking.
        if (playerId == playerInfoArray[0].playerId)
            return playerInfoArray[0];
        else if (playerId == playerInfoArray[1].playerId)
            return playerInfoArray[1];
        return null;
    }

    /// <summary>
    /// 获得游戏对手的信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PlayerInfo GetOppoPlayerInfoById(int playerId)
    {
        // Any ID that is not slot 0's, including an unknown one, yields slot 0. Example with slots
        // 101 and 202: 101 gives 202's info, 202 gives 101's, and 999 gives 101's.
        if (playerId == playerInfoArray[0].playerId)
        {
            return playerInfoArray[1];
        }
        else
        {
            return playerInfoArray[0];
        }
    }

    /// <summary>
    /// 根据玩家的ID获得玩家界面的头像信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PanelPlayerInfo GetPanelPlayerInfoById(int playerId)
    {
        // Maps an ID to the panel of the same slot; null when the ID matches neither slot.
        if (playerId == playerInfoArray[0].playerId)
        {
            return panelPlayerSelfInfo;
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return panelPlayerOpponentInfo;
        }
        return null;
    }

    /// <summary>
    /// 获得游戏对手玩家界面的头像信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PanelPlayerInfo GetOppoPanelPlayerInfoById(int playerId)
    {
        // Returns the panel of the other slot; null for an unknown ID, unlike
        // GetOppoPlayerInfoById.
        if (playerId == playerInfoArray[0].playerId)
        {
            return panelPlayerOpponentInfo;
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return panelPlayerSelfInfo;
        }
        return null;
    }

    /// <summary>
    /// 更新建造玩家数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNo"></param>
    public void BuildCardToUpdatePlayerInfo(int playerId, int cardNo)
    {
        // Applies an era card's gold, score, chain flag, resources, science and card type to the
        // builder. The opponent's resources are passed to AddResources alongside the card's own.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_EraCard_Data eraCardData = Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo);
        playerInfo.rGold += eraCardData.worth.gold;
        playerInfo.score += eraCardData.worth.score;

        playerInfo.AddChainFlag(eraCardData.worth.chainEraCardID);
        playerInfo.AddResources(eraCardData.worth.resources, GetOppoPlayerInfoById(playerId).resource);
        playerInfo.AddFixedResources(eraCardData.worth.oneResources);
        playerInfo.AddTempResources(eraCardData.worth.orResources);
        playerInfo.AddScience(eraCardData.worth.scienceID);
        playerInfo.AddEarCardInfo(eraCardData.type, eraCardData.ID);
        
        // Per-type gold bonus. AddEarCardInfo above has already recorded this card, so the count
        // includes it. Example: eachWinGold 2 and three cards of the reward type gives +6. Type 8,
        // when it is not a key in earCards, counts the player's built wonders instead. If type 8
        // is a key, the first branch handles it.
        Duel_EraCard_Data.SameTypeReward reward = eraCardData.worth.reward;
        if (reward != null)
        {
            if (playerInfo.earCards.ContainsKey(reward.elementType))
            {
                playerInfo.rGold += reward.eachWinGold * playerInfo.earCards[reward.elementType].Count;
            }
            else if (8 == reward.elementType)
            {
                int consCardNum = 0;
                foreach (Duel_WonderCardBean one in playerInfo.wonders.Values)
                {
                    if (one.isBuilt)
                        consCardNum++;
                }
                playerInfo.rGold += reward.eachWinGold * consCardNum;
            }
        }
        // Counts cards of the listed types for both players and pays eachWinGold times the larger
        // total. Example: self 2, opponent 3, eachWinGold 1 gives +3. On a tie, the player's own
        // count is used.
        Duel_EraCard_Data.AdvancedSameTypeReward advReward = eraCardData.worth.advReward;
        if (advReward != null)
        {
            int selfNum = 0;
            int oppoNum = 0;
            foreach (int elementType in advReward.elementTypes)
            {
                if (playerInfo.earCards.ContainsKey(elementType))
                {
                    selfNum += playerInfo.earCards[elementType].Count;
                }
                if (GetOppoPlayerInfoById(playerId).earCards.ContainsKey(elementType))
                {
                    oppoNum += GetOppoPlayerInfoById(playerId).earCards[elementType].Count;
                }
            }
            if (selfNum >= oppoNum)
            {
                playerInfo.rGold += advReward.eachWinGold * selfNum;
            }
            else
            {
                playerInfo.rGold += advReward.eachWinGold * oppoNum;
            }
        }

        // MilitaryGoldByWarFlag's return value is dropped here. It still clears any punishment
        // slots that the current indicator reaches.
        playerInfo.forcePoint += eraCardData.worth.conflict;
        MilitaryGoldByWarFlag();
    }

    /// <summary>
    /// 更新获得玩家数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="wonderCardNo"></param>
    public void BuildWonderToUpdatePlayerInfo(int playerId, int wonderCardNo)
    {
        // Wonder number 0 or less, or a negative player ID, is ignored.
        if (wonderCardNo <= 0 || playerId < 0)
        {
            return;
        }
        Duel_WonderCard_Data wondercardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardNo);
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);

        playerInfo.rGold += wondercardData.worth.gold;
        // The opponent's gold loss is clamped at zero. Example: 3 gold and oppoLoseGold 5 leaves
        // 0, not -2.
        GetOppoPlayerInfoById(playerId).rGold -= wondercardData.worth.oppoLoseGold;

        if (GetOppoPlayerInfoById(playerId).rGold < 0)
        {
            GetOppoPlayerInfoById(playerId).rGold = 0;
        }

        playerInfo.AddTempResources(wondercardData.worth.orResources);

        playerInfo.score += wondercardData.worth.score;
        playerInfo.forcePoint += wondercardData.worth.conflict;
    }

    /// <summary>
    /// 更新战火标记
    /// </summary>
    /// <param name="playerId">获得玩家的ID</param>
    /// <param name="conflictIndicator">部分值</param>
    /// <param name="isEraCard">是否是卡牌的战力值</param>
    private void UpdateWarFireFlag(int playerId, int conflictIndicator, bool isEraCard)
    {
        // Only positive conflict values move the indicator. UpdateConflictIndicator returns the
        // new position, and the animation plays only when that position differs from the old one.
        // When nothing moves, no animation and no OnWarFireAnimFinish call happen from this
        // method.
        if (conflictIndicator > 0)
        {
            int oldValue = tableGameData.conflictIndicator;
            int newValue = tableGameData.UpdateConflictIndicator(playerId, conflictIndicator, isEraCard);
            if (oldValue != newValue)
            {
                // MilitaryGoldByWarFlag is evaluated as an argument, so the punishment slots are
                // cleared before the animation starts. The amounts it returns are handed to the
                // animation.
                panelLeftConflict.eventAnimFinish = new Duel_PanelLeftConflict.EventAnimFinish(OnWarFireAnimFinish);
                panelLeftConflict.PlayWarFireAnimation(oldValue, newValue, MilitaryGoldByWarFlag(),playerId);
            }
        }
    }

    /// <summary>
    /// 根据基于当前战火标记的位置，计算玩家的军事金币惩罚
    /// </summary>
    /// <returns> index[0]: playerSelf; index[1]:playerOpponent</returns>
    private int[] MilitaryGoldByWarFlag()
    {
        // Reads the indicator in bands. 6 or more, or 3 to 5, uses slot 1's punishment record. -3
        // to -5, or -6 or less, uses slot 0's. Values from -2 to 2 pay nothing. A slot still
        // holding 2 (index 1) or 5 (index 2) is set to 0 when paid, so each amount is paid once.
        // Index 0 of the result carries the 2 and index 1 carries the 5. Example: indicator 4
        // returns {2,0}; a later call at 7 returns {0,5}, since the first slot was already
        // cleared.
        int[] militaryGold = new int[2];
        if (tableGameData.conflictIndicator >= 6) //玩家2没收取
        {
            if (playerInfoArray[1].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[1].militaryGoldPunishment[1] = 0;
                militaryGold[0] = 2;
            }
            if (playerInfoArray[1].militaryGoldPunishment[2] == 5)
            {
                playerInfoArray[1].militaryGoldPunishment[2] = 0;
                militaryGold[1] = 5;
            }
        }
        else if (tableGameData.conflictIndicator >= 3)            //玩家2没收取
        {
            if (playerInfoArray[1].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[1].militaryGoldPunishment[1] = 0;
                militaryGold[0] = 2;
            }
        }
        else if (tableGameData.conflictIndicator <= -3 && tableGameData.conflictIndicator > -6)  //玩家1没收取
        {
            if (playerInfoArray[0].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[0].militaryGoldPunishment[1] = 0;
                militaryGold[0] = 2;
            }
        }
        else if (tableGameData.conflictIndicator <= -6)          //玩家1没收取
        {
            if (playerInfoArray[0].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[0].militaryGoldPunishment[1] = 0;
                militaryGold[0] = 2;
            }
            if (playerInfoArray[0].militaryGoldPunishment[2] == 5)
            {
                playerInfoArray[0].militaryGoldPunishment[2] = 0;
                militaryGold[1] = 5;
            }
        }
        return militaryGold;
    }

    /// <summary>
    /// 战火动画结束，开启倒计时
    /// </summary>
    public void OnWarFireAnimFinish()
    {
        // Lets the animation manager continue with the next queued step once the conflict
        // animation ends.
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }

    /// <summary>
    /// 玩家获得新的科技的动画
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="scienceID"></param>
    public void PlayGainNewScienceAnimation(int playerId, int scienceID)
    {
        // scienceID 0 is used by the develop card numbered 404, both here and in the restore path.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_AnimGainScience animGainScience = new Duel_AnimGainScience(this, scienceID, panelPlayerInfo, playerInfo);
        animGainScience.eventAnimFinish = this.OnGainNewScienceAnimFinish;
        animGainScience.Play();
    }

    /// <summary>
    /// 掌握科技的动画完毕
    /// </summary>
    public void OnGainNewScienceAnimFinish()
    {
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }

    /// <summary>
    /// 根据玩家得显示状态, 刷新卡牌状态icon
    /// </summary>
    /// <param name="info"></param>
    public void RefreshTableEraCards(Duel_PlayerInfo info)
    {
        // Updates every table card's highlight icon from the given player's point of view.
        // StartSelectedEraCard always passes the local player when the local user is playing.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {/// 刷新卡牌颜色状态icon
            Duel_TableEraCard eraCard = tableEraCardList[i];
            if (eraCard != null)
                eraCard.UpdateHighLightIcon(info);
        }
    }

    /// <summary>
    /// 设置对战游戏卡的点击状态
    /// </summary>
    /// <param name="isClicked"></param>
    private void SetTableEraCardClickedEnable(bool isClicked)
    {
        // Uses Unity's overloaded bool conversion, so destroyed card objects are skipped as well
        // as null entries.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard eraCard = tableEraCardList[i];
            if (eraCard)
            {
                eraCard.SetClickEnable(isClicked);
            }
        }
    }

    /// <summary>
    /// 刷新状态
    /// </summary>
    /// <param name="isShow"></param>
    public void UpdateTableEraCardStatePanelShowOrClose(bool isShow)
    {
        // While a card detail panel is open, no table card accepts clicks. When it closes, clicks
        // come back only on the local player's turn.
        if (isShow)
        {
            SetTableEraCardClickedEnable(false);
        }
        else
        {
            SetTableEraCardClickedEnable(currentPlayerID == selfID);
        }
    }

    /// <summary>
    /// 根据状态设置桌上时代牌的 底部icon状态显示
    /// </summary>
    /// <param name="isBuildWonder"></param>
    public void SetBuildWonder(bool isBuildWonder)
    {
        // Switches every table card into or out of wonder-base mode. Only the true branch also
        // enables clicks and shows the hint and background; the false branch hides the background
        // and leaves click state to the caller.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard eraCard = tableEraCardList[i];
            if (eraCard)
            {
                eraCard.SetBuildWonder(isBuildWonder);
            }
        }
        Transform transBg = GameObject.Find("Canvas").transform;
        if (isBuildWonder)
        {
            panelGameActionHint.Show("请选择一张卡牌作为奇观的基石！");
            SetTableEraCardClickedEnable(isBuildWonder);
            transBg.Find("BgBuildFoundationAction").gameObject.SetActive(true);
        }
        else
        {
            transBg.Find("BgBuildFoundationAction").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新当前方的显示的时代卡
    /// </summary>
    public void AnimationTurnEraCards()
    {
        // Flips face-down cards that have just become selectable. It runs after each action that
        // removes a card from the table.
        foreach (Duel_TableEraCard eraCard in tableEraCardList)
        {
            if (eraCard != null && eraCard.EnableSelected() && !eraCard.IsDisplayFront())
            {
                Duel_AnimTurnEraCard animation = new Duel_AnimTurnEraCard(this, eraCard);
                animation.Play();
            }
        }
    }

    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    /// <param name="wonders"></param>
    /// <param name="develops"></param>
    public void InitGameData(int[] wonders, int[] develops)
    {
        // A null wonders array keeps the previous wonderList. The develops array is passed to the
        // right panel as is.
        if (wonders != null)
        {
            wonderList = new List<int>(wonders);
        }
        panelRightDevelop.InitCardInfo(develops);
    }

    /// <summary>
    /// 收到服务端的初始化数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="wonders"></param>
    /// <param name="develops"></param>
    /// <param name="turn"></param>
    public void OnRecvInitGameData(int playerId, int[] wonders, int[] develops, int turn)
    {
        //检验有效性
        if (wonders == null || wonders.Length == 0 || wonders.Length > 8)
        {
            // Rejects messages with no wonders, more than 8 wonders, no develops or more than 5
            // develops, without any feedback.
            return;
        }
        if (develops == null || develops.Length == 0 || develops.Length > 5)
        {
            return;
        }
        //初始化游戏数据
        InitGameData(wonders, develops);
        SetSelectedWondersCardStart(playerId, turn);
        panelPlayerSelfInfo.ShowPanelInfo(0);
        panelPlayerOpponentInfo.ShowPanelInfo(0);
    }

    public void OnRecvSelectWonderCardComplete(int playerId, int turn, int confirmId, int[] wonderNos)
    {
        // The countdown stops before the delayed animation starts. The turn therefore does not
        // keep ticking during the 0.8 s wait.
        StopCountDownTime();
        StartCoroutine(PlayAnim(playerId, turn, confirmId, wonderNos));
    }

    private IEnumerator PlayAnim(int playerId,int turn, int confirmId,int[] wonderNos)
    {
        // Turns 3 and -1 wait 0.8 s before the selection panel animates.
        if (turn == 3 || turn == -1)//第一次选择奇观卡时，等0.8秒（发牌动画）
        {
            yield return new WaitForSeconds(0.8f);
        }
        panelSelectWonderCard.SelectedWondersFinshed(playerId, turn, confirmId, wonderNos);   
    }

    public void PlayAnimSelectedWondersFishedUpdateInfo(int playerId, int turn, int confirmId, int[] wonderNos)
    {
        // Records the chosen wonders for confirmId on both the data and the panel, then marks them
        // -1 in wonderList. Tutorial mode stops here and leaves the flow to the tutorial.
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(confirmId);
        GetPlayerInfoById(confirmId).AddWonderCardsInfo(wonderNos);
        panelPlayerInfo.AddWondersCard(wonderNos);
        UpdateWonderCardsData(wonderList, wonderNos);
        if (runMode == RunMode.Tutorial)
            return;
        // Turn -1 closes selection. Any other turn opens it for the next selector.
        if (-1 == turn)
        {
            panelSelectWonderCard.Dismiss();
        }
        else
        {
            SetSelectedWondersCardStart(playerId, turn);
            if (selfID == playerId)
            {
                // At turns 2 and 5 the local player's pick is sent automatically from the
                // remaining group of four: group 0–3 at turn 2 and group 4–7 at turn 5. The panel
                // is then locked.
                if (2 == turn)
                {
                    Selected_EndWonderCard(0, turn);
                    panelSelectWonderCard.SetSelectedEnable(false);
                }
                else if (5 == turn)
                {
                    Selected_EndWonderCard(4, turn);
                    panelSelectWonderCard.SetSelectedEnable(false);
                }
            }
        }
    }

    void Selected_EndWonderCard(int startIndex, int turn)
    {
        // Takes the four-slot window starting at startIndex and sends the first entry not yet
        // marked -1, returning after that single send. Example: window {-1, 7, -1, -1} sends 7.
        List<int> leftWonderCards = wonderList.GetRange(startIndex, 4);
        foreach(int wonder in leftWonderCards)
        {
            if (wonder != -1)
            {
                NetManager.Instance().netSendMsg.duel.Send_SelectWonderCardComplete(new int[] { wonder }, turn);
                return;
            }
        }
    }

    /// <summary>
    /// 获得卡牌的下标
    /// </summary>
    /// <param name="cardNo"></param>
    /// <returns></returns>
    public int GetWonderCardPositionIndex(int cardNo)
    {
        // Keeps the last index matching cardNo, then folds 4..7 onto 0..3, giving the card's
        // position within its group of four. Example: index 6 returns 2. A card not in the list
        // returns -1.
        int index = -1;
        if (wonderList != null && wonderList.Count > 0)
        {
            for (int i = 0; i < wonderList.Count; i++)
            {
                if (cardNo == wonderList[i])
                {
                    index = i;
                }
            }
        }
        index = (index > 3 ? index - 4 : index);
        return index;
    }

    /// <summary>
    /// 获得桌上的卡牌
    /// </summary>
    /// <returns></returns>
    public List<Duel_TableEraCard> GetTableEraCardList()
    {
        return tableEraCardList;
    }

    /// <summary>
    /// 选择第一个奇观卡
    /// </summary>
    private void SetSelectedWondersCardStart(int playerId, int turn)
    {
        // Turn -1 ends selection, so currentPlayerID and the countdown are left untouched.
        if (-1 == turn)
        {
            panelSelectWonderCard.Dismiss();
            return;
        }
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        panelSelectWonderCard.InitWonderCardsData(wonderList, turn);
        if (selfID == playerId)
        {   // 自己开启奇观选择
            panelSelectWonderCard.SetSelectedEnable(true);
            CommonFunc.ShowMessage("请开始选择奇观卡", 0f, null);
        }
        else
        {
            panelSelectWonderCard.SetSelectedEnable(false);
            panelSelectWonderCard.UpdateTitleHint(GetPlayerInfoById(playerId).nickname + " 正在选择奇观卡！");
        }
    }

    /// <summary>
    /// 更新奇观列表
    /// </summary>
    /// <param name="wonders"></param>
    /// <param name="selectedCard"></param>
    private void UpdateWonderCardsData(List<int> wonders, int[] selectedCard)
    {
        // Chosen cards are replaced by -1 instead of being removed, so the eight positions stay
        // fixed for GetRange and GetWonderCardPositionIndex. Each selected value clears only its
        // first match, so duplicates clear one slot each.
        if (selectedCard == null || selectedCard.Length == 0)
        {
            return;
        }
        foreach (int one in selectedCard)
        {
            for (int i = 0; i < wonders.Count; i++)
            {
                if (one == wonders[i])
                {
                    wonders[i] = -1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraAge"></param>
    /// <param name="conflictIndicator"></param>
    /// <param name="eraData"></param>
    public void OnRecvGameStart(int playerId, int eraAge, int conflictIndicator, int[] eraData)
    {
        // An empty era array aborts before anything changes.
        if (eraData == null || eraData.Length == 0)
        {//出错直接返回
            return;
        }
        //创建清除占位符卡牌
        foreach (Duel_TableEraCard one in tableEraCardList)
        {
            // Existing table cards are destroyed before the age check, so a non-1 age leaves the
            // table empty and returns.
            one.CardDestroy();
        }
        tableEraCardList.Clear();
        List<Duel_TableEraCard> currentEraList;
        if (eraAge == 1)
        {
            currentEraList = Duel_Create_EraCard.GetInstance().CreateEraCard_1(eraData);
            tableEraCardList.AddRange(currentEraList);
        }
        else
        {
            return;
        }
        // The server's conflict indicator replaces the local value, and the panel is redrawn from
        // it. When the placement animation finishes, it calls OnPlaceEraCardsFinishToSelectCard
        // with the starting player.
        tableGameData.conflictIndicator = conflictIndicator;
        panelLeftConflict.RefreshPanel(conflictIndicator);
        panelPlayerSelfInfo.ShowPanelInfo(1);
        panelPlayerOpponentInfo.ShowPanelInfo(1);
        //放置动画
        Duel_AnimPlaceEraCards animation = new Duel_AnimPlaceEraCards(this, currentEraList, playerId);
        animation.eventAnimFinish = this.OnPlaceEraCardsFinishToSelectCard;
        animation.Play();
    }

    /// <summary>
    /// 放置卡牌的动画完成，选择玩家
    /// </summary>
    /// <param name="playerId"></param>
    public void OnPlaceEraCardsFinishToSelectCard(int playerId)
    {
        // Callback for a placement that goes straight to card selection by the given player.
        StartSelectedEraCard(playerId);
    }

    /// <summary>
    /// 放置卡牌的动画完毕,选择先手玩家
    /// </summary>
    /// <param name="playerId"></param>
    public void OnPlaceEraCardsFinishToSelectPlayer(int playerId)
    {
        // Callback for a placement after which the given player first picks who starts the new
        // era.
        SetNewEraPlayerStart(playerId);
    }

    /// <summary>
    /// 建造卡牌动画完毕
    /// </summary>
    /// <param name="eraCardId"></param>
    /// <param name="playerId"></param>
    public void OnBuildEraCardsFinish(int eraCardId, int playerId)
    {
        // Conflict takes precedence: a card with positive conflict goes only through
        // UpdateWarFireFlag, even if it also grants science.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_EraCard_Data eraCard = Duel_Create_EraCard.GetInstance().GetEraCardData(eraCardId);
        if (eraCard.worth.conflict > 0)
        {
            UpdateWarFireFlag(playerId, eraCard.worth.conflict, true);
        }
        else if (eraCard.worth.scienceID > 0)
        {
            // An ownScience count of 1 means the symbol is new and plays the science animation; 2
            // just continues. Other counts take neither branch.
            if (playerInfo.ownScience[eraCard.worth.scienceID] == 1)
            {
                PlayGainNewScienceAnimation(playerId, eraCard.worth.scienceID);
            }
            else if (playerInfo.ownScience[eraCard.worth.scienceID] == 2)
            {
                Duel_AnimationManager.Instance.FinishToContinueMessage();
            }
        }
        else
        {//卡牌不改变战火值，不掌握科技直接继续播放动画即可
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }

        // PlayGoldAndScoreAnim runs with isFinish false, because the branch above has already
        // arranged the continue call.
        GetPanelPlayerInfoById(playerId).AddEraCard(eraCardId);
        StartCoroutine(PlayGoldAndScoreAnim(eraCardId, playerId, false)); 
        Refresh_ResPanel();
    }

    /// <summary>
    /// 建造奇观动画完毕
    /// </summary>
    /// <param name="wonderCard"></param>
    /// <param name="playerId"></param>
    /// <param name="eraCard"></param>
    public void OnBuildWonderCardsFinish(int wonderCard, int playerId, int eraCard)
    {
        // Same pattern as OnBuildEraCardsFinish for wonders: positive conflict moves the
        // indicator, otherwise the queue continues at once.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_WonderCard_Data wonder = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCard);

        if (wonder.worth.conflict > 0)
        {
            UpdateWarFireFlag(playerId, wonder.worth.conflict, false);
        }
        else
        {//奇观未改变战火值，直接继续播放动画动画即可
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }

        // The built wonder is shown on the panel only if the player's wonder dictionary holds it.
        if (playerInfo.wonders.ContainsKey(wonderCard))
        {
            panelPlayerInfo.BuildWonderFinished(playerInfo.wonders[wonderCard]);
        }
        StartCoroutine(PlayGoldAndScoreAnim(wonderCard, playerId, false));
        Refresh_ResPanel();
    }

    /// <summary>
    /// 选择时代卡
    /// </summary>
    /// <param name="playerId"></param>
    public void StartSelectedEraCard(int playerId)
    {
        // Starts the acting player's countdown and marks them current before clicks are enabled.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        if (selfID == playerId)
        {
            // Highlights are computed for the local player in both branches: directly here, and
            // through the opponent of the acting player below.
            RefreshTableEraCards(GetPlayerInfoById(playerId));            
            SetTableEraCardClickedEnable(true);
            SetBuildWonder(false);
            CommonFunc.ShowMessage("请开始选择卡牌", 0f, null);
            panelSeeOrBuildWonderCard.SetIsBuildEnable(true);
            panelGameActionHint.Dismiss();
        }
        else
        {
            RefreshTableEraCards(GetOppoPlayerInfoById(playerId));
            SetTableEraCardClickedEnable(false);
            SetBuildWonder(false);
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择卡牌！");
            panelSeeOrBuildWonderCard.SetIsBuildEnable(false);
        }
    }

    /// <summary>
    /// 新时代开始
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraAge"></param>
    /// <param name="startType"></param>
    /// <param name="eraData"></param>
    public void OnRecvNewEraGameStart(int playerId, int eraAge, int startType, int[] eraData)
    {
        // An empty era array aborts the new era.
        if (eraData == null || eraData.Length == 0)
        {
            //出错直接返回
            return;
        }
        List<Duel_TableEraCard> currentEraList;
        // Only ages 2 and 3 are handled here; any other age returns before the table changes.
        // Unlike age 1, the previous cards are not destroyed, and the new ones are appended.
        switch (eraAge)
        {
            case 2:
                currentEraList = Duel_Create_EraCard.GetInstance().CreateEraCard_2(eraData);
                Duel_AudioManager.Instance.PlayLongSound("Sound_Age1To2");
                break;
            case 3:
                currentEraList = Duel_Create_EraCard.GetInstance().CreateEraCard_3(eraData);
                Duel_AudioManager.Instance.PlayLongSound("Sound_Age2To3");
                break;
            default:
                return;
        }
        tableEraCardList.AddRange(currentEraList);
        SetTableEraCardClickedEnable(false);

        panelPlayerSelfInfo.ShowPanelInfo(1);
        panelPlayerOpponentInfo.ShowPanelInfo(1);
        //放置动画
        Duel_AnimPlaceEraCards animation = new Duel_AnimPlaceEraCards(this, currentEraList, playerId);
        // startType 0 goes straight to card selection and 1 goes to choosing the starting player.
        // Other values assign no finish callback here.
        if (startType == 0)
        {
            animation.eventAnimFinish = this.OnPlaceEraCardsFinishToSelectCard;
        }
        else if (startType == 1)
        {
            animation.eventAnimFinish = this.OnPlaceEraCardsFinishToSelectPlayer;
        }
        animation.Play();
    }

    /// <summary>
    /// 设置新时代的开始玩家
    /// </summary>
    /// <param name="playerId"></param>
    private void SetNewEraPlayerStart(int playerId)
    {
        // A negative player ID is ignored.
        if (playerId < 0)
        {//检验玩家ID数据
            return;
        }
        if (selfID == playerId)
        {//自己是开始的玩家
            panelSelectNewEraPlayerStart.Show();
            CommonFunc.ShowMessage("请选择先手玩家！", 0f, null);
            panelGameActionHint.Dismiss();
        }
        else
        {//等待开始玩家
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择先手玩家！");
        }
        // The countdown starts for the choosing player whichever branch ran.
        UpdateCountDownTime(playerId);
    }

    /// <summary>
    /// 收到玩家选中卡牌
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNo"></param>
    public void OnRecvSelectedDevelopCardComplete(int playerId, int cardNo)
    {
        // The countdown is stopped before validation, so even a rejected card number ends the
        // timer.
        StopCountDownTime();
        if (cardNo <= 0)
        {
            return;
        }

        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        playerInfo.AddDevelopCard(cardNo);
        GetPanelPlayerInfoById(playerId).Refresh_ResPanel(playerInfo);
        panelRightDevelop.BuildFinished(cardNo);
        panelBuildDevelopCard.Dismiss();
        Duel_AudioManager.Instance.PlayGameSound("Sound_GetDevelop");

        // Develop card 404 also plays the science animation with science ID 0, matching the
        // restore path that adds science 0 for owners of 404.
        if (cardNo == 404)
        {
            PlayGainNewScienceAnimation(playerId, 0);
        }
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
    }

    /// <summary>
    /// 时代开始玩家已经选择
    /// </summary>
    /// <param name="playerId"></param>
    public void OnRecvNewEraPlayerStartAction(int playerId)
    {
        // Same handling as OnRecvGameTurnPlayer: close the chooser and start card selection for
        // the given player.
        panelSelectNewEraPlayerStart.Dismiss();
        StartSelectedEraCard(playerId);
    }

    /// <summary>
    /// 收到玩家选中丢弃卡
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraCard"></param>
    public void OnRecvBuildAbandonCardComplete(int playerId, int eraCard)
    {
        // Completion of building a card taken from the discard pile.
        StopCountDownTime();
        panelSeeOrBuildEraCards.Dismiss();

        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo otherPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo otherPlayerPanelInfo = GetPanelPlayerInfoById(otherPlayerInfo.playerId);
        // Both players' old gold and score are saved before any change, so the later gold and
        // score animation can run from the previous values.
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);
        otherPlayerPanelInfo.SaveOldGoldAndScore(otherPlayerInfo);

        //玩家使用卡牌数据
        if (GetTableEraCard(eraCard) != null)
        {
            // BuildBy receives true here, while a normal table build in OnRecvSelectedCardComplete
            // passes false. If the card is not on the table, no build animation runs.
            GetTableEraCard(eraCard).BuildBy(playerId, true);
            Duel_AudioManager.Instance.PlayGameSound("Sound_CardBuy");
            Duel_AnimBuildEraCard animBuildEraCard = new Duel_AnimBuildEraCard(this, GetTableEraCard(eraCard), GetPanelPlayerInfoById(playerId), playerId);
            animBuildEraCard.eventAnimFinish = this.OnBuildEraCardsFinish;
            animBuildEraCard.Play();
        }
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
        AnimationTurnEraCards();

        // The built card leaves the discard list. Removal is skipped if the card is not listed.
        AddOrRemoveInAbandonCards(eraCard, false);
    }

    /// <summary>
    /// 收到玩家摧毁对手的手牌
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="oppoPlayerId"></param>
    /// <param name="cardNo"></param>
    /// <param name="cardType"></param>
    public void OnRecvAbandonOppoHandCardComplete(int playerId, int oppoPlayerId, int cardNo, int cardType)
    {
        // Handles the result of destroying an opponent's built card.
        panelSeeOrBuildEraCards.Dismiss();
        StopCountDownTime();

        // Card -1 means there was nothing to destroy; the queue simply continues.
        if (cardNo == -1)
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
            return;
        }

        Vector3 transformTo;
        // The destroy animation flies toward the anchor of whichever side owned the card.
        if (oppoPlayerId == GetSelfPlayerInfo().playerId)
        {
            transformTo = transformSelf.position;
        }
        else
        {
            transformTo = transformOppo.position;
        }
        Duel_AnimDestroyCard.Instance().PlayDestroyCardAnim(cardNo, transformTo);
        List<int> cards = GetOppoPlayerInfoById(playerId).earCards[cardType];
        // Removes the first matching card from the opponent's list of that type. The loop breaks
        // right after Remove, so the enumerator never continues over the changed list.
        foreach (int one in cards)
        {
            if (one == cardNo)
            {
                GetOppoPlayerInfoById(playerId).earCards[cardType].Remove(cardNo);
                break;
            }
        }
        // Resources the card provided are taken back from the opponent, using both players'
        // resource records.
        GetOppoPlayerInfoById(playerId).RemoveResources(Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo).worth.resources, GetOppoPlayerInfoById(playerId).resource, GetPlayerInfoById(playerId).resource);   
        GetPanelPlayerInfoById(oppoPlayerId).AbandonEraCard(cardNo, cardType);
        Refresh_ResPanel();
        // The destroyed card joins the discard pile.
        AddOrRemoveInAbandonCards(cardNo, true);
        Duel_AudioManager.Instance.PlayGameSound("Sound_DestroyOppoCard");
    }

    /// <summary>
    /// 收到玩家选中卡牌状态完成
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraCard"></param>
    /// <param name="wonderCard"></param>
    /// <param name="actionType"></param>
    public void OnRecvSelectedCardComplete(int playerId, int eraCard, int wonderCard, int actionType)
    {
        // Handles the outcome of a turn on a table card. actionType 0 builds it, 1 discards it for
        // gold, and 2 uses it as the base of wonderCard. Other values only run the shared cleanup
        // at the end.
        StopCountDownTime();
        panelBuildEraCard.Dismiss();

        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo otherPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo otherPlayerPanelInfo = GetPanelPlayerInfoById(otherPlayerInfo.playerId);
        // Both players' old gold and score are saved first so their panels can animate the
        // difference.
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);
        otherPlayerPanelInfo.SaveOldGoldAndScore(otherPlayerInfo);

        switch (actionType)
        {
            case 0:
                if (GetTableEraCard(eraCard) != null)
                {
                    GetTableEraCard(eraCard).BuildBy(playerId, false);
                    Duel_AudioManager.Instance.PlayGameSound("Sound_CardBuy");
                    Duel_AnimBuildEraCard animBuildEraCard = new Duel_AnimBuildEraCard(this, GetTableEraCard(eraCard), GetPanelPlayerInfoById(playerId), playerId);
                    animBuildEraCard.eventAnimFinish = this.OnBuildEraCardsFinish;
                    animBuildEraCard.Play();
                }
                break;
            case 1:
                if (GetTableEraCard(eraCard) != null)
                {
                    GetTableEraCard(eraCard).AbandonBy(playerId);
                    Duel_AudioManager.Instance.PlayGameSound("Sound_CardSell");
                    // Discarding has no build animation, so the gold and score coroutine runs with
                    // isFinish true; it continues the queue 1.5 s later.
                    StartCoroutine(PlayGoldAndScoreAnim(eraCard, playerId, true));
                    Refresh_ResPanel();
                    AddOrRemoveInAbandonCards(eraCard, true);
                }
                break;
            case 2:
                SetBuildWonder(false);
                Duel_AudioManager.Instance.PlayGameSound("Sound_BuildWonderSuccess");
                // The wonder build is recorded before the card is covered. The finish callback
                // then handles conflict, the panel and the gold and score animation.
                Duel_WonderCardHelper.GetInstance().BuildBy(playerId, eraCard, wonderCard);
                if (GetTableEraCard(eraCard) != null)
                {
                    GetTableEraCard(eraCard).CoverBy(playerId);
                }
                
                animPanelBuildWonderFinish.eventAnimFinish = this.OnBuildWonderCardsFinish;
                animPanelBuildWonderFinish.Play(wonderCard, playerId, eraCard);
                break;
        }

        // Whatever the action, table clicks are disabled and newly freed cards are turned face up.
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
        AnimationTurnEraCards();
    }


    /// <summary>
    /// 播放金币和分数动画
    /// </summary>
    /// <param name="cardNo"></param>
    /// <param name="playerId"></param>
    /// <param name="isFinish"></param>
    /// <returns></returns>
    private IEnumerator PlayGoldAndScoreAnim(int cardNo, int playerId, bool isFinish)
    {
        // Animates both players' panels, because an action can change the opponent's gold too (for
        // example a wonder that costs the opponent gold).
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo otherPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo otherPlayerPanelInfo = GetPanelPlayerInfoById(otherPlayerInfo.playerId);
        panelPlayerInfo.PlayGoldAndScoreAnim(playerInfo);
        otherPlayerPanelInfo.PlayGoldAndScoreAnim(otherPlayerInfo);
        // Only the isFinish caller continues the queue, and only after the 1.5 s wait.
        yield return new WaitForSeconds(1.5f);//延迟几秒，让金币动画飞完
        if (isFinish)
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }
    }

    /// <summary>
    /// 刷新资源面板
    /// </summary>
    private void Refresh_ResPanel()
    {
        // Redraws both resource panels from the current player data.
        panelPlayerSelfInfo.Refresh_ResPanel(GetSelfPlayerInfo());
        panelPlayerOpponentInfo.Refresh_ResPanel(GetOppoPlayerInfo());
    }

    /// <summary>
    /// 设置先手玩家
    /// </summary>
    /// <param name="playerId"></param>
    public void OnRecvGameTurnPlayer(int playerId)
    {
        // Closes the start-player chooser, if open, and begins card selection for the chosen
        // player.
        panelSelectNewEraPlayerStart.Dismiss();
        StartSelectedEraCard(playerId);
    }

    /// <summary>
    /// 选择成果卡开始
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="develop"></param>
    /// <param name="from"></param>
    public void OnRecvSelectedDevelopCardStart(int playerId, int[] develop, int from)
    {
        // Only the local player gets the selection panel, after the delay in
        // SelectedDevelopCardStart; the other client shows a hint.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        if (playerId == selfID)
        {
            panelGameActionHint.Dismiss();
            StartCoroutine(SelectedDevelopCardStart(develop, from));
        }
        else
        {
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择成就卡！");
        }
    }

    private IEnumerator SelectedDevelopCardStart(int[] develop, int from)
    {
        // Tutorial mode skips the 2.5 s wait.
        if (runMode != RunMode.Tutorial)
        {
            yield return new WaitForSeconds(2.5f);//延迟2.5秒，让之前的动画播放完毕
        }
        // from 1 shows the five given develop cards. Otherwise three cards are padded into five
        // slots with -1 at both ends and shown with the flag true. Example: {11, 12, 13} becomes
        // {-1, 11, 12, 13, -1}.
        if (from == 1)
        {
            if (develop.Length != 5)
            {
                yield return null;
            }
            panelBuildDevelopCard.ShowDevelopCard(develop, false);
        }
        else
        {
            animPanelBuildWonderFinish.Dismiss();
            if (develop.Length != 3)
            {
                yield return null;
            }
            int[] developArray = new int[5];
            for (int i = 0; i < developArray.Length; i++)
            {
                if (i == 0)
                {
                    developArray[i] = -1;
                }
                else if (i == developArray.Length - 1)
                {
                    developArray[i] = -1;
                }
                else
                {
                    developArray[i] = develop[i - 1];
                }
            }
            panelBuildDevelopCard.ShowDevelopCard(developArray, true);
        }
    }

    /// <summary>
    /// 建造丢弃卡开始
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="abandonEra"></param>
    public void OnRecvBuildAbandonCardStart(int playerId, int[] abandonEra)
    {
        // Runs as a coroutine so it can wait for the previous animation.
        StartCoroutine(BuildAbandonCardStart(playerId, abandonEra));
    }

    private IEnumerator BuildAbandonCardStart(int playerId, int[] abandonEra)
    {
        // The one-second wait lets the previous animation finish before the pile is offered.
        yield return new WaitForSeconds(1f);//播放上个动画，怼卡要等1s播放下个动画
        UpdateCountDownTime(playerId);
        animPanelBuildWonderFinish.Dismiss();
        // With an empty discard pile, the local acting player automatically answers -1 so the turn
        // can move on without any panel. currentPlayerID changes only when there is a pile to
        // choose from.
        if (abandonEra == null || abandonEra.Length == 0)
        {
            if (playerId == selfID)
            {
                NetManager.Instance().netSendMsg.duel.Send_BuildAbandonCard(-1);
            }
        }
        else
        {
            currentPlayerID = playerId;
            if (playerId == selfID)
            {
                panelGameActionHint.Dismiss();
                panelSeeOrBuildEraCards.Show(abandonEra, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.BuildEraCard);
            }
            else
            {
                panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + "正在建造弃牌里面的卡牌！");
            }
        }

    }

    /// <summary>
    /// 摧毁对手手牌开始
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="oppoPlayerId"></param>
    /// <param name="eraCards"></param>
    /// <param name="abandonType"></param>
    public void OnRecvAbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType)
    {
        // Runs as a coroutine so it can wait for the previous animation.
        StartCoroutine(AbandonOppoHandCardStart(playerId, oppoPlayerId, eraCards, abandonType));
    }

    private IEnumerator AbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType)
    {
        yield return new WaitForSeconds(1f);//播放上个动画，怼卡要等1s播放下个动画
        UpdateCountDownTime(playerId);
        animPanelBuildWonderFinish.Dismiss();
        // With no destroyable cards, the local acting player automatically answers -1. That answer
        // comes back through OnRecvAbandonOppoHandCardComplete, which then just continues the
        // queue.
        if (eraCards == null || eraCards.Length == 0)
        {
            if (playerId == selfID)
            {
                NetManager.Instance().netSendMsg.duel.Send_AbandonOppoHandCard(oppoPlayerId, -1, abandonType);
            }
        }
        else
        {
            currentPlayerID = playerId;
            if (playerId == selfID)
            {
                panelGameActionHint.Dismiss();
                animPanelBuildWonderFinish.Dismiss();
                panelSeeOrBuildEraCards.Show(eraCards, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.AbandonOppoCard);
                // The opponent ID and type are given to the panel for the reply it sends.
                panelSeeOrBuildEraCards.SetAbandonCardType(oppoPlayerId, abandonType);
            }
            else
            {
                panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择摧毁对手的卡牌！！！");
            }
        }
    }

    /// <summary>
    /// 收到游戏结束
    /// </summary>
    /// <param name="gameOverData"></param>
    public void OnRecvGameOver(Duel_GameOverData gameOverData)
    {
        StopCountDownTime();
        // Win types 2, 3 and 4 show the result directly after recalculating scores. Any other type
        // first plays the scoring animation, whose finish callback opens the same panel.
        if (gameOverData.winType == 2 || gameOverData.winType == 3 || gameOverData.winType == 4)
        {
            panelGameOver.CalculateScore();
            Refresh_ResPanel();
            panelGameOver.Show(gameOverData);
        }
        else
        {
            animPanelCalculate.eventAnimFinish = this.OnAnimCalulateFinish;
            animPanelCalculate.Play(gameOverData);
        }
    }

    /// <summary>
    /// Callback of the scoring animation; opens the game-over panel with the same data.
    /// </summary>
    public void OnAnimCalulateFinish(Duel_GameOverData gameOverData)
    {
        panelGameOver.Show(gameOverData);
    }

    /// <summary>
    /// 收到游戏数据恢复
    /// </summary>
    /// <param name="gameRestoreData"></param>
    public void OnRecvGameDataSyn(Duel_GameRestoreData gameRestoreData)
    {
        // Ignores snapshots addressed to another user.
        if (gameRestoreData == null || gameRestoreData.playerId != NetManager.Instance().userData.userid)
        {
            return;
        }
        // Restore order: clear table objects and panels, rebuild both player slots from room data,
        // clear the table list, then apply the snapshot.
        ResetGameTable();


        InitPlayerInfo();
        InitTableData();

        int currentPlayerId = gameRestoreData.currentPlayerId;
        int resumeType = gameRestoreData.resumeType;
        Duel_GameRestoreData.Duel_RestoreAction action = gameRestoreData.data.action;
        List<Duel_GameRestoreData.Duel_RestorePlayerInfo> playerInfos = gameRestoreData.data.players;
        int turn = gameRestoreData.data.turn;

        tableGameData.eraGameTable = gameRestoreData.data.eraGameTable;
        tableGameData.earAge = gameRestoreData.data.earAge;
        if (gameRestoreData.data.abandonEra != null)
        {
            // Copied into a List because AddOrRemoveInAbandonCards adds and removes entries. When
            // the snapshot has no pile, the previous list is kept.
            tableGameData.abandonEra = new List<int>(gameRestoreData.data.abandonEra);
        }
        if (gameRestoreData.data.develops != null)
        {
            // Falls back to activeDevelop when the snapshot has no develops array.
            InitGameData(gameRestoreData.data.wonders, gameRestoreData.data.develops);
        }
        else
        {
            InitGameData(gameRestoreData.data.wonders, gameRestoreData.data.activeDevelop);
        }

        // resumeType 0 means the match is still in wonder selection: only the drafted wonders are
        // restored, then selection restarts at the saved turn.
        if (resumeType == 0)
        {
            foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo playerInfo in playerInfos)
            {
                Duel_PlayerInfo one = GetPlayerInfoById(playerInfo.playerId);
                Duel_PanelPlayerInfo panelonePlayerInfo = GetPanelPlayerInfoById(playerInfo.playerId);
                for (int q = 0; q < playerInfo.wonders.Count; q++)
                {
                    // Dictionary.Add throws on a repeated card number. The fresh Duel_PlayerInfo
                    // objects from InitPlayerInfo start this restore.
                    one.wonders.Add(playerInfo.wonders[q].cardNo, playerInfo.wonders[q]);
                    panelonePlayerInfo.AddWondersCard(new int[] { playerInfo.wonders[q].cardNo });
                }
                panelonePlayerInfo.ShowPanelInfo(0);
            }
            gameScenceFine = true;
            SetSelectedWondersCardStart(currentPlayerId, turn);
        }
        else
        {
            // Rebuilds the current age's layout from the saved table, then each player's built
            // cards as Build and the discard pile as Abandon. All of them go into the one list.
            switch (tableGameData.earAge)
            {
                case 1:
                    tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_1(tableGameData.eraGameTable));
                    break;
                case 2:
                    tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_2(tableGameData.eraGameTable));
                    break;
                case 3:
                    tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_3(tableGameData.eraGameTable));
                    break;
            }

            foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo playerInfo in playerInfos)
            {
                Dictionary<string, List<int>> earCards = playerInfo.earCards;
                foreach (string type in earCards.Keys)
                {
                    foreach (int cardId in earCards[type])
                    {
                        Duel_TableEraCard eraCard = Duel_Create_EraCard.GetInstance().RestoreEraCard(cardId, Duel_TableEraCard.UseType.Build);
                        tableEraCardList.Add(eraCard);
                    }
                }
            }
            List<Duel_TableEraCard> abandonEraCards = Duel_Create_EraCard.GetInstance().RestoreEraCards(gameRestoreData.data.abandonEra, Duel_TableEraCard.UseType.Abandon);
            tableEraCardList.AddRange(abandonEraCards);

            // Only free cards stay active; the rest are hidden. Free cards that can be selected
            // are shown face up.
            foreach (Duel_TableEraCard eraCard in tableEraCardList)
            {
                if (eraCard != null)
                {
                    if (eraCard.IsFree())
                    {
                        eraCard.gameObject.SetActive(true);//自由卡
                        if (eraCard.EnableSelected())
                        {
                            eraCard.SetDisplayFront(true);
                        }
                    }
                    else
                    {
                        eraCard.gameObject.SetActive(false);
                    }
                }
            }
            foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo playerInfo in playerInfos)
            {
                Duel_PlayerInfo one = GetPlayerInfoById(playerInfo.playerId);
                one.rGold = playerInfo.rGold;
                one.score = playerInfo.score;
                // Punishment slots, chain flags, develops and force points are taken from the
                // snapshot as sent.
                one.militaryGoldPunishment = playerInfo.militaryGoldPunishment;
                one.chainFlag = playerInfo.ownChainSign;
                one.ownDevelop = playerInfo.ownDevelop;
                one.forcePoint = playerInfo.forcePoint;

                foreach (string onestr in playerInfo.ownScience.Keys)
                {
                    // Snapshot keys arrive as strings and are parsed to int keys. ownScience and
                    // earCards are filled with Add, so a repeated key would throw.
                    one.ownScience.Add(int.Parse(onestr), playerInfo.ownScience[onestr]);
                }
                foreach (int oneCardId in one.ownDevelop)
                {
                    // Owning develop 404 adds science 0 with count 1, matching the live path that
                    // plays science 0 for card 404.
                    if (oneCardId == 404 && one.ownScience != null)
                    {
                        one.ownScience.Add(0, 1);
                        break;
                    }
                }
                foreach (string onestr in playerInfo.earCards.Keys)
                {
                    one.earCards.Add(int.Parse(onestr), playerInfo.earCards[onestr]);
                }
                one.resource.rsChina.resourceNum = playerInfo.resource.china;
                one.resource.rsClay.resourceNum = playerInfo.resource.clay;
                one.resource.rsSilk.resourceNum = playerInfo.resource.silk;
                one.resource.rsStone.resourceNum = playerInfo.resource.stone;
                one.resource.rsWood.resourceNum = playerInfo.resource.wood;
                one.resFixedCost.rsChina.resourceNum = playerInfo.resFixedCost.china;
                // A fixed-cost resource is priced 1 when the player has any of it, and 0
                // otherwise.
                one.resFixedCost.rsChina.resourcePrice = playerInfo.resFixedCost.china > 0 ? 1 : 0;
                one.resFixedCost.rsClay.resourceNum = playerInfo.resFixedCost.clay;
                one.resFixedCost.rsClay.resourcePrice = playerInfo.resFixedCost.clay > 0 ? 1 : 0;
                one.resFixedCost.rsSilk.resourceNum = playerInfo.resFixedCost.silk;
                one.resFixedCost.rsSilk.resourcePrice = playerInfo.resFixedCost.silk > 0 ? 1 : 0;
                one.resFixedCost.rsStone.resourceNum = playerInfo.resFixedCost.stone;
                one.resFixedCost.rsStone.resourcePrice = playerInfo.resFixedCost.stone > 0 ? 1 : 0;
                one.resFixedCost.rsWood.resourceNum = playerInfo.resFixedCost.wood;
                one.resFixedCost.rsWood.resourcePrice = playerInfo.resFixedCost.wood > 0 ? 1 : 0;
                foreach (Duel_GameRestoreData.Duel_RestoreResourceBean oneResource in playerInfo.tempResource)
                {
                    Duel_ResourceBean resourceBean = new Duel_ResourceBean();
                    resourceBean.rsChina.resourceNum = oneResource.china;
                    resourceBean.rsClay.resourceNum = oneResource.clay;
                    resourceBean.rsSilk.resourceNum = oneResource.silk;
                    resourceBean.rsStone.resourceNum = oneResource.stone;
                    resourceBean.rsWood.resourceNum = oneResource.wood;
                    one.tempResource.Add(resourceBean);
                }
                Duel_PanelPlayerInfo panelonePlayerInfo = GetPanelPlayerInfoById(one.playerId);
                for (int q = 0; q < playerInfo.wonders.Count; q++)
                {
                    one.wonders.Add(playerInfo.wonders[q].cardNo, playerInfo.wonders[q]);
                    panelonePlayerInfo.AddWondersCard(new int[] { playerInfo.wonders[q].cardNo });
                    if (playerInfo.wonders[q].isBuilt)
                    {
                        //修建奇观
                        panelonePlayerInfo.panelPlayerWondersCard.BuildFinished(playerInfo.wonders[q]);
                    }
                }
                // Rebuilds the player's panel card stacks from the restored type lists.
                foreach (int cardType in one.earCards.Keys)
                {
                    foreach (int cardNo in one.earCards[cardType])
                    {
                        panelonePlayerInfo.AddEraCard(cardNo);
                    }
                }
            }

            // Trade price per resource: 1 if the player has that fixed-cost resource, otherwise
            // the opponent's count plus 2. Example: no fixed stone and an opponent with 2 stone
            // gives a price of 4.
            GetSelfPlayerInfo().resource.rsChina.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsChina.resourcePrice > 0 ? 1 : GetOppoPlayerInfo().resource.rsChina.resourceNum + 2);
            GetSelfPlayerInfo().resource.rsClay.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsClay.resourcePrice > 0 ? 1 : GetOppoPlayerInfo().resource.rsClay.resourceNum + 2);
            GetSelfPlayerInfo().resource.rsSilk.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsSilk.resourcePrice > 0 ? 1 : GetOppoPlayerInfo().resource.rsSilk.resourceNum + 2);
            GetSelfPlayerInfo().resource.rsStone.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsStone.resourcePrice > 0 ? 1 : GetOppoPlayerInfo().resource.rsStone.resourceNum + 2);
            GetSelfPlayerInfo().resource.rsWood.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsWood.resourcePrice > 0 ? 1 : GetOppoPlayerInfo().resource.rsWood.resourceNum + 2);
            GetOppoPlayerInfo().resource.rsChina.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsChina.resourcePrice > 0 ? 1 : GetSelfPlayerInfo().resource.rsChina.resourceNum + 2);
            GetOppoPlayerInfo().resource.rsClay.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsClay.resourcePrice > 0 ? 1 : GetSelfPlayerInfo().resource.rsClay.resourceNum + 2);
            GetOppoPlayerInfo().resource.rsSilk.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsSilk.resourcePrice > 0 ? 1 : GetSelfPlayerInfo().resource.rsSilk.resourceNum + 2);
            GetOppoPlayerInfo().resource.rsStone.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsStone.resourcePrice > 0 ? 1 : GetSelfPlayerInfo().resource.rsStone.resourceNum + 2);
            GetOppoPlayerInfo().resource.rsWood.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsWood.resourcePrice > 0 ? 1 : GetSelfPlayerInfo().resource.rsWood.resourceNum + 2);

            Refresh_ResPanel();
            // The indicator is derived as self force points minus opponent force points, so
            // positive values lean toward the local side's slot 0.
            panelLeftConflict.RefreshPanel(GetSelfPlayerInfo().forcePoint - GetOppoPlayerInfo().forcePoint);
            tableGameData.conflictIndicator = GetSelfPlayerInfo().forcePoint - GetOppoPlayerInfo().forcePoint;

            // The scene counts as restored before the pending action is replayed.
            gameScenceFine = true;
            // resumeType 1 replays the pending action through the same handlers a live message
            // would use. 2 reopens the start-player choice. Other values leave the table restored
            // with no prompt.
            switch (resumeType)
            {
                case 1:
                    switch (action.actionType)
                    {
                        case (int)DuelActionType.DestroyHandCard:
                            OnRecvAbandonOppoHandCardStart(currentPlayerId, action.rivalId, action.rivalCards, action.abandonType);
                            break;
                        case (int)DuelActionType.BuildDevelopCard:
                            OnRecvSelectedDevelopCardStart(currentPlayerId, action.develop, action.from);
                            break;
                        case (int)DuelActionType.BuildInDumpCards:
                            OnRecvBuildAbandonCardStart(currentPlayerId, action.abandonEra);
                            break;
                        case (int)DuelActionType.NewEraPlayerStart:
                            OnRecvGameTurnPlayer(currentPlayerId);
                            break;
                        default: break;
                    }
                    break;
                case 2:
                    SetNewEraPlayerStart(currentPlayerId);
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// 重置游戏桌
    /// </summary>
    public void ResetGameTable()
    {
        // Clears the children of TableEraCard_1 to _3 under /Game. Destroy is deferred to the end
        // of the frame, so childCount stays stable while this index loop runs.
        for (int i = 1; i <= 3; i++)
        {
            Transform eraCardsTransform = GameObject.Find("/Game/TableEraCard_" + i).transform;
            for (int j = 0; j < eraCardsTransform.childCount; j++)
            {
                Destroy(eraCardsTransform.GetChild(j).gameObject);
            }
        }
        // Every modal panel is closed so a restore does not leave a stale prompt open.
        panelSelectWonderCard.Dismiss();
        panelBuildDevelopCard.Dismiss();
        panelSelectNewEraPlayerStart.Dismiss();
        panelSeeOrBuildEraCards.Dismiss();
        panelGameOver.Dismiss();
        panelSeeOrBuildWonderCard.Dismiss();
        panelGameActionHint.Dismiss();
        panelAdmitGameDefeat.Dismiss();
    }

    /// <summary>
    /// 收到错误消息
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="errorCode"></param>
    public void OnRecvErrorMessage(int playerId, int errorCode)
    {
        // Errors for other players are ignored. 516 shows a message; any other code for the local
        // player asks the server for a full recover.
        if (playerId == selfID)
        {
            if (errorCode == 516)
            {
                CommonFunc.ShowMessage("开局五分钟后方可认输！！！", 0f, null);
            }
            else
            {
                NetManager.Instance().netSendMsg.duel.Send_RequestRecover();
            }
        }
    }

    /// <summary>
    /// 玩家头像点击
    /// </summary>
    /// <param name="isSelf"></param>
    public void Click_Avatar(bool isSelf)
    {
        // Ignored during replay.
        if (runMode == RunMode.Replay)
            return;
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

        int openId = isSelf ? GetSelfPlayerInfo().playerId : GetOppoPlayerInfo().playerId;
        // In single mode the robot has ID 0 and cannot receive gifts.
        if (runMode == RunMode.Single && openId == 0)
        {
            CommonFunc.ShowMessage("对不起，机器人拒绝接受任何礼物。", 0f, null);
            return;
        }

        CommonFunc.ShowGiftDlg("/Canvas", openId);
    }

    /// <summary>
    /// 播放游戏礼物动画
    /// </summary>
    /// <param name="receiveGiftData"></param>
    public void PlayDuelGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // The sender resolves to the self or opponent anchor, or to the watcher anchor for anyone
        // else. The target must be one of the players, otherwise no animation plays.
        Transform transformFrom = null, transformTo = null;

        if (GetSelfPlayerInfo().playerId == receiveGiftData.userid)
        {
            transformFrom = transformSelf;
        }
        else if (GetOppoPlayerInfo().playerId == receiveGiftData.userid)
        {
            transformFrom = transformOppo;
        }
        else 
        {
            transformFrom = transformWatch;
        }

        if (GetSelfPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            transformTo = transformSelf;
        }
        else if (GetOppoPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            transformTo = transformOppo;
        }

        if (transformFrom != null && transformTo != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(transformFrom.position, transformTo.position,
                receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// 返回 房间场景，设置当前为联机模式
    /// </summary>
    public void Btn_BackRoom()
    {
        // Replays return through CommonFunc; other modes leave the room and load the Hall scene.
        // runMode is static, so it is set back to Online for the next match.
        if (runMode == RunMode.Replay)
        {
            CommonFunc.ReturnSceneFromReplay();
        }
        else
        {
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        runMode = RunMode.Online;
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// 公开弃牌堆
    /// </summary>
    public void Btn_Abandon()
    {
        // Opens the discard pile in view-only mode, or shows a message when it is empty.
        if (tableGameData.abandonEra != null && tableGameData.abandonEra.Count > 0)
        {
            panelSeeOrBuildEraCards.Show(tableGameData.abandonEra.ToArray(), Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.SeeEraCard);
        }
        else
        {
            CommonFunc.ShowMessage("对不起，弃牌堆还没有卡牌。",0f,null);
        }
    }

    
    /// <summary>
    /// Keeps tableGameData.abandonEra in step with the table: adds append, removes delete the first
    /// matching entry. Nothing happens when the list is null.
    /// </summary>
    public void AddOrRemoveInAbandonCards(int eraCardID, bool isAdd)
    {
        if (tableGameData != null && tableGameData.abandonEra != null)
        {
            if (isAdd)
            {
                tableGameData.abandonEra.Add(eraCardID);
            }
            else
            {
                if (tableGameData.abandonEra.Contains(eraCardID))
                {
                    tableGameData.abandonEra.Remove(eraCardID);
                }
            }
        }
    }

    /// <summary>
    /// Updates offline markers for room members. It stops at the first member with no panel, such
    /// as a watcher, so members listed after that one are not updated.
    /// </summary>
    public void OnRecvFlushRoomPlayers()
    {
        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
        {
            if (GetPanelPlayerInfoById(roomMember.userid) == null)
            {
                return;
            }

            GetPanelPlayerInfoById(roomMember.userid).UpdateOfflineStatus(roomMember.offLine);
        }
    }

    /// <summary>
    /// Opens the defeat confirmation panel; nothing is sent here. Ignored during replay.
    /// </summary>
    public void SendAdmitGameDefeat()
    {
        if (runMode == RunMode.Replay)
            return;
        panelAdmitGameDefeat.Show();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// Players marked offline in the room list get the offline countdown. An ID not in the list
    /// gets the normal one.
    /// </summary>
    public int GetPlayerActionTimeout(int playerId)
    {
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if (roomMemberData.offLine)
                {
                    return ACTION_TIMEOUT_OFFLINE;
                }
                else
                {
                    return ACTION_TIMEOUT;
                }
            }
        }
        return ACTION_TIMEOUT;
    }

    /// <summary>
    /// Starts the acting side's countdown and stops the other's. An ID in neither slot changes
    /// neither timer.
    /// </summary>
    private void UpdateCountDownTime(int playerId)
    {
        int time = GetPlayerActionTimeout(playerId);
        if (playerId == GetSelfPlayerInfo().playerId)
        {
            panelPlayerSelfInfo.StartCountDown(time);
            panelPlayerOpponentInfo.StopCountDown();
        }
        else if (playerId == GetOppoPlayerInfo().playerId)
        {
            panelPlayerOpponentInfo.StartCountDown(time);
            panelPlayerSelfInfo.StopCountDown();
        }
    }

    /// <summary>
    /// Null checks allow this to run even while panel references are missing.
    /// </summary>
    private void StopCountDownTime()
    {
        if (panelPlayerSelfInfo != null)
            panelPlayerSelfInfo.StopCountDown();
        if (panelPlayerOpponentInfo != null)
            panelPlayerOpponentInfo.StopCountDown();
    }

    /// <summary>
    /// 判断卡牌是否全部建造完成
    /// </summary>
    public bool IsBuildWondersCard()
    {
        // Counts built wonders across both players and reports true once 7 or more are built.
        int cardFinishedNum = 0;
        foreach (int wonderId in GetSelfPlayerInfo().wonders.Keys)
        {
            if (GetSelfPlayerInfo().wonders[wonderId].isBuilt)
                cardFinishedNum++;
        }
        foreach (int wonderId in GetOppoPlayerInfo().wonders.Keys)
        {
            if (GetOppoPlayerInfo().wonders[wonderId].isBuilt)
                cardFinishedNum++;
        }
        return cardFinishedNum >= 7;
    }
}
