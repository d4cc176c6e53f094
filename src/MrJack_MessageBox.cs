/*
 * Shows a popup describing the selected character's skill and lets the player confirm, cancel or
 * collapse it. Start fills the label from _chessUnit's kind, so _chessUnit must be set before the
 * first frame, and it records the box's resting position. Confirm and cancel shrink the box and
 * act from the tween's OnKill callback. Confirm marks the pieces the skill can target as
 * interactable and blinking. Cancel either just closes on first use or has the moved piece send a
 * route search. Hide and show fold the box onto the show button and restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

    public class MrJack_MessageBox : MonoBehaviour
    {
        [HideInInspector]
        public MrJack_ChessUnit _chessUnit;
        [HideInInspector]
        public GameObject _sender;   // 判断谁发送的这条消息。

        // 按钮。
        public Button      _cancelBtn;
        public Button      _confirmBtn;
        public Button      _hideBtn;   // 收起按钮。
        public Button      _showMainBoxBtn;

        public Text        _labelText;  // 提示文字的label。
        public Transform   _mainBox;

        /// <summary>
        /// Resting local position of _mainBox, restored after a collapse.
        /// </summary>
        private Vector3    _mainBoxPosition;

        private string     _skillDetail;  // 技能的详细描述。

        /// <summary>
        /// Its chess piece sends the route search when a cancel gets past the first-use check.
        /// </summary>
        public MrJack_HexAStar   _hexAStar;

        // ---------------------------- 定义一个懒汉式单例  ------------------------

        static MrJack_MessageBox _instance;
        public static MrJack_MessageBox Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockHelper)
                    {
                        if (_instance == null)
                        {
                            // The first read of Instance adds the MessageBox prefab to the
                            // popup-window layer; the static reference is reused until Unity's
                            // destroyed-object check reports null, after which the next read
                            // builds a new box.
                            _instance = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "MessageBox", 0).GetComponent<MrJack_MessageBox>();
                        }
                    }
                }
                return _instance;
            }
        }
        private static readonly object _lockHelper = new object();


        // Use this for initialization
        private void Start()
        {
  
            // Kinds without a case leave _skillDetail unset, so the label receives null.
            switch(_chessUnit.chessUnitKind)
            {
                case ChessUnitKind.Sherlock_Holmes:
                    _skillDetail = "依次执行\n移动1~3个单元格\n随机查看一张无罪牌，排除这个角色的嫌疑";
                    break;
                case ChessUnitKind.John_H_Watson:
                    _skillDetail = "依次执行\n移动1~3个单元格\n在移动后选择一个方向，照亮前方未被障碍遮挡的其它角色，使其处于暴露状态";
                    break;
                case ChessUnitKind.Sergeant_Goodley:
                    _skillDetail = "不限顺序\n移动1~3个单元格\n可选择控制1~3个角色，将3步移动机会分配给这些角色，使其移动的离自己更近一些\r";
                    break;
                case ChessUnitKind.John_Smith:
                    _skillDetail = "不限顺序\n移动1~3个单元格\n选择一个路灯，将其移动到一个熄灭的路灯处";
                    break;
                case ChessUnitKind.Inspector_Lestrade:
                    _skillDetail = "不限顺序\n移动1~3个单元格\n选择一个警戒线，将其移动到未被封闭的路口处";
                    break;
                case ChessUnitKind.Miss_Stealthy:
                    _skillDetail = "被动天赋\n移动1~4个单元格\n移动过程中可以穿过任何一个单元格，但必须停在街道的单元格上";
                    break;
                case ChessUnitKind.Sir_William_Gull:
                    _skillDetail = "二选一\n移动1~3个单元格\n选择任意一个角色，与其交换位置。";
                    break;
                case ChessUnitKind.Jeremy_Bert:
                    _skillDetail = "不限顺序\n移动1~3个单元格\n选择一个井盖移动到另一个打开的下水道单元格上";
                    break;

            }
            _labelText.text = _skillDetail;

            // 添加监听事件。
            _confirmBtn.onClick.AddListener(ConfirmBtnClick);
            _cancelBtn.onClick.AddListener(CancelBtnClick);
            _hideBtn.onClick.AddListener(HideBtnClick);
            _showMainBoxBtn.onClick.AddListener(ShowMainBoxBtnClick);

            // Captured here so ShowMainBoxBtnClick can move the box back to this spot after a
            // collapse.
            _mainBoxPosition = _mainBox.localPosition;
        }


        // menu按钮。
        public void ConfirmBtnClick()
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            // The show button shrinks alongside, so both vanish before the OnKill handler destroys
            // the box.
            _showMainBoxBtn.transform.DOScale(new Vector3(0f, 0f, 0f), 0.5f);                     // 将缩小显示按钮隐藏
            // OnKill rather than OnComplete runs the follow-up; DOTween calls OnKill both when the
            // finished tween is auto-killed and when it is killed early, e.g. by the DOKill in
            // ShowMainBoxBtnClick.
            _mainBox.DOScale(new Vector3(0f, 0f, 0f), 0.5f).OnKill(ConfirmBtnOnKill);
        }

        // menu按钮。
        public void CancelBtnClick()
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            _showMainBoxBtn.transform.DOScale(new Vector3(0f, 0f, 0f), 0.5f);                     // 将缩小显示按钮隐藏
            _mainBox.DOScale(new Vector3(0f, 0f, 0f), 0.5f).OnKill(CancelBtnOnKill);
        }


        // 点击收起按钮。
        private void HideBtnClick()
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            _showMainBoxBtn.gameObject.SetActive(true);                                         // 将缩小显示按钮显示
            _mainBox.DOScale(Vector3.zero, 0.5f);                                                              // 将主框缩小
            // The box shrinks while sliding onto the show button, so it folds into it.
            _mainBox.DOLocalMove(_showMainBoxBtn.transform.localPosition, 0.5f);                        // 将主框移动到收起按钮上。
        }

        // 点击缩小显示按钮。
        private void ShowMainBoxBtnClick()
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            _showMainBoxBtn.gameObject.SetActive(false);                                             // 将缩小显示按钮隐藏
            // Restores the box unless it is already at full scale, so a second press while already
            // open starts no new tween.
            if(((_mainBox.GetComponent<RectTransform>().localScale - Vector3.one).sqrMagnitude >= float.Epsilon))
            {
                // Killing the box's running tweens first stops a half-finished collapse from
                // fighting the restore; it also kills a pending confirm or cancel shrink, whose
                // OnKill handler then runs.
                _mainBox.DOKill();
                _mainBox.DOScale(Vector3.one, 0.5f);                                                 // 将主框进行放大
                _mainBox.DOLocalMove(_mainBoxPosition, 0.5f);        // 将主框移动到原来的位置。
            }      
        }

        // 点击确定按钮之后。
        private void ConfirmBtnOnKill()
        {
            Destroy(this.gameObject);
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
            // Destroy takes effect at the end of the frame, so the switch below can still read
            // _chessUnit. Each case walks the pieces under the shared chess transform from the
            // last child to the first and enables only the targets that the skill may pick.
            switch(_chessUnit.chessUnitKind)
            {
                case ChessUnitKind.Sergeant_Goodley:
                    for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; --i)
                    {
                        var trans = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                        // Two kind ranges are joined by || (&& binds tighter); leaving Goodley out
                        // relies on the enum's declared order.
                        if(trans.chessUnitKind >= ChessUnitKind.Sherlock_Holmes &&
                            trans.chessUnitKind <= ChessUnitKind.John_H_Watson ||
                            trans.chessUnitKind >= ChessUnitKind.John_Smith &&
                            trans.chessUnitKind <= ChessUnitKind.Jeremy_Bert)  // 不包括自己。
                        {
                            trans._interactable = true;
                            trans.ChessIconStartBlink();
                        }
                    }

                    // 为guodley指定了behind的角色。
                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
                break;

                case ChessUnitKind.John_Smith:
                    for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; --i)
                    {
                        var trans = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                        if(trans.chessUnitKind >= ChessUnitKind.Lamp_1 &&
                            trans.chessUnitKind <= ChessUnitKind.Lamp_6)
                        {
                            trans._interactable = true;
                            trans.ChessIconStartBlink();
                        }
                        else if(trans.chessUnitKind == ChessUnitKind.John_Smith)
                        {
                            // The acting piece is made non-interactive and stops blinking, so only
                            // the lamps can be picked.
                            trans._interactable = false;
                            trans.ChessIconStopBlink();
                        }
                    }
                break;

                case ChessUnitKind.Inspector_Lestrade:
                    for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; --i)
                    {
                        var trans = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                        if(trans.chessUnitKind != ChessUnitKind.Inspector_Lestrade)
                        {
                            // Covers the kinds from PoliceCordon_1 through PoliceCordon_2 in enum
                            // order.
                            if(trans.chessUnitKind >= ChessUnitKind.PoliceCordon_1 && trans.chessUnitKind <= ChessUnitKind.PoliceCordon_2)
                            {
                                trans._interactable = true;
                                trans.ChessIconStartBlink();
                            }
                        }
                        else
                        {
                            trans._interactable = false;
                            trans.ChessIconStopBlink();
                        }
                    }
                break;

                case ChessUnitKind.Sir_William_Gull:
                    for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; --i)
                    {
                        var trans = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                        if((trans.chessUnitKind >= ChessUnitKind.Sherlock_Holmes && trans.chessUnitKind <= ChessUnitKind.Miss_Stealthy)||
                            trans.chessUnitKind == ChessUnitKind.Jeremy_Bert)
                        {
                            trans._interactable = true;
                            trans.ChessIconStartBlink();
                            // Set inside the loop, so _gullExchangeRole becomes true only when at
                            // least one matching piece is found.
                            MrJack_GameDefaultManager.Instance._gullExchangeRole = true;
                        }
                    }
                break;

                case ChessUnitKind.Jeremy_Bert:
                    for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; --i)
                    {
                        var trans = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();

                        if(trans.chessUnitKind >= ChessUnitKind.ManholeCover_1 &&
                            trans.chessUnitKind <= ChessUnitKind.ManholeCover_2)
                        {
                            trans._interactable = true;
                            trans.ChessIconStartBlink();

                            // Making each cover the last sibling draws it above the other pieces
                            // and lets it take raycasts first. Because the loop runs from the last
                            // index down, the children it shifts have already been visited, and
                            // the indices still ahead are unchanged.
                            trans.transform.SetAsLastSibling();
                        }
                        else if(trans.chessUnitKind == ChessUnitKind.Jeremy_Bert)
                        {
                            trans._interactable = false;
                            trans.ChessIconStopBlink();
                        }
                    }
                break;

            }
        }

        private void CancelBtnOnKill()
        {
            Destroy(this.gameObject);
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
            // 如果这是第一次点击提示条的取消按钮，不进行技能的执行，让玩家有一个考虑的过程。
            if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
            {
                MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                return;
            }

            // From the second cancel on, these four kinds clear the flag, so their next cancel
            // again only closes the box; other kinds keep it set and go straight to the route
            // search on every later cancel.
            if (Instance._chessUnit.chessUnitKind == ChessUnitKind.John_Smith ||
                Instance._chessUnit. chessUnitKind == ChessUnitKind.Jeremy_Bert ||
                Instance._chessUnit.chessUnitKind == ChessUnitKind.Inspector_Lestrade ||
                Instance._chessUnit.chessUnitKind == ChessUnitKind.Sergeant_Goodley)
            {
                MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
            }
            // Reads through Instance rather than this; the static reference still points at this
            // box because Destroy does not finish within the frame.
            Instance._hexAStar.chess.GetComponent<MrJack_ChessUnit>().SendSearchRouteMessage();
        }

        
    }
