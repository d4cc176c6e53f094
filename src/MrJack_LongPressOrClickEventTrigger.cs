    /*
     * Turns raw pointer and drag events on a UI element into click, long-press and drag events. A
     * press records its start time in OnPointerDown. Update then fires the long press once the
     * hold passes durationThreshold, unless a drag is under way. The flags set by the pointer and
     * drag callbacks decide what a release produces: a click only when neither a long press nor a
     * drag happened, and a long-press end only after a long press fired.
     */
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;


    public class MrJack_LongPressOrClickEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {

        public float durationThreshold = 0.5f;
        public UnityEvent onLongPress = new UnityEvent();
        public UnityEvent onClick = new UnityEvent();
        public UnityEvent onLongPressEnd = new UnityEvent();
        public UnityEvent onDragBegin = new UnityEvent();
        public UnityEvent onDrag = new UnityEvent();
        public UnityEvent onDragEnd = new UnityEvent();

        private bool isPointerDown = false;
        private bool longPressTriggered = false;
        private bool isDrag = false;
        private float timePressStarted;
        public Vector2 pressLocation;

        private void Update()
        {
            if (isPointerDown && !longPressTriggered && !isDrag)
            {
                // Example: with the default 0.5, a press at Time.time 10.0 fires on the first
                // frame after 10.5; longPressTriggered then blocks further firing until the next
                // pointer down.
                if (Time.time - timePressStarted > durationThreshold)
                {
                    longPressTriggered = true;
                    onLongPress.Invoke();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            timePressStarted = Time.time;
            isPointerDown = true;
            longPressTriggered = false;
            pressLocation = eventData.pressPosition;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
            pressLocation = Vector2.zero;
            if (longPressTriggered)
            {
                onLongPressEnd.Invoke();
            }
        }

        /// <summary>
        /// Leaving the element stops the hold timer, so no long press can start afterwards, but
        /// this does not raise onLongPressEnd.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            isPointerDown = false;
            pressLocation = Vector2.zero;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!longPressTriggered && !isDrag)
            {
                onClick.Invoke();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDrag = true;
            onDragBegin.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if(!longPressTriggered)
            {
                onDrag.Invoke();
            }         
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDrag = false;
            onDragEnd.Invoke();
        }




    }
