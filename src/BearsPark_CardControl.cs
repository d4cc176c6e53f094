/*
 * A card object that passes the base class's click and 3D drag events on to callbacks and routes
 * its confirm and cancel buttons through two more callbacks. Each frame it keeps its score sprite
 * pinned to a child, and it can pulse a highlight on its first child's renderer.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 扑克牌
/// </summary>
public class BearsPark_CardControl : AlvaraBaseControl {
    public Collider2D theCollider;
    /// <summary>
    /// 分数
    /// </summary>
    public SpriteRenderer theScoreSpriteRender;
    /// <summary>
    /// 确认
    /// </summary>
    public GameObject btn_Sure;
    /// <summary>
    /// 取消
    /// </summary>
    public GameObject btn_Cancel;

    #region 逻辑相关
    /// <summary>
    /// 点击的回调
    /// </summary>
    public Action<BearsPark_CardControl> clickCallBack;
    /// <summary>
    /// 拖动的回调
    /// </summary>
    public Action<Vector3> dragCallBack;
    /// <summary>
    /// 确认的回调
    /// </summary>
    public Action sureCallBack;
    /// <summary>
    /// 取消
    /// </summary>
    public Action cancelCallBack;

    [HideInInspector]
    public BearsPark_CardBean bean;


    void Update () {
        // Copies x and y of the first child's second child into the score sprite each frame,
        // keeping the sprite's own z.
        if (theScoreSpriteRender != null) {
            Vector3 inPos = theScoreSpriteRender.transform.position;
            Vector3 scorePos = transform.GetChild(0).GetChild(1).position;
            inPos.x = scorePos.x;
            inPos.y = scorePos.y;
            theScoreSpriteRender.transform.position = inPos;
        }
    }
    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData"></param>
    public override void Touch_Click(BaseEventData eventData) {
        // Base handling runs before the callback.
        base.Touch_Click(eventData);
        if (clickCallBack != null) {
            this.clickCallBack(this);
        }
    }
    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="pDelta"></param>
    public override void Touch_Drag3D(Vector3 pDelta) {
        base.Touch_Drag3D(pDelta);
        if (dragCallBack != null) {
            this.dragCallBack(pDelta);
        }
    }
    /// <summary>
    /// 确认
    /// </summary>
    public void Btn_Sure_Click() {
        if (sureCallBack != null) {
            this.sureCallBack();
        }
    }
    /// <summary>
    /// 取消
    /// </summary>
    public void Btn_Cancel_Click() {
        if (cancelCallBack != null) {
            this.cancelCallBack();
        }
    }
    private DG.Tweening.Tweener tweener;
    public void ShowHelpLight(bool toLight) {
        // Only one tween is created, so repeated calls while lit do nothing. It fades the color
        // toward (0.5, 0.5, 0) over 1 s and back, forever.
        if (toLight) {
            if (tweener == null) {
                tweener = transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(0.5f, 0.5f, 0f), 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
        } else {
            // Turning off kills the tween and resets the color to white; nothing happens if it was
            // not lit.
            if (tweener != null) {
                tweener.Kill();
                tweener = null;
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }
    #endregion
}
