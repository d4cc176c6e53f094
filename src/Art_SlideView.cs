/*
 * Builds and manages the player's hand of card UI items under this object, and turns press, slide
 * and drag gestures on them into an enlarged preview and a card played to the table. The hand is
 * held as a list of card numbers. Every change to it (replace, remove, add) destroys all item
 * objects and rebuilds them in ascending order through InitView, which wires each item's delegates
 * back to this view. A press sets isPressing, so that hovering or sliding over items selects one
 * and shows the preview. Dragging above the selected item's top edge spawns a clone on the Canvas,
 * and the release either flies it to the table or discards it, depending on the table's union
 * state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Art_SlideView : MonoBehaviour
{
    public Image imagePreviewCard;
    public Art_PanelTable panelTable;
    public List<Art_SlideViewItem> slideViewItems = new List<Art_SlideViewItem>();
    /// <summary>
    /// Card data of the item last selected; OnPointerUp and the fly animation use it as the card
    /// being played.
    /// </summary>
    private Art_Card_Data curCardData;
    /// <summary>
    /// Clone spawned on the Canvas while a card is dragged above the hand; null when no drag is in
    /// progress.
    /// </summary>
    private GameObject draggedCard;
    /// <summary>
    /// Card numbers of the current hand, sorted in place each time the items are rebuilt.
    /// </summary>
    private List<int> cardNos = new List<int>();
    /// <summary>
    /// Index into slideViewItems of the selected item, -1 until the first selection.
    /// </summary>
    private int curItemIndex = -1;
    private bool isPressing = false;
    private bool enablePlayCard = false;

    /// <summary>
    /// Sorts the given list in place, then appends one item per number, so item index i matches the
    /// i-th sorted number. It does not clear slideViewItems; Refresh_HandCard does that before
    /// calling it.
    /// </summary>
    public void InitView(List<int> cardIDs)
    {
        HandCardsListSort(cardIDs);

        for (int i = 0; i < cardIDs.Count; i++)
        {
            GameObject item = Object.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard);
            item.transform.SetParent(transform);
            item.transform.localScale = Vector3.one;
            Art_SlideViewItem slideViewItem = item.GetComponent<Art_SlideViewItem>();

            // In Watch mode every item shows the card back instead of its face.
            if (Art_Game.Instance().IsRunMode(RunMode.Watch))
            {
                slideViewItem.imageCard.sprite = Art_SpriteManager.Instance().GetCardBg();
            }
            else
            {
                slideViewItem.imageCard.sprite = Art_SpriteManager.Instance().GetCardSprite(cardIDs[i]);
            }

            slideViewItem.SetCardID(cardIDs[i]);
            slideViewItem.SetIndex(i);
            slideViewItem.eventSlideViewItemSelected = OnSlideViewItemSelected;
            slideViewItem.eventOnDrag = OnDrag;
            slideViewItem.eventOnPointerDown = OnPointerDown;
            slideViewItem.eventOnPointerUp = OnPointerUp;
            slideViewItems.Add(slideViewItem);
        }
    }

    /// <summary>
    /// A null or empty list is ignored and the current hand stays as it is.
    /// </summary>
    public void UpdateHandCard(List<int> cardNos)
    {
        if (cardNos != null && cardNos.Count > 0)
        {
            this.cardNos.Clear();
            this.cardNos.AddRange(cardNos);
            Refresh_HandCard();
        }
    }

    /// <summary>
    /// Each id removes at most one matching number, the first found, so duplicates stay unless
    /// listed again: hand [3,5,5] with ids [5] leaves [3,5]. Ids not in the hand are skipped, but
    /// the hand is rebuilt anyway.
    /// </summary>
    public void RemoveHandCards(int[] cardIds)
    {
        if (cardIds == null || cardIds.Length == 0)
        {
            return;
        }

        for (int i = 0; i < cardIds.Length; i++)
        {
            for (int j = 0; j < cardNos.Count; j++)
            {
                if (cardIds[i] == cardNos[j])
                {
                    cardNos.Remove(cardNos[j]);
                    break;
                }
            }
        }

        Refresh_HandCard();
    }

    public void AddOneHandCard(int cardNo)
    {
        // Numbers of zero or below are ignored without a rebuild.
        if (cardNo <= 0)
        {
            return;
        }

        cardNos.Add(cardNo);
        Refresh_HandCard();
    }

    void Refresh_HandCard()
    {
        if (slideViewItems != null && slideViewItems.Count > 0)
        {
            for (int i = 0; i < slideViewItems.Count; i++)
            {
                // Unity's bool test skips entries whose objects were already destroyed.
                if (slideViewItems[i])
                {
                    Destroy(slideViewItems[i].gameObject);
                }
            }

            slideViewItems.Clear();
        }

        // Init on an item turns this layout group off to freeze item positions; it is turned back
        // on here so the new items get laid out.
        transform.GetComponent<HorizontalLayoutGroup>().enabled = true;
        InitView(cardNos);
    }

    public void SetEnablePlayCard(bool enablePlayCard)
    {
        this.enablePlayCard = enablePlayCard;
    }

    /// <summary>
    /// Called by items with their own index, and ignored unless a press is in progress.
    /// </summary>
    public void OnSlideViewItemSelected(int index, bool toLeft, bool isSlide)
    {
        if (!isPressing)
        {
            return;
        }

        // While sliding, selection only moves in the slide direction: sliding left from item 3,
        // item 4 is ignored and item 2 is taken. Presses (isSlide false) are not filtered.
        if (isSlide && curItemIndex > -1)
        {
            if ((toLeft && curItemIndex < index) || (!toLeft && index < curItemIndex))
            {
                return;
            }
        }

        if (index > -1)
        {
            imagePreviewCard.transform.position = slideViewItems[index].GetPreviewPosition();
            imagePreviewCard.transform.localScale = Vector3.one;
            // Watch mode previews the card back.
            imagePreviewCard.sprite = Art_Game.Instance().IsRunMode(RunMode.Watch)
                ? Art_SpriteManager.Instance().GetCardBg()
                : Art_SpriteManager.Instance().GetCardSprite(slideViewItems[index].GetCardID());
        }

        curItemIndex = index;
        int cardID = slideViewItems[curItemIndex].GetCardID();
        curCardData = Art_CardHelper.Instance().GetCardDataByID(cardID);
        UpdateSelectedTableCards(curCardData, true, false);
        ShowImagePreviewCard(true);
    }

    /// <summary>
    /// Dragging is ignored in Watch and Replay modes and while playing is disabled. It acts on the
    /// item chosen by the press, not the one under the pointer.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }

        if (enablePlayCard)
        {
            // Moving above the selected item's top edge starts or continues the drag. Going back
            // below it destroys the clone, so a later upward move spawns a new one.
            if (eventData.position.y > slideViewItems[curItemIndex].GetTopEdgeY())
            {
                if (draggedCard != null)
                {
                    draggedCard.transform.position = eventData.position;
                }
                else
                {
                    int cardID = slideViewItems[curItemIndex].GetCardID();
                    draggedCard = Object.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard);
                    // Parented to the Canvas found by name, so the clone is not placed by the
                    // hand's layout group.
                    draggedCard.transform.SetParent(GameObject.Find("Canvas").transform);
                    draggedCard.transform.localScale = Vector3.one;
                    draggedCard.transform.position = eventData.position;
                    Art_SlideViewItem slideViewItem = draggedCard.GetComponent<Art_SlideViewItem>();
                    slideViewItem.imageCard.sprite = Art_SpriteManager.Instance().GetCardSprite(cardID);
                    slideViewItem.SetCardID(cardID);
                }

                ShowImagePreviewCard(false);
            }
            else
            {
                if (draggedCard != null)
                {
                    UpdateSelectedTableCards(curCardData, false, false);
                    DestroyDragCard();
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressing = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressing = false;

        if (draggedCard != null)
        {
            // Without a union request any card is played. With one, a card is played when the
            // table has no current card, or when it has the same type as that card but a different
            // bidType; otherwise the clone is discarded.
            if (!panelTable.isAskForUnion)
            {
                PlayFlyToTableAnimation(curCardData);
                UpdateSelectedTableCards(curCardData, false, true);
            }
            else
            {
                if (panelTable.GetCurCardData() != null)
                {
                    if (panelTable.GetCurCardData().type == curCardData.type && panelTable.GetCurCardData().bidType != curCardData.bidType)
                    {
                        PlayFlyToTableAnimation(curCardData);
                        UpdateSelectedTableCards(curCardData, false, true);
                    }
                    else
                    {
                        DestroyDragCard();
                        UpdateSelectedTableCards(curCardData, false, false);
                    }
                }
                else
                {
                    PlayFlyToTableAnimation(curCardData);
                    UpdateSelectedTableCards(curCardData, false, true);
                }
            }
        }

        // The preview is hidden on every release, whether a card was played or not.
        ShowImagePreviewCard(false);
    }

    void DestroyDragCard()
    {
        if (draggedCard != null)
        {
            Destroy(draggedCard);
            draggedCard = null;
        }
    }

    public void PlayFlyToTableAnimation(Art_Card_Data cardData)
    {
        // If playing is disabled, the clone is just destroyed.
        if (enablePlayCard)
        {
            panelTable.PreAnimationShowBidPanel(cardData);
            Image cardImage = panelTable.GetCardImage(0);
            float canvasCardWidth = cardImage.rectTransform.rect.width;
            float canvasCardHeight = cardImage.rectTransform.rect.height;
            // Over 0.3 s the clone scales to the table card's rect size divided by fixed constants
            // while it moves to the table's target position.
            draggedCard.transform.DOScale(new Vector3((float)canvasCardWidth / 119.5586f, (float) canvasCardHeight / 188.9917f, 1), 0.3f);

            draggedCard.transform.DOMove(panelTable.GetTargetPos(cardData), 0.3f).OnComplete(() => {

                // enablePlayCard is checked again because it may change during the 0.3 s tween;
                // the clone is destroyed in either case.
                if (enablePlayCard)
                {
                    panelTable.PostAnimationShowBidPanel(cardData);

                    // A bidType of 5 also starts the table's split animation.
                    if (cardData.bidType == 5)
                    {
                        panelTable.PlaySplitIntoTwoAnimation();
                    }
                }

                DestroyDragCard();
            });
        }
        else
        {
            DestroyDragCard();
        }
    }

    /// <summary>
    /// SetActive is called only when the state actually changes.
    /// </summary>
    public void ShowImagePreviewCard(bool isShow)
    {
        if (!isShow && imagePreviewCard.gameObject.activeSelf)
        {
            imagePreviewCard.gameObject.SetActive(isShow);
            return;
        }

        if (isShow && !imagePreviewCard.gameObject.activeSelf)
        {
            imagePreviewCard.gameObject.SetActive(isShow);
        }
    }

    public Vector3 GetShowPos()
    {
        int bidType = curCardData.bidType;

        return Vector3.one;
    }

    /// <summary>
    /// Sorts ascending in place, e.g. [12,3,101] becomes [3,12,101]. Null or empty lists are left
    /// alone.
    /// </summary>
    void HandCardsListSort(List<int> list)
    {
        if (list != null && list.Count > 0)
        {
            list.Sort(delegate (int x, int y)
            {
                return x.CompareTo(y);
            });
        }
    }

    private void UpdateSelectedTableCards(Art_Card_Data newCardData, bool isSelected, bool isOnTable)
    {
    }
}
