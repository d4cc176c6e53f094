using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用的游戏结算界面（CommonFunc.ShowGameOverDlg 打开）：回合数、用时、每个玩家的名次与得失。
/// 确定：有继续回调时执行回调，在线游戏回到房间（CommonFunc.FinishGame），否则回到大厅。
/// </summary>
public class GameOverDlg : MonoBehaviour
{
    private bool isOnline;
    private Action continueCallback;

    public void Show(bool isOnline, int round, List<PlayerGameResult> results, int useTime, Action continueCallback)
    {
        this.isOnline = isOnline;
        this.continueCallback = continueCallback;

        transform.Find("TextRound").GetComponent<Text>().text = string.Format("回合：{0}", round);
        // useTime is in seconds and shown as minutes and two-digit seconds. For example, 125 shows
        // as 2:05.
        transform.Find("TextTime").GetComponent<Text>().text = string.Format("用时：{0}:{1:D2}", useTime / 60, useTime % 60);

        Transform players = transform.Find("Players");
        int count = results == null ? 0 : results.Count;
        for (int i = 0; i < count; i++)
        {
            PlayerGameResult r = results[i];
            // Result i fills the child named Player{i}, so the children must be named in seat
            // order from Player0.
            Transform item = players.Find("Player" + i);
            item.gameObject.SetActive(true);
            item.Find("TextName").GetComponent<Text>().text = r.nickname;
            item.Find("TextScore").GetComponent<Text>().text = r.score.ToString();
            item.Find("TextGold").GetComponent<Text>().text = r.addGold.ToString();
            item.Find("TextStanding").GetComponent<Text>().text = r.addStanding.ToString();
            item.Find("TextExp").GetComponent<Text>().text = r.addExp.ToString();
            // 0输 1赢 2平
            item.Find("ImageWin").gameObject.SetActive(r.iswin == 1);
            item.Find("ImageMe").gameObject.SetActive(r.userid == NetManager.Instance().userData.userid);
        }
        // Hides the slots left over from an earlier, larger game, since the dialog object can be
        // shown again.
        for (int i = count; i < players.childCount; i++)
        {
            players.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnClick_Confirm()
    {
        // Hidden before the callback runs, so the callback may call Show again.
        gameObject.SetActive(false);
        if (continueCallback != null)
        {
            // The callback is cleared before it runs, so a second Confirm cannot run it twice. A
            // callback that calls Show sets a new one.
            Action callback = continueCallback;
            continueCallback = null;
            callback();
        }
        else if (isOnline)
        {
            CommonFunc.FinishGame();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        }
    }
}
