/*
 * Builds the end-of-game results screen from a ranked player list. It plays a win or loss sound
 * and hides every slot. It then copies nicknames and skins from Art_Game's table players into the
 * list and fills one slot per entry, plus the local player's experience, gold and points. Ad
 * buttons appear depending on whether the local player gained or lost points. The button handlers
 * do nothing in Replay or Tutorial mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Art_PanelGameOver : MonoBehaviour
{
    [SerializeField] private Text[] nickname;
    [SerializeField] private Image[] flagme;
    [SerializeField] private GameObject[] score;
    [SerializeField] private Image[] skin;
    [SerializeField] private Text textExp;
    [SerializeField] private Text textGold;
    [SerializeField] private Text textStanding;    //获得积分数量

    /// <summary>
    /// Treats the list as ranked best first. With three or fewer players only first place counts as
    /// a win; with four or more, the top two do.
    /// </summary>
    private void PlayAudio(List<GameOverPlayerInfo> playerList)
    {
        Art_AudioManager.Instance.StopAllSound();
        if (playerList.Count <= 3)
        {
            if (playerList[0].playerId == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
        else
        {
            if (playerList[0].playerId == NetManager.Instance().userData.userid || playerList[1].playerId == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
    }

    public void Show(List<GameOverPlayerInfo> playerList)
    {
        if (playerList == null || playerList.Count <= 0) return;

        PlayAudio(playerList);

        // The score, skin and flagme arrays are indexed with the bound of nickname, so each needs
        // at least as many entries as nickname.
        for (int i = 0; i < nickname.Length; i++)
        {
            nickname[i].gameObject.SetActive(false);
            score[i].SetActive(false);
            skin[i].gameObject.SetActive(false);
            flagme[i].gameObject.SetActive(false);
        }

        if (Art_Game.Instance().players != null)
        {
            foreach (Art_PlayerInfo player in Art_Game.Instance().players)
            {
                foreach (GameOverPlayerInfo info in playerList)
                {
                    if (info.playerId == player.playerId)
                    {
                        info.nickname = player.nickname;
                        // The avatar field is overwritten with the table skin, so the images
                        // downloaded below are skins.
                        info.avatarUrl = player.skinUrl;
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < playerList.Count; i++)
        {
            GetComponent<AsyncImageDownload>().SetAsyncImage(playerList[i].avatarUrl, skin[i]);
            nickname[i].text = playerList[i].nickname;
            nickname[i].gameObject.SetActive(true);
            score[i].transform.Find("Text").GetComponent<Text>().text = playerList[i].score.ToString() + "W";
            score[i].SetActive(true);
            skin[i].gameObject.SetActive(true);
            if (playerList[i].playerId == NetManager.Instance().userData.userid)
            {
                // Gaining zero or more points offers the diamond button, and a loss offers the
                // protect button. Each appears only if CommonFunc allows an ad and is found by
                // path under Content/Buttons.
                if (playerList[i].addStanding >= 0)
                {
                    if (CommonFunc.CouldPlayAdInGame(true)) transform.Find("Content/Buttons/ButtonDiamond").gameObject.SetActive(true);
                }
                else
                {
                    if (CommonFunc.CouldPlayAdInGame(false)) transform.Find("Content/Buttons/ButtonProtect").gameObject.SetActive(true);
                }
                flagme[i].gameObject.SetActive(true);
                textExp.text = playerList[i].addExp.ToString();
                textGold.text = playerList[i].addGold.ToString();
                textStanding.text = playerList[i].addStanding.ToString();
            }
            else
            {
                flagme[i].gameObject.SetActive(false);
            }
        }

        // With an even count and a spare slot, the next slot's nickname, score and skin objects
        // are also shown with their previous contents. For example, four players with five slots
        // reveals slot 4.
        if (playerList.Count % 2 == 0 && playerList.Count < nickname.Length)
        {
            nickname[playerList.Count].gameObject.SetActive(true);
            score[playerList.Count].gameObject.SetActive(true);
            skin[playerList.Count].gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
    }

    public void BtnGameContinue()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");

        CommonFunc.FinishGame();

        Art_AudioManager.Instance.StopAllSound();
    }

    public void BtnGameShared()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        // Sharing goes through the GlobalListener object, found by name in the scene.
        GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
    }

    /// <summary>
    /// buy protect
    /// </summary>
    public void OnClickButtonProtect()
    {
        // Only plays the click sound; no purchase is made here.
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
    }

    /// <summary>
    /// buy diamond
    /// </summary>
    public void OnClickDiamond()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial)) return;//当前不是回放模式执行

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
    }
}
