/*
 * Runs the dialog a player opens on another room member: view their profile, kick them, add them
 * as a friend or send a gift, with gift prices shown from the current gift list. It also starts
 * the send animations in GiftAnimUtil for many game screens. Each one begins at the gift button
 * last clicked and ends at the target found for that screen. A pointer press on the dialog hides
 * it, and StopSendAinm cancels running send animations.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Player dialog. It stores the user id and looks up its index in roomMemberDataList again,
/// and every handler checks that index against the current list before use.
/// </summary>
public class GiftDlg : MonoBehaviour, IPointerDownHandler 
{
    [SerializeField] Sprite sprIconDiamond;
    [SerializeField] Sprite sprIconGold;
	/// <summary>
	/// Position in roomMemberDataList, looked up again from memberdata_userid before each use
	/// instead of being trusted from an earlier call.
	/// </summary>
	int memberdata_index;
	int memberdata_userid;
	/// <summary>
	/// Set by OnClick_SendGift and read by every Start*SendGiftAnim that starts at a button, so the
	/// animation begins at whichever gift button was clicked last.
	/// </summary>
	public int btn_click_index;
    /// <summary>
    /// Real time of the last successful profile open, used for the 2.5 second throttle in
    /// OnClick_Name.
    /// </summary>
    float lastClickTime;

	/// <summary>
	/// Any press that reaches this object closes the dialog.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the dialog for one user and asks the server for the gift list.
	/// </summary>
	public void ShowDialogGift(int userid)
	{
		gameObject.SetActive(true);
		this.memberdata_userid = userid;
		this.memberdata_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
		WebSendMessage.Instance().SendGetGiftListService();
	}

	public void OnClick_Name()
	{
        // Clicked at 10.0 s, a second click at 11.5 s gets the warning and a click at 12.6 s goes
        // through. The time is stored only after the member lookup succeeds, so a failed lookup
        // does not start the cooldown.
        if (Time.realtimeSinceStartup - lastClickTime < 2.5f)
        {
            CommonFunc.ShowMessage("查看玩家的速度过快，请稍后再点");
            return;
        }

        this.memberdata_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(this.memberdata_userid);
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
		// A negative index, or one past the end of the current list, means the user is no longer
		// found, and the click does nothing.
		if (list.Count <= this.memberdata_index || this.memberdata_index < 0)
			return;
		int userid = (int)list[this.memberdata_index].userid;

        lastClickTime = Time.realtimeSinceStartup;
        gameObject.SetActive(false);

        // The dialog hides before the other-player dialog opens, and the profile request goes out
        // after it.
        CommonFunc.ShowOtherPlayerDlg(HallPageEnum.main);
		WebSendMessage.Instance().SendQueryUserInfoService(userid);

	}

	public void OnClick_Kick()
	{
		// Kicking is refused in game scenes and allowed elsewhere, such as the room.
		if (CommonFunc.IsInGameScene())
		{
            CommonFunc.ShowMessage("游戏中，不能执行此操作");
			return;
		}

		this.memberdata_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(this.memberdata_userid);
		List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
		if (list.Count <= this.memberdata_index || this.memberdata_index < 0)
			return;
		
		WebSendMessage.Instance().SendKickUserService(list[this.memberdata_index].userid);
		gameObject.SetActive(false);

	}

	public void OnClick_AddFriend()
	{
		this.memberdata_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(this.memberdata_userid);
		List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
		if (list.Count <= this.memberdata_index || this.memberdata_index < 0)
			return;              
		// Adding yourself as a friend is ignored without a message.
		if (list[this.memberdata_index].userid == NetManager.Instance().userData.userid)
			return;              
		string friendID = list[this.memberdata_index].userid.ToString();

		WebSendMessage.Instance().SendAddFriendForGameServiceRequest(friendID);
	}

	/// <summary>
	/// index is the position of the gift button, used both as the giftItemDataList index and as the
	/// number in the button's path.
	/// </summary>
	public void OnClick_SendGift(int index)
	{
		btn_click_index = index;

		this.memberdata_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(this.memberdata_userid);
		List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
		List<GiftItemData> giftItemList = NetManager.Instance().userData.giftItemDataList;
		if (list.Count <= this.memberdata_index || this.memberdata_index < 0)
			return;
		// Only the upper bound of index is checked here.
		if (giftItemList.Count <= index)
			return;
		RoomMemberData memberData = list[this.memberdata_index];
		GiftItemData giftItemData = giftItemList[index];
		WebSendMessage.Instance().SendSendGiftService(giftItemData.id, memberData.userid);

	}

	/// <summary>
	/// Fills the dialog from current data: the member's nickname, the kick cost from the system
	/// config and a price for each gift slot.
	/// </summary>
	public void Refresh()
	{
		this.memberdata_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(this.memberdata_userid);
		List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
		if (list.Count <= this.memberdata_index || this.memberdata_index < 0)
        {
			return;
		}
        RoomMemberData userData = list[memberdata_index];
		Text nickNameText = transform.Find("BoomGiftInfo/ImageTop/ButtonName/TextName").GetComponent<Text>();
		nickNameText.text = userData.nickName;

		Text kickCostText = transform.Find("BoomGiftInfo/ImageTop/TextTip").GetComponent<Text>();
		kickCostText.text = string.Format("每次踢人需消耗  {0}",NetManager.Instance().systemConfigData.kickUserCost);

		List<GiftItemData> item_list = NetManager.Instance().userData.giftItemDataList;
        Transform giftInfo = transform.Find("BoomGiftInfo/ImageGiftInfos");
		for (int i = 0; i < giftInfo.childCount; i++)
        {
            if(i >= item_list.Count)
            {
                break;
            }

			Transform child = giftInfo.GetChild(i);
			child.gameObject.SetActive(true);
            Text textprice = child.Find("TextPrice").GetComponent<Text>();
            Image image = child.Find("ImagePriceIcon").GetComponent<Image>();
			// A gift with a diamond price above 0 shows diamonds. Otherwise it shows its gold
			// price with the gold icon.
			if (item_list[i].diamond <=0)
			{
				textprice.text = string.Format("{0}",item_list[i].gold);
                image.sprite = sprIconGold;
			}
			else
			{
				textprice.text = string.Format("{0}", item_list[i].diamond);
                image.sprite = sprIconDiamond;
			}

        }

        // Hides slots that have no gift: with 6 slots and 4 gifts, slots 4 and 5 are hidden. If
        // there are more gifts than slots, the extra gifts are not shown.
        for(int i = item_list.Count; i < giftInfo.childCount; i++)
        {
            giftInfo.GetChild(i).gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Finds, under the room's PlayerInfoRoot, the member item whose user matches targetuserid and
	/// flies the gift to it. Nothing plays if no item matches.
	/// </summary>
	public void StartHallSendGiftAnim(ReceiveGiftData receiveGiftData)
	{
		Transform parent = GameObject.Find("Canvas/Room/PlayerInfoRoot").transform;
		if (parent != null)
		{
            Transform sendGiftTransform = null;
			Transform receiveGiftTransform = null;
			if (parent == null || receiveGiftData == null)
				return;
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				RoomMemberItem infoItem = child.GetComponent<RoomMemberItem>();
				if (infoItem != null && infoItem.IsMySelf(receiveGiftData.targetuserid))
				{
					receiveGiftTransform = child;
					break;
				}
			}

            // For btn_click_index 2 this finds "BoomGiftInfo/ImageGiftInfos/Gift2/Button2".
            sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
            if (sendGiftTransform != null && receiveGiftTransform != null)
            {
                GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, receiveGiftTransform.position, receiveGiftData.giftid);
            }
		}
	}

    /// <summary>
    /// Like the room version, but it matches targets by the PanelPlayer user id under
    /// "Canvas/PlayerInfo".
    /// </summary>
    public void StartManilaSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
		Transform parent = GameObject.Find("Canvas/PlayerInfo").transform;
		if (parent != null)
		{
			Transform sendGiftTransform = null;
			Transform receiveGiftTransform = null;
			if (parent == null || receiveGiftData == null)
				return;
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				PanelPlayer infoItem = child.GetComponent<PanelPlayer>();
                if (infoItem.GetPlayerInfoData() != null && infoItem.GetPlayerInfoData().userid == receiveGiftData.targetuserid)
				{
					receiveGiftTransform = child;
					break;
				}
			}

            sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
			if (sendGiftTransform != null && receiveGiftTransform != null)
			{
				GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, receiveGiftTransform.position, receiveGiftData.giftid);
			}
        }
    }

    /// <summary>
    /// Takes the target position from the caller. Bricks, Catan, BearsPark and Santorini below do
    /// the same thing with their own names.
    /// </summary>
    public void StartStonesSendGiftAnim(Vector3 aimPosition , int giftId)
    {
        Transform sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
        if (sendGiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, aimPosition, giftId);
        }
    }

    public void StartBricksSendGiftAnim(Vector3 aimPosition , int giftId)
    {
        Transform sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
        if (sendGiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, aimPosition, giftId);
        }
    }

    public void StartCatanSendGiftAnim(Vector3 aimPosition , int giftId)
    {
        Transform sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
        if (sendGiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, aimPosition, giftId);
        }
    }

    public void StartBearsParkSendGiftAnim(Vector3 aimPosition , int giftId)
    {
        Transform sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
        if (sendGiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, aimPosition, giftId);
        }
    }

    public void StartSantoriniSendGiftAnim(Vector3 aimPosition , int giftId)
    {
        Transform sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
        if (sendGiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, aimPosition, giftId);
        }
    }

    /// <summary>
    /// The target is the duel's own player or the opponent, matched by player id; any other id
    /// leaves no target and nothing plays.
    /// </summary>
    public void StartDuelSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform sendGiftTransform = null;
        Transform receiveGiftTransform = null;

        if(Duel_Game.Instance().GetSelfPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            receiveGiftTransform = Duel_Game.Instance().transformSelf;
        }
        else if(Duel_Game.Instance().GetOppoPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            receiveGiftTransform = Duel_Game.Instance().transformOppo;
        }
		
		sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
		if (sendGiftTransform != null && receiveGiftTransform != null)
		{
			GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, receiveGiftTransform.position, receiveGiftData.giftid);
		}
    }

    /// <summary>
    /// Uses the given transform's position as the target; a null transform means no animation.
    /// </summary>
    public void StartArtSendGiftAnim(Transform endTransform , int giftId)
    {
        Transform sendGiftTransform = transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index.ToString() + "/Button" + btn_click_index.ToString()).transform;
        if (sendGiftTransform != null && endTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendGiftTransform.position, endTransform.position, giftId);
        }
    }

    /// <summary>
    /// Uses both ends from the caller, not the clicked gift button.
    /// </summary>
    public void StartWonderSendGiftAnim(Transform startTransform, Transform endTransform , int giftId)
    {
        if (startTransform != null && endTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(startTransform.position, endTransform.position, giftId);
        }
    }

    /// <summary>
    /// Cancels tracked send animations and closes the dialog; receive animations keep running.
    /// </summary>
    public void StopSendAinm()
    {
        GiftAnimUtil.Instance().StopSendGiftAnim();
        gameObject.SetActive(false);
	}

}
