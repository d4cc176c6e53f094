using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    /// <summary>
    /// What the board accepts: nothing yet (Idle), another seat's turn (Wait), the local turn before
    /// a plate is picked (PlayerTurn), and a plate picked with the colour and line still open
    /// (SelfChoosing).
    /// </summary>
    public enum GameState
    {
        Idle,
        Wait,
        PlayerTurn,
        SelfChoosing,
    }

    /// <summary>
    /// 接收服务器消息的结构: code is the message number (201 round, 213 turn, 203 choice, 214 round
    /// scoring, 204 game end, 208 match over, 100 sync, 400 surrender wait, 500 joined elsewhere) and
    /// body its JSON payload as a string.
    /// </summary>
    [System.Serializable]
    public class ReceiveMessageBean
    {
        public int code;
        public string body;
        public bool fromserver;
        public long timestamp;
    }

    /// <summary>
    /// One tile. tiling is the colour index into Prefab_Brakes. On a pattern line num counts the tiles
    /// on it; on the wall x is the column and y the row.
    /// </summary>
    public class BrakeBean
    {
        public int tiling;
        public int num;
        public int x;
        public int y;
    }

    /// <summary>
    /// A plate (index 1 and up) or the centre (index 0): tilingsNum slots, -1 in tilings for an empty
    /// slot.
    /// </summary>
    public class DishBean
    {
        public int index;
        public int tilingsNum;
        public List<int> tilings;
    }

    /// <summary>
    /// A seat: who sits there and the board it holds.
    /// </summary>
    public class PlayerBean
    {
        public int userid;
        public string nickname;
        public string iconurl;
        public int seatnum;
        public bool isonline;
        public bool isvip;
        public PlayerDataBean playerData = new PlayerDataBean();
    }

    /// <summary>
    /// A seat's board: score, the five pattern lines, the wall and the floor.
    /// </summary>
    public class PlayerDataBean
    {
        public int score;
        public RoundDataBean roundData = new RoundDataBean();
        public CollectDataBean collectData = new CollectDataBean();
        public WasteDataBean wasteData = new WasteDataBean();
    }

    /// <summary>
    /// The pattern lines: linesNum[line] holds the line's colour and count (colour -1 while empty),
    /// lineBrakes the tile objects in the 15 slots (line L starts at slot 0, 1, 3, 6, 10).
    /// </summary>
    public class RoundDataBean
    {
        public BrakeBean[] linesNum;
        public GameObject[] lineBrakes = new GameObject[15];

        public RoundDataBean()
        {
            linesNum = new BrakeBean[5];
            for (int i = 0; i < linesNum.Length; i++)
            {
                linesNum[i] = new BrakeBean() { tiling = -1, num = 0 };
            }
        }
    }

    /// <summary>
    /// The wall: brakeObjects[row, column] and the beans of the tiles on it.
    /// </summary>
    public class CollectDataBean
    {
        public GameObject[,] brakeObjects = new GameObject[5, 5];
        public List<BrakeBean> breakBeans = new List<BrakeBean>();
    }

    /// <summary>
    /// The floor tiles, in slot order.
    /// </summary>
    public class WasteDataBean
    {
        public List<GameObject> wasteBrakes = new List<GameObject>();
    }

    /// <summary>
    /// A seat's move in progress: the source plate, the tiles lifted from it, the colour taken and
    /// the line (-1 for the floor).
    /// </summary>
    public class UserActionBean
    {
        public GameObject dish;
        public List<GameObject> dishBrakes = new List<GameObject>();
        public List<BrakeBean> dishBrakeBeans = new List<BrakeBean>();
        public int brakeColor = -1;
        public List<GameObject> brakes_put = new List<GameObject>();
        public int putLine = -1;
    }

    /// <summary>
    /// A choice (202 sent, 203 received): choiceFrom is the plate number (0 the centre), choiceTiling
    /// the colour, choiceLine the line 1 to 5 or 6 for the floor. isRobort marks a choice the server
    /// made for the player; dish is the source the computer picked in a single game.
    /// </summary>
    public class ChooseResultBean
    {
        public int playerId;
        public int choiceFrom;
        public int choiceTiling;
        public int choiceLine;
        public bool isRobort;
        public GameObject dish;
    }

    /// <summary>
    /// 201: the plates of a new round.
    /// </summary>
    public class NewRoundBean
    {
        public List<DishBean> trays;
    }

    /// <summary>
    /// 100: the whole table as the server holds it, addressed to playerId.
    /// </summary>
    public class SynDataBean
    {
        public int playerId;
        public List<DishBean> trays;
        public DishBean table;
        public int currentPlayerId;
        public int round;
        public int timeLeft;
        public List<SynPlayerDataBean> playerDatas;
    }

    /// <summary>
    /// One board in a sync: the pattern lines, the floor (-99 the next-start marker), the wall and
    /// the score.
    /// </summary>
    public class SynPlayerDataBean
    {
        public List<DesignLineBean> designLines;
        public List<int> floorLine;
        public List<WallBean> wall;
        public int playerId;
        public int score;
    }

    /// <summary>
    /// A pattern line in a sync: tilingLimit 1 to 5 names the line, nowNum tiles of colour tiling.
    /// </summary>
    public class DesignLineBean
    {
        public int tilingLimit;
        public int nowNum;
        public int tiling;
    }

    /// <summary>
    /// A wall tile in a sync: x the row, y the column.
    /// </summary>
    public class WallBean
    {
        public int x;
        public int y;
        public int tiling;
    }

    /// <summary>
    /// 204/208: the result; surrenderPlayerId is 0 unless someone surrendered.
    /// </summary>
    public class GameResoultBean
    {
        public int surrenderPlayerId;
        public int gamecosttime;
        public int countor;
        public List<int> winner;
        public List<GameResultPlayerBean> playerlist;
    }

    /// <summary>
    /// One seat in a result (and the body of 213, which names the seat to move).
    /// </summary>
    public class GameResultPlayerBean
    {
        public int playerId;
        public int addStanding;
        public int addExp;
        public int addGold;
    }

    /// <summary>
    /// 400: the seconds playerId must still wait before surrendering.
    /// </summary>
    public class SurrenderBean
    {
        public int playerId;
        public int leftTime;
    }
}
