/*
 * Fills in and shows the end-of-game panel from a list of per-player results. Show first hides
 * every slot, then fills slot i from result i with the nickname, score, skin image and a marker
 * for the local user; that user's exp, gold and standing changes go into the summary texts. Show
 * does nothing unless it gets a non-empty list. It also stops background music and turns on one
 * ad-related button for the local user, chosen by whether their standing went up or down. The
 * button handlers check the run mode first, and continuing from a tutorial switches back to online
 * mode and loads the hall scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Cita_PanelGameOver : MonoBehaviour
{
	[SerializeField]
	Text textTime;

	/// <summary>
	/// nickname, score, skin and flagme are used in parallel by result position, so each must have
	/// at least as many entries as there are results, or indexing throws.
	/// </summary>
	[SerializeField]
	Text[] nickname;
	[SerializeField]
	Image[] flagme;

	[SerializeField]
	GameObject[] score;

	[SerializeField]
	Image[] skin;

	[SerializeField]
	Text textExp;
	[SerializeField]
	Text textGold;
	[SerializeField]
	Text textStanding;

	public void Show(List<Cita_GameOverPlayerResult> gameResult)
	{
		// A null or empty result list returns before any audio or UI change, so the panel stays as
		// it was.
		if (gameResult == null || gameResult.Count <= 0)
		{
			return;
		}

        // Tutorial runs hide the share button; other modes leave it as set in the scene.
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
			transform.Find("Content/Buttons/ButtonShare").gameObject.SetActive(false);
		}

		// 关闭背景音乐
		Cita_AudioManager.Instance.StopBackGroundSound();

		// 游戏总回合数
		textTime.text = string.Format("本局游戏共经历 {0} 轮", Cita_Game.Instance().roundNum);

		// Hides every slot before filling them, so slots from an earlier call do not stay visible
		// when fewer players are listed.
		for (int i = 0; i < nickname.Length; i++)
		{
			nickname[i].gameObject.SetActive(false);
			score[i].SetActive(false);
			skin[i].gameObject.SetActive(false);
            flagme[i].gameObject.SetActive(false);
        }

		for (int i = 0; i < gameResult.Count; i++)
		{
			// If there is no player data or the skin list is empty, no download starts, but the
			// skin slot is still shown at the step below with whatever sprite it already holds.
			var playerData = Cita_Game.Instance().GetPlayerDataByUserid(gameResult[i].playerId);
			if (playerData != null)
			{
				if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
				{
					// The first skin URL is stored back into the result entry, then the
					// AsyncImageDownload component on this same object loads it into the slot's
					// image.
					gameResult[i].avatarUrl = playerData.skinUrlList[0];
					this.GetComponent<AsyncImageDownload>().SetAsyncImage(gameResult[i].avatarUrl, skin[i]);
				}
			}

			nickname[i].text = gameResult[i].nickname;
			nickname[i].gameObject.SetActive(true);

			//分数
            score[i].transform.Find("Text").GetComponent<Text>().text = gameResult[i].scoreSet.totalScore.ToString() + "分";
            score[i].SetActive(true);

			skin[i].gameObject.SetActive(true);

			// Only the entry whose playerId matches the local user's id gets the marker and fills
			// the exp, gold and standing texts.
			if (gameResult[i].playerId == NetManager.Instance().userData.userid)
			{
				// A standing change of exactly zero counts as the gain case and can show the
				// diamond button, not the protect button.
				if (gameResult[i].addStanding >= 0)
				{
                    if (CommonFunc.CouldPlayAdInGame(true))
                    {
                        transform.Find("Content/Buttons/ButtonDiamond").gameObject.SetActive(true);
                    }
                }
                else {
                    if (CommonFunc.CouldPlayAdInGame(false))
                        transform.Find("Content/Buttons/ButtonProtect").gameObject.SetActive(true);
                }
				flagme[i].gameObject.SetActive(true);

                //经验 金币
                textExp.text = gameResult[i].addExp.ToString();
				textGold.text = gameResult[i].addGold.ToString();
				textStanding.text = gameResult[i].addStanding.ToString();
			}
			else
			{
				flagme[i].gameObject.SetActive(false);
			}

            // An iswin value of 0 or 1 plays the winner sound and any other value plays the lose
            // sound; this runs once per result entry inside the loop.
            if (gameResult[i].iswin == 0 || gameResult[i].iswin == 1)
            {
                // 播放获胜的声音
				Cita_AudioManager.Instance.PlayGameOver("music_game_winner");
            }
            else
            {
                // 播放失败的声音
				Cita_AudioManager.Instance.PlayGameOver("music_game_lose");
            }
        }

		// With an even number of results and a spare slot, the slot right after the last result is
		// also turned on without new data; for example, 4 results and 6 slots turns on slot 4 with
		// whatever text and image it already had.
		if (gameResult.Count % 2 == 0 && gameResult.Count < nickname.Length)
		{
			nickname[gameResult.Count].gameObject.SetActive(true);
			score[gameResult.Count].SetActive(true);
			skin[gameResult.Count].gameObject.SetActive(true);
		}

		gameObject.SetActive(true);
	}

    public void BtnGameContinue()
	{
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		// 回放直接返回

		if (Cita_Game.Instance().IsRunMode(RunMode.Replay))
		{
			return;
		}

		// Tutorial mode sets the run mode back to Online, requests leaving the room and loads the
		// Hall scene, skipping FinishGame and the sound stop below.
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			Cita_Game.SetRunMode(RunMode.Online);
			NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
			return;
		}

        // Every other run mode ends the game through CommonFunc and then silences all audio.
        CommonFunc.FinishGame();
        // 关闭所有声音
        Cita_AudioManager.Instance.StopAllSound();
    }

    public void BtnGameShared()
	{
		// Share does nothing in replay or tutorial, not even the click sound.
		if (Cita_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

		GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
	}

    /// <summary>
    /// The protect and diamond handlers below only play the click sound, and only outside replay
    /// and tutorial.
    /// </summary>
    public void OnClickButtonProtect()
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

    }
    public void OnClickDiamond()
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
    }
}
