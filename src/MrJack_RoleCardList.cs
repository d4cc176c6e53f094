/*
 * Sets the role card list's prompt and input lock for each game phase. ChangeTitleWithCMD picks
 * the text and calls SetCardListBlocksRaycasts, which toggles the CanvasGroup on the CardList
 * child rather than on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MrJack_RoleCardList : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 牌出现的时候，和title改变的时候，判断是哪个角色选择
    /// </summary>
    /// <param name="cmd"></param>
    public void ChangeTitleWithCMD(CMD cmd)
    {
        GameObject textGameObj = this.transform.Find("Title/Text").gameObject; ;
        Text textObj = textGameObj.GetComponent<Text>();
        switch (cmd)
        {
            // The card-choosing phases unlock the list regardless of the local player's role, and
            // the system allocation phase locks it. Any other command leaves the title and the
            // lock unchanged.
            case CMD.jack_choose_card:
                textObj.text = "杰克方请随机抽取一张牌，决定杰克的真实身份";
                SetCardListBlocksRaycasts(true);
                break;
            case CMD.system_allocation_card:
                textObj.text = "系统正在随机选择四张卡牌...";
                SetCardListBlocksRaycasts(false);
                break;
            case CMD.detective_choose_firstcard:
            case CMD.detective_choose_secondcard:
                textObj.text = "警探方请选择一张要执行动作的角色";
                SetCardListBlocksRaycasts(true);
                break;
            case CMD.jack_choose_firstcard:
            case CMD.jack_choose_secondcard:
                textObj.text = "杰克方请选择一张要执行动作的角色";
                SetCardListBlocksRaycasts(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 解开和上锁，在传了角色牌以后上锁，还是要用双层的，要不然会有冲突，用自身做blocksRaycast会导致运动缩放，影响动画的比例
    /// </summary>
    /// <param name="blocksRaycasts"></param>
    public void SetCardListBlocksRaycasts(bool blocksRaycasts)
    {
        // A CardList child with a CanvasGroup is required, and without either one this call
        // throws.
        this.transform.Find("CardList").GetComponent<CanvasGroup>().blocksRaycasts = blocksRaycasts;
    }

}
