/*
 * Controls a discard panel's background and its trader card through separate show and hide calls.
 * ShowTraderCard builds card data from an id and fills the card before activating it.
 */
using UnityEngine;

using UnityEngine.UI;


public class Spice_PanelDiscardCard : MonoBehaviour
{
    public Spice_TableTraderCard tableTraderCard;

    public void ShowBackground()
    {
        transform.gameObject.SetActive(true);
    }

    public void DismissBackground()
    {
        transform.gameObject.SetActive(false);
    }

    public void ShowTraderCard(int cardid)
    {
        Spice_TableTraderCardData data = new Spice_TableTraderCardData(cardid);

        // The card is filled before it is activated, so it does not appear with stale content.
        tableTraderCard.InitCommonCard(data);

        tableTraderCard.gameObject.SetActive(true);
    }

    public void DismissTraderCard()
    {
        tableTraderCard.gameObject.SetActive(false);
    }
}
