
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 扑克
/// </summary>
public class BearsPark_CardUIControl : MonoBehaviour
{
    /// <summary>
    /// 扑克
    /// </summary>
    public Image bg;
    /// <summary>
    /// 扑克上的图片
    /// </summary>
    public Image theImage;
    /// <summary>
    /// 数字底部
    /// </summary>
    public GameObject num;
    /// <summary>
    /// 数字
    /// </summary>
    public Text text_num;

    #region 逻辑相关
    [HideInInspector]
    public BearsPark_CardBean bean;
    /// <summary>
    /// 点击的回调
    /// </summary>
    public Action<BearsPark_CardBean> clickCallBack;
    /// <summary>
    /// 点击
    /// </summary>
    public void Btn_Click() {
        if (clickCallBack != null) {
            this.clickCallBack(bean);
        }
    }
    #endregion
}
