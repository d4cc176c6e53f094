/*
 * Integer message codes for the Saboteur game: the 1900 range covers game start, turns, actions,
 * treasure display and score, and the 1990 range covers countdown timing and game info.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    public class MsgCode_Saboteur
    {
        public const int START = 1900; //游戏开始
        public const int PLAYER_RECV_START_TURN = 1901; //玩家接收到出牌消息
        public const int PLAYER_SEND_ACTION = 1902; //玩家发送操作

        public const int PLAYER_RECV_ACTION = 1903; // 玩家接收到操作

        public const int SHOW_TREASURE = 1904; //显示宝藏广播
        public const int SCORE = 1905; //游戏分数
        public const int TIMENUM = 1990; //倒计时
        public const int GAME_INFO = 1991; //游戏信息
        public const int STOPTIME = 1992; //结束倒计时
    }
}
