/*
 * Fills a two-card choice panel for one tribe, lets the player tick one card, and sends that
 * choice on confirm. Show derives the two card IDs from the tribe, draws each card and its
 * function icons, preselects the first card, starts a per-second countdown and then activates the
 * panel. OnSelectTribeCard keeps the two check marks and selectedTribeCardID in step, and
 * OnClickConfirm sends that ID, so Show must run before a confirm makes sense. The timeout field
 * is shared by Show, StartCountDown, StopCountDown and the repeating tick, and GetTimeout returns
 * its live value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PanelSelectTribeCard : MonoBehaviour
{
    public Transform[] transTribeCards;
    public Text textCountDown;
    public Transform transCheckMark_1;
    public Transform transCheckMark_2;

    /// <summary>
    /// Set only by Show; after Show, selectedTribeCardID always holds one of these two IDs.
    /// </summary>
    private int tribeCard_1;
    private int tribeCard_2;
    private int timeout;
    private int selectedTribeCardID;

    public InputField inputField;

    public void Show(int tribeID, int timeout)
    {
        this.timeout = timeout;

        // Each tribe owns two consecutive IDs: tribeID 1 gives 101 and 102, and tribeID 3 gives
        // 105 and 106.
        tribeCard_1 = 100 + tribeID * 2 - 1;
        tribeCard_2 = 100 + tribeID * 2;
        Wonder_TribeCard_Data data = Wonder_TribeCardHelper.Instance().GetCardDataByID(tribeCard_1);
        Wonder_TribeCard_Data data2 = Wonder_TribeCardHelper.Instance().GetCardDataByID(tribeCard_2);

        transTribeCards[0].GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetTribeCardSprite(tribeCard_1);
        transTribeCards[1].GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetTribeCardSprite(tribeCard_2);

        Transform transFunction1 = transTribeCards[0].Find("Function");
        Transform transFunction2 = transTribeCards[1].Find("Function");
        // Each child slot under Function shows one icon per entry in functionList; slots past the
        // end of the list are hidden, and list entries past the slot count are not drawn.
        for (int i = 0; i < transFunction1.childCount; i++)
        {
            if (i < data.functionList.Count)
            {
                transFunction1.GetChild(i).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetTribeCardElementSprite(data.ID, i, false);
                transFunction1.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transFunction1.GetChild(i).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < transFunction2.childCount; i++)
        {
            if (i < data2.functionList.Count)
            {
                transFunction2.GetChild(i).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetTribeCardElementSprite(data2.ID, i, false);
                transFunction2.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transFunction2.GetChild(i).gameObject.SetActive(false);
            }
        }

        // Preselects the first card, so a confirm with no click sends tribeCard_1.
        OnSelectTribeCard(0);
        // StartCountDown ignores a zero or negative time, so such a timeout leaves any earlier
        // countdown running as it was.
        StartCountDown(timeout);
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void Close()
    {
        Dismiss();
        StopCountDown();
    }

    public void OnClickSelectTribeCard(int index)
    {
        Wonder_AudioManager.Instance.PlayClickAudioSource ("music_click_1");
        OnSelectTribeCard(index);
    }

    public void OnSelectTribeCard(int index)
    {
        // Any index other than 0 selects the second card.
        if (index == 0)
        {
            transCheckMark_1.gameObject.SetActive(true);
            transCheckMark_2.gameObject.SetActive(false);
            selectedTribeCardID = tribeCard_1;
        }
        else
        {
            transCheckMark_1.gameObject.SetActive(false);
            transCheckMark_2.gameObject.SetActive(true);
            selectedTribeCardID = tribeCard_2;
        }
    }

    public void OnClickConfirm()
    {
        // In Watch and Replay modes a confirm does nothing, not even the click sound.
        if (Wonder_Game.Instance().IsRunMode(new RunMode[] { RunMode.Watch, RunMode.Replay}))
        {
            return;
        }

        if (Wonder_Game.Instance().IsRunMode(new RunMode[] { RunMode.Tutorial }))
        {
            // In the tutorial only the second card finishes guide step 2; the first card shows a
            // hint message, and in both cases nothing is sent to the server.
            if(selectedTribeCardID == tribeCard_2)
            {
                Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_2);
            }
            else
            {
                CommonFunc.ShowMessage("请选择女族部落卡B");
            }
            return;
        }

        Wonder_AudioManager.Instance.PlayClickAudioSource ("music_click_1");
        NetManager.Instance().netSendMsg.wonder.SendPlayerSelectTribeCardComplete(selectedTribeCardID);
    }

    public void StartCountDown(int time)
    {
        if (time <= 0)
        {
            return;
        }
        StopCountDown();
        timeout = time;
        textCountDown.text = timeout.ToString();
        textCountDown.gameObject.SetActive(true);
        if (IsInvoking("UpdateDownTimeImage"))
        {
            CancelInvoke("UpdateDownTimeImage");
        }
        // The first tick fires at once and shows the full time before decrementing, then one tick
        // per second follows.
        InvokeRepeating("UpdateDownTimeImage", 0, 1);
    }

    public void StopCountDown()
    {
        timeout = 0;
        CancelInvoke("UpdateDownTimeImage");
        textCountDown.gameObject.SetActive(false);
    }
    private void UpdateDownTimeImage()
    {
        textCountDown.text = timeout.ToString();
        // Decrementing stops at 0 but the tick keeps repeating until StopCountDown cancels it, so
        // the text stays on 0.
        if (timeout > 0)
        {
            timeout--;
        }
    }

    public int GetTribeCardID(int index)
    {
        if (index == 0)
        {
            return tribeCard_1;
        }
        else
        {
            return tribeCard_2;
        }
    }

    public int GetTimeout()
    {
        return timeout;
    }
}
