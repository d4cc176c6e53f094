/*
 * Holds the client-side game state in a lazily created singleton and links parts of it to the UI
 * through property setters. Canoperate shows or hides the operate layer, GoodlayCallRole turns
 * clicks on or off for the cap0 and cap1 pieces, and Player_CMD retitles the card lists.
 * RoleChessAlreadyMoved and RoleSkillAlreadyUsed together enable the end-round button, and setting
 * CurrentRound clears both. The static transforms and _mapScript must be assigned before these
 * setters run, because the setters read them without checks.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MrJack_GameDefaultManager
{

    /// <summary>
    /// Backing field for Instance. Assigning it directly skips the list setup done in the getter.
    /// </summary>
    public static MrJack_GameDefaultManager _instance;
    public static Transform _mapTrans;
    public static Transform _chessTrans;
    public static Transform _routeTrans;

    public GameObject _UIGamePanel;
    [HideInInspector]
    public int _John_H_WastonAngle = 30;
    [HideInInspector]
    public MrJack_Map _mapScript;

    List<ChessUnitKind> _roleChessList;

    /// <summary>
    /// 奇数轮次卡
    /// </summary>
    [HideInInspector]
    public List<ChessUnitKind> _oddRoundCardList;

    /// <summary>
    /// 偶数轮次卡
    /// </summary>
    [HideInInspector]
    public List<ChessUnitKind> _evenRoundCardList;

    [HideInInspector]
    public ChessUnitKind _jackChessUnitKind;

    [HideInInspector]
    public RoleKind _roleKind;

    [HideInInspector]
    public List<Transform> _John_H_WastonExposeList;

    [HideInInspector]
    public bool _gullExchangeRole;
    private int _canoperate = 1;//是否可操作 1-不可操作 0-操作

    [HideInInspector]
    public int _totalSteps = 3;

    /// <summary>
    /// 【麦考伊福尔摩斯】技能优先使用
    /// </summary>
    [HideInInspector]
    public bool _usingSkillFirst = true;
    /// <summary>
    /// 【古德莱夫探长】act2
    /// 1、使用能力后无论是否成功呼叫，古德莱夫探长都必须把自己移动到转盘上的停留点；
    /// 2、如果古德莱夫探长没有成功呼叫，他还可以进行一次移动；
    /// 3、古德莱夫探长如果失败使用技能，必须移动一格，并且不可发动技能
    /// </summary>
    bool _goodlayCallRole;
    /// <summary>
    /// 【约翰·H.华生医生】游戏结束时，用14号人物卡做抓杰克，act8，游戏结束仍然翻开一张牌 _lastRoundExposeFlag
    /// 【克拉格沙】交换道具-【麦考伊福尔摩斯】开的牌
    /// </summary>
    public bool _lastRoundExposeFlag = true;

    /// <summary>
    /// 当前回合
    /// </summary>
    int _currentRound = -1;
    public int _currentDay = -1;
    /// <summary>
    /// 角色棋子是否已经移动了
    /// </summary>
    bool _roleChessAlreadyMoved = false;

    /// <summary>
    ///  普通行动结束条件是发动角色独有技能，反之岛草原行动结束条件是，
    /// 【麦考伊福尔摩斯】【米兰尼亚小姐】、【古德莱夫探长】、【詹姆斯·墨菲】
    /// </summary>
    bool _roleSkillAlreadyUsed = false;

    CMD _player_CMD;
    /// <summary>
    /// The first read creates the manager with its odd-round, even-round and expose lists.
    /// Assigning null makes the next read build a fresh manager.
    /// </summary>
    public static MrJack_GameDefaultManager Instance { get { if (_instance == null) { _instance = new MrJack_GameDefaultManager(); _instance._oddRoundCardList = new List<ChessUnitKind>(); _instance._evenRoundCardList = new List<ChessUnitKind>(); _instance._John_H_WastonExposeList = new List<Transform>(); } return MrJack_GameDefaultManager._instance; } set { _instance = value; } }
    /// <summary>
    /// Created on first read, separately from the lists built in Instance.
    /// </summary>
    public List<ChessUnitKind> RoleChessList { get { if (_roleChessList == null) _roleChessList = new List<ChessUnitKind>(); return _roleChessList; } }
    /// <summary>
    /// A value of 1 hides the L_Canoperate layer and any other value shows it. The field is updated
    /// before the UI call.
    /// </summary>
    public int Canoperate
    {
        get { return _canoperate; }
        set
        {
            _canoperate = value;
            if (value == 1)
            {
                MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Canoperate);
            }
            else
            {
                MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Canoperate);
            }
        }
    }

    /// <summary>
    /// Walks the children of the static _chessTrans and sets raycastTarget on the Image of each
    /// child named cap0 or cap1. true makes them unclickable and false clickable again, so each
    /// such child needs an Image component.
    /// </summary>
    public bool GoodlayCallRole
    {
        get { return _goodlayCallRole; }
        set
        {
            _goodlayCallRole = value;
            if (value)
            {
                foreach (Transform chessTrans in _chessTrans)
                {
                    if (chessTrans.name == ChessUnitKind.cap0.ToString() || chessTrans.name == ChessUnitKind.cap1.ToString())
                    {
                        //不可点击
                        chessTrans.GetComponent<Image>().raycastTarget = false;
                    }
                }
            }
            else
            {
                foreach (Transform chessTrans in _chessTrans)
                {
                    if (chessTrans.name == ChessUnitKind.cap0.ToString() || chessTrans.name == ChessUnitKind.cap1.ToString())
                    {
                        //可点击
                        chessTrans.GetComponent<Image>().raycastTarget = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The end-round button is enabled only when this flag and RoleSkillAlreadyUsed are both true
    /// and the main panel's mask is inactive, so whichever flag is set last triggers it. Setting
    /// false never disables the button here.
    /// </summary>
    public bool RoleChessAlreadyMoved
    {
        get { return _roleChessAlreadyMoved; }
        set
        {
            _roleChessAlreadyMoved = value;
            if (RoleSkillAlreadyUsed && value && MrJack_PanelMainUIController.Instance.PanelMask.activeSelf == false)
            {
                this._mapScript.EndRoundBtnEnable();
            }
        }
    }
    /// <summary>
    /// Mirrors RoleChessAlreadyMoved: setting this true after the chess has moved can enable the
    /// end-round button.
    /// </summary>
    public bool RoleSkillAlreadyUsed
    {
        get { return _roleSkillAlreadyUsed; }
        set
        {
            _roleSkillAlreadyUsed = value;
            if (_roleChessAlreadyMoved && value && MrJack_PanelMainUIController.Instance.PanelMask.activeSelf == false)
            {
                this._mapScript.EndRoundBtnEnable();
            }
        }
    }
    /// <summary>
    /// Each card-choosing command updates the title of the matching card list. Any other command is
    /// only stored.
    /// </summary>
    public CMD Player_CMD
    {
        get { return _player_CMD; }
        set
        {
            _player_CMD = value;
            switch (_player_CMD)
            {
                case CMD.detective_choose_firstcard:
                    MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.detective_choose_firstcard);
                    break;
                    case CMD.detective_choose_secondcard:
                    MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.detective_choose_secondcard);
                    break;
                    case CMD.jack_choose_firstcard:
                    MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.jack_choose_firstcard);
                    break;
                    case CMD.jack_choose_secondcard:
                    MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.jack_choose_secondcard);
                        break;
                case CMD.holmes_choose_innocent:
                    MrJack_UICardListController.Instance._innocentCardListScript.ChangeTitleWithCMD(CMD.holmes_choose_innocent);
                    break;
            }
        }
    }



    /// <summary>
    /// A new round clears both turn flags through their setters, each only when it is currently
    /// true.
    /// </summary>
    public int CurrentRound
    {
        get { return _currentRound; }
        set
        {
            _currentRound = value;
            if (MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved)
            {
                MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;
            }
            if (MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed)
            {
                MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;
            }
        }
    }

    public int CurrentDay
    {
        get { return _currentDay; }
        set
        {
            _currentDay = value;
        }
    }
    internal bool isRobotRoom;
}
