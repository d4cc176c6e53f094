/*
 * Drives the table's central bid area: up to three card slots (each an objectBidPos entry with a
 * border image and a card image), a bid-type title image and a waiting note. Two fields hold the
 * current bid, a first card and a second card, and the display methods redraw from them, so
 * callers change the bid through ShowContentCards, PostAnimationShowBidPanel, RemoveCard or
 * InitCardNoData and the view follows. A first card with bidType 5 can be joined by a second card
 * of the same type field and a different bidType; two cards sit at pos_Left and pos_Right, and a
 * single card sits at pos_Center. isAskForUnion marks the state where the bidType-5 card is shown
 * with an empty bordered slot beside it. An animated bid asks GetTargetPos where the card lands,
 * calls PreAnimationShowBidPanel before the move and PostAnimationShowBidPanel after it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 桌面中心区域
/// 是叫牌或者牌型（单张、对子、四正或定主）
/// 此面板的管理类是Art_RuleLogic主要做分类管理
/// 升级的时候应实现此类
/// </summary>
public class Art_PanelTable : MonoBehaviour
{
    //叫牌界面预设指示区域---1牌的Position。2副牌 的Position
    public GameObject[] objectBidPos;
    //叫牌文字
    public Image imageBidTitle;
    //等待玩家进行抢打或自己点击叫牌提示 的 位置
    public GameObject objectBidNoteTitle;

    /// <summary>
    /// 游牌区域 牌准备滑动的位置 三选一
    /// </summary>
    public Art_SlideViewTableCard[] slideViewTableCards;
    /// <summary>
    /// Anchors whose world positions the slots are moved to: one card puts slot 0 at the center,
    /// two cards put slot 0 left and slot 1 right.
    /// </summary>
    public Transform pos_Left;
    public Transform pos_Center;
    public Transform pos_Right;

    //边框 0盖牌位子、1正牌、2副牌
    private Image[] imageBorders = new Image[3];
    //卡牌
    private Image[] imageCards = new Image[3];
    //正牌
    private Art_Card_Data curCardData = null;
    //副牌
    private Art_Card_Data curSecondCardData = null;
    //是否在询问庄家王主一样时 是否要打王
    public bool isAskForUnion = false;

    /// <summary>
    /// Awake must run before any other method because it fills the cached arrays; they hold three
    /// entries and other methods index slots 0 to 2, so objectBidPos is expected to hold three
    /// slots, each with "ImageBorder" and "ImageCard" children.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < objectBidPos.Length; i++)
        {
            imageBorders[i] = objectBidPos[i].transform.Find("ImageBorder").GetComponent<Image>();
            imageCards[i] = objectBidPos[i].transform.Find("ImageCard").GetComponent<Image>();
        }
    }

    /// <summary>
    /// 是否是定主状态
    /// </summary>
    /// <returns></returns>
    public bool isBidTypeFixed()
    {
        // The second card is checked first when present, so the answer is true only for an
        // effective bidType of 4. Examples: first 5 with second 4 gives true; first 4 with no
        // second gives true; a lone first card of 5 gives false.
        if (curSecondCardData != null)
        {
            if (curSecondCardData.bidType == 4)
                return true;
            else return false;
        }
        else if (curCardData != null)
        {
            if (curCardData.bidType == 5)
            {
                if (curSecondCardData != null)
                {
                    if (curSecondCardData.bidType == 4)
                        return true;
                    else return false;
                }
                return false;
            }
            else if (curCardData.bidType == 4)
                return true;
            else return false;
        }
        else
            return false;
    }

    /// <summary>
    /// 拿到当前叫牌牌型
    /// 游牌预留用得着
    /// </summary>
    /// <returns></returns>
    public int GetBidType()
    {
        // The second card wins over the first, so a bidType-5 first card with a second card
        // reports the second card's type; -1 means no card, which ShowBidText turns into a null
        // title sprite.
        if (curSecondCardData != null)
            return curSecondCardData.bidType;
        if (curCardData != null)
            return curCardData.bidType;
        return -1;
    }

    public int[] GetBidCardNos()
    {
        // Always two entries, first then second card ID, with -1 for an empty slot; a lone first
        // card with ID 12 gives [12, -1].
        int[] tempR = new int[2];
        if (curCardData != null)
        {
            tempR[0] = curCardData.ID;
        }
        else
        {
            tempR[0] = -1;
        }
        if (curSecondCardData != null)
            tempR[1] = curSecondCardData.ID;
        else
            tempR[1] = -1;

        return tempR;
    }

    //加王时保持王主一样的牌 需要记录询问时的牌
    public int GetUnionCardNo()
    {
        // The second card counts only while the ask state is active; any other time the result is
        // -1.
        if (isAskForUnion && curSecondCardData != null)
        {
            return curSecondCardData.ID;
        }
        return -1;
    }

    /// <summary>
    /// 根据需求值激活对应的index
    /// </summary>
    /// <param name="pos">Position.</param>
    public void SetPositionObjectActive(int[] pos)
    {
        //先都取消
        for (int i = 0; i < 3; i++)
        {
            // Every slot is hidden first, so pos lists the full set of visible slots; null or
            // empty leaves all three hidden.
            objectBidPos[i].SetActive(false);
        }
        //空
        if (pos == null || pos.Length == 0)
            return;

        //整几个锚点
        for (int i = 0; i < pos.Length; i++)
        {
            // Each entry must be a slot index from 0 to 2; a repeated index just activates the
            // same slot again.
            objectBidPos[pos[i]].SetActive(true); ;
        }

    }

    public void UpdateNoteTitle()
    {
        // The waiting note is visible only while no first card exists.
        if (curCardData == null)
        {
            ShowBidNoteTitle();
        }
        else
        {
            DismissBidNoteTitle();
        }
    }

    //更新Image
    public void UpdateImageCards()
    {
        // Only slots 0 and 1 are redrawn, each from its card ID, and an empty field hides its card
        // image; slot 2 is not touched.
        if (curCardData != null)
        {
            imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
            imageCards[0].gameObject.SetActive(true);
        }
        else
        {
            imageCards[0].gameObject.SetActive(false);
        }

        if (curSecondCardData != null)
        {
            imageCards[1].sprite = Art_SpriteManager.Instance().GetCardSprite(curSecondCardData.ID);
            imageCards[1].gameObject.SetActive(true);
        }
        else
        {
            imageCards[1].gameObject.SetActive(false);
        }
    }

    //更新边框
    private void UpdateImageBorders()
    {
        // With no first card, slot 0 goes back to the center with its border shown as the empty
        // placeholder; with a first card, slot 1's border is shown whether or not a second card
        // exists.
        if (curCardData != null)
        {
            //有牌了,强行收黑板
            imageBorders[0].gameObject.SetActive(false);
            imageBorders[1].gameObject.SetActive(true);
        }
        else
        {
            //没有牌
            objectBidPos[0].transform.position = pos_Center.position;
            imageBorders[0].gameObject.SetActive(true);
            imageBorders[1].gameObject.SetActive(false);
        }
    }

    //设置叫牌开始时显示各种边框,在发牌过程中使用,只显示一张黑板
    public void SetStartSelectCardsVisible(bool enable)
    {
        // Enabling shows slot 0 alone as an empty bordered placeholder at the center plus the
        // note; disabling hides those, and neither branch changes slots 1 and 2 or the card data.
        if (enable)
        {
            (objectBidPos[0]).SetActive(true);
            imageBorders[0].gameObject.SetActive(true);
            imageCards[0].gameObject.SetActive(false);
            ShowBidNoteTitle();
            objectBidPos[0].transform.position = pos_Center.position;
        }
        else
        {
            (objectBidPos[0]).SetActive(false);
            imageBorders[0].gameObject.SetActive(false);
            imageCards[0].gameObject.SetActive(false);
            DismissBidNoteTitle();
        }
    }

    /// <summary>
    /// 显示内容
    /// </summary>
    /// <param name="cardNos">Card nos.</param>
    public void ShowContentCards(int[] cardNos)
    {
        // A null array skips the data update, and the view is just redrawn from the current state.
        if (cardNos != null)
        {
            DismissBidNoteTitle();
            // With two IDs, the bidType-5 card goes to the first field and any other to the
            // second, whatever the array order; if neither is 5, the later one ends up as the
            // second card and the first field keeps its old value.
            if (cardNos.Length == 2)
            {
                foreach (var card in cardNos)
                {
                    Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(card);
                    if (cardData.bidType == 5)
                        curCardData = cardData;
                    else
                        curSecondCardData = cardData;
                }
                isAskForUnion = false;
            }
            else if (cardNos.Length == 1)
            {
                Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardNos[0]);
                //第一张牌只有王牌才有记录 有王在第二个区域盖牌
                if (curCardData != null && curCardData.ID != cardData.ID)
                {
                    if (isAskForUnion)
                    {
                        curSecondCardData = cardData;
                    }
                    else
                    {
                        curCardData = cardData;
                        curSecondCardData = null;
                    }
                    isAskForUnion = false;
                }
                else
                {
                    // For a first card, or a repeat of the current one, a bidType-5 card opens the
                    // ask state and any other closes it.
                    isAskForUnion = cardData.bidType == 5;
                    curCardData = cardData;
                }
            }
        }

        // The title uses GetBidType, so it shows the second card's type whenever one is present.
        ShowBidText(GetBidType());

        // The ask flag picks the layout; ShowBidedCards clears the flag again and draws nothing
        // when there is no first card.
        if (isAskForUnion)
        {
            ShowAskForUnionCard();
        }
        else
        {
            ShowBidedCards();
        }
    }

    public void DismissTitleAndBorder()
    {
        // Hides only the title and all three borders; cards, slots and card data stay as they are.
        imageBidTitle.gameObject.SetActive(false);
        imageBorders[0].gameObject.SetActive(false);
        imageBorders[1].gameObject.SetActive(false);
        imageBorders[2].gameObject.SetActive(false);
    }

    public void DismissContent()
    {
        // Clears both card fields and the ask flag, then hides the title and every slot, card
        // image and border.
        InitCardNoData();
        DismissBidText();
        DissmisCards();
        isAskForUnion = false;
    }

    //显示已经叫牌牌型
    private void ShowBidedCards()
    {
        // Drawing the settled bid always ends the ask state, even when there are no cards to draw.
        isAskForUnion = false;
        if (curCardData != null)
        {
            // Two cards are drawn side by side without borders; a lone first card is centered and
            // slot 1 is hidden.
            if (curSecondCardData != null)
            {
                (objectBidPos[0]).SetActive(true);
                (objectBidPos[1]).SetActive(true);

                imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
                imageCards[0].gameObject.SetActive(true);

                imageCards[1].sprite = Art_SpriteManager.Instance().GetCardSprite(curSecondCardData.ID);
                imageCards[1].gameObject.SetActive(true);

                imageBorders[0].gameObject.SetActive(false);
                imageBorders[1].gameObject.SetActive(false);

                objectBidPos[0].transform.position = pos_Left.position;
                objectBidPos[1].transform.position = pos_Right.position;
            }
            else
            {
                objectBidPos[0].SetActive(true);
                objectBidPos[1].SetActive(false);

                imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
                imageCards[0].gameObject.SetActive(true);

                imageBorders[0].gameObject.SetActive(false);

                objectBidPos[0].transform.position = pos_Center.position;
            }
        }
    }

    //王主一样 询问是否确定加王显示
    private void ShowAskForUnionCard()
    {
        // Expects a first card, since its ID is read for the sprite; slot 1 shows only its border,
        // marking where the second card would go.
        isAskForUnion = true;

        objectBidPos[0].SetActive(true);
        objectBidPos[1].SetActive(true);

        imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
        imageCards[0].gameObject.SetActive(true);

        imageCards[1].gameObject.SetActive(false);

        imageBorders[0].gameObject.SetActive(false);
        imageBorders[1].gameObject.SetActive(true);

        objectBidPos[0].transform.position = pos_Left.position;
        objectBidPos[1].transform.position = pos_Right.position;
    }

    //初始化
    public void InitCardNoData()
    {
        // Resets data only; nothing on screen changes until a display method runs.
        curCardData = null;
        curSecondCardData = null;
        isAskForUnion = false;
    }

    //移除盖牌显示
    private void DissmisCards()
    {
        // Hides all three slots together with their card images and borders.
        objectBidPos[0].gameObject.SetActive(false);
        objectBidPos[1].gameObject.SetActive(false);
        objectBidPos[2].gameObject.SetActive(false);

        imageCards[0].gameObject.SetActive(false);
        imageCards[1].gameObject.SetActive(false);
        imageCards[2].gameObject.SetActive(false);

        imageBorders[0].gameObject.SetActive(false);
        imageBorders[1].gameObject.SetActive(false);
        imageBorders[2].gameObject.SetActive(false);
    }

    //移除指定下标盖牌显示
    public void DismissCard(int index)
    {
        // index must be 0 to 2; only the view is hidden and the card fields keep their values.
        objectBidPos[index].gameObject.SetActive(false);
        imageCards[index].gameObject.SetActive(false);
        imageBorders[index].gameObject.SetActive(false);
    }

    //第一阶段动画时更新的边框
    private void UpdateAnimImageBorders()
    {
        // Border pattern during a bid animation: no first card shows the placeholder on slot 0; a
        // lone first card shows slot 1's border as the landing place for a second card; two cards
        // show no border.
        if (curCardData == null)
        {
            imageBorders[0].gameObject.SetActive(true);
            imageBorders[1].gameObject.SetActive(false);
        }
        else
        {
            imageBorders[0].gameObject.SetActive(false);
            if (curSecondCardData == null)
            {
                imageBorders[1].gameObject.SetActive(true);
            }
            else
            {
                imageBorders[1].gameObject.SetActive(false);
            }
        }
    }

    //显示是单张，对子，四张定副什么样的牌型
    public void ShowBidText(int bidType)
    {
        // bidType 1 to 5 maps to bidTitle[0] to bidTitle[4]; any other value, such as -1 from
        // GetBidType, leaves the sprite null and the title is still activated.
        Sprite tempSprit = null;
        switch (bidType)
        {
            case 1:
                tempSprit = Art_SpriteManager.Instance().bidTitle[0];
                break;
            case 2:
                tempSprit = Art_SpriteManager.Instance().bidTitle[1];
                break;
            case 3:
                tempSprit = Art_SpriteManager.Instance().bidTitle[2];
                break;
            case 4:
                tempSprit = Art_SpriteManager.Instance().bidTitle[3];
                break;
            case 5:
                tempSprit = Art_SpriteManager.Instance().bidTitle[4];
                break;
        }
        imageBidTitle.sprite = tempSprit;
        imageBidTitle.gameObject.SetActive(true);
    }

    public void DismissBidText()
    {
        imageBidTitle.gameObject.SetActive(false);
    }

    public void PreAnimationShowBidPanel(Art_Card_Data newCardData)
    {
        if (curCardData != null)
        {
            if (curCardData.bidType == 5)
            {
                // Pairing case: the bidType-5 first card stays, slot 1 moves right and both slots
                // open, and the second card is cleared so slot 1 appears as an empty border for
                // the incoming card.
                if (curCardData.type == newCardData.type
                   && newCardData.bidType != 5)//升级
                {
                    objectBidPos[1].transform.position = pos_Right.position;
                    SetPositionObjectActive(new[] { 0, 1 });
                    curSecondCardData = null;
                }
                else//分裂为两张牌
                {
                    // Every other case clears both cards and the title, leaving one empty slot at
                    // the center, so the incoming card replaces the whole bid.
                    objectBidPos[0].transform.position = pos_Center.position;
                    SetPositionObjectActive(new[] { 0 });
                    curCardData = null;
                    curSecondCardData = null;
                    DismissBidText();
                }

            }
            else
            {
                objectBidPos[0].transform.position = pos_Center.position;
                SetPositionObjectActive(new[] { 0 });
                curCardData = null;
                curSecondCardData = null;
                DismissBidText();
            }
        }
        else
        {
            objectBidPos[0].transform.position = pos_Center.position;
            SetPositionObjectActive(new[] { 0 });
            curCardData = null;
            curSecondCardData = null;
            DismissBidText();
        }
        // The redraw follows the field changes above, so the images and borders match the cleared
        // or kept cards.
        UpdateImageCards();
        UpdateAnimImageBorders();
    }

    public void PostAnimationShowBidPanel(Art_Card_Data newCardData)
    {
        if (curCardData != null)
        {
            // This test matches PreAnimationShowBidPanel and GetTargetPosIndex, so the card is
            // stored in the slot the animation flew it to.
            if (curCardData.bidType == 5 && curCardData.type == newCardData.type && newCardData.bidType != 5)
                curSecondCardData = newCardData;
            else
                curCardData = newCardData;
        }
        else
        {
            curCardData = newCardData;
        }
        // The title takes the new card's bidType directly; in the pairing case this equals
        // GetBidType because the second card wins there.
        ShowBidText(newCardData.bidType);
        UpdateImageCards();
        UpdateAnimImageBorders();
        // The note hides here because a first card now always exists.
        UpdateNoteTitle();
    }

    public void DismissBidPanel()
    {
        // Hides every slot and the title but keeps the card data, so a later redraw can bring the
        // bid back.
        SetPositionObjectActive(null);
        DismissBidText();
    }

    /// <summary>
    /// 把盖牌一分为二
    /// </summary>
    public void PlaySplitIntoTwoAnimation()
    {
        // Both slots start together at the center and move apart to the left and right anchors
        // over 0.3 seconds with DOTween; card data is unchanged.
        objectBidPos[0].SetActive(true);
        objectBidPos[1].SetActive(true);
        objectBidPos[0].transform.position = pos_Center.position;
        objectBidPos[1].transform.position = pos_Center.position;

        objectBidPos[0].transform.DOMove(pos_Left.position, 0.3f);
        objectBidPos[1].transform.DOMove(pos_Right.position, 0.3f);
    }

    /// <summary>
    /// 拿到即将要打出去的牌
    /// 目标盖牌区是哪个
    /// </summary>
    /// <returns>The target position.</returns>
    /// <param name="newCardData">New card data.</param>
    public int GetTargetPosIndex(Art_Card_Data newCardData)
    {
        // The result is 1 only when the current first card has bidType 5 and the new card has the
        // same type field and a bidType other than 5; every other case gives 0. Example: first
        // card bidType 5 of type X and new card bidType 2 of type X gives 1, while a new card of
        // bidType 5 gives 0.
        int targetPosIndex = 0;
        if (curCardData != null)
        {
            if (curCardData.bidType == 5)
            {
                if (curCardData.type == newCardData.type
                    && newCardData.bidType != 5)//升级
                {
                    targetPosIndex = 1;
                }
                else//分裂为两张牌
                {
                    targetPosIndex = 0;
                }
            }
            else//直接替换第一张牌
            {
                targetPosIndex = 0;
            }
        }
        else//第一张牌 不存在
        {
            targetPosIndex = 0;
        }
        return targetPosIndex;
    }

    /// <summary>
    /// 拿到即将要打出去牌的目标位置
    /// </summary>
    /// <returns>The target position.</returns>
    /// <param name="newCardData">New card data.</param>
    public Vector3 GetTargetPos(Art_Card_Data newCardData)
    {
        // Reads the slot's current transform position, so the result depends on where earlier
        // layout calls have left that slot.
        int targetPosIndex = GetTargetPosIndex(newCardData);
        return objectBidPos[targetPosIndex].transform.position;
    }

    public Art_Card_Data GetCurCardData()
    {
        return curCardData;
    }

    public Art_Card_Data GetCurSecondCardData()
    {
        return curSecondCardData;
    }

    //第二张牌为空
    public void ClearCurSecondCardData()
    {
        // Only the field is cleared; the display is not refreshed here.
        curSecondCardData = null;
    }

    /// <summary>
    /// 获取显示的盖牌位置
    /// </summary>
    /// <returns>The card position index list.</returns>
    public List<int> GetCardPosIndexList()
    {
        // 0 stands for the first card and 1 for the second; no cards gives an empty list.
        List<int> posList = new List<int>();
        if (curCardData != null)
        {
            posList.Add(0);
        }
        if (curSecondCardData != null)
        {
            posList.Add(1);
        }
        return posList;
    }

    /// <summary>
    /// 根据牌ID获取对应的posIndex
    /// </summary>
    /// <returns>The card position index list.</returns>
    public int GetCardPosIndexByCardID(int cardID, int posCount)
    {
        // With posCount 1, a bidType-5 card maps to 0 and any other card maps to 1 if a first card
        // exists, else 0. With posCount 2, bidType 5 maps to 0 and others to 1. Any other posCount
        // gives 0.
        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardID);
        if (posCount == 1)
        {
            if (cardData.bidType == 5)
            {
                return 0;
            }
            else
            {
                if (curCardData != null)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        else if (posCount == 2)
        {
            if (cardData.bidType == 5)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        return 0;
    }

    //获取锁定说要移动到的图片
    public Image GetCardImage(int index)
    {
        // index follows the slot numbering of objectBidPos, 0 to 2.
        return imageCards[index];
    }

    //调整牌的border
    public void AdjustCardImagePos(int[] cardIDs)
    {
        // Only positions change, never visibility. Two IDs, or one bidType-5 ID, spread slots 0
        // and 1 left and right; one other ID does the same if a first card exists, else slot 0 is
        // centered. A null array or any other length leaves everything in place.
        if (cardIDs != null)
        {
            if (cardIDs.Length == 2)
            {
                objectBidPos[0].transform.position = pos_Left.position;
                objectBidPos[1].transform.position = pos_Right.position;
            }
            else if (cardIDs.Length == 1)
            {
                if (Art_CardHelper.Instance().GetCardDataByID(cardIDs[0]).bidType == 5)
                {
                    objectBidPos[0].transform.position = pos_Left.position;
                    objectBidPos[1].transform.position = pos_Right.position;
                }
                else
                {
                    if (curCardData != null)
                    {
                        objectBidPos[0].transform.position = pos_Left.position;
                        objectBidPos[1].transform.position = pos_Right.position;
                    }
                    else
                    {
                        objectBidPos[0].transform.position = pos_Center.position;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 拿到盖牌的数据
    /// </summary>
    /// <returns>The card data by index.</returns>
    /// <param name="index">Index.</param>
    public Art_Card_Data GetCardDataByIndex(int index)
    {
        // 0 is the first card, 1 the second, and any other index gives null.
        if (index == 0)
        {
            return curCardData;
        }
        else if (index == 1)
        {
            return curSecondCardData;
        }
        return null;
    }

    /// <summary>
    /// 设置dragging的牌的显示为半透明
    /// </summary>
    /// <param name="isTransparent">If set to <c>true</c> is transparent.</param>
    /// <param name="draggingPosIndex">Dragging position index.</param>
    public void SetDraggingDisplayTransparent(bool isTransparent, int draggingPosIndex)
    {
        if (isTransparent)
        {
            // 119 of 255 alpha fades the element to a little under half opacity.
            imageBidTitle.color = new Color32(255, 255, 255, 119);
            // With a lone first card, that card and slot 1's border fade; with two cards, dragging
            // slot 0 fades both cards and dragging slot 1 fades only the second.
            if (curSecondCardData == null)//只有第一张牌
            {
                imageCards[0].color = new Color32(255, 255, 255, 119);
                imageBorders[1].color = new Color32(255, 255, 255, 119);
            }
            else//有两张牌
            {
                if (draggingPosIndex == 0)//第一张牌
                {
                    imageCards[0].color = new Color32(255, 255, 255, 119);
                    imageCards[1].color = new Color32(255, 255, 255, 119);
                }
                else//第二章牌
                {
                    imageCards[1].color = new Color32(255, 255, 255, 119);
                }
            }
        }
        else
        {
            // Restores full opacity on the title, both cards and both borders in one go, whatever
            // was faded before.
            imageBidTitle.color = new Color32(255, 255, 255, 255);
            imageCards[0].color = new Color32(255, 255, 255, 255);
            imageCards[1].color = new Color32(255, 255, 255, 255);
            imageBorders[0].color = new Color32(255, 255, 255, 255);
            imageBorders[1].color = new Color32(255, 255, 255, 255);
        }
    }

    //移除盖牌
    public void RemoveCard(int posIndex)
    {
        // Removing slot 0 drops both cards, since a second card is only kept alongside a first; an
        // index other than 0 or 1 changes no data but still refreshes the view.
        if (posIndex == 0)
        {
            curCardData = null;
            curSecondCardData = null;
        }
        else if (posIndex == 1)
        {
            curSecondCardData = null;
        }

        // Images, borders and note are redrawn from the updated fields, and the title then shows
        // the remaining bid type or hides when no first card is left.
        UpdateImageCards();
        UpdateImageBorders();
        UpdateNoteTitle();

        //归为最初画面
        if (curCardData != null)
            ShowBidText(GetBidType());
        else
            DismissBidText();
    }

    //出现黑板
    public void ShowBidNoteTitle()
    {
        objectBidNoteTitle.SetActive(true);
    }

    //收起黑板
    public void DismissBidNoteTitle()
    {
        objectBidNoteTitle.SetActive(false);
    }

    //设置牌是否禁止拖动
    public void SetCardsDraggedEnable(bool enableDrag)
    {
        // Applies to every slide view; a null array does nothing.
        if (slideViewTableCards != null)
        {
            foreach (var item in slideViewTableCards)
            {
                item.SetDragEnable(enableDrag);
            }
        }
    }

    //设置牌允许某张牌可拖动
    public void SetAakForUnionCardsDraggedEnable()
    {
        // Acts only when exactly two slide views exist: the first is locked and the second stays
        // draggable; any other count changes nothing.
        if (slideViewTableCards != null)
        {
            if (slideViewTableCards.Length == 2)
            {
                slideViewTableCards[0].SetDragEnable(false);
                slideViewTableCards[1].SetDragEnable(true);
            }
        }
    }
}
