using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the main panel's title list (UIRoot/PopWindow/SetTitleDlg); id -1 is the "none" entry.
/// </summary>
public class SetTitleItem : MonoBehaviour
{
    [SerializeField] private Text textName; // 称号名字

    public Image imgBtn;

    public bool checkOn;

    private int id = -200;

    public void OnClick_Choose()
    {
        SetTitleDlg dlg = GameObject.Find("Canvas/UIRoot/PopWindow/SetTitleDlg").GetComponent<SetTitleDlg>();
        // Clears every row first, this one too, so the tapped row is the one checked.
        for (int i = 0; i < transform.parent.childCount; ++i)
        {
            SetTitleItem item = transform.parent.GetChild(i).GetComponent<SetTitleItem>();
            item.imgBtn.sprite = dlg.btnOff;
            item.checkOn = false;
        }
        checkOn = true;
        dlg.id = id;
        imgBtn.sprite = dlg.btnOn;
    }

    void ScrollCellIndex(int idx)
    {
        SetTitleDlg dlg = GameObject.Find("Canvas/UIRoot/PopWindow/SetTitleDlg").GetComponent<SetTitleDlg>();
        List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;

        if (idx >= list.Count)
        {
            return;
        }

        this.id = list[idx].id;
        if (id == -1)
        {
            textName.text = "无";
        }
        else
        {
            textName.text = list[idx].title;
        }

        // Checked state comes from the dialog, because recycled cells do not keep their own selection.
        checkOn = (id == dlg.id);
        imgBtn.sprite = checkOn ? dlg.btnOn : dlg.btnOff;
    }
}
