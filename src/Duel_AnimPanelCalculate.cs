/*
 * Runs the end-of-game scoring sequence, awarding four bonus categories to the opponent first and
 * then to the local player. Each calculator adds its bonus straight into that player's score and
 * returns it. For a positive bonus the coroutine shows a fading item row under that player's side,
 * waits, plays a sound, animates the player's panel and refreshes its scoreboard. After both
 * players are scored, the finish delegate receives the stored game-over data and the panel hides
 * itself.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Duel_AnimPanelCalculate : MonoBehaviour
{
    /// <summary>
    /// Handler signature for the end of the sequence; it gets the same game-over data that was
    /// passed to Play.
    /// </summary>
    public delegate void EventAnimFinish(Duel_GameOverData gameOverData);

    /// <summary>
    /// Must be assigned before Play runs, because OnAnimFinish invokes it without a null check.
    /// </summary>
    public EventAnimFinish eventAnimFinish;

    /// <summary>
    /// Labels shown on each item row, indexed by the same typeId as spriteImage and the scoring
    /// loop.
    /// </summary>
    string[] itemNames = new string[] { "紫卡分数", "成就分数", "金币分数", "战争分数" };

    /// <summary>
    /// Icons indexed by typeId 0 to 3, so the array needs at least four entries or AnimDisplayItem
    /// throws.
    /// </summary>
    public Sprite[] spriteImage;

    Duel_GameOverData gameOverData;//胜利数据

    #region -- 计算分数动画

    /// <summary>
    /// Entry point: stores the data for the finish callback, activates the panel and starts the
    /// coroutine.
    /// </summary>
    public void Play(Duel_GameOverData gameOverData)
    {
        this.gameOverData = gameOverData;
        Show();
        StartCoroutine(AnimStart());
    }

    /// <summary>
    /// The two loops are identical apart from the player, so the opponent's four categories always
    /// finish before the local player's start.
    /// </summary>
    IEnumerator AnimStart()
    {
        var playerInfo_self = Duel_Game.Instance().GetSelfPlayerInfo();
        var playerInfo_oppo = Duel_Game.Instance().GetOppoPlayerInfo();
        var panelPlayer_self = Duel_Game.Instance().GetPanelPlayerInfoById(playerInfo_self.playerId);
        var panelPlayer_oppo = Duel_Game.Instance().GetPanelPlayerInfoById(playerInfo_oppo.playerId);

        for (int typeId = 0; typeId < 4; typeId++)
        {
            int score = 0;
            // The old gold and score are saved before the calculator runs, because the calculator
            // changes the score and the panel animates from the saved values to the new ones.
            panelPlayer_oppo.SaveOldGoldAndScore(playerInfo_oppo);
            switch (typeId)
            {
                //工会分数
                case 0:
                    score = CalculateScore_Guild(playerInfo_oppo);
                    break;
                //科技分数
                case 1:
                    score = CalculateScore_Science(playerInfo_oppo);
                    break;
                //金币分数
                case 2:
                    score = CalculateScore_Gold(playerInfo_oppo);
                    break;
                //战争分数
                case 3:
                    score = CalculateScore_Military(playerInfo_oppo);
                    break;
            }

            // A zero bonus skips the row and both waits, so a player with no bonuses adds no
            // delay.
            if (score > 0)
            {
                AnimDisplayItem(playerInfo_oppo.playerId, typeId, score);
                yield return new WaitForSeconds(1);
                Duel_AudioManager.Instance.PlayGameSound("Sound_CalculateScore");
                //播放对上玩家的分动画
                panelPlayer_oppo.PlayGoldAndScoreAnim(playerInfo_oppo);
                //刷新记分板
                panelPlayer_oppo.Refresh_ResPanel(playerInfo_oppo);
                // Each awarded category takes about three seconds: one before the sound and panel
                // update, two after.
                yield return new WaitForSeconds(2);
            }
        }


        for (int typeId = 0; typeId < 4; typeId++)
        {
            int score = 0;
            panelPlayer_self.SaveOldGoldAndScore(playerInfo_self);

            switch (typeId)
            {
                //工会分数
                case 0:
                    score = CalculateScore_Guild(playerInfo_self);
                    break;
                //科技分数
                case 1:
                    score = CalculateScore_Science(playerInfo_self);
                    break;
                //金币分数
                case 2:
                    score = CalculateScore_Gold(playerInfo_self);
                    break;
                //战争分数
                case 3:
                    score = CalculateScore_Military(playerInfo_self);
                    break;
            }

            if (score > 0)
            {
                AnimDisplayItem(playerInfo_self.playerId, typeId, score);
                yield return new WaitForSeconds(1);

                Duel_AudioManager.Instance.PlayGameSound("Sound_CalculateScore");
                //播放自己的分动画
                panelPlayer_self.PlayGoldAndScoreAnim(playerInfo_self);
                //刷新记分板
                panelPlayer_self.Refresh_ResPanel(playerInfo_self);
                yield return new WaitForSeconds(2);
            }
        }

        // Runs only after the second loop, once all eight categories have been checked.
        OnAnimFinish();
    }

    public void OnAnimFinish()
    {
        // The callback fires before Dismiss deactivates this object.
        eventAnimFinish(gameOverData);
        Dismiss();
    }

    /// <summary>
    /// 展示项
    /// </summary>
    public void AnimDisplayItem(int playerId, int itemId, int score)
    {
        // A fresh row is instantiated for each awarded category, and the rows accumulate under the
        // content containers.
        var instance = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_Item_calculate);

        Image img = instance.transform.Find("item_content/Image").GetComponent<Image>();
        Text textName = instance.transform.Find("item_content/TextName").GetComponent<Text>();
        Text textScore = instance.transform.Find("item_content/TextGoldNum").GetComponent<Text>();

        if (playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
        {
            // Rows are split by side: the local player's go under content/self and everyone else's
            // under content/oppo.
            instance.transform.SetParent(transform.Find("content/self"));
        }
        else
        {
            instance.transform.SetParent(transform.Find("content/oppo"));
        }
        // SetParent keeps the world transform by default, which can leave a non-unit local scale,
        // so the scale is reset to 1.
        instance.transform.localScale = new Vector3(1, 1, 1);

        img.sprite = spriteImage[itemId];
        textName.text = itemNames[itemId];
        textScore.text = "+" + score.ToString();

        instance.SetActive(true);

        // The image and both texts tween to full opacity over half a second, which is only visible
        // if the prefab's graphics start partly transparent.
        img.DOFade(1, .5f);
        textName.DOFade(1, 0.5f);
        textScore.DOFade(1, 0.5f);
    }

    /// <summary>
    /// 计算战争分
    /// </summary>
    /// <returns></returns>
    int CalculateScore_Military(Duel_PlayerInfo playerInfo)
    {
        // conflictIndicator is one shared value: positive values pay the local player and negative
        // values pay the opponent.
        Duel_PlayerInfo selfPlayer = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayer = Duel_Game.Instance().GetOppoPlayerInfo();
        Duel_TableGameData matchData = Duel_Game.Instance().GetTableGameData();

        int selfScore = 0;
        int oppoScore = 0;

        // Thresholds: magnitude 1-2 pays 2, 3-5 pays 5, 6 or more pays 10, and 0 pays nobody. For
        // example, 4 gives the local player 5, and -7 gives the opponent 10.
        if (matchData.conflictIndicator >= 6)
        {
            selfScore = 10;
        }
        else if (matchData.conflictIndicator >= 3 && matchData.conflictIndicator < 6)
        {
            selfScore = 5;
        }
        else if (matchData.conflictIndicator >= 1 && matchData.conflictIndicator < 3)
        {
            selfScore = 2;
        }
        else if (matchData.conflictIndicator <= -1 && matchData.conflictIndicator > -3)
        {
            oppoScore = 2;
        }
        else if (matchData.conflictIndicator <= -3 && matchData.conflictIndicator > -6)
        {
            oppoScore = 5;
        }
        else if (matchData.conflictIndicator <= -6)
        {
            oppoScore = 10;
        }

        // Only the side matching the requested player is added to its score and returned, so the
        // other computed value is discarded.
        if (playerInfo.playerId == selfPlayer.playerId)
        {
            selfPlayer.score += selfScore;
            return selfScore;
        }
        else
        {
            oppoPlayer.score += oppoScore;
            return oppoScore;
        }
    }

    /// <summary>
    /// 计算科学分
    /// </summary>
    /// <returns></returns>
    int CalculateScore_Science(Duel_PlayerInfo playerInfo)
    {
        // Pays only if the player owns develop card 406, and then pays 3 per owned develop card.
        // For example, 4 cards give 12.
        Duel_PlayerInfo selfPlayer = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayer = Duel_Game.Instance().GetOppoPlayerInfo();

        int scienceScore = 0;

        if (playerInfo.playerId == selfPlayer.playerId)
        {
            //计算自己的科技分
            if (selfPlayer.HasDevelopCard(406))
            {
                scienceScore = selfPlayer.ownDevelop.Count * 3;
                selfPlayer.score += scienceScore;
            }
        }
        else
        {
            //计算对方的科技分
            if (oppoPlayer.HasDevelopCard(406))
            {
                scienceScore = oppoPlayer.ownDevelop.Count * 3;
                oppoPlayer.score += scienceScore;
            }
        }
        return scienceScore;
    }

    /// <summary>
    /// 计算公会分数
    /// </summary>
    /// <returns></returns>
    int CalculateScore_Guild(Duel_PlayerInfo playerInfo)
    {
        int guildScore = 0;

        // The other player's info is fetched by id so the comparisons below can use the larger of
        // the two counts.
        Duel_PlayerInfo otherPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerInfo.playerId);

        // Only cards stored under key 7 in earCards give guild bonuses, so a player with none
        // scores 0 and the score is left unchanged.
        if (!playerInfo.earCards.ContainsKey(7))
        {
            return guildScore;
        }

        // Each key-7 card adds points independently, chosen by the first entry of its reward
        // element types.
        foreach (var cardId in playerInfo.earCards[7])
        {
            var cardBean = Duel_Game.Instance().GetCardInfo(cardId);
            var advReward = cardBean.worth.advReward;

            // Cards with no reward, or with a null or empty type array, add nothing.
            if (advReward == null)
                continue;

            if (advReward.elementTypes == null)
                continue;

            if (advReward.elementTypes.Length == 0)
                continue;

            var type = advReward.elementTypes[0];

            int selfElementCnt = 0;
            int oppoElementCnt = 0;

            int maxCnt;

            switch (type)
            {
                //类型1与类型2合计，取两个玩家中较多的个数
                case 2:
                case 1:
                    // Types 1 and 2 are pooled per player. For example, self holding 2+1 and the
                    // other player 0+4 gives max(3,4) = 4 points.
                    if (playerInfo.earCards.ContainsKey(1)) selfElementCnt += playerInfo.earCards[1].Count;
                    if (playerInfo.earCards.ContainsKey(2)) selfElementCnt += playerInfo.earCards[2].Count;
                    if (otherPlayerInfo.earCards.ContainsKey(1)) oppoElementCnt += otherPlayerInfo.earCards[1].Count;
                    if (otherPlayerInfo.earCards.ContainsKey(2)) oppoElementCnt += otherPlayerInfo.earCards[2].Count;

                    //取最大数
                    maxCnt = selfElementCnt > oppoElementCnt ? selfElementCnt : oppoElementCnt;

                    guildScore += maxCnt;
                    break;
                //取两个玩家中同种卡牌较多的个数
                case 3:
                case 4:
                case 5:
                case 6:
                    // For types 3 to 6 each player counts only that one key. For example, 3
                    // against 5 adds 5.
                    if (playerInfo.earCards.ContainsKey((int)type)) selfElementCnt = playerInfo.earCards[(int)type].Count;
                    if (otherPlayerInfo.earCards.ContainsKey((int)type)) oppoElementCnt = otherPlayerInfo.earCards[(int)type].Count;

                    //取最大数
                    maxCnt = selfElementCnt > oppoElementCnt ? selfElementCnt : oppoElementCnt;

                    guildScore += maxCnt;
                    break;
                //奇迹，取两个玩家中已建奇迹较多的个数
                case 8:
                    #region -- 统计已建奇迹个数 --
                    // Counts built wonders for each player and pays twice the higher count. For
                    // example, 2 against 3 adds 6.
                    foreach (var bean in playerInfo.wonders.Values)
                    {
                        if (bean.isBuilt)
                        {
                            selfElementCnt++;
                        }
                    }
                    foreach (var bean in otherPlayerInfo.wonders.Values)
                    {
                        if (bean.isBuilt)
                        {
                            oppoElementCnt++;
                        }
                    }
                    #endregion
                    #region -- 以已建奇迹个数为准 --
                    //取最大数
                    maxCnt = selfElementCnt > oppoElementCnt ? selfElementCnt : oppoElementCnt;

                    guildScore += maxCnt * 2;
                    #endregion
                    break;
                //金币，取两个玩家中的金币数量较大，并除以3的整数
                case 9:
                    // Uses the higher gold total and integer division. For example, 10 against 7
                    // adds 10/3 = 3.
                    selfElementCnt = playerInfo.rGold;
                    oppoElementCnt = otherPlayerInfo.rGold;

                    //取最大数
                    maxCnt = selfElementCnt > oppoElementCnt ? selfElementCnt : oppoElementCnt;

                    guildScore += (maxCnt / 3);
                    break;
            }
        }

        // Element types not listed in the switch leave the total unchanged, and the accumulated
        // total is written to the score once.
        playerInfo.score += guildScore;

        return guildScore;
    }

    /// <summary>
    /// 计算金钱分
    /// </summary>
    /// <returns></returns>
    int CalculateScore_Gold(Duel_PlayerInfo playerInfo)
    {
        // Despite its name, oppoScore holds whichever player's bonus is computed.
        Duel_PlayerInfo selfPlayer = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayer = Duel_Game.Instance().GetOppoPlayerInfo();

        int oppoScore = 0;

        if (playerInfo.playerId == selfPlayer.playerId)
        {
            // Integer division drops the remainder, so 8 gold gives 2 points and fewer than 3
            // gives 0.
            oppoScore = selfPlayer.rGold / 3;
            selfPlayer.score += oppoScore;
        }
        else
        {
            oppoScore = oppoPlayer.rGold / 3;
            oppoPlayer.score += oppoScore;
        }
        return oppoScore;
    }

    #endregion

    /// <summary>
    /// Show and Dismiss only toggle this panel's active state; rows created earlier are not
    /// destroyed.
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }


}
