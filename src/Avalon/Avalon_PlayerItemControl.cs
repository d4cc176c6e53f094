/*
 * Drives one player seat. Clicking the skin either toggles this seat's selection mark or opens a
 * gift dialog for the seat's member. Clicking the role image opens a role picker over it. Marking
 * goes through ChooseMemBerCallback, which outside code assigns: it receives the mark's current
 * state and answers whether a new mark is allowed. ClearChoose reads a mark and resets it.
 * playerId is filled in by Avalon_PlayerRootControl.Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_PlayerItemControl : MonoBehaviour
    {
        /// <summary>
        /// The callback receives true when a mark is being removed and false when one is being
        /// added. Only in state 2, when adding, does a false return keep the mark off.
        /// </summary>
        public Func<bool, bool> ChooseMemBerCallback = null;
        /// <summary>
        /// User id of the member in this seat; ClearChoose returns it for a marked seat.
        /// </summary>
        public int playerId = 0;
        // Start is called before the first frame update
        void Start()
        {
            //角色按钮具有查看/调整角色牌功能
            transform.Find("ImageRole").GetComponent<Button>().onClick.AddListener(OnClick_Role);
            //皮肤按钮相当于头像按钮，用于选择队员，或者赠送礼物。
            transform.Find("ButtonSkin").GetComponent<Button>().onClick.AddListener(OnClick_Skin);
            
        }

        /// <summary>
        /// 点击头像，选择队员或目标；其他时候打开送礼界面。
        /// </summary>
        private void OnClick_Skin()
        {
            // Team picking applies only while state is 2 and the local user id equals makerId.
            // Every other combination falls through to the next branches.
            if (Avalon_Data.Instance().state == 2 && NetManager.Instance().userData.userid == Avalon_Data.Instance().makerId)
            {
                //队长选择队员
                if (ChooseMemBerCallback == null)
                {
                    return;
                }
                Transform imageChoose = transform.Find("ImageChoose");
                if (imageChoose)
                {
                    bool isActive = imageChoose.gameObject.activeSelf;
                    // Removing a mark always succeeds: the callback is told, its answer is
                    // ignored, and the mark is cleared.
                    if (isActive)
                    {
                        ChooseMemBerCallback.Invoke(isActive);
                        imageChoose.gameObject.SetActive(!isActive);
                    }
                    else if (ChooseMemBerCallback.Invoke(isActive))
                    {
                        imageChoose.gameObject.SetActive(!isActive);
                    }
                }
            }
            else if (Avalon_Data.Instance().state == 5 && Avalon_Data.Instance().myRole == 6)
            {
                //只能选择一名玩家
                if (ChooseMemBerCallback == null)
                {
                    return;
                }
                Transform imageChoose = transform.Find("ImageChoose");
                if (imageChoose)
                {
                    bool isActive = imageChoose.gameObject.activeSelf;
                    // In this single-target mode the callback's answer is ignored, and the mark is
                    // toggled either way.
                    ChooseMemBerCallback.Invoke(isActive);
                    imageChoose.gameObject.SetActive(!isActive);
                    if (!isActive)
                    {
                        // Adding a mark clears ImageChoose on every sibling seat, so at most one
                        // seat stays marked. The callback hears only about this seat, not about
                        // the seats that were cleared.
                        foreach (Transform item in transform.parent)
                        {
                            Transform otherChoose = item.Find("ImageChoose");
                            if (otherChoose != null && otherChoose != imageChoose)
                            {
                                otherChoose.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            else
            {
                // The sibling index is used as the roomMemberDataList index, which holds because
                // Init fills seats in member order.
                CommonFunc.ShowGiftDlg("/Canvas/GameRoot", NetManager.Instance().userData.roomMemberDataList[transform.GetSiblingIndex()].userid);
            }
        }

        /// <summary>
        /// Returns this seat's playerId and clears the mark if it was on; returns -1 if the mark is
        /// off or missing. Calling it on every seat therefore yields the picked ids, with -1 for
        /// the rest.
        /// </summary>
        public int ClearChoose()
        {
            Transform imageChoose = transform.Find("ImageChoose");
            if (imageChoose)
            {
                if (imageChoose.gameObject.activeSelf)
                {
                    imageChoose.gameObject.SetActive(false);
                    return playerId;
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// 点击角色，查看身份
        /// </summary>
        public void OnClick_Role()
        {
            Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
            GameObject prefab = root.playerRoot.GetComponent<Avalon_PlayerRootControl>().RolePickerPrefab;
            Transform imgRole = transform.Find("ImageRole");
            // The picker is placed at the role image's pivot and parented to the game root so it
            // draws over the seats.
            GameObject copy = Instantiate(prefab, root.GetPovitPosition(imgRole), Quaternion.identity, root.transform);
            //debug
            Debug.Log("--------");
            Debug.Log("myRole : " + Avalon_Data.Instance().myRole);
            Debug.Log("playerCount : " + Avalon_Data.Instance().playerCount);
            for (int i = 0; i < Avalon_Data.Instance().playerroles.Count; i++)
            {
                Debug.Log(Avalon_Data.Instance().playerroles[i]);
            }
            Debug.Log("--------");
            //end debug
            copy.GetComponent<Avalon_RolePicker>().ShowRolePicker(imgRole.transform, delegate ()
            {
            });
            
        }

        /// <summary>
        /// The sprite is applied even if it is not in the parent's RoleSprites; that case only logs
        /// a warning. The parent must carry Avalon_PlayerRootControl.
        /// </summary>
        public void ChangeRole(Sprite sprite)
        {
            transform.Find("ImageRole").GetComponent<Image>().sprite = sprite;
            List<Sprite> spriteList = transform.parent.GetComponent<Avalon_PlayerRootControl>().RoleSprites;
            if (spriteList.FindIndex(p => p == sprite) < 0)
            {
                Debug.LogWarning("未找到对应图片");
            }

        }
    }
}
