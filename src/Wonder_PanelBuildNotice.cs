/*
 * Shows a confirm dialog for building an era card or upgrading a tribe, listing the available
 * resource purchase plans as rows sorted by total cost. Show fills the title from the action,
 * looks up each row's child objects, draws each plan's icons and costs and preselects row 0.
 * OnSelectedItem moves the highlight, and OnClickConfirm attaches the chosen plan to the action
 * and passes it to the era-card selection panel. Show must run before the click handlers, because
 * they read the arrays and data it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PanelBuildNotice : MonoBehaviour
{
    public Text textTittle;
    /// <summary>
    /// One preset row per displayable plan; plans beyond this count are not shown.
    /// </summary>
    public Transform[] transRows;

    private Transform[] transSelectors;
    private Transform[] transBgSelected;
    private Text[] textCosts;
    private Transform[] transResources;

    private Wonder_ActionData actionData;
    private Wonder_BuildConditionsResult buildResult;
    /// <summary>
    /// Indexes both the displayed rows and buildResult.allBuyResPlans. These line up because Show
    /// sorts that list in place.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// 展示此弹窗
    /// </summary>
    public void Show(Wonder_ActionData actionData, Wonder_BuildConditionsResult buildResult)
    {
        this.actionData = actionData;
        this.buildResult = buildResult;

        // Rebuilt on each Show by looking up children by name under each row. A row without a
        // "Cost" child fails at GetComponent.
        transSelectors = new Transform[transRows.Length];
        transBgSelected = new Transform[transRows.Length];
        textCosts = new Text[transRows.Length];
        transResources = new Transform[transRows.Length];
        for (int i = 0; i < transRows.Length; i++)
        {
            transSelectors[i] = transRows[i].Find("Selector");
            transBgSelected[i] = transRows[i].Find("BgSelected");
            textCosts[i] = transRows[i].Find("Cost").GetComponent<Text>();
            transResources[i] = transRows[i].Find("Resource");
        }
        Wonder_EraCard_Data cardData;
        // Action id 1 uses the era card's name in the title. Action id 2 uses the level the master
        // player's tribe would reach, functionList.Count + 1, so 2 entries give level three, and
        // counts outside 1–4 leave the level name empty. Any other action id leaves the title
        // unchanged.
        switch (actionData.actionid)
        {
            case 1:
                cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(actionData.eraCardid);
                textTittle.text = "建造 - " + cardData.name;
                break;
            case 2:

                Wonder_PlayerData masterPlayerData = Wonder_Game.Instance().GetPlayerDataByUserid(Wonder_Game.Instance().GetMasterUserid());
                string tribeName = "";
                switch (masterPlayerData.functionList.Count + 1)
                {
                    case 1:
                        tribeName = "一级";
                        break;
                    case 2:
                        tribeName = "二级";
                        break;
                    case 3:
                        tribeName = "三级";
                        break;
                    case 4:
                        tribeName = "四级";
                        break;
                }
                textTittle.text = "升级至" + tribeName + "部落";
                break;
        }

        List<Wonder_ResourceBean> buyResList = buildResult.allBuyResPlans;
        // Sorts the list held by buildResult itself, cheapest first, so row i and
        // allBuyResPlans[i] are the same plan at confirm time.
        buyResList.Sort((Wonder_ResourceBean x, Wonder_ResourceBean y) => { return x.GetBuyResTotalCost().CompareTo(y.GetBuyResTotalCost()); });


        // All icon slots are hidden first, so a row reused from an earlier Show keeps no stale
        // icons.
        for(int i = 0;i< transResources.Length;i++)
        {
            for(int j = 0; j < transResources[i].childCount;j++)
            {
                transResources[i].GetChild(j).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < transRows.Length; i++)
        {
            if (i < buyResList.Count)
            {
                Wonder_ResourceBean buyRes = buyResList[i];

                textCosts[i].text = buyRes.GetBuyResTotalCost() + "金";

                // Each Resource holder has a fixed layout. Child 0 marks left-side purchases,
                // icons start at child 1 and child 8 shows the left total; child 9, icons from
                // child 10 and child 17 do the same for the right side.
                int iIndex = 1; 
                int iIndex1 = 10;
                bool isLeftRes = false;
                bool isRightRes = false;
                int iLeftCost = 0;  //左边购买花费
                int iRightCost = 0;  //右边购买花费

                // One icon per unit bought, using the sprite at the resource's index. For example,
                // rsInfos[3] with num_Left 1, price_Left 2, num_Right 1 and price_Right 2 fills
                // child 1 and child 10 and shows 2金 on child 8 and child 17.
                for (int j = 0; j < buyRes.rsInfos.Length; j++)
                {
                    if (buyRes.rsInfos[j].num_Left > 0)
                    {
                        for (int j1 = 0; j1 < buyRes.rsInfos[j].num_Left; j1++)
                        {
                            isLeftRes = true;
                            iLeftCost += buyRes.rsInfos[j].price_Left;
                            transResources[i].GetChild(iIndex).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().resourceSprites[j];
                            transResources[i].GetChild(iIndex).gameObject.SetActive(true);
                            iIndex++;
                        }
                    }
                    if (buyRes.rsInfos[j].num_Right > 0)
                    {
                        for (int j2 = 0; j2 < buyRes.rsInfos[j].num_Right; j2++)
                        {
                            isRightRes = true;
                            iRightCost += buyRes.rsInfos[j].price_Right;
                            transResources[i].GetChild(iIndex1).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().resourceSprites[j];
                            transResources[i].GetChild(iIndex1).gameObject.SetActive(true);
                            iIndex1++;
                        }
                    }
                }

                if (isLeftRes)
                {
                    transResources[i].GetChild(0).gameObject.SetActive(true);
                    transResources[i].GetChild(8).gameObject.SetActive(true);
                    transResources[i].GetChild(8).GetComponent<Text>().text = iLeftCost + "金";

                }
                if (isRightRes)
                {
                    transResources[i].GetChild(9).gameObject.SetActive(true);
                    transResources[i].GetChild(17).gameObject.SetActive(true);
                    transResources[i].GetChild(17).GetComponent<Text>().text = iRightCost + "金";
                }

                transRows[i].gameObject.SetActive(true);
            }
            else
            {
                transRows[i].gameObject.SetActive(false);
            }
        }

        // Preselects the first plan, which is the cheapest.
        OnSelectedItem(0);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏此弹窗
    /// </summary>
    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击支付方案
    /// </summary>
    /// <param name="index"></param>
    public void OnSelectedItem(int index)
    {
        selectedIndex = index;
        for (int i = 0; i < transSelectors.Length; i++)
        {
            // Sprite 1 marks the selected row and sprite 0 every other row.
            transSelectors[i].GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().buildNoticeSelector[i == index ? 1 : 0];
        }
        for (int i = 0; i < transBgSelected.Length; i++)
        {
            transBgSelected[i].gameObject.SetActive(i == index);
        }
    }

    /// <summary>
    /// 点击弹窗-确认
    /// </summary>
    public void OnClickConfirm()
    {
        // Watch and Replay modes ignore the click and leave the dialog open.
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        // Correct only because Show sorted allBuyResPlans in place to match the rows.
        actionData.buyResPlan = buildResult.allBuyResPlans[selectedIndex];
        Wonder_Game.Instance().panelSelectEraCard.OnSelectComplete(actionData);
        Dismiss();
    }

    /// <summary>
    /// 点击弹窗-取消
    /// </summary>
    public void OnClickCancel()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        Dismiss();
    }
}
