/*
 * A confirmation popup for placing the local player's partner on a ship. It shows the partners
 * already aboard, puts the local player in the next slot, and reports the chosen cost button back
 * through eventPutPartnerSuccess. While it is open, partner placement is blocked, and Cancel
 * restores it. A skip or the action timeout closes the popup without raising the event.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelPutPartnerToShip : MonoBehaviour
{

    public delegate void EventPutPartnerSuccess(RedCostButton redCostButton, bool flag);
    public EventPutPartnerSuccess eventPutPartnerSuccess;

    public Image[] imagePosition;
    public Sprite[] spritePartnerIcon;
    public Sprite[] spriteShipIcon;
    public Image imageShip;

    public Text textCostHint;

    private RedCostButton targetRedCostButton;

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        // Success is reported only when Show found a free slot; a full ship reports false with a
        // null button.
        eventPutPartnerSuccess(targetRedCostButton, targetRedCostButton != null);
        this.Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        MNL_MainGame.GetPlayer().EnableLayPartner(true);
        eventPutPartnerSuccess(targetRedCostButton, false);
        this.Dismiss();
    }

    private void Dismiss()
    {
        this.gameObject.SetActive(false);
        this.CancelInvoke("Dismiss");
    }

    public void Show(Ship ship)
    {
        foreach (Image image in imagePosition)
        {
            image.gameObject.SetActive(false);
        }
        targetRedCostButton = null;

        // Adding Dismiss here lets a skip close this popup too. PanelSkipPutPartner.Awake assigns
        // the event outright, dropping any handlers added before it runs.
        PanelSkipPutPartner.eventSkipPutpartner += Dismiss;

        imageShip.sprite = spriteShipIcon[ship.GetGoods().id];

        RedCostButton[] redCostButtons = ship.GetGoods().GetRedCostButtons();
        if (imagePosition != null && redCostButtons != null && redCostButtons.Length <= imagePosition.Length)
        {
            int index = 0;
            for (int j = 0; j < redCostButtons.Length; j++)
            {
                if (redCostButtons[j] != null)
                {
                    Partner partner = redCostButtons[j].GetPartner();
                    if (partner != null)
                    {
                        imagePosition[index].gameObject.SetActive(true);
                        imagePosition[index].sprite = spritePartnerIcon[partner.playerSeatnum];
                        index++;
                    }
                }
            }
            // Occupied buttons fill slots in order, and index ends as their count. Example: three
            // buttons with one partner from seat 1 give slot 0 the seat 1 icon, slot 1 the local
            // player's icon, and make button 1 the target.
            if (index < redCostButtons.Length)
            {
                imagePosition[index].gameObject.SetActive(true);
                imagePosition[index].sprite = spritePartnerIcon[MNL_MainGame.GetPlayer().GetPlayerInfo().seatnum];

                targetRedCostButton = redCostButtons[index];
                textCostHint.text = string.Format("您需要为此支付{0}金币", redCostButtons[index].cost);
            }
        }

        MNL_MainGame.GetPlayer().EnableLayPartner(false);
        this.gameObject.SetActive(true);
        this.Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }
}
