/*
 * Routes Manila game messages from the server to a callback object. The constructor finds the
 * scene object named "Game" and registers its MNL_MainGame component as the callback.
 * RecvMessageInGame checks that the scene is ready, parses the JSON body for each protocol code
 * and calls the matching callback method. A message can be stored with SetDelayRecvMessage and
 * dispatched later, and GetReplayMessageDelayTime gives the pause in seconds for each code.
 * DataSync and RefreshMembersInRoom forward into the same paths, and ReceiveGift starts gift
 * animations on scene objects.
 */
using System;
using System.Collections.Generic;
using Manila;
using UnityEngine;
using LitJson;

public class NetRecvMsgManila : NetRecvMsgBase
{
	/// <summary>
	/// Receives every parsed message. While it is null, RecvMessageInGame returns before parsing
	/// anything, so messages are dropped rather than queued.
	/// </summary>
	private NetRecvMsgManilaCallback recvMessageCallback;
	/// <summary>
	/// Holds one message for later dispatch. It is only overwritten, never cleared here, so calling
	/// RecvMessageInGame() twice dispatches the same message twice.
	/// </summary>
	public MessageBaseBean msg;


	//设置网络消息回调
	public void setNetRecvMessageCallback(NetRecvMsgManilaCallback recvMessageCallback)
	{
		this.recvMessageCallback = recvMessageCallback;
	}

	/// <summary>
	/// Only stores the message. Nothing is dispatched until the parameterless RecvMessageInGame is
	/// called.
	/// </summary>
	public void SetDelayRecvMessage(MessageBaseBean msg)
	{
		this.msg = msg;
	}
	
	/// <summary>
	/// Dispatches the stored message with empty message text. It does nothing if no message has
	/// been stored yet.
	/// </summary>
	public void RecvMessageInGame()
	{
		if (msg != null) {
			RecvMessageInGame ("", msg);
		}
	}

