/*
 * Runs the in-room screen. On enable it restores the call-cooldown display, asks for competition
 * scores, card counts and ad counts, and hooks up voice callbacks. Server-driven refreshes rebuild
 * the seat slots, the seat and ready buttons and the bounty text from NetManager's userData.
 * Button handlers send requests through WebSendMessage or NetManager, switch voice through
 * GVoiceController, and send invitations either to an in-game prefab or through MobLink, whose id
 * GlobalListener shares with ShareSDK. OnClick_Invite must run before the platform invite
 * handlers, because the asynchronous mobIdHandler reads globalListener and tempPlatform, which are
 * stored along that path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using cn.sharesdk.unity3d;
using com.moblink.unity3d;
using DG.Tweening;
using System;

public class RoomDlg : MonoBehaviour
{
    /// <summary>
    /// Countdown tween sequence. StopCountdown kills it, and ShowCancelReady only reports a
    /// cancellation while it is still active.
    /// </summary>
    Sequence seq;
    /// <summary>
    /// Cached by OnClick_Invite, or lazily by OnClick_Share. mobIdHandler uses it without a null
    /// check.
    /// </summary>
    GlobalListener globalListener;
    /// <summary>
    /// One tick of the call cooldown, set to a 200th of the full cooldown in CalledRoomMember and
    /// yielded on every step of CallRoomMemberCoolDown.
    /// </summary>
    WaitForSeconds coolDownWaits;
    [SerializeField]
    Sprite sprSpeakerOff;
    [SerializeField]
    Sprite sprSpeakerOn;
    [SerializeField]
    Sprite sprMicOff;
    [SerializeField]
    Sprite sprMicOn;
    [SerializeField]
    Sprite sprSeatUp;
    [SerializeField]
    Sprite sprSeatDown;
    [SerializeField]
    Sprite sprCallNormal;
    [SerializeField]
    Sprite sprCalling;
    [SerializeField]
    GameObject invitePrefab;
    /// <summary>
    /// Platform chosen in InitMobLinkParams and read later by the asynchronous mobIdHandler. A
    /// second invite made before the callback arrives replaces it.
    /// </summary>
    PlatformType tempPlatform;

    [SerializeField]
    Image callRoomMember;
    [SerializeField]
    Image callCoolDown;
    [SerializeField]
    Button buttonReady;
    [SerializeField]
    Text textBounty;
    [SerializeField]
    Text textRoomCardNum;
    [SerializeField]
    GameObject bubbleTip;

    /// <summary>
    /// Target user ids of gifts passed to PlayGiftAnim, duplicates included. StopSendAnim drains it
    /// on every RefreshRoom.
    /// </summary>
    List<int> listId = new List<int>();

    private AudioSource audioSource;

    void Awake()
    {
        // Can be null if no AudioSource is attached. PlayJoinRoomAudio checks for that before
        // playing.
        audioSource = gameObject.GetComponent<AudioSource>();
    }
    void OnEnable()
    {
        // The pending loudspeaker message plays only when both the hall flag and the room flag
        // report ready.
        if (NetManager.Instance().netLoudspeaker.HallLouderReady && NetManager.Instance().netLoudspeaker.RoomLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }

        //缓存CD显示
        float fullCD = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        // A positive stored real time means a call was made earlier. Unity stops coroutines when
        // the object is disabled, so the remaining time is worked out again here. Example: a full
        // cooldown of 60 with a call 15 s ago passes 45. If more than 60 s have passed, the value
        // is negative and CalledRoomMember restores the normal button.
        if (NetManager.Instance().userData.callRoomMemberRealTime > 0){
            CalledRoomMember(fullCD - (Time.realtimeSinceStartup - NetManager.Instance().userData.callRoomMemberRealTime));
        }

        //比赛信息
        transform.Find("CompetitionInfo").gameObject.SetActive(false);
        if (NetManager.Instance().userData.competitionMode)
        {
            NetManager.Instance().netSendMsg.Send_CompetitionScore();
        }

        InitVoice();
        WebSendMessage.Instance().SendGetMyGameCardNumService();
        WebSendMessage.Instance().SendAdGetCount();
    }

    public void InitVoice()
    {
        // Sets the icons from the current voice state, then registers RefreshPlayIconVisible so
        // speaking indicators update on voice events.
        RefreshVoiceStatus();
        GVoiceController.Instance().InitCallback(RefreshPlayIconVisible);
        GVoiceController.Instance().SetWatchMode(false);
    }

    public void RefreshVoiceStatus()
    {
        // Sprites are set from the reported mic and speaker state, not toggled, so they match
        // GVoiceController after re-entry.
        Transform micTransform = transform.Find("ImageBottomBg/ButtonMic");
        if (GVoiceController.Instance().GetMicStatus())
        {
            micTransform.GetComponent<Image>().sprite = sprMicOn;
        }
        else
        {
            micTransform.GetComponent<Image>().sprite = sprMicOff;    
        }

        Transform speakTransform = transform.Find("ImageBottomBg/ButtonSpeaker");
        if (GVoiceController.Instance().GetSpeakerStatus())
        {
            speakTransform.GetComponent<Image>().sprite = sprSpeakerOn;
        }
        else
        {
            speakTransform.GetComponent<Image>().sprite = sprSpeakerOff;    
        }
    }
    /// <summary>
    /// Shows the first count children and hides the rest. Example: with 6 children and count 4,
    /// slots 0–3 are shown and 4–5 are hidden. A count larger than childCount makes GetChild throw.
    /// </summary>
    void ResetRoomMembers(Transform root,int count)
    {
        for(int i =0;i < count;i ++)
        {
            root.GetChild(i).gameObject.SetActive(true);
        }
        int childCount = root.childCount;
        for (int i = count; i < childCount; i++)
        {
            root.GetChild(i).gameObject.SetActive(false);
        }
    }
	//喇叭
    public void OnClick_ImageTrump()
    {
        GameObject.Find("Canvas").transform.Find("NotificationDlg").gameObject.SetActive(true);
    }

    // 返回
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        // Asks to leave the room and drops the voice callback so RefreshPlayIconVisible stops
        // firing. It then swaps the room panel for the hall panels.
        NetManager.Instance().RequestLeaveRoom();
        GVoiceController.Instance().ResetCallback();
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        canvasTransform.Find("HallBottom").gameObject.SetActive(true);
        canvasTransform.Find("Hall").gameObject.SetActive(true);
        canvasTransform.Find("Room").gameObject.SetActive(false);
        // 重置准备按钮状态
        ToggleButtonController toggle = buttonReady.GetComponent<ToggleButtonController>();
        // ChangeButtonImage is only called when the toggle is on, the same call RefreshReadyButton
        // makes when the button disagrees with the server.
        if (toggle.isOn)
        {
            toggle.ChangeButtonImage();
        }
        GiftAnimUtil.Instance().StopAllAnim();
    }

	// 观战
    public void OnClick_Watch()
    {
        AudioManager.Instance().PlayBtnClick();
        // Requests the watcher list for the current room and opens the Watch panel while that
        // request is in flight.
        WebSendMessage.Instance().SendGetLookerListService(NetManager.Instance().userData.curRoomData.roomid);
        transform.Find("Watch").gameObject.SetActive(true);
    }

	// 准备
    public void OnClick_Ready()
    {
        AudioManager.Instance().PlayBtnClick();
        // isOn is the button's current state. The request below asks for the opposite, and the
        // button image is later set again from the server's answer in RefreshReadyButton.
        bool isOn = buttonReady.GetComponent<ToggleButtonController>().isOn;
        if (NetManager.Instance().userData.curRoomData.roomid == -1)
            return;
        // Room ids of zero or below, including -1, mean the player is in no room, so nothing is
        // sent.
        if (NetManager.Instance().userData.curRoomData.roomid <= 0)
        {
            return;
        }
        // Being seated means the user's id appears in roomMemberDataList, the same test
        // CheckSeatStatus uses.
        bool bSeated = false;
        int userId = NetManager.Instance().userData.userid;
        List<RoomMemberData> dataList = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].userid == userId)
            {
                bSeated = true;
                break;
            }
        }
        if (bSeated == false)
        {
            CommonFunc.ShowMessage("未上座，无法准备");
            return;
        }
        WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid, !isOn);
    }

	// 上下座
    public void OnClick_Seat()
    {
        AudioManager.Instance().PlayBtnClick();
        // Requests the opposite of the current seat state: a seated player asks to stand, and an
        // unseated one asks to sit.
        WebSendMessage.Instance().SendSeatService(NetManager.Instance().userData.curRoomData.roomid, !CheckSeatStatus());
    }

	// 邀请
    public void OnClick_Invite()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform typeDlg = transform.Find("InviteType");
        typeDlg.gameObject.SetActive(true);
        // Stored on the field because mobIdHandler needs it after MobLink's asynchronous callback.
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        ShareSDK shareSDKModule = globalListener.sharesdk;
        // Only on Android and iOS, the QQ and WeChat entries are hidden when ShareSDK reports that
        // the client is not valid. On other platforms the entries keep their scene state.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!shareSDKModule.IsClientValid(PlatformType.QQ))
            {
                typeDlg.Find("Bg/Root/QQFriend").gameObject.SetActive(false);
                typeDlg.Find("Bg/Root/QQZone").gameObject.SetActive(false);
            }
            if (!shareSDKModule.IsClientValid(PlatformType.WeChat))
            {
                typeDlg.Find("Bg/Root/WeChatFriend").gameObject.SetActive(false);
                typeDlg.Find("Bg/Root/WeChatMoments").gameObject.SetActive(false);
            }
        }
    }

    // 邀请类型
    public void OnClick_InviteType_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        transform.Find("InviteType").gameObject.SetActive(false);
    }
    // 邀请游戏好友
    public void OnClick_InviteType_GameFriend()
    {
        // Closes the type picker first, then adds the game-friend invite prefab under this dialog
        // with the name "Invite".
        OnClick_InviteType_Close();

        GameObject inviteObj = Instantiate(invitePrefab) as GameObject;
        inviteObj.name = "Invite";
        // Passing false keeps the prefab's local layout instead of its world position.
        inviteObj.transform.SetParent(transform, false);
    }
    //邀请微信好友
    public void OnClick_InviteType_WeChatFriend()
    {
        OnClick_InviteType_Close();
        // The WeChat, Moments, QQ and QZone handlers differ only in the platform they pass to
        // InitMobLinkParams.
        InitMobLinkParams(PlatformType.WeChat);
    }
    //邀请微信朋友圈
    public void OnClick_InviteType_WeChatMoments()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.WeChatMoments);
    }
    //邀请QQ好友
    public void OnClick_InviteType_QQFriend()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.QQ);
    }
    //邀请QQ空间
    public void OnClick_InviteType_QQZone()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.QZone);
    }

    //邀请
    void InitMobLinkParams(PlatformType platformType)
    {
        // Kept for mobIdHandler, which receives only the mob id and error text.
        tempPlatform = platformType;
        UserData userData = NetManager.Instance().userData;
        // The game id, room id and room password go in as a string table under the scene name
        // "Invite". getMobId reports back through mobIdHandler.
        Hashtable param = new Hashtable();
        param["gameid"] = userData.gameid.ToString();
        param["roomid"] = userData.curRoomData.roomid.ToString();
        param["password"] = userData.curRoomData.password;
        MobLinkScene scene = new MobLinkScene("Invite", param);
        MobLink.getMobId(scene, mobIdHandler);
    }

    private void mobIdHandler(String mobid, String errorInfo)
    {
        Debug.Log("[moblink-unity]Received MobId: " + mobid + ", errorInfo: " + errorInfo);
        // A null or empty mob id shows an invite-failure message and shares nothing, whatever
        // errorInfo holds.
        if (String.IsNullOrEmpty(mobid))
        {
            CommonFunc.ShowMessage("邀请失败，请稍后再试！");
            return;
        }

        UserData userData = NetManager.Instance().userData;
        // Shares the user's nickname, the game's display name, the room title, the avatar url and
        // the mob id to the platform chosen earlier.
        globalListener.ShareSDK_InviteByQQAndWeChat(userData.nickname, CommonFunc.GetGameChineseName(userData.gameid), userData.curRoomData.title, userData.iconurl, mobid, tempPlatform);
    }

    // 分享
    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();
        // Share can be pressed without opening the invite picker first, so the listener is found
        // here when it has not been cached.
        if (globalListener == null)
        {
            globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        }
        globalListener.ShareSDK_Invite(false);
    }

	// 局卡
    public void OnClick_RoomCard()
    {
        WebSendMessage.Instance().SendGetGameCardInfoService();
    }

    // 麦克风
    public void OnClick_Mic()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform micTransform = transform.Find("ImageBottomBg/ButtonMic");
        // SwitchMic returns the new state, and the icon is set from that return value.
        // OnClick_Speaker follows the same pattern with SwitchSpeaker.
        if (GVoiceController.Instance().SwitchMic())
        {
            micTransform.GetComponent<Image>().sprite = sprMicOn;
        }
        else
        {
            micTransform.GetComponent<Image>().sprite = sprMicOff;
        }
    }
    //喇叭
    public void OnClick_Speaker()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform speakTransform = transform.Find("ImageBottomBg/ButtonSpeaker");
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            speakTransform.GetComponent<Image>().sprite = sprSpeakerOn;
        }
        else
        {
            speakTransform.GetComponent<Image>().sprite = sprSpeakerOff;
        }
    }
    /// <summary>
    /// Registered as the voice callback. It walks the slots directly under PlayerInfoRoot, not the
    /// copy under Player2VS2Root used in team mode. Occupied slots (userid above 0) show ImageSpeak
    /// by speakStatus, empty slots hide it, and SetActive is only called when the state changes.
    /// </summary>
    void RefreshPlayIconVisible()
    {
        Transform playRoot = transform.Find("PlayerInfoRoot");
        int childCount = playRoot.childCount;
        GameObject playIconGameObj = null;
        RoomMemberItem itemData = null;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = playRoot.GetChild(i);
            playIconGameObj = child.Find("ImageSpeak").gameObject;
            itemData = child.GetComponent<RoomMemberItem>();
            if ((itemData.roomMemberData != null) && (itemData.roomMemberData.userid > 0))
            {
                if (itemData.roomMemberData.speakStatus != playIconGameObj.activeSelf)
                {
                    playIconGameObj.SetActive(itemData.roomMemberData.speakStatus);
                }
                continue;
            }
            if (playIconGameObj.activeSelf)
            {
                playIconGameObj.SetActive(false);
            }
        }
    }
    public void OnClick_CallRoomMember()
    {
        AudioManager.Instance().PlayBtnClick();
        UserData userData = NetManager.Instance().userData;

        // Sends the recent-player invite with the nickname, game name, room id, password, title
        // and a fixed trailing 2.
        WebSendMessage.Instance().SendInviteRecentService(userData.nickname, CommonFunc.GetGameChineseName(userData.gameid),
                                                   userData.curRoomData.roomid, userData.curRoomData.password, userData.curRoomData.title, 2);
    }

    /// <summary>
    /// fTime is the remaining cooldown in seconds. Only a value in (0, full] starts the countdown
    /// display; anything else restores the normal button. Example: with a full cooldown of 60, 45
    /// shows the calling sprite and disables the button.
    /// </summary>
    public void CalledRoomMember(float fTime)
    {
        float callRoomMemberCoolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;

        if (fTime > 0 && fTime <= callRoomMemberCoolDownTime)
        {
            callRoomMember.sprite = sprCalling;
            callRoomMember.GetComponent<Button>().interactable = false;
            callCoolDown.gameObject.SetActive(true);
            // 200 ticks of full/200 seconds cover the whole cooldown. Example: a cooldown of 60
            // gives 0.3 s per tick.
            coolDownWaits = new WaitForSeconds(callRoomMemberCoolDownTime / 200);
            StartCoroutine(CallRoomMemberCoolDown(fTime));
        }
        else
        {
            callRoomMember.sprite = sprCallNormal;
            callRoomMember.GetComponent<Button>().interactable = true;
            callCoolDown.gameObject.SetActive(false);
        }
      
    }



    IEnumerator CallRoomMemberCoolDown(float fTime)
    {
        float callRoomMemberCoolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        //倒计时
        int iTem = (int)(200.0f / callRoomMemberCoolDownTime * fTime);
        for (int i = 200 - iTem; i < 200; i++)
        {
            callCoolDown.fillAmount = 0.995f - i * 0.005f;
            yield return coolDownWaits;
        }

        // Restores the normal sprite and re-enables the button once the last tick has passed.
        callRoomMember.sprite = sprCallNormal;
        callRoomMember.GetComponent<Button>().interactable = true;
        callCoolDown.gameObject.SetActive(false);

    }

    public void OnClick_Chat()
    {
        transform.Find("Chat").gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Kills any running countdown when the room screen is hidden.
        StopCountdown();
    }

    public void RefreshRoomTitle(string strTitleName)
    {
        transform.Find("ImageTop/Title").GetComponent<Text>().text = strTitleName;
    }

    /// <summary>
    /// Builds a list indexed by seat, with null for empty seats. Example: maxSeat 4 with members at
    /// seats 0 and 2 gives [A, null, B, null]. Members whose seatNum is outside 0..maxSeat-1 are
    /// left out. Two members on one seat are both added, which shifts the later entries.
    /// </summary>
    List<RoomMemberData> GetArrangeRoomMemeberDataList(int maxSeat)
    {
        List<RoomMemberData> dataList = NetManager.Instance().userData.roomMemberDataList;
        List<RoomMemberData> arrangeList = new List<RoomMemberData>();
        for(int i = 0;i < maxSeat;i ++)
        {
            for(int j = 0;j < dataList.Count;j ++)
            {
                if(dataList[j].seatNum == i)
                {
                    arrangeList.Add(dataList[j]);
                }
            }
            // The list grows by exactly one per seat only when no member matched, which keeps the
            // index equal to the seat number.
            if(arrangeList.Count == i)
            {
                arrangeList.Add(null);
            }
        }
        return arrangeList;
    }

    //刷新房间
    public void RefreshRoom()
    {
        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        if (curRoomData.roomid <= 0)
        {
            return;
        }
        List<RoomMemberData> dataList = GetArrangeRoomMemeberDataList(curRoomData.maxNum);    
        Transform playRoot = transform.Find("PlayerInfoRoot");
        Transform vsRoot = transform.Find("Player2VS2Root");
        // teamMode 0 uses the flat PlayerInfoRoot. Any other value shows Player2VS2Root and fills
        // its nested PlayerInfoRoot instead.
        playRoot.gameObject.SetActive(curRoomData.teamMode == 0);
        vsRoot.gameObject.SetActive(curRoomData.teamMode != 0);
        if(curRoomData.teamMode != 0)
        {
            playRoot = vsRoot.Find("PlayerInfoRoot");
        }
        // maxNum slots are activated, then slot i gets entry i. Null entries are cleared, and each
        // slot's RoomMemberItem keeps the entry so the voice and gift code can read it.
        ResetRoomMembers(playRoot,curRoomData.maxNum);
        RoomMemberData memberData = null;
        for (int i = 0; i < dataList.Count; i++)
        {
            memberData = dataList[i];
            Transform child = playRoot.GetChild(i);
            child.GetComponent<RoomMemberItem>().roomMemberData = memberData;
            if (memberData == null)
            {
                ResetItem(child);
            }
            else
            {
                RefreshItem(child, memberData);
            }
        }
        Transform btnSeat = transform.Find("ImageBottomBg/ButtonSeat");
        // A seated player gets the stand-up sprite, and anyone else gets the sit-down sprite, to
        // match what OnClick_Seat will request.
        if(CheckSeatStatus())
        {
            btnSeat.GetComponent<Image>().sprite = sprSeatDown;
        }
        else
        {
            btnSeat.GetComponent<Image>().sprite = sprSeatUp;
        }

        // After the slots are rebuilt, pending gift animations stop and the ready button and
        // bounty text are synced to the new data.
        StopSendAnim();
        RefreshReadyButton();
        RefreshBounty();
    }

    bool CheckSeatStatus()
    {
        bool bSeated = false;
        List<RoomMemberData> dataList = NetManager.Instance().userData.roomMemberDataList;
        // An empty member list leaves bSeated false, the same result the loop gives when no id
        // matches.
        if(dataList.Count <= 0)
        {
            bSeated = false;
        }
        foreach(RoomMemberData tempData in dataList)
        {
            if(tempData.userid == NetManager.Instance().userData.userid)
            {
                bSeated = true;
                break;
            }
        }
        return bSeated;
    }

    /// <summary>
    /// Clears a slot with no member: the text is blanked, every indicator is hidden and the avatar
    /// is reset.
    /// </summary>
    void ResetItem(Transform child)
    {
        child.Find("TextName").GetComponent<Text>().text = "";
        child.Find("TextPower").GetComponent<Text>().text = "";
        child.Find("ImagePower").gameObject.SetActive(false);
        child.Find("ImageSpeak").gameObject.SetActive(false);
        child.Find("ImageReady").gameObject.SetActive(false);
        child.GetComponent<RoomMemberItem>().SetNumBg(false);
        child.Find("ImageTitle").gameObject.SetActive(false);
        child.Find("TextTitle").gameObject.SetActive(false);
        child.Find("ImageVIP").gameObject.SetActive(false);
        Transform btnTransform = child.Find("ButtonAvatar");
        Image avatarImage = btnTransform.GetComponent<Image>();
        btnTransform.GetComponent<AsyncImageDownload>().ResetImage(avatarImage);
    }

    void RefreshItem(Transform child, RoomMemberData data)
    {
        Text nameText = child.Find("TextName").GetComponent<Text>();
        nameText.text = data.nickName;
        // The local player's name gets its own colour; every other name is white.
        if (data.userid == NetManager.Instance().userData.userid)
        {
            nameText.color = new Color(0 / 255.0f, 255 / 255.0f, 210 / 255.0f);
        }
        else
        {
            nameText.color = Color.white;
        }
        nameText = child.Find("TextPower").GetComponent<Text>();
        // Power shows the standings value, coloured by CommonFunc.GetColorByPower.
        nameText.text = string.Format("战力:{0}", data.userGameData.standings.ToString());
        nameText.color = CommonFunc.GetColorByPower(data.userGameData.standings);
        child.Find("ImagePower").gameObject.SetActive(true);
        child.Find("ImageVIP").gameObject.SetActive(data.isvip);

        RoomMemberItem item = child.GetComponent<RoomMemberItem>();
        // The ready marker takes both offline and ready state, and the number background
        // highlights only the local player's slot.
        item.SetReadyImage(data.offLine, data.readyStatus);
        item.SetNumBg(data.userid == NetManager.Instance().userData.userid);

        // The avatar only changes when at least one skin url exists. Otherwise the slot keeps the
        // image it already had.
        if (data.skinUrlList.Count > 0)
        {
            Transform btnTransform = child.Find("ButtonAvatar");
            Image avatarImage = btnTransform.GetComponent<Image>();
            btnTransform.GetComponent<AsyncImageDownload>().SetAsyncImage(data.skinUrlList[0], avatarImage);
        }

        Transform textTitle = child.Find("TextTitle");
        Transform imageTitle = child.Find("ImageTitle");
        // A null or empty title hides both the title text and its background image.
        if (string.IsNullOrEmpty(data.title))
        {
            textTitle.gameObject.SetActive(false);
            imageTitle.gameObject.SetActive(false);
        }
        else
        {
            textTitle.gameObject.SetActive(true);
            imageTitle.gameObject.SetActive(true);
            textTitle.GetComponent<Text>().text = data.title;
        }
    }
    void RefreshReadyButton()
    {
        RoomMemberData memberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        ToggleButtonController readyButtonToggle = buttonReady.GetComponent<ToggleButtonController>();
        // A player who is not a member has the toggle forced on and then switched with
        // ChangeButtonImage, the same pair OnClick_Return uses. For members, the image only
        // changes when the server's ready state differs from the button.
        if (memberData == null)
        {
            readyButtonToggle.isOn = true;
            readyButtonToggle.ChangeButtonImage();
            return;
        }
        bool serverIsReady = memberData.readyStatus;
        bool btnIsReady = readyButtonToggle.isOn;
        if (serverIsReady != btnIsReady)
        {
            readyButtonToggle.ChangeButtonImage();
        }
    }
    public void RefreshBounty()
    {
        // Writes the card count as "x{n}" and the default cost text. This text stays when the game
        // has no bounty infos or none matches the room's bountyID.
        textRoomCardNum.text = string.Format("x{0}", NetManager.Instance().userData.roomCardNum);
        textBounty.text = "每局游戏需额外消耗局卡 * 1或40金币";
        BountyInfos infos = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        if (infos != null)
        {
            int tempBountyID = NetManager.Instance().userData.curRoomData.bountyID;

            for (int i = 0; i < infos.bountyInfoItemList.Count; i++)
            {
                // The first item whose bountyid matches the room's wins. A rate of 0 drops the
                // odds part from the text.
                if (infos.bountyInfoItemList[i].bountyid == tempBountyID)
                {
                    BountyInfoItem item = infos.bountyInfoItemList[i];
                    if (item.rate == 0)
                    {
                        textBounty.text = string.Format("基础赏金：{0}；上限：{1}； 不计分差\n每局游戏需额外消耗局卡*1或40金币", item.basereward, item.maxreward);
                    }
                    else
                    {
                        textBounty.text = string.Format("基础赏金：{0}；上限：{1}；赔率：1分{2}金\n每局游戏需额外消耗局卡*1或40金币", item.basereward, item.maxreward, item.rate);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 停止倒计时
    /// </summary>
    public void StopCountdown()
    {
        // Does nothing while seq is null. Otherwise it kills the sequence and hides the Countdown
        // panel.
        if (seq != null)
        {
            seq.Kill();
            transform.Find("Countdown").gameObject.SetActive(false);
        }
    }
    //单独处理取消准备
    internal void ShowCancelReady(bool bReady, string sNickName)
    {
        // Only cancellations are announced, and only while the countdown sequence is active.
        if (bReady)
            return;
        if (seq != null && seq.IsActive())
        {
            CommonFunc.ShowMessage(sNickName + "取消了准备");
        }
    }

    public void ShowGift()
    {
        // Looked up by absolute path, so the call returns quietly when the Room panel is not under
        // Canvas.
        GameObject rommObj = GameObject.Find("Canvas/Room");
        if (rommObj == null)
        {
            return;
        }
        Transform giftTransform = rommObj.transform.Find("ImageGift");

        giftTransform.gameObject.SetActive(true);
        giftTransform.GetComponent<GiftDlg>().Refresh();
    }

    /// <summary>
    /// 播放礼物动画
    /// </summary>
    /// <param name="receiveGiftData"></param>
    public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

		// The target id is recorded before the branch, so both the send and receive cases are seen
		// later by StopSendAnim.
		listId.Add(receiveGiftData.targetuserid);
        // A gift sent by the local player plays GiftDlg's send animation. Anyone else's gift plays
        // between seats.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            PlaySendGiftAnim(receiveGiftData);
            return;
        }

        PlayReceiveGiftAnim(receiveGiftData);
    }

    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if(receiveGiftData == null)
        {
            return;
        }

        // Skips quietly if the gift panel or its GiftDlg component is missing.
        GameObject giftGo = GameObject.Find("Canvas/Room/ImageGift");
        if (giftGo != null)
        {
            GiftDlg giftDlg = giftGo.GetComponent<GiftDlg>();
            if(giftDlg != null)
            {
                giftDlg.StartHallSendGiftAnim(receiveGiftData);
            }
        }
    }

    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        Transform fromTransform = null;
        Transform toTransform = null;
        Transform playRoot = transform.Find("PlayerInfoRoot").transform;
        if (playRoot != null)
        {
            // Searches the slots under the direct PlayerInfoRoot for the sender and the target,
            // using each item's IsMySelf check.
            for (int i = 0; i < playRoot.childCount; ++i)
            {
                Transform child = playRoot.GetChild(i);
                RoomMemberItem item = child.GetComponent<RoomMemberItem>();
                if (item != null)
                {
                    if (item.IsMySelf(receiveGiftData.userid))
                    {
                        fromTransform = child;
                    }
                    if (item.IsMySelf(receiveGiftData.targetuserid))
                    {
                        toTransform = child;
                    }
                }
            }
        }

        // With both seats found, the animation flies from sender to target. With only the target
        // found, it plays at the target's position. Without the target, nothing plays.
        if (fromTransform != null && toTransform != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromTransform.position, toTransform.position, receiveGiftData.giftid);
        }

        if (fromTransform == null && toTransform != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(toTransform.position, toTransform.position, receiveGiftData.giftid);
        }
    }

    void StopSendAnim()
    {
        // For each recorded id, StopSendAinm is called once per member whose userid differs from
        // it. Example: listId [5] with members 5, 7 and 9 calls it twice. An empty list calls
        // nothing, and the list is cleared at the end either way.
        foreach (int id in listId)
        {
            List<RoomMemberData> playerList = NetManager.Instance().userData.roomMemberDataList;
            for (int i = 0; i < playerList.Count; ++i)
            {
                if (id != playerList[i].userid)
                {
                    GameObject giftGo = GameObject.Find("Canvas/Room/ImageGift");
                    if (giftGo != null)
                    {
                        GiftDlg giftDlg = giftGo.GetComponent<GiftDlg>();
                        if (giftDlg != null)
                        {
                            giftDlg.StopSendAinm();
                        }
                    }
                }
            }
        }
        listId.Clear();
    }

    public void PlayJoinRoomAudio()
    {
        if (audioSource != null)
            audioSource.Play();
    }

    public void RefreshCompetitionScores()
    {
        // The panel's visibility follows competitionMode. Its text is only rebuilt when the Text
        // node exists and at least one race score is present.
        transform.Find("CompetitionInfo").gameObject.SetActive(NetManager.Instance().userData.competitionMode);
        CompetitionScores competitionScores = NetManager.Instance().userData.competitionScores;
        Transform infoText = transform.Find("CompetitionInfo/Text");
        if (infoText != null && competitionScores.raceScoreList.Count > 0)
        {
            int maxRaceCount = competitionScores.raceScoreList[0].maxracecount;
            // The first entry's maxracecount sets the format, and the wins needed are half of it
            // rounded up. Example: 5 gives "5局3胜制". The colour tags are Unity rich text.
            string slogan = string.Format("赛制：<color=#00fcffFF>{0}局{1}胜制</color>\n", maxRaceCount, Mathf.Ceil(maxRaceCount * 0.5f));

            for (int i = 0; i < competitionScores.raceScoreList.Count; i++)
            {
                if (i == 0)
                {
                    // Names are joined with a coloured "VS". Example: A and B give "A  VS B".
                    slogan = string.Format("{0}{1} ", slogan, competitionScores.raceScoreList[i].nickName);
                }
                else
                {
                    slogan = string.Format("{0} <color=#00fcff>VS</color> {1}", slogan, competitionScores.raceScoreList[i].nickName);
                }
            }
            for (int i = 0; i < competitionScores.raceScoreList.Count; i++)
            {
                if (i == 0)
                {
                    // Win counts are appended as "2 : 1" inside one colour tag, which opens before
                    // the first score and closes after the loop.
                    slogan = string.Format("{0}\n当前比分 <color=#00fcffFF>{1}", slogan, competitionScores.raceScoreList[i].wincount);
                }
                else
                {
                    slogan = string.Format("{0} : {1}", slogan, competitionScores.raceScoreList[i].wincount);
                }
            }
            slogan = string.Format("{0}</color>", slogan);
            infoText.GetComponent<Text>().text = slogan;
        }
    }

    public void AnimBubbleTip()
    {
        bubbleTip.gameObject.SetActive(true);
        // Existing tweens are killed first so repeated calls don't stack. The tip then moves 30
        // units above its current y and back, looping forever with Yoyo.
        bubbleTip.transform.DOKill();
        float posY = bubbleTip.transform.localPosition.y;
        bubbleTip.transform.DOLocalMoveY(posY + 30, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void HideBubbleTip()
    {
        bubbleTip.gameObject.SetActive(false);
        // The tip is hidden and its looping tween is killed so it stops running while inactive.
        bubbleTip.transform.DOKill();
    }
}
