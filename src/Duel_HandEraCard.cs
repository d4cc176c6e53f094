/*
 * A card in the hand whose click gathers the card ids of every sibling under the same parent, in
 * hierarchy order, opens the viewing panel with them, and plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_HandEraCard : MonoBehaviour
{
    /// <summary>
    /// 一条手牌信息
    /// </summary>
    private Duel_EraCard_Data eraCardData;

    public void OnCardClicked()
    {
        int count = transform.parent.childCount;
        if (count > 0)
        {
            int[] cardNos = new int[count];
            for (int i = 0; i < count; i++)
            {
                // Each sibling must carry this component with its data set, as the id is read
                // without a check.
                cardNos[i] = transform.parent.GetChild(i).GetComponent<Duel_HandEraCard>().eraCardData.ID;
            }
            Duel_Game.Instance().panelSeeOrBuildEraCards.Show(cardNos, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.SeeEraCard);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void SetCardData(Duel_EraCard_Data eraCardData)
    {
        this.eraCardData = eraCardData;
    }

    public Duel_EraCard_Data GetCardData()
    {
        return eraCardData;
    }

    public void OnDestroy()
    {
        Destroy(gameObject);
    }
}
