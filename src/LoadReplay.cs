/*
 * Downloads a replay text file, splits it into lines and fills the shared replay message list,
 * dropping some lines depending on the game id, then starts playback. Empty content, too few lines
 * or a failed download stop before playback.
 */
using UnityEngine;
using System.Collections;

public class LoadReplay : MonoBehaviour
{

    public void StartLoad(string url, int gameid = -1)
    {
        // A gameid of 0 or less, including the default -1, keeps the stored game id, which the
        // line filter below reads.
        if (gameid > 0)
            NetManager.Instance().userData.gameid = gameid;
        StartCoroutine(DownloadRecordFile(url));
    }

    private IEnumerator DownloadRecordFile(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a download error nothing is shown; the request is disposed in every case.
        if (string.IsNullOrEmpty(www.error))
        {
            string content = www.text;
            if (string.IsNullOrEmpty(content))
            {
                CommonFunc.ShowMessage("录像文件内容有误，无法播放", 0, null);
            }
            else
            {
                System.Collections.Generic.List<string> replayNetMsgList = NetManager.Instance().userData.replayNetMsgList;
                replayNetMsgList.Clear();
                string[] contentList = content.Split('\n');
                if (contentList.Length <= 2)
                {
                    CommonFunc.ShowMessage("录像文件内容有误，无法播放", 0, null);
                }
                else
                {
                    bool isBJ = NetManager.Instance().userData.gameid == 3;
                    bool isGZ = NetManager.Instance().userData.gameid == 4;
                    for (int i = 0; i < contentList.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(contentList[i]))
                        {
                            string item = contentList[i];
                            // For game id 3, lines with code 8 are dropped; for game id 4, code
                            // 105 is dropped only at index 2 and code 213 is dropped at any index
                            // from 2.
                            if (isBJ && i >= 2)
                            {
                                if (GetCode(item) != 8)
                                    replayNetMsgList.Add(item);
                            }
                            else if (isGZ && i >= 2)
                            {
                                int code = GetCode(item);
                                if (i == 2 && code == 105)
                                    continue;

                                if (i >= 2 && code == 213)
                                    continue;
                                else
                                    replayNetMsgList.Add(item);
                            }
                            else
                                replayNetMsgList.Add(item);
                        }
                    }
                    CommonFunc.ReplayStart();
                }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// The code is the integer between character 8 and the first comma; for example, a comma at
    /// index 11 parses Substring(8, 3). A missing comma or one at index 8 or earlier gives 0, and
    /// non-digit text makes int.Parse throw.
    /// </summary>
    private int GetCode(string str)
    {
        int commaIndex = str.IndexOf(',');
        if (commaIndex > 8)
        {
            return int.Parse(str.Substring(8, commaIndex - 8));
        }
        return 0;
    }
}