	//处理服务器返回信息
	public override void RecvMessageInGame(string message,MessageBaseBean msg)
	{
		JsonData recvData = null;
		// Until MNL_MainGame.gameScenceFine is set, for example by ResetBeforeLoadManila, only
		// sync messages get through. All other codes are discarded, not buffered.
		if (!MNL_MainGame.gameScenceFine && msg.code != Protocol.TYPE_MNL_GAME_SYNDATA) {
			return;
		}
		
		if (recvMessageCallback == null)
		{
			return;
		}

		switch (msg.code)
		{
			case Protocol.TYPE_MNL_GAME_START:  //游戏开始
				CommonFunc.ShowMessage("游戏开始");
				break;
			case Protocol.TYPE_MNL_GAME_INIT:   //游戏初始化
			{
				// The game-init body is deserialized directly into InitGameData and passed on
				// whole.
				recvData = JsonMapper.ToObject(msg.body);
				InitGameData body = JsonMapper.ToObject<InitGameData>(msg.body);
					
				recvMessageCallback.OnRecvInitPlayerInfoData(body);
				break;
			}
			case Protocol.TYPE_MNL_BID_DIRECTOR_START://船长竞投开始
			{

				recvData = JsonMapper.ToObject(msg.body);
				// The timeout comes from the body when a "timeout" key exists; otherwise it falls
				// back to the seat's default. For example, {"seatnum":2,"price":5} gives a timeout
				// of MNL_MainGame.GetPlayerActionTimeout(2). The other "start" cases below use the
				// same fallback.
				recvMessageCallback.OnRecvBidDirectorPlayerStart((int)recvData["seatnum"], (int)recvData["price"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));

                break;
			}
			case Protocol.TYPE_MNL_BID_DIRECTOR_FINISH://船长竞投结束
			{

				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvBidDirectorPlayerFinish( (int)recvData["seatnum"], (int)recvData["price"]);

				break;
			}
			case Protocol.TYPE_MNL_BID_DIRECTOR_COMPLETE://船长竞投完成
			{

				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvBidDirectorComplete( (int)recvData["seatnum"],  (int)recvData["price"]);

				break;
			}

			case Protocol.TYPE_MNL_BUY_STOCK_START://购买股票开始
			{
				
				recvData = JsonMapper.ToObject(msg.body);
				// The "stocks" array is written back to JSON text and parsed again, so it can be
				// mapped into a typed List<StockData>.
				recvMessageCallback.OnRecvBuyStockStart(
                    (int)recvData["seatnum"],
					JsonMapper.ToObject<List<StockData>>(recvData["stocks"].ToJson()),
					recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));

				break;
			}
			case Protocol.TYPE_MNL_BUY_STOCK_COMPLETE://购买股票完成
			{

				recvData = JsonMapper.ToObject(msg.body);
				// The explicit LitJson casts need "flag" to be a JSON integer and "isskip" a JSON
				// boolean.
				recvMessageCallback.OnRecvBuyStockComplete( (int)recvData["seatnum"], (int)recvData["flag"], (bool)recvData["isskip"]);
				break;
			}

			case Protocol.TYPE_MNL_SELECT_STOCK_START://选择货物开始
			{
				
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvSelectStockStart( (int)recvData["seatnum"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));

				break;
			}
			case Protocol.TYPE_MNL_SELECT_STOCK_COMPLETE://选择货物完成
			{
				recvData = JsonMapper.ToObject(msg.body);
				// "goods" must be a JSON array of integers, which becomes an int[].
				recvMessageCallback.OnRecvSelectStockComplete((int)recvData["seatnum"], JsonMapper.ToObject<int[]>(recvData["goods"].ToJson()));
				break;
			}
			case Protocol.TYPE_MNL_SET_SHIP_POINT_START://选择航点开始
			{

				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvSetShipPointStart((int)recvData["seatnum"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));
				
				break;
			}
			case Protocol.TYPE_MNL_SET_SHIP_POINT_COMPLETE://选择航点完成
			{
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvSetShipPointComplete((int)recvData["seatnum"], JsonMapper.ToObject<int[]>(recvData["steps"].ToJson()));
				break;
			}
			case Protocol.TYPE_MNL_PUT_PARTNER_START://放置伙伴开始
			{

				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvPutPartnerStart((int)recvData["seatnum"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));
				
				break;
			}
			case Protocol.TYPE_MNL_PUT_PARTNER_COMPLETE://放置伙伴完成
			{
				recvData = JsonMapper.ToObject(msg.body);
				// All four fields are required: seatnum, isskip, position and costcoin.
				recvMessageCallback.OnRecvPutPartnerComplete((int)recvData["seatnum"], (bool)recvData["isskip"], (int)recvData["position"], (int)recvData["costcoin"]);
				break;
			}

			case Protocol.TYPE_MNL_ROCK_DICE_START://摇骰子开始
			{
				recvData = JsonMapper.ToObject(msg.body);

				// If the body has no "nums" key, the dice-start message is ignored and the
				// callback is not called.
				if( recvData.Keys.Contains("nums"))
					recvMessageCallback.OnRecvRockDiceStart( JsonMapper.ToObject<int[]>(recvData["nums"].ToJson()));
				
				break;
			}
			case Protocol.TYPE_MNL_LOAN_COMPLETE:   //贷款完成通知
			{
				
				// The whole body is one PlayerInfoData object, with no wrapper.
				recvMessageCallback.OnRecvLoanComplete(JsonMapper.ToObject<PlayerInfoData>(msg.body));
				break;
			}
			case Protocol.TYPE_MNL_NAVIGATOR_MOVESHIP_START://领航员移动船开始;
			{
				
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnNavigatorMoveShipStart((int)recvData["seatnum"], (int)recvData["position"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));
				
				break;
			}
			case Protocol.TYPE_MNL_NAVIGATOR_MOVESHIP_COMPLETE://领航员移动船完成;
			{
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnNavigatorMoveShipComplete((int)recvData["seatnum"], JsonMapper.ToObject<int[]>(recvData["steps"].ToJson()));
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_STARTBOARD://海盗开始登船;
			{
				
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvPirateStartBoard((int)recvData["seatnum"], (int)recvData["position"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));
				
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_BOARDCOMPLETE://海盗登船完成;
			{
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvPirateBoardComplete( (int)recvData["seatnum"], (int)recvData["position"], (int)recvData["toposition"], (bool)recvData["isboarding"]);
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_STARTROBBERY://海盗开始抢劫;
			{
				
				recvData = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvPirateStartRobbery( (int)recvData["seatnum"], (int)recvData["position"],
                    recvData.Keys.Contains("timeout") ? (int)recvData["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)recvData["seatnum"]));

				break;
			}
			case Protocol.TYPE_MNL_PIRATE_ROBBERYCOMPLETE://海盗抢劫完成;
			{
				recvData = JsonMapper.ToObject(msg.body);
				// The "ships" JSON object becomes a map from key strings to booleans, which is
				// passed to the callback as-is.
				Dictionary<string, bool> shipsToPirate = JsonMapper.ToObject<Dictionary<string, bool>>(recvData["ships"].ToJson());
				
				recvMessageCallback.OnRecvPirateRobberyComplete((int)recvData["seatnum"], shipsToPirate);
				break;
			}
		case Protocol.TYPE_MNL_UI_GAMEROUNDOVER:
			recvData = JsonMapper.ToObject(msg.body);
			List<PlayerScore> body1 = null;
			// An empty body sends a null score list to the callback instead of an empty one.
			if (!msg.body.Equals(""))
			{
				body1 = JsonMapper.ToObject<List<PlayerScore>>(msg.body);
			}
			
			recvMessageCallback.OnRecvGameRoundOver(body1);
			
			break;
		case Protocol.TYPE_MNL_UI_GAMEOVER:

			recvData = JsonMapper.ToObject(msg.body);
			// The body is a top-level JSON array of game-over entries.
			List<MNL_GameOverData> gameOverData = JsonMapper.ToObject<List<MNL_GameOverData>>(msg.body); ;
				
			recvMessageCallback.OnRecvGameOver(gameOverData);

            break;

        case Protocol.TYPE_MNL_GAME_SYNDATA://游戏信息同步
        {
								
			recvData = JsonMapper.ToObject(msg.body);
			GameAllData gameData = null;
			// Without a "gameinfo" key, the callback is still called, but with null game data.
			// This case is also the only one that passes the readiness check at the top.
			if (recvData.Keys.Contains("gameinfo"))
			{
				gameData = JsonMapper.ToObject<GameAllData>(msg.body);
			}

			recvMessageCallback.OnRecvDataSyn(gameData);
							
			break;
		}

		// This code is accepted but does nothing here. Room refreshes arrive through
		// RecvFlushRoomPlayers instead.
		case Protocol.TYPE_MNL_ROOM_FLUSH_PLAYERS://刷新房间玩家信息;
			break;
		}
		
	}


	/// <summary>
	/// Does nothing when no callback is registered.
	/// </summary>
	public void RecvFlushRoomPlayers()
	{
		if (recvMessageCallback != null)
		{
			recvMessageCallback.OnRecvFlushRoomPlayers();
		}
	}


	/// <summary>
	/// Returns how many seconds to wait after a message of this code during delayed dispatch, and 0
	/// for any code not listed. Most "start" phases wait 4 and "complete" phases 2 or 3.
	/// PUT_PARTNER_COMPLETE waits 4, and GAMEROUNDOVER waits the longest at 12.
	/// </summary>
	public float GetReplayMessageDelayTime(int code)
	{
		float delayTime = 0;
		switch (code)
		{
			case Protocol.TYPE_MNL_GAME_START:  //游戏开始
			case Protocol.TYPE_MNL_GAME_INIT:   //游戏初始化
			{
				delayTime = 2;
				break;
			}
			case Protocol.TYPE_MNL_BID_DIRECTOR_START://船长竞投开始
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_BID_DIRECTOR_FINISH://船长竞投结束
			{
				delayTime = 0.5f;
				break;
			}
			case Protocol.TYPE_MNL_BID_DIRECTOR_COMPLETE://船长竞投完成
			{
				delayTime = 2;
				break;
			}

			case Protocol.TYPE_MNL_BUY_STOCK_START://购买股票开始
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_BUY_STOCK_COMPLETE://购买股票完成
			{
				delayTime = 2;
				break;
			}

			case Protocol.TYPE_MNL_SELECT_STOCK_START://选择货物开始
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_SELECT_STOCK_COMPLETE://选择货物完成
			{
				delayTime = 2;
				break;
			}
			case Protocol.TYPE_MNL_SET_SHIP_POINT_START://选择航点开始
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_SET_SHIP_POINT_COMPLETE://选择航点完成
			{
				delayTime = 2;
				break;
			}
			case Protocol.TYPE_MNL_PUT_PARTNER_START://放置伙伴开始
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_PUT_PARTNER_COMPLETE://放置伙伴完成
			{
				delayTime = 4;
				break;
			}

			case Protocol.TYPE_MNL_ROCK_DICE_START://摇骰子开始
			{
				delayTime = 9;  //等动画完成;
				break;
			}
			case Protocol.TYPE_MNL_LOAN_COMPLETE:   //贷款完成通知
			{
				delayTime = 2;
				break;
			}

			case Protocol.TYPE_MNL_NAVIGATOR_MOVESHIP_START://领航员移动船开始;
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_NAVIGATOR_MOVESHIP_COMPLETE://领航员移动船完成;
			{
				delayTime = 3;
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_STARTBOARD://海盗开始登船;
			{
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_BOARDCOMPLETE://海盗登船完成;
			{
				delayTime = 3;
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_STARTROBBERY://海盗开始抢劫;
			{	
				delayTime = 4;
				break;
			}
			case Protocol.TYPE_MNL_PIRATE_ROBBERYCOMPLETE://海盗抢劫完成;
			{
				delayTime = 3;
				break;
			}
			case Protocol.TYPE_MNL_UI_GAMEROUNDOVER:
				delayTime = 12;
				break;
			case Protocol.TYPE_MNL_UI_GAMEOVER:
				delayTime = 3;
				break;
			
			
			default:
				break;
		}
        return delayTime;
    }

    /// <summary>
    /// Ignores message and jsonData and dispatches msg through the normal path. A sync code
    /// therefore reaches the callback even before the scene is ready.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        RecvMessageInGame("", msg);
    }
    
    /// <summary>
    /// Forwards to RecvFlushRoomPlayers, which calls the callback only if one is set.
    /// </summary>
    public override void RefreshMembersInRoom()
    {
        RecvFlushRoomPlayers();
    }

    /// <summary>
    /// A null argument is ignored. If the gift's userid matches the local user, the send animation
    /// runs on the GiftDlg under Canvas/ImageGift. Otherwise the receive animation runs on
    /// MNL_MainGame under "Game". Any missing object or component skips the animation without
    /// error.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData) {
		if (receiveGiftData == null)
			return;
		if (receiveGiftData.userid == NetManager.Instance().userData.userid)
		{
            //其他人的请求自己发送礼物
			
            GameObject giftWindow = GameObject.Find("Canvas/ImageGift");

            if (giftWindow != null)
            {
                GiftDlg giftDlg = giftWindow.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    giftDlg.StartManilaSendGiftAnim(receiveGiftData);
                }
            }
        }
        else
        {
            //收到其他人的礼物
            GameObject game = GameObject.Find("Game");
			if (game != null)
            {
                MNL_MainGame manila = game.GetComponent<MNL_MainGame>();
                if (manila != null)
                {
                    manila.PlayManilaGiftAnim(receiveGiftData);
                }
            }
		}

	}
	
	/// <summary>
	/// Nothing needs to happen here for this game when its scene finishes loading.
	/// </summary>
	public override void GameSceneLoadComplete() {

	}
	
	/// <summary>
	/// Sets the run mode and marks the scene as ready before Manila loads, so later messages pass
	/// the check in RecvMessageInGame.
	/// </summary>
	public static void ResetBeforeLoadManila(RunMode mode) {
		MNL_MainGame.mode = mode;
		MNL_MainGame.gameScenceFine = true;
	}	


    /// <summary>
    /// Uses Unity's GameObject.Find, which only finds active objects. If "Game" or its MNL_MainGame
    /// component is absent, the callback stays null and every message is dropped until
    /// setNetRecvMessageCallback is called.
    /// </summary>
    public NetRecvMsgManila()
    {
	    GameObject obj = GameObject.Find("Game");
	    if (obj != null)
	    {
		    MNL_MainGame mainGame = obj.GetComponent<MNL_MainGame>();
		    if (mainGame != null)
		    {
			    setNetRecvMessageCallback(mainGame);
		    }
	    }

    }
}
