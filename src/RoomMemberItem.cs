/*
 * Represents one seat on the room screen, where roomMemberData holds the occupant or null for an
 * empty seat. Clicking an empty seat in a team-mode room asks the server to move the player to
 * this seatID, while clicking an occupied seat opens the gift dialog for that member. The setters
 * swap the corner status sprite and the seat-number background.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomMemberItem : MonoBehaviour
{
    [SerializeField] private Sprite spriteReady; // 准备状态
    [SerializeField] private Sprite spriteOffLine; // 掉线状态
    [SerializeField] private Sprite spriteMyNumberBg; // 自己的席位号码背景
    [SerializeField] private Sprite spriteOtherNumberBg; // 玩家席位的号码背景
    [SerializeField] private int seatID; // 席位号0-4


    [HideInInspector] public RoomMemberData roomMemberData;

    // 点击玩家头像
    public void OnClick_Avatar()
    {
        NetManager net = NetManager.Instance();
        bool isOpenGame = net.systemConfigData.isOpenGame;
        if (roomMemberData == null)
        {
            RoomData data = net.userData.curRoomData;
            // Seat choice is only sent when teamMode is non-zero; in single mode a click on an
            // empty seat does nothing.
            if (data.teamMode != 0)
            {
                WebSendMessage.Instance().SendSeatChoiceService(data.roomid, seatID);
            }

            return;
        }

        GameObject gameObject = GameObject.Find("Canvas/Room/ImageGift");
        if (gameObject == null)
        {
            return;
        }

        GiftDlg dlg = gameObject.GetComponent<GiftDlg>();
        if (dlg != null)
        {
            dlg.ShowDialogGift(roomMemberData.userid);
        }
    }

    public bool IsMySelf(int userid)
    {
        if (roomMemberData == null)
        {
            return false;
        }

        return roomMemberData.userid == userid;
    }

    // 玩家头像角落设置对应状态图片
    public void SetReadyImage(bool offline, bool readyStatus)
    {
        // Offline takes precedence: an offline player shows the offline sprite whatever
        // readyStatus is.
        if (offline)
        {
            transform.Find("ImageReady").gameObject.SetActive(true);
            transform.Find("ImageReady").GetComponent<Image>().sprite = spriteOffLine;
        }
        else
        {
            // When not ready the image is only hidden, so its previous sprite stays until it is
            // shown again.
            transform.Find("ImageReady").gameObject.SetActive(readyStatus);
            if (readyStatus)
            {
                transform.Find("ImageReady").GetComponent<Image>().sprite = spriteReady;
            }
        }
    }

    public void SetNumBg(bool isMe)
    {
        Image numberImage = transform.Find("ImageNumBg").GetComponent<Image>();
        if (isMe)
        {
            numberImage.sprite = spriteMyNumberBg;
        }
        else
        {
            numberImage.sprite = spriteOtherNumberBg;
        }
    }
}
