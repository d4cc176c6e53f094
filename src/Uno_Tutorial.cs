/*
 * Runs the scripted tutorial. An ask-skip panel lets the player leave for another scene or start.
 * Starting sets up three seats and a fixed deck, then hands control to Uno_GameController. Each
 * EnterGuide call advances nStep, which picks the hint text and the element the bouncing arrow
 * points at. ShowInfo keeps a single looping arrow tween, replacing any earlier one, and
 * HideArrow, EndGuide and ResetDlg hide the arrow, hide the panel or go back to the ask-skip
 * state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Uno_Tutorial : MonoBehaviour
{
    /// <summary>
    /// -1 means no lesson has been shown yet. EnterGuide increments before its switch, so its first
    /// call shows step 0.
    /// </summary>
    int                     nStep = -1;
    [SerializeField]
    GameObject              goAskSkip;
    [SerializeField]
    GameObject              goGuide;
    [SerializeField]
    Text                    txtInfo;    
    [SerializeField]
    Transform               arrow;
    Tweener                 arrowAnim;

    public  int GetStep()
    {
        return nStep;
    }

    /// <summary>
    /// 处理会弹界面重置.
    /// </summary>
    public  void    ResetDlg()
    {
        // Back to -1, so the next EnterGuide starts again from step 0.
        nStep = -1;

        goAskSkip.SetActive(true);
        goGuide.SetActive(false);
    }

    void    InitTutorial()
    {
        InitPlayers();
        InitCards();        
    }

    /// <summary>
    /// 初始化3个玩家.
    /// </summary>
    void    InitPlayers()
    {
        // Three seats are made visible before the controller builds the single-player list.
        transform.parent.Find("ChoosePlayerNum").GetComponent<Uno_ChoosePlayerNumDlg>().SetPlayersVisible(3);
        Uno_GameController.Instance().GenSinglePlayerList();
    }

    /// <summary>
    /// 初始化卡牌.
    /// </summary>
    void    InitCards()
    {
        Uno_Data data = Uno_GameController.Instance().gameData;

        int[] tempCards = new int[] { 3, 8, 7, 43, //底牌
                                    21, 19, 44, 41, 43, 1, 20, 0, 0, 23, 0, 20, 0, 0, 24, 16, 19, 25, 20, 0, 52, 28, 31, 53, 27, 35, 0, 0, 0, 0, 40, 45, 44, 46, 47, 38, 21 };
        // The deck is emptied, then refilled in array order, so every tutorial run gets the same
        // card sequence.
        data.ClearCardIDList();

        for(int i=0;i<tempCards.Length;i++)
        {
            data.PushOneCardFromServer(tempCards[i]);
        }
    }

    public  void    OnClick_Jump()
    {
        // A non-null guide cache loads Login; otherwise Hall loads.
        if(CommonFunc.GetGuideCache()!=null)
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }
    }

    public  void    OnClick_Start()
    {
        // Players and deck are set up before StartTutorial is called.
        InitTutorial();

        transform.Find("ImageAskSkip").gameObject.SetActive(false);

        Uno_GameController.Instance().StartTutorial();
    }

    public  void    EnterGuide()
    {
        goGuide.SetActive(true);
        nStep++;

        // A step above 9 matches no case, so the panel shows again with the previous text and
        // arrow.
        switch (nStep)
        {
            case 0:
                {
                    Uno_GameController.Instance().HideActBtns();

                    // Steps 0 to 6 point at a bottom-hand card slot: index 0 for the first lesson,
                    // then index 2.
                    ShowInfo("颜色相同的牌才可打出\n拖动卡牌执行打出操作", Uno_GameController.Instance().GetBtmCardPos(0));
                    break;
                }
            case 1:
                {
                    ShowInfo("数字或功能相同的牌也可打出\n打出后会改变当前颜色\n拖动卡牌执行打出操作", Uno_GameController.Instance().GetBtmCardPos(2));
                    break;
                }
            case 2:
                {
                    ShowInfo("+2牌会让下家抽两张牌\n并跳过他的操作回合\n拖动卡牌执行打出操作", Uno_GameController.Instance().GetBtmCardPos(2));
                    break;
                }
            case 3:
                {
                    ShowInfo("转向牌会改变玩家出牌顺序\n当前是顺时针，打出后变成逆时针\n拖动卡牌执行打出操作", Uno_GameController.Instance().GetBtmCardPos(2));
                    break;
                }
            case 4:
                {
                    ShowInfo("禁手牌会跳过下家的操作回合\n拖动卡牌执行打出操作", Uno_GameController.Instance().GetBtmCardPos(2));
                    break;
                }
            case 5:
                {
                    ShowInfo("变色牌可以改变当前颜色\n选择自己相同颜色多的会更有优势\n拖动卡牌执行打出操作", Uno_GameController.Instance().GetBtmCardPos(2));
                    break;
                }
            case 6:
                {
                    RectTransform rect = goGuide.GetComponent<RectTransform>();
                    // The panel is made taller for the long step-6 text, and step 7 sets it back
                    // to 140.
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x,240);

                    ShowInfo("王牌可以改变当前颜色\n并且让下家抽四张牌并跳过他的回合\n不过下家可以选择质疑你\n如果你有当前颜色的牌则惩罚抽四张\n如果没有则对方抽六张\n拖动卡牌执行打出操作",Uno_GameController.Instance().GetBtmCardPos(2));
                    break;
                }
            case 7:
                {
                    RectTransform rect = goGuide.GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, 140);

                    // Steps 7 and 8 point at buttons, so ShowInfo uses the smaller button offset.
                    Vector3 pos = Uno_GameController.Instance().GetBtnDrawPos();
                    ShowInfo("任何时候都可以抽牌\n只能打抽到的牌，或者跳过\n请点击抽牌",pos,true);
                    break;
                }
            case 8:
                {
                    Vector3 pos = Uno_GameController.Instance().GetBtnUnoPos();
                    ShowInfo("打倒数第二张牌的时候\n注意要先听牌\n请点击听牌",pos,true);
                    break;
                }
            case 9:
                {
                    Uno_GameController.Instance().HideActBtns();
                    // ShowInfo still activates the arrow and starts a tween, so HideArrow right
                    // after it kills that tween and hides the arrow.
                    ShowInfo("打出最后一张牌，赢取胜利",Vector3.zero,true);
                    HideArrow();
                    break;
                }
        }
    }

    void    ShowInfo(string str,Vector3 arrowPos,bool btnMode=false)
    {
        txtInfo.text = str;
        arrow.gameObject.SetActive(true);
        arrow.position = arrowPos;

        if(btnMode)
        {
            // The arrow is placed at the target's world position, then raised in local space: 50
            // units for buttons and 130 for cards.
            arrow.localPosition += new Vector3(0, 50, 0);
        }
        else
        {
            arrow.localPosition += new Vector3(0, 130, 0);
        }

        // The previous tween is killed without completing, so only one tween moves the arrow. The
        // new tween rises 40 units over one second and loops forever.
        if(arrowAnim!=null)
        {
            arrowAnim.Kill(false);
        }
        arrowAnim = arrow.DOMoveY(arrow.position.y + 40, 1f).SetLoops(-1);
    }

    public  void    EndGuide()
    {
        goGuide.SetActive(false);
    }

    public  void    HideArrow()
    {
        // The tween is killed before the arrow is hidden, so it no longer moves the arrow.
        if (arrowAnim != null)
        {
            arrowAnim.Kill(false);
        }
        arrow.gameObject.SetActive(false);
    }
}
