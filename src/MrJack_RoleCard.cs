/*
 * Represents a character card in the role card list. Clicking its front sends the chosen kind and
 * locks the list. On confirmation, ReceiveCardHadChoosed labels the card with the acting side, and
 * one second later the list is hidden and _finishChoose is raised with the kind. Two static flags,
 * shared by all cards, make EndMessageExcute run only after both the list-hide step and the choice
 * report done.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MrJack_RoleCard : MonoBehaviour
{
    /// 玩家选择好了后抛出一个事件，角色列表需要监听此事件
    public delegate void PlayerFinishChoose(ChessUnitKind chessUnitKind);
    public static event PlayerFinishChoose _finishChoose;

    public ChessUnitKind chessUnitKind;
    private static bool _hideRoleCardListEnd;//开关:动画播放完成标记MrJack_RoleCardList.cs的HideRoleCardList()
    private static bool _finishChooseEnd;//开关:选择结束标记RoleCard.cs的SendPlayerChoosedCardMessage()

    /// 每一个开关都应该用静态属性
    public static bool HideRoleCardListEnd
    {
        // Whichever flag is set to true second triggers EndMessageExcute; setting FinishChooseEnd
        // while this one is false does nothing until this one becomes true. Setting either flag to
        // false never calls it, and setting one to true again while both are true calls it again.
        set {
            _hideRoleCardListEnd = value;
            if (_finishChooseEnd)
            {
                if (value)
                {
                    MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
                }
            }
        }
        get {
            return _hideRoleCardListEnd; }
    }
    public static bool FinishChooseEnd
    {
        set {
            _finishChooseEnd = value;
            if (_hideRoleCardListEnd)
            {
                if (value)
                {
                    MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
                }
            }
        }
        get { return _finishChooseEnd; }
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 角色牌正面被选择，代表本回合要选此角色
    /// </summary>
    public void FrontCardChoosed()
    {
        SendPlayerChoosedCardMessage();
    }

    /// <summary>
    /// 角色牌被选择后的回调 chessUnitKind在Start之前赋值
    /// </summary>
    public void ReceiveCardHadChoosed()
    {
        this.transform.Find("front/Image").gameObject.SetActive(true);
        this.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject textGameObj = this.transform.Find("front/Image/Text").gameObject;
        Text textObj = textGameObj.GetComponent<Text>();
        // The acting side follows the day's parity. On odd days rounds 1 and 4 show the detective
        // and rounds 2 and 3 show Jack, and even days swap these, so day 2 round 1 shows Jack. A
        // round outside 1–4 leaves the text unchanged.
        if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)
        {
            switch (MrJack_GameDefaultManager.Instance.CurrentRound)
            {
                case 1:
                case 4:
                    textObj.text = "<color=#3096f5ff>警探</color>";
                    break;
                case 2:
                case 3:
                    textObj.text = "<color=#3fe2b8ff>杰克</color>";
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (MrJack_GameDefaultManager.Instance.CurrentRound)
            {
                case 1:
                case 4:
                    textObj.text = "<color=#3fe2b8ff>杰克</color>";
                    break;
                case 2:
                case 3:
                    textObj.text = "<color=#3096f5ff>警探</color>";
                    break;
                default:
                    break;
            }
        }
        // Invoke finds the method by name, so renaming ChoosedFinisedRemoveRoleCardList silently
        // stops this one-second delayed removal.
        Invoke("ChoosedFinisedRemoveRoleCardList", 1);
        this.transform.Find("front").gameObject.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// 角色牌选择完毕，放弃对背面的关注，直接把角色牌弹出，站在下一个玩家的角度看，也没用背面什么事了。
    /// </summary>
    public void ChoosedFinisedRemoveRoleCardList()
    {
        // The fields are written directly rather than through the properties, so no
        // EndMessageExcute fires here. They are cleared before HideRoleCardList so that both flags
        // start false for this selection.
        _hideRoleCardListEnd = false;
        _finishChooseEnd = false;
        MrJack_UICardListController.Instance.HideRoleCardList();
        //把事件抛出去
        if (_finishChoose != null)
        {
            _finishChoose(this.chessUnitKind);
        }
    }

    /// <summary>
    /// 角色牌背面被选择
    /// </summary>
    public void LeftCardChoosed()
    {

    }

    /// <summary>
    /// 发送玩家所选的角色
    /// </summary>
    private void SendPlayerChoosedCardMessage()
    {
        // Locking the list before sending keeps further clicks from sending a second choice, and
        // the payload holds only the action and the kind's enum integer.
        this.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
        JsonData json = new JsonData();
        json["action"] = "player_choosed_card";
        json["player_choosed_card"] = (int)chessUnitKind;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(json);
    }

    /// <summary>
    /// 重置角色牌的样子，主要是去掉配合者，用于只有警探玩家的时候
    /// </summary>
    /// <param name="isJack">   1为杰克，0为警探   </param>
    public void ResetRoleCard(int isJack)
    {
        this.transform.Find("front/Image").gameObject.SetActive(true);
        GameObject textGameObj = this.transform.Find("front/Image/Text").gameObject;
        Text textObj = textGameObj.GetComponent<Text>();
        // Values other than 0 and 1 show the label without changing its text. Unlike
        // ReceiveCardHadChoosed, this neither locks the list nor schedules its removal.
        switch (isJack)
        {
            case 0:
                textObj.text = "<color=#3096f5ff>警探</color>";
                break;
            case 1:
                textObj.text = "<color=#3fe2b8ff>杰克</color>";
                break;
            default:
                break;
        }
        this.transform.Find("front").gameObject.GetComponent<Button>().interactable = false;
    }
}
