/*
 * Abstract game master that runs turn order, a per-turn countdown and message routing for a room,
 * with all output going through callback_SendMsg. StartMaster calls the subclass init hooks,
 * stamps the start time and picks a random first seat. TurnNowPlayer then arms the countdown
 * (online only) and schedules AutoAction for robots, while ToNextSeat advances the seat and counts
 * full rounds. ReceiveMessage decodes a JSON envelope and dispatches on its code. Timer ticks and
 * Delay callbacks are posted to a captured SynchronizationContext when one exists, and
 * DestroyMater raises needDestroy so pending Delay actions are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Threading;
using LitJson;

public abstract class AlvaraBaseMaster
{
    /// <summary>
    /// Defaults to online, which enables the countdown timer and the random robot delay.
    /// </summary>
    public int mode = Mode_Online;
    public const int Mode_Single = 1;
    public const int Mode_Online = 2;

    /// <summary>
    /// Seconds an online player gets for a turn; copied into leftTime by TurnNowPlayer.
    /// </summary>
    public int actionTime;

    public int playerNum;

    //发送消息回调
    public Action<string> callback_SendMsg;

    /// <summary>
    /// Checked by Delay when its action is due; once true, scheduled actions are skipped.
    /// </summary>
    public bool needDestroy;

    //步数   
    public int stepCount;

    public DateTime startTime;

    public int startSeat;
    public int nowSeat;

    /// <summary>
    /// Holds one of the PlayerActionState_* values below.
    /// </summary>
    public int playerActionState;

    public const int PlayerActionState_Wait = 0;
    public const int PlayerActionState_Turn = 1;
    public const int PlayerActionState_TimeOut = 2;

    /// <summary>
    /// Countdown in timer ticks; StopTimer sets it to 0.
    /// </summary>
    public int leftTime;

    //发送Timer线程
    public Timer timer;

    //主线程 SynchronizationContext
    public SynchronizationContext mainThreadSynContext;

    public bool nowIsRobot;

    public bool isGameOver;

    /// <summary>
    /// Starts at -1.
    /// </summary>
    public int gameOverSeat = -1;

    public abstract void InitPlayers(List<AlvaraBasePlayerBean> players);
    /** 初始化游戏数据*/
    public abstract void InitGameData();
    /** 通知开始游戏 仅仅需要通知玩家，不用AI测试 断线恢复情况*/
    public abstract void StartGame();
    /** 刷新玩家信息*/
    public abstract void RefreshPlayers(List<AlvaraBasePlayerBean> players);
    /** 玩家未操作，强制服务器操作*/
    public abstract void AutoAction();
    /** 服务器接收玩家的action消息*/
    public abstract void ReceivePlayerActionMessage(string jsonString);
    /** 玩家请求恢复游戏*/
    public abstract void ReceiveRequestRecoverMessage(int playerId);
    /** 获取玩家分数数据*/
    public abstract List<AlvaraJaveOrderPlayerBean> GetPlayersCompareData();
    /** 显示接收到了消息*/
    public abstract string GetMasterName();
    /** 获取玩家数据*/
    public abstract List<AlvaraBasePlayerBean> GetPlayersInfo();
    /** 获取结算界面数据*/
    public abstract string GetGameOverBodyJsonString(List<AlvaraJavaGameOverPlayerBean> playerAddsBean, AlvaraBaseGameOverBean gameOverBean);

    /** 强制重置行动*/
    public abstract void ResetNowPlayerAction();

    //====================通用方法=========================================
    public void StartMaster(List<AlvaraBasePlayerBean> players)
    {
        // Must be set before the hooks and before the seat draw, which uses it as the exclusive
        // upper bound.
        playerNum = players.Count;

        //=================第零步： 初始化Game Master==========================
        //初始化game master
        InitPlayers(players);

        //初始化游戏控制器基础数据
        InitGameData();

        startTime = DateTime.UtcNow;

        //随机选择开局玩家
        startSeat = RandomInt(0, playerNum);
        // startSeat is in [0, playerNum) because RandomInt's upper bound is exclusive.
        nowSeat = startSeat;

        //Game Master
        StartGame();

    }



    /** 到下一个玩家*/
    public void ToNextSeat()
    {

        // Runs before the seat moves, so the subclass clears the state of the player whose turn is
        // ending.
        ResetNowPlayerAction();

        //step信息
        if (startSeat == 0)
        {
            // A round is counted when the seat just before startSeat in cyclic order finishes. For
            // example, with 4 players and startSeat 0 it counts on leaving seat 3.
            if (nowSeat == playerNum - 1)
            {
                stepCount += 1;
            }
        }
        else
        {
            // With 4 players and startSeat 2, stepCount rises when play passes from seat 1 back to
            // seat 2.
            if (nowSeat == startSeat - 1)
            {
                stepCount += 1;
            }
        }

        // Wraps to seat 0 after the last seat.
        nowSeat += 1;
        if (nowSeat == playerNum)
        {
            nowSeat = 0;
        }
    }

    /** 轮到当前玩家*/
    public void TurnNowPlayer(AlvaraBasePlayerBean thePlayer)
    {
        nowIsRobot = thePlayer.isrobot;

        playerActionState = PlayerActionState_Turn;

        //timer  仅居家模式有
        if (mode == Mode_Online)
        {
            // Offline players get 10 ticks instead of actionTime.
            leftTime = thePlayer.offLine ? 10 : actionTime;

            StartTimer();
        }

        //是AI
        if (nowIsRobot == true)
        {
            //单机版服务器立即机器人操作
            int time = 2;

            //如果是居家版 机器人延迟2-5秒操作
            if (mode == Mode_Online)
            {
                // Upper bound exclusive, so online robots wait 2, 3 or 4 seconds; in single mode
                // they wait 2.
                time = RandomInt(2, 5);
            }

            // The robot's move comes from this delayed call, which is why the timeout path skips
            // AutoAction for robots.
            Delay(time, () =>
            {
                AutoAction();
            });
        }
    }

    /** 服务器 接收 处理消息*/
    public void ReceiveMessage(string msg)
    {
        // The envelope's body is itself a string, often nested JSON, decoded per code below.
        AlvaraBaseMessageBean baseBean = JsonMapper.ToObject<AlvaraBaseMessageBean>(msg);

        //状态码
        int code = baseBean.code;
        switch (code)
        {
            // 301 carries a player action in its body.
            case 301:
                ReceivePlayerActionMessage(baseBean.body);
                break;
            case 302:
                // The body must be a plain integer player id, otherwise int.Parse throws.
                ReceiveRequestRecoverMessage(int.Parse(baseBean.body));
                break;
            // 122 stops the master, then reports scores with code 121.
            case 122:
                DestroyMater();
                SendGameOverMsgToServer();
                break;
            // 123 stops the master and decodes the final results from the body.
            case 123:
                DestroyMater();
                //自己游戏结束，发送结果给服务器
                AlvaraJavaGameOverBean goBean = JsonMapper.ToObject<AlvaraJavaGameOverBean>(baseBean.body);
                List<AlvaraJavaGameOverPlayerBean> playerAddsBean = goBean.gameresults;
                // Sends code 125 with the elapsed whole seconds since StartMaster, computed as
                // (UtcNow.Ticks - startTime.Ticks) / 10,000,000, so 95.7 s becomes 95. It also
                // carries stepCount.
                SendGameOverMsg(playerAddsBean);
                break;
            //客户端恢复游戏
            case 131:

                //通用规则
                Dictionary<string, object> room_data = new Dictionary<string, object>();
                // 131 answers with a 132 envelope whose body is a JSON string of the master name
                // and each player's id, online flag and robot flag.
                room_data.Add("mastername", GetMasterName());

                //玩家信息
                List<AlvaraBasePlayerBean> playerInfos = GetPlayersInfo();
                List<Dictionary<string, object>> synchroPlays = new List<Dictionary<string, object>>();
                foreach (AlvaraBasePlayerBean player in playerInfos)
                {
                    synchroPlays.Add(new Dictionary<string, object>
                    {
                        { "userid", player.playerId},
                        { "isonline",!player.offLine},
                        { "isrobot",player.isrobot}
                    });
                }
                room_data.Add("synchroPlay", synchroPlays);

                //游戏相关数据
                Dictionary<string, object> recover_data_obj = new Dictionary<string, object>();
                recover_data_obj.Add("code", 132);
                // room_data is serialized separately, so the body is a JSON string inside the
                // outer JSON.
                recover_data_obj.Add("body", JsonMapper.ToJson(room_data));

                //发送信息
                SendMessage(JsonMapper.ToJson(recover_data_obj));

                //恢复游戏，如果游戏结束发送结算信息
                if (isGameOver)
                {
                    // A client that recovers after the game ended is also sent the score data.
                    SendGameOverMsgToServer();
                }
                break;
        }
    }

    /** 发送pd游戏结束信息 --给服务器查分数*/
    public void SendGameOverMsgToServer()
    {
        //发送结束数据---给服务器查分数

        Dictionary<string, object> sendData = new Dictionary<string, object>();

        // Code 121 carries the subclass's compare data as a JSON string body.
        sendData.Add("code", 121);
        sendData.Add("body", JsonMapper.ToJson(GetPlayersCompareData()));

        Dictionary<string, object> sendString = sendData;

        SendMessage(JsonMapper.ToJson(sendString));
    }

    /** 发送结算信息*/
    public void SendGameOverMsg(List<AlvaraJavaGameOverPlayerBean> playerAddsBean)
    {
        //构建数据
        AlvaraBaseGameOverBean gameOverBean = new AlvaraBaseGameOverBean()
        {
            useTime = (int)((DateTime.UtcNow.Ticks - startTime.Ticks) / 10000000),
            useStep = stepCount,
        };

        //构建结构数据
        AlvaraBaseMessageBean baseGameOverMsg = new AlvaraBaseMessageBean()
        {
            code = 125,
            fromserver = true,
            body = GetGameOverBodyJsonString(playerAddsBean, gameOverBean),
            datarecord = true
        };

        //发送统一规则的结算信息
        SendMessage(JsonMapper.ToJson(baseGameOverMsg));
    }

    //====================================================================
    //工具方法
    //====================================================================

    /** 根据时间随机*/
    public int RandomInt(int startNUm, int endOutNum, int seedChanger = 0)
    {

        //获得时间
        long time = System.DateTime.UtcNow.Ticks;
        // Trailing zero digits are stripped, so ticks ending in …4500 reduce to …45.
        while (time % 10 == 0)
        {
            time /= 10;
        }

        //调整随机数的宽度
        System.Random ran = new System.Random((int)(time % 10) + seedChanger);
        // The seed is the last nonzero tick digit (1–9) plus seedChanger; in the …45 example that
        // is 5 + seedChanger. Calls made with the same digit and seedChanger return the same
        // value.
        return ran.Next(startNUm, endOutNum);
    }

    /** 列表整体打乱*/
    public List<T> RandomChange<T>(List<T> theList)
    {
        // Swaps every index with a position drawn by RandomInt, using i as seedChanger so each
        // step gets a different seed.
        for (int i = 0; i < theList.Count; i++)
        {
            T temp = theList[i];
            int otherRan = RandomInt(0, theList.Count, i);
            theList[i] = theList[otherRan];
            theList[otherRan] = temp;
        }
        // The list is changed in place, and the same instance is returned.
        return theList;
    }

    /// <summary>
    /// The timer fires at once, then every 1000 ms. Timeout comes at -2, so leftTime 10 times out
    /// on the twelfth tick, about 11 s after start. mainThreadSynContext is captured here or by
    /// Delay, whichever runs first; ticks are posted to it.
    /// </summary>
    public void StartTimer()
    {
        // Whichever of StartTimer or Delay runs first captures the context, so the first call
        // should come from the main thread if callbacks are to run there.
        if (mainThreadSynContext == null)
        {
            mainThreadSynContext = SynchronizationContext.Current;
        }

        // Built once and then reused; leftTime is not reset here, so callers set it first.
        if (timer == null)
        {
            //发送消息
            timer = new Timer((state) =>
            {
                //子线程 跳转到主线程
                if (mainThreadSynContext != null)
                {
                    //主线程 切换
                    mainThreadSynContext.Post((value) =>
                    {

                        leftTime -= 1;

                        // Also reached by a player who acts slowly while offline, after 10 ticks.
                        if (leftTime == -2)
                        {
                            playerActionState = PlayerActionState_TimeOut;

                            // Pauses the timer and sets leftTime to 0 before the forced action
                            // runs.
                            StopTimer();

                            //拦截 AI 强制计算
                            if (nowIsRobot == false)
                            {
                                // Human turns are forced here, and robot turns are left to the
                                // Delay scheduled in TurnNowPlayer.
                                AutoAction();
                            }

                        }

                    }, null);
                }
                else
                {

                    // Without a captured context, this runs on the timer's pool thread.
                    leftTime -= 1;

                    if (leftTime == -2)
                    {
                        playerActionState = PlayerActionState_TimeOut;

                        StopTimer();

                        //拦截 AI 强制计算
                        if (nowIsRobot == false)
                        {
                            AutoAction();
                        }

                    }

                }

            }, null, 0, 1000);
        }
        else
        {
            // Restarts the existing timer with an immediate first tick.
            timer.Change(0, 1000);
        }
    }

    public void StopTimer()
    {
        // Zeroed so a stopped countdown never reads as time remaining.
        leftTime = 0;
        if (timer != null)
        {
            // Disables the timer (-1 due time) but keeps the instance for the next StartTimer.
            timer.Change(-1, 0);
        }
    }

    /** 线程延时方案 --切换到主线程中*/
    public void Delay(float delay, Action action)
    {
        //第一次建立
        if (mainThreadSynContext == null)
        {
            // Captured on the calling thread; see StartTimer for the shared rule.
            mainThreadSynContext = SynchronizationContext.Current;
        }

        //创建子线程处理
        ThreadPool.QueueUserWorkItem((state) =>
        {

            // Blocks a pool thread for the delay, truncated to whole milliseconds, so 2.5 becomes
            // 2500 ms.
            System.Threading.Thread.Sleep((int)(delay * 1000));

            //如果当前子线程在主线程外
            if (mainThreadSynContext != null)
            {
                //主线程切换
                mainThreadSynContext.Post((value) =>
                {

                    // needDestroy is read when the action is due, so a DestroyMater after
                    // scheduling still cancels it.
                    if (needDestroy == false && action != null)
                    {
                        action();
                    }

                }, null);

            }
            else
            {
                // Without a context, the action runs on the pool thread.
                if (needDestroy == false && action != null)
                {
                    action();
                }
            }
        });
    }

    /** 发送消息*/
    public void SendMessage(string msg)
    {

        // Messages are dropped when no callback is set.
        if (callback_SendMsg != null)
        {
            callback_SendMsg(msg);
        }
    }

    //action向服务器发送消息
    public void SendMessage(int code, string body)
    {
        // Wraps code and body in the standard envelope, marked as coming from the server and to be
        // recorded.
        AlvaraBaseMessageBean actionBean = new AlvaraBaseMessageBean()
        {
            fromserver = true,
            datarecord = true,
            code = code,
            body = body
        };

        SendMessage(JsonMapper.ToJson(actionBean));
    }

    /** 发送踢人消息*/
    public void KickPlayer(int playerId)
    {

        //踢人
        Dictionary<string, object> data_kick = new Dictionary<string, object>();
        // Kick notice, code 130, with the player id as a string body.
        data_kick.Add("code", 130);
        data_kick.Add("body", playerId.ToString());
        data_kick.Add("fromserver", true);

        Dictionary<string, object> sendString_kick = data_kick;

        SendMessage(JsonMapper.ToJson(sendString_kick));
    }

    /** 强平Action*/
    public void ActionError(int playerId)
    {
        // Only sent online; in single mode it does nothing.
        if (mode == Mode_Online)
        {
            Dictionary<string, object> data_actionErro = new Dictionary<string, object>();
            //code = 500
            data_actionErro.Add("code", 500);
            data_actionErro.Add("body", playerId.ToString());//被强平者
            data_actionErro.Add("fromserver", true);

            Dictionary<string, object> sendString_actionErro = data_actionErro;

            SendMessage(JsonMapper.ToJson(sendString_actionErro));
        }
    }

    public void DestroyMater()
    {
        // Set first so Delay callbacks already queued see it and skip their action.
        needDestroy = true;

        // The timer is disposed and nulled, so a later StartTimer would build a new one.
        if (timer != null)
        {
            timer.Change(0, -1);
            timer.Dispose();
            timer = null;
        }
    }


}
