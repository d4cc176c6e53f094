/*
 * Fills a row of preview images from a list of era card ids and opens the era card selection panel
 * when clicked; slots beyond the list's length are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PanelPreviewCard : MonoBehaviour
{
    public Image[] imageCards;

    // isComplete：是否为完整卡牌
    public void Show(System.Collections.Generic.List<int> eraCardList, bool isComplete)
    {
        for (int i = 0; i < imageCards.Length; i++)
        {
            Image image = imageCards[i];
            if(i < eraCardList.Count)
            {
                if(!isComplete)
                {
                    image.sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardList[i]);
                }
                else
                {
                    // eraAge is treated as 1-based, so age 1 selects eraCard_back[0], and every
                    // shown slot gets the same card back.
                    int targetEraIndex = Wonder_Game.Instance().GetTableData().eraAge - 1;

                    image.sprite = Wonder_SpriteManager.Instance().eraCard_back[targetEraIndex];
                }
                image.gameObject.SetActive(true);
            }
            else
            {
                image.gameObject.SetActive(false);
            }
        }
    }

    public void Dismiss()
    {
        for (int i = 0; i < imageCards.Length; i++)
        {
            imageCards[i].gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        Wonder_Game.Instance().panelSelectEraCard.Show();
        // Hides only the preview images; this panel's own GameObject stays active.
        Dismiss();
    }
}
