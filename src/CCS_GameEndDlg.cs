/*
 * Fills and runs the end-of-match screen. RefreshScore picks a free-for-all or a team layout, and
 * each writes per-player rows through RefreshOneScore, shows award values, plays a win or lose
 * sound and sets the ad buttons from the standing change. OnClick_Return clears the cloned rows
 * and then leaves according to run mode: it loads Login or Hall, returns from a replay, or
 * finishes the game through CommonFunc. MoveInsideAnim slides the panel in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CCS_GameEndDlg : MonoBehaviour
{
    /// <summary>
    /// Template row cloned for each player in free-for-all mode; ResetGameEnd destroys every active
    /// child of its parent, so the template must stay inactive to survive.
    /// </summary>
    [SerializeField]
    private GameObject playerScore0;
    [SerializeField]
    private Text[] textAwards;
    [SerializeField]
    private GameObject teamRoot;
    [SerializeField]
    private Text textBlueScore;
    [SerializeField]
    private Text textRedScore;
    [SerializeField]
    private Transform[] teamPlayerScore;
    [SerializeField]
    private GameObject playAdWinBtn;    // 再获钻石
    [SerializeField]
    private GameObject playAdLoseBtn;   // 护身符
    bool bWin;
    /// <summary>
    /// Standing change taken from awards[2]; its sign decides which ad button RefreshPlayAdBtn
    /// shows, and it is passed to the ad reward calls.
    /// </summary>
    int addStanding;
    public void OnClick_Return() {
        // Cloned rows are removed before any scene load or game finish.
        ResetGameEnd();
        if (CCS_Data.runMode == RunMode.Single) {
            ResetData();
            // 启动是否引导系统
            GuideCache cache = CommonFunc.GetGuideCache();
            // A stored guide cache sends the player to Login instead of Hall.
            if (cache != null) {
                SceneManager.LoadScene("Login");
            } else {
                SceneManager.LoadScene("Hall");
            }
        } else if (CCS_Data.runMode == RunMode.Watch) {
            // 如果是回放，关闭游戏
            if (GameObject.Find("/Canvas/Replay") != null) {
                CommonFunc.ReturnSceneFromReplay();
            } else {
                // 观战模式退出游戏后，立马会变成“观众”状态，但客户端大厅界面还未加载，就是旁观状态下无法取消报名状态。
                // 通过此处方法登出一下，再进入到大厅界面，就显示为竞技状态。
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        } else {
            FinishGame();
        }
    }

    public void OnClick_Share() {
        GameObject gameObject = GameObject.Find("GlobalListener");
        gameObject.GetComponent<GlobalListener>().ShareSDK_ShareScore();
    }

    public void OnClick_PlayAdWin() {
        // The button is disabled only when CommonFunc invokes the callback; OnClick_PlayAdLose
        // works the same way.
        CommonFunc.OnClickDiamond(addStanding, ()=> {
            playAdWinBtn.GetComponent<Button>().interactable = false;
        });
    }

    public void OnClick_PlayAdLose() {
        CommonFunc.OnClickProtected(addStanding, ()=> {
            playAdLoseBtn.GetComponent<Button>().interactable = false;
        });
    }

    public void RefreshScore(List<string> winnerNameList, List<string> nameList, List<string> strUrlList, List<int> scoreList, List<int> awards) {
        GameObject gameObjectCanvas = GameObject.Find("/Canvas");
        if (gameObjectCanvas != null) {
            Transform transDlg = gameObjectCanvas.transform.Find("WaitingForOthers");
            if (transDlg != null) {
                transDlg.gameObject.SetActive(false);
            }
        }
        // Any non-zero teamMode selects the team layout, and teamRoot is shown only then.
        bool isTeam = NetManager.Instance().userData.curRoomData.teamMode != 0;

        teamRoot.SetActive(isTeam);

        if (isTeam) {
            RefreshScoreTeam(winnerNameList, nameList, strUrlList, scoreList, awards);
        } else {
            RefreshScoreNormal(winnerNameList, nameList, strUrlList, scoreList, awards);
        }
    }

    public void RefreshScoreNormal(List<string> winnerNameList, List<string> nameList, List<string> strUrlList, List<int> scoreList, List<int> awards) {
        int count = nameList.Count;
        int iRank = 0;
        for (int i = 0; i < count; i++) {
            // GameEnd Score4项显示
            int nScore = scoreList[i];
            string strName = nameList[i];
            string url = strUrlList[i];
            // 显示玩家得分等信息
            GameObject gameObject = GameObject.Instantiate(playerScore0, playerScore0.transform.position, playerScore0.transform.rotation, playerScore0.transform.parent);
            gameObject.name = string.Format("playerScore{0}", i + 1);
            gameObject.SetActive(true);
            RefreshOneScore(gameObject.transform, strName, nScore, url);

            bool bContained = winnerNameList.Contains(nameList[i]);
            // Winners get the cup icon and others the rank icon; the number is written only if the
            // chosen icon has a child text.
            var rankObj = gameObject.transform.Find(bContained ? "ImageCup" : "ImageRank");
            rankObj.gameObject.SetActive(true);
            if (rankObj.childCount > 0) {
                if (i > 0) {
                    // Ties take the previous rank and other rows take their list position, so
                    // scores 30, 30, 20 show 1, 1, 3; ranks follow list order, not score size.
                    if (scoreList[i] == scoreList[i - 1]) {
                        rankObj.GetChild(0).GetComponent<Text>().text = iRank.ToString();
                    } else {
                        rankObj.GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                        iRank = i + 1;
                    }
                } else {
                    rankObj.GetChild(0).GetComponent<Text>().text = (1).ToString();
                    iRank = 1;
                }
            } else {
                // An icon without a label resets iRank to 1, so a following tie with that row is
                // shown as 1.
                iRank = 1;
            }
        }
        // Recomputes the parent's height at once for the rows just added.
        playerScore0.transform.parent.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        // 新版加入奖项
        RefreshAwards(awards);

        bWin = winnerNameList.Contains(NetManager.Instance().userData.nickname);
        PlayGameEndSound();

        // awards[2] is read as the standing change; null awards give 0, which leaves both ad
        // buttons unchanged in Online mode.
        if (awards != null) {
            addStanding = awards[2];
        } else {
            addStanding = 0;
        }
        RefreshPlayAdBtn();
    }

    private void RefreshScoreTeam(List<string> winnerNameList, List<string> nameList, List<string> strUrlList, List<int> scoreList, List<int> awards) {
        int count = nameList.Count;
        int iRank = 0;
        int teamScore = 0;
        for (int i = 0; i < count; i++) {
            if (i>= teamPlayerScore.Length) {
                return;
            }
            // GameEnd Score4项显示
            int nScore = scoreList[i];
            string strName = nameList[i];
            string url = strUrlList[i];
            // 显示玩家得分等信息
            var score = teamPlayerScore[i];
            RefreshOneScore(score, strName, nScore, url);
            // Slots 0 and 1 add up to the blue total and slots 2 and 3 to red; for example, scores
            // 10, 20, 5, 7 show blue 30 and red 12.
            teamScore += nScore;
            if (i == 1) {
                textBlueScore.text = teamScore.ToString();
                teamScore = 0;
            } else if (i == 3) {
                textRedScore.text = teamScore.ToString();
            }
            bool bContained = winnerNameList.Contains(nameList[i]);
            var rankObj = score.Find(bContained ? "ImageCup" : "ImageRank");
            rankObj.gameObject.SetActive(true);
            if (rankObj.childCount > 0) {
                if (i > 0) {
                    if (scoreList[i] == scoreList[i - 1]) {
                        rankObj.GetChild(0).GetComponent<Text>().text = iRank.ToString();
                    } else {
                        rankObj.GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                        iRank = i + 1;
                    }
                } else {
                    rankObj.GetChild(0).GetComponent<Text>().text = (1).ToString();
                    iRank = 1;
                }
            } else {
                iRank = 1;
            }
        }

        // 新版加入奖项
        RefreshAwards(awards);

        bWin = winnerNameList.Contains(NetManager.Instance().userData.nickname);
        PlayGameEndSound();

        addStanding = awards[2];
        RefreshPlayAdBtn();
    }

    private void RefreshOneScore(Transform playerScoreI, string strName, int score, string url) {
        // The frame marks the local player's row by matching nickname.
        if (strName.Equals(NetManager.Instance().userData.nickname)) {
            playerScoreI.Find("ImageFrame").gameObject.SetActive(true);
        }
        playerScoreI.Find("TextName").GetComponent<Text>().text = strName;
        playerScoreI.Find("TextScore").GetComponent<Text>().text = score.ToString();
        var imageHead = playerScoreI.Find("ImageScoreHead").GetComponent<Image>();
        // The head image loads asynchronously through the row's own AsyncImageDownload.
        playerScoreI.GetComponent<AsyncImageDownload>().SetAsyncImage(url, imageHead);
    }

    private void RefreshAwards(List<int> awards) {
        if (awards != null) {
            int idx = 0;
            foreach (var item in textAwards) {
                // Non-negative values get a plus sign, so 0 shows as +0 and -3 as -3; awards needs
                // at least as many entries as textAwards.
                if (awards[idx] >= 0) {
                    item.text = string.Format("+{0}", awards[idx]);
                } else {
                    item.text = awards[idx].ToString();
                }
                idx++;
            }
        }
    }

    private void PlayGameEndSound() {
        // Other run modes end without a sound.
        if (CCS_Data.runMode == RunMode.Online || CCS_Data.runMode == RunMode.Single) {
            if (bWin) {
                CCS_AudioManager.Instance().PlayExfSound(AudioType.game_win);
            } else {
                CCS_AudioManager.Instance().PlayExfSound(AudioType.game_lose);
            }
        }
    }

    // 刷新获得钻石、护身符按钮显示状态
    private void RefreshPlayAdBtn() {
        // Single mode disables both ad buttons without changing their visibility; Online shows
        // exactly one, enabled, by the sign of addStanding, and zero changes nothing.
        if (CCS_Data.runMode == RunMode.Single) {
            playAdWinBtn.GetComponent<Button>().interactable = false;
            playAdLoseBtn.GetComponent<Button>().interactable = false;
        } else if (CCS_Data.runMode == RunMode.Online) {
            if (addStanding > 0) {
                playAdWinBtn.SetActive(true);
                playAdLoseBtn.SetActive(false);
                playAdWinBtn.GetComponent<Button>().interactable = true;
            } else if (addStanding < 0) {
                playAdWinBtn.SetActive(false);
                playAdLoseBtn.SetActive(true);
                playAdLoseBtn.GetComponent<Button>().interactable = true;
            }
        }
    }

    private void ResetGameEnd() {
        var parent = playerScore0.transform.parent;
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and no child is skipped.
        for (int i = 0; i < parent.childCount; i++) {
            var child = parent.GetChild(i);
            if (child.gameObject.activeSelf) {
                Destroy(child.gameObject);
            }
        }
    }

    public void MoveInsideAnim() {
        // Starts 2000 units to the right, waits 0.5 s, then slides to x 0 over 0.2 s with an
        // overshoot.
        transform.localPosition = new Vector3(2000, transform.localPosition.y, transform.localPosition.z);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(transform.DOLocalMoveX(0, 0.2f).SetEase(Ease.OutBack));
    }

    void FinishGame() {
        CommonFunc.FinishGame();
    }

    internal void ResetData() {
        CCS_Data.Instance().ResetData();
    }
}
