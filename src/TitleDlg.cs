/*
 * Runs the title picker: enabling it asks the server for the user's honors, and Refresh selects
 * the entry whose title matches the user's current title and sets the looping scroll list's count.
 * Rows write their choice into id, and Confirm sends it as the active honor.
 */
using SG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleDlg : MonoBehaviour
{
    /// <summary>
    /// -100 means nothing chosen, in which case Confirm only closes; rows use -1 for a deselected
    /// choice.
    /// </summary>
    public int id = -100;
    public Sprite btnOn;
    public Sprite btnOff;
    string strActiveTitle;

    
    public string GetLocalActiveTitle()
    {
        return strActiveTitle;
    }

    public void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserHonorService();
    }

    public void Refresh()
    {
        List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;

        //设置本地存储的称号
        strActiveTitle = NetManager.Instance().userData.title;
        for(int i= 0;i< list.Count;i++)
        {
            if(list[i].title == strActiveTitle)
            {
                this.id = list[i].id;
                break;
            }
        }

        Transform content = transform.Find("Loop Vertical Scroll Rect");
        content.GetComponent<LoopVerticalScrollRect>().totalCount = list.Count;
        content.GetComponent<InitOnStart>().Refresh();
    }

    public void OnClick_Close()
    {
        gameObject.SetActive(false);
    }

    //点击确认按钮
    public void OnClick_Confirm()
    {
        OnClick_Close();
        if (id == -100)
        {
            return;
        }

        // The cached title is updated before the request, so GetLocalActiveTitle reflects the
        // choice; an id absent from the list leaves it unchanged.
        List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;
        for(int i=0;i< list.Count;i++)
        {
            if(list[i].id == id)
            {
                strActiveTitle = list[i].title;
                break;
            }
        }

        WebSendMessage.Instance().SendActiveUserHonorService(id);
    }
}
