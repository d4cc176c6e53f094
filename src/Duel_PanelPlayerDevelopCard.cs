/*
 * Shows a player's develop cards as images in this object's child slots and opens a detail panel
 * when a slot is clicked. Refresh_Develop keeps a copy of the card ids in develops, which
 * Onclick_SeeCardInfo indexes by slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duel_PanelPlayerDevelopCard : MonoBehaviour
{
    [SerializeField]
    private Duel_PanelSeeDevelopCard panelSeeDevelop;

    public void InitPanel()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void Refresh_Develop(Duel_PlayerInfo playerInfoData)
    {
        // A null player leaves the slots and the stored list unchanged, while an empty or null
        // card list hides every slot.
        if (playerInfoData != null)
        {
            if (playerInfoData.ownDevelop == null || playerInfoData.ownDevelop.Count <= 0)
            {
                InitPanel();
                return;
            }
            develops.Clear();
            develops.AddRange(playerInfoData.ownDevelop);

            // When there are more cards than slots, the slots are left unchanged, though develops
            // already holds the new list.
            if (develops.Count <= transform.childCount)
            {
                InitPanel();
                for (int i = 0; i < develops.Count; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                    transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop(develops[i]);
                }
            }
        }
    }

    List<int> develops = new List<int>();
    public void Onclick_SeeCardInfo(int index)
    {
        // Out-of-range indexes are ignored, including any click before the first refresh.
        if(index<0 || index >= develops.Count)
        {
            return;
        }

        panelSeeDevelop.ShowDevelopCard(develops[index]);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
