/*
 * Builds and shows the end-of-game popup. It picks a win or lose background, the reveal card for
 * Jack's unit kind, and an image and line of text for the way the game ended, then scales the
 * panel in. The third award entry is parsed as a standing change; it chooses the background and
 * which of two standing buttons appear, and it is kept for their click handlers. The confirm
 * button leaves the game, either by leaving a robot room and loading the Hall scene or through
 * CommonFunc.FinishGame. In both cases it then switches the screen back to portrait.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MrJack_UIEndGamePanel : MonoBehaviour
{
    private Button confirmButton = null;

    private Button _shareButton = null;

    private Button zlbhButton = null;

    private Button zsjlButton = null;

    /// <summary>
    /// The standing change parsed from awards[2]. It is passed to the two standing button handlers.
    /// </summary>
    private int addStanding = 0;

    private static readonly object _lockHelper = new object();
    private static MrJack_UIEndGamePanel _instance = null;
    /// <summary>
    /// The first access makes the popup layer active and creates the "UIEndGamePanel" UI on it
    /// through AddUI, then keeps its component.
    /// </summary>
    public static MrJack_UIEndGamePanel Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        _instance = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UIEndGamePanel", 2).GetComponent<MrJack_UIEndGamePanel>();
                    }
                }
            }
            return _instance;
        }
    }

    //胜败结算界面接收信息展示
    //bool 胜败结果 true胜利 false失败
    //string[] 结算获得内容 经验 金币 积分
    //EndMode 结算内容
    public void ShowEndGamePanel(bool win_flag,string[] awards,EndMode endmode)
    {
        // The four buttons are found under "BtnRoot" by name, and their listeners are added on
        // each call.
        confirmButton = base.transform.Find("BtnRoot/ConfirmButton").GetComponent<Button>();
        confirmButton.onClick.AddListener(OnClick_Confirm);

        _shareButton = base.transform.Find("BtnRoot/ShareButton").GetComponent<Button>();
        _shareButton.onClick.AddListener(OnClick_Share);

        zsjlButton = base.transform.Find("BtnRoot/ZSJLBtn").GetComponent<Button>();
        zsjlButton.onClick.AddListener(Btn_ZSJL_Click);

        zlbhButton = base.transform.Find("BtnRoot/ZLBHBtn").GetComponent<Button>();
        zlbhButton.onClick.AddListener(Btn_ZLBH_Click);
        
        // The panel starts at scale zero and grows back in the tween at the end of this method.
        base.transform.localScale = Vector3.zero;
        //胜利与失败结算面板 加载对应预制体 并且播放对应音乐
        GameObject mask = null;
        // The win background and sound are chosen only when awards[2] is present and parses to
        // zero or more. int.Parse throws if the entry is not a whole number. In a robot room, a
        // win_flag of true still gets the win background, paired with the lose sound.
        if (awards.Length >= 3 && awards[2] != null && int.Parse(awards[2]) >= 0)
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_win);//播放因为结算音效
            mask = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("bg_game_win"));
        }
        else
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_lose);
            if (MrJack_GameDefaultManager.Instance.isRobotRoom && win_flag != false)
            {
                mask = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("bg_game_win"));
            }
            else
            {
                mask = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("bg_game_lose"));
            }
            
        }

        // For example, awards of "120", "50" and "-8" set addStanding to -8 and show only ZLBHBtn,
        // while a value of 0 hides both buttons. With fewer than three awards, the buttons keep
        // their prefab state.
        if(awards.Length >= 3 && awards[2] != null)
        {
            addStanding = int.Parse(awards[2]);
            if (int.Parse(awards[2]) > 0)
            {
                zsjlButton.gameObject.SetActive(true);
                zlbhButton.gameObject.SetActive(false);
            }
            else if(int.Parse(awards[2]) < 0)
            {
                zsjlButton.gameObject.SetActive(false);
                zlbhButton.gameObject.SetActive(true);
            }
            else
            {
                zsjlButton.gameObject.SetActive(false);
                zlbhButton.gameObject.SetActive(false);
            }
        }

        // Robot rooms never show either standing button.
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            zsjlButton.gameObject.SetActive(false);
            zlbhButton.gameObject.SetActive(false);
        }

        mask.transform.SetParent(base.transform, false);
        mask.transform.localScale = Vector3.one;
        // Moving the background to first sibling puts it behind BtnRoot and the other children.
        mask.transform.SetAsFirstSibling();

        //胜利与失败展示面板中 展示结算的奖励
        Transform award = mask.transform.Find("Award");
        // The award texts are filled only when there are exactly three entries and the background
        // has an "Award" child.
        if (award != null && awards.Length == 3)
        {
            award.Find("TextExp/Text").GetComponent<Text>().text = awards[0];
            award.Find("TextGold/Text").GetComponent<Text>().text = awards[1];
            award.Find("TextStanding/Text").GetComponent<Text>().text = awards[2];
        }

        GameObject go = null;//加载真理卡牌的预制体
        switch (MrJack_GameDefaultManager.Instance._jackChessUnitKind)
        {
            case ChessUnitKind.John_H_Watson:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("JohnHWaison_card"));
                break;
            case ChessUnitKind.Sherlock_Holmes:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("SherlockHolmes_card"));
                break;
            case ChessUnitKind.Miss_Stealthy:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("MissStealthy_card"));
                break;
            case ChessUnitKind.John_Smith:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("JohnSmith_card"));
                break;
            case ChessUnitKind.Jeremy_Bert:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("JeremyBert_card"));
                break;
            case ChessUnitKind.Sergeant_Goodley:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("SergeantGoodley_card"));
                break;
            case ChessUnitKind.Sir_William_Gull:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("SirWilliamGull_card"));
                break;
            case ChessUnitKind.Inspector_Lestrade:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("InspectorLestrade_card"));
                break;
            // Any other unit kind shows the innocent card back.
            default:
                go = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("innocent_back"));
                break;
        }
        go.transform.SetParent(mask.transform, false);
        go.transform.localScale = Vector3.one;
        GameObject img = null;
        string str = null;

        //在胜利与失败展示面板 展示游戏结束情况图像和文字
        switch (endmode)
        {
            case EndMode.JackEscape:
                img = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_escape"));
                str = "杰克成功逃走，杰克胜利！";
                break;
            case EndMode.CatchJackWrong:
            case EndMode.TimeOut:
                img = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_hide"));
                str = "未能抓到真正的杰克，杰克胜利！";
                break;
            case EndMode.CatchJackCorrect:
                img = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_arrested"));
                str = "杰克被成功逮捕，警探胜利！";
                break;
            case EndMode.GiveUp:
                img = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_hide"));
                if(win_flag)
                {
                    str = "对手认输，游戏胜利！";
                }
                else
                {
                    str = "游戏失败！";
                }
                break;
        }
        // If endmode matches none of the handled cases, img and str stay null.
        img.transform.SetParent(mask.transform, false);
        img.transform.localScale = Vector3.one;

        GameObject text = Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("EndText"));
        text.transform.SetParent(mask.transform, false);
        text.transform.localScale = Vector3.one;
        text.GetComponent<Text>().text = str;

        base.transform.DOKill();
        // SetUpdate(true) runs the 0.3 s OutBack pop-in on unscaled time, so it still plays if
        // Time.timeScale is 0. OnStart makes the popup layer active again in case it was turned
        // off.
        base.transform.DOScale(1.0f, 0.30f).SetUpdate(true).SetEase(Ease.OutBack).OnStart(() =>
        {
            if (!MrJack_PanelMainUIController.Instance.PanelPopupWindow.activeSelf)
            {
                MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
            }
        });
    }

    private void OnClick_Share()
    {
        GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
    }

    public void OnClick_Confirm()
    {
        // A robot room clears the user's end and playing flags, drops the game manager, leaves the
        // room and loads the Hall scene itself. Other rooms drop the game manager and hand off to
        // CommonFunc.FinishGame.
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            NetManager.Instance().userData.bIsGameEnd = false;
            NetManager.Instance().userData.bIsPlaying = false;
            MrJack_GameDefaultManager.Instance = null;
            NetManager.Instance().RequestLeaveRoom();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        }
        else
        {
            MrJack_GameDefaultManager.Instance = null;
            CommonFunc.FinishGame();
        }
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
    }

    private void Btn_ZSJL_Click()
    {
        // Passes the stored standing change, with a callback that makes this button
        // non-interactable.
        CommonFunc.OnClickDiamond(addStanding,()=> { zsjlButton.GetComponent<Button>().interactable = false; });
    }

    private void Btn_ZLBH_Click()
    {
        // The same pattern as the other standing button, using CommonFunc.OnClickProtected.
        CommonFunc.OnClickProtected(addStanding, () => { zlbhButton.GetComponent<Button>().interactable = false; });
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
