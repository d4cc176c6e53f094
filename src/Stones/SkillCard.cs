/*
 * Turns pointer input on a skill card into either a tap or a long press, reporting each through a
 * callback that receives the card itself. OnPointerDown starts a timer that Update advances each
 * frame. Reaching 0.6 seconds fires the long-press callback and ends the touch. A tap therefore
 * fires only on a release before then while the pointer is still over the card.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Stones;

namespace Stones
{
    public class SkillCard : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerEnterHandler, IPointerUpHandler
    {
        public SkillCardBean bean;
        public int index;
        public Action<SkillCard> clickCallBack;
        public Action<SkillCard> longTapCallBack;

        private float touchDuration;
        private bool touched;
        /// <summary>
        /// Set by enter and exit events and false at first, so a release counts as a tap only after
        /// an enter event.
        /// </summary>
        private bool inView;

        const float timeLong = 0.6f;

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (touched)
            {
                touchDuration += Time.deltaTime;
                if (touchDuration >= timeLong)
                {
                    if(longTapCallBack != null)
                    {
                        this.longTapCallBack(this);
                    }

                    // Clearing touched stops the timer and keeps the following pointer-up from
                    // also firing a tap.
                    touched = false;
                }
            }
        }

        /// <summary>
        /// 鼠标按下触发
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            touched = true;
            touchDuration = 0;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            inView = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            inView = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (touched && inView && (touchDuration < timeLong))
            {
                if(clickCallBack != null)
                {
                    this.clickCallBack(this);
                }
            }
            touched = false;
        }
    }

}
