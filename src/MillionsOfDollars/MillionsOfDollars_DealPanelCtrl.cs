/*
 * An action menu for the player at clickIndex, offering gift, threaten, deal and close. OnEnable
 * enables threaten only while the local player holds threat cards. Deal copies clickIndex into the
 * deal detail panel's toIndex before activating that panel. Threaten sends THREATEN_SEND, and gift
 * looks up the user id in NetManager's room member list, so clickIndex indexes both lists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_DealPanelCtrl : MonoBehaviour
    {
        Button buttonGift;
        Button buttonThreaten;
        Button buttonDeal;
        Button buttonClose;

        public int clickIndex;

        void Awake()
        {
            buttonGift = transform.Find("Image/ButtonGift").GetComponent<Button>();
            buttonThreaten = transform.Find("Image/ButtonThreaten").GetComponent<Button>();
            buttonDeal = transform.Find("Image/ButtonDeal").GetComponent<Button>();
            // The background Image's own Button serves as the close control.
            buttonClose = transform.Find("Image").GetComponent<Button>();

            buttonGift.onClick.AddListener(OnClick_Gift);
            buttonThreaten.onClick.AddListener(OnClick_Threaten);
            buttonDeal.onClick.AddListener(OnClick_Deal);
            buttonClose.onClick.AddListener(OnClick_Close);
        }

        public void OnClick_Close()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            gameObject.SetActive(false);
        }
        void OnClick_Deal()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            Transform trans = MillionsOfDollars_GameRootControl.Instance().dealDetail;
            // This must come before SetActive(true), because the detail panel's OnEnable reads
            // toIndex.
            trans.GetComponent<MillionsOfDollars_DealDetailPanelCtrl>().toIndex = clickIndex;
            trans.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
        void OnClick_Threaten()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.THREATEN_SEND(clickIndex);
            gameObject.SetActive(false);
        }
        void OnClick_Gift()
        {
            // Unlike the other actions, this one leaves the menu open and plays no click sound.
            CommonFunc.ShowGiftDlg("/Canvas/GameRoot", NetManager.Instance().userData.roomMemberDataList[clickIndex].userid);
        }
        void OnEnable()
        {
            // Re-checked on every opening, so using the last threat card disables the button the
            // next time.
            if (MillionsOfDollars_Data.Instance().playerDataList[MillionsOfDollars_Data.Instance().myIndex].threatenCardCount > 0)
            {
                buttonThreaten.interactable = true;
            }
            else
            {
                buttonThreaten.interactable = false;
            }
        }
    }
}
