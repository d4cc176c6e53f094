/*
 * A role-choice panel. OnClick_Role lights the tapped role under transRoles by showing its
 * ImageLight and ButtonConfirm, and hides both on every other role. OnClick_Confirm takes the
 * first lit role, hides the panel and sends CHOOSE_ROLE with that role's 1-based position.
 * OnDisable clears every highlight, so the panel always reopens with nothing selected.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_ChooseResultPanelCtrl : MonoBehaviour {

        public Transform transRoles;
        public Transform buttonConfirm;

        public void OnClick_Confirm()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            foreach (Transform role in transRoles)
            {
                Transform light = role.Find("ImageLight");
                if (light != null && light.gameObject.activeSelf)
                {
                    // Deactivating runs OnDisable at once, which clears the highlights, but the
                    // role is already held, so the index sent is unaffected.
                    gameObject.SetActive(false);
                    // Sibling index plus one, so the third child (index 2) sends 3; the break
                    // means only the first lit role is sent.
                    NetManager.Instance().netSendMsg.millionsOfDollars.CHOOSE_ROLE(role.GetSiblingIndex() + 1);
                    break;
                }
            }
        }
        public void OnClick_Role(int index)
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseRole);
            Transform clickRole = transRoles.GetChild(index).Find("ImageLight");
            // Tapping a role that is already lit changes nothing, so the current choice stays.
            if (clickRole != null && !clickRole.gameObject.activeSelf)
            {
                foreach (Transform role in transRoles)
                {
                    // Children without an ImageLight are left alone by the highlight switch.
                    if (role.Find("ImageLight") == null)
                    {
                        continue;
                    }
                    if (role.Find("ImageLight") == clickRole)
                    {
                        role.Find("ImageLight").gameObject.SetActive(true);
                        role.Find("ButtonConfirm").gameObject.SetActive(true);
                    }
                    else
                    {
                        role.Find("ImageLight").gameObject.SetActive(false);
                        role.Find("ButtonConfirm").gameObject.SetActive(false);
                    }
                }
            }
        }
        private void OnDisable()
        {
            foreach (Transform role in transRoles)
            {
                Transform light = role.Find("ImageLight");
                if (light != null)
                {
                    light.gameObject.SetActive(false);
                }
                Transform confirm = role.Find("ButtonConfirm");
                if (confirm != null)
                {
                    confirm.gameObject.SetActive(false);
                }
            }
        }
    }
}
