/*
 * Lets the player pick exactly three goods from a set of toggles. The picks go to the local game
 * in tutorial mode or to the server online. Selection state lives both in selectedIndex and in
 * which stockSelected image is active, and the two are always flipped together. Outside the
 * tutorial, Show arms a timeout that closes the panel without sending picks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Manila;

public class PanelSelectStock : MonoBehaviour
{
    public Image[] stockStatus;
    public Image[] stockSelected;
    private List<int> selectedIndex = new List<int>();
    public void Onclick(int index)
    {
        // The tutorial forbids choosing goods 3.
        if (MNL_MainGame.mode == RunMode.Tutorial && index == 3)
        {
            return;
        }
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        // With three picked, only deselecting works; a click on an unpicked item just plays the
        // sound.
        if (this.selectedIndex != null && this.selectedIndex.Count >= 3)
        {
            if (stockSelected[index].gameObject.activeInHierarchy)
            {
                stockSelected[index].gameObject.SetActive(false);
                stockStatus[index].gameObject.SetActive(true);
                selectedIndex.Remove(index);
            }
        }
        else
        {
            if (stockSelected[index].gameObject.activeInHierarchy)
            {
                stockSelected[index].gameObject.SetActive(false);
                stockStatus[index].gameObject.SetActive(true);
                selectedIndex.Remove(index);
            }
            else
            {
                stockSelected[index].gameObject.SetActive(true);
                stockStatus[index].gameObject.SetActive(false);
                selectedIndex.Add(index);
            }
        }
    }

    public void Show(int timeout)
    {
        this.selectedIndex.Clear();
        // Show clears the picks and resets every toggle, so reopening never keeps old choices.
        for (int i = 0; i < stockSelected.Length; i++)
        {
            stockSelected[i].gameObject.SetActive(false);
            stockStatus[i].gameObject.SetActive(true);
        }
        this.gameObject.SetActive(true);
        if (MNL_MainGame.mode != RunMode.Tutorial)
        {
            this.Invoke("Dismiss", timeout);
        }
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
        // CancelInvoke drops a pending timeout so it can't close a later Show early.
        if (MNL_MainGame.mode != RunMode.Tutorial)
        {
            this.CancelInvoke("Dismiss");
        }
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        if (MNL_MainGame.mode == RunMode.Tutorial)
        {
            // In the tutorial a wrong count is ignored silently, with no message.
            if (this.selectedIndex != null && selectedIndex.Count == 3)
            {
                int[] keys = new int[selectedIndex.Count];
                for (int i = 0; i < selectedIndex.Count; i++)
                {
                    keys[i] = selectedIndex[i];
                }
                // Tutorial keys are sorted, while online keys go out in click order. Example:
                // clicks 4, 1, 2 give [1,2,4] here and [4,1,2] to the server.
                System.Array.Sort(keys);
                MNL_MainGame.Instance().OnRecvSelectStockComplete(0, keys);
                MNL_GameGuide.Instance().OnStepFinish();
                this.Dismiss();
            }
        }
        else
        {
            if (this.selectedIndex != null && selectedIndex.Count == 3)
            {
                int[] keys = new int[selectedIndex.Count];
                for (int i = 0; i < selectedIndex.Count; i++)
                {
                    keys[i] = selectedIndex[i];
                }
                NetManager.Instance().netSendMsg.manila.Send_SelectStockComplete(keys);
                this.Dismiss();
            }
            else
            {
                CommonFunc.ShowMessage("请选择三种货物");
            }
        }
    }
}
