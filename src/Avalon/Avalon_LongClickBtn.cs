/*
 * While a pointer is held down on this object, a grayed team-proposal result is shown for the
 * action result whose index equals this object's sibling index. The panel goes away when the
 * pointer is released. A result with issucess of 0 shows nothing. The panel is created under the
 * game root and told not to destroy itself, so OnPointerUp is the only code that removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_LongClickBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// The panel created on press, kept so the release handler can destroy it.
        /// </summary>
        private GameObject prefab = null;
        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("OnPointerDown");
            // Sibling order must match the order of Avalon_Data.actionresults, because the sibling
            // index is used directly as the list index.
            int index = transform.GetSiblingIndex();

            var result = Avalon_Data.Instance().actionresults[index];
            if (result.issucess == 0)
            {
                return;
            }
            else
            {
                prefab = Instantiate(Avalon_GameRootControl.Instance().panelActionVoteResultGray, Avalon_GameRootControl.Instance().transform, false);
                prefab.name = Avalon_GameRootControl.Instance().panelActionVoteResultGray.name;
                string round = $"第{result.round}局";
                // Copying into a new list lets the shift below change only the displayed numbers,
                // not the stored result.
                List<int> selectIndex = new List<int>(result.membersIndex);
                for (int i = 0; i < selectIndex.Count; i++)
                {
                    // Turns zero-based member indexes into one-based seat numbers, so members [0,
                    // 3] display as "1,4".
                    selectIndex[i] = ++selectIndex[i];
                }
                string[] selectIndexName = Array.ConvertAll<int, string>(selectIndex.ToArray(), delegate (int i) { return i.ToString(); });
                string description = $"{result.makerIndex + 1}号玩家提议由\n{string.Join(",", selectIndexName)}号玩家组成队伍";
                string vote = $"赞成：{result.agreeCount}， 反对：{result.disagreeCount}";
                string totalresult = $"{round}\n{description}\n{vote}";
                // A null callback and isDestroy false mean no 8-second timer is set, which leaves
                // the lifetime to OnPointerUp.
                prefab.GetComponent<Avalon_PanelActionVoteResult>().ShowPanel(result.issucess, totalresult, null,false);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (prefab != null)
            {
                Destroy(prefab.gameObject);
            }
        }
    }
}
