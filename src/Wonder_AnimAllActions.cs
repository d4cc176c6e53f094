/*
 * Plays one round of submitted player actions as a timed sequence of animations, then hands the
 * action dictionary back through a callback. Play starts AnimStart on the host MonoBehaviour, and
 * AnimStart runs the left, center and right seats' actions one after another through ToAction.
 * ToAction also writes era-card and tribe-function results into the player data before it animates
 * them. With more than three players, it then shows what the players beyond the left and right
 * seats cause for their neighbours: coin payments for bought resources, then same-type score
 * rewards, each left/right pair running as parallel coroutines covered by fixed waits. Actions are
 * looked up by userid string, and a seat with no entry is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wonder_AnimAllActions
{
    /// <summary>
    /// Receives the same dictionary that was passed to the constructor, once all animations have
    /// ended.
    /// </summary>
    public delegate void EventOnAnimFinish(Dictionary<string, Wonder_ActionData> actionDataDict);
    /// <summary>
    /// Invoked once, at the end of AnimStart; if it is null at that point, nothing is notified.
    /// </summary>
    public EventOnAnimFinish eventOnAnimFinish = null;

    public float costTime = 2f;

    /// <summary>
    /// Host for every coroutine started here; Unity stops those coroutines if the host's GameObject
    /// is deactivated or destroyed, and then the finish callback never fires.
    /// </summary>
    private MonoBehaviour monoBehaviour;
    /// <summary>
    /// Keyed by userid.ToString(); the same instance is given to the build animations and passed
    /// back in eventOnAnimFinish.
    /// </summary>
    private Dictionary<string, Wonder_ActionData> allActionDataDict;

    /// <summary>
    /// Only stores references; nothing is read or animated until Play is called.
    /// </summary>
    public Wonder_AnimAllActions(
	MonoBehaviour monoBehaviour, 
	Dictionary<string, Wonder_ActionData> allActionDataDict,
	EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.allActionDataDict = allActionDataDict;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        // Returns at once; the end of the sequence is reported only through eventOnAnimFinish.
        monoBehaviour.StartCoroutine(AnimStart());
    }

    /// <summary>
    /// Each yield return of an IEnumerator makes Unity run it as a nested coroutine, so each step
    /// waits for the previous one to finish and the seats animate strictly in order.
    /// </summary>
    IEnumerator AnimStart()
    {
        #region 播放当前玩家操作动画
        //播放左边玩家的动画
        yield return ToAction(GetActionData(Wonder_Game.Instance().leftUserid));

        //播放中间玩家的动画
        yield return ToAction(GetActionData(Wonder_Game.Instance().centerUserid));

        //播放右边玩家的动画
        yield return ToAction(GetActionData(Wonder_Game.Instance().rightUserid));

        #endregion

        #region 播放其它玩家操作动画(买资源 + 会收益)
        // With three or fewer players, only the three seats animated above exist, so the
        // other-player steps are skipped.
        if (Wonder_Game.Instance().GetPlayerDataList().Count > 3)
        {
            // The left seat's left neighbour and the right seat's right neighbour; either lookup
            // returns null when that player submitted no action.
            Wonder_ActionData actionDataOtherLeft = GetOtherLeftActionData(Wonder_Game.Instance().leftUserid);
            Wonder_ActionData actionDataOtherRight = GetOtherRightActionData(Wonder_Game.Instance().rightUserid);

            // Resource sales run before score gains, and each step only adds its waits when it has
            // something to show.
            yield return AnimToSaleOther(actionDataOtherLeft, actionDataOtherRight);

            yield return AnimToGainScoreOther(actionDataOtherLeft, actionDataOtherRight);
        }
        #endregion

        // Restores full lighting after the other-player steps dimmed it with false; the call also
        // runs when those steps did nothing.
        Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(true);

        // Short pause so the lighting change is visible before the callback runs.
        yield return new WaitForSeconds(0.5f);

        OnAnimFinish();
    }

    /// <summary>
    /// Applies the action's effect to the acting player's data where needed, then waits for the
    /// matching animation; a null action ends at once.
    /// </summary>
    IEnumerator ToAction(Wonder_ActionData actionData)
    {
        if (actionData == null)
        {
            yield break;
        }
        // The player is used below without a null check, so the action's userid must belong to a
        // known player.
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(actionData.userid);

        switch (actionData.actionid)
        {
            // Action 1: build an era card.
            case 1:
                {
                    //建造时代卡牌
                    Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(actionData.eraCardid);

                    // eraCards is keyed by the card type as a string; the check keeps a card, and
                    // its reward, from being added twice if the data already holds it.
                    if (!playerData.eraCards[eraCardData.type.ToString()].Contains(eraCardData.ID))
                    {
                        playerData.AddEraCard(eraCardData.type, eraCardData.ID);

                        //加上收益
                        playerData.AddReward(eraCardData.worth.reward);
                    }

                    // The callback passed here is the empty OnAnimBuildEraCard.
                    Wonder_AnimBuildEraCard animBuildEndCard = new Wonder_AnimBuildEraCard(monoBehaviour, actionData, allActionDataDict, OnAnimBuildEraCard);

                    yield return animBuildEndCard.AnimStart();
                }
                break;
            case 2:
                {
                    //建造部落功能模块
                    Wonder_TribeCard_Data tribeCardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);

                    // Same guard for tribe functions: the function and its skill are recorded only
                    // once per functionid.
                    if (!playerData.functionList.Contains(actionData.functionid))
                    {
                        playerData.functionList.Add(actionData.functionid);
                        // The function's data is chosen by position, not by functionid: if one
                        // function was already built, the new count is 2 and index 1 is read, so
                        // functions are treated as built in list order.
                        Wonder_TribeCard_Data.Function function_Data = tribeCardData.functionList[playerData.functionList.Count - 1];

                        // Skill ids 0 and 3 are not stored; for any other id, Dictionary.Add
                        // throws if that skill id key is already present.
                        if (function_Data.worth.skillData.skillid != 0 && function_Data.worth.skillData.skillid != 3)
                        {
                            playerData.skillDataDict.Add(function_Data.worth.skillData.skillid.ToString(), function_Data.worth.skillData);
                        }
                    }

                    Wonder_AnimBuildTribeCard animBuildTribeCard = new Wonder_AnimBuildTribeCard(monoBehaviour, actionData, allActionDataDict, OnAnimBuildTribeCard);

                    yield return animBuildTribeCard.AnimStart();
                }
                break;
            // Action 3: discard an era card. Only the animation runs here; this method does not
            // change any player data for it.
            case 3:
                {
                    //销毁时代卡牌
                    Wonder_AnimAbandonCard abandonCard = new Wonder_AnimAbandonCard(monoBehaviour, actionData.userid, actionData.eraCardid, OnAnimAbandonCard);

                    yield return abandonCard.AnimStart();
                }
                break;
            // Actions 4 and 5, and any unknown id, play nothing and return at once.
            case 4:
                {
                    //造神迹
                }
                break;
            case 5:
                {
                    //预设动作
                }
                break;
            default:
                break;
        }
    }


    #region 买资源操作动画相关
    /// <summary>
    /// Decides whether any sale between the outer players and their neighbours needs showing, then
    /// runs the left and right sales side by side.
    /// </summary>
    IEnumerator AnimToSaleOther(
	Wonder_ActionData actionDataOtherLeft,
	Wonder_ActionData actionDataOtherRight
	)
    {
        Wonder_ResourceBean resourceBeanOtherLeft = null;
        if (actionDataOtherLeft != null)
        {
            resourceBeanOtherLeft = actionDataOtherLeft.buyResPlan;
        }

        Wonder_ResourceBean resourceBeanOtherRight = null;
        if (actionDataOtherRight != null)
        {
            resourceBeanOtherRight = actionDataOtherRight.buyResPlan;
        }

        // Checks the same cost each child coroutine checks: the outer-left player's cost toward
        // the right, and the outer-right player's cost toward the left.
        if (
            (resourceBeanOtherLeft != null && resourceBeanOtherLeft.GetNeedResCostRight() > 0) || 
            (resourceBeanOtherRight != null && resourceBeanOtherRight.GetNeedResCostLeft() > 0)
            )
        {
            // Dims all images so the sale animations stand out; AnimStart turns them back on at
            // the end.
            Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(false);
            yield return new WaitForSeconds(0.5f);
            // Started rather than yielded so both sides play at once; each child takes at most 1.5
            // + 1 = 2.5 s, which the wait below covers.
            monoBehaviour.StartCoroutine(ToSaleOtherLeft(actionDataOtherLeft));
            monoBehaviour.StartCoroutine(ToSaleOtherRight(actionDataOtherRight));

            yield return new WaitForSeconds(2.5f);
        }
    }
    /// <summary>
    /// Shows the outer-left player paying coins to the player on their right, and that player's
    /// panel counting the coins.
    /// </summary>
    IEnumerator ToSaleOtherLeft(Wonder_ActionData actionData)
    {
        Debug.Log(" ### ToSaleOtherLeft ### 111");
        if(actionData == null)
        {
            yield break;
        }
        Debug.Log(" ### ToSaleOtherLeft ### 222");

        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(actionData.userid);

        //找上家需要计算奖励的玩家
        Wonder_PlayerData playerDataRight = Wonder_Game.Instance().GetRightPlayerDataByUserid(playerData.userid);
        // The panel may be null; the sale animation still plays, but the coin change is shown only
        // when a panel exists.
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance().GetPanelPlayerByUserid(playerDataRight.userid);

        Wonder_ResourceBean resourceBean = actionData.buyResPlan;
        if (resourceBean == null)
        {
            yield break;
        }
        Debug.Log(" ### ToSaleOtherLeft ### 333");

        // Only the cost toward the right neighbour is shown here; a zero or negative value plays
        // nothing.
        int changeCoin_Right = resourceBean.GetNeedResCostRight();
        if (changeCoin_Right > 0)
        {
            Debug.Log(" ### ToSaleOtherLeft ### 444");

            // Animates coins and the bought resources moving from buyer to seller; no callback is
            // passed.
            Wonder_AnimSales amimSales = new Wonder_AnimSales(
                monoBehaviour,
                playerData.userid,
                playerDataRight.userid,
                changeCoin_Right,
                resourceBean.GetNeedResRight(),
                null
            );
            amimSales.Play();

            // Lets the sale animation play before the seller's coin count changes.
            yield return new WaitForSeconds(1.5f);

            Debug.Log(" ### ToSaleOtherLeft ### 555");
            if (panelPlayer_Left != null)
            {
                Debug.Log(" ### ToSaleOtherLeft ### 666");
                // Display only; this coroutine does not change any coin totals.
                panelPlayer_Left.PlayAnimChangeCoin(changeCoin_Right);
            }

            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Mirror of ToSaleOtherLeft: the outer-right player pays the player on their left, using the
    /// left-side cost and resources.
    /// </summary>
    IEnumerator ToSaleOtherRight(Wonder_ActionData actionData)
    {
        Debug.Log(" ### ToSaleOtherRight ### 111");
        if (actionData == null)
        {
            yield break;
        }
        Debug.Log(" ### ToSaleOtherRight ### 222");

        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(actionData.userid);

        //找上家需要计算奖励的玩家
        Wonder_PlayerData playerDataLeft = Wonder_Game.Instance().GetLeftPlayerDataByUserid(playerData.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance().GetPanelPlayerByUserid(playerDataLeft.userid);

        Wonder_ResourceBean resourceBean = actionData.buyResPlan;
        if (resourceBean == null)
        {
            yield break;
        }
        Debug.Log(" ### ToSaleOtherRight ### 333");

        int changeCoin_Left = resourceBean.GetNeedResCostLeft();
        if (changeCoin_Left > 0)
        {
            Debug.Log(" ### ToSaleOtherRight ### 444");

            Wonder_AnimSales amimSales = new Wonder_AnimSales(
                monoBehaviour,
                playerData.userid,
                playerDataLeft.userid,
                changeCoin_Left,
                resourceBean.GetNeedResLeft(),
                null
            );
            amimSales.Play();

            yield return new WaitForSeconds(1.5f);

            Debug.Log(" ### ToSaleOtherRight ### 555");
            if (panelPlayer_Right != null)
            {
                Debug.Log(" ### ToSaleOtherRight ### 666");
                panelPlayer_Right.PlayAnimChangeCoin(changeCoin_Left);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    #endregion

    #region 会收益操作动画相关
    /// <summary>
    /// Runs the same checks as the two child coroutines to decide whether to dim the table and wait
    /// at all; the children check again before they animate.
    /// </summary>
    IEnumerator AnimToGainScoreOther(
        Wonder_ActionData actionDataOtherLeft,
        Wonder_ActionData actionDataOtherRight
    )
    {
        bool isPlayAnim = false;
        if(actionDataOtherLeft != null)
        {
            Wonder_PlayerData playerDataOtherLeft = Wonder_Game.Instance().GetPlayerDataByUserid(actionDataOtherLeft.userid);
            Wonder_PlayerData playerDataMe = Wonder_Game.Instance().GetRightPlayerDataByUserid(playerDataOtherLeft.userid);
            Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(playerDataMe.userid);
            if (actionDataOtherLeft.actionid == 1)
            {
                //建造时代卡牌
                Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(actionDataOtherLeft.eraCardid);

                // Era-card types 1 to 7 are checked against same-type rewards; tribe functions use
                // element type 8 below.
                if (eraCardData.type >= 1
                    && eraCardData.type <= 7
                    )
                {
                    // Asks the neighbour's data which of its rewards is triggered by this actor
                    // building this type.
                    Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataMe.GetRewardByElementType(actionDataOtherLeft.userid, eraCardData.type);
                    // A reward whose card is the one just built is not counted.
                    if (sameTypeReward != null
                        && sameTypeReward.eachWinScore > 0
                        && panelPlayer != null
                        && sameTypeReward.eraCardid != eraCardData.ID)
                    {
                        isPlayAnim = true;
                    }
                }
            }
            else if (actionDataOtherLeft.actionid == 2)
            {
                //建造部落功能模块
                Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataMe.GetRewardByElementType(actionDataOtherLeft.userid, 8);
                if (sameTypeReward != null
                    && sameTypeReward.eachWinScore > 0
                    && panelPlayer != null
                    )
                {
                    isPlayAnim = true;
                }
            }
        }

        if (actionDataOtherRight != null)
        {
            Wonder_PlayerData playerDataOtherRight = Wonder_Game.Instance().GetPlayerDataByUserid(actionDataOtherRight.userid);
            Wonder_PlayerData playerDataMe = Wonder_Game.Instance().GetLeftPlayerDataByUserid(playerDataOtherRight.userid);
            Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(playerDataMe.userid);
            if (actionDataOtherRight.actionid == 1)
            {
                //建造时代卡牌
                Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(actionDataOtherRight.eraCardid);

                if (eraCardData.type >= 1
                    && eraCardData.type <= 7
                    )
                {
                    Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataMe.GetRewardByElementType(actionDataOtherRight.userid, eraCardData.type);
                    if (sameTypeReward != null
                        && sameTypeReward.eachWinScore > 0
                        && panelPlayer != null
                        && sameTypeReward.eraCardid != eraCardData.ID)
                    {
                        isPlayAnim = true;
                    }
                }
            }
            else if (actionDataOtherRight.actionid == 2)
            {
                //建造部落功能模块
                Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataMe.GetRewardByElementType(actionDataOtherRight.userid, 8);
                if (sameTypeReward != null
                    && sameTypeReward.eachWinScore > 0
                    && panelPlayer != null
                    )
                {
                    isPlayAnim = true;
                }
            }
        }

        // If either side qualifies, both coroutines are started, and the one without a reward ends
        // without animating.
        if (isPlayAnim)
        {
            Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(false);
            yield return new WaitForSeconds(0.5f);

            monoBehaviour.StartCoroutine(ToGainScoreOtherLeft(actionDataOtherLeft));
            monoBehaviour.StartCoroutine(ToGainScoreOtherRight(actionDataOtherRight));

            // The tribe branch lasts 0.5 + 2 = 2.5 s, the same as this wait; the era branch also
            // waits for AnimUpdateCardsLightStart, so it can run past it.
            yield return new WaitForSeconds(2.5f);
        }
    }
    /// <summary>
    /// Shows the score that the outer-left player's build earns for the player on their right.
    /// </summary>
    IEnumerator ToGainScoreOtherLeft(Wonder_ActionData actionData)
    {
        Debug.Log(" ### ToGainScoreOtherLeft ### 111");
        if (actionData == null)
        {
            yield break;
        }
        Debug.Log(" ### ToGainScoreOtherLeft ### 222");

        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(actionData.userid);

        //找上家需要计算奖励的玩家
        Wonder_PlayerData playerDataRight = Wonder_Game.Instance().GetRightPlayerDataByUserid(playerData.userid);
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance().GetPanelPlayerByUserid(playerDataRight.userid);

        Debug.Log(" ### ToGainScoreOtherLeft ### 333");

        // Only builds (actions 1 and 2) can trigger a reward; other actions end here.
        if (actionData.actionid == 1)
        {
            //建造时代卡牌
            Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(actionData.eraCardid);

            if (eraCardData.type >= 1
                && eraCardData.type <= 7
                )
            {
                Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataRight.GetRewardByElementType(actionData.userid, eraCardData.type);
                if (sameTypeReward != null)
                {
                    if (sameTypeReward.eachWinScore > 0 
                        && panelPlayer_Left != null
                        && sameTypeReward.eraCardid != eraCardData.ID
                        )
                    {
                        // Highlights both the card just built and the neighbour's reward card, and
                        // waits until that highlight finishes.
                        yield return panelPlayer_Left.AnimUpdateCardsLightStart(
                            true,
                            new List<int>() { eraCardData.ID, sameTypeReward.eraCardid}
                        );

                        // Score change and info box are display only; the box is removed after two
                        // seconds.
                        panelPlayer_Left.PlayAnimChangeScore(sameTypeReward.eachWinScore);
                        panelPlayer_Left.ShowOtherInfo(eraCardData.type, sameTypeReward.eachWinScore);
                        yield return new WaitForSeconds(2f);
                        panelPlayer_Left.DismissOtherInfo();
                    }
                }
            }
        }
        else if (actionData.actionid == 2)
        {
            //建造部落功能模块
            Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataRight.GetRewardByElementType(actionData.userid, 8);
            if (sameTypeReward != null)
            {
                if (sameTypeReward.eachWinScore > 0 && panelPlayer_Left != null)
                {
                    // For a tribe function, lights the reward card and passes the neighbour's
                    // current function count in the second list.
                    panelPlayer_Left.PlayAnimUpdateAllImagesLight(
                        true,
                        new List<int>() { sameTypeReward.eraCardid },
                        new List<int>() { playerDataRight.functionList.Count },
                        0,
                        0,
                        0
                        );
                    // Brief pause after lighting, before the score shows.
                    yield return new WaitForSeconds(0.5f);

                    panelPlayer_Left.PlayAnimChangeScore(sameTypeReward.eachWinScore);
                    panelPlayer_Left.ShowOtherInfo(8, sameTypeReward.eachWinScore);
                    yield return new WaitForSeconds(2f);
                    panelPlayer_Left.DismissOtherInfo();
                }
            }
        }
    }
    /// <summary>
    /// Mirror of ToGainScoreOtherLeft for the outer-right player and the player on their left.
    /// </summary>
    IEnumerator ToGainScoreOtherRight(Wonder_ActionData actionData)
    {
        Debug.Log(" ### ToGainScoreOtherRight ### 111");
        if (actionData == null)
        {
            yield break;
        }
        Debug.Log(" ### ToGainScoreOtherRight ### 222");

        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(actionData.userid);

        //找上家需要计算奖励的玩家
        Wonder_PlayerData playerDataLeft = Wonder_Game.Instance().GetLeftPlayerDataByUserid(playerData.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance().GetPanelPlayerByUserid(playerDataLeft.userid);

        Debug.Log(" ### ToGainScoreOtherRight ### 333");

        if (actionData.actionid == 1)
        {
            //建造时代卡牌
            Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(actionData.eraCardid);

            if (eraCardData.type >= 1
                && eraCardData.type <= 7
                )
            {
                Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataLeft.GetRewardByElementType(actionData.userid, eraCardData.type);
                if (sameTypeReward != null)
                {
                    if (sameTypeReward.eachWinScore > 0 
                        && panelPlayer_Right != null
                        && sameTypeReward.eraCardid != eraCardData.ID
                        )
                    {
                        yield return panelPlayer_Right.AnimUpdateCardsLightStart(
                            true,
                            new List<int>() { eraCardData.ID, sameTypeReward.eraCardid }
                        );

                        panelPlayer_Right.PlayAnimChangeScore(sameTypeReward.eachWinScore);
                        panelPlayer_Right.ShowOtherInfo(eraCardData.type, sameTypeReward.eachWinScore);
                        yield return new WaitForSeconds(2f);
                        panelPlayer_Right.DismissOtherInfo();
                    }
                }
            }
        }
        else if (actionData.actionid == 2)
        {
            //建造部落功能模块
            Wonder_EraCard_Data.SameTypeReward sameTypeReward = playerDataLeft.GetRewardByElementType(actionData.userid, 8);
            if (sameTypeReward != null)
            {
                if (sameTypeReward.eachWinScore > 0 && panelPlayer_Right != null)
                {
                    panelPlayer_Right.PlayAnimUpdateAllImagesLight(
                        true,
                        new List<int>() { sameTypeReward.eraCardid },
                        new List<int>() { playerDataLeft.functionList.Count },
                        0,
                        0,
                        0
                        );
                    yield return new WaitForSeconds(0.5f);

                    panelPlayer_Right.PlayAnimChangeScore(sameTypeReward.eachWinScore);
                    panelPlayer_Right.ShowOtherInfo(8, sameTypeReward.eachWinScore);
                    yield return new WaitForSeconds(2f);
                    panelPlayer_Right.DismissOtherInfo();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Returns the action stored under this userid, or null when there is none, which ToAction
    /// treats as nothing to play.
    /// </summary>
    public Wonder_ActionData GetActionData(int userid)
    {
        //当前玩家的操作
        Wonder_ActionData actionData = null;
        if (allActionDataDict.ContainsKey(userid.ToString()))
        {
            actionData = allActionDataDict[userid.ToString()];
        }

        return actionData;
    }

    //获取当前玩家的左边玩家其它玩家的操作
    public Wonder_ActionData GetOtherLeftActionData(int userid_left)
    {
        // The argument is the left seat's userid, so this is the player one further left; the
        // result is used without a null check.
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid_left);

        //当前玩家的上一个玩家的操作
        Wonder_ActionData actionData = null;
        if (allActionDataDict.ContainsKey(playerData.userid.ToString()))
        {
            actionData = allActionDataDict[playerData.userid.ToString()];
        }
        return actionData;
    }
    public Wonder_ActionData GetOtherRightActionData(int userid_right)
    {
        // Mirror of GetOtherLeftActionData: the player one further right of the right seat.
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid_right);
        Wonder_ActionData actionData = null;
        if (allActionDataDict.ContainsKey(playerData.userid.ToString()))
        {
            actionData = allActionDataDict[playerData.userid.ToString()];
        }
        return actionData;
    }

    /// <summary>
    /// The three callbacks below are given to the animation objects and do nothing when invoked.
    /// </summary>
    public void OnAnimBuildEraCard(Wonder_ActionData actionData)
    {
    }
    public void OnAnimBuildTribeCard(Wonder_ActionData actionData)
    {
    }
    public void OnAnimAbandonCard(int userid, int eraCardid)
    {
    }

    /// <summary>
    /// Last step of AnimStart: passes the dictionary, whose player effects ToAction has already
    /// applied, to the listener.
    /// </summary>
    void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(allActionDataDict);
        }
    }
}
