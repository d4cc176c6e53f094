/*
 * Runs an options popup with close, return, settings and give-up buttons. Its instance is created
 * on first access by adding the GameOptionsPanel prefab to the main UI's popup-window layer.
 * Give-up is usable only after the first day; before that, a child button over it shows a message
 * instead. Pressing give-up hides this panel and subscribes two handlers to the confirm window's
 * static events. Whichever handler runs removes both before sending the give-up room message or
 * destroying the panel.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MrJack_GameOptionsPanelController : MonoBehaviour
{

    public Button                _closeBtn;
    public Button                _giveUpBtn;
    public Button                _optionsBtn;
    public Button                _returnBtn;

    // ---------------------------- 定义一个懒汉式单例  ------------------------

    static MrJack_GameOptionsPanelController _instance;
    public static MrJack_GameOptionsPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "GameOptionsPanel", 100).GetComponent<MrJack_GameOptionsPanelController>();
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
        _closeBtn.onClick.AddListener(CloseBtnClick);
        _giveUpBtn.onClick.AddListener(GiveUpBtnClick);
        _optionsBtn.onClick.AddListener(OptionsBtnClick);
        _returnBtn.onClick.AddListener(CloseBtnClick);

        var giveUpBtnSign = _giveUpBtn.transform.Find("Button");
        // After day one the button is made clickable and the overlaid child stops catching
        // raycasts; otherwise the button keeps its authored state and the child's click shows the
        // message.
        if (MrJack_GameDefaultManager.Instance._currentDay > 1)
        {
            _giveUpBtn.interactable = true;
            _giveUpBtn.GetComponent<Image>().raycastTarget = true;
            if (giveUpBtnSign)
            {
                giveUpBtnSign.GetComponent<Alpha0Image>().raycastTarget = false;
            }
        }
        else
        {
            if(giveUpBtnSign)
            {
                var btn = giveUpBtnSign.GetComponent<Button>();
                btn.onClick.AddListener(()=> 
                {
                    CommonFunc.ShowMessage("第一天结束后才可以认输", 0f, null);
                });
            }
        }

    }

    // 点击设置按钮
    private void OptionsBtnClick()
    {
        // Settings replaces this panel: it is destroyed and the popup-window layer hidden before
        // the options panel is added on the popup-tip layer.
        Destroy(gameObject);
        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupTip, "UIOptionsPanel", 10);
    }

    // 点击认输按钮
    private void GiveUpBtnClick()
    {
        gameObject.SetActive(false);
        MrJack_PanelMainUIController.Instance.ShowUIConfirmWindow("确定要认输么？", this.gameObject);
        // Static events outlive this panel, so each handler unsubscribes both; otherwise a later
        // confirm window would still call into this destroyed panel.
        UIConfirmWindowController._confirmBtnOnClick += ConfirmGiveUp;
        UIConfirmWindowController._cancelBtnOnClick += CancelGiveUp;
    }

    // 关闭界面
    private void CloseBtnClick()
    {       
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // SetUpdate(true) runs the shrink on unscaled time, so it still completes while
        // Time.timeScale is 0.
        transform.DOScale(0f, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(()=> 
        {
            Destroy(gameObject);
            MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        });
    }

    // 确定认输
    private void ConfirmGiveUp()
    {
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmGiveUp;
        UIConfirmWindowController._cancelBtnOnClick -= CancelGiveUp;

        // Confirming leaves the hidden panel in place; only the cancel path destroys it.
        SendGiveUpMessage();
    }

    // 取消认输
    private void CancelGiveUp()
    {
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmGiveUp;
        UIConfirmWindowController._cancelBtnOnClick -= CancelGiveUp;

        Destroy(this.gameObject); 
    }

    // 玩家选择认输
    private void SendGiveUpMessage()
    {
        var msg = new JsonData();
        msg["action"] = "player_give_up";
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(msg);
    }

    private void Update()
    {
    }

    void OnDestroy()
    {
                
    }
}
