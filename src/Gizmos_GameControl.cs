/*
 * Runs the client side of a card-and-ball board game. It turns JSON messages into updates of the
 * shared desk, the player panels and the action flags. ActAMessage is the entry point. GameStart
 * lays out three card rows and the ball box through timed Invoke calls, GameTurn resets and grants
 * the turn player's action allowances, and GameOver applies append-card bonuses before opening the
 * result dialog. Most branches end with the completion notice and, in replay mode, schedule the
 * next replay message. Seat and action state such as turnSeat, startSeat, meSeat and
 * playerActionState is shared with the base class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    public GameObject Prefab_DeskCard;
    public GameObject Prefab_Card;
    public GameObject Prefab_Ball;
    public GameObject Prefab_Score;
    /// <summary>
    /// Holds two backgrounds: index 1 marks the player whose turn it is and index 0 is used for
    /// every other player.
    /// </summary>
    public List<Sprite> playerBgSprites;
    // 创建纸牌资源
    public List<Sprite> cardBackSprites;
    public List<Sprite> blackCardSprites;
    public List<Sprite> blueCardSprites;
    public List<Sprite> yellowCardSprites;
    public List<Sprite> redCardSprites;
    public Sprite fullColorCardSprite;
    public Sprite startCardSprite;
    // 创建球资源
    public List<Sprite> ballSprites;
    // 创建卡牌类型资源
    public List<Sprite> cardTypeSprites_append;
    public List<Sprite> cardTypeSprites_exchange;
    public List<Sprite> cardTypeSprites_order;
    public List<Sprite> cardTypeSprites_choose;
    public List<Sprite> cardTypeSprites_build;
    // 创建卡牌技能资源
    public List<Sprite> cardSkillSprites;
    //数据资源条
    public List<Sprite> numSprites;
    // 画廊箭头资源
    public Sprite btn_leftArrow;
    public Sprite btn_rightArrow;
    // 玩家数据
    public List<Gizmos_PlayerControl> playerControls;
    // 游戏信息标志
    public GameObject buff_forbidSearch;
    public GameObject buff_forbidOrder;
    public GameObject buff_buildOrderCardMinus1Ball;
    public GameObject buff_buildSearchCardMinus1Ball;
    public GameObject buff_buildCard2Minus1Ball;
    public GameObject buff_freeBuildCard1Num;
    public Image image_buildOrderCardMinus1Ball;
    public Image image_buildSearchCardMinus1Ball;
    public Image image_buildCard2Minus1Ball;
    public Image image_freeBuildCard1Num;
    // 游戏信息条
    public GameObject flag_chooseNum;
    public GameObject flag_orderNum;
    public GameObject flag_searchNum;
    public Image image_canChooseNum;
    public Image image_canOrderNum;
    public Image image_canSearchNum;
    List<GameObject> flag1_hold;
    List<GameObject> flag2_hold;
    public Transform transform_flags_1;
    public Transform transform_flags_2;
    public Image image_orderCard_num1;
    public Image image_orderCard_num2;
    public Image image_blackBall_num1;
    public Image image_blackBall_num2;
    public Image image_blueBall_num1;
    public Image image_blueBall_num2;
    public Image image_yellowBall_num1;
    public Image image_yellowBall_num2;
    public Image image_redBall_num1;
    public Image image_redBall_num2;
    public Image image_allBall_num1;
    public Image image_allBall_num2;
    public Image image_allBall_num3;
    public Image image_allBall_num4;
    /// <summary>
    /// CancelSelfAction hides indices 0 to 3, so this list needs at least four entries.
    /// </summary>
    public List<GameObject> pullStoneFlag;
    public Gizmos_ChooseCardControl chooseCardControl;
    public Gizmos_SearchCardsControl searchCardsControl;
    public Gizmos_ShowCardsBoardControl showCardsBoardControl;
    public Gizmos_ShowPlayerSillControl showPlayerSillControl;
    public Gizmos_PayBallsControl payBallsControl;
    public GameObject Btn_SubmitPullBalls;
    public GameObject Btn_CancelPullBalls;
    public GameObject Btn_FinishAction;
    // 技能箱
    public Transform transform_skillBox;
    public Button btn_skillBox;
    public List<Transform> transform_skills;
    bool skillBoxOpen;
    // 公共区
    public Transform transform_deskCard1;
    public Transform transform_deskCard2;
    public Transform transform_deskCard3;
    public List<Transform> transform_card1_show;
    public List<Transform> transform_card2_show;
    public List<Transform> transform_card3_show;
    public Transform transform_ballBox;
    public List<Transform> transform_balls;
    public Transform transform_wantCards;
    public Transform transform_exchangeBalls;
    public LightChainControl lightChain;
    public GameObject cardLightChain;
    public LightChainControl cardLightChain1;
    public LightChainControl cardLightChain2;
    public LightChainControl cardLightChain3;
    // 音效
    public AudioClip sound_addScore;
    public AudioClip sound_addScoreCard;
    public AudioClip sound_blackBall;
    public AudioClip sound_blueBall;
    public AudioClip sound_yellowBall;
    public AudioClip sound_redBall;
    public AudioClip sound_initCards;
    public AudioClip sound_openView;
    public AudioClip sound_finishBtn;
    public AudioClip sound_buildBtn;
    public AudioClip sound_chooseCard;
    public AudioClip sound_exchangeBall;
    public AudioClip sound_orderCard;
    public AudioClip sound_pullBall;
    public AudioClip sound_reachSkill;
    public AudioClip sound_receiveBall;
    public AudioClip sound_receiveCard;
    public AudioClip sound_searchCards;

    // 创建的卡
    List<GameObject> cards1;
    List<GameObject> cards2;
    List<GameObject> cards3;
    List<GameObject> cards1_show;
    List<GameObject> cards2_show;
    List<GameObject> cards3_show;
    List<GameObject> showBalls;
    /// <summary>
    /// Filled from the GameStart body so the data is in place before InvokeShowBalls runs 2.5
    /// seconds later.
    /// </summary>
    List<int> boxBallsData;
    List<GameObject> wantedCards;

    // 拉球数据
    [HideInInspector]
    public bool isNeedPullBall;// 是否是拿别人牌模式（需要拉球才可以搜牌）
    /// <summary>
    /// CancelSelfAction gives every ball in this list back to the local player and then empties it.
    /// </summary>
    [HideInInspector]
    public List<int> pullBalls;//拿牌不够时需要拉的球，它不占玩家的位置

    //搜牌暂存
    int nowSearchCardFrom;

    List<GameObject> exchangeBalls;// 交换球区域

    /// <summary>
    /// Set to true at the start of every turn.
    /// </summary>
    bool isFirstAct;// 是不是第一次操作
    bool isBooming;

    private bool hasGameOver;           // 是否结算过

    int invokeShowNum;// 显示info时的回调
    /// <summary>
    /// The seat indexes playerControls directly, so a seat outside the list throws instead of
    /// returning null.
    /// </summary>
    public override AlvaraBasePlayerControl GetPlayerControl(int seat)
    {
        return playerControls[seat];
    }

    /// <summary>
    /// Parses only the envelope here. Each case parses msg.body again into its own bean, and for
    /// GameTurn the body is just a seat number.
    /// </summary>
    public override void ActAMessage(string message)
    {
        AlvaraBaseMessageBean msg = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);

        switch (msg.code)
        {
            case MsgType.GameStart:
                ShowToast("游戏开始");
                audioPlayer.playSound(this.sound_start);
                // boxBalls is stored before the delayed calls below because the ball layout reads
                // it later.
                Gizmos_GameDataBean gameDataBean = JsonMapper.ToObject<Gizmos_GameDataBean>(msg.body);
                boxBallsData = gameDataBean.boxBalls;
                ShowCards(5, gameDataBean.cards1, true);
                ShowCards(6, gameDataBean.cards2, true);
                ShowCards(7, gameDataBean.cards3, true);
                // Desk cards appear at 1.5 seconds, and the row cards and balls appear together at
                // 2.5 seconds. The replay step waits 5 seconds, which is after both.
                Invoke("InvokeShowDeskCards", 1.5f);
                Invoke("InvokeShowCards", 2.5f);
                Invoke("InvokeShowBalls", 2.5f);
                // 操作完成通知
                InvokeCompleteMessage(0);
                if (mode == RunMode.Replay)
                {
                    // 播放下一条
                    Invoke("InvokeRunNextReplayMsg", 5);
                }
                break;
            case MsgType.AddWantedCards:
                // The body is a list of cards, which SendStartCards hands out.
                List<Gizmos_CardBean> cards = JsonMapper.ToObject<List<Gizmos_CardBean>>(msg.body);
                SendStartCards(cards);
                // 操作完成通知
                InvokeCompleteMessage(0);
                if (mode == RunMode.Replay)
                {
                    // 播放下一条
                    Invoke("InvokeRunNextReplayMsg", 2);
                }
                break;
            case MsgType.GameTurn:
                // Allowances are reset before new ones are granted, so nothing carries over from
                // the previous turn.
                ResetNowPlayerAction();
                isFirstAct = true;
                turnSeat = int.Parse(msg.body);
                // A startSeat of -1 means no turn has been seen yet, so the first GameTurn records
                // which seat started the game.
                if (startSeat == -1)
                {
                    startSeat = turnSeat;
                }
                HighlightTurnPlayer(true);
                Gizmos_PlayerBean nowPlayerBean = playerControls[turnSeat].playerBean;
                // Every turn grants one build and one ball choice. Order and search depend on the
                // checks below.
                nowPlayerBean.enableBuildCardNum = 1;
                // Ordering is granted only when it is not forbidden and the player holds fewer
                // wanted cards than orderMaxNum. For example, with orderMaxNum 3 and three wanted
                // cards, enableOrderNum stays as ResetNowPlayerAction left it.
                if (!nowPlayerBean.forbidOrder && nowPlayerBean.wantCards.Count < nowPlayerBean.orderMaxNum)
                {
                    nowPlayerBean.enableOrderNum = 1;
                }
                nowPlayerBean.enableChooseBallNum = 1;
                if (!nowPlayerBean.forbidSearch)
                {
                    nowPlayerBean.enableSearchNum = 1;
                }
                if (turnSeat == this.meSeat)
                {
                    this.showPlayerSillControl.CloseView();
                    this.showCardsBoardControl.CloseView();
                    ShowToast("该你执行了");
                    audioPlayer.playSound(this.sound_turn);
                    // In replay mode the finish button stays hidden and playerActionState is not
                    // set to 1, so the replayed local turn cannot be acted on.
                    if (mode != RunMode.Replay)
                    {
                        Btn_FinishAction.SetActive(true);
                        this.playerActionState = 1;
                    }
                    HighlightFlag(true);
                }
                else
                {
                    this.playerActionState = 0;
                    // The toast shows the seat 1-based, so turnSeat 2 is announced as player 3.
                    ShowToast("等待" + (turnSeat + 1).ToString() + "号玩家执行");
                    HighlightFlag(false);
                }
                RefreshPlayerActionNum(false);
                // The countdown runs only online or when watching. A player marked offLine gets 10
                // seconds instead of the normal timeout.
                if(mode == RunMode.Online || mode == RunMode.Watch)
                {
                    CountActionTime(nowPlayerBean.offLine? 10 : timeout);
                }
                // 操作完成通知
                InvokeCompleteMessage(0);
                if (mode == RunMode.Replay)
                {
                    // 播放下一条
                    Invoke("InvokeRunNextReplayMsg", 2);
                }
                break;
            case MsgType.GamePlayerAction:
                Gizmos_PlayerActionBean actionBean = JsonMapper.ToObject<Gizmos_PlayerActionBean>(msg.body);
                // Unlike the other cases, this one schedules no next replay message here.
                PlayerAction(actionBean);
                // 操作完成通知
                InvokeCompleteMessage(0);
                break;
            case MsgType.GameOver:
                // Zeroing timeLeft ends any running turn countdown. This branch sends no
                // completion notice.
                timeLeft = 0;
                // The bonuses are applied player by player. ShowGameOver is reached exactly once:
                // when the last player has no append cards, or on the last player's last append
                // card, whichever bonus branch that card takes.
                for (int i = 0; i < this.playerControls.Count; i++)
                {
                    Gizmos_PlayerControl playerControl = this.playerControls[i];
                    if (playerControl.playerBean.appendCards.Count > 0)
                    {
                        for (int j = 0; j < playerControl.playerBean.appendCards.Count; j++)
                        {
                            Gizmos_CardBean data = playerControl.playerBean.appendCards[j];
                            Gizmos_AppendCardSkillBean appendCardSkillBean = data.appendCardSkillBean;
                            if (appendCardSkillBean.addScoreEqualBalls)
                            {
                                // Adds the player's ball count to the score. For example, 7 balls
                                // add 7 points, and PlayerAddScore shows that same amount.
                                playerControl.playerBean.score += playerControl.playerBean.BallNum;
                                playerControl.RefreshPlayerGameShowInfo();
                                PlayerAddScore(i, playerControl.playerBean.BallNum);
                                if (i == this.playerControls.Count - 1 && (j == playerControl.playerBean.appendCards.Count - 1))
                                {
                                    Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(msg.body);
                                    ShowGameOver(gameOverBean);
                                }
                            }
                            else if (appendCardSkillBean.addScoreEqualScoreCardsNum)
                            {
                                // Doubles the score-card count. For example, 3 becomes 6, and
                                // PlayerAddScoreCard receives the new total of 6. Two such cards
                                // give 3 to 6 to 12.
                                playerControl.playerBean.scoreCardsNum = playerControl.playerBean.scoreCardsNum * 2;
                                playerControl.RefreshPlayerGameShowInfo();
                                PlayerAddScoreCard(i, playerControl.playerBean.scoreCardsNum);
                                if (i == this.playerControls.Count - 1 && (j == playerControl.playerBean.appendCards.Count - 1))
                                {
                                    Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(msg.body);
                                    ShowGameOver(gameOverBean);
                                }
                            }
                            else if (i == this.playerControls.Count - 1 && (j == playerControl.playerBean.appendCards.Count - 1))
                            {
                                Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(msg.body);
                                ShowGameOver(gameOverBean);
                            }

                        }
                    }
                    else if (i == this.playerControls.Count - 1)
                    {
                        Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(msg.body);
                        ShowGameOver(gameOverBean);
                    }
                }
                break;
            default:
                // 操作完成通知
                InvokeCompleteMessage(0);
                break;
        }
    }

    /// <summary>
    /// Loops over the static playerNum, so playerControls must have at least that many entries.
    /// Passing false clears the marker and background on every player.
    /// </summary>
    public override void HighlightTurnPlayer(bool toLight)
    {
        for (int i = 0; i < AlvaraBaseGameControl.playerNum; i++)
        {
            Gizmos_PlayerControl control = playerControls[i];
            control.flag_turn.SetActive(toLight && i == turnSeat);
            // 高亮回合玩家
            control.image_bg.sprite = (toLight && i == turnSeat) ? playerBgSprites[1] : playerBgSprites[0];
        }
    }

    /// <summary>
    /// Turns the first child of each of the nine info and buff objects on or off. It is switched on
    /// during the local player's turn and off otherwise.
    /// </summary>
    void HighlightFlag(bool toLight)
    {
        this.flag_chooseNum.transform.GetChild(0).gameObject.SetActive(toLight);
        this.flag_searchNum.transform.GetChild(0).gameObject.SetActive(toLight);
        this.flag_orderNum.transform.GetChild(0).gameObject.SetActive(toLight);
        this.buff_forbidOrder.transform.GetChild(0).gameObject.SetActive(toLight);
        this.buff_forbidSearch.transform.GetChild(0).gameObject.SetActive(toLight);
        this.buff_freeBuildCard1Num.transform.GetChild(0).gameObject.SetActive(toLight);
        this.buff_buildCard2Minus1Ball.transform.GetChild(0).gameObject.SetActive(toLight);
        this.buff_buildOrderCardMinus1Ball.transform.GetChild(0).gameObject.SetActive(toLight);
        this.buff_buildSearchCardMinus1Ball.transform.GetChild(0).gameObject.SetActive(toLight);
    }

    /// <summary>
    /// Treats index 0 of gameOverBean.players as the winner. It plays the win sound when that
    /// player is the local user, or when meSeat is -1 and nobody local is seated. Each player's
    /// first skin URL is used as the avatar, so skinUrlList must not be empty.
    /// </summary>
    private void ShowGameOver(Gizmos_GameOverBean gameOverBean)
    {
        HighlightTurnPlayer(false);
        CancelCoverPlayers();
        List<PlayerGameResult> results = new List<PlayerGameResult>();
        for (int j = 0; j < gameOverBean.players.Count; j++)
        {
            Gizmos_PlayerBean playerBean = gameOverBean.players[j];
            if (j == 0)
            {
                if (playerBean.playerId == NetManager.Instance().userData.userid || meSeat == -1)
                {
                    audioPlayer.playSound(sound_win);
                }
                else
                {
                    audioPlayer.playSound(sound_fail);
                }
            }
            results.Add(new PlayerGameResult
            {
                userid = playerBean.playerId,
                sortnum = playerBean.sortnum,
                nickname = playerBean.nickname,
                avatarUrl = playerBean.skinUrlList[0],
                score = playerBean.AllScore,
                addExp = playerBean.exp,
                addGold = playerBean.gold,
                addStanding = playerBean.standings
            });
        }
        // The second argument is true only in Online or Watch mode. Continuing from the dialog
        // runs Btn_Continue_Click.
        CommonFunc.ShowGameOverDlg("Root/Canvas/RootScale", (mode == RunMode.Online || mode == RunMode.Watch), gameOverBean.useStep, results, gameOverBean.useTime, () =>
        {
            Btn_Continue_Click();
        });
    }

    /// <summary>
    /// Row i gets 5 minus i cards: row 1 gets 4, row 2 gets 3 and row 3 gets 2, so nine cards in
    /// all.
    /// </summary>
    void InvokeShowCards()
    {
        for (int i = 1; i < 4; i++)
        {
            for (int j = 0; j < 5 - i; j++)
            {
                AddACard(i, j);
            }
        }
    }

    /// <summary>
    /// Places six balls, indices 0 to 5, into the ball box.
    /// </summary>
    void InvokeShowBalls()
    {
        for (int i = 0; i < 6; i++)
        {
            AddABall(i);
        }
    }

    /// <summary>
    /// Closes every selection panel and hides the pull-ball controls and the four pull flags.
    /// </summary>
    public override void CancelSelfAction()
    {
        //取消自己的操作
        this.playerActionState = 0;
        this.chooseCardControl.CloseView();
        this.searchCardsControl.CloseView();
        this.showCardsBoardControl.CloseView();
        this.payBallsControl.CloseView();
        Btn_SubmitPullBalls.SetActive(false);
        Btn_CancelPullBalls.SetActive(false);
        this.pullStoneFlag[0].SetActive(false);
        this.pullStoneFlag[1].SetActive(false);
        this.pullStoneFlag[2].SetActive(false);
        this.pullStoneFlag[3].SetActive(false);
        // The pulled balls are returned to the local player's bean before the list is cleared.
        // Clearing first would lose them. This path needs a valid meSeat.
        foreach (int i in this.pullBalls)
        {
            playerControls[meSeat].playerBean.AddBall(i);
        }
        pullBalls.Clear();
        // Refreshes the local panel so the returned balls show.
        RefreshPlayerData(meSeat);
        Btn_FinishAction.SetActive(false);
    }

    public override AlvaraBaseMaster CreateSingleGameMaster()
    {
        // Builds a new Gizmos_Master on every call.
        return new Gizmos_Master();
    }

    public override string GetGiftViewPath()
    {
        // Uses the same canvas path that the game-over dialog is attached to.
        return "Root/Canvas/RootScale";
    }

    /// <summary>
    /// Finds the player by playerId and converts that player's head icon position to screen space
    /// with MainCamera. Returns Vector3.zero when no player has that id.
    /// </summary>
    public override Vector3 GetAimPisitionFromUserId(int userId)
    {
        foreach (Gizmos_PlayerControl playerControl in playerControls)
        {
            if(playerControl.playerBean.playerId == userId)
            {
                return MainCamera.WorldToScreenPoint(playerControl.image_headIcon.transform.position);
            }
        }
        return Vector3.zero;
    }
}
