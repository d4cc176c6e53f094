using System.Collections.Generic;
/// <summary>
/// One move (code 301 to the master, code 5 from it). actionType: 1 choose a map from pile mapIndex
/// (1 or 2), 2 choose a card of cardType, 3 place the map of mapType at grid slot xy, 4 place the
/// hand card of cardType turned to cardRotateIndex with its first piece on map cell xy.
/// </summary>
public class BearsPark_ActionBean
{
    public int seatNum;
    public int playerId;
    public bool isrobot;
    public int actionType;
    public int cardType;
    public int cardRotateIndex;
    public int mapIndex;
    public int mapType;
    public int[] xy;
}

/// <summary>One cell of a card, as an offset from the card's first cell.</summary>
public class BearsPark_CardPiceBean
{
    public int[] xy;
}

/// <summary>
/// A park card. type is a CardType (1-4 small, 5-8 animal houses, 9-20 fences); rotatePices is
/// pices turned by rotateIndex (BearsPark_Tool.ChangeCardBeanForRotateCard).
/// </summary>
public class BearsPark_CardBean
{
    public int type;
    public int bearType;
    public int score;
    public List<BearsPark_CardPiceBean> pices = new List<BearsPark_CardPiceBean>();
    public int rotateIndex;
    public List<BearsPark_CardPiceBean> rotatePices = new List<BearsPark_CardPiceBean>();
    public int[] firstPiceXyOnMap;
}

/// <summary>
/// One map cell: xy inside the map (x 0..3, y 0..-3), mapXy on the player's park once the map is
/// placed, actionType a PiceAction.
/// </summary>
public class BearsPark_MapPiceBean
{
    public int[] xy;
    public int[] mapXy;
    public int actionType;
    public bool filled;
}

/// <summary>A 4x4 park map; placeXy is its grid slot once placed.</summary>
public class BearsPark_MapBean
{
    public int type;
    public List<BearsPark_MapPiceBean> pices = new List<BearsPark_MapPiceBean>();
    public int[] placeXy;
    public bool isFull;
}

/// <summary>A bonus card of one BearType (an achievement, taken once per type).</summary>
public class BearsPark_GoldCardBean
{
    public int type;
    public int score;
}

/// <summary>The card taken for a full map; xyOnMap is the 不能进 cell it is laid on.</summary>
public class BearsPark_ScoreCardBean
{
    public int score;
    public int[] xyOnMap;
}

/// <summary>A seat's hand, park and score.</summary>
public class BearsPark_PlayerBean : AlvaraBasePlayerBean
{
    public int score;
    public List<BearsPark_CardBean> cards_wc = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_playerground = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_foodStreet = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_river = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_bjx = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_xm = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_gbx = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_wwx = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> cards_fence = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> finishedCards = new List<BearsPark_CardBean>();
    public List<BearsPark_MapBean> maps = new List<BearsPark_MapBean>();
    public List<BearsPark_MapBean> finishedMaps = new List<BearsPark_MapBean>();
    public List<BearsPark_MapPiceBean> allMapPices = new List<BearsPark_MapPiceBean>();
    public List<BearsPark_GoldCardBean> goldCards = new List<BearsPark_GoldCardBean>();
    public List<BearsPark_ScoreCardBean> scoreCards = new List<BearsPark_ScoreCardBean>();

    /// <summary>The hand pile of a card type: 1-4 small, 5-8 houses, the rest fences.</summary>
    public List<BearsPark_CardBean> HandCards(int type)
    {
        switch (type)
        {
            case 1: return cards_wc;
            case 2: return cards_playerground;
            case 3: return cards_foodStreet;
            case 4: return cards_river;
            case 5: return cards_bjx;
            case 6: return cards_xm;
            case 7: return cards_gbx;
            case 8: return cards_wwx;
            default: return cards_fence;
        }
    }
}

