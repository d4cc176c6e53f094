/*
 * Shows a confirmation panel before a build or upgrade action, listing the resources that must be
 * bought from the left and right sides and what each side costs. Show stores the action data and
 * build result in fields that the click handlers later read, so Show must run before either button
 * is used. Confirm copies the first purchase plan into the action data and passes it to the
 * era-card selection panel. Both buttons ignore clicks in Watch and Replay modes, and tutorial
 * guide step 8 takes over the clicks at that point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Wonder_PanelBuildNotice2 : MonoBehaviour
{
    public Text textTittle;
    public Text textDetail_1;
    public Text textDetail_2;

    public Text textRowCost;
    public Transform tansRowResource;

    /// <summary>
    /// Set by Show; OnClickConfirm gives this object its purchase plan and passes it on.
    /// </summary>
    private Wonder_ActionData actionData;
    /// <summary>
    /// Set by Show; only the first entry of its allBuyResPlans is ever displayed or used.
    /// </summary>
    private Wonder_BuildConditionsResult buildResult;

    public void Show(Wonder_ActionData actionData, Wonder_BuildConditionsResult buildResult)
    {
        this.actionData = actionData;
        this.buildResult = buildResult;

        List<Wonder_ResourceBean> list = buildResult.allBuyResPlans;
        // With no plans, the icons and texts keep whatever the previous Show left in them, and the
        // panel is still activated at the end.
        if (list.Count > 0)
        {
            // Hides every child first, including headers and price labels, so icons from an
            // earlier call do not linger.
            for (int i = 0; i < tansRowResource.childCount; i++)
            {
                tansRowResource.GetChild(i).gameObject.SetActive(false);
            }
            Wonder_ResourceBean resourceBean = list[0];
            // The row total comes from the bean itself, not from adding the left and right totals
            // computed below.
            textRowCost.text = resourceBean.GetBuyResTotalCost().ToString() + "金";

            // Child layout assumed here: 0 is the left header, left icons start at 1, 8 is the
            // left price label, 9 is the right header, right icons start at 10, and 17 is the
            // right price label.
            int idxLeft = 1;
            int idxRight = 10;

            bool hasLeft = false;
            bool hasRight = false;

            int price_total_left = 0;
            int price_total_right = 0;

            // Each rsInfos index doubles as the index into resourceSprites. Each bought unit gets
            // its own icon. For example, if rsInfos[0].num_Left is 2 with price_Left 3 and
            // rsInfos[2].num_Left is 1 with price_Left 5, then children 1 and 2 show sprite 0,
            // child 3 shows sprite 2, and the left total is 2×3+5 = 11.
            for (int i = 0; i < resourceBean.rsInfos.Length; i++)
            {
                if (resourceBean.rsInfos[i].num_Left > 0)
                {
                    for (int n = 0; n < resourceBean.rsInfos[i].num_Left; n++)
                    {
                        hasLeft = true;

                        price_total_left += resourceBean.rsInfos[i].price_Left;

                        tansRowResource.GetChild(idxLeft).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().resourceSprites[i];
                        tansRowResource.GetChild(idxLeft).gameObject.SetActive(true);
                        idxLeft++;
                    }
                }

                if (resourceBean.rsInfos[i].num_Right > 0)
                {
                    for (int n = 0; n < resourceBean.rsInfos[i].num_Right; n++)
                    {
                        hasRight = true;

                        price_total_right += resourceBean.rsInfos[i].price_Right;

                        tansRowResource.GetChild(idxRight).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().resourceSprites[i];
                        tansRowResource.GetChild(idxRight).gameObject.SetActive(true);
                        idxRight++;
                    }
                }
            }

            // A side's header and price label appear only if at least one unit is bought from that
            // side.
            if (hasLeft)
            {
                tansRowResource.GetChild(0).gameObject.SetActive(true);
                tansRowResource.GetChild(8).gameObject.SetActive(true);
                tansRowResource.GetChild(8).GetComponent<Text>().text = price_total_left.ToString() + "金";
            }
            if (hasRight)
            {
                tansRowResource.GetChild(9).gameObject.SetActive(true);
                tansRowResource.GetChild(17).gameObject.SetActive(true);
                tansRowResource.GetChild(17).GetComponent<Text>().text = price_total_right.ToString() + "金";
            }


            // Action ids other than 1 and 2 leave the title and detail texts as they were.
            switch (actionData.actionid)
            {
                case 1:
                    Wonder_EraCard_Data eraCard = Wonder_EraCardHelper.Instance().GetCardDataByID(actionData.eraCardid);
                    textTittle.text = "建造 - " + eraCard.name;
                    textDetail_1.text = "确定要花费";
                    textDetail_2.text = "建造" + eraCard.name + "吗?";
                    break;
                case 2:
                    Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(Wonder_Game.Instance().GetMasterUserid());
                    string levStr = "";
                    // The label is for the next level, one above the current count of functionList
                    // entries; a count of 4 or more matches no case and leaves levStr empty.
                    switch (playerData.functionList.Count + 1)
                    {
                        case 1: levStr = "一级"; break;
                        case 2: levStr = "二级"; break;
                        case 3: levStr = "三级"; break;
                        case 4: levStr = "四极"; break;
                    }

                    textTittle.text = "升级至" + levStr + "部落";
                    textDetail_1.text = "确定要花费";
                    textDetail_2.text = "升级至" + levStr + "部落吗?";
                    break;
            }
        }
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void OnClickConfirm()
    {
        // Clicks are ignored while watching or replaying.
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        if (Wonder_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // In the tutorial, confirming card 137 or 139 at step 8 only advances the guide and
            // returns without building; the panel stays open.
            if (actionData.eraCardid == 137 || actionData.eraCardid == 139)
            {
                if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_8))
                {
                    Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_8);
                    return;
                }
            }
        }

        // With no purchase plan there is nothing to submit, so the panel just closes.
        if (buildResult.allBuyResPlans.Count == 0)
        {
            Dismiss();
            return;
        }
        actionData.buyResPlan = buildResult.allBuyResPlans[0];
        Wonder_Game.Instance().panelSelectEraCard.OnSelectComplete(actionData);
        Dismiss();
    }

    public void OnClickCancel()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        if (Wonder_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // At tutorial step 8 cancelling is blocked; the guide re-shows its step prompt and the
            // panel stays open.
            if (Wonder_GameGuide.Instance().IsStepNum(Wonder_GameGuide.GuideStep.STEP_8))
            {
                Wonder_GameGuide.Instance().ShowStepNumObject();
                return;
            }
        }

        Dismiss();
    }
}
