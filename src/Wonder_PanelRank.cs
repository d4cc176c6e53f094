/*
 * Draws the score ranking, with one fixed row per game seat in transGameSeatNums, from the player
 * list held by Wonder_Game. UpdateUI sets each row's name, title, score and markers, while the
 * UpdateTotalScore overloads only rewrite score labels. The coin-score coroutine shows a floating
 * change over a seat's row and raises its displayed score. When SetEnableSelected has allowed it,
 * OnSelectedItem moves the border and hands the chosen userid to Wonder_Game. Every lookup uses a
 * player's gameSeatNum as the row index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;


/// <summary>
/// 游戏玩家详情
/// </summary>
public class Wonder_PanelRank : MonoBehaviour
{
    public Transform[] transGameSeatNums;   // 位置（每个位置固定）

    /// <summary>
    /// Set by SetEnableSelected; while it is false, OnSelectedItem only shows a message.
    /// </summary>
    private bool enableSelected = false;
    
    public void UpdateUI()
    {
        // Every row is hidden first, so seats without a player stay hidden.
        foreach (Transform tran in transGameSeatNums)
        {
            tran.gameObject.SetActive(false);
        }
        
        List<Wonder_PlayerData> allPlayerInfoData = Wonder_Game.Instance().GetPlayerDataList();
        if (allPlayerInfoData != null)
        {
            foreach (Wonder_PlayerData playerInfoData in allPlayerInfoData)
            {
                // A row is filled only when gameSeatNum is below the player count; with 4 players,
                // seats 0 to 3 are filled.
                if (playerInfoData.gameSeatNum < allPlayerInfoData.Count)
                {
                    Transform transVip = transGameSeatNums[playerInfoData.gameSeatNum].Find("Vip");
                    Transform transBorder = transGameSeatNums[playerInfoData.gameSeatNum].Find("Border");
                    Transform transHostPlayer = transGameSeatNums[playerInfoData.gameSeatNum].Find("Wo");
                    Text textOfficialName = transGameSeatNums[playerInfoData.gameSeatNum].Find("OfficialName").GetComponent<Text>();
                    Text textName = transGameSeatNums[playerInfoData.gameSeatNum].Find("Name").GetComponent<Text>();
                    Text textScore = transGameSeatNums[playerInfoData.gameSeatNum].Find("Score").GetComponent<Text>();

                    textName.text = playerInfoData.nickName;
                    // The score comes from scoreSet's total, not from the coin field shown in the
                    // animation.
                    int score = playerInfoData.scoreSet.GetTotalScore();
                    textScore.text = score.ToString();
                    textOfficialName.text = playerInfoData.official;
                    transGameSeatNums[playerInfoData.gameSeatNum].gameObject.SetActive(true);
                    transVip.gameObject.SetActive(playerInfoData.isvip);
                    // The border marks the centerUserid player, and the "Wo" marker marks the
                    // logged-in user from NetManager.
                    transBorder.gameObject.SetActive(playerInfoData.userid == Wonder_Game.Instance().centerUserid);
                    transHostPlayer.gameObject.SetActive(playerInfoData.userid == NetManager.Instance().userData.userid);
                }
            }
        }
    }

    
    public void UpdateSpeakerStatus(int gameSeatNum, bool status)
    {
        // Requires the row to have a "Speaker" child, whereas IsSpeaking treats a missing child as
        // not speaking.
        transGameSeatNums[gameSeatNum].Find("Speaker").gameObject.SetActive(status);
    }

    public bool IsSpeaking(int gameSeatNum)
    {
        Transform transSpeaker = transGameSeatNums[gameSeatNum].Find("Speaker");
        if (transSpeaker != null)
        {
            return transSpeaker.gameObject.activeSelf;
        }
        else
        {
            return false;
        }
    }



    /***************动画部分***************/
    public void PlayAnimCalculateCoinScore(int userid, int coinScore)
    {
        StartCoroutine(AnimCalculateCoinScoreStart(userid, coinScore));
    }
    /// <summary>
    /// The sequence lasts about 3 seconds: a 0.5s fade-in of the coin total, then 2s while the
    /// change text floats up 15 units over 1.5s and fades over 1s, then a 0.5s fade-out before the
    /// text object is destroyed and the coin total is hidden.
    /// </summary>
    public System.Collections.IEnumerator AnimCalculateCoinScoreStart(int userid, int coinScore){
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        Wonder_AudioManager.Instance.PlayGame2AudioSource( "music_add_score" );

        // 选中当前累加
        GameObject objectTotalCoin = transGameSeatNums[playerData.gameSeatNum].Find("AnimPos/AnimTotalCoin").gameObject;
        Text textTotalCoin = objectTotalCoin.transform.Find("TotalCoin").GetComponent<Text>();
        Outline outlineTotalCoin = textTotalCoin.transform.GetComponent<Outline>();
        textTotalCoin.text = $"{playerData.coin}金";
        objectTotalCoin.SetActive(true);
        // Starting at alpha 0 and tweening to 255 fades the label and its outline in over 0.5s.
        textTotalCoin.color = new Color32(255, 234, 0, 0);
        textTotalCoin.DOColor(new Color32(255, 234, 0, 255), 0.5f);
        outlineTotalCoin.effectColor = new Color32(0, 0, 0, 0);
        outlineTotalCoin.DOColor(new Color32(0, 0, 0, 255), 0.5f);
        yield return new WaitForSeconds(0.5f);

        // 获得UI画布
        Transform transCanvas = GameObject.Find("Canvas").transform;

        // This label's current text is parsed and added to coinScore, so it must hold an integer;
        // for example, "12" plus 5 shows 17.
        Text textScore = transGameSeatNums[playerData.gameSeatNum].Find("Score").GetComponent<Text>();

        Vector3 startPos = transGameSeatNums[playerData.gameSeatNum].Find("AnimPos/AddScorePos").position;
        Vector3 targetPos = startPos + new Vector3(0, 15, 0);

        GameObject objectChangeScore = Instantiate(Wonder_PrefabsManager.Instance().animAddScore);
        objectChangeScore.transform.SetParent(transCanvas);
        objectChangeScore.transform.position = startPos;
        // 让预制体以父级画布为基准进行缩放
        objectChangeScore.transform.localScale = Vector3.Scale(objectChangeScore.transform.localScale, transCanvas.localScale);

        // A plus sign is added for zero and positive values: 5 gives "+5", 0 gives "+0", -3 gives
        // "-3".
        objectChangeScore.transform.GetComponent<Text>().text = (coinScore >= 0 ? "+" + coinScore.ToString() : coinScore.ToString());
        objectChangeScore.transform.DOMove(targetPos, 1.5f);
        objectChangeScore.transform.GetComponent<Text>().DOFade(0, 1);

        // 更新本地数据和UI文本
        UpdateTotalScore(userid, coinScore + int.Parse(textScore.text));

        // 等待执行结束
        yield return new WaitForSeconds(2f);

        // 未选中累加
        textTotalCoin.DOColor(new Color32(255, 234, 0, 0), 0.5f);
        outlineTotalCoin.DOColor(new Color32(0, 0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);
        
        // 销毁自身
        Destroy(objectChangeScore);

        objectTotalCoin.SetActive(false);
    }
    /***************动画部分***************/

    public void UpdateTotalScore(int userid, int totalScore)
    {
        // Writes only the row's Score label; the player data is used just to find the row by
        // gameSeatNum.
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        
        Text textScore = transGameSeatNums[playerData.gameSeatNum].Find("Score").GetComponent<Text>();
        textScore.text = totalScore.ToString();
    }
    
    // 直接根据当前游戏数据中的积分直接刷新积分排行的积分
    public void UpdateTotalScore()
    {
        List<Wonder_PlayerData> allPlayerInfoData = Wonder_Game.Instance().GetPlayerDataList();
        if (allPlayerInfoData != null)
        {
            foreach (Wonder_PlayerData playerInfoData in allPlayerInfoData)
            {
                if (playerInfoData.gameSeatNum < allPlayerInfoData.Count)
                {
                    Text textScore = transGameSeatNums[playerInfoData.gameSeatNum].Find("Score").GetComponent<Text>();
                    int score = playerInfoData.scoreSet.GetTotalScore();
                    textScore.text = score.ToString();
                }
            }
        }
    } 

    public void SetEnableSelected(bool enableSelected)
    {
        this.enableSelected = enableSelected;
    }

    public void OnSelectedItem(int selectedIndex)
    {
        // In tutorial mode, clicks are ignored without a message.
        if (Wonder_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            return;
        }
        if (!enableSelected)
        {
            CommonFunc.ShowMessage("当前状态无法切换玩家");
            return;
        }

        List<Wonder_PlayerData> allPlayerInfoData = Wonder_Game.Instance().GetPlayerDataList();
        if (allPlayerInfoData != null)
        {
            foreach (Wonder_PlayerData playerInfoData in allPlayerInfoData)
            {
                if (playerInfoData.gameSeatNum < allPlayerInfoData.Count)
                {
                    Transform transBorder = transGameSeatNums[playerInfoData.gameSeatNum].Find("Border");
                    // 选中状态
                    if (playerInfoData.gameSeatNum == selectedIndex)
                    {
                        transBorder.gameObject.SetActive(true);
                        // The chosen player's userid is passed to Wonder_Game and the dependent
                        // panel is refreshed, while every other row loses its border.
                        Wonder_Game.Instance().UpdateCurrentThreePlayerid(playerInfoData.userid);
                        Wonder_Game.Instance().UpdateCurrentThreePanelPlayer();
                    }
                    else
                    {
                        transBorder.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public Transform GetTransRow(int userid){
        Wonder_PlayerData playerInfoData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        // Returns null when no player has this userid.
        if(playerInfoData != null){
            return transGameSeatNums[playerInfoData.gameSeatNum];
        }

        return null;
    }
}
