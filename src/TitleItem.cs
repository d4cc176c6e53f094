/*
 * Drives one row of the title picker: ScrollCellIndex binds it to an entry of titleItemDataList
 * and lights its button when that entry's id equals the dialog's id, and OnClick_Choose updates
 * the dialog's id and the row sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleItem : MonoBehaviour
{
    [SerializeField] private Text textName; // 称号名字

    public Image imgBtn;

    public bool checkOn;

    private int id = -200;


    public void OnClick_Choose()
    {
        TitleDlg dlg = GameObject.Find("Canvas/TitleOption").GetComponent<TitleDlg>();
        Transform content = GameObject.Find("Canvas/TitleOption").transform.Find("Loop Vertical Scroll Rect/Content");
        // Clears every row under the content, this one included, before applying the new choice.
        for (int i = 0; i < content.childCount; ++i)
        {
            TitleItem item = content.GetChild(i).GetComponent<TitleItem>();
            item.imgBtn.sprite = dlg.btnOff;
            item.checkOn = false;
        }

        if (checkOn == false)
        {
            checkOn = true;
            dlg.id = id;
            imgBtn.sprite = dlg.btnOn;
        }
        else
        {
            checkOn = false;
            dlg.id = -1;
            imgBtn.sprite = dlg.btnOff;
        }
    }

    void ScrollCellIndex(int idx)
    {
        TitleDlg dlg = GameObject.Find("Canvas/TitleOption").GetComponent<TitleDlg>();
        List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;

        // Indices past the list leave the row untouched, keeping whatever it showed before.
        if (idx >= list.Count)
        {
            return;
        }

        this.id = list[idx].id;
        // An entry with id -1 is shown as the no-title option.
        if (id == -1)
        {
            textName.text = "无";
        }
        else
        {
            textName.text = list[idx].title;
        }

        checkOn = (id == dlg.id);

        if (checkOn)
        {
            imgBtn.sprite = dlg.btnOn;
        }
        else
        {
            imgBtn.sprite = dlg.btnOff;
        }
    }
}