/// <summary>The table at the deal (code 1): the centre piles, top card last.</summary>
public class BearsPark_GameBean
{
    public List<BearsPark_CardBean> wcCards = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> playgrounds = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> foodStreets = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> rivers = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> houses_bjx = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> houses_xm = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> houses_gbx = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> houses_wwx = new List<BearsPark_CardBean>();
    public List<BearsPark_CardBean> fences = new List<BearsPark_CardBean>();
    public List<BearsPark_MapBean> maps1 = new List<BearsPark_MapBean>();
    public List<BearsPark_MapBean> maps2 = new List<BearsPark_MapBean>();
    public List<BearsPark_ScoreCardBean> scoreCards = new List<BearsPark_ScoreCardBean>();
    public List<List<BearsPark_GoldCardBean>> goldCardBeansList = new List<List<BearsPark_GoldCardBean>>();
}

/// <summary>
/// A rejoin's data (code 100). actionType: 1 the turn player may act, 2 they are choosing rewards
/// (coveredResources); needPutMap: a chosen map still waits to be placed.
/// </summary>
public class BearsPark_RecoverBean : AlvaraBaseRecoverBean
{
    public bool isTimeOut;
    public int actionType;
    public bool needPutMap;
    public List<int> coveredResources;
    public BearsPark_GameBean gameBean;
    public List<BearsPark_PlayerBean> playerBeans = new List<BearsPark_PlayerBean>();
}

/// <summary>Message envelope between the game and the master or server.</summary>
public class BearsPark_MessageBean : AlvaraBaseMessageBean {}

/// <summary>One line of the result (code 125).</summary>
public class BearsPark_GameOverPlayerBean : AlvaraBasePlayerBean
{
    public int score;
}

/// <summary>The result (code 125); useTime is shown as text, e.g. "75秒".</summary>
public class BearsPark_GameOverBean
{
    public string useTime;
    public int useStep;
    public List<BearsPark_GameOverPlayerBean> players = new List<BearsPark_GameOverPlayerBean>();
}

public enum BearsPark_PlayerActionState { None, Idle, CanAction, ChooseResource }
/// <summary>
/// A park map's type (BearsPark_MapBean.type): map1 to map4 are the start maps, map5 to map16 the
/// regular ones; 0 means no map is chosen.
/// </summary>
public static class MapType
{
    public const int map1 = 1, map2 = 2, map3 = 3, map4 = 4, map5 = 5, map6 = 6, map7 = 7, map8 = 8,
        map9 = 9, map10 = 10, map11 = 11, map12 = 12, map13 = 13, map14 = 14, map15 = 15, map16 = 16;
}

/// <summary>
/// What covering a map cell gives (BearsPark_MapPiceBean.actionType, also the resourceSprites
/// index + 1): 1 a small card, 2 a house card, 3 a big card, 4 a new map, 5 the cell that can't be
/// covered by a card and takes the score card. By count per map: three 留言 on a start map, two
/// 观察, one 拍照, one 不能进; a regular map trades one 留言 for 美好的一天.
/// </summary>
public static class PiceAction
{
    public const int None = 0;
    public const int 留言 = 1;
    public const int 观察 = 2;
    public const int 美好的一天 = 3;
    public const int 拍照 = 4;
    public const int 不能进 = 5;
}

/// <summary>A card's animal (BearsPark_CardBean.bearType) and a bonus card's type, 1 to 10.</summary>
public static class BearType
{
    public const int 鹿 = 1, 熊 = 2, 牛 = 3, 恐龙 = 4, 松果 = 5, 掌印 = 6, 蛋 = 7, 爪印 = 8, 栗子 = 9, 蜂蜜 = 10;
}

/// <summary>
/// A card's shape (BearsPark_CardBean.type, also Prefab_Cards index + 1): Tree_1 to Tree_4 the
/// small cards (wc, playground, food street, river), Tree_5 to Tree_8 the animal houses, Rock_1 to
/// Rock_12 the fences.
/// </summary>
public static class CardType
{
    public const int Tree_1 = 1, Tree_2 = 2, Tree_3 = 3, Tree_4 = 4, Tree_5 = 5, Tree_6 = 6, Tree_7 = 7, Tree_8 = 8,
        Rock_1 = 9, Rock_2 = 10, Rock_3 = 11, Rock_4 = 12, Rock_5 = 13, Rock_6 = 14, Rock_7 = 15, Rock_8 = 16,
        Rock_9 = 17, Rock_10 = 18, Rock_11 = 19, Rock_12 = 20;
}
