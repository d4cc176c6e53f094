/*
 * Confirmation dialog. The first read of Instance adds UIConfirmWindowPanel to the popup layer and
 * shows that layer. ShowConfirmWindow sets the label, wires the three buttons and scales the
 * dialog in. Confirm, cancel and close each scale it out through Destoryself, then raise the
 * static _confirmBtnOnClick or _cancelBtnOnClick event. Since the events are static, subscribers
 * stay attached across dialog instances.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmWindowController : UIControllerBase 
{
    private static UIConfirmWindowController _instance = null;

    private static readonly object _lockHelper = new object();

    public Button _confirmBtn;

    public Button _cancelBtn;

    public Button _closeBtn;

    public Text _labelText;

    public static UIConfirmWindowController Instance
    {
        get
        {
            if(_instance == null)
            {
                lock (_lockHelper)
                {
                    if(_instance == null)
                    {
                        GameObject AddUI = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UIConfirmWindowPanel", 101);
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        _instance = AddUI.GetComponent<UIConfirmWindowController>();
                    }
                }
            }
            return _instance;
        }
    }

	void Start () {
		
	}
	

	void Update () {
		
	}

    public UIConfirmWindowController ShowConfirmWindow(string Label, GameObject panel)
    {
        // AddListener appends, so each call to ShowConfirmWindow adds one more handler per button,
        // and all of them run on a click.
        _confirmBtn.onClick.AddListener(delegate ()
        {
            ConfirmBtnClick(panel);
        });

        _cancelBtn.onClick.AddListener(delegate ()
        {
            CancelBtnClick();
        });

        // Close follows the cancel path: sound, scale-out without a panel, then the cancel event.
        _closeBtn.onClick.AddListener(delegate ()
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            Destoryself(null);

            if (_cancelBtnOnClick != null)
            {
                _cancelBtnOnClick();
            }
        });
        
        transform.localScale = Vector3.zero;
        _labelText.text = Label;

        // Any running tween on the dialog is killed first, so the scale-in starts cleanly from
        // zero and reaches 1 in 0.3 s with an OutBack overshoot.
        transform.DOKill();
        transform.DOScale(1, 0.3f).SetUpdate(true).SetEase(Ease.OutBack);

        return this;
    }

    public void CancelBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        Destoryself(null);

        // The event fires at once, before the 0.3 s scale-out ends and the dialog is destroyed.
        if (_cancelBtnOnClick != null)
        {
            _cancelBtnOnClick();
        }
    }

    private void ConfirmBtnClick(GameObject panel)
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        Destoryself(panel);

        if (_confirmBtnOnClick != null)
        {
            _confirmBtnOnClick();
        }
    }

    private void Destoryself(GameObject panel)
    {
        transform.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            // Without a panel, the dialog is destroyed and the popup layer hidden outright. With a
            // panel, that panel also shrinks for 0.3 s and both are destroyed, and the layer is
            // hidden only if its child count then reads 0.
            if (panel == null)
            {
                Destroy(this.gameObject);
                MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
            }
            else
            {
                panel.transform.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate ()
                {
                    Destroy(this.gameObject);
                    Destroy(panel);
                    if (MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.childCount == 0)
                    {
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
                    }
                });
            }
        });
    }

    public delegate void CancelBtnOnClick();
    /// <summary>
    /// Static events shared by every dialog; a subscriber left attached also fires for later
    /// dialogs.
    /// </summary>
    public static event CancelBtnOnClick _cancelBtnOnClick;

    public delegate void ConfirmBtnOnClick();
    public static event ConfirmBtnOnClick _confirmBtnOnClick;
}
