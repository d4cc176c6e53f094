using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using EventSystems = UnityEngine.EventSystems;
using System;

namespace Stones
{
    public class Card : MonoBehaviour, EventSystems.IPointerDownHandler, EventSystems.IPointerExitHandler, EventSystems.IPointerEnterHandler, EventSystems.IPointerUpHandler
    {
        /// <summary>
        /// Seconds a press must be held to count as a long tap.
        /// </summary>
        const float timeLong = 0.4f;

        public Action<Card> clickCallBack;

        public Action<Card> longTapCallBack;

        public int index = 0;

        public CardBean bean = null;

        public CardState state;

        private bool touched;
        private bool inView;
        private float touchDuration;

        // Update is called once per frame
        void Update()
        {
            // Fires the long tap at most once per press; clearing touched stops the release from
            // also counting as a tap.
            if (touched)
            {
                // Let's count up
                touchDuration += Time.deltaTime;
                // If we reached the needed duration we invoke the holdEvent
                // and clear the touch since we are done here
                if (touchDuration >= timeLong)
                {
                    if (longTapCallBack != null)
                    {
                        longTapCallBack(this);
                    }
                    touched = false;
                    return;
                }
            }
        }

        public void OnPointerDown(EventSystems.PointerEventData eventData)
        {
            touched = true;
            // Each press restarts the hold timer from zero.
            touchDuration = 0;
        }

        public void OnPointerExit(EventSystems.PointerEventData eventData)
        {
            inView = false;
        }

        public void OnPointerEnter(EventSystems.PointerEventData eventData)
        {
            inView = true;
        }

        public void OnPointerUp(EventSystems.PointerEventData eventData)
        {
            // A tap needs the release to happen over the card; a pointer that slid off cancels it.
            if (touched && inView)
            {
                // If we released too fast we call the tap event now
                if (touchDuration < timeLong)
                {
                    if (clickCallBack != null)
                    {
                        clickCallBack(this);
                    }
                }
            }

            // Cleared on every release so a stale press cannot later trigger a long tap.
            touched = false;
        }

        /// <summary>
        /// A tap made by code (the computer's move): reports the card as a tap would.
        /// </summary>
        public void cardClick()
        {
            if (clickCallBack != null)
            {
                clickCallBack(this);
            }
        }
        
    }
}
