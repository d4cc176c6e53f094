/*
 * Shows a dialog where the user picks which of their earned titles to display. Enabling it asks
 * the server for all honours. Refresh then reads the user's title list from NetManager, records
 * the id of the title currently active, and sizes and reloads the looping scroll list. OnClick_Go
 * closes the dialog, writes the title for the chosen id into the user data and sends the
 * activation request with that id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SG;

public class SetTitleDlg : MonoBehaviour
{
    public Sprite btnOn;
    public Sprite btnOff;
    [HideInInspector]
    public List<string> titles = new List<string>();
    [HideInInspector]
    public int id = -100;
    [HideInInspector]
    public string defaultTitle;
    private string strActiveTitle;

    public void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserHonorService();
    }

    public void Refresh()
    {
        List<TitleItemData> titleItemDataList = NetManager.Instance().userData.titleItemDataList;
        strActiveTitle = NetManager.Instance().userData.title;

        //---------------------------------------更新当前位置---------------------------------------------
        for (int i = 0; i < titleItemDataList.Count; ++i)
        {
            if (titleItemDataList[i].title == strActiveTitle)
            {
                id = titleItemDataList[i].id;
                break;
            }
        }
        //-------------------------------------------------------------------------------------------------
        Transform transLoopList = transform.Find("ImageBG/Loop Vertical Scroll Rect");
        // Sets one scroll row per title in the user's list before the list is rebuilt.
        transLoopList.GetComponent<LoopVerticalScrollRect>().totalCount = titleItemDataList.Count;
        transLoopList.GetComponent<InitOnStart>().Refresh();
    }

    //----------------------------------------------------------------------------------------------
    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    //----------------------------------------------------------------------------------------------
    public void OnClick_Go()
    {
        // Destroy is deferred to the end of the frame, so the rest of this method still runs after
        // the dialog is told to close.
        OnClick_Close();

        if (id == -100)
        {
            return;
        }
        //---------------------------------------设置较验---------------------------------------------

        List<TitleItemData> titleItemDataList = NetManager.Instance().userData.titleItemDataList;
        for (int i = 0; i < titleItemDataList.Count; ++i)
        {
            if (titleItemDataList[i].id == id)
            {
                strActiveTitle = titleItemDataList[i].title;
                break;
            }
        }

        // If no entry carries the chosen id, strActiveTitle keeps the value Refresh read, so the
        // local title stays the same while the request is still sent.
        NetManager.Instance().userData.title = strActiveTitle;
        WebSendMessage.Instance().SendActiveUserHonorService(id);
    }

    //----------------------------------------------------------------------------------------------
    public static void CreatSetTitle(Transform transParent, GameObject prefab)
    {
        GameObject nf = GameObject.Instantiate(prefab);
        nf.name = "SetTitleDlg";
        nf.transform.SetParent(transParent, false);
    }

}
