/*
 * Finds and shows where a piece on the hex board may move, and reports chosen routes to the room
 * server. The GameObject constructor sets routeForm from the local player's role and from whether
 * the piece's kind equals Jack's identity. GetNeighborList then filters a tile's stored neighbour
 * list using that form, the moving piece, the well covers and the police boards.
 * GetEveryNeighborList works out adjacency from the coordinates of map_trans children instead.
 * HighlightImage and the two ClearHighlightImage overloads turn tiles on and off as click targets
 * and add or remove route markers. The send methods turn a list of tiles into a comma-separated
 * number string inside a JSON room message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
public partial class MrJack_HexAStar
{
    //棋子
    public GameObject chess;
    //地图父物体
    public Transform map_trans;
    //小队
    public List<Transform> team;
    //当前单位
    public MrJack_MapUnit current_mapUnit;
    //当前单位trans
    private Transform current_mapTrans;
    //每回合内的路径
    public List<Transform> _firstSteps;
    public List<Transform> _secondSteps;
    public List<Transform> _thirdSteps;
    public List<Transform> _fourthSteps;
    //路径库
    public RouteForm routeForm;

    /// <summary>
    /// 构造函数
    /// </summary>
    public MrJack_HexAStar() { }
    /// <summary>
    /// 带参构造函数，重置棋子所走路径
    /// </summary>
    /// <param name="chess"></param>
    public MrJack_HexAStar(GameObject chess)
    {
        // When Jack's identity is Other, no branch runs and routeForm keeps the enum's default
        // value; the same holds for a role that is neither Detective nor Jack.
        if (MrJack_GameDefaultManager.Instance._jackChessUnitKind != ChessUnitKind.Other)
        {
            //如果自己是侦探
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                // For a detective the form does not depend on the piece passed in.
                routeForm = RouteForm.detectiveForm;
            }
            //如果自己是杰克
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                //如果当前棋子是杰克的分身
                if(MrJack_GameDefaultManager.Instance._jackChessUnitKind == chess.GetComponent<MrJack_ChessUnit>().chessUnitKind)
                {
                    // Only the piece whose kind equals Jack's identity gets jackForm, which is the
                    // one form that lets GetNeighborList offer escape routes.
                    routeForm = RouteForm.jackForm;
                }
                else
                {
                    routeForm = RouteForm.defaultForm;
                }
            }
        }
        // Stored for GetNeighborList, HighlightImage and the send methods, which all read it.
        this.chess = chess;
    }
    /// <summary>
    /// 重置地图当前路径
    /// </summary>
    /// <param name="routeForm"></param>
    public MrJack_HexAStar(RouteForm routeForm)
    {
        // Leaves chess null, so GetNeighborList and the send methods, which call
        // chess.GetComponent, cannot be used on an instance built this way.
        this.routeForm = routeForm;
    }
    /// <summary>
    /// 得到相邻地图节点
    /// </summary>
    public List<Transform> GetNeighborList(MrJack_MapUnit search_current_mapUnit)
    {
        // Walks only the tile's own neighborsList, in its order, and returns a new list; an empty
        // neighbour list gives an empty result. Miss_Stealthy keeps every neighbour that passes
        // the well and exit filters, Architecture and LightHolder tiles included, while other
        // pieces keep only Street, Well and EscapeRoute tiles.
        List<Transform> mapTrans = new List<Transform>();
        //当前棋子对象
        MrJack_ChessUnit chessUnit = chess.GetComponent<MrJack_ChessUnit>();
        
        foreach (Transform neighbor in search_current_mapUnit.neighborsList)
        {
            //地图对象
            MrJack_MapUnit neighborMapUnit = neighbor.GetComponent<MrJack_MapUnit>();

            // Cover rules run only when the search starts on a Well: a Well holding an object
            // named cap0 or cap1 cannot link to other Wells, and no Well can link into a Well
            // holding such an object. Moves from a non-Well tile onto a capped Well are not
            // filtered here. _putOnObject is tested with Unity's implicit bool, which is false for
            // null or destroyed objects.
            if (search_current_mapUnit.mapUnitKind == MapUnitKind.Well)
            {
                if (search_current_mapUnit._putOnObject)
                {
                    if ((search_current_mapUnit._putOnObject.name == "cap0" || search_current_mapUnit._putOnObject.name == "cap1")
                    && neighborMapUnit.mapUnitKind == MapUnitKind.Well)
                    {
                        continue;
                    }
                }
                if (neighborMapUnit._putOnObject && neighborMapUnit.mapUnitKind == MapUnitKind.Well)
                {
                    if (neighborMapUnit._putOnObject.name == "cap0" || neighborMapUnit._putOnObject.name == "cap1")
                    {
                        continue;
                    }
                }
            }
            //如果下一步要去的是逃生口
            if (neighborMapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
            {
                //当前棋子为杰克，杰克当前日记录大于1且最后一回合没被曝光
                if (routeForm == RouteForm.jackForm && MrJack_GameDefaultManager.Instance.CurrentDay > 1 && !MrJack_GameDefaultManager.Instance._lastRoundExposeFlag)
                {
                    //判断是否被巡警封死
                    bool isFatal = false;
                    // An escape route stays open only for jackForm after day 1 when the last round
                    // did not expose Jack. It is closed if any active police board has a
                    // coordinate distance sum under 10. For example, a board at (2,-1,-1) and an
                    // exit at (5,-4,-1) give 3+3+0=6, so that exit is dropped. Inactive boards are
                    // ignored.
                    foreach (Transform tempTrans in MrJack_GameDefaultManager._chessTrans)
                    {
                        MrJack_ChessUnit tempChessUnit = tempTrans.GetComponent<MrJack_ChessUnit>();
                        if (tempChessUnit.chessUnitKind == ChessUnitKind.PoliceBoardA || tempChessUnit.chessUnitKind == ChessUnitKind.PoliceBoardB)
                        {
                            if (Mathf.Abs(tempChessUnit.chessUnitXYZ.x - neighborMapUnit.mapUnitXYZ.x) + Mathf.Abs(tempChessUnit.chessUnitXYZ.y - neighborMapUnit.mapUnitXYZ.y) +  Mathf.Abs(tempChessUnit.chessUnitXYZ.z - neighborMapUnit.mapUnitXYZ.z) < 10 && tempTrans.gameObject.activeSelf)
                            {
                                isFatal = true;
                            }
                        }
                    }
                    if (isFatal)
                    {
                        continue;
                    }
                }
                else
                {
                    // Every other form, and jackForm on day 1 or after exposure, skips escape
                    // routes entirely.
                    continue;
                }
            }

            #region 判断是否可以加入走位DataMgr
            //移动对象为隐士小姐
            if (chessUnit.chessUnitKind == ChessUnitKind.Miss_Stealthy)
            {
                //将所有可以走到的加入list
                mapTrans.Add(neighbor);
            }
            else
            {
                //不是隐士小姐
                //在可走位置列表四个位置中（空白房间，井口，逃生口则将其加入）
                if (neighborMapUnit.mapUnitKind == MapUnitKind.Street || neighborMapUnit.mapUnitKind == MapUnitKind.Well || neighborMapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                {
                    //加入nextTrans
                    mapTrans.Add(neighbor);
                }
            }
            #endregion
        }

        return mapTrans;
    }

    /// <summary>
    /// 获取所有邻居节点
    /// </summary>
    /// <param name="search_current_mapUnit">中心节点</param>
    /// <returns></returns>
    private List<Transform> GetEveryNeighborList(MrJack_MapUnit search_current_mapUnit)
    {
        // Scans every child of map_trans, so map_trans must be assigned first. SpaceArea tiles are
        // never returned.
        List<Transform> list = new List<Transform>();

        //中心节点坐标
        int x0 = (int)search_current_mapUnit.mapUnitXYZ.x;
        int y0 = (int)search_current_mapUnit.mapUnitXYZ.y;
        int z0 = (int)search_current_mapUnit.mapUnitXYZ.z;
        foreach (Transform map in map_trans)
        {
            //undefine mapUnit
            if (map.GetComponent<MrJack_MapUnit>().mapUnitKind != MapUnitKind.SpaceArea)
            {
                //当前节点
                MrJack_MapUnit mapUnit = map.gameObject.GetComponent<MrJack_MapUnit>();
                //当前节点的位置
                int x1 = (int)mapUnit.mapUnitXYZ.x;
                int y1 = (int)mapUnit.mapUnitXYZ.y;
                int z1 = (int)mapUnit.mapUnitXYZ.z;
                //空白可走点
                if (search_current_mapUnit.mapUnitKind == MapUnitKind.Street 
                    || search_current_mapUnit.mapUnitKind == MapUnitKind.Architecture 
                    || search_current_mapUnit.mapUnitKind == MapUnitKind.LightHolder 
                    || search_current_mapUnit.mapUnitKind == MapUnitKind.Well)
                {
                    // Coordinates are truncated to int, and a sum of absolute differences of
                    // exactly 2 counts as adjacent. For a centre (0,0,0), the tile (1,-1,0) gives
                    // 1+1+0=2 and is added, while (2,-1,-1) gives 4 and is skipped. The centre
                    // itself gives 0 and is never added here, and centres of other kinds, such as
                    // EscapeRoute, get no coordinate neighbours.
                    if (Mathf.Abs(x1 - x0) + Mathf.Abs(y1 - y0) + Mathf.Abs(z1 - z0) == 2)
                    {
                        list.Add(map);
                    }
                }
                //井下一格的两个点
                if (search_current_mapUnit.mapUnitKind == MapUnitKind.Well)
                {
                    // A Well centre also links to every other Well on the board, whatever the
                    // distance.
                    if (mapUnit.mapUnitKind == MapUnitKind.Well && mapUnit != search_current_mapUnit)
                    {
                        list.Add(map);
                    }
                }
            }
        }

        return list;
    }

    #region 在画出探索路径同时，给予其临时位置改变的功能

    /// <summary>
    /// 将格子高亮显示
    /// </summary>
    /// <param name="child"></param>
    public void HighlightImage(Transform child, MrJack_MapUnit mapUnit)
    {
        //1.设置该棋子的Button的interactable属性为true
        mapUnit.GetComponent<Button>().interactable = true;
        // The tile is made clickable through its Image or, when it has none, through an
        // Alpha0Image, so it must carry one of the two.
        Image image = mapUnit.GetComponent<Image>();
        if (image != null)
        {
            image.raycastTarget = true;
        }
        else
        {
            mapUnit.GetComponent<Alpha0Image>().raycastTarget = true;
        }
        //设置棋子
        mapUnit.movedChess = chess;
        //2.绘制图片
        GameObject highlightImgPrefab = MrJack_GameResourcesManager.Instance().GetUIPrefab("HighLightImage");
        // The marker takes the tile's localPosition and is parented with worldPositionStays false,
        // so that value becomes its local position under _routeTrans. Setting movedChess above
        // ties the clicked tile back to this piece.
        GameObject gameobject = GameObject.Instantiate(highlightImgPrefab, child.localPosition, Quaternion.identity);
        gameobject.transform.SetParent(MrJack_GameDefaultManager._routeTrans, false);

    }
    /// <summary>
    /// 个格子去除高亮
    /// </summary>
    /// <param name="child"></param>
    public void ClearHighlightImage(Transform child, MrJack_MapUnit mapUnit)
    {
        //1.取消该棋子的Button的interactable属性
        mapUnit.GetComponent<Button>().interactable = false;
        // Mirrors HighlightImage for one tile but leaves the marker under _routeTrans in place; it
        // hides the tile's own highlight_img child by setting its alpha to 0 instead.
        Image image = mapUnit.GetComponent<Image>();
        if (image != null)
        {
            image.raycastTarget = false;
        }
        else
        {
            mapUnit.GetComponent<Alpha0Image>().raycastTarget = false;
        }
        #region 曝光代码
        Transform transform = child.Find("highlight_img");
        if (transform != null)
        {
            transform.GetComponent<Image>().color = new Color(255f, 182f, 182f, 0);
        }
        #endregion
    }

    /// <summary>
    /// 清除地图上的高亮的强调框（轨迹）
    /// </summary>
    /// <param name="route"></param>
    public static void ClearHighlightImage(Transform route)
    {
        //清除棋子能够走到的高亮图片
        foreach (Transform transform in MrJack_GameDefaultManager._mapTrans)
        {
            // Only tiles whose Button is interactable are reset, which covers every tile
            // HighlightImage enabled.
            if (transform.GetComponent<Button>().interactable)
            {
                transform.GetComponent<Button>().interactable = false;
                Image image = transform.GetComponent<Image>();
                if (image != null)
                {
                    image.raycastTarget = false;
                }
                else
                {
                    transform.GetComponent<Alpha0Image>().raycastTarget = false;
                }
            }
        }
        foreach (Transform transform in route)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // route does not disturb the loop. Passing _routeTrans removes all markers made by
            // HighlightImage.
            GameObject.Destroy(transform.gameObject);
        }
        foreach (Transform transform in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chessUnit = transform.GetComponent<MrJack_ChessUnit>();
            // Also clears the _canMoveOn flag of every piece, so no piece keeps it after the
            // clear.
            if (chessUnit._canMoveOn)
            {
                chessUnit._canMoveOn = false;
            }
        }
    }

    #endregion

    #region 服务器测发送报文数据方法
    private string GetOtherChessLocation()
    {
        //获得其他所有棋子的位置
        JsonData locations1 = new JsonData();
        // Lists every piece in _chessTrans, the moving one included, as chess_num and map_num
        // pairs. Each piece needs a _standAtMapTransform carrying a MrJack_MapUnit.
        foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chessUnit = chessTrans.GetComponent<MrJack_ChessUnit>();
            int mapNum = chessUnit._standAtMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;
            JsonData location1 = new JsonData();
            location1["chess_num"] = (int)chessUnit.chessUnitKind;
            location1["map_num"] = mapNum;
            locations1.Add(location1);
        }
        // Returned as JSON text, so the message carries locations as a string field, not as a
        // nested array.
        return locations1.ToJson();
    }

    private string ReturnSearch_route_result_numList(List<Transform> list)
    {
        // Starts as null, so an empty list returns null. Otherwise the numbers are joined with
        // commas and no trailing comma, e.g. tiles 12, 5 and 30 give "12,5,30".
        string route_result_numList = null;
        //路径
        for (int i = 0; i < list.Count; i++)
        {
            //地图编号
            int map_number = list[i].GetComponent<MrJack_MapUnit>()._mapNumber;

            //拼接list
            if (i == list.Count - 1)
            {
                route_result_numList += map_number;
            }
            else
            {
                route_result_numList += map_number + ",";//在每个路单位的编号后面加一个逗号
            }
        }

        return route_result_numList;
    }

    private void SendSearch_route_resultMessage(List<Transform> list)
    {
        JsonData sendData = new JsonData();
        sendData["action"] = "search_route_result";
        sendData["search_route_result"] = ReturnSearch_route_result_numList(list);
        // Both senders use the same action; chess_kind tells the person and thing variants apart,
        // and only the person variant carries piece locations.
        sendData["chess_kind"] = "person";
        //开始移动的棋子类型
        sendData["move_chess"] = (int)chess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        sendData["locations"] = GetOtherChessLocation();
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(sendData);
    }

    private void SendSearch_thing_resultMessage(List<Transform> list)
    {
        JsonData sendData = new JsonData();
        sendData["action"] = "search_route_result";
        sendData["search_route_result"] = ReturnSearch_route_result_numList(list);
        sendData["chess_kind"] = "thing";
        //开始移动的棋子类型
        sendData["move_chess"] = (int)chess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        // The thing variant sends no piece positions.
        sendData["locations"] = null;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(sendData);
    }

    #endregion
}
