/*
 * Runs a scripted tutorial table with no server. It builds five local player records and hands
 * them to Art_Game, which fills the player panels, the hand-card slider and the market progress;
 * then this guide overlay is shown. StartGuide must run before the overlay appears, because it
 * fills the table first. SkipPreview leaves the tutorial by switching the run mode back to online,
 * leaving the room and loading another scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Art_GameGuide : MonoBehaviour
{
    private static Art_GameGuide instance;

    /// <summary>
    /// Lazily caches the component from the Canvas child named GameGuide. Transform.Find also finds
    /// inactive children, so this works while the guide is hidden.
    /// </summary>
    public static Art_GameGuide Instance()
    {
        if (instance == null)
        {
            instance = GameObject.Find("Canvas").transform.Find("GameGuide").GetComponent<Art_GameGuide>();
        }
        return instance;
    }

    public void StartGuide()
    {
        InitPlayerInfo();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Seat count for the tutorial: seat 0 is the local user and seats 1 to 4 are bots.
    /// </summary>
    private int MAX_NUM = 5; ///人数，包括自己
    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    void InitPlayerInfo()
    {
        List<Art_PlayerInfo> palyersInfo = new List<Art_PlayerInfo>();
        for (int i = 0; i < MAX_NUM; i++)
        {
            Art_PlayerInfo playerInfo = new Art_PlayerInfo();
            playerInfo.InitBuyCardNumData();
            playerInfo.seatnum = i;
            if (i == 0) {
                playerInfo.playerId = NetManager.Instance().userData.userid;
                playerInfo.nickname = NetManager.Instance().userData.nickname;
                playerInfo.avatarUrl = NetManager.Instance().userData.iconurl;
                playerInfo.handCard.Add(5);
                playerInfo.handCard.Add(102);
                playerInfo.handCard.Add(203);
                playerInfo.handCard.Add(305);
                playerInfo.handCard.Add(415);
                playerInfo.buyCardNum[0] = 2;
                playerInfo.money = 72;

                if (NetManager.Instance().userData.wearedUrlList != null && NetManager.Instance().userData.wearedUrlList.Count > 0)
                {
                    playerInfo.skinUrl = NetManager.Instance().userData.wearedUrlList[0];
                }
                else
                {
                    playerInfo.skinUrl = "http://cdn.example/wao/skin/base.png";
                }
            }
            else {
                // Bots get negative ids that differ per seat: seat 1 gets -101 and seat 4 gets
                // -104.
                playerInfo.playerId = -100 - i;
                playerInfo.nickname = string.Format("机器人{0}号",i);
                playerInfo.avatarUrl = "http://cdn.example/wao/icon/base.png";
                playerInfo.skinUrl = "http://cdn.example/wao/skin/base.png";
            }
            palyersInfo.Add(playerInfo);
        }

        // The list order is the seat order, so palyersInfo[0] below is always the local user's
        // record.
        Art_Game.Instance().InitPanelPlayerInfo(palyersInfo);
        Art_Game.Instance().slideView.InitView(palyersInfo[0].handCard);
        Art_Game.Instance().panelLandProgress.UpdateProgeress(0, 2);
    }

    /// <summary>
    /// 跳过操作
    /// </summary>
    public void SkipPreview()
    {
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        Art_AudioManager.Instance.StopAllSound();
        Art_Game.SetRunMode(RunMode.Online);
        NetManager.Instance().RequestLeaveRoom();
        if (CommonFunc.GetGuideCache())
        {
            SceneManager.LoadScene("Login");
        }
        else {
            SceneManager.LoadScene("Hall");
        }
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
