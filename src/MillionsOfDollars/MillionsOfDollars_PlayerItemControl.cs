/*
 * One player's slot in the seat list, holding that player's user ID. During play, when the local
 * user is a room member, clicking its skin opens the deal panel over another player's slot.
 * Otherwise the click opens the gift dialog for the room member at the same position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_PlayerItemControl : MonoBehaviour
    {
        public int playerId;

        public Func<bool, bool> ChooseMemBerCallback;

        void Start()
        {
             transform.Find("ImageRoleTagBg").GetComponent<Button>().onClick.AddListener(OnClick_RoleTag);

            transform.Find("ButtonSkin").GetComponent<Button>().onClick.AddListener(OnClick_Skin);
        }

        void OnClick_Skin()
        {
            if ( MillionsOfDollars_Data.Instance().gameState == (int)GEnum.gameState.PLAY
                && NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
            {
                // During play, clicking one's own slot does nothing.
                if (playerId != NetManager.Instance().userData.userid)
                {
                    Transform deal = MillionsOfDollars_GameRootControl.Instance().deal;
                    // The sibling index links this slot to the deal panel and to
                    // roomMemberDataList, so slot order must match member order.
                    deal.GetComponent<MillionsOfDollars_DealPanelCtrl>().clickIndex = transform.GetSiblingIndex();
                    deal.Find("Image").position = transform.position;
                    deal.gameObject.SetActive(true);
                }
            }
            else
            {
                CommonFunc.ShowGiftDlg("/Canvas/GameRoot",NetManager.Instance().userData.roomMemberDataList[transform.GetSiblingIndex()].userid);
            }


        }

        public int ClearChoose()
        {
            // A result of -1 means this slot was not chosen. A second call also returns -1,
            // because the marker is hidden by then.
            Transform imageRoleTag = transform.Find("ImageChoose");
            if (imageRoleTag && imageRoleTag.gameObject.activeSelf)
            {
                imageRoleTag.gameObject.SetActive(false);
                return playerId;
            }
            return -1;
        }

        public void OnClick_RoleTag()
        {
        }

        public void ChangeRole(Sprite sprite)
        {
        }
    }
}
