/*
 * A single hand card element. It forwards pointer and drag events to delegates that Art_SlideView
 * assigns, and computes where the enlarged preview goes and where the card's top edge lies. Press,
 * release and hover are handled only in Online mode; drags are forwarded in every mode except
 * Watch. Positions come from the rest position cached by Init, which runs lazily on the first
 * hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Art_SlideViewItem : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void EventSlideViewItemSelected(int ID, bool toLeft, bool isSlide);
    public delegate void EventOnDrag(PointerEventData eventData);
    public delegate void EventOnPointerDown(PointerEventData eventData);
    public delegate void EventOnPointerUp(PointerEventData eventData);

    public EventSlideViewItemSelected eventSlideViewItemSelected;
    public EventOnDrag eventOnDrag;
    public EventOnPointerDown eventOnPointerDown;
    public EventOnPointerUp eventOnPointerUp;
    public Image imageBorder;
    public Image imageCard;

    /// <summary>
    /// Rest position of the card image, Vector3.zero until Init runs.
    /// </summary>
    private Vector3 handCardPostion = Vector3.zero;
    private Vector3 largeHandCardPostion = Vector3.zero;
    /// <summary>
    /// Preview size in canvas units until Init multiplies it by the canvas scale factor.
    /// </summary>
    private float largeHandCard_Width = 220;
    private float largeHandCard_Height = 350;
    /// <summary>
    /// Position in the hand, passed back to Art_SlideView on selection; -1 until SetIndex.
    /// </summary>
    private int index = -1;
    private int cardID = -1;
    bool isInit = false;

    /// <summary>
    /// Runs lazily on the first pointer enter (or table card press) and caches the card's rest
    /// position. It also turns off the hand's HorizontalLayoutGroup so items stay put;
    /// Refresh_HandCard turns it back on. Later calls do nothing.
    /// </summary>
    public void Init()
    {
        if (isInit)
        {
            return;
        }

        handCardPostion = imageCard.transform.position;
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        // The preview size is given in canvas units and converted to screen pixels here, once per
        // item.
        largeHandCard_Width *= canvas.scaleFactor;
        largeHandCard_Height *= canvas.scaleFactor;

        GameObject handCards = GameObject.Find("Canvas/PanelPlayerSelfInfo/HandCards");
        handCards.GetComponent<HorizontalLayoutGroup>().enabled = false;
        isInit = true;
    }

    /// <summary>
    /// Returns the preview's center in screen pixels. If the item's left edge is in the left half
    /// of the screen, the preview's left edge lines up with it; otherwise their right edges line
    /// up. For example, with scale 1, a 100-wide item at x 300 on a 1080 screen has its left edge
    /// at 250 &lt; 540, so the preview goes to x 360. Vertically, the preview's bottom sits on the
    /// item's top.
    /// </summary>
    public Vector3 GetPreviewPosition()
    {
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        float imageCardWidth = imageCard.rectTransform.sizeDelta.x * imageCard.transform.localScale.x * canvas.scaleFactor;
        float imageCardHeight = imageCard.rectTransform.sizeDelta.y * imageCard.transform.localScale.y * canvas.scaleFactor;
        float itemLeftEdgeX = transform.position.x - imageCardWidth / 2;
        float itemRightEdgeX = transform.position.x + imageCardWidth / 2;

        if (itemLeftEdgeX < Screen.width / 2)
        {
            largeHandCardPostion = new Vector3(itemLeftEdgeX + largeHandCard_Width / 2, handCardPostion.y + imageCardHeight / 2 + largeHandCard_Height / 2, 0);
        }
        else
        {
            largeHandCardPostion = new Vector3(itemRightEdgeX - largeHandCard_Width / 2, handCardPostion.y + imageCardHeight / 2 + largeHandCard_Height / 2, 0);
        }

        return largeHandCardPostion;
    }

    public void SetSelected(bool isSelected)
    {
        if (isSelected)
        {
            // Alpha 119 of 255 dims the card while it is selected.
            imageCard.color = new Color32(255, 255, 255, 119);
        }
        else
        {
            imageCard.color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// 如果按下并松开时候，移动值小于0，则方向向左；否则方向向右
    /// 按下时判断手指移动方向并作选中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }

        if (eventOnPointerDown != null)
        {
            // The delegate runs before selection so that Art_SlideView's isPressing is already
            // true; otherwise the selection below would be ignored.
            eventOnPointerDown(eventData);
        }

        // Passed as not a slide, so the direction filter in Art_SlideView does not apply.
        OnSlideViewItemSelected(eventData.delta.x < 0, false);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }

        if (eventOnPointerUp != null)
        {
            eventOnPointerUp(eventData);
        }
    }

    /// <summary>
    /// 当手指移动到该张手牌并且该手牌可选中，则选中该张牌
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }

        if (!isInit)
        {
            Init();
        }

        // Only mainly horizontal moves count as slides: a delta of (10,4) gives 2.5 and selects,
        // while (6,4) gives 1.5 and does not. With zero y, any nonzero x gives infinity and
        // selects; a zero delta gives NaN and does not.
        if (Mathf.Abs(eventData.delta.x) / Mathf.Abs(eventData.delta.y) > 2)
        {
            OnSlideViewItemSelected(eventData.delta.x < 0, true);
        }
    }

    public void OnSlideViewItemSelected(bool toLeft, bool isSlide)
    {
        if (eventSlideViewItemSelected != null)
        {
            eventSlideViewItemSelected(index, toLeft, isSlide);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Watch))
        {
            return;
        }

        if (eventOnDrag != null)
        {
            eventOnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void SetCardID(int cardID)
    {
        this.cardID = cardID;
    }

    public int GetCardID()
    {
        return cardID;
    }

    public void SetIndex(int index)
    {
        this.index = index;
    }

    public int GetIndex()
    {
        return index;
    }

    public float GetTopEdgeY()
    {
        // Rest y of the image plus half its height after local scale.
        return handCardPostion.y + imageCard.rectTransform.sizeDelta.y * imageCard.transform.localScale.y / 2;
    }
}
