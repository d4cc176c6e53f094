/*
 * Entry in a map chooser list. Clicking the entry passes the whole control to a listener, while
 * the confirm button passes only mapIndex; either click does nothing when its callback is unset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BearsPark_MapChooseControl : MonoBehaviour
{

    public Image theImage;

    public List<Image> theResourcesImage;

    public GameObject choosedBg;

    public GameObject chooseBtn;

    [HideInInspector]
    public int mapIndex;

    public BearsPark_MapBean bean;

    /// <summary>
    /// Receives this control itself, so the listener can read any of its public fields.
    /// </summary>
    public System.Action<BearsPark_MapChooseControl> clickCallBack;

    public System.Action<int> sureCallBack;

    public void Btn_Click()
    {
        if (clickCallBack != null)
        {
            clickCallBack(this);
        }
    }

    public void Btn_ChooseBtn_Click()
    {
        if (sureCallBack != null)
        {
            sureCallBack(mapIndex);
        }
    }
}
