/*
 * Acts as the back face of an innocent card. A click sends the local player's draw to the room,
 * and ReceiveChooseInnocentMessage turns the card face up once the draw is confirmed for this
 * user. The current Player_CMD phase decides which request is sent and whether the suspect list is
 * pruned.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MrJack_InnocentCardBack : MonoBehaviour
{
    void Start()
    {
        this.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // In the hierarchy built by AddInnocentCard the grandparent is CardList, so every card
            // stops taking clicks before the request goes out. This happens even when the phase
            // matches neither branch below and nothing is sent.
            this.transform.parent.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            SendChooseInnocentMessage();
        });
    }

    /// <summary>
    /// 点击卡牌
    /// </summary>
    private void SendChooseInnocentMessage()
    {
        ChessUnitKind chessUnitKind = this.transform.parent.GetComponent<MrJack_InnocentRoleCard>().chessUnitKind;
        //根据回合的不同，所发送的协议也不同
        if (MrJack_GameDefaultManager.Instance.Player_CMD == CMD.jack_choose_card)//玩家为杰克
        {
            // The action name appears twice, once as the action value and once as the key that
            // carries the drawn kind as its enum integer.
            JsonData JsonD = new JsonData();
            JsonD["action"] = "jack_choose_card";
            JsonD["from_type"] = "app";
            JsonD["jack_choose_card"] = (int)chessUnitKind;
            NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(JsonD);
        }
        else if(MrJack_GameDefaultManager.Instance.Player_CMD == CMD.holmes_choose_innocent)//玩家为夏洛克
        {
            JsonData JsonD = new JsonData();
            JsonD["action"] = "holmes_choose_innocent";
            JsonD["holmes_choose_innocent"] = (int)chessUnitKind;
            JsonD["from_type"] = "app";
            NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(JsonD);
        }
    }

    /// <summary>
    /// 接受到选择消息的回调
    /// </summary>
    /// <param name="userid"></param>
    public void ReceiveChooseInnocentMessage(string userid)
    {
        // Only a user id matching the local user flips the card, and any other id leaves it
        // unchanged.
        if (userid == NetManager.Instance().userData.userid.ToString())
        {
            Transform tempTransform = this.transform.parent;
            tempTransform.Find("front").gameObject.SetActive(true);
            this.gameObject.SetActive(false);
            Transform ListTransform = MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("Suspect/SuspectList");
            ChessUnitKind tempChessUnitKind = tempTransform.GetComponent<MrJack_InnocentRoleCard>().chessUnitKind;
            //从嫌疑人列表中排除掉所选的角色
            if (MrJack_GameDefaultManager.Instance.Player_CMD == CMD.holmes_choose_innocent && MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                Transform delTransform = ListTransform.Find(tempChessUnitKind.ToString());
                if (delTransform != null)
                {
                    Destroy(delTransform.gameObject);
                }
                MrJack_GameDefaultManager.Instance._mapScript.ChangeChessPic(tempChessUnitKind);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
