/*
 * Handles one hex tile of the board. A click on the tile sends a move request over the room
 * network, and SyncMove replays a move by finding the piece, its start tile and a path, then
 * animating the piece and updating which tile holds it. Roles walk the tiles of a path that
 * FindMovingWay rebuilds from the piece's step lists, and they shrink and reappear between
 * adjacent wells. Object pieces slide straight to the tile or swap with it. ChessEndChoose runs
 * when the animation ends and sets the shared game-manager flags that decide which skill targets
 * blink and when the turn's step budget resets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// Sits on each tile object together with a Button. Sibling tiles under the same parent are
/// searched both to find start tiles and to turn tile numbers back into tiles.
/// </summary>
public class MrJack_MapUnit : MonoBehaviour
{
    /// <summary>
    /// mapUnit的地图格子种类
    /// </summary>
    public MapUnitKind mapUnitKind;
    /// <summary>
    /// mapUnit的坐标
    /// </summary>
    public Vector3 mapUnitXYZ;
    /// <summary>
    /// 棋子---游戏角色
    /// 被选择要移动的棋子，在点地块内某处 后 即将要移动的棋子
    /// </summary>
    public GameObject movedChess;
    ///     <summary>
    ///     起始地点的MapUnit
    ///     </summary>
    public Transform startTransform;
    ///     <summary>
    ///     当前地块中相邻的地块的Transform
    ///     </summary>
    public List<Transform> neighborsList;
    ///     <summary>
    ///     地块上的角色,站在此地块上的角色(包括五种侦探,杰克)
    ///     </summary>
    public GameObject _standOnRole;
    ///     <summary>
    ///     地块上的物件(放置三色方块，一赏金告示。二雾)
    ///     </summary>
    public GameObject _putOnObject;
    public bool _isSeached;

    // 这个为了能让两个地块只能移动一位
    public MrJack_HexAStar _hexAStar;
    public Transform _parentStep;
    /// <summary>
    /// Starting value of _stepLevel, set in Awake. ChessEndChoose also uses it as the sibling index
    /// that lifts Watson's piece above siblings with lower indices.
    /// </summary>
    public const int DEFAULT_STEP_LEVEL = 100;
    public int _stepLevel;
    /// <summary>
    /// Identifier of the tile, carried as target_position in move messages and matched by
    /// MapNumberToTransform.
    /// </summary>
    public int _mapNumber;
    /// <summary>
    /// Ordered tiles from the first step to this tile; the start tile is not included.
    /// FindMovingWay fills it during SyncMove and RoleMove reads it.
    /// </summary>
    private List<Transform> _movingWay;
    /// <summary>
    /// Seconds per path step. RoleMove derives its insert times from it; for example, the move
    /// sound for step 2 is queued at (2 + 0.8) * 0.5 = 1.4 s.
    /// </summary>
    private float animationTime = 0.5f;
    private MrJack_MoveChessCommand _moveChessCommand;
    /// <summary>
    /// Role whose identity the detective confirmed on this tile. While it is set, ChessEndChoose
    /// sends catch_jack instead of setting up skills.
    /// </summary>
    public GameObject defaultRole;

    private void Awake()
    {
        _stepLevel = DEFAULT_STEP_LEVEL;
    }
    private void Start()
    {
        Image btnMask = this.GetComponent<Image>();
        if (btnMask != null)
        {
            // Clicks on pixels whose alpha is below 0.1 are ignored, so only the visible hex shape
            // reacts and the transparent corners of its bounding box do not.
            btnMask.alphaHitTestMinimumThreshold = 0.1f;
        }

        // Each click wraps the move from startTransform to this tile in a command and hands it to
        // the map's command manager instead of moving anything directly.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // The start tile is looked up from the piece's coordinates only when a piece is
            // selected and no start tile is cached yet.
            if (startTransform == null && movedChess != null)
            {
                FindStartTransform();
            }
            MrJack_Map mapScript = MrJack_GameDefaultManager.Instance._mapScript;

            _moveChessCommand = new MrJack_MoveChessCommand(movedChess, startTransform, this.transform);
            mapScript._commandManager.ExecuteCommand(_moveChessCommand);
        });
    }
    /// <summary>
    /// 改变当前地块中movedChess的坐标和地图
    /// </summary>
    public void MapUnitOnClick()
    {
        // Clears the route highlight, adjusts the cancel button and sends a move_chess message.
        // The piece is not moved here; SyncMove does that and reads the same keys. Nothing is sent
        // when no piece is selected.
        if (movedChess == null)
        {
            return;
        }
        //清除路径
        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
        //判断检查排除棋子类型(两个警察间棋子)是否该停止闪烁图标
        ChessUnitKind movedChessKind = movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        // During a Goodley call the cancel button is disabled when the moved piece is one of the
        // listed roles; Goodley himself is not in that list. Outside a call it is disabled for
        // lanterns, caps and police boards instead.
        if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            switch (movedChessKind)
            {
                case ChessUnitKind.Inspector_Lestrade:
                case ChessUnitKind.Jeremy_Bert:
                case ChessUnitKind.John_H_Watson:
                case ChessUnitKind.John_Smith:
                case ChessUnitKind.Miss_Stealthy:
                case ChessUnitKind.Sherlock_Holmes:
                case ChessUnitKind.Sir_William_Gull:
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (movedChessKind)
            {
                case ChessUnitKind.cap0:
                case ChessUnitKind.cap1:
                case ChessUnitKind.light1:
                case ChessUnitKind.light2:
                case ChessUnitKind.light3:
                case ChessUnitKind.light4:
                case ChessUnitKind.light5:
                case ChessUnitKind.light6:
                case ChessUnitKind.PoliceBoardA:
                case ChessUnitKind.PoliceBoardB:
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
                    break;
                default:
                    break;
            }
        }
        //如果有被选择的棋子或者在警察点击标记模式时
        if (movedChess || MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            if (startTransform == null)
            {
                FindStartTransform();
            }
            //其他棋子类型无功能有标记模式
            switch (movedChessKind)
            {
                // Roles send a person move flagged with the current Goodley-call state, but send
                // nothing while PanelMask is active. Every other kind sends a thing move.
                case ChessUnitKind.Inspector_Lestrade:
                case ChessUnitKind.Jeremy_Bert:
                case ChessUnitKind.John_H_Watson:
                case ChessUnitKind.John_Smith:
                case ChessUnitKind.Miss_Stealthy:
                case ChessUnitKind.Sergeant_Goodley:
                case ChessUnitKind.Sherlock_Holmes:
                case ChessUnitKind.Sir_William_Gull:
                    if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                    {
                        if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
                        {
                            SendMovingStatusMessage(1);
                        }
                        else
                        {
                            SendMovingStatusMessage(0);
                        }
                    }
                    break;
                default:
                    // Objects use the overload without arguments, which also marks a move request
                    // as pending on the map script.
                    SendMovingStatusMessage();
                    break;
            }
        }
    }
    /// <summary>
    /// 移动后其余角色使用技能
    /// </summary>
    private void AfterMove()
    {
        //判断其余角色使用技能
        if (!MrJack_GameDefaultManager.Instance.GoodlayCallRole || MrJack_GameDefaultManager.Instance._totalSteps <= 0)
        {
            // Outside a Goodley call, or once its step budget is spent, every piece stops blinking
            // and becomes unclickable. During a call with steps left, the called roles keep
            // blinking for the next move.
            foreach (Transform child in MrJack_GameDefaultManager._chessTrans)
            {
                child.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
                child.GetComponent<MrJack_ChessUnit>()._interactable = false;
            }
        }
        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
    }
    /// <summary>
    /// Animates a thing move. Caps and lanterns slide to this tile over 1 s, while police boards
    /// cross-fade instead; in both cases ChessEndChoose runs when the tween ends.
    /// </summary>
    private void ObjectMove(ChessUnitKind movedChessKind)
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move);
        //棋子分为人物和物件,物件移动前未消除高亮,若无技能则没有回调消除高亮
        if (movedChessKind == ChessUnitKind.cap0 || movedChessKind == ChessUnitKind.cap1)
        {
            // Both caps go to sibling index 0, so they are drawn beneath every other piece in the
            // UI container.
            MrJack_GameDefaultManager._chessTrans.Find("cap0").SetSiblingIndex(0);
            MrJack_GameDefaultManager._chessTrans.Find("cap1").SetSiblingIndex(0);
        }
        if (movedChessKind == ChessUnitKind.PoliceBoardA || movedChessKind == ChessUnitKind.PoliceBoardB)
        {
            // A police board does not travel. The moved board fades out over 1 s and is hidden,
            // then this tile's own _putOnObject is shown and faded in, and ChessEndChoose runs
            // after that second fade.
            Image img = movedChess.GetComponent<Image>();
            img.DOFade(0, 1).SetEase(Ease.OutBack).OnComplete(() =>
            {
                movedChess.gameObject.SetActive(false);
                _putOnObject.SetActive(true);
                Image imgOut = _putOnObject.GetComponent<Image>();
                imgOut.DOFade(1, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    ChessEndChoose();
                });
            });
            // Highlights are cleared at once because this branch returns before the slide at the
            // end, whose completion would otherwise lead on to ChessEndChoose.
            MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
            return;
        }
        movedChess.transform.DOLocalMove(transform.localPosition, 1f).OnComplete(() => { ChessEndChoose(); });
    }
    /// <summary>
    /// Builds one DOTween sequence that walks _movingWay step by step and then calls
    /// ChessEndChoose. It needs startTransform and a non-empty _movingWay, both of which SyncMove
    /// sets first.
    /// </summary>
    private void RoleMove()
    {
        // The last sibling is drawn on top, so the walking piece passes over the other pieces.
        movedChess.transform.SetAsLastSibling();
        Sequence sequence = DOTween.Sequence();
        // 防止重复，当前面一样二后一样时，只执行后面的功能，当前的不执行。
        if (startTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well && _movingWay[0].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well)
        {
            // When the piece leaves a well for an adjacent well, it first shrinks to scale 0 over
            // 0.5 s while sliding to the start tile's offset point (+0.475, +0.475). It vanishes
            // here so the loop below can make it reappear at the first step.
            sequence.Append(movedChess.transform.DOScale(0, animationTime));
            sequence.Insert(0, movedChess.transform.DOLocalMove(new Vector3(startTransform.localPosition.x + 0.475f, startTransform.localPosition.y + 0.475f, startTransform.localPosition.z), animationTime));
        }
        for (int i = 0; i < _movingWay.Count; i++)
        {
            // 不和前一后一样时走
            if (_movingWay[i].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well && i != _movingWay.Count - 1 && _movingWay[i + 1].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well)
            {
                // Step i is a well followed by a well: walk to it, then shrink and slide to its
                // offset point in parallel. With animationTime 0.5 and i = 0, the walk runs from 0
                // to 0.5 s, and the Insert at (0 + 1) * 0.5 lines the offset slide up with the
                // shrink from 0.5 to 1.0 s.
                sequence.Append(movedChess.transform.DOLocalMove(_movingWay[i].localPosition, animationTime));
                sequence.InsertCallback((i + 0.8f) * animationTime, () => MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move));
                sequence.Append(movedChess.transform.DOScale(0, animationTime));
                sequence.Insert((i + 1) * animationTime, movedChess.transform.DOLocalMove(new Vector3(_movingWay[i].localPosition.x + 0.475f, _movingWay[i].localPosition.y + 0.475f, _movingWay[i].position.z), animationTime));
            }
            // 一样角色移动,前一地块非井，井井井P。一样走二三的步骤。或最前都是井，一样时，只走一而已。当二三一样前面走
            else if (_movingWay[i].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well && i != 0 && _movingWay[i - 1].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well || (startTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well && _movingWay[0].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well && i <= 0))
            {
                // Reached when step i is a well after a well, or when i is the first step and both
                // the start tile and the first step are wells; the && groups bind before the ||.
                // The hidden piece moves to the well's offset point, then grows to scale 1 while
                // sliding to the centre. For i = 1 after a well at i = 0, the offset move runs
                // from 1.0 to 1.5 s, and the Insert at (1 + 2) * 0.5 = 1.5 s matches the grow that
                // follows.
                sequence.Append(movedChess.transform.DOLocalMove(new Vector3(_movingWay[i].localPosition.x + 0.475f, _movingWay[i].localPosition.y + 0.475f, _movingWay[i].localPosition.z), animationTime));
                sequence.Append(movedChess.transform.DOScale(1, animationTime));
                sequence.Insert((i + 2) * animationTime, movedChess.transform.DOLocalMove(_movingWay[i].localPosition, animationTime));
                sequence.InsertCallback((i + 2.8f) * animationTime, () => MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move));
            }
            else
            {
                // An ordinary step is one move of animationTime, with the move sound inserted at
                // 80% of step i's nominal slot.
                sequence.Append(movedChess.transform.DOLocalMove(_movingWay[i].localPosition, animationTime));
                sequence.InsertCallback((i + 0.8f) * animationTime, () => MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move));
            }
        }
        // The callback runs after every appended and inserted tween, so the bookkeeping happens
        // only once the piece has arrived.
        sequence.AppendCallback(() => { ChessEndChoose(); });
    }
    private void ClearHighlightImage(Transform child)
    {
        // Only a child named highlight_img is changed; its alpha is set to 0. A tile without that
        // child is left as it is.
        Transform highlightTrans = child.transform.Find("highlight_img");
        if (highlightTrans != null)
        {
            highlightTrans.GetComponent<Image>().color = new Color(255f, 182f, 182f, 0);
        }
    }
    /// <summary>
    /// 拥有技能的棋子在地块移动后的标记,选择是否使用技能
    /// </summary>
    private void ChessEndChoose()
    {
        // Runs when a move animation ends. It records the piece on its new tile, then sets the
        // shared manager flags for skill use, and each path through it ends with EndMessageExcute.
        ChessUnitKind movedChessKind = movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        switch (movedChessKind)
        {
            case ChessUnitKind.Inspector_Lestrade:
            case ChessUnitKind.Jeremy_Bert:
            case ChessUnitKind.John_H_Watson:
            case ChessUnitKind.John_Smith:
            case ChessUnitKind.Miss_Stealthy:
            case ChessUnitKind.Sergeant_Goodley:
            case ChessUnitKind.Sherlock_Holmes:
            case ChessUnitKind.Sir_William_Gull:
                // Roles occupy _standOnRole. The start tile is emptied, and the piece's
                // coordinates and tile reference move here; FindStartTransform relies on these
                // coordinates later.
                _standOnRole = movedChess;
                startTransform.GetComponent<MrJack_MapUnit>()._standOnRole = null;
                movedChess.GetComponent<MrJack_ChessUnit>().chessUnitXYZ = GetComponent<MrJack_MapUnit>().mapUnitXYZ;
                movedChess.GetComponent<MrJack_ChessUnit>()._standAtMapTransform = transform;
                break;
            case ChessUnitKind.PoliceBoardA:
            case ChessUnitKind.PoliceBoardB:
                // Boards swap kinds instead of moving: this tile's board object takes the moved
                // kind, and the moved board becomes PoliceBoardEmpty.
                _putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind = movedChessKind;
                movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind = ChessUnitKind.PoliceBoardEmpty;
                break;
            default:
                // Other objects, such as lanterns and caps, occupy _putOnObject, which is cleared
                // on the start tile.
                _putOnObject = movedChess;
                startTransform.GetComponent<MrJack_MapUnit>()._putOnObject = null;
                movedChess.GetComponent<MrJack_ChessUnit>().chessUnitXYZ = GetComponent<MrJack_MapUnit>().mapUnitXYZ;
                movedChess.GetComponent<MrJack_ChessUnit>()._standAtMapTransform = transform;
                break;
        }
        // Cleared so that the next move looks up its start again from the piece's updated
        // coordinates.
        startTransform = null;
        // An identity check comes first. The catch_jack message goes out and no skill targets are
        // set up.
        if (defaultRole != null)
        {
            ChessUnitKind defaultRoleChessKind = defaultRole.GetComponent<MrJack_ChessUnit>().chessUnitKind;
            SendCatchJackMessage(defaultRoleChessKind);
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
            return;
        }
        // When a Goodley call moves Watson, his light is redrawn at the manager's stored angle.
        // The rotation control below is not offered, because that switch runs only outside a call.
        if (MrJack_GameDefaultManager.Instance.GoodlayCallRole && movedChessKind == ChessUnitKind.John_H_Watson)
        {
            MrJack_GameDefaultManager.Instance._mapScript.RedrawWatsonAngle(MrJack_GameDefaultManager.Instance._John_H_WastonAngle);
        }
        // While PanelMask is active the move ends here, except for Holmes and Watson outside a
        // Goodley call. A Goodley-called move under the mask also ends the call.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
            {
                MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
                return;
            }
            else if (movedChessKind != ChessUnitKind.Sherlock_Holmes && movedChessKind != ChessUnitKind.John_H_Watson)
            {
                MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
                return;
            }
        }
        // Outside a Goodley call the moved piece's skill is prepared. Roles make their targets
        // blink and become clickable only while _usingSkillFirst is false, and moving an object
        // piece marks the skill as done.
        if (!MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            switch (movedChessKind)
            {
                case ChessUnitKind.John_H_Watson:
                    // Shows the rotation control and subscribes JohnEndChangeAngle, which marks
                    // the skill used and unsubscribes itself the first time it is called.
                    movedChess.transform.Find("RotateAngle").gameObject.SetActive(true);
                    movedChess.transform.SetSiblingIndex(DEFAULT_STEP_LEVEL);
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_JohnRotateAngle._johnChangeAngle += JohnEndChangeAngle;
                    break;
                case ChessUnitKind.Sergeant_Goodley:
                    //判断是否显示并闪烁警察棋子
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        // checkPoliceCount starts at the child count and drops by one on each
                        // pass, capping the number of passes at that count even though i is
                        // stepped back after a match. Every role except Goodley can be a target,
                        // and finding any of them sets GoodlayCallRole.
                        int checkPoliceCount = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (checkPoliceCount == 0)
                            {
                                break;
                            }
                            MrJack_ChessUnit checkPoliceChessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            ChessUnitKind checkPoliceChess = checkPoliceChessUnit.chessUnitKind;
                            if (checkPoliceChess == ChessUnitKind.Inspector_Lestrade || checkPoliceChess == ChessUnitKind.Jeremy_Bert || checkPoliceChess == ChessUnitKind.John_H_Watson || checkPoliceChess == ChessUnitKind.John_Smith || checkPoliceChess == ChessUnitKind.Miss_Stealthy || checkPoliceChess == ChessUnitKind.Sherlock_Holmes || checkPoliceChess == ChessUnitKind.Sir_William_Gull)
                            {
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
                                i--;
                            }
                            checkPoliceCount--;
                        }
                    }
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;
                case ChessUnitKind.John_Smith:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        // Same scan, aimed at the lanterns. They are matched by the enum range
                        // light1 to light6, so this depends on their declaration order.
                        int checkPoliceCount = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (checkPoliceCount == 0)
                            {
                                break;
                            }
                            MrJack_ChessUnit checkPoliceChessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            ChessUnitKind checkPoliceChess = checkPoliceChessUnit.chessUnitKind;
                            if (checkPoliceChess >= ChessUnitKind.light1 && checkPoliceChess <= ChessUnitKind.light6)
                            {
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                i--;
                            }
                            checkPoliceCount--;
                        }
                    }
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;
                case ChessUnitKind.Inspector_Lestrade:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        // Same scan for police boards. Inactive boards, such as one hidden by
                        // ObjectMove's fade, are skipped.
                        int checkPoliceCount = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (checkPoliceCount == 0)
                            {
                                break;
                            }
                            MrJack_ChessUnit checkPoliceChessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            ChessUnitKind checkPoliceChess = checkPoliceChessUnit.chessUnitKind;
                            if ((checkPoliceChess == ChessUnitKind.PoliceBoardA || checkPoliceChess == ChessUnitKind.PoliceBoardB) && checkPoliceChessUnit.gameObject.activeSelf)
                            {
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                i--;
                            }
                            checkPoliceCount--;
                        }
                    }
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;
                case ChessUnitKind.Miss_Stealthy:
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;
                case ChessUnitKind.Sir_William_Gull:
                    // Gull's skill needs no target here, so _usingSkillFirst,
                    // RoleChessAlreadyMoved and RoleSkillAlreadyUsed are all set at once.
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;
                case ChessUnitKind.Jeremy_Bert:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        // Same scan for the two caps. Each match is also moved to the last
                        // sibling, which shifts the next child into index i. Stepping i back
                        // therefore re-examines that slot, while the counter still limits the
                        // number of passes.
                        int checkPoliceCount = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (checkPoliceCount == 0)
                            {
                                break;
                            }
                            MrJack_ChessUnit checkPoliceChessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            ChessUnitKind checkPoliceChess = checkPoliceChessUnit.chessUnitKind;
                            if (checkPoliceChess == ChessUnitKind.cap0 || checkPoliceChess == ChessUnitKind.cap1)
                            {
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                checkPoliceChessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                checkPoliceChessUnit.transform.SetAsLastSibling();
                                i--;
                            }
                            checkPoliceCount--;
                        }
                    }
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;
                case ChessUnitKind.light1:
                case ChessUnitKind.light2:
                case ChessUnitKind.light3:
                case ChessUnitKind.light4:
                case ChessUnitKind.light5:
                case ChessUnitKind.light6:
                    // Moving a lantern, cap or board is itself the skill use, so the skill is
                    // marked used and _usingSkillFirst is set.
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;
                case ChessUnitKind.cap0:
                case ChessUnitKind.cap1:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;
                case ChessUnitKind.PoliceBoardA:
                case ChessUnitKind.PoliceBoardB:
                case ChessUnitKind.PoliceBoardEmpty:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;
            }
        }
        else//是否使用技能
        {
            // A Goodley call whose budget is spent: remaining blinks are cleared, the call ends
            // and the budget returns to 3. For example, moves of 2 and then 1 steps take
            // _totalSteps from 3 to 1 to 0, and this branch runs after the second move.
            if (MrJack_GameDefaultManager.Instance._totalSteps == 0)
            {
                foreach (Transform child in MrJack_GameDefaultManager._chessTrans)
                {
                    if (child.GetComponent<MrJack_ChessUnit>()._interactable)
                    {
                        child.GetComponent<MrJack_ChessUnit>()._interactable = false;
                        child.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
                    }
                }
                if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                }
                MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                MrJack_GameDefaultManager.Instance._totalSteps = 3;
                MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
            }
        }
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }
    /// <summary>
    /// One-shot handler: it marks the role skill used, then removes itself from _johnChangeAngle so
    /// that later rotations do not call it.
    /// </summary>
    public static void JohnEndChangeAngle()
    {
        MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
        MrJack_JohnRotateAngle._johnChangeAngle -= JohnEndChangeAngle;
    }
    /// <summary>
    /// 找到开始的Transform
    /// </summary>
    private void FindStartTransform()
    {
        // Scans every sibling tile for coordinates equal to the piece's. If several match, the
        // last one wins; if none match, startTransform keeps its previous value.
        foreach (Transform child in transform.parent)
        {
            if (child.GetComponent<MrJack_MapUnit>().mapUnitXYZ == movedChess.GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
            {
                startTransform = child;
            }
        }
    }
    /// <summary>
    /// 找到最佳移动路径
    /// </summary>
    private List<Transform> FindMovingWay()
    {
        // Rebuilds the path to this tile from the piece's precomputed step lists, trying first
        // steps, then second, then third, and fourth only for Miss Stealthy. Each deeper level
        // takes the first chain in list order whose consecutive tiles are neighbours, so the route
        // is connected but not chosen by cost. A tile that cannot be reached gives an empty list.
        List<Transform> movingWay = new List<Transform>();
        // _hexAStar comes from the moved piece, so the step lists reflect that piece's reach.
        _hexAStar = movedChess.GetComponent<MrJack_ChessUnit>()._hexAStar;
        bool switchIsFind = false;
        //判断en第一步中包含当前地块
        foreach (Transform firstStep in _hexAStar._firstSteps)
        {
            if (firstStep == transform)
            {
                movingWay.Add(firstStep);
                switchIsFind = true;
                break;
            }
        }
        //如果没找到继续判断第二步
        if (switchIsFind == false)
        {
            foreach (Transform secondStep in _hexAStar._secondSteps)
            {
                if (secondStep == transform)
                {
                    //再次循环判断找到的第二步在第二步的邻居是谁,明确路径
                    foreach (Transform firstStep in _hexAStar._firstSteps)
                    {
                        // Only the first first-step tile next to this second-step tile is used. If
                        // none is adjacent, the list stays empty and the third-step search below
                        // still runs.
                        if (_hexAStar.GetNeighborList(secondStep.GetComponent<MrJack_MapUnit>()).Contains(firstStep))
                        {
                            movingWay.Add(firstStep);
                            movingWay.Add(secondStep);
                            switchIsFind = true;
                            break;
                        }
                    }
                    break;
                }
            }
        }
        //判断地块是否地第三步
        if (switchIsFind == false)
        {
            foreach (Transform thirdStep in _hexAStar._thirdSteps)
            {
                if (thirdStep == transform)
                {
                    foreach (Transform firstStep in _hexAStar._firstSteps)
                    {
                        foreach (Transform secondStep in _hexAStar._secondSteps)
                        {
                            // Both links are checked: the second step must touch the first, and
                            // this third-step tile must touch that second step.
                            if (_hexAStar.GetNeighborList(secondStep.GetComponent<MrJack_MapUnit>()).Contains(firstStep) && _hexAStar.GetNeighborList(thirdStep.GetComponent<MrJack_MapUnit>()).Contains(secondStep))
                            {
                                movingWay.Add(firstStep);
                                movingWay.Add(secondStep);
                                movingWay.Add(thirdStep);
                                switchIsFind = true;
                                break;
                            }
                        }
                        if (switchIsFind == true)
                        {
                            break;
                        }
                    }
                    break;
                }
            }
        }
        //都没找到并且是miss
        if (switchIsFind == false && movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind == ChessUnitKind.Miss_Stealthy)
        {
            foreach (Transform fourthStep in _hexAStar._fourthSteps)
            {
                if (fourthStep == transform)
                {
                    foreach (Transform firstStep in _hexAStar._firstSteps)
                    {
                        foreach (Transform secondStep in _hexAStar._secondSteps)
                        {
                            foreach (Transform thirdStep in _hexAStar._thirdSteps)
                            {
                                if (_hexAStar.GetNeighborList(secondStep.GetComponent<MrJack_MapUnit>()).Contains(firstStep) && _hexAStar.GetNeighborList(thirdStep.GetComponent<MrJack_MapUnit>()).Contains(secondStep) && _hexAStar.GetNeighborList(fourthStep.GetComponent<MrJack_MapUnit>()).Contains(thirdStep))
                                {
                                    movingWay.Add(firstStep);
                                    movingWay.Add(secondStep);
                                    movingWay.Add(thirdStep);
                                    movingWay.Add(fourthStep);
                                    switchIsFind = true;
                                    break;
                                }
                            }
                            if (switchIsFind == true)
                            {
                                break;
                            }
                        }
                        if (switchIsFind == true)
                        {
                            break;
                        }
                    }
                    break;
                }
            }
        }
        // During a Goodley call the path length is charged to the shared budget. Paths of 1, 2 or
        // 3 steps subtract that many; a four-step or empty path subtracts nothing.
        if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            if (movingWay.Count == 1)
            {
                MrJack_GameDefaultManager.Instance._totalSteps--;
            }
            if (movingWay.Count == 2)
            {
                MrJack_GameDefaultManager.Instance._totalSteps -= 2;
            }
            if (movingWay.Count == 3)
            {
                MrJack_GameDefaultManager.Instance._totalSteps -= 3;
            }
        }
        return movingWay;
    }
    /// <summary>
    /// 移动路径转化为数字数组
    /// </summary>
    /// <param name="movingWay"></param>
    /// <returns></returns>
    private int[] TransformToMapNumber(List<Transform> movingWay)
    {
        // Order is kept: index i holds the _mapNumber of the i-th path tile.
        int[] arrNum = new int[movingWay.Count];
        for (int i = 0; i < movingWay.Count; i++)
        {
            arrNum[i] = movingWay[i].GetComponent<MrJack_MapUnit>()._mapNumber;
        }
        return arrNum;
    }
    /// <summary>
    /// 数字数组转化为路径
    /// </summary>
    /// <param name="arrNum"></param>
    /// <returns></returns>
    private List<Transform> MapNumberToTransform(int[] arrNum)
    {
        // Each number maps to the first sibling tile that carries it. Numbers with no matching
        // tile are dropped, so the result can be shorter than the array.
        List<Transform> movingWay = new List<Transform>();
        foreach (int e in arrNum)
        {
            foreach (Transform child in transform.parent)
            {
                if (child.GetComponent<MrJack_MapUnit>()._mapNumber == e)
                {
                    movingWay.Add(child);
                    break;
                }
            }
        }
        return movingWay;
    }
    /// <summary>
    /// Replays a move described by JSON with the keys move_chess, chess_kind and IsGoodlayCall,
    /// which the Send methods write; this tile is the destination. The moved piece is the first
    /// child of _chessTrans whose kind equals move_chess.
    /// </summary>
    public void SyncMove(JsonData data)
    {
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            if ((int)chess.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int)data["move_chess"])
            {
                movedChess = chess.gameObject;
                break;
            }
        }
        // The start tile comes from the piece's current coordinates, before ChessEndChoose moves
        // them to this tile.
        FindStartTransform();
        // Only person moves need a path. The path search charges the Goodley budget using
        // GoodlayCallRole as it stands before IsGoodlayCall is applied below.
        if ((string)data["chess_kind"] == "person")
        {
            _movingWay = FindMovingWay();
        }
        MrJack_ChessUnit movedChessUnit = movedChess.GetComponent<MrJack_ChessUnit>();
        // A flag of 1 turns the call on and disables cancel. A 0 leaves the current call state as
        // it is.
        if ((int)data["IsGoodlayCall"] == 1)
        {
            MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
            MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
        }
        if ((string)data["chess_kind"] == "thing")
        {
            ObjectMove(movedChessUnit.chessUnitKind);
        }
        else
        {
            RoleMove();
        }
        // AfterMove runs as soon as the tweens start, not when they finish; ChessEndChoose handles
        // the finish.
        AfterMove();
    }
    /// <summary>
    /// 发送发送传过去的消息
    /// </summary>
    /// <param name="IsGoodlayCall"></param>
    private void SendMovingStatusMessage(int IsGoodlayCall)
    {
        // Builds a person move holding the target tile number, the piece kind as an int and the
        // call flag. movenum is added only for a Goodley call.
        JsonData jsonData = new JsonData();
        jsonData["action"] = "move_chess";
        jsonData["target_position"] = transform.GetComponent<MrJack_MapUnit>()._mapNumber;
        jsonData["move_chess"] = (int)movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        jsonData["chess_kind"] = "person";
        if (IsGoodlayCall == 1)
        {
            jsonData["IsGoodlayCall"] = 1;
            // movenum is 1, 2 or 3, depending on which step list holds this tile.
            jsonData["movenum"] = SendCurrentRoleMoveNum();
        }
        else
        {
            jsonData["IsGoodlayCall"] = 0;
        }

        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }
    private void SendMovingStatusMessage()
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "move_chess";
        jsonData["target_position"] = transform.GetComponent<MrJack_MapUnit>()._mapNumber;
        jsonData["move_chess"] = (int)movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        jsonData["chess_kind"] = "thing";
        jsonData["IsGoodlayCall"] = 0;

        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
        // Marks a request as pending on the map script; only this thing overload does so.
        MrJack_GameDefaultManager.Instance._mapScript._moveChessMessageIsRequesting = true;
    }
    /// <summary>
    /// 如果被探测者踩到站有角色的地块
    /// 侦探点击此地块时出现询问是否鉴定框框
    /// </summary>
    public void WhetherDetectiveCheckIdentity()
    {
        // When the detective moves a role onto a tile where a role already stands, confirmation is
        // asked first. Every other case falls through to MapUnitOnClick, and with no selected
        // piece nothing happens.
        if (movedChess != null)
        {
            ChessUnitKind movedChessKind = movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
            switch (movedChessKind)
            {
                case ChessUnitKind.Inspector_Lestrade:
                case ChessUnitKind.Jeremy_Bert:
                case ChessUnitKind.John_H_Watson:
                case ChessUnitKind.John_Smith:
                case ChessUnitKind.Miss_Stealthy:
                case ChessUnitKind.Sergeant_Goodley:
                case ChessUnitKind.Sherlock_Holmes:
                case ChessUnitKind.Sir_William_Gull:
                    if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
                    {
                        if (_standOnRole != null)
                        {
                            string chineseName = MrJack_GameMainLogic.ReturnChineseName(_standOnRole.GetComponent<MrJack_ChessUnit>().chessUnitKind);
                            MrJack_PanelMainUIController.Instance.ShowUIConfirmWindow("你确定要检查" + chineseName + "的身份吗？", null);
                            // The handlers sit on static events, so each subscription must be
                            // removed again. Cancel removes both subscriptions, and confirm
                            // removes its own.
                            UIConfirmWindowController._confirmBtnOnClick += ConfirmBtnClick;
                            UIConfirmWindowController._cancelBtnOnClick += CancelBtnClick;
                            return;
                        }
                    }
                    MapUnitOnClick();
                    break;
                default:
                    MapUnitOnClick();
                    break;
            }
        }
    }
    private void CancelBtnClick()
    {
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmBtnClick;
        UIConfirmWindowController._cancelBtnOnClick -= CancelBtnClick;
    }
    private void ConfirmBtnClick()
    {
        // The role on this tile becomes defaultRole, which makes ChessEndChoose send catch_jack
        // after the move. MapUnitOnClick is invoked by name after 0.5 s, so renaming that method
        // breaks this call.
        defaultRole = _standOnRole;
        Invoke("MapUnitOnClick", 0.5f);
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmBtnClick;
    }
    private void SendCatchJackMessage(ChessUnitKind defaultRole_chessUnitKind)
    {
        // Carries only the kind of the role being accused, as target_chess.
        JsonData jsonData = new JsonData();
        jsonData["action"] = "catch_jack";
        jsonData["target_chess"] = (int)defaultRole_chessUnitKind;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }
    private int SendCurrentRoleMoveNum()
    {
        // Any tile that is in neither the first nor the second step list gets 3, whether or not it
        // is a third step.
        _hexAStar = movedChess.GetComponent<MrJack_ChessUnit>()._hexAStar;
        if (_hexAStar._firstSteps.Contains(transform))
        {
            return 1;
        }
        else if (_hexAStar._secondSteps.Contains(transform))
        {
            return 2;
        }
        return 3;
    }
}
