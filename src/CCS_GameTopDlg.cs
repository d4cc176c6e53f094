/*
 * Manages the top bar of the game screen: title, per-seat player panels (name, VIP mark, head,
 * flags, score, offline and speaking marks), the current-turn highlight, return and give-up
 * buttons, and gift animations between seats. Refresh picks AI filling, with the local user in
 * slot 0 and the computer in slot 1, or fills from NetManager's member list, where list position i
 * maps to panel PlayerInfo{i}. Give-up is gated by startTime, set in Start and adjustable through
 * RefreshGiveUpStartTime, and needs confirmation in a separate dialog before it is sent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CCS_GameTopDlg : MonoBehaviour
{
    public Transform transPlayer;
    private float startTime;
    [SerializeField] GameObject askGiveUpDlg;
    [SerializeField] GameObject[] teamImg;

    void Start()
    {
        startTime = Time.realtimeSinceStartup;

        // Registers RefreshSpeakerStatus with the voice controller so it can update the trumpet
        // icons.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    public void Refresh()
    {
        if (CCS_Data.runMode == RunMode.Single)
        {
            RefreshTitle_AI();
            RefreshMembers_AI();
        }
        else
        {
            RefreshTitle();
            RefreshMembers();
            RefreshAllMembersOffLine();
        }
        // Return is hidden whenever a Replay object exists under Canvas; otherwise it shows only
        // in single-player and watch modes.
        Transform btnReturn = transform.Find("ImageBg/ButtonReturn");
        if (GameObject.Find("/Canvas/Replay") != null)
        {
            btnReturn.gameObject.SetActive(false);
        }
        else
        {
            btnReturn.gameObject.SetActive(CCS_Data.runMode == RunMode.Single || CCS_Data.runMode == RunMode.Watch);
        }

        // The give-up button is turned on here only for online games with teamMode 0; this method
        // never turns it off.
        if(CCS_Data.runMode == RunMode.Online && NetManager.Instance().userData.curRoomData.teamMode == 0)
        {
            btnReturn = transform.Find("ImageBg/ButtonGiveUp");
            btnReturn.gameObject.SetActive(true);
        }

        // Team images are switched on for teamMode 1 whatever the run mode, since curRoomData is
        // read even in single-player mode.
        if(NetManager.Instance().userData.curRoomData.teamMode == 1)
        {
            for(int i = 0; i < teamImg.Length; i++)
            {
                teamImg[i].SetActive(true);
            }
        }
    }

    public void OnClick_Return()
    {
        // Watchers send a leave-room request before the scene changes.
        if (CCS_Data.runMode == RunMode.Watch)
        {
            NetManager.Instance().RequestLeaveRoom();
        }
        // Run mode is reset to Online before leaving, so code that later reads CCS_Data.runMode
        // sees Online rather than single or watch mode.
        CCS_Data.runMode = RunMode.Online;

        // A cached guide sends the user to the Login scene instead of Hall.
        if (CommonFunc.GetGuideCache() != null)
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }
    }
    public void OnClick_GiveUp()
    {
        float lastTime = Time.realtimeSinceStartup - startTime;
        // Give-up is refused for the first 300 real-time seconds after startTime.
        if (lastTime < 5 * 60)
        {
            CommonFunc.ShowMessage("游戏进行5分钟后才可认输！", fTimeToHide: 0);
            return;
        }

        askGiveUpDlg.SetActive(true);
    }
    public void OnClick_GiveUpInAskDlg()
    {
        askGiveUpDlg.SetActive(false);
        NetManager.Instance().netSendMsg.ccs.Send_GiveUp();
    }
    public void OnClick_CloseGiveUpDlg()
    {
        askGiveUpDlg.SetActive(false);
    }
    public void OnClick_PlayerInfo(int playerTag)
    {
        if (CCS_Data.runMode == RunMode.Single)
            return;

        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        // playerTag is a panel index; tags past the end of the member list are ignored.
        if (roomMemberDataList.Count <= playerTag)
        {
            return;
        }

        CommonFunc.ShowGiftDlg("/Canvas", roomMemberDataList[playerTag].userid);
    }

    private void RefreshTitle_AI()
    {
        GameObject.Find("Canvas/GameTop/ImageBg/Title").GetComponent<Text>().text = "人机对战";
    }

    private void RefreshMembers_AI()
    {
        Transform trans0 = transform.Find("ImageBg/Player/PlayerInfo0");
        trans0.gameObject.SetActive(true);
        trans0.Find("ImageHead").gameObject.SetActive(true);
        trans0.Find("ImageSword").gameObject.SetActive(true);
        trans0.Find("ImageFlagNum").gameObject.SetActive(true);
        trans0.Find("TextName").GetComponent<Text>().text = NetManager.Instance().userData.nickname;
        trans0.Find("ImageVIP").gameObject.SetActive(NetManager.Instance().userData.isvip);

        Transform trans1 = transform.Find("ImageBg/Player/PlayerInfo1");
        trans1.gameObject.SetActive(true);
        trans1.Find("ImageHead").gameObject.SetActive(true);
        trans1.Find("ImageSword").gameObject.SetActive(true);
        trans1.Find("ImageFlagNum").gameObject.SetActive(true);
        trans1.Find("TextName").GetComponent<Text>().text = "聪明的电脑";
        trans1.Find("ImageVIP").gameObject.SetActive(false);

        // AI mode uses just two seats, so panels 2 through 7 are hidden.
        for (int i = 2; i < 8; ++i)
        {
            transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", i)).gameObject.SetActive(false);
        }

        RefreshHead_AI();
    }

    public void RefreshGiveUpStartTime(int nTileIndex)
    {
        // Moves startTime back 15 seconds per drawn tile; e.g. tile index 20 makes the game count
        // as 300 seconds old, which already passes the give-up check.
        startTime = Time.realtimeSinceStartup - (nTileIndex * 15f);//每抽一个地块模拟15秒
    }

    private void RefreshTitle()
    {
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        GameObject.Find("Canvas/GameTop/ImageBg/Title").GetComponent<Text>().text = roomData.title;
    }

    private void RefreshMembers()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData roomMemberData = null;
        // Member i fills panel PlayerInfo{i}; panels past the end of the list are left as they
        // were.
        for (int i = 0; i < roomMemberDataList.Count; ++i)
        {
            Transform trans = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", i));
            trans.gameObject.SetActive(true);
            roomMemberData = roomMemberDataList[i];
            trans.Find("TextName").GetComponent<Text>().text = roomMemberData.nickName;
            trans.Find("ImageVIP").gameObject.SetActive(roomMemberData.isvip);
            trans.Find("ImageHead").gameObject.SetActive(true);
            trans.Find("ImageSword").gameObject.SetActive(true);
            trans.Find("ImageFlagNum").gameObject.SetActive(true);
        }

        RoomData roomData = NetManager.Instance().userData.curRoomData;
        // Without a positive room id the method returns before hiding unused panels and before
        // loading heads.
        if(roomData.roomid <= 0)
        {
            return;
        }
        // Panels from maxNum up to 7 are hidden; e.g. maxNum 4 hides PlayerInfo4 to PlayerInfo7.
        for (int i = roomData.maxNum; i < 8; ++i)
        {
            Transform trans = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", i));
            trans.gameObject.SetActive(false);
        }

        RefreshHead();
    }

    private void RefreshHead()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData roomMemberData = null;
        for (int i = 0; i < roomMemberDataList.Count; ++i)
        {
            Transform trans = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", i));
            // Inactive panels skip the head download.
            if (!trans.gameObject.activeSelf)
                continue;

            roomMemberData = roomMemberDataList[i];
            CircleImage imageHead = trans.Find("ImageHead").GetComponent<CircleImage>();
            // Heads are fetched asynchronously into the circle image by the panel's
            // AsyncImageDownload component.
            trans.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(roomMemberData.iconUrl, imageHead);
        }
    }

    private void RefreshHead_AI()
    {
        Transform trans = transform.Find("ImageBg/Player/PlayerInfo0");
        // In AI mode only the local user's head is loaded; the computer's panel keeps whatever
        // image it already has.
        if (!trans.gameObject.activeSelf)
            return;

        CircleImage imageHead = trans.Find("ImageHead").GetComponent<CircleImage>();
        trans.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(NetManager.Instance().userData.iconurl, imageHead);
    }

    public void RefreshAllMembersOffLine()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData roomMemberData = null;
        for (int i = 0; i < roomMemberDataList.Count; ++i)
        {
            roomMemberData = roomMemberDataList[i];
            RefreshMemberOffLine(roomMemberData.userid, roomMemberData.offLine);
        }
    }

    private void RefreshMemberOffLine(int userid, bool offLine)
    {
        // The panel index comes from a lookup by user id, not from the caller's loop position; ids
        // not found or above 7 are ignored.
        int nIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
        if (nIndex < 0 || nIndex > 7)
            return;

        Transform transPlayer = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}/ImageOffLine", nIndex));
        transPlayer.gameObject.SetActive(offLine);
    }

    public void UpdateFlagCount(int nIndex, int count)
    {
        transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}/TextFlagNum", nIndex)).GetComponent<Text>().text = count.ToString();
    }

    public void UpdateScore(int nIndex, int score)
    {
        transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}/TextScore", nIndex)).GetComponent<Text>().text = score.ToString();
    }

    /// <summary>
    /// Panel index of the last highlighted player, -1 before the first turn, so the previous
    /// highlight can be cleared.
    /// </summary>
    int lastRoundIndex = -1;
    public void UpdateWhoAct(int userid)
    {
        int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
        if (index < 0 || index > 7)
            return;

        // Clears the old highlight before setting the new one, so only one panel shows
        // ImageSelect.
        if(lastRoundIndex != -1)
            transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", lastRoundIndex)).Find("ImageSelect").gameObject.SetActive(false);

        lastRoundIndex = index;
        transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", index)).Find("ImageSelect").gameObject.SetActive(true);
    }

    internal void PlayCarcassonneGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // Sender and target are looked up by user id in the member list; their indices select
        // children of transPlayer.
        int targetIndex = NetManager.Instance().userData.roomMemberDataList.FindIndex(
            (RoomMemberData player) => { return player.userid == receiveGiftData.targetuserid; });
        int index = NetManager.Instance().userData.roomMemberDataList.FindIndex(
            (RoomMemberData player) => { return player.userid == receiveGiftData.userid; });

        Transform transFlag = GameObject.Find("Canvas").transform.Find("GameTop").GetComponent<CCS_GameTopDlg>().transPlayer;
        // An unknown sender animates from the screen's top-right corner; an unknown target cancels
        // the animation.
        Vector3 p1 = index == -1 ? new Vector3(Screen.width, Screen.height, 0) : transFlag.GetChild(index).position;
        if (targetIndex == -1)
            return;
        Vector3 p2 = transFlag.GetChild(targetIndex).position;
        GiftAnimUtil.Instance().PlayReceiveGiftAnim(p1, p2, receiveGiftData.giftid);
    }

    internal void StartCarcassonneSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // Needs an ImageGift sibling under the same parent; without one nothing plays.
        Transform transGift = transform.parent.Find("ImageGift");
        if (transGift == null)
            return;

        GiftDlg giftDlg = transGift.GetComponent<GiftDlg>();
        // The start point is the button of the gift last clicked in the gift dialog, found by
        // btn_click_index in both path names.
        Transform transSelectedGift = transGift.transform.Find(
            "BoomGiftInfo/ImageGiftInfos/Gift" + giftDlg.btn_click_index.ToString() + "/Button" + giftDlg.btn_click_index.ToString()).transform;

        int nTargetIndex = NetManager.Instance().userData.roomMemberDataList.FindIndex(
            (RoomMemberData player) => { return player.userid == receiveGiftData.targetuserid; });
        if (nTargetIndex == -1)
            return;
        Transform transFlag = GameObject.Find("Canvas").transform.Find("GameTop").GetComponent<CCS_GameTopDlg>().transPlayer;
        GiftAnimUtil.Instance().PlaySendGiftAnim(transSelectedGift.position, transFlag.GetChild(nTargetIndex).position, receiveGiftData.giftid);
    }

    void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        Transform transPlayer = transform.Find("ImageBg/Player");
        Transform transTrumpet = null;
        for (int i = 0; i < transPlayer.childCount; ++i)
        {
            transTrumpet = transPlayer.GetChild(i).Find("ImageTrumpet");
            // Only panels that have a member are updated, and only when the speaking state differs
            // from the trumpet's current visibility.
            if(i < roomMemberDataList.Count && roomMemberDataList[i].speakStatus != transTrumpet.gameObject.activeSelf)
                transTrumpet.gameObject.SetActive(roomMemberDataList[i].speakStatus);
        }
    }
}
