/*
 * Drives the panel where the local player picks one of the offered era cards. The player then
 * builds it, upgrades the tribe function with it, discards it, or builds it free through a skill.
 * InitToShow fills the fixed card slots, caches the player data and button labels, and selects the
 * first card. OnSelectedCard refreshes the chain preview and, through ShowButtonNotices,
 * recomputes buildResult and functionResult. The click handlers reuse those cached results and
 * selectedIndex, so a card must be selected before any handler runs. Confirmed actions go either
 * to OnSelectComplete, which sends them through NetManager, or to a build notice panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wonder_PanelSelectEraCard : MonoBehaviour
{
    /// <summary>
    /// Fixed card slots: slot i shows toSelectEraCardids[i], and slots past the end of the list are
    /// hidden.
    /// </summary>
    public Transform[] transEraCards;
    public Transform transCards;
    public Transform transButtons;
    public Transform transBtnDisplay;
    public Transform transChainCard;

    /// <summary>
    /// Cached in InitToShow; ShowButtonNotices then writes the price or the refusal reason for each
    /// button into them.
    /// </summary>
    private Text textBtnBuild;
    private Text textBtnFunction;

    /// <summary>
    /// Offered card ids; each index matches a transEraCards slot and selectedIndex.
    /// </summary>
    public List<int> toSelectEraCardids;

    private int selectedIndex = 0;

    /// <summary>
    /// When true, the build, upgrade and discard actions carry skillid 2, and OnSelectComplete
    /// sends a skill message instead of a plain action.
    /// </summary>
    private bool isSkill;

    /// <summary>
    /// Tracks whether the cards and buttons are on screen; OnClickDisplay flips it to choose
    /// between sliding in and sliding out.
    /// </summary>
    private bool isDisplay = true;

    /// <summary>
    /// Results of the last ShowButtonNotices call for the selected card; the build and upgrade
    /// handlers reuse them without recomputing.
    /// </summary>
    private Wonder_BuildConditionsResult buildResult, functionResult;

    private Wonder_ActionData toSendAction;

    private Wonder_PlayerData playerData;

    private string chainNames = "";//记录显示连锁卡牌

    /// <summary>
    /// 初始化使用卡牌界面
    /// 设置可选的卡牌
    /// 初始化界面元素内容
    /// </summary>
    public void InitToShow(List<int> toSelectEraCardids, bool isSkill)
    {
        this.isSkill = isSkill;
        // playerData is the local player's data and must be set before Display and OnSelectedCard,
        // which read its skills, functions and coins.
        playerData = Wonder_Game.Instance().GetPlayerDataByUserid(Wonder_Game.Instance().GetMasterUserid());
        this.toSelectEraCardids = toSelectEraCardids;
        for (int i = 0; i < transEraCards.Length; i++)
        {
            // Only the first toSelectEraCardids.Count slots are filled; ids beyond the number of
            // slots get no slot.
            if( i < toSelectEraCardids.Count)
            {
                transEraCards[i].Find("Image").GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(toSelectEraCardids[i]);
                transEraCards[i].gameObject.SetActive(true);
                Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[i]);
                int[] chianTag = cardData.worth.chainTagID;
                transEraCards[i].Find("Name/Text").GetComponent<Text>().text = cardData.name;
                transEraCards[i].Find("Chain").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
            }
            else
            {
                transEraCards[i].gameObject.SetActive(false);
            }
        }

        // The labels are looked up before OnSelectedCard runs, because ShowButtonNotices writes
        // into them.
        textBtnBuild = transButtons.Find("BtnBuild/Text").GetComponent<Text>();
        textBtnFunction = transButtons.Find("BtnFunction/Text").GetComponent<Text>();

        gameObject.SetActive(true);

        // Display(true) forces the chain panel on, so it runs before OnSelectedCard;
        // VisiblePreviewCard then sets the panel for the first card.
        Display(true);
        OnSelectedCard(0);
        Show();
    }

    public void AnimToShow(List<int> toSelectEraCardids, bool isSkill = false)
    {
        // Sets up the content first, then plays the sound and starts the slide-in from the hidden
        // positions.
        InitToShow(toSelectEraCardids, isSkill);
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_display");
        StartCoroutine(AnimCardsMoveIn());
    }

    public IEnumerator AnimCardsMoveIn()
    {
        // The cards start at y 570 and the buttons at y -590. Both then slide over 0.25 seconds to
        // their shown positions, 199 and -190.
        transCards.GetComponent<RectTransform>().localPosition = new Vector3(0, 570, 0);
        transButtons.GetComponent<RectTransform>().localPosition = new Vector3(434, -590, 0);
        transCards.DOLocalMove(new Vector3(0, 199, 0), 0.25f);
        transButtons.DOLocalMove(new Vector3(434, -190f, 0), 0.25f);
        transBtnDisplay.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().btnDisplay[1];
        // The chain panel is shown only if the last VisiblePreviewCard call found at least one
        // chain name.
        transChainCard.gameObject.SetActive(chainNames == "" ? false : true);
        // Waits as long as the tweens last, so a caller that yields on this coroutine resumes when
        // the move ends.
        yield return new WaitForSeconds(0.25f);
    }

    public IEnumerator AnimCardsMoveOut()
    {
        // Mirrors AnimCardsMoveIn: snaps to the shown positions and slides back out to 570 and
        // -590. It also rotates the display button back and restores its first sprite.
        transCards.GetComponent<RectTransform>().localPosition = new Vector3(0, 199, 0);
        transButtons.GetComponent<RectTransform>().localPosition = new Vector3(434, -190f, 0);
        transCards.DOLocalMove(new Vector3(0, 570, 0), 0.25f);
        transButtons.DOLocalMove(new Vector3(434, -590f, 0), 0.25f);

        transBtnDisplay.DOLocalRotate(new Vector3(0f, 0f, 0), 0.25f);
        transBtnDisplay.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().btnDisplay[0];
        transChainCard.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.25f);
    }


    private void ShowButtonNotices(int cardid)
    {
        // Recomputes the build check for the selected card; OnClickBuildEraCard later reads this
        // result.
        buildResult = Wonder_Game.Instance().BuildConditions(cardid, Wonder_Game.Instance().GetMasterUserid());
        Debug.Log(" ### ShowButtonNotices toSelectEraCardids.Count:" + toSelectEraCardids.Count);
        if (buildResult.canTake)
        {
            // A chain build is labelled free in green, whatever totalCost holds.
            if (buildResult.isChain)
            {
                textBtnBuild.text = "连锁免费";
                textBtnBuild.color = new Color32(0, 255, 12, 255);
                textBtnBuild.transform.GetComponent<Outline>().effectColor = new Color32(0, 255, 12, 255);
            }
            else
            {
                // Otherwise the label is green when the cost is 0, and yellow with the coin cost
                // when it is not.
                bool isFree = buildResult.totalCost == 0;
                textBtnBuild.text = isFree ? "免费" : "-" + buildResult.totalCost.ToString() + "金";
                textBtnBuild.color = isFree ? new Color32(0, 255, 12, 255) : new Color32(247, 255, 0, 255);
                textBtnBuild.transform.GetComponent<Outline>().effectColor = isFree ? new Color32(0, 255, 12, 255) : new Color32(247, 255, 0, 255);
                
            }
        }
        else
        {
            // When the card cannot be taken, the reason is picked in order: a minLackResCost of -1
            // first, then a cost above the player's coins, then a general refusal; all three are
            // red. Example: totalCost 5 with 3 coins shows the cost in red.
            if (buildResult.minLackResCost == -1)
            {
                textBtnBuild.text = "资源不足";
            }
            else if (buildResult.totalCost > playerData.coin)
            {
                textBtnBuild.text = "-" + buildResult.totalCost.ToString() + "金";
            }
            else
            {
                textBtnBuild.text = "无法建造";
            }
            textBtnBuild.color = new Color32(255, 0, 0, 255);
            textBtnBuild.transform.GetComponent<Outline>().effectColor = new Color32(255, 0, 0, 255);
        }

        Wonder_TribeCard_Data tribeCardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);
        // An upgrade is possible only while fewer functions are built than the tribe card lists.
        // functionResult is refreshed only in that case; otherwise the label shows the full-level
        // text.
        if (playerData.functionList.Count < tribeCardData.functionList.Count)
        {
            functionResult = Wonder_Game.Instance().BuildFunction(Wonder_Game.Instance().GetMasterUserid());
            if (functionResult.canTake)
            {
                bool isFree = functionResult.totalCost == 0;
                textBtnFunction.text = isFree ? "免费" : "-" + functionResult.totalCost.ToString() + "金";
                textBtnFunction.color = isFree ? new Color32(0, 255, 12, 255) : new Color32(247, 255, 0, 255);
                textBtnFunction.transform.GetComponent<Outline>().effectColor = isFree ? new Color32(0, 255, 12, 255) : new Color32(247, 255, 0, 255);
            }
            else
            {
                if (functionResult.minLackResCost == -1)
                {
                    textBtnFunction.text = "资源不足";
                }
                else if (functionResult.totalCost > playerData.coin)
                {
                    textBtnFunction.text = "-" + functionResult.totalCost.ToString() + "金";
                }
                else
                {
                    textBtnFunction.text = "无法升级";
                }
                textBtnFunction.color = new Color32(255, 0, 0, 255);
                textBtnFunction.transform.GetComponent<Outline>().effectColor = new Color32(255, 0, 0, 255);
            }
        }
        else
        {
            textBtnFunction.text = "等级已满";
            textBtnFunction.color = new Color32(255, 0, 0, 255);
            textBtnFunction.transform.GetComponent<Outline>().effectColor = new Color32(255, 0, 0, 255);
        }
    }


    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickCard(int index)
    {
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_2");
        OnSelectedCard(index);
    }

    public void OnSelectedCard(int index)
    {
        // The index is stored first so that every later step, and every handler, reads the newly
        // selected card.
        selectedIndex = index;
        
        for (int i = 0; i < transEraCards.Length; i++)
        {
            transEraCards[i].Find("SelectedFlag").gameObject.SetActive(i == index ? true : false);
        }
        // Chain markers are recomputed for every filled slot.
        for (int i = 0; i < transEraCards.Length; i++)
        {
            if(i < toSelectEraCardids.Count)
            {
                int[] chianTag = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[i]).worth.chainTagID;
                transEraCards[i].Find("Chain").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
            }
        }

        Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[index]);
        // Both the preview and the button labels are refreshed for the new card, which keeps
        // buildResult and functionResult in step with selectedIndex.
        VisiblePreviewCard(cardData.ID, true);
        ShowButtonNotices(cardData.ID);
    }

    public void OnClickBuildEraCard()
    {
        // Watch and replay modes ignore the button entirely.
        if(Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        // During the tutorial each listed guide step accepts one action on one card. A matching
        // card id finishes the step; any other choice shows a hint. In every listed step the
        // method returns before any action is built or sent.
        if(Wonder_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_5))
            {
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_6))
            {
                if (toSelectEraCardids[selectedIndex] == 143)
                {
                    Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_6);
                }
                else
                {
                    CommonFunc.ShowMessage("请选择农田建造", 0.0f);
                }
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_8))
            {
                if (toSelectEraCardids[selectedIndex] == 136)
                {
                    Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_8);
                }
                else
                {
                    CommonFunc.ShowMessage("请选择哨所建造", 0.0f);
                }
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_10))
            {
                CommonFunc.ShowMessage("请选择药铺弃掉", 0.0f);
                return;
            }
            if(Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_12))
            {
                CommonFunc.ShowMessage("请选择观音庙升级", 0.0f);
                return;
            }
        }
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_1");
        int userId = Wonder_Game.Instance().GetMasterUserid();
        Wonder_ActionData actionData = new Wonder_ActionData();
        actionData.userid = userId;
        // actionid 1 is the value this build button sends; isSkill switches skillid between 2 and
        // 0.
        actionData.actionid = 1;
        actionData.eraCardid = toSelectEraCardids[selectedIndex];
        actionData.skillid = isSkill ? 2 : 0;
        actionData.isChain = buildResult.isChain;
        Debug.Log(" ### OnClickBuildEraCard ### toSelectEraCardids.Count:" + toSelectEraCardids.Count);
        // If building is allowed but resources must be bought (minLackResCost > 0), the action
        // goes to a notice panel: panelBuildNotice for more than one purchase plan,
        // panelBuildNotice2 otherwise. With nothing to buy, it goes straight to OnSelectComplete.
        if (buildResult.canTake)
        {
            if (buildResult.minLackResCost > 0)
            {
                if (buildResult.allBuyResPlans != null && buildResult.allBuyResPlans.Count > 1)
                {
                    Wonder_Game.Instance().panelBuildNotice.Show(actionData, buildResult);
                }
                else
                {
                    Wonder_Game.Instance().panelBuildNotice2.Show(actionData, buildResult);
                }
            }
            else
            {
                OnSelectComplete(actionData);
            }
        }
        else
        {
            CommonFunc.ShowMessage("对不起，无法建造", 0.0f);
        }
    }

    /// <summary>
    /// Builds the selected card through the free-build skill. It sends skillid 1 directly, with no
    /// buildResult check and no notice panel, and always as a plain action message whatever isSkill
    /// holds.
    /// </summary>
    public void OnClickFreeSkillBuildEraCard()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_1");
        int userId = Wonder_Game.Instance().GetMasterUserid();
        Wonder_ActionData actionData = new Wonder_ActionData();
        actionData.userid = userId;
        actionData.actionid = 1;
        actionData.eraCardid = toSelectEraCardids[selectedIndex];
        actionData.skillid = 1;

        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userId);
        // This path does not go through OnSelectComplete, so it repeats the same duplicate-card
        // check.
        if (actionData.actionid == 1 && playerData.ContainEraCard(actionData.eraCardid))
        {
            CommonFunc.ShowMessage("已经存在一张相同卡牌啦", 0.0f);
            return;
        }
        NetManager.Instance().netSendMsg.wonder.SendPlayerActionComplete(actionData);
        // After sending, the cards and buttons are hidden through Display(false).
        Display(false);
        return;
    }

    public void OnClickBuildTribeCard()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        if (Wonder_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_5))
            {
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_6))
            {
                CommonFunc.ShowMessage("请选择农田建造", 0.0f);
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_8))
            {
                CommonFunc.ShowMessage("请选择哨所建造", 0.0f);
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_10))
            {
                CommonFunc.ShowMessage("请选择药铺弃掉", 0.0f);
                return;
            }
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_12))
            {
                if (toSelectEraCardids[selectedIndex] == 142)
                {
                    Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_12);
                }
                else
                {
                    CommonFunc.ShowMessage("请选择观音庙", 0.0f);
                }
                return;
            }
        }
        Debug.Log(" ### OnClickBuildTribeCard ### ");
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_1");
        int userId = Wonder_Game.Instance().GetMasterUserid();
        Wonder_ActionData actionData = new Wonder_ActionData();
        actionData.userid = userId;
        actionData.actionid = 2;
        actionData.eraCardid = toSelectEraCardids[selectedIndex];
        // The requested function level is the next one: with 2 functions built, functionid is 3.
        actionData.functionid = playerData.functionList.Count + 1;//升级功能的ID
        actionData.skillid = isSkill?2:0;
        
        Wonder_TribeCard_Data tribeCardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);
        // Same limit as in ShowButtonNotices, written as count + 1 <= total. When it holds,
        // functionResult was refreshed for the current selection.
        if (playerData.functionList.Count + 1 <= tribeCardData.functionList.Count)
        {
            // Routing for buying resources is the same as in OnClickBuildEraCard, but it uses
            // functionResult.
            if (functionResult.canTake)
            {
                if (functionResult.minLackResCost > 0)
                {
                    if (functionResult.allBuyResPlans != null && functionResult.allBuyResPlans.Count > 1)
                    {
                        Wonder_Game.Instance().panelBuildNotice.Show(actionData, functionResult);
                    }
                    else
                    {
                        Wonder_Game.Instance().panelBuildNotice2.Show(actionData, functionResult);
                    }
                }
                else
                {
                    OnSelectComplete(actionData);
                }
            }
            else
            {
                CommonFunc.ShowMessage("对不起，无法建造", 0.0f);
            }
        }
        else
        {
            CommonFunc.ShowMessage("已升至满级", 0.0f);
            return;
        }
    }

    public void OnClickAbandon()
    {
        Debug.Log(" ### OnClickAbandon ### ");
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        // In the tutorial, discarding completes only STEP_10, and only on its expected card.
        // Outside the tutorial no cost check is needed, so the discard goes straight to
        // OnSelectComplete with actionid 3.
        if(Wonder_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            if(Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_5))
            {
                return;
            }
            if(Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_6))
            {
                CommonFunc.ShowMessage("请选择农田建造", 0.0f);
                return;
            }
            if(Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_8))
            {
                CommonFunc.ShowMessage("请选择哨所建造", 0.0f);
                return;
            }
            if(Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_10))
            {
                if(toSelectEraCardids[selectedIndex] == 131)
                {
                    Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_10);
                }
                else
                {
                    CommonFunc.ShowMessage("请选择药铺", 0.0f);
                }
                return;
            }
            if(Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_12))
            {
                CommonFunc.ShowMessage("请选择观音庙升级", 0.0f);
                return;
            }
        }
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_1");
        int userId = Wonder_Game.Instance().GetMasterUserid();
        Wonder_ActionData actionData = new Wonder_ActionData();
        actionData.userid = userId;
        actionData.actionid = 3;
        actionData.eraCardid = toSelectEraCardids[selectedIndex];
        actionData.skillid = isSkill ? 2 : 0;
        OnSelectComplete(actionData);
    }

    public void OnClickCardName(int index)
    {
        OnSelectedCard(index);
    }

    public void OnClickChainCardName(int index)
    {
        // index picks one chain tag of the selected card, and the preview switches to the card
        // that tag points to; selectedIndex and the button labels still describe the selected
        // card.
        int[] chainids = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[selectedIndex]).worth.chainTagID;
        Wonder_EraCard_Data sendCardData = Wonder_EraCardHelper.Instance().GetCardDataByChainCardID(chainids[index]);
        VisiblePreviewCard(sendCardData.ID, true);
    }

    /// <summary>
    /// Same chain preview as in the see-cards panel, but the joined names are kept in chainNames so
    /// AnimCardsMoveIn can tell whether the chain panel has content; chainNames is reset on every
    /// call.
    /// </summary>
    public void VisiblePreviewCard(int cardid, bool isVisible)
    {
        Wonder_EraCard_Data sendCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
        int[] chianTag = sendCardData.worth.chainTagID;
        transChainCard.Find("ChainTitle").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
        transChainCard.Find("ChainName").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
        transChainCard.gameObject.SetActive(chianTag != null && chianTag[0] > -1);
        this.chainNames = "";
        if (chianTag != null && chianTag.Length > 0)
        {
            for (int j = 0; j < chianTag.Length; j++)
            {
                if (chianTag[j] > -1)
                {
                    string chainName = Wonder_EraCardHelper.Instance().GetCardDataByChainCardID(chianTag[j]).name;
                    this.chainNames += j == 0 ? chainName : "、" + chainName;
                }
            }
            if (!this.chainNames.Equals(""))
            {
                transChainCard.Find("ChainName").GetComponent<Text>().text = this.chainNames;
            }
        }
    }

    public void Display(bool isDisplay)
    {
        this.isDisplay = isDisplay;
        // The chain panel is switched on whenever the cards are displayed, whatever the selected
        // card; InitToShow corrects it afterwards through OnSelectedCard.
        transCards.gameObject.SetActive(isDisplay);
        transButtons.gameObject.SetActive(isDisplay);
        transChainCard.gameObject.SetActive(isDisplay);
        int eraAge = Wonder_Game.Instance().GetTableData().eraAge;
        bool hasFreeAbility = false;
        // The free button shows only when the cards are displayed and the player has a skill with
        // skillid 1 whose entry for the current era age equals 1.
        if(playerData.skillDataDict != null && playerData.skillDataDict.Count > 0)
        {
            foreach(string key in playerData.skillDataDict.Keys)
            {
                Wonder_SkillData playerSkillData = playerData.skillDataDict[key];
                if(playerSkillData.skillid == 1 && playerSkillData.skillEraAgeNumDict != null && playerSkillData.skillEraAgeNumDict[eraAge.ToString()] == 1)
                {
                    hasFreeAbility = true;
                    break;
                }
            }
        }
        //免费按钮
        transButtons.Find("BtnBuild/BtnFree").gameObject.SetActive(hasFreeAbility ? isDisplay : false);
    }

    public void OnClickDisplay()
    {
        Wonder_AudioManager.Instance.PlayClickAudioSource("music_click_display");
        // Only the slide animation changes here; Display is not called, so the objects stay active
        // and the free button keeps its state.
        isDisplay = !isDisplay;
        if (isDisplay)
        {
            StartCoroutine(AnimCardsMoveIn());
        }
        else
        {
            StartCoroutine(AnimCardsMoveOut());
        }
    }

    public void OnSelectComplete(Wonder_ActionData actionData)
    {
        int userId = Wonder_Game.Instance().GetMasterUserid();
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userId);
        // A build (actionid 1) is refused when the player already holds this card id; other
        // actions skip this check.
        if (actionData.actionid == 1 && playerData.ContainEraCard(actionData.eraCardid))
        {
            CommonFunc.ShowMessage("已经存在一张相同卡牌啦", 0.0f);
            return;
        }
        // isSkill chooses which message goes out; both send the same action data.
        if (isSkill)
        {
            NetManager.Instance().netSendMsg.wonder.SendPlayerSkillComplete(actionData);
        }
        else
        {
            NetManager.Instance().netSendMsg.wonder.SendPlayerActionComplete(actionData);
        }
    }
}
