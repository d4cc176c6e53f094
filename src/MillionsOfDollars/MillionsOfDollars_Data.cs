/*
 * A lazily created singleton holds one match's state: mode, player count, own seat, per-player
 * data, role pools, game state, round and round target. Panels read it through Instance(), for
 * example playerDataList[myIndex] for the local player's savings and threat cards. It also maps
 * the GameState and PlayerState enum values, the send choices and the unset markers to int
 * constants, because the state fields are stored as plain ints.
 */
namespace MillionsOfDollars {
using System.Collections.Generic;
using UnityEngine;

    //游戏内pleasure数据;
    public class MillionsOfDollars_Data
    {
        private static MillionsOfDollars_Data instance;
        /// <summary>
        /// Creates the object on the first call and returns that same object on every later call.
        /// </summary>
        public static MillionsOfDollars_Data Instance()
        {
            if (instance == null)
            {
                instance = new MillionsOfDollars_Data();
            }
            return instance;
        }
        //模式;
        public RunMode runMode;
        //人数;
        public int playerCount;
        //自己的index
        public int myIndex;

        /// <summary>
        /// Indexed by seat, so myIndex and the panels' clickIndex and toIndex all index into this
        /// list.
        /// </summary>
        public List<PlayerData> playerDataList = new List<PlayerData>();
        //随机吃牌，本局可选角色充足后为空;
        public List<int> randomRoles;
        //可选角色，且需按照本局可选角色数量进行补充;
        public List<int> enableRoleList = new List<int>();

        public int gameState;
        public int gameRound;
        public RoundTargetData roundTargetData;

        // gameState values (GameState), playerState values (PlayerState), the ACTION_SEND choices,
        // and 0, the unset declared role and attitude (index 0 of roleSprites/attitudeprites).
        public const int GAMESTATE_DISCUSS = (int)GameState.DISCUSS;
        public const int GAMESTATE_STARTROB = (int)GameState.ROB;
        public const int PLAYERSTATE_PLAYING = (int)PlayerState.SPEAK;
        public const int PLAYERSTATE_INSIST = (int)PlayerState.INSISIT;
        public const int PLAYERSTATE_CONFLICT = (int)PlayerState.CONFLICT;
        public const int ACTION_INSIST = 1;
        public const int ACTION_QUIT = 2;
        /// <summary>
        /// 0 marks "not declared"; the Role enum starts at 1, so 0 never clashes with a real role.
        /// </summary>
        public const int ROLE_UNKNOWN = 0;
        public const int ATTITUDE_UNKOWN = 0;

        /// <summary>
        /// Values count up from 1: MoHua 1, TanPan 2, QiangJie 3, FenZang 4.
        /// </summary>
        public enum GameStatus
        {
            MoHua = 1,//摸画;
            TanPan,//探盘;
            QiangJie,//抢劫;
            FenZang,//分赃;
        }
        /// <summary>
        /// Values run 1 to 5, GaoMiZhe to MouShi.
        /// </summary>
        public enum Role
        {
            GaoMiZhe = 1,//高觅者;
            BaoTu,//暴徒;
            SiJi,//私妓;
            EGun,//恶棍;
            MouShi,//谋士;
        }
    }

    /// <summary>
    /// Extends RoomMemberData, which supplies nickName, read by the deal detail panel.
    /// </summary>
    public class PlayerData : RoomMemberData
    {
        //角色状态;
        public int playerState;
        //威胁卡张数;
        public int threatenCardCount;
        //存款;
        public int dollars;
        //此轮分数变化;
        public int deltaDollars;
        //宣称角色;
        public int declareRole;
        //宣称态度;
        public int declareAttitude;
        //拥有角色;
        public int role;
        //是否已选角色；
        public bool chooseRole;
        //是否离线;
        public bool isOut;
        //被威胁玩家列表;
        public List<int> threatenList = new List<int>();
    }
    //本局目标数据;
    public class RoundTargetData
    {
        //金额;
        public int dollars;
        //buff角色定位;
        public int buffRole;
        //门票;
        public int ticket;
    }
}
