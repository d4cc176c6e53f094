/*
 * Routes room network events to the MrJack game. In-game messages go to the MrJack_Map on the
 * bottom panel's "UIGamePanel" child, and sync data is kept in the static
 * MrJack_Map._resetGameData and applied to the live map when one exists. Member refreshes toggle
 * the offline markers on the two player bars, and gifts pick a send or receive animation by
 * comparing the sender with the local user.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class NetRecvMsgMrJack : NetRecvMsgBase
{
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {

        // Messages that arrive while any other scene is active are dropped, not queued.
        if (SceneManager.GetActiveScene().name != "MrJack")
        {
            return;
        }
        var obj = MrJack_PanelMainUIController.Instance.PanelBottom.transform.Find("UIGamePanel");
        if (obj == null)
        {
            return;
        }
        MrJack_Map gameController = obj.GetComponent<MrJack_Map>();
        if (gameController == null)
        {
            return;
        }
        gameController.ReceiveMessage(msg.body);
    }

    private void Recv_ErrorMsg(string strMsg)
    {

    }

    public void Recv_RecoverData(JsonData jsonData)
    {
        // The data is stored before any check, so it is kept even when no map exists yet or the
        // data is null; it is applied at once only when both are present.
        MrJack_Map._resetGameData = jsonData;
        if (MrJack_GameDefaultManager.Instance._mapScript != null && jsonData != null)
        {
            MrJack_GameDefaultManager.Instance._mapScript.ResetGameWithData(jsonData);
        }
        Debug.Log("Recv_RecoverData Jack");
    }
    public void RefreshMemberStatus()
    {
        // Each member's offLine flag drives one OffLine marker: the local user's goes on the right
        // bar and every other member's on the left bar. With more than one other member, the last
        // one in the list sets the left marker.
        foreach (var mbr in NetManager.Instance().userData.roomMemberDataList)
        {
            if (mbr.userid == NetManager.Instance().userData.userid)
            {
                if (MrJack_GameDefaultManager.Instance != null && MrJack_GameDefaultManager.Instance._mapScript != null && MrJack_GameDefaultManager.Instance._mapScript._right_bar != null)
                {
                    MrJack_GameDefaultManager.Instance._mapScript._right_bar.Find("UserInfoRight/avatar/OffLine").gameObject.SetActive(mbr.offLine);
                }
            }
            else
            {
                if (MrJack_GameDefaultManager.Instance != null && MrJack_GameDefaultManager.Instance._mapScript != null && MrJack_GameDefaultManager.Instance._mapScript._left_bar != null)
                    MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("UserInfoLeft/avatar/OffLine").gameObject.SetActive(mbr.offLine);
            }

        }
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        Recv_RecoverData(jsonData);
    }

    public override void RefreshMembersInRoom()
    {
        RefreshMemberStatus();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        var gameObj = MrJack_GameDefaultManager.Instance._mapScript;

        // The local user's own gift plays the sending animation, and a gift from anyone else plays
        // the receiving one.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            gameObj.GetComponent<MrJack_Map>().StartMrJackSendGiftAnim(receiveGiftData);
        }
        else
        {
            gameObj.GetComponent<MrJack_Map>().PlayMrJackGiftAnim(receiveGiftData);
        }
    }
    public override void GameSceneLoadComplete()
    {
    }
}
