
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 选牌
/// </summary>
public class BearsPark_CardChooseControl : MonoBehaviour
{
    /// <summary>
    /// 选牌时的图片
    /// </summary>
    public Image theImage;
    /// <summary>
    /// 选牌时在右上显示的 数字背景
    /// </summary>
    public GameObject bg_num;
    /// <summary>
    /// 选牌时在右上显示的 数字
    /// </summary>
    public Text text_num;
    /// <summary>
    /// 已经选中状态的背景
    /// </summary>
    public GameObject choosedBg;
    /// <summary>
    /// 选牌按钮
    /// </summary>
    public GameObject chooseBtn;

    #region 逻辑相关
    [HideInInspector]
    public BearsPark_CardBean bean;
    /// <summary>
    /// 点击的回调
    /// </summary>
    public Action<BearsPark_CardChooseControl> clickCallBack;
    /// <summary>
    /// 点击选牌按钮的回调
    /// </summary>
    public Action<BearsPark_CardBean> sureCallBack;
    /// <summary>
    /// 点击
    /// </summary>
    public void Btn_Click()
    {
        if (clickCallBack != null)
        {
            this.clickCallBack(this);
        }
    }

    /// <summary>
    /// 选牌按钮的点击事件
    /// </summary>
    public void Btn_ChooseBtn_Click()
    {
        if (sureCallBack != null)
        {
            this.sureCallBack(bean);
        }
    }
    #endregion
}
