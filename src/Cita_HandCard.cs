/*
 * Handles pointer input on one hand card. A press held longer than durationTime lifts and enlarges
 * the card as a preview, and releasing puts it back. A short click reports the card through the
 * callback given to Init. Update watches the held press, the down and up handlers record and
 * restore position and draw order, and OnPointerClick decides whether a click counts. A
 * tutorial-only path also advances Cita_GameGuide.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_HandCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public delegate void EventOnClickedSelect(int cardid);
    private EventOnClickedSelect eventOnClickedSelect;

    public Transform transformCard;
    public float durationTime = 0.5f; // 设置长按时间为0.5秒
    /// <summary>
    /// Set by Init and passed to the click callback. -1 means not set yet, or already used in the
    /// tutorial.
    /// </summary>
    private int card_index = -1;

    private bool isPointerDown;//是否按下卡牌
    private bool longPressTriggered;//是否长按卡牌
    private float pressDownTime;//按下时的时间
    private float pressUpTime;//抬起时的时间
    private Vector3 position;//卡牌初始位置
    private int sibling_index;//卡牌初始位置序号

    public void Init(int index, EventOnClickedSelect eventOnClickedSelect)
    {
        card_index = index;
        this.eventOnClickedSelect = eventOnClickedSelect;
    }

    void Update()
    {
        // Fires once per press, because longPressTriggered stays true until the next accepted
        // press.
        if (isPointerDown && !longPressTriggered)
        {
            if (Time.time - pressDownTime > durationTime)
            {
                longPressTriggered = true;
                if (longPressTriggered)
                {
                    AnimPreviewCard();
                }
            }
        }
    }

    /// <summary>
    /// 按下卡牌
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        pressDownTime = Time.time;
        // A new press within 0.1 s of releasing a long press is ignored. For example, release at
        // 5.00 and press at 5.05 leaves isPointerDown false.
        if (longPressTriggered && (pressDownTime - pressUpTime <= 0.1f))
        {
            return;
        }
        isPointerDown = true;
        longPressTriggered = false;

        // Turning off the parent layout group stops it from moving the card back while the preview
        // has it lifted.
        HorizontalLayoutGroup cardLayout = this.transform.parent.GetComponentInParent<HorizontalLayoutGroup>();
        if (cardLayout != null)
        {
            cardLayout.enabled = false;
        }


        // OnPointerUp uses these to put the card back in its place and draw order.
        position = this.transform.position;
        sibling_index = this.transform.GetSiblingIndex();
    }

    /// <summary>
    /// 抬起卡牌
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        pressUpTime = Time.time;

        if (longPressTriggered)
        {
            // Duration 0 makes the restore immediate.
            this.transform.DOMove(position, 0);
            this.transform.DOScale(new Vector3(1, 1, 1), 0);
            this.transform.SetSiblingIndex(sibling_index);
        }
    }

    /// <summary>
    /// 长按卡牌后，卡牌向上浮动并显示信息
    /// </summary>
    public void AnimPreviewCard()
    {
        if (longPressTriggered)
        {
            if (Cita_Game.Instance().IsRunMode(RunMode.Online) ||
                Cita_Game.Instance().IsRunMode(RunMode.Single) ||
                Cita_Game.Instance().IsRunMode(RunMode.Watch))
            {
                Transform canvasTransform = GameObject.Find("Canvas").transform;

                // Raises the card by 300 scaled by the canvas scale, which is 150 world units at
                // scale 0.5. The card is then doubled in size and drawn last, so it covers its
                // sibling cards.
                this.transform.DOMoveY(position.y + 300 * canvasTransform.localScale.y, 0);
                this.transform.DOScale(new Vector3(2, 2, 2), 0f);
                this.transform.SetAsLastSibling();
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // In the tutorial only the card with index 0 reacts, and only once, because card_index
        // becomes -1 afterwards. That click also finishes the current guide step.
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            if (card_index == 0)
            {
                if (eventOnClickedSelect != null)
                {
                    eventOnClickedSelect(card_index);
                    Cita_GameGuide.Instance().OnStepFinish();
                }
                card_index = -1;
            }
        }
        else
        {
            // A release that ended a long press does not count as a select, because
            // longPressTriggered is still true.
            if (!longPressTriggered)
            {
                if (Cita_Game.Instance().IsRunMode(RunMode.Online) ||
                    Cita_Game.Instance().IsRunMode(RunMode.Single))
                {
                    if (eventOnClickedSelect != null)
                    {
                        eventOnClickedSelect(card_index);
                    }
                    else
                    {
                        Debug.Log("无初始化点击事件");
                    }
                }
            }
        }
    }

    public int GetCardId()
    {
        return card_index;
    }
}
