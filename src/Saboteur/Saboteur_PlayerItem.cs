/*
 * Handles a click on a player avatar. When its ImageFrame child is active, OnClickCallback
 * receives the avatar's sibling index. Otherwise, outside Tutorial mode, a gift dialog opens for
 * the room member at that same index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// 玩家头像物体控制
    /// </summary>
    public class Saboteur_PlayerItem : MonoBehaviour
    {
        public System.Action<int> OnClickCallback;
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(PlayerItem_OnClick);
        }


        private void PlayerItem_OnClick()
        {
            if (transform.Find("ImageFrame").gameObject.activeSelf == true)
            {
                // Called without a null check, so OnClickCallback must be assigned before a click
                // can land while the frame is active.
                OnClickCallback(transform.GetSiblingIndex());
            }
            else
            {
                if(Saboteur_GameData.Instance().runMode != RunMode.Tutorial)
                {
                    // The sibling index is also used to index roomMemberDataList, so the avatar
                    // order must match the member order.
                    CommonFunc.ShowGiftDlg("/Canvas/GameRoot",NetManager.Instance().userData.roomMemberDataList[transform.GetSiblingIndex()].userid);
                }
            }
        }
    }
}
