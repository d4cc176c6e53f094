/*
 * Turns end-of-match data into PlayerGameResult rows for the shared game-over dialog, plays a win
 * or loss tune by run mode, and supplies the continue step that leaves the match. Gold, standing
 * and experience go only to the local user's row. The continue step, used both as the dialog
 * callback and as a button handler, resets LLData and restores Net mode before choosing where to
 * go.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LLGameEndController : MonoBehaviour
{
    /// <summary>
    /// One player's row as received at game end; playerscore is the total game score.
    /// </summary>
    public class PlayerEndData
    {
        public string nickname;
        public string[] skinurl;
        public string iconurl;
        //游戏总分数
        public int playerscore;
        public int userid;
        public int sort;
    }
    /// <summary>
    /// Match-wide results; exp, stand and gold are the local user's gains.
    /// </summary>
    public class GameEndData
    {
        public int time;
        public int turnnum;
        public int exp;
        public int stand;
        public int gold;
        public List<PlayerEndData> PlayerDatas;
    }

    public static void ShowGameEndPanel(GameEndData endData)
    {
        List<PlayerGameResult> list = new List<PlayerGameResult>();
        foreach (PlayerEndData data in endData.PlayerDatas)
        {
            PlayerGameResult item = new PlayerGameResult();
            item.userid = data.userid;
            // Rewards go only to the local user; every other row gets 0.
            item.addGold = data.userid == NetManager.Instance().userData.userid ? endData.gold : 0;
            item.addStanding = data.userid == NetManager.Instance().userData.userid ? endData.stand : 0;
            item.addExp = data.userid == NetManager.Instance().userData.userid ? endData.exp : 0;
            // The first skin URL becomes the avatar; an empty array gives null.
            if (data.skinurl.Length > 0)
            {
                item.avatarUrl = data.skinurl[0];
            }
            else
            {
                item.avatarUrl = null;
            }
            item.nickname = data.nickname;
            item.sortnum = data.sort;
            // iswin depends only on the local user's standing gain, so every row gets the same
            // value: 1 when stand is above 0.
            item.iswin = endData.stand > 0 ? 1 : 0;
            item.score = data.playerscore;
            list.Add(item);
        }
        LLAudioManager.Instance().PauseBackgroundMusic();
        // In Net mode the tune follows stand. In AI mode a win needs the local user's total score
        // to be 7 or more, and a missing row counts as a loss. Any other mode plays the victory
        // tune.
        if (LLData.runMode == LLRunMode.Net)
        {
            if (endData.stand > 0)
                LLAudioManager.Instance().PlayVectoryMusic();
            else
                LLAudioManager.Instance().PlayFailureMusic();
        }
        else if (LLData.runMode == LLRunMode.AI)
        {
            PlayerEndData playerdata = null;
            foreach (PlayerEndData data in endData.PlayerDatas)
            {
                if (data.userid == NetManager.Instance().userData.userid)
                {
                    playerdata = data;
                    break;
                }
            }
            if (playerdata != null && playerdata.playerscore >= 7)
                LLAudioManager.Instance().PlayVectoryMusic();
            else
                LLAudioManager.Instance().PlayFailureMusic();
        }
        else
        {
            LLAudioManager.Instance().PlayVectoryMusic();
        }
        // The dialog opens under Canvas/GameRoot; the bool passed is true only in Net mode.
        CommonFunc.ShowGameOverDlg("/Canvas/GameRoot", LLData.runMode == LLRunMode.Net, endData.turnnum, list, endData.time, CommenContinueCallBack);
    }

    static void CommenContinueCallBack()
    {
        LLData.Instance().ResetData();
        // The mode is captured before it is set to Net, so the branches below use the mode the
        // game ended in.
        LLRunMode lastRunMode = LLData.runMode;
        LLData.runMode = LLRunMode.Net;
        NetManager.Instance().userData.bIsPlaying = false;
        if (lastRunMode == LLRunMode.AI)
        {
            NetManager.Instance().RequestLeaveRoom();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        }
        else if (lastRunMode == LLRunMode.PlayVideo)
        {
            // A replay started from a Replay object under Canvas returns there; otherwise the user
            // leaves the room for the Hall.
            if (GameObject.Find("/Canvas/Replay") != null)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                NetManager.Instance().RequestLeaveRoom();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            }
        }
        else
        {
            // Any other mode, such as Net or Watch, ends through CommonFunc.FinishGame.
            CommonFunc.FinishGame();
        }
    }

    /// <summary>
    /// Runs the same steps as CommenContinueCallBack, for a button on this panel.
    /// </summary>
    public void OnClickContinue()
    {
        LLData.Instance().ResetData();
        LLRunMode lastRunMode = LLData.runMode;
        LLData.runMode = LLRunMode.Net;
        NetManager.Instance().userData.bIsPlaying = false;
        if (lastRunMode == LLRunMode.AI)
        {
            NetManager.Instance().RequestLeaveRoom();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        }
        else if (lastRunMode == LLRunMode.PlayVideo)
        {
            if (GameObject.Find("/Canvas/Replay") != null)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                NetManager.Instance().RequestLeaveRoom();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            }
        }
        else
        {
            CommonFunc.FinishGame();
        }
    }

    public void OnClickButtonProtect()
    {
        return;
    }

    public void OnClickDiamond()
    {
        return;
    }

    /// <summary>
    /// Sharing is handed to the GlobalListener component on the object named GlobalListener.
    /// </summary>
    public void OnClickShare()
    {
        GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
    }
}
