/*
 * Fills an end-of-match results panel from the game-over data and the two players' state held by
 * Duel_Game, and also computes final score bonuses. Show puts the winner in the first column and
 * the winner's opponent in the second. It then picks result badges by win type, shows the local
 * user's rewards, plays a win or lose sound and finally activates the panel. CalculateScore adds
 * military, card-406, guild and gold bonuses directly onto each player's score, so it must run
 * before Show if those totals are to appear, and each call adds them again. The button handlers
 * ignore input in Tutorial and Replay modes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class Duel_PanelGameOver : MonoBehaviour
{
    public Text textName_1;
    public Text textWar_1;
    public Text textGold_1;
    public Text textWonder_1;
    public Text textScience_1;
    public Text textScore_1;
    public Image imageAvatar_1;
    public Image imageWinType_1;
    public Image iconSelf_1;

    public Text textName_2;
    public Text textWar_2;
    public Text textGold_2;
    public Text textWonder_2;
    public Text textScience_2;
    public Text textScore_2;
    public Image imageAvatar_2;
    public Image imageWinType_2;
    public Image iconSelf_2;

    public Text textEXP;
    public Text textGold;
    public Text textStanding;

    /// <summary>
    /// Standing change for the local user, stored by Show and passed on by the protect and diamond
    /// handlers.
    /// </summary>
    private int addStanding = 0;

    /// <summary>
    /// Badge sprites are indexed directly by winType, so this array needs at least five entries for
    /// the win types 0 to 4 handled in Show.
    /// </summary>
    public Sprite[] spriteWinType;
    /// <summary>
    /// A null argument returns before anything changes, leaving the panel hidden or as it was.
    /// </summary>
    public void Show(Duel_GameOverData gameOverData)
    {
        if (gameOverData == null)
        {
            return;
        }

        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);

        // Column 1 is always the winner and column 2 the winner's opponent, whichever of them is
        // the local player.
        Duel_PlayerInfo winnerInfo = Duel_Game.Instance().GetPlayerInfoById(gameOverData.winner);
        Duel_PlayerInfo loserInfo = Duel_Game.Instance().GetOppoPlayerInfoById(gameOverData.winner);

        // Counts only wonders flagged as built; for example, three owned with two built shows 2.
        int winnerWonderNum = 0;
        int loserWonderNum = 0;
        foreach (Duel_WonderCardBean wonder in winnerInfo.wonders.Values)
        {
            if (wonder.isBuilt)
            {
                winnerWonderNum += 1;
            }
        }

        foreach (Duel_WonderCardBean wonder in loserInfo.wonders.Values)
        {
            if (wonder.isBuilt)
            {
                loserWonderNum += 1;
            }
        }

        textName_1.text = winnerInfo.nickname;
        textWar_1.text = winnerInfo.forcePoint.ToString();
        textGold_1.text = winnerInfo.rGold.ToString();
        textWonder_1.text = winnerWonderNum.ToString();
        textScience_1.text = CalculateScienceNum(winnerInfo).ToString();
        textScore_1.text = winnerInfo.score.ToString();
        GetComponent<AsyncImageDownload>().SetAsyncImage(winnerInfo.avatarurl, imageAvatar_1);
        // The self marker appears only in the column whose player id matches the local player.
        iconSelf_1.gameObject.SetActive(winnerInfo.playerId == Duel_Game.Instance().GetSelfID());

        textName_2.text = loserInfo.nickname;
        textWar_2.text = loserInfo.forcePoint.ToString();
        textGold_2.text = loserInfo.rGold.ToString();
        textWonder_2.text = loserWonderNum.ToString();
        textScience_2.text = CalculateScienceNum(loserInfo).ToString();
        textScore_2.text = loserInfo.score.ToString();
        GetComponent<AsyncImageDownload>().SetAsyncImage(loserInfo.avatarurl, imageAvatar_2);
        iconSelf_2.gameObject.SetActive(loserInfo.playerId == Duel_Game.Instance().GetSelfID());

        // Win types 0, 2 and 3 mark only the winner, 1 marks both columns with the same sprite,
        // and 4 marks only the second column; any other value leaves both badges as they were.
        switch (gameOverData.winType)
        {
            case 0:
            case 2:
            case 3:
                imageWinType_1.sprite = spriteWinType[gameOverData.winType];
                imageWinType_1.gameObject.SetActive(true);
                imageWinType_2.gameObject.SetActive(false);
                break;
            case 1:
                imageWinType_1.sprite = spriteWinType[gameOverData.winType];
                imageWinType_2.sprite = spriteWinType[gameOverData.winType];
                imageWinType_1.gameObject.SetActive(true);
                imageWinType_2.gameObject.SetActive(true);
                break;
            case 4:
                imageWinType_1.gameObject.SetActive(false);
                imageWinType_2.sprite = spriteWinType[gameOverData.winType];
                imageWinType_2.gameObject.SetActive(true);
                break;
        }

        // Entries before the local user's are written as zeros, then overwritten when the match is
        // found, after which the loop stops. If no entry matches, the labels end at zero, and an
        // empty list leaves them untouched.
        foreach (Duel_GameOverData.Duel_GameOverPlayerInfo playerInfo in gameOverData.playerlist)
        {
            if (playerInfo.playerId == NetManager.Instance().userData.userid)
            {
                textEXP.text = playerInfo.addExp + "<color=#28CA00FF>经验</color>";
                textGold.text = playerInfo.addGold + "<color=#FECA00FF>金币</color>";
                textStanding.text = playerInfo.addStanding + "<color=#FF0301FF>战力</color>";
                addStanding = playerInfo.addStanding;
                // A positive standing change enables the diamond button, a negative one enables
                // the protect button, and zero enables neither; neither button is hidden here.
                if (playerInfo.addStanding > 0)
                {
                    transform.Find("Content/Buttons/BtnDiamond").gameObject.SetActive(true);
                }
                else if (playerInfo.addStanding < 0)
                {
                    transform.Find("Content/Buttons/BtnProtect").gameObject.SetActive(true);
                }
                break;
            }
            else
            {
                textEXP.text = 0 + "<color=#28CA00FF>经验</color>";
                textGold.text = 0 + "<color=#FECA00FF>金币</color>";
                textStanding.text = 0 + "<color=#FF0301FF>战力</color>";
            }
        }

        // Win type 1 plays the win sound for both players; otherwise the sound depends on whether
        // the winner is the local player.
        if (gameOverData.winType != 1)
        {
            if (winnerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
            {
                Duel_AudioManager.Instance.PlayLongSound("Sound_GameWin");
            }
            else
            {
                Duel_AudioManager.Instance.PlayLongSound("Sound_GameLose");
            }
        }
        else
        {
            Duel_AudioManager.Instance.PlayLongSound("Sound_GameWin");
        }

        // Activated last, after all fields and badges are set.
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts science entries with a positive value rather than summing them; for example, {a:2,
    /// b:0, c:1} gives 2, and a null map gives 0.
    /// </summary>
    private int CalculateScienceNum(Duel_PlayerInfo playerInfo)
    {
        int num = 0;
        if (playerInfo.ownScience != null)
        {
            foreach (var key in playerInfo.ownScience.Keys)
            {
                if (playerInfo.ownScience[key] > 0)
                {
                    num += 1;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Each step adds onto the current score without resetting it. The guild bonuses read only card
    /// counts, wonders and gold, so running them before the gold bonus does not change their
    /// result.
    /// </summary>
    public void CalculateScore()
    {
        Duel_PlayerInfo selfInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoInfo = Duel_Game.Instance().GetOppoPlayerInfo();

        CalculateScore_Military();
        CalculateScore_Science();

        CalculateScore_Guild(selfInfo);
        CalculateScore_Guild(oppoInfo);

        CalculateScore_Gold();
    }

    private void CalculateScore_Military()
    {
        Duel_PlayerInfo selfInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoInfo = Duel_Game.Instance().GetOppoPlayerInfo();
        Duel_TableGameData tableData = Duel_Game.Instance().GetTableGameData();
        // The sign of conflictIndicator picks who benefits and its distance from zero picks the
        // amount. Values 1 to 2 give the local player 2, 3 to 5 give 5, and 6 or more give 10; -1
        // to -2, -3 to -5 and -6 or below give the same amounts to the opponent. For example, -4
        // gives the opponent 5, and 0 gives nothing.
        if (tableData.conflictIndicator >= 6)
        {
            selfInfo.score += 10;
        }
        else if (tableData.conflictIndicator >= 3 && tableData.conflictIndicator < 6)
        {
            selfInfo.score += 5;
        }
        else if (tableData.conflictIndicator >= 1 && tableData.conflictIndicator < 3)
        {
            selfInfo.score += 2;
        }
        else if (tableData.conflictIndicator <= -1 && tableData.conflictIndicator > -3)
        {
            oppoInfo.score += 2;
        }
        else if (tableData.conflictIndicator <= -3 && tableData.conflictIndicator > -6)
        {
            oppoInfo.score += 5;
        }
        else if (tableData.conflictIndicator <= -6)
        {
            oppoInfo.score += 10;
        }
    }

    private void CalculateScore_Science()
    {
        Duel_PlayerInfo selfInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoInfo = Duel_Game.Instance().GetOppoPlayerInfo();

        // Only one player can collect this bonus: the local player is checked first, and the
        // opponent only if the local player lacks card 406. The bonus is 3 per owned develop card,
        // so 4 cards give 12.
        if (selfInfo.HasDevelopCard(406))
        {
            selfInfo.score += selfInfo.ownDevelop.Count * 3;
        }
        else if (oppoInfo.HasDevelopCard(406))
        {
            oppoInfo.score += oppoInfo.ownDevelop.Count * 3;
        }
    }

    /// <summary>
    /// For each card in the player's earCards group 7, the first element type of its advanced
    /// reward picks what to count. The player scores the higher of their own count and the
    /// opponent's. Cards without a reward or element types are skipped, and types outside the
    /// listed cases add nothing.
    /// </summary>
    private void CalculateScore_Guild(Duel_PlayerInfo playerInfo)
    {
        Duel_PlayerInfo opInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerInfo.playerId);
        // A player with no group 7 entry gets no guild bonus.
        if (!playerInfo.earCards.ContainsKey(7))
        {
            return;
        }
        foreach (int cardId in playerInfo.earCards[7])
        {
            Duel_EraCard_Data.AdvancedSameTypeReward worthData = Duel_Game.Instance().GetCardInfo(cardId).worth.advReward;
            if (worthData == null)
            {
                continue;
            }
            if (worthData.elementTypes == null || worthData.elementTypes.Length == 0)
            {
                continue;
            }
            int type = worthData.elementTypes[0];
            int selfNum = 0;
            int opponNum = 0;
            int worldNum = 0;
            switch (type)
            {
                case 1:
                case 2:
                    // Types 1 and 2 count groups 1 and 2 together; for example, own 3+2=5 against
                    // an opponent's 4 gives 5 points.
                    if (playerInfo.earCards.ContainsKey(1))
                    {
                        selfNum += playerInfo.earCards[1].Count;
                    }

                    if (playerInfo.earCards.ContainsKey(2))
                    {
                        selfNum += playerInfo.earCards[2].Count;
                    }

                    if (opInfo.earCards.ContainsKey(1))
                    {
                        opponNum += opInfo.earCards[1].Count;
                    }

                    if (opInfo.earCards.ContainsKey(2))
                    {
                        opponNum += opInfo.earCards[2].Count;
                    }

                    worldNum = selfNum > opponNum ? selfNum : opponNum;
                    playerInfo.score += worldNum;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    if (playerInfo.earCards.ContainsKey(type))
                    {
                        selfNum = playerInfo.earCards[type].Count;
                    }

                    if (opInfo.earCards.ContainsKey(type))
                    {
                        opponNum = opInfo.earCards[type].Count;
                    }

                    worldNum = selfNum > opponNum ? selfNum : opponNum;
                    playerInfo.score += worldNum;
                    break;
                // Counts built wonders and doubles the higher count; for example, own 2 against an
                // opponent's 3 gives 6.
                case 8:
                    foreach (Duel_WonderCardBean wonder in playerInfo.wonders.Values)
                    {
                        if (wonder.isBuilt)
                        {
                            selfNum += 1;
                        }
                    }

                    foreach (Duel_WonderCardBean wonder in opInfo.wonders.Values)
                    {
                        if (wonder.isBuilt)
                        {
                            opponNum += 1;
                        }
                    }

                    worldNum = selfNum > opponNum ? selfNum : opponNum;
                    playerInfo.score += worldNum * 2;
                    break;
                // Scores the richer player's gold divided by 3 with integer division; for example,
                // 10 against 7 gives 3.
                case 9:
                    selfNum = playerInfo.rGold;
                    opponNum = opInfo.rGold;
                    worldNum = selfNum > opponNum ? selfNum : opponNum;
                    playerInfo.score += worldNum / 3;
                    break;
            }
        }
    }

    private void CalculateScore_Gold()
    {
        Duel_PlayerInfo selfInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoInfo = Duel_Game.Instance().GetOppoPlayerInfo();

        // Each player gets one point per full 3 gold, so 8 gold gives 2.
        selfInfo.score += selfInfo.rGold / 3;
        oppoInfo.score += oppoInfo.rGold / 3;
    }

    /// <summary>
    /// Without a guide cache, the next scene depends on run mode. Single and Watch reset the mode
    /// to Online, leave the room and load Hall, while Online hands off to CommonFunc.FinishGame.
    /// With a guide cache present, Login is loaded instead.
    /// </summary>
    public void BtnGameContinue()
    {
        if (Duel_Game.runMode == RunMode.Tutorial || Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        // Stops every sound, including the long sound started in Show, before the scene changes.
        Duel_AudioManager.Instance.StopAllSound();

        if (CommonFunc.GetGuideCache() == null)
        {
            switch (Duel_Game.runMode)
            {
                case RunMode.Single:
                case RunMode.Tutorial:
                case RunMode.Watch:
                    {
                        Duel_Game.runMode = RunMode.Online;
                        NetManager.Instance().RequestLeaveRoom();
                        SceneManager.LoadScene("Hall");
                        break;
                    }
                case RunMode.Online:
                    CommonFunc.FinishGame();
                    break;
            }
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

    public void BtnGameShared()
    {
        if (Duel_Game.runMode == RunMode.Tutorial || Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
 
        // Requires a GlobalListener object in the scene; GameObject.Find returns null otherwise,
        // and this line then throws.
        GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    #region 保护/钻石战力
    public void OnClickButtonProtect()
    {
        if (Duel_Game.runMode == RunMode.Tutorial || Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        // Passes the standing change saved by Show; the callback, when CommonFunc invokes it,
        // makes the protect button non-interactive.
        CommonFunc.OnClickProtected(addStanding, () =>
        {
            transform.Find("Content/Buttons/BtnProtect").GetComponent<Button>().interactable = false;
        });
    }

    public void OnClickDiamond()
    {
        if (Duel_Game.runMode == RunMode.Tutorial || Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        // Same flow as the protect handler, but it disables the diamond button instead.
        CommonFunc.OnClickDiamond(addStanding, () =>
        {
            transform.Find("Content/Buttons/BtnDiamond").GetComponent<Button>().interactable = false;
        });
    }
    #endregion
}
