/*
 * Turns pointer events on a card into a click, a long tap or an out-of-view signal, each passed to
 * its callback with this card. A press starts a timer that Update advances. Holding for 0.6 s
 * fires the long tap once. Releasing sooner, with the pointer still over the card, counts as a
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace Santorini
{
    public class CardControl : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerEnterHandler, IPointerUpHandler
    {
        public int index;

        public CardBean bean;


        public Action<CardControl> OutCallBack;
        public Action<CardControl> clickCallBack;
        public Action<CardControl> longTapCallBack;


        private const float timeLong = 0.6f;
        private bool touched;
        private bool inView;
        private float touchDuration;

        #region 生命周期

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            if (this.touched)
            {
                this.touchDuration += Time.deltaTime;
                if (this.touchDuration >= CardControl.timeLong)
                {
                    if (this.longTapCallBack != null)
                        this.longTapCallBack(this);

                    // Clearing touched stops a repeat long tap and keeps the later pointer-up from
                    // also counting as a click.
                    this.touched = false;
                }
            }
            if (!this.inView)
            {
                // Fires every frame while the pointer is outside, including before the first enter
                // event, since inView starts false.
                this.OutCallBack(this);
            }
        }

        #endregion 
 
        #region 交互ement 

        public void OnPointerDown(PointerEventData eventData)
        {
            this.touched = true;
            this.touchDuration = 0;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.inView = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.inView = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (this.touched && this.inView && this.touchDuration < CardControl.timeLong)
            {
                if (this.clickCallBack != null)
                    this.clickCallBack(this);
            }

            this.touched = false;
        }

        #endregion

    }

}
