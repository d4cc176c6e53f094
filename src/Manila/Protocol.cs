using UnityEngine;

namespace Manila{
/// <summary>
/// Manila game server message codes. A rejoin's GameAllData.action is one of these codes and is
/// replayed as a message with a rebuilt body (MNL_MainGame.GameRestore): 7 the game's init, 8-10
/// the director bid, 11 the stock purchase, 22/24/26 the steps that take a "position" (navigator,
/// pirate boarding, pirate robbery), 28 the dice roll. The client sends its actions with the code
/// of the matching *_COMPLETE / *_FINISH message.
/// </summary>
public class Protocol
{
	public const int TYPE_MNL_GAME_START = 6;					//游戏开始
	public const int TYPE_MNL_GAME_INIT = 7;					//游戏初始化
	public const int TYPE_MNL_BID_DIRECTOR_START = 8;			//船长竞投开始
	public const int TYPE_MNL_BID_DIRECTOR_FINISH = 9;			//船长竞投结束
	public const int TYPE_MNL_BID_DIRECTOR_COMPLETE = 10;		//船长竞投完成
	public const int TYPE_MNL_BUY_STOCK_START = 11;				//购买股票开始
	public const int TYPE_MNL_BUY_STOCK_COMPLETE = 12;			//购买股票完成
	public const int TYPE_MNL_SELECT_STOCK_START = 13;			//选择货物开始
	public const int TYPE_MNL_SELECT_STOCK_COMPLETE = 14;		//选择货物完成
	public const int TYPE_MNL_SET_SHIP_POINT_START = 15;		//选择航点开始
	public const int TYPE_MNL_SET_SHIP_POINT_COMPLETE = 16;		//选择航点完成
	public const int TYPE_MNL_PUT_PARTNER_START = 17;			//放置伙伴开始
	public const int TYPE_MNL_PUT_PARTNER_COMPLETE = 18;		//放置伙伴完成
	public const int TYPE_MNL_LOAN_START = 19;					//请求贷款
	public const int TYPE_MNL_LOAN_COMPLETE = 20;				//贷款完成通知
	public const int TYPE_MNL_NAVIGATOR_MOVESHIP_START = 22;	//领航员移动船开始
	public const int TYPE_MNL_NAVIGATOR_MOVESHIP_COMPLETE = 23;	//领航员移动船完成
	public const int TYPE_MNL_PIRATE_STARTBOARD = 24;			//海盗开始登船
	public const int TYPE_MNL_PIRATE_BOARDCOMPLETE = 25;		//海盗登船完成
	public const int TYPE_MNL_PIRATE_STARTROBBERY = 26;			//海盗开始抢劫
	public const int TYPE_MNL_PIRATE_ROBBERYCOMPLETE = 27;		//海盗抢劫完成
	public const int TYPE_MNL_ROCK_DICE_START = 28;				//摇骰子开始
	public const int TYPE_MNL_UI_GAMEROUNDOVER = 29;			//回合结算
	public const int TYPE_MNL_UI_GAMEOVER = 125;				//游戏结束 (the platform's game over code)
	// The room's own codes: a data sync (also what the client sends to ask for one) and a room
	// players refresh.
	public const int TYPE_MNL_GAME_SYNDATA = (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_DATA_SYNC;			//游戏信息同步
	public const int TYPE_MNL_ROOM_FLUSH_PLAYERS = (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_FLUSH_ROOMPLAYERS;	//刷新房间玩家信息
}
}
