/*
 * Shows a read-only, horizontally scrolling list of every era card one player owns, with a
 * selection highlight, a chain preview and a text description for the selected card. InitToShow
 * rebuilds the card objects from the player's data and sizes the scroll content. It then selects
 * the first card and activates the panel. A click goes through OnClickedSelectCard, which recovers
 * the list index from the card object's name. It then reaches OnSelectCard, which moves the
 * highlight, refreshes the chain preview and stores selectedIndex for UpdateCardDescription.
 * toSelectEraCardids and the created card objects share the same index order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wonder_PanelSeePlayerCards : MonoBehaviour
{
    public Transform transScrollView;
    public Transform transEraCards;
    public Transform transChainCard;
    public Transform transCardDescription;
    public Text textTitle;

    /// <summary>
    /// Flat list of card ids, filled by InitToShow in the order the player's age keys enumerate;
    /// positions here match the suffix on each created card object's name and selectedIndex.
    /// </summary>
    [HideInInspector]
    public List<int> toSelectEraCardids;

    /// <summary>
    /// Card objects created by the last InitToShow, kept so the next call can destroy them before
    /// building a new set.
    /// </summary>
    private List<GameObject> objectCardList = new List<GameObject>();

    private int selectedIndex = 0;

    public void InitToShow(int userid)
    {
        Wonder_PlayerData data = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        toSelectEraCardids = new List<int>();
        // All ages are merged into one list, so the cards are shown without any grouping by age.
        foreach(string age in data.eraCards.Keys)
        {
            toSelectEraCardids.AddRange(data.eraCards[age]);
        }

        float offset = 0;
        // Old card objects are destroyed first so that opening the panel again does not stack a
        // second set under transEraCards.
        if (objectCardList.Count > 0)
        {
            for(int i = 0; i < objectCardList.Count; i++)
            {
                GameObject.Destroy(objectCardList[i]);
            }
            objectCardList.Clear();
        }
        for (int i = 0; i < toSelectEraCardids.Count; i++)
        {
            Transform canvasTransform = GameObject.Find("Canvas").transform;
            GameObject objectSeeAndSelectCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().seeAndSelectEraCard);
            objectSeeAndSelectCard.transform.SetParent(transEraCards);

            // Multiplies the prefab's scale by the Canvas scale so the card matches the Canvas it
            // is shown on.
            objectSeeAndSelectCard.transform.localScale = Vector3.Scale(objectSeeAndSelectCard.transform.localScale, canvasTransform.localScale);
            objectSeeAndSelectCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(toSelectEraCardids[i]);
            Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[i]);
            objectSeeAndSelectCard.transform.Find("Name").GetComponent<Text>().text = eraCardData.name;
            // OnClickedSelectCard parses this index suffix back into a list position, so this name
            // format must stay in step with that method.
            objectSeeAndSelectCard.name = "SeeAndSelectEraCard_" + i.ToString();
            int[] chianTag = eraCardData.worth.chainTagID;
            // The chain marker is shown only when the card has chain tags and the first tag is not
            // -1.
            objectSeeAndSelectCard.transform.Find("Chain").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
            objectSeeAndSelectCard.transform.GetComponent<Wonder_DescriptionCard>().toSelectCardIndex = i;
            // The delegate captures this iteration's own object, so each button passes its own
            // card to the handler.
            objectSeeAndSelectCard.GetComponent<Button>().onClick.AddListener(delegate () {
                OnClickedSelectCard(objectSeeAndSelectCard);
            });
            objectCardList.Add(objectSeeAndSelectCard);
            // Only the last card's width survives the loop; every slot is taken to be that width
            // plus 20 of spacing.
            offset = objectSeeAndSelectCard.GetComponent<RectTransform>().sizeDelta.x + 20;
        }
        // Example: a card width of 150 gives an offset of 170, and 5 cards give 170 × 5 + 20 = 870
        // as the content width.
        float contentWidth = offset * toSelectEraCardids.Count + 20;
        RectTransform contentRectTransform = transEraCards.GetComponent<RectTransform>();
        contentRectTransform.sizeDelta = new Vector2(contentWidth, contentRectTransform.sizeDelta.y);

        // Selecting index 0 sets the highlight, chain preview and description before the panel
        // appears; with no cards, OnSelectCard takes its else branch and hides the chain panel,
        // and the description is hidden too.
        OnSelectCard(0);
        Show();
    }

    public void UpdateCardDescription()
    {
        // Reads selectedIndex, so it must run after OnSelectCard stores the index; with no cards
        // the description box is hidden instead.
        if (toSelectEraCardids != null && toSelectEraCardids.Count > 0)
        {
            Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[selectedIndex]);
            transCardDescription.Find("Text").GetComponent<Text>().text = GetTextDescription(cardData);
            transCardDescription.gameObject.SetActive(true);
        }
        else
        {
            transCardDescription.gameObject.SetActive(false);
        }
    }

    public void OnClickedSelectCard(GameObject objectSelectedCard)
    {
        string gameObjectName = objectSelectedCard.name;
        // Only objects named by InitToShow are handled; the text after the prefix is parsed as the
        // list index.
        if (gameObjectName.Contains("SeeAndSelectEraCard_"))
        {
            int index = int.Parse(gameObjectName.Replace("SeeAndSelectEraCard_", ""));
            OnSelectCard(index);
        }
    }

    public void OnSelectCard(int index)
    {
        // At most one child gets its SelectedFlag turned on; an index past the last child leaves
        // every flag off.
        for (int i = 0; i < transEraCards.childCount; i++)
        {
            Transform selectedCardTransform = transEraCards.GetChild(i);
            selectedCardTransform.Find("SelectedFlag").gameObject.SetActive(i == index ? true : false);
        }

        // An index outside the card list hides the chain panel instead of looking up a card.
        if (index < toSelectEraCardids.Count)
        {
            Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(toSelectEraCardids[index]);
            VisiblePreviewCard(cardData.ID, true);
        }
        else
        {
            transChainCard.gameObject.SetActive(false);
        }

        selectedIndex = index;

        UpdateCardDescription();
    }

    public void OnClickedClose()
    {
        Dismiss();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }

    public void VisiblePreviewCard(int cardid, bool isVisible)
    {
        Wonder_EraCard_Data sendCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
        int[] chianTag = sendCardData.worth.chainTagID;
        // The title, the name and the whole chain panel share one visibility test, the same rule
        // as the Chain marker in InitToShow.
        transChainCard.Find("ChainTitle").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
        transChainCard.Find("ChainName").gameObject.SetActive(chianTag != null && chianTag[0] > -1);
        transChainCard.gameObject.SetActive(chianTag != null && chianTag[0] > -1);
        string nextEraStr = "";
        // Each tag other than -1 is resolved to a card name through the chain card id, and the
        // names are joined with 、. Example: tags {5, 8} whose cards are named A and B give "A、B".
        if (chianTag != null && chianTag.Length > 0)
        {
            for (int j = 0; j < chianTag.Length; j++)
            {
                if (chianTag[j] > -1)
                {
                    string chainName = Wonder_EraCardHelper.Instance().GetCardDataByChainCardID(chianTag[j]).name;
                    nextEraStr += j == 0 ? chainName : "、" + chainName;
                }
            }
            // The name text is replaced only when at least one name was found; otherwise the
            // previous text stays.
            if (!nextEraStr.Equals(""))
            {
                transChainCard.Find("ChainName").GetComponent<Text>().text = nextEraStr;
            }
        }
    }

    /// <summary>
    /// Builds three lines: the card name, then the need line and the effect line, each preceded by
    /// its fixed label.
    /// </summary>
    public string GetTextDescription(Wonder_EraCard_Data cardData)
    {
        string text = "";
        text += cardData.name;
        text += "\n" + "条件：" + cardData.cardNeed;
        text += "\n" + "效果：" + cardData.cardEffect;
        return text;
    }
}
