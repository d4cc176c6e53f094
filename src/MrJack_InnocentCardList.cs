/*
 * Builds and manages the face-down innocent card list. AddInnocentCard replaces the cards under
 * CardList with one card per kind in RoleChessList, ChangeTitleWithCMD sets the prompt and input
 * lock for a phase, and RemoveChooseCard deletes a card by kind. Cards are found by object name,
 * which AddInnocentCard sets to the kind's enum name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MrJack_InnocentCardList : MonoBehaviour
{

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 添加角色牌
    /// </summary>
    public void AddInnocentCard()
    {
        //删放子物体
        for (int i = 0; i < this.transform.Find("CardList").childCount; i++) 
        {
            // Destroy is delayed until after the current update loop, so childCount stays the same
            // while this loop runs and every index still refers to an existing child.
            Destroy(this.transform.Find("CardList").GetChild(i).gameObject);
        }
        foreach (ChessUnitKind tempChessUnitKind in MrJack_GameDefaultManager.Instance.RoleChessList)
        {
            string chessUnitStr = tempChessUnitKind.ToString();
            GameObject obj = GameObject.Instantiate<GameObject>(MrJack_GameResourcesManager.Instance().GetInnocentCardPrefab(chessUnitStr));
            obj.transform.SetParent(this.transform.Find("CardList"), false);
            // Naming the card after its kind is what lets RemoveChooseCard find it by path.
            obj.name = chessUnitStr;
            GameObject obj_front = obj.transform.Find("front").gameObject;
            GameObject obj_back = obj.transform.Find("back").gameObject;
            // Each card starts face down, with only the back visible and clickable and the front
            // button disabled.
            obj_front.SetActive(false);
            obj_back.SetActive(true);
            obj_back.GetComponent<Button>().interactable = true;
            obj_front.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// 牌出现的时候，和title改变的时候，判断是哪个角色选择
    /// </summary>
    /// <param name="cmd"></param>
    public void ChangeTitleWithCMD(CMD cmd)
    {
        GameObject textGameObj = this.transform.Find("Title/Text").gameObject;
        Text textObj = textGameObj.GetComponent<Text>();
        switch (cmd)
        {
            case CMD.jack_choose_card:
                // The title depends on the local player's role. Input is unlocked only for
                // the Jack player.
                if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
                {
                    textObj.GetComponent<Text>().text = "杰克方请随机抽取一张牌，决定杰克的真实身份";
                    SetCardListBlocksRaycasts(true);
                }
                else
                {
                    textObj.GetComponent<Text>().text = "对手正在选择中......";
                    SetCardListBlocksRaycasts(false);
                }
                break;
            // Unlike the Jack phase, this phase unlocks the list whatever the local role is. Any
            // command not handled here leaves both the title and the lock unchanged.
            case CMD.holmes_choose_innocent:
                textObj.GetComponent<Text>().text = "夏洛克从不在场证明中随机抽取一张牌，排除掉一个嫌疑人";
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
        this.transform.Find("CardList").gameObject.GetComponent<CanvasGroup>().blocksRaycasts = blocksRaycasts;
    }

    /// <summary>
    /// 排除无辜的角色卡
    /// </summary>
    /// <param name="chessUnitKind"></param>
    public void RemoveChooseCard(ChessUnitKind chessUnitKind)
    {
        // An unknown kind, or a card that is already gone, is ignored.
        if (this.transform.Find("CardList/"+chessUnitKind.ToString()) != null)
        {
            Destroy(this.transform.Find("CardList/" + chessUnitKind.ToString()).gameObject);
        }       
    }
}
