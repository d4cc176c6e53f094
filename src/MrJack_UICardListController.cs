/*
 * Drives the card panels at the top of the UI: the sliding role card list, the innocent card list
 * and the reveal of Jack's card. Each animated move is a one-second DOTween tween on local
 * position. Moves started by game flow, rather than by the hide and show buttons, call the map
 * script's EndMessageExcute when they finish. Four flags record which buttons started a move and
 * whether a tween is running, so button clicks are ignored during a move and the completion
 * handlers know which buttons to show. The role card list is rebuilt from the game manager's
 * odd-round and even-round card lists, and each card is also registered on the map's right bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MrJack_UICardListController : MonoBehaviour
{
    /// <summary>
    /// Lock object for the double-checked creation of _instance in Instance.
    /// </summary>
    private static readonly object lockHelper = new object();
    private static MrJack_UICardListController _instance;
    public GameObject _innocentCardList;
    public GameObject _roleCardList;

    public MrJack_InnocentCardList _innocentCardListScript;
    public MrJack_RoleCardList _roleCardListScript;
    public Button _hideRoleCardListBtn;
    public Button _showRoleCardListBtn;

    Vector3 _hidePosition;

    /// <summary>
    /// Finds the panel under PanelTop by the name "UICardListPanel", falling back to the "(Clone)"
    /// name a runtime instantiation gets. It then fills in both list objects and their scripts from
    /// the "RoleCardList" and "InnocentCardList" children, so they are wired even if the inspector
    /// left them empty. It assumes the main UI controller and PanelTop already exist.
    /// </summary>
    public static MrJack_UICardListController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        var cardListTransform = MrJack_PanelMainUIController.Instance.PanelTop.transform.Find("UICardListPanel");
                        if (cardListTransform == null)
                        {
                            cardListTransform = MrJack_PanelMainUIController.Instance.PanelTop.transform.Find("UICardListPanel(Clone)");
                        }
                        _instance = cardListTransform.GetComponent<MrJack_UICardListController>();
                        _instance._roleCardList = _instance.transform.Find("RoleCardList").gameObject;
                        _instance._roleCardListScript = _instance._roleCardList.GetComponent<MrJack_RoleCardList>();
                        _instance._innocentCardList = _instance.transform.Find("InnocentCardList").gameObject;
                        _instance._innocentCardListScript = _instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();
                    }
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The click flags mark a move started by the hide or show button. The playing flags are set by
    /// each tween's OnStart and cleared in its completion path.
    /// </summary>
    bool _clickBtnToHide;
    bool _clickBtnToShow;
    bool _hideIsPlaying;
    bool _showIsPlaying;
    // Start is called before the first frame update
    void Start()
    {
        _hideRoleCardListBtn.onClick.AddListener(HideRoleCardListBtnClick);
        _showRoleCardListBtn.onClick.AddListener(ShowRoleCardListBtnClick);
        // The role list's starting local position is taken as its hidden position, so the list
        // must start off-screen in the scene. HideRoleCardList moves back to this point and
        // compares against it.
        _hidePosition = _roleCardListScript.transform.localPosition;
    }

    void HideRoleCardListBtnClick()
    {
        // The click sound plays even when the click is then ignored because a move is running.
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        if(_hideIsPlaying || _showIsPlaying)
        {
            return;
        }
        _hideRoleCardListBtn.gameObject.SetActive(false);
        _showRoleCardListBtn.gameObject.SetActive(true);
        _clickBtnToHide = true;
        HideRoleCardList();
    }

    void ShowRoleCardListBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        if (_hideIsPlaying || _showIsPlaying)
        {
            return;
        }
        _hideRoleCardListBtn.gameObject.SetActive(true);
        _showRoleCardListBtn.gameObject.SetActive(false);
        _clickBtnToShow = true;
        ShowRoleCardList();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowInnocentCardList()
    {
        // After the move, EndMessageExcute is called on the map script so the game flow can
        // continue once the animation ends.
        _innocentCardList.transform.DOLocalMove(new Vector3(0, 0, 0), 1f).OnComplete(() => {
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
        });
    }

    public void HideInnocentCardList()
    {
        // The y value of -950 is the off-screen local position used by both hide paths for the
        // innocent list.
        _innocentCardList.transform.DOLocalMove(new Vector3(0, -950, 0), 1f).OnComplete(() => {
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
        });
    }

    public void ChooseJackFinishHideInnocentCardList()
    {
        StartCoroutine(RemoveAnimationStart());
    }

    IEnumerator RemoveAnimationStart()
    {
        // The one-second wait lets the player see the list before the card for Jack's unit kind is
        // removed from it.
        yield return new WaitForSeconds(1f);
        Instance._innocentCardList.GetComponent<MrJack_InnocentCardList>().RemoveChooseCard(MrJack_GameDefaultManager.Instance._jackChessUnitKind);
        // OnKill runs when the tween is killed. Under DOTween's default auto-kill, that includes
        // normal completion, so the reveal starts after the list has slid away.
        _innocentCardList.transform.DOLocalMove(new Vector3(0, -950, 0), 1f).OnKill(RemoveInnocentCardList);
    }

    //展示杰克卡牌
    void RemoveInnocentCardList()
    {
        // The overlay and card are given fixed names because RemoveJackCardCoroutine and
        // SequenceCallBack find them again by name under this controller.
        GameObject showJackObj = Instantiate(MrJack_GameResourcesManager.Instance().GetPrefab("ShowJackObj"));
        showJackObj.transform.SetParent(Instance.transform, false);
        showJackObj.name = "ShowJackObj";
        Text title = showJackObj.transform.Find("Title/Text").GetComponent<Text>();
        GameObject innocentCardGo = Instantiate(MrJack_GameResourcesManager.Instance().GetInnocentCardPrefab(MrJack_GameDefaultManager.Instance._jackChessUnitKind.ToString()));
        innocentCardGo.transform.SetParent(showJackObj.transform, false);
        innocentCardGo.name = "JackCard";
        // Only the alleyway role sees the card face and Jack's name in the title. The other side
        // sees the card back and a neutral title.
        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.alleyway)
        {
            innocentCardGo.transform.Find("back").gameObject.SetActive(false);
            innocentCardGo.transform.Find("front").gameObject.SetActive(true);
            string jackName = MrJack_GameMainLogic.ReturnChineseName(MrJack_GameDefaultManager.Instance._jackChessUnitKind);
            title.text = "杰克就是，" + jackName;
        }
        else
        {
            innocentCardGo.transform.Find("back").gameObject.SetActive(true);
            innocentCardGo.transform.Find("front").gameObject.SetActive(false);
            title.text = "对手选择完毕！";
        }
        StartCoroutine(RemoveJackCardCoroutine());
    }


    /// <summary>
    /// After a 1.5 s pause, the sequence moves the card to the JackRole slot on the map's left bar
    /// over 1.5 s. Because it is inserted at time 0, the card shrinks to 0.42 scale during the
    /// first 0.5 s of that move. The callback runs once both tweens end.
    /// </summary>
    IEnumerator RemoveJackCardCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        Transform jackCard = Instance.transform.Find("ShowJackObj").Find("JackCard");
        Sequence seq02 = DOTween.Sequence();
        seq02.Append(jackCard.DOMove(MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("JackCard/JackRole").position, 1.5f));
        seq02.Insert(0, jackCard.DOScale(new Vector3(0.42f, 0.42f, 1), 0.5f));
        seq02.AppendCallback(SequenceCallBack);
    }
    


    //杰克卡移动结束 执行逻辑
    void SequenceCallBack()
    {
        Transform jackCard = transform.Find("ShowJackObj").Find("JackCard");
        // The card is moved under the left bar slot before the overlay is destroyed, so it
        // survives the Destroy. Passing false and zeroing localPosition snaps it to the slot's
        // centre.
        jackCard.SetParent(MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("JackCard/JackRole"),false);
        jackCard.localPosition = new Vector3(0, 0, 0);
        Destroy(transform.Find("ShowJackObj").gameObject);
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }

    /// <summary>
    /// OnStart sets _showIsPlaying so the buttons are blocked during the one-second move. On
    /// completion, EndMessageExcute is called only for flow-driven shows, not for a button click.
    /// The hide button is shown, the show button is hidden, and all click and playing flags are
    /// cleared.
    /// </summary>
    public void ShowRoleCardList()
    {
        _roleCardList.transform.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
        {
            if (!_clickBtnToShow)
            {
                MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
            }
            ShowBtn(_hideRoleCardListBtn);
            HideBtn(_showRoleCardListBtn);
            _clickBtnToHide = false;
            _clickBtnToShow = false;
            _showIsPlaying = false;
        }).OnStart(()=> {
            _showIsPlaying = true;
        });
    }

    public void HideRoleCardList()
    {
        // A call made while a hide tween is running does not start a second move. It only clears
        // _hideIsPlaying, which sends the running tween's completion into the full end-of-hide
        // branch below.
        if (_hideIsPlaying)
        {
            _hideIsPlaying = false;
            return;
        }
        // If the list is already at its hidden position, there is no tween: both buttons are
        // hidden and HideRoleCardListEnd is raised at once.
        if (_roleCardList.transform.localPosition == _hidePosition)
        {
            HideBtn(_showRoleCardListBtn);
            HideBtn(_hideRoleCardListBtn);
            MrJack_RoleCard.HideRoleCardListEnd = true;
            return;
        }
        _roleCardList.transform.DOLocalMove(_hidePosition, 1f).OnComplete(() =>
        {
            // A button-started hide whose playing flag is still set only swaps the buttons, so the
            // player can reopen the list. HideRoleCardListEnd is not set on this path.
            if (_clickBtnToHide && _hideIsPlaying)
            {
                _hideIsPlaying = false;
                ShowBtn(_showRoleCardListBtn);
                HideBtn(_hideRoleCardListBtn);
                return;
            }
            // A flow-driven hide, or one interrupted by another HideRoleCardList call, hides both
            // buttons and raises HideRoleCardListEnd on MrJack_RoleCard.
            _hideIsPlaying = false;
            HideBtn(_showRoleCardListBtn);
            HideBtn(_hideRoleCardListBtn);
            if (_clickBtnToHide)
            {
                _clickBtnToHide = false;
            }
            MrJack_RoleCard.HideRoleCardListEnd = true;
        }).OnStart(() => {
            _hideIsPlaying = true;
        });
    }

    private void ShowBtn(Button button)
    {
        if(button.IsActive() == false)
        {
            button.gameObject.SetActive(true);
        }
        // While PanelMask is active, the button is reparented under the mask. Otherwise it goes
        // back under this controller. SetParent here keeps the button's world position.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            button.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelMask.transform);
        }
        else
        {
            button.transform.SetParent(transform);
        }
    }

    private void HideBtn(Button button)
    {
        if(button.IsActive())
        {
            button.gameObject.SetActive(false);
        }
        // A hidden button always returns under this controller, undoing any move under the mask.
        button.transform.SetParent(transform);
    }

    //初始化角色卡牌列表，第一回合左边是白天卡牌对面夜间卡牌
    public void EvenRoundDealCards()
    {
        // The cards must already exist under CardList, named by the enum's ToString. Each card in
        // the even-round list is turned face up with only its front clickable, and then the list
        // slides in.
        Transform cardParent = transform.Find("RoleCardList/CardList");

        //初始化角色卡牌列表
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._evenRoundCardList)
        {
            string roleName = role.ToString();
            GameObject front = cardParent.Find(roleName + "/front").gameObject;
            GameObject back = cardParent.Find(roleName + "/back").gameObject;
            front.SetActive(true);
            back.SetActive(false);
            back.GetComponent<Button>().interactable = false;
            front.GetComponent<Button>().interactable = true;
        }
        ShowRoleCardList();
    }

    //第二天的时候左边是夜间卡牌右边是白天卡牌
    public void ShowAllocatedRoleCardList()
    {
        // num counts the cards across both loops and is passed to AddCardToRightBar as the card's
        // index. For example, with four odd-round cards, they get 0 to 3 and the even-round cards
        // get 4 to 7.
        int num = 0;
        Transform cardParent = transform.Find("RoleCardList/CardList");
        
        //清除卡牌列表克隆体
        foreach (Transform t in cardParent)
        {
            // Destroy takes effect at the end of the frame, so the old children are still present
            // while the new cards are added.
            Destroy(t.gameObject);
        }
        //初始化角色卡牌列表
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._oddRoundCardList)
        {
            string roleName = role.ToString();
            GameObject go = Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(roleName));
            go.transform.SetParent(cardParent, false);
            go.name = roleName;
            GameObject front = go.transform.Find("front").gameObject;
            GameObject back = go.transform.Find("back").gameObject;
            front.SetActive(true);
            back.SetActive(false);
            back.GetComponent<Button>().interactable = false;
            front.GetComponent<Button>().interactable = true;

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(roleName, num);
            num++;
        }
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._evenRoundCardList)
        {
            string roleName = role.ToString();
            GameObject go = Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(roleName));
            go.transform.SetParent(cardParent, false);
            go.name = roleName;
            GameObject front = go.transform.Find("front").gameObject;
            GameObject back = go.transform.Find("back").gameObject;
            // Even-round cards are placed face down, and neither face is clickable.
            front.SetActive(false);
            back.SetActive(true);
            back.GetComponent<Button>().interactable = false;
            front.GetComponent<Button>().interactable = false;
            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(roleName, num);
            num++;
        }
        // Only on day 1, round 1 does this call the round-end flow and mask logic before the list
        // is shown.
        if (MrJack_GameDefaultManager.Instance.CurrentDay == 1 && MrJack_GameDefaultManager.Instance.CurrentRound == 1)
        {
            MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
            MrJack_GameMainLogic.RoundEndMaskControl();
        }
        ShowRoleCardList();
    }

    /// <summary>
    /// This rebuilds the list the same way as ShowAllocatedRoleCardList, but it does not run
    /// round-end logic or slide the list in. The even-round cards' face depends on the day's
    /// parity.
    /// </summary>
    public void ResetRoleCardList(int day)
    {
        //第一天的时候也是左边白天卡牌列表右边晚间卡牌列表
        int num = 0;
        Transform cardParent = transform.Find("RoleCardList/CardList");
        
        //清除卡牌列表克隆体
        foreach (Transform t in cardParent)
        {
            Destroy(t.gameObject);
        }
        foreach(ChessUnitKind role in MrJack_GameDefaultManager.Instance._oddRoundCardList)
        {
            string roleName = role.ToString();
            GameObject go = Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(roleName));
            go.transform.SetParent(cardParent, false);
            go.name = roleName;
            GameObject front = go.transform.Find("front").gameObject;
            GameObject back = go.transform.Find("back").gameObject;
            front.SetActive(true);
            back.SetActive(false);
            back.GetComponent<Button>().interactable = false;
            front.GetComponent<Button>().interactable = true;

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(roleName, num);
            num++;
        }
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._evenRoundCardList)
        {
            string roleName = role.ToString();
            GameObject go = Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(roleName));
            go.transform.SetParent(cardParent, false);
            go.name = roleName;
            // Odd days leave the even-round cards face down and inert. For example, day 3 gives 3
            // % 2 == 1. Even days turn them face up with the front clickable.
            if (day % 2 == 1)
            {
                GameObject front = go.transform.Find("front").gameObject;
                GameObject back = go.transform.Find("back").gameObject;
                front.SetActive(false);
                back.SetActive(true);
                back.GetComponent<Button>().interactable = false;
                front.GetComponent<Button>().interactable = false;
            }
            else
            {
                GameObject front = go.transform.Find("front").gameObject;
                GameObject back = go.transform.Find("back").gameObject;
                front.SetActive(true);
                back.SetActive(false);
                back.GetComponent<Button>().interactable = false;
                front.GetComponent<Button>().interactable = true;
            }
            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(roleName, num);
            num++;
        }
    }
}
