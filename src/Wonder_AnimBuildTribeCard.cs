/*
 * Plays the sequence shown when a player builds the next stage of their tribe card, run as a
 * coroutine on the MonoBehaviour passed in. Play starts AnimStart, which flashes an effect over
 * the newly filled function slot. It then settles any coins paid to the left and right neighbours,
 * starting a Wonder_AnimSales flight per paid neighbour, and animates the coin, score and science
 * rewards of the built function. Last, it lets each player in allActionDataDict score a matching
 * Guilds reward. Every phase ends on a fixed WaitForSeconds, so the steps run strictly in order,
 * and eventOnAnimFinish gets the original action data after the last one.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Nothing runs until Play is called; the constructor only copies userid and buyResPlan out of
/// actionData so the coroutine can read them directly.
/// </summary>
public class Wonder_AnimBuildTribeCard
{
    /// <summary>
    /// Raised with the same action data given to the constructor, after every phase including the
    /// Guilds rewards has played.
    /// </summary>
    public delegate void EventOnAnimFinish(Wonder_ActionData actionData);
    public EventOnAnimFinish eventOnAnimFinish;
    public float costTime;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private Wonder_ActionData actionData;
    private Wonder_ResourceBean buyResPlan;

    /// <summary>
    /// All players' actions for the same step, keyed by string; only each entry's userid is read,
    /// to find who earns a Guilds reward from this build.
    /// </summary>
    private Dictionary<string, Wonder_ActionData> allActionDataDict;

    public Wonder_AnimBuildTribeCard(MonoBehaviour monoBehaviour, Wonder_ActionData actionData,
                                    Dictionary<string, Wonder_ActionData> allActionDataDict, 
                                    EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.eventOnAnimFinish = eventOnAnimFinish;

        this.actionData = actionData;
        this.allActionDataDict = allActionDataDict;
        this.userid = actionData.userid;
        this.buyResPlan = actionData.buyResPlan;

        costTime = 4;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    /// <summary>
    /// functionList.Count is taken as the number of functions already built, so the new function
    /// sits at index Count - 1 both in the card's functionList and among the Function children.
    /// Count is also the slot number to light. E.g. after building the second stage, Count is 2,
    /// index 1 is read and slot 2 is lit. The list must already hold the new build, so it cannot be
    /// empty.
    /// </summary>
    public IEnumerator AnimStart()
    {
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        Wonder_TribeCard_Data tribeCardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);
        Wonder_TribeCard_Data.Function function = tribeCardData.functionList[playerData.functionList.Count - 1];

        Wonder_PlayerData playerData_Current = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        // The neighbours' data must exist because their userid is read below, but their panels may
        // be null when they are not shown.
        Wonder_PlayerData playerData_Left = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        Wonder_PlayerData playerData_Right = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);

        Wonder_PanelPlayer panelPlayer_Current = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance().GetPanelPlayerByUserid(playerData_Left.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance().GetPanelPlayerByUserid(playerData_Right.userid);
        // When the builder has no panel the coroutine ends here, before anything is spawned or
        // paid, and the finish callback is not raised.
        if (panelPlayer_Current == null) yield break;

        // The effect is parented to the GameObject named Canvas and multiplied by its localScale
        // so it matches the size of the scaled UI.
        Transform transCanvasRoot = GameObject.Find("Canvas").transform;

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_tribe_upgrade_success");
        Image functionImage = panelPlayer_Current.transTribe.Find("Function").GetChild(playerData.functionList.Count - 1).GetComponent<Image>();

        // The effect prefab is chosen per userid and placed over the new function's image, then
        // looped for the 2-second wait below.
        GameObject objectAnimEraAppear = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetAnimEraAppear(userid));
        objectAnimEraAppear.transform.SetParent(transCanvasRoot);
        objectAnimEraAppear.transform.position = functionImage.transform.position;
        objectAnimEraAppear.transform.localScale = Vector3.Scale(objectAnimEraAppear.transform.localScale, transCanvasRoot.localScale);
        Wonder_Anim_Frame animFrame = objectAnimEraAppear.transform.GetComponent<Wonder_Anim_Frame>();
        animFrame.play_loop();

        if (panelPlayer_Current != null)
        {
            // The builder's panel is called with true, no era cards and only the new function
            // slot; the neighbours' panels are called with false.
            panelPlayer_Current.PlayAnimUpdateAllImagesLight(true, new List<int>() { }, new List<int>() { playerData.functionList.Count });
        }
        if (panelPlayer_Left != null)
        {
            panelPlayer_Left.PlayAnimUpdateAllImagesLight(false);
        }
        if (panelPlayer_Right != null)
        {
            panelPlayer_Right.PlayAnimUpdateAllImagesLight(false);
        }
        yield return new WaitForSeconds(2);

        animFrame.stop_anim();
        GameObject.Destroy(objectAnimEraAppear);
        // The panel's functions are refreshed only after the flash has been destroyed.
        panelPlayer_Current.UpdateFunctions();

        int changeCoinNum = 0;
        int changeCoin_Left = 0;
        int changeCoin_Right = 0;

        Debug.Log("-- 交易 11 -- userid:" + userid + " (buyResPlan != null)" + (buyResPlan != null));
        // The builder loses the sum of what was paid to both neighbours. E.g. 2 paid left and 1
        // paid right give changeCoin_Left 2, changeCoin_Right 1 and changeCoinNum -3.
        if (buyResPlan != null)
        {
            changeCoin_Left += buyResPlan.GetNeedResCostLeft();
            changeCoin_Right += buyResPlan.GetNeedResCostRight();
            changeCoinNum += -(changeCoin_Left + changeCoin_Right);
        }
        Debug.Log("-- 交易 22 -- userid:" + userid + " changeCoin_Left:" + changeCoin_Left + " changeCoin_Right:" + changeCoin_Right + " changeCoin_Current:" + changeCoinNum);
        // With no purchase, or costs that total zero, the whole coin phase and its 2.5 seconds of
        // waits are skipped.
        if (changeCoinNum != 0)
        {
            if (panelPlayer_Current != null)
            {
                panelPlayer_Current.PlayAnimChangeCoin(changeCoinNum);
            }

            if (buyResPlan != null)
            {
                // Each paid neighbour with a shown panel gets its own sales flight, started with
                // no callback so the flights run alongside this coroutine. The 1.5-second wait
                // matches their flight time, so neighbours are credited as the coins land.
                if (changeCoin_Left > 0 && panelPlayer_Left != null)
                {
                    new Wonder_AnimSales(monoBehaviour, userid, playerData_Left.userid, changeCoin_Left, buyResPlan.GetNeedResLeft(), null).Play();
                }
                if (changeCoin_Right > 0 && panelPlayer_Right != null)
                {
                    new Wonder_AnimSales(monoBehaviour, userid, playerData_Right.userid, changeCoin_Right, buyResPlan.GetNeedResRight(), null).Play();
                }
                yield return new WaitForSeconds(1.5f);
                // A shown neighbour is given PlayAnimChangeCoin even when their own amount is 0.
                if (panelPlayer_Left != null)
                {
                    panelPlayer_Left.PlayAnimChangeCoin(changeCoin_Left);
                }
                if (panelPlayer_Right != null)
                {
                    panelPlayer_Right.PlayAnimChangeCoin(changeCoin_Right);
                }
                yield return new WaitForSeconds(1);
            }
        }

        // isAni records whether any reward animation started, so a single 2-second wait covers all
        // of them instead of one wait per reward.
        bool isAni = false;
        if(function.worth.coin != 0)
        {
            panelPlayer_Current.PlayAnimChangeCoin(function.worth.coin);
            isAni = true;
        }

        if (function.worth.realScore != 0)
        {
            panelPlayer_Current.PlayAnimChangeScore(function.worth.realScore);
            isAni = true;
        }

        // Skill 5 lights the player's Science era cards, plus card 347 when it appears in their
        // type-7 list, then animates the score the skill adds.
        if (function.worth.skillData.skillid == 5)
        {
            List<int> greenCardList = playerData_Current.GetSameTypeEraCardList((int)Wonder_EraCard_Data.ElementType.Science);
            if (playerData_Current.GetSameTypeEraCardList(7).Contains(347))
            {
                greenCardList.Add(347);                
            }

            panelPlayer_Current.PlayAnimUpdateAllImagesLight(true, greenCardList, new List<int>() { playerData.functionList.Count });
            yield return new WaitForSeconds(0.5f);

            int changeScore = GetScienceChangedScore(playerData_Current);
            panelPlayer_Current.PlayAnimChangeScore(changeScore);
            isAni = true;
        }

        if (isAni)
        {
            yield return new WaitForSeconds(2);
        }

        // Each rewarded player plays in turn, adding 2.5 seconds apiece. elementScore is raised
        // only inside this branch, so a player whose panel is null gets neither the animation nor
        // the score.
        foreach (string key in allActionDataDict.Keys)
        {
            Wonder_ActionData otherActionData = allActionDataDict[key];
            Wonder_PlayerData tempPlayerData = Wonder_Game.Instance().GetPlayerDataByUserid(otherActionData.userid);
            Wonder_PanelPlayer tempPanelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(otherActionData.userid);

            Wonder_EraCard_Data.SameTypeReward sameTypeReward = tempPlayerData.GetRewardByElementType(userid, (int)Wonder_EraCard_Data.ElementType.Guilds);
            if (sameTypeReward != null && sameTypeReward.eachWinScore > 0 && tempPanelPlayer != null)
            {
                tempPanelPlayer.PlayAnimUpdateAllImagesLight(true, 
                    new List<int>() { sameTypeReward.eraCardid }, 
                    new List<int>() { playerData.functionList.Count });
                yield return new WaitForSeconds(0.5f);

                tempPanelPlayer.PlayAnimChangeScore(sameTypeReward.eachWinScore);
                tempPlayerData.scoreSet.elementScore += sameTypeReward.eachWinScore;
                yield return new WaitForSeconds(2);
            }
        }

        OnAnimFinish();
    }

    /// <summary>
    /// Returns the points the science skill adds. The Science score is computed once with orNum
    /// counting card 347 in the type-7 list and skill 5 in skillDataDict, and again with one less,
    /// and the difference is returned. E.g. with the skill but no card 347, orNum is 1 and then 0,
    /// giving score(cards, 1) - score(cards, 0). Card 347 counts only through orNum and is not
    /// added to the list.
    /// </summary>
    private int GetScienceChangedScore(Wonder_PlayerData playerData)
    {
        int orNum = 0;
        List<int> greenCardList = new List<int>();
        greenCardList.AddRange(playerData.GetSameTypeEraCardList((int)Wonder_EraCard_Data.ElementType.Science));
        if (playerData.GetSameTypeEraCardList(7).Contains(347))
        {
            orNum++;
        }

        if (playerData.skillDataDict.ContainsKey(5.ToString()))
        {
            orNum++;
        }

        int afterScore = Wonder_CalculateHelper.CalculateScore_Science(greenCardList, orNum);

        Debug.Log(" %%% afterScore:" + afterScore + " greenCardList.ToString:" + greenCardList.Count + " orNum:" + orNum);

        orNum -= 1;
        int beforeScore = Wonder_CalculateHelper.CalculateScore_Science(greenCardList, orNum);

        Debug.Log(" %%% beforeScore:" + beforeScore + " greenCardList.ToString:" + greenCardList.Count + " orNum:" + orNum);

        Debug.Log(" %%% (afterScore - beforeScore):" + (afterScore - beforeScore));

        return (afterScore - beforeScore);
    }

    /// <summary>
    /// The null check lets the sequence run with no listener attached.
    /// </summary>
    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(actionData);
        }
    }
}
