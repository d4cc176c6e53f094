/*
 * Keeps a player's era cards as UI objects, with one vertical stack for each card type under the
 * transforms in transformColorHeaps. AddCard builds a card from the shared prefab, card data and
 * sprite, then parents it under the stack for its type. AbandonEraCard removes a card by ID from
 * one stack, and InitPanel empties every stack. Refresh_HandCard restacks the cards vertically and
 * is called after each AddCard.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelPlayerEraCard : MonoBehaviour
{
    public Transform[] transformColorHeaps;

    public void AddCard(int cardNo)
    {
        // A card number of -1 means there is no card, so nothing is created.
        if (cardNo == -1)
        {
            return;
        }
        // create
        GameObject tempCard = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_HandEraCard);
        Duel_HandEraCard cardHand = tempCard.GetComponent<Duel_HandEraCard>();
        cardHand.SetCardData(Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo));
        tempCard.GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);
        // Card types are 1-based, so type 1 goes under the first heap.
        tempCard.transform.SetParent(transformColorHeaps[cardHand.GetCardData().type - 1]);
        // setting
        tempCard.transform.localPosition = new Vector3(0f, 0f, 0f);
        tempCard.SetActive(true);
        Refresh_HandCard();
    }
    public void AbandonEraCard(int cardNo,int cardType)
    {
        if (cardNo <= 0)
        {
            return;
        }
        if (cardType < 1 || cardType > transformColorHeaps.Length)
        {
            return;
        }
        // Only the first card whose data ID equals cardNo is destroyed, and the method returns
        // right after that.
        for (int i = 0; i < transformColorHeaps[cardType - 1].childCount; i++)
        {
            if (transformColorHeaps[cardType - 1].GetChild(i).GetComponent<Duel_HandEraCard>().GetCardData().ID == cardNo)
            {
                Destroy(transformColorHeaps[cardType - 1].GetChild(i).gameObject);
                return;
            }
        }
        Refresh_HandCard();
    }
    public void InitPanel()
    {
        if (transformColorHeaps == null || transformColorHeaps.Length == 0)
        {
            return;
        }
        foreach (Transform t in transformColorHeaps)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Destroy(t.GetChild(i).gameObject);
            }
            // DetachChildren unparents the cards at once because Destroy only takes effect at the
            // end of the frame, so childCount reads zero straight away.
            t.DetachChildren();
        }
    }

    private void Refresh_HandCard()
    {
        foreach (Transform t in transformColorHeaps)
        {
            // Up to five cards step 20 units down from -60. More cards share an 80-unit span, so
            // six cards step 16 and the last one lands at -140, the same place as the fifth card
            // when there are five.
            if (t.childCount <= 5)
            {
                for (int i = 0; i < t.childCount; i++)
                {
                    RectTransform tempRT = t.GetChild(i).GetComponent<RectTransform>();
                    tempRT.anchoredPosition = new Vector2(tempRT.anchoredPosition.x, -60 - 20 * i);
                }
            }
            else
            {
                for (int i = 0; i < t.childCount; i++)
                {
                    RectTransform tempRT = t.GetChild(i).GetComponent<RectTransform>();
                    float value = 80f / (t.childCount - 1) * i;
                    tempRT.anchoredPosition = new Vector2(tempRT.anchoredPosition.x, -60f - value);
                }
            }
        }
    }
}
