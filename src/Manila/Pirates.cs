/*
 * Handles clicks on the pirate ship, which has two red-cost spots. A click opens the pay-coin hint
 * for the first free spot and remembers that spot, and the hint's confirm or cancel result is then
 * handed to that spot's Callback. Init must supply the hint panel before any click. In tutorial
 * mode a click only advances the guide step. SetStayOnEnable toggles the 2D collider, which
 * decides whether clicks reach the handler at all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    public class Pirates : MonoBehaviour
    {

        
        public RedCostButton redCostButton_Pirate1;
        public RedCostButton redCostButton_Pirate2;

        private RedCostButton targetRedCostButton;
        private PanelPayCoinHint panelPayCoinHint;

        public void Init(PanelPayCoinHint panelPayCoinHint)
        {
            this.panelPayCoinHint = panelPayCoinHint;
        }

        /// <summary>
        /// Unity calls this when the mouse is released over the same collider it was pressed on.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

            if (MNL_MainGame.mode == RunMode.Tutorial)
            {
                MNL_GameGuide.Instance().OnStepFinish();
                return;
            }

            // Reassigned on every click so that the shared panel's result is routed back to this
            // ship.
            panelPayCoinHint.evetConfirmCancel = SelectResultCallback;

            if (!isFullPartners())
            {
                // Spot 1 takes priority, and spot 2 is offered only once spot 1 is occupied.
                if (redCostButton_Pirate1 != null && redCostButton_Pirate1.HasPartnerStayOn() == false)
                {
                    panelPayCoinHint.Show(redCostButton_Pirate1.ID, redCostButton_Pirate1.cost + "金币");
                    targetRedCostButton = redCostButton_Pirate1;
                }
                else if (redCostButton_Pirate2 != null && redCostButton_Pirate2.HasPartnerStayOn() == false)
                {
                    panelPayCoinHint.Show(redCostButton_Pirate2.ID, redCostButton_Pirate2.cost + "金币");
                    targetRedCostButton = redCostButton_Pirate2;
                }
            }
            else
            {
                CommonFunc.ShowMessage("海盗船满员啦。", 0f, null);
            }
        }
        
        /// <summary>
        /// Acts on whichever spot the latest click stored.
        /// </summary>
        public void SelectResultCallback(bool flag)
        {
            //这里没区分是付款还是抢付，所以就用Callback了
            targetRedCostButton.Callback(flag);
        }

        public void SetStayOnEnable(bool enable)
        {
            if (enable == true)
                gameObject.GetComponent<BoxCollider2D>().enabled = true;
            else
            {
                gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
        }

        /// <summary>
        /// 海盗船是否满员了
        /// </summary>
        /// <returns></returns>
        public bool isFullPartners()
        {
            // The ship counts as full only when both spots exist and are occupied, so a missing
            // spot makes it report not full.
            if (redCostButton_Pirate1 != null && redCostButton_Pirate1.HasPartnerStayOn() == true
                                              && redCostButton_Pirate2 != null && redCostButton_Pirate2.HasPartnerStayOn() == true)
                return true;
            return false;
        }
    }
}
