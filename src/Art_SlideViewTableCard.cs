/*
 * Lets the player drag a card already placed on the table back down into the hand area to remove
 * it, with posIndex picking the first or second table card. A press caches the slide view, the
 * table panel and the hand's top edge. Dragging above that edge shows a clone that follows the
 * pointer, and dragging below it hides the clone by alpha. Releasing below the edge removes the
 * card from the table.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Art_SlideViewTableCard : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public int posIndex;
    private GameObject draggedCard;
    private Art_PanelTable panelTable;
    private Art_SlideView slideView;
    private float handCardsTopEdgeY;
    private bool enableDrag = false;

    public void SetDragEnable(bool enableDrag)
    {
        this.enableDrag = enableDrag;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // && binds tighter than ||, so this returns when dragging is disabled, or when the table
        // asks for a union and this is the first slot. panelTable is null before the first press,
        // so the union check is skipped then.
        if (panelTable != null && panelTable.isAskForUnion && posIndex == 0 || !enableDrag)
        {
            return;
        }

        slideView = Art_Game.Instance().GetSlideView();
        panelTable = Art_Game.Instance().GetPanelTable();
        if (slideView != null && slideView.slideViewItems.Count > 0)
        {
            // Init caches the first item's rest position, which GetTopEdgeY needs.
            slideView.slideViewItems[0].Init();
            handCardsTopEdgeY = slideView.slideViewItems[0].GetTopEdgeY();
        }
        panelTable.SetDraggingDisplayTransparent(true, posIndex);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (panelTable != null && panelTable.isAskForUnion && posIndex == 0 || !enableDrag)
        {
            return;
        }

        if (eventData.position.y > handCardsTopEdgeY)
        {
            if (draggedCard != null)
            {
                draggedCard.GetComponent<Art_SlideViewItem>().imageCard.color = new Color32(255, 255, 255, 255);
                draggedCard.transform.position = eventData.position;
            }
            else
            {
                Art_Card_Data cardData = GetDraggedCardData();
                if (cardData != null)
                {
                    draggedCard = Object.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard);
                    draggedCard.transform.SetParent(GameObject.Find("Canvas").transform);
                    draggedCard.transform.localScale = Vector3.one;
                    draggedCard.transform.position = eventData.position;
                    Art_SlideViewItem slideViewItem = draggedCard.GetComponent<Art_SlideViewItem>();
                    slideViewItem.imageCard.sprite = Art_SpriteManager.Instance().GetCardSprite((int)cardData.ID);
                    slideViewItem.SetCardID((int)cardData.ID);
                }
            }
        }
        else if (draggedCard != null)
        {
            // Below the edge the clone stays but becomes fully transparent; it turns opaque again
            // above it.
            draggedCard.GetComponent<Art_SlideViewItem>().imageCard.color = new Color32(255, 255, 255, 0);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (draggedCard != null)
        {
            // Only a drop below the hand's top edge removes the card; otherwise only the clone is
            // discarded and the card stays.
            if (eventData.position.y < handCardsTopEdgeY)
            {
                panelTable.RemoveCard(posIndex);
            }

            DestroyDragCard();
        }

        if (panelTable != null)
        {
            panelTable.SetDraggingDisplayTransparent(false, posIndex);
        }
    }

    void DestroyDragCard()
    {
        if (draggedCard != null)
        {
            Destroy(draggedCard);
            draggedCard = null;
        }
    }

    /// <summary>
    /// Slot 0 gives the current table card and slot 1 the second one; any other slot gives null, so
    /// no clone is made.
    /// </summary>
    Art_Card_Data GetDraggedCardData()
    {
        if (posIndex == 0)
        {
            return panelTable.GetCurCardData();
        }
        else if (posIndex == 1)
        {
            return panelTable.GetCurSecondCardData();
        }

        return null;
    }
}
