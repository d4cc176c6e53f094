/*
 * Lists era cards for a skill choice as one clickable button per card, using either the purple
 * cards of the left and right neighbours or a supplied list. InitToShow sets the skill id and
 * title, rebuilds the buttons, sizes the container and preselects the first card. Clicks go
 * through OnClickedSelectCard to OnSelectCard, which moves the selection flag and fills the chain
 * preview. Building and giving up each send a skill-complete action over the network and close the
 * panel; in watch or replay mode, clicks change nothing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

// 展示并选择当前可复制的时代卡牌（相邻部落的紫色时代卡牌）
public class Wonder_PanelSeeAndSelectEraCards : MonoBehaviour
{
    public Transform transScrollView;
    public Transform transEraCards;

    public Transform transChainCard;
    public Text textTitle;

    /// <summary>
    /// Card ids in button order; selectedIndex indexes this list.
    /// </summary>
    private List<int> toSelectEraCardids;
    /// <summary>
    /// Buttons built by the last InitToShow; they are destroyed and replaced on the next call.
    /// </summary>
    private List<GameObject> objectCardList = new List<GameObject>();

    private int selectedIndex;
    private int skillid;
    private Wonder_SeeAndSelectType seeAndSelectType = Wonder_SeeAndSelectType.PurpleEraCard;

    public void InitToShow(List<int> toSelectEraCardids, Wonder_SeeAndSelectType seeAndSelectType)
    {
        // The AbandonCard type uses this stored list, while PurpleEraCard replaces it with a
        // freshly built one.
        this.toSelectEraCardids = toSelectEraCardids;

        InitToShow(seeAndSelectType);
    }

    /// <summary>
    /// Calling this overload with AbandonCard reuses whatever list an earlier call to the other
    /// overload stored.
    /// </summary>
    public void InitToShow(Wonder_SeeAndSelectType seeAndSelectType){
        this.seeAndSelectType = seeAndSelectType;

        switch (seeAndSelectType) {
            case Wonder_SeeAndSelectType.PurpleEraCard:
                // skillid is sent unchanged in both the build action and the give-up action.
                skillid = 4;
                textTitle.text = "请从相邻部落的紫色卡牌中任选一张免费复制";
                break;
            case Wonder_SeeAndSelectType.AbandonCard:
                skillid = 3;
                textTitle.text = "请从弃牌堆中任选一张卡牌免费建造";
                break;
        }
        
        if (seeAndSelectType == Wonder_SeeAndSelectType.PurpleEraCard)
        {
            toSelectEraCardids = new List<int>();

            List<Wonder_PlayerData> playerDataList = Wonder_Game.Instance().GetPlayerDataList();
            foreach (Wonder_PlayerData playerData in playerDataList)
            {
                // Only the left and right neighbours contribute, and their cards are appended in
                // player-list order.
                if (playerData.userid == Wonder_Game.Instance().leftUserid
                    || playerData.userid == Wonder_Game.Instance().rightUserid)
                {
                    // 紫色卡牌
                    toSelectEraCardids.AddRange(playerData.eraCards[7.ToString()]);
                }
            }
        }

        // 如果没有任何可选则跳过
        if (toSelectEraCardids != null && toSelectEraCardids.Count <= 0)
        {
            // Giveup sends the give-up action at once, so an empty list ends the skill without
            // user input.
            CommonFunc.ShowMessage("抱歉，没有可选卡牌，技能未触发。");
            Giveup();
            return;
        }
        
        float maxWidth = 0;
        
        // 销毁之前的卡牌
        if (objectCardList.Count > 0)
        {
            foreach (GameObject tempObject in objectCardList)
            {
                Destroy(tempObject);
            }
            objectCardList.Clear();
        }
        // 创建卡牌
        for (int i = 0; i < toSelectEraCardids.Count; i++)
        {
            // 获得UI画布
            Transform transCanvas = GameObject.Find("Canvas").transform;
            GameObject objectSeeAndSelectCard = Instantiate(Wonder_PrefabsManager.Instance().seeAndSelectEraCard) as GameObject;
            objectSeeAndSelectCard.transform.SetParent(transEraCards);
            // 让预制体以父级画布为基准进行缩放
            objectSeeAndSelectCard.transform.localScale = Vector3.Scale(objectSeeAndSelectCard.transform.localScale, transCanvas.localScale);

            objectSeeAndSelectCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(toSelectEraCardids[i]);
            
            Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[i]);
            objectSeeAndSelectCard.transform.Find("Name").GetComponent<Text>().text = eraCardData.name;

            // The index suffix in the name is how OnClickedSelectCard recovers which card was
            // clicked; for example, "SeeAndSelectEraCard_2" gives 2.
            objectSeeAndSelectCard.name = "SeeAndSelectEraCard_" + i;
            int[] chainTagID = eraCardData.worth.chainTagID;
            // The chain marker shows only when the card has chain tags and the first tag is above
            // -1.
            objectSeeAndSelectCard.transform.Find("Chain").gameObject.SetActive(chainTagID != null && chainTagID[0] > -1);
            
            // 添加点击事件
            objectSeeAndSelectCard.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // The lambda captures this iteration's button, so each listener reports its own
                // card.
                OnClickedSelectCard(objectSeeAndSelectCard);
            });
            objectCardList.Add(objectSeeAndSelectCard);

            // This is overwritten on each pass, so the last card's width plus 20 becomes the step
            // per card.
            maxWidth = objectSeeAndSelectCard.GetComponent<RectTransform>().sizeDelta.x + 20;
        }
        
        // Example: cards 180 wide give a step of 200, so four cards need 4 × 200 + 20 = 820.
        float needWidth = maxWidth * toSelectEraCardids.Count + 20;
        transEraCards.GetComponent<RectTransform>().sizeDelta = new Vector2(needWidth, transEraCards.GetComponent<RectTransform>().sizeDelta.y);
        
        // 默认使用第一个作为选择卡牌
        OnSelectCard(0);
        
        Show();
    }

    public void OnClickedSelectCard(GameObject objectSelectedCard)
    {
        // Watch and replay clients cannot change the selection.
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }

        string objectName = objectSelectedCard.name;
        if (objectName.Contains("SeeAndSelectEraCard_"))
        {
            // Parses the trailing index; names without the prefix are ignored.
            int index = int.Parse(objectName.Replace("SeeAndSelectEraCard_", ""));
            OnSelectCard(index);
        }
    }

    public void OnSelectCard(int index) {
        // Indices follow objectCardList, which holds only the current cards, not those still
        // awaiting destruction this frame.
        for (int i = 0; i < objectCardList.Count; i++)
        {
            objectCardList[i].transform.Find("SelectedFlag").gameObject.SetActive(i == index);
        }
        
        // index must lie within toSelectEraCardids; InitToShow calls this only after the
        // empty-list check has passed.
        Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[index]);
        VisiblePreviewCard(eraCardData.ID, true);

        selectedIndex = index;
    }

    public void OnClickedClose()
    {
        // Closing sends nothing; it restores the skill button for this selection type so the
        // choice can be reopened.
        Wonder_Game.Instance().panelButtons.ShowBtnSkill(seeAndSelectType);
        Dismiss();
    }
    

    public void OnClickedBuild()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }

        int masterUserid = Wonder_Game.Instance().GetMasterUserid();

        Wonder_ActionData actionData = new Wonder_ActionData();
        actionData.userid = masterUserid;
        // 建造
        actionData.actionid = 1;
        // 技能复制时代卡牌
        actionData.eraCardid = toSelectEraCardids[selectedIndex];
        actionData.skillid = skillid;

        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid( masterUserid );
        // A card the master player already owns is refused with a message, and the panel stays
        // open so another card can be chosen.
        if(actionData.actionid == 1 && playerData.ContainEraCard(actionData.eraCardid)){
            CommonFunc.ShowMessage("已经存在一张相同卡牌啦");
            return;
        }
        

        // 发送网络消息
        NetManager.Instance().netSendMsg.wonder.SendPlayerSkillComplete(actionData);
        
        Dismiss();
    }

    public void OnClickedGiveup()
    {
        Giveup();
    }
    
    /// <summary>
    /// InitToShow also calls this when nothing can be selected; in watch or replay mode it neither
    /// sends nor hides.
    /// </summary>
    public void Giveup()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }

        int masterUserid = Wonder_Game.Instance().GetMasterUserid();

        Wonder_ActionData actionData = new Wonder_ActionData();
        actionData.userid = masterUserid;
        // 放弃技能
        actionData.actionid = 5;
        // 明确放弃并不包含复制卡牌
        actionData.eraCardid = 0;
        actionData.skillid = skillid;

        // 发送网络消息
        NetManager.Instance().netSendMsg.wonder.SendPlayerSkillComplete(actionData);
        
        Dismiss();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void VisiblePreviewCard(int cardid, bool isVisible)
    {
        // The first chain tag decides whether the chain block and its two labels are shown.
        int[] chainTagID = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid).worth.chainTagID;
        transChainCard.Find("ChainTitle").gameObject.SetActive(chainTagID != null && chainTagID[0] > -1);
        transChainCard.Find("ChainName").gameObject.SetActive(chainTagID != null && chainTagID[0] > -1);
        transChainCard.gameObject.SetActive(chainTagID != null && chainTagID[0] > -1 );
        
        string chainNames = "";
        if (chainTagID != null && chainTagID.Length > 0)
        {
            for (int j = 0; j < chainTagID.Length; j++)
            {
                if (chainTagID[j] > -1)
                {
                    string chainname = Wonder_EraCardHelper.Instance().GetCardDataByChainCardID(chainTagID[j]).name;
                    // Names of tags above -1 are joined with "、", so two tags give "A、B".
                    chainNames += (j == 0 ? chainname : "、" + chainname);
                }
            }

            // An empty result leaves the previous ChainName text in place.
            if (!chainNames.Equals(""))
            {
                transChainCard.Find("ChainName").GetComponent<Text>().text = chainNames;
            }
        }
    }
}
