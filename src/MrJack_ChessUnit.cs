/*
 * Drives one board piece on a hex map. It handles click, long press and app-pause input, and it
 * exchanges room messages through NetManager. What a click does depends on the game phase. It
 * either sends a Gull exchange request, runs a breadth-first step-level spread from this piece to
 * the Sergeant_Goodley piece and backtracks the shortest routes, opens the skill message box, or
 * sends a route search. Replies arrive through SyncRoute, SyncLight and GullExchangeRole, which
 * build or reuse an MrJack_HexAStar or swap pieces. Step levels on the map units are shared state:
 * ResetAllStepLevel must set them to 100 before each spread, and the backtrack reads them
 * afterwards.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MrJack_ChessUnit : MonoBehaviour
{
    /// <summary>
    /// Decides whether the skill comes first, whether a long press shows a large card, and which
    /// fields the route messages carry.
    /// </summary>
    public ChessUnitKind chessUnitKind;
    public Sprite _grayIcon;
    /// <summary>
    /// Filled in by the skill-first click, by the step spread, or by SyncRoute; SyncLight borrows
    /// the one held by the moving piece.
    /// </summary>
    public MrJack_HexAStar _hexAStar;
    /// <summary>
    /// Compared with each map unit's mapUnitXYZ to find the unit this piece stands on;
    /// GullExchangeRole swaps it with Gull's value.
    /// </summary>
    public Vector3 chessUnitXYZ;
    public Transform _standAtMapTransform;
    /// <summary>
    /// Map numbers collected during the backtrack, with no duplicates and no occupied units; they
    /// are sent as the "steps" field.
    /// </summary>
    List<int> highLightsForGoodlayCallRole;
    public bool _isExclude;
    /// <summary>
    /// Lets a click select this piece; it is cleared once the piece is used for a skill or a person
    /// route.
    /// </summary>
    public bool _interactable;
    /// <summary>
    /// Card created on long press; it is destroyed when the long press ends or the app pauses.
    /// </summary>
    GameObject _largeCard;
    public bool _canMoveOn;
    /// <summary>
    /// Shared by all pieces: clicking the piece that is already selected returns early, so
    /// ChessClick and the _canMoveOn check are both skipped.
    /// </summary>
    public static MrJack_ChessUnit _selectedChess;

    /// <summary>
    /// True only for Sergeant_Goodley, John_Smith, Inspector_Lestrade, Sir_William_Gull and
    /// Jeremy_Bert; every other kind, non-character kinds included, gives false.
    /// </summary>
    public bool _isSkillCanFirst
    {
        get
        {
            switch (this.chessUnitKind)
            {
                case ChessUnitKind.Sherlock_Holmes:
                    return false;
                case ChessUnitKind.John_H_Watson:
                    return false;
                case ChessUnitKind.Sergeant_Goodley:
                    return true;
                case ChessUnitKind.John_Smith:
                    return true;
                case ChessUnitKind.Inspector_Lestrade:
                    return true;
                case ChessUnitKind.Miss_Stealthy:
                    return false;
                case ChessUnitKind.Sir_William_Gull:
                    return true;
                case ChessUnitKind.Jeremy_Bert:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Wires click, long-press and long-press-end listeners, so an
    /// MrJack_LongPressOrClickEventTrigger must sit on the same object.
    /// </summary>
    void Start()
    {
        MrJack_LongPressOrClickEventTrigger eventTrigger = this.gameObject.GetComponent<MrJack_LongPressOrClickEventTrigger>();
        eventTrigger.onClick.AddListener(delegate
        {
            // Only an interactable piece that is not already selected becomes the selection and
            // runs ChessClick.
            if (_interactable == true)
            {
                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
                if (_selectedChess == null || _selectedChess != this)
                {
                    _selectedChess = this;
                    ChessClick();
                }
                else
                {
                    return;
                }

            }
            // Runs whether or not the piece was interactable, unless the early return above was
            // taken.
            if (_canMoveOn == true)
            {
                this._standAtMapTransform.GetComponent<MrJack_MapUnit>().WhetherDetectiveCheckIdentity();
            }
        });
        eventTrigger.onLongPress.AddListener(delegate
        {
            // Only the eight character kinds have a large card prefab to show.
            if (chessUnitKind == ChessUnitKind.Inspector_Lestrade ||
            chessUnitKind == ChessUnitKind.Jeremy_Bert ||
            chessUnitKind == ChessUnitKind.John_H_Watson ||
            chessUnitKind == ChessUnitKind.John_Smith ||
            chessUnitKind == ChessUnitKind.Miss_Stealthy ||
            chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
            chessUnitKind == ChessUnitKind.Sherlock_Holmes ||
            chessUnitKind == ChessUnitKind.Sir_William_Gull)
            {
                // The prefab is looked up by the kind's name, parented under the popup tip panel
                // without keeping world position, and then placed on the piece.
                GameObject tipLargeCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetLargeCardPrefab(chessUnitKind.ToString()));
                tipLargeCard.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelPopupTip.transform, false);
                this._largeCard = tipLargeCard;
                this._largeCard.transform.position = transform.position;
                //本卡牌的宽度和高度（左上角锚点）
                Vector2 cardSize = _largeCard.GetComponent<RectTransform>().rect.size;
                Vector2 chessUnitSize = this.transform.GetComponent<RectTransform>().rect.size;
                //判断卡牌放在ChessUnit的左边还是右边,将放大图置于屏幕中央
                if (this._largeCard.transform.localPosition.x < Mathf.Epsilon)
                {
                    this._largeCard.transform.localPosition = new Vector3(this._largeCard.transform.localPosition.x + Mathf.Abs(cardSize.x / 2) + Mathf.Abs(chessUnitSize.x / 2), this._largeCard.transform.localPosition.y, 0);
                }
                else
                {
                    this._largeCard.transform.localPosition = new Vector3(this._largeCard.transform.localPosition.x - Mathf.Abs(cardSize.x / 2) - Mathf.Abs(chessUnitSize.x / 2), this._largeCard.transform.localPosition.y, 0);
                }
                //计算卡图的位置够不够展示在屏幕显示区内 。如果不够，就限制卡牌展示的位置。在屏幕显示区的上限或下限。
                float relativeCardPosYMax = 165f;
                if (Mathf.Abs(this._largeCard.transform.localPosition.y) > relativeCardPosYMax)
                {
                    if (this._largeCard.transform.localPosition.y > Mathf.Epsilon)
                    {
                        this._largeCard.transform.localPosition = new Vector3(this._largeCard.transform.localPosition.x, relativeCardPosYMax, 0);

                    }
                    else
                    {
                        this._largeCard.transform.localPosition = new Vector3(this._largeCard.transform.localPosition.x, -relativeCardPosYMax, 0);
                    }
                }
            }


        });
        eventTrigger.onLongPressEnd.AddListener(delegate
        {
            if (this._largeCard != null)
            {
                GameObject.Destroy(this._largeCard);
            }

        });
    }
    /// <summary>
    /// A card still open when the app pauses is removed here.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            if (this._largeCard != null)
            {
                GameObject.Destroy(this._largeCard);
            }
        }
    }
    /// <summary>
    /// 给正在移动的角色点绘制移动步骤
    /// </summary>
    /// <param name="data"></param>
    public void ChessClickWithData(JsonData data)
    {
        // 100 marks a unit as not yet reached; the spread only writes over units at 100 or more
        // than one step deeper.
        this.ResetAllStepLevel();     //点击以后，先重置所有节点的步数为100，在后面重新计算
        this.highLightsForGoodlayCallRole = new List<int>();
        Queue<Transform> mapPositionQueue = new Queue<Transform>();     //存放入口节点，下面查找起始节点
        Transform goodlayPositon = null;  //goodlay节点

        //查找移动棋子的起始节点
        foreach (Transform tempTransform in MrJack_GameDefaultManager._mapTrans)
        {
            // The starting unit gets level 0, which is where RecallSteps stops.
            if (tempTransform.GetComponent<MrJack_MapUnit>().mapUnitXYZ == this.chessUnitXYZ)    //如果找到了角色棋子的起始节点
            {
                mapPositionQueue.Enqueue(tempTransform);     //存入入口点
                this._standAtMapTransform = tempTransform;    //保存角色棋子的起始节点
                this._standAtMapTransform.GetComponent<MrJack_MapUnit>()._stepLevel = 0;   //回溯停止点的头一步
            }
            // The Goodley piece is found by name among this piece's siblings, so it must exist
            // under the same parent.
            if (tempTransform.GetComponent<MrJack_MapUnit>().mapUnitXYZ == this.transform.parent.Find("Sergeant_Goodley").GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
            {
                goodlayPositon = tempTransform;      //找到goodlay节点
            }
            // Ends the scan once both the start unit and the Goodley unit are known.
            if (mapPositionQueue.Count != 0 && goodlayPositon != null)      //都找到了则终止查询
            {
                break;
            }
        }
        int executeTimes = 0;      //执行次数
        this.SprayStepLevelForMapUnit(mapPositionQueue, goodlayPositon, executeTimes);
    }
    public void ChessClick()
    {
        // Clicks are ignored while the mask panel is shown.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf == true)
        {
            return;
        }
        // During a Gull exchange, clicking any piece other than Gull requests a swap, and clicking
        // Gull itself does nothing.
        if (MrJack_GameDefaultManager.Instance._gullExchangeRole == true)
        {
            if (chessUnitKind != ChessUnitKind.Sir_William_Gull)   //点击的不是威廉角色则互换
            {
                this.SendGullexchangeMessage();
            }
        }
        else
        {
            //如果当前阶段是使用good lay协助探长点击active chess
            if (MrJack_GameDefaultManager.Instance.GoodlayCallRole == true)
            {
                this.ResetAllStepLevel();     //点击以后，先重置所有节点的步数为100，在后面重新计算
                this.highLightsForGoodlayCallRole = new List<int>();
                Queue<Transform> mapPositionQueue = new Queue<Transform>();     //存放入口节点，下面查找起始节点
                Transform goodlayPositon = null;    //goodlay节点

                //查找移动棋子的起始节点
                foreach (Transform tempTransform in MrJack_GameDefaultManager._mapTrans)
                {
                    if (tempTransform.GetComponent<MrJack_MapUnit>().mapUnitXYZ == this.chessUnitXYZ)   //如果找到了角色棋子的起始节点
                    {
                        mapPositionQueue.Enqueue(tempTransform);        //存入入口点
                        this._standAtMapTransform = tempTransform;      //保存角色棋子的起始节点
                        this._standAtMapTransform.GetComponent<MrJack_MapUnit>()._stepLevel = 0;    //回溯停止点的头一步
                    }
                    if (tempTransform.GetComponent<MrJack_MapUnit>().mapUnitXYZ == this.transform.parent.Find("Sergeant_Goodley").GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
                    {
                        goodlayPositon = tempTransform;     //找到goodlay节点
                    }
                    if (mapPositionQueue.Count != 0 && goodlayPositon != null)      //都找到了则终止查询
                    {
                        break;
                    }
                }
                int executeTimes = 0;      //执行次数
                this.SprayStepLevelForMapUnit(mapPositionQueue, goodlayPositon, executeTimes);
            }
            //点击sir william的技能图标或者点击John smith, sergeant gooloydy, jer bert的角色图标
            else
            {


                // Skill-first kinds open the popup window and give the message box this piece, its
                // object and a new path finder, which the piece keeps as well.
                if (this._isSkillCanFirst == true)
                {
                    MrJack_ChessUnit chessUnit = this.gameObject.GetComponent<MrJack_ChessUnit>();
                    MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
                    MrJack_MessageBox.Instance._chessUnit = chessUnit;
                    MrJack_MessageBox.Instance._sender = this.gameObject;
                    MrJack_MessageBox.Instance._hexAStar = new MrJack_HexAStar(this.gameObject);
                    this._hexAStar = MrJack_MessageBox.Instance._hexAStar;
                    this._interactable = false;
                }
                else   //点中了小黄车
                {
                    //点中小黄车的时候显示选中效果，未点中显示其他的选中效果
                    foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
                    {
                        ChessUnitKind kind = chess.GetComponent<MrJack_ChessUnit>().chessUnitKind;

                        if (chessUnitKind == ChessUnitKind.PoliceBoardA ||
                         chessUnitKind == ChessUnitKind.PoliceBoardB ||
                         chessUnitKind == ChessUnitKind.cap0 ||
                         chessUnitKind == ChessUnitKind.cap1 ||
                         chessUnitKind == ChessUnitKind.light1 ||
                         chessUnitKind == ChessUnitKind.light2 ||
                         chessUnitKind == ChessUnitKind.light3 ||
                         chessUnitKind == ChessUnitKind.light4 ||
                         chessUnitKind == ChessUnitKind.light5 ||
                         chessUnitKind == ChessUnitKind.light6)
                        {
                            if (kind == chessUnitKind)
                            {
                                chess.Find("select_effect").gameObject.SetActive(true);
                            }
                            else
                            {
                                chess.Find("select_effect").gameObject.SetActive(false);
                            }
                        }
                    }
                    //点中了小黄车
                    if (chessUnitKind == ChessUnitKind.Sherlock_Holmes ||
                    chessUnitKind == ChessUnitKind.John_H_Watson ||
                    chessUnitKind == ChessUnitKind.Miss_Stealthy ||
                    chessUnitKind == ChessUnitKind.PoliceBoardA ||
                    chessUnitKind == ChessUnitKind.PoliceBoardB ||
                    chessUnitKind == ChessUnitKind.cap0 ||
                    chessUnitKind == ChessUnitKind.cap1 ||
                    chessUnitKind == ChessUnitKind.light1 ||
                    chessUnitKind == ChessUnitKind.light2 ||
                    chessUnitKind == ChessUnitKind.light3 ||
                    chessUnitKind == ChessUnitKind.light4 ||
                    chessUnitKind == ChessUnitKind.light5 ||
                    chessUnitKind == ChessUnitKind.light6)
                    {
                        this.SendSearchRouteMessage();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 互换出租车，全景摄像机等角色到泰晤士河旁边的暗探中
    /// </summary>
    public void GullExchangeRole()
    {
        // Every piece is made non-interactable and loses its highlight before the swap starts.
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            if (chess.GetComponent<MrJack_ChessUnit>()._interactable == true)
            {
                chess.GetComponent<MrJack_ChessUnit>()._interactable = false;
            }
            chess.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
        }
        // Gull is found by name among the siblings; this piece is the one that swaps places with
        // him.
        Transform gullTransform = this.transform.parent.Find("Sir_William_Gull");     //发送的消息中，origion chessXYZ是威廉角色的坐标
        Transform roleTransform = this.transform;                                     ////发送的消息中，中的target chessXYZ是互换角色的坐标
        // Swaps occupancy using the coordinates from before the swap below. The unit under this
        // piece now holds Gull, and the unit under Gull now holds this piece. Moving this loop
        // after the coordinate swap would match the wrong units.
        foreach (Transform tf in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit mapUnit = tf.GetComponent<MrJack_MapUnit>();
            if (mapUnit.mapUnitXYZ == this.chessUnitXYZ)
            {
                mapUnit._standOnRole = gullTransform.gameObject;
                gullTransform.GetComponent<MrJack_ChessUnit>()._standAtMapTransform = tf;
            }
            else if (mapUnit.mapUnitXYZ == gullTransform.GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
            {
                mapUnit._standOnRole = this.gameObject;
                _standAtMapTransform = tf;
            }
        }

        // Coordinates are swapped through a copy, since Vector3 is a value type.
        Vector3 tempXYZ = new Vector3(this.chessUnitXYZ.x, this.chessUnitXYZ.y, this.chessUnitXYZ.z);
        this.chessUnitXYZ = gullTransform.GetComponent<MrJack_ChessUnit>().chessUnitXYZ;
        gullTransform.GetComponent<MrJack_ChessUnit>().chessUnitXYZ = tempXYZ;


        // Insert at 0 starts Gull's move together with this piece's, so both take 1 second and the
        // callback runs when they finish.
        Sequence transSequenceGo = DOTween.Sequence();
        transSequenceGo.Append(this.transform.DOLocalMove(gullTransform.localPosition, 1f, false));
        transSequenceGo.Insert(0, gullTransform.transform.DOLocalMove(roleTransform.localPosition, 1f, false));
        transSequenceGo.AppendCallback(SequenceCallBack);
    }
    /// <summary>
    /// Finishes the swap: redraws Watson's angle if he moved, clears the exchange flag, marks both
    /// the move and the skill as used, and ends message handling.
    /// </summary>
    void SequenceCallBack()
    {
        if (chessUnitKind == ChessUnitKind.John_H_Watson)
        {
            MrJack_GameDefaultManager.Instance._mapScript.RedrawWatsonAngle(MrJack_GameDefaultManager.Instance._John_H_WastonAngle);
        }

        MrJack_GameDefaultManager.Instance._gullExchangeRole = false;
        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;    //表示已经执行过角色移动
        MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;  //表示已经执行过技能用法
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }

    void Update()
    {

    }

    /// <summary>
    /// 染色选中的棋子
    /// </summary>
    public void ChessIconStartBlink()
    {
        // Moving to the last sibling draws this piece above the others under the same parent.
        this.transform.SetAsLastSibling();
        this.transform.Find("select_effect").gameObject.SetActive(true);
    }
    /// <summary>
    /// 无色选中的棋子
    /// </summary>
    public void ChessIconStopBlink()
    {
        this.transform.Find("select_effect").gameObject.SetActive(false);
    }

    /// <summary>
    /// 广度优先遍历查询角色棋子所在点依照神探对Jack场景地图上绘制Step Level
    /// </summary>
    /// <param name="mapPositionQueue"></param>
    /// <param name="goodlayPositon"></param>
    /// <param name="executeTimes"></param>
    void SprayStepLevelForMapUnit(Queue<Transform> mapPositionQueue, Transform goodlayPositon, int executeTimes)
    {
        Transform mapTransform = mapPositionQueue.Peek();       //取出地图出队列上的地图单位的transform

        // Reaching Goodley at level 0 or 1 means this piece is on or next to him, so the levels
        // are reset and a close message is sent. A greater level starts a backtrack with three
        // empty step lists.
        if (mapTransform == goodlayPositon)     //循环遍历实现了入口点是威廉角色，則跳出循环，开始回溯
        {
            Queue<Transform> stepBacklevelQueue = new Queue<Transform>();
            stepBacklevelQueue.Enqueue(mapTransform);
            if (mapTransform.GetComponent<MrJack_MapUnit>()._stepLevel <= 1)
            {
                this.ResetAllStepLevel();
                this.SendGoodlayCallMessage(true);   //点中了出租车
            }
            else
            {
                this._hexAStar = new MrJack_HexAStar();
                this._hexAStar._firstSteps = new List<Transform>();
                this._hexAStar._secondSteps = new List<Transform>();
                this._hexAStar._thirdSteps = new List<Transform>();
                this.RecallSteps(stepBacklevelQueue);
            }
            return;
        }
        else
        {
            List<Transform> unitNeghibors = mapTransform.GetComponent<MrJack_MapUnit>().neighborsList;
            //入队列的条件一定是前一个地图单位步伐之差为1，且属于从井到街道，或从街道到街道，而不属于从街道到井边
            foreach (Transform temp in unitNeghibors)
            {
                // Allowed moves from the current unit to a neighbour are street to street, street
                // to well, and well to street. Well to well and any other unit kinds are not
                // entered.
                if ((temp.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Street &&
             mapTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Street) || (
             temp.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well &&
             mapTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Street) || (
              temp.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Street &&
             mapTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well))
                {
                    // Example: the current unit is at level 2 and the neighbour is at 100, so the
                    // neighbour is enqueued and set to 3.
                    if (temp.GetComponent<MrJack_MapUnit>()._stepLevel == 100 ||
                    temp.GetComponent<MrJack_MapUnit>()._stepLevel - mapTransform.GetComponent<MrJack_MapUnit>()._stepLevel > 1) //如果发现在本层地图单位的旁边有属于下一层的地图单位，就入队列，并绘制该地图单位
                    {
                        mapPositionQueue.Enqueue(temp);                 //只要满足这个条件时的地图单位才入队列
                        temp.GetComponent<MrJack_MapUnit>()._stepLevel = mapTransform.GetComponent<MrJack_MapUnit>()._stepLevel + 1;      //绘制进入该地图单位的步数
                    }
                }
            }
        }
        // The current unit leaves the queue whether or not it added neighbours.
        mapPositionQueue.Dequeue();         //遍历完一个地图点之后出队列（不管有没有进入下一层的地图单位，就出列）
        executeTimes++;
        this.SprayStepLevelForMapUnit(mapPositionQueue, goodlayPositon, executeTimes);
    }
    /// <summary>
    /// 重新设置所有节点属于本次查询搜寻的步骤数
    /// </summary>
    void ResetAllStepLevel()
    {
        // Clears levels left by any earlier search, so the spread and the backtrack see only this
        // search.
        foreach (Transform temp in MrJack_GameDefaultManager._mapTrans)
        {
            temp.GetComponent<MrJack_MapUnit>()._stepLevel = 100;
        }
    }

    /// <summary>
    /// 回溯路径
    /// </summary>
    /// <param name="recallStepsQueue"></param>
    void RecallSteps(Queue<Transform> recallStepsQueue)
    {
        MrJack_MapUnit currentMapUnit = recallStepsQueue.Peek().GetComponent<MrJack_MapUnit>();  //取出当前节点单位
        //如果当前节点是算路起始节点，则回溯完毕，但目标地点不是起始节点
        if (currentMapUnit._stepLevel == 0)
        {
            this.SendGoodlayCallMessage(false);
            return;
        }

        //如果是路径上的节点
        foreach (Transform temp in currentMapUnit.neighborsList)
        {
            MrJack_MapUnit neighboarMapUnit = temp.GetComponent<MrJack_MapUnit>();
            //且路径上的节点属于当前节点的前一个节点，则入回溯的队列，并为本次回溯路径加上高亮节点,入队列的路径节点一定是要满足：1.在上一层；2.节点为直上直下，因为目标节点的外层遍历只加入了直上直下的节点
            if (neighboarMapUnit._stepLevel + 1 == currentMapUnit._stepLevel &&
                Mathf.Abs(neighboarMapUnit.mapUnitXYZ.x - currentMapUnit.mapUnitXYZ.x) +
                Mathf.Abs(neighboarMapUnit.mapUnitXYZ.y - currentMapUnit.mapUnitXYZ.y) +
                Mathf.Abs(neighboarMapUnit.mapUnitXYZ.z - currentMapUnit.mapUnitXYZ.z) == 2)
            {
                recallStepsQueue.Enqueue(temp);
            }
        }

        // The current unit has not been dequeued yet, so Peek returns it again, and the occupancy
        // check below applies to the current unit.
        Transform positonBeforeCurrentUnti = recallStepsQueue.Peek();
        MrJack_MapUnit standOnRoleOfPositonBeforeCurrentUnti = positonBeforeCurrentUnti.GetComponent<MrJack_MapUnit>();
        // Levels 1 to 3 are recorded only while _totalSteps allows that many steps. A level above
        // 3 or above _totalSteps is walked through but not recorded. The step lists can hold
        // repeats, but the highlight list cannot.
        if (currentMapUnit._stepLevel == 3 && MrJack_GameDefaultManager.Instance._totalSteps >= 3)
        {
            this._hexAStar._thirdSteps.Add(currentMapUnit.transform);     //高亮路径上的节点添加进整体高亮组内
            this._hexAStar.chess = this.gameObject;
            if (!this.highLightsForGoodlayCallRole.Contains(currentMapUnit._mapNumber) && standOnRoleOfPositonBeforeCurrentUnti._standOnRole == null)
            {
                this.highLightsForGoodlayCallRole.Add(currentMapUnit._mapNumber);
            }
        }
        else if (currentMapUnit._stepLevel == 2 && MrJack_GameDefaultManager.Instance._totalSteps >= 2)
        {
            this._hexAStar._secondSteps.Add(currentMapUnit.transform);     //高亮路径上的节点添加进整体高亮组内
            this._hexAStar.chess = this.gameObject;
            if (!this.highLightsForGoodlayCallRole.Contains(currentMapUnit._mapNumber) && standOnRoleOfPositonBeforeCurrentUnti._standOnRole == null)
            {
                this.highLightsForGoodlayCallRole.Add(currentMapUnit._mapNumber);
            }
        }
        else if (currentMapUnit._stepLevel == 1 && MrJack_GameDefaultManager.Instance._totalSteps >= 1)
        {
            this._hexAStar._firstSteps.Add(currentMapUnit.transform);     //高亮路径上的节点添加进整体高亮组内
            this._hexAStar.chess = this.gameObject;
            if (!this.highLightsForGoodlayCallRole.Contains(currentMapUnit._mapNumber) && standOnRoleOfPositonBeforeCurrentUnti._standOnRole == null)
            {
                this.highLightsForGoodlayCallRole.Add(currentMapUnit._mapNumber);
            }
        }
        recallStepsQueue.Dequeue();     //回溯完一个点之后就出队列
        this.RecallSteps(recallStepsQueue);  //并继续执行回溯
    }

    /// <summary>
    /// 给其他玩家同步选择角色的Route,发送是谁移动了，移动的角色名字
    /// </summary>
    public void SendSearchRouteMessage()
    {
        // move_chess is the kind's integer value; chess_kind tells "person" apart from "thing".
        JsonData sendData = new JsonData();
        sendData["action"] = "search_route";
        sendData["move_chess"] = (int)this.chessUnitKind;    //发送点击的角色的chessKind
        if (chessUnitKind == ChessUnitKind.Inspector_Lestrade ||
            chessUnitKind == ChessUnitKind.Jeremy_Bert ||
            chessUnitKind == ChessUnitKind.John_H_Watson ||
            chessUnitKind == ChessUnitKind.John_Smith ||
            chessUnitKind == ChessUnitKind.Miss_Stealthy ||
            chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
            chessUnitKind == ChessUnitKind.Sherlock_Holmes ||
            chessUnitKind == ChessUnitKind.Sir_William_Gull)
        {
            // A detective gets detective_selectStory. Jack clicking his own piece after day 1 gets
            // jack_skill. Every other case, things included, gets jack_startMessage.
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                sendData["route_form"] = (int)RouteForm.detective_selectStory;     //点击角色棋子的样式
            }
            else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack && this.chessUnitKind == MrJack_GameDefaultManager.Instance._jackChessUnitKind && MrJack_GameDefaultManager.Instance.CurrentDay > 1)
            {
                sendData["route_form"] = (int)RouteForm.jack_skill;     //点击角色棋子的样式
            }
            else
            {
                sendData["route_form"] = (int)RouteForm.jack_startMessage;     //点击角色棋子的样式
            }
            sendData["chess_kind"] = "person";
        }
        else
        {
            sendData["chess_kind"] = "thing";
            sendData["route_form"] = (int)RouteForm.jack_startMessage;     //点击角色棋子的样式
        }
        sendData["from_type"] = "app";             //点击角色棋子的样式
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(sendData);
    }
    /// <summary>
    /// 接受到发送寻路消息之后的集体执行
    /// </summary>
    /// <param name="routeForm"></param>
    /// <param name="chessKind"></param>
    public void SyncRoute(RouteForm routeForm, string chessKind)
    {
        // Only person routes turn off clicking; thing routes leave _interactable unchanged.
        if (_interactable == true && chessKind == "person")
        {
            _interactable = false;     //点中了角色，就禁用角色的左键激活
        }
        Transform locationTransform = MrJack_GameDefaultManager._mapTrans;
        // Each received route builds a fresh path finder bound to this piece and the map root.
        this._hexAStar = new MrJack_HexAStar(routeForm) { chess = this.gameObject, map_trans = locationTransform };
        if (this.chessUnitKind == ChessUnitKind.John_H_Watson)
        {
            // Watson's exposed units have their highlight images cleared before the new search
            // runs.
            foreach (Transform tempTrans in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
            {
                this._hexAStar.ClearHighlightImage(tempTrans, tempTrans.GetComponent<MrJack_MapUnit>());
            }
        }
        this._hexAStar.SearchRoute();      
    }

    /// <summary>
    /// 发送gull角色互换的消息
    /// </summary>
    private void SendGullexchangeMessage()
    {
        JsonData data = new JsonData();
        data["action"] = "gull_exchange";
        data["move_chess"] = (int)this.chessUnitKind;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
    }

    /// <summary>
    /// 发送spray goodly的消息,如果是关闭则给对面传空字典，并且只要点中就关闭
    /// </summary>
    private void SendGoodlayCallMessage(bool toClose)
    {
        JsonData data = new JsonData();
        data["action"] = "light_goodlay_call";
        data["move_chess"] = (int)this.chessUnitKind;
        data["steps"] = new JsonData();
        if (toClose == true)       //点中了coachman，关闭goodlycall的高亮
        {
            data["steps"] = null;     //关闭对面的goodlay call
        }
        else
        {
            for (int n = 0; n < this.highLightsForGoodlayCallRole.Count; n++)
            {
                data["steps"][n.ToString()] = this.highLightsForGoodlayCallRole[n];
            }
            if (this.highLightsForGoodlayCallRole.Count == 0)
            {
                data["steps"] = null;
            }
        }
        data["first_steps"] = null;
        data["second_steps"] = null;
        data["third_steps"] = null;
        if (toClose == false)
        {
            if (this._hexAStar._firstSteps.Count != 0)
            {
                data["first_steps"] = new JsonData();
                for (int i = 0; i < this._hexAStar._firstSteps.Count; i++)
                {
                    data["first_steps"][i.ToString()] = this._hexAStar._firstSteps[i].GetComponent<MrJack_MapUnit>()._mapNumber;
                }
            }
            if (this._hexAStar._secondSteps.Count != 0)
            {
                data["second_steps"] = new JsonData();
                for (int i = 0; i < this._hexAStar._secondSteps.Count; i++)
                {
                    data["second_steps"][i.ToString()] = this._hexAStar._secondSteps[i].GetComponent<MrJack_MapUnit>()._mapNumber;
                }
            }
            if (this._hexAStar._thirdSteps.Count != 0)
            {
                data["third_steps"] = new JsonData();
                for (int i = 0; i < this._hexAStar._thirdSteps.Count; i++)
                {
                    data["third_steps"][i.ToString()] = this._hexAStar._thirdSteps[i].GetComponent<MrJack_MapUnit>()._mapNumber;
                }
            }
        }
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
    }

    /// <summary>
    /// 接收到向想要-light-的addnotify,接到消息执行高亮
    /// </summary>
    /// <param name="highLights"></param>
    /// <param name="movechess"></param>
    public void SyncLight(List<int> highLights, Transform movechess)
    {
        // Uses the moving piece's path finder itself, so it must already be set; highlights go
        // through that shared instance.
        this._hexAStar = movechess.GetComponent<MrJack_ChessUnit>()._hexAStar;
        this._hexAStar.chess = movechess.gameObject;
        foreach (int mapNumber in highLights)
        {
            // Map numbers are used as child indices under the map root.
            this._hexAStar.HighlightImage(MrJack_GameDefaultManager._mapTrans.GetChild(mapNumber), MrJack_GameDefaultManager._mapTrans.GetChild(mapNumber).GetComponent<MrJack_MapUnit>());
        }
    }
    Tweener _scaleTweener;
    /// <summary>
    /// 角色卡图的缩放动效
    /// </summary>
    /// <param name="interactable"></param>
    public void PlayChessScaleAnimation(bool interactable)
    {
        // Enabling animates only character kinds, and other kinds are left as they are. Disabling
        // tweens any piece back to scale one and pauses the stored loop.
        if (interactable == true)
        {
            if (chessUnitKind == ChessUnitKind.Inspector_Lestrade ||
           chessUnitKind == ChessUnitKind.Jeremy_Bert ||
           chessUnitKind == ChessUnitKind.John_H_Watson ||
           chessUnitKind == ChessUnitKind.John_Smith ||
           chessUnitKind == ChessUnitKind.Miss_Stealthy ||
           chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
           chessUnitKind == ChessUnitKind.Sherlock_Holmes ||
           chessUnitKind == ChessUnitKind.Sir_William_Gull)
            {
                // Scales to (1.3, 1.3, 0) over 0.7 seconds, and SetLoops(-1) repeats this without
                // end.
                _scaleTweener = this.gameObject.transform.DOScale(new Vector3(1f, 1f, 0f) * 1.3f, 0.7f);
                _scaleTweener.SetLoops(-1);
            }
        }
        else
        {
            this.gameObject.transform.DOScale(Vector3.one, 0.7f);
            if (_scaleTweener != null)
            {
                _scaleTweener.Pause();
            }
        }
    }
}
