/*
 * A pop-up for picking one role card whose ID is sent to the server. Init shows one card per role
 * ID with its sprite, adds one extra card with sprite 0 after them, and opens the panel. Clicking
 * a real card records its ID, highlights it and reveals Confirm. Confirm sends the chosen ID and
 * Cancel sends 0. Hiding the panel resets the cards, the choice and the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_KickPanelControl : MonoBehaviour
    {
        List<int> randomroles = new List<int>();
        int chooseRole;
        public Transform roles;

        internal void Init(List<int> randomroles)
        {
            // The list is kept by reference, so the Clear in OnDisable also empties the caller's
            // list.
            this.randomroles = randomroles;

            for (int i = 0; i < randomroles.Count; i++)
            {
                roles.GetChild(i).GetComponent<Image>().sprite = MillionsOfDollars_GameRootControl.Instance().cardSprites[randomroles[i]];
                roles.GetChild(i).gameObject.SetActive(true);
            }
            // roles needs at least Count + 1 children; with three roles, the extra card is child
            // 3.
            roles.GetChild(randomroles.Count).GetComponent<Image>().sprite = MillionsOfDollars_GameRootControl.Instance().cardSprites[0];
            roles.GetChild(randomroles.Count).gameObject.SetActive(true);
            gameObject.SetActive(true);
        }
        void OnDisable()
        {
            randomroles.Clear();
            // Resets to 0, the same value Cancel sends.
            chooseRole = 0;
            foreach (Transform role in roles)
            {
                role.GetComponent<Image>().sprite = MillionsOfDollars_GameRootControl.Instance().cardSprites[0];
                role.GetChild(0).gameObject.SetActive(false);
                role.gameObject.SetActive(false);
            }
            transform.Find("ButtonConfirm").gameObject.SetActive(false);

        }
        public void OnClick_Cancel()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.ROB_GAOMIZHE_SEND(0);
            gameObject.SetActive(false);
        }

        public void OnClick_Confirm()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.ROB_GAOMIZHE_SEND(chooseRole);
            gameObject.SetActive(false);
        }

        public void OnClick_Role(int index)
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseRole);
            // Indices at or past Count belong to the extra card, which only shows a message.
            if (index >= randomroles.Count)
            {
                CommonFunc.ShowMessage("翻面卡牌不能选择");
                return;
            }

            if (chooseRole == randomroles[index])
            {
                return;
            }
            else
            {
                chooseRole = randomroles[index];
                // Every card with the chosen ID is lit, so duplicate IDs light up together.
                for (int i = 0; i < randomroles.Count; i++)
                {
                    if (randomroles[i] == chooseRole)
                    {
                        roles.GetChild(i).Find("ImageLight").gameObject.SetActive(true);
                    }
                    else
                    {
                        roles.GetChild(i).Find("ImageLight").gameObject.SetActive(false);
                    }
                }

                var confirmBtn = transform.Find("ButtonConfirm").gameObject;

                if (!confirmBtn.activeSelf)
                {
                    confirmBtn.SetActive(true);
                }
            };
        }
    }
}
