/*
 * Turns game-state data into scene objects and sets up a Stones match. SynPlayerData copies one
 * seat's PlayerData into that seat's Player bean. For the local seat it also builds the reserved
 * card and reserved noble objects. SynShowCards rebuilds the face-up card array from a CardBean
 * list, styles each card and colours its fortress marks by owner seat. initGame sizes the seat
 * array, gives every seat empty collections and wires the stone boxes. StartSingleGame seeds a
 * local match and schedules the opening animations by delay. Both sync methods read
 * needShowEastCard, which initGame sets, so that flag picks between the cardGroup and
 * cardGroup_east layouts, indices and array sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.EventSystems;
#region Gold Feature
using UnityEngine.Purchasing;
#endregion
namespace Stones {
    public partial class StonesGame : AlvaraGameControl {

        /// <summary>
        /// 同步玩家数据
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theData"></param>
        private void SynPlayerData(GameObject thePlayer, PlayerData theData)
        {
            // The seat's existing Player bean is updated in place, field by field, so components
            // holding this bean see the new values without being rebound.
            Player playerTemp = thePlayer.GetComponent<Player>();
            playerTemp.bean.stones = theData.chips;
            playerTemp.bean.nobles = theData.nobleList;
            playerTemp.bean.wanteds = theData.book;
            playerTemp.bean.whiteCards = theData.white;
            playerTemp.bean.blueCards = theData.blue;
            playerTemp.bean.greenCards = theData.green;
            playerTemp.bean.redCards = theData.red;
            playerTemp.bean.brownCards = theData.brown;
            playerTemp.bean.score = theData.score;

            // bookNoble is assigned with no null check, unlike goldGroup below. For the local seat
            // its Count is read further down, so the snapshot must carry a list there, even an
            // empty one.
            playerTemp.bean.orderNoble = theData.bookNoble;

            // A null goldGroup keeps whatever gold list the bean already had. After initGame that
            // is the empty list created there, so gold cards are never cleared by a snapshot that
            // omits them.
            if (theData.goldGroup != null)
                playerTemp.bean.goldCards = theData.goldGroup;

            // Both branches refresh the fortress display. Any zero or negative count is stored as
            // 0, so a snapshot value of -1 shows as 0 fortresses.
            if (theData.fortresses > 0)
            {
                playerTemp.bean.fortressNum = theData.fortresses;
                ShowPlayerFortressNum(thePlayer);
            }
            else
            {
                playerTemp.bean.fortressNum = 0;
                ShowPlayerFortressNum(thePlayer);
            }

            // skillList.Count is read for every seat, so skillList must be non-null. An empty list
            // leaves the previous skills in place instead of clearing them.
            if (theData.skillList.Count > 0)
                playerTemp.bean.playerSkillList = theData.skillList;

            // Only the local seat gets reserved-card and reserved-noble objects built. Other seats
            // get bean data plus the view refresh at the end.
            if (me == thePlayer)
            {
                ShowSelfStonesNum(false);


                // Each reserved card becomes a new prefab instance appended to cards_order. This
                // method neither clears that list nor destroys earlier instances, so repeated
                // syncs add to whatever is already there.
                if (theData.book.Count > 0)
                {
                    for (int j = 0; j < theData.book.Count; j++)
                    {

                        CardBean theCard = theData.book[j];

                        GameObject CardObj = Instantiate(Prefab_card);

                        // The background comes from fcolor (1 white, 2 blue, 3 green, 4 red, 5
                        // brown) crossed with level 1 to 3. Any other pair, such as fcolor 6,
                        // leaves the prefab's own sprite until a later step may replace it.
                        Image CardBg = CardObj.GetComponent<Image>();
                        switch (theCard.fcolor)
                        {
                            case 1:
                                switch (theCard.level)
                                {
                                    case 1:
                                        CardBg.sprite = bg_white1;
                                        break;
                                    case 2:

                                        CardBg.sprite = bg_white2;
                                        break;
                                    case 3:
                                        CardBg.sprite = bg_white3;
                                        break;


                                }
                                break;
                            case 2:
                                switch (theCard.level)
                                {
                                    case 1:
                                        CardBg.sprite = bg_blue1;
                                        break;
                                    case 2:

                                        CardBg.sprite = bg_blue2;
                                        break;
                                    case 3:
                                        CardBg.sprite = bg_blue3;
                                        break;


                                }
                                break;
                            case 3:

                                switch (theCard.level)
                                {
                                    case 1:
                                        CardBg.sprite = bg_green1;
                                        break;
                                    case 2:

                                        CardBg.sprite = bg_green2;
                                        break;
                                    case 3:
                                        CardBg.sprite = bg_green3;
                                        break;


                                }
                                break;
                            case 4:

                                switch (theCard.level)
                                {
                                    case 1:
                                        CardBg.sprite = bg_red1;
                                        break;
                                    case 2:

                                        CardBg.sprite = bg_red2;
                                        break;
                                    case 3:
                                        CardBg.sprite = bg_red3;
                                        break;


                                }

                                break;
                            case 5:
                                switch (theCard.level)
                                {
                                    case 1:
                                        CardBg.sprite = bg_brown1;
                                        break;
                                    case 2:

                                        CardBg.sprite = bg_brown2;
                                        break;
                                    case 3:
                                        CardBg.sprite = bg_brown3;
                                        break;


                                }
                                break;

                        }

                        // Scores 1 to 7 map to the num1_stone..num7_stone sprites on child 0. A
                        // score above 7 still activates the child but keeps the prefab's sprite
                        // there.
                        if (theCard.score > 0)
                        {
                            Transform child = CardObj.transform.GetChild(0);
                            child.gameObject.SetActive(true);
                            Image scoreImg = child.GetComponent<Image>();

                            switch (theCard.score)
                            {
                                case 1:

                                    scoreImg.sprite = num1_stone;

                                    break;

                                case 2:

                                    scoreImg.sprite = num2_stone;

                                    break;

                                case 3:

                                    scoreImg.sprite = num3_stone;

                                    break;

                                case 4:

                                    scoreImg.sprite = num4_stone;

                                    break;

                                case 5:

                                    scoreImg.sprite = num5_stone;

                                    break;

                                case 6:

                                    scoreImg.sprite = num6_stone;

                                    break;

                                case 7:

                                    scoreImg.sprite = num7_stone;

                                    break;


                            }
                        }

                        // Special 1 and 2 swap the whole background, overriding the colour and
                        // level sprite chosen above. Special 3, 4 and 5 instead enable children 0,
                        // 2 and 1 of child 7, in that order, not 0, 1 and 2.
                        if (theCard.special > 0)
                        {

                            //７ 中心特殊位置
                            Transform special = CardObj.transform.GetChild(7);

                            switch (theCard.special)
                            {
                                case 1:
                                    CardBg.sprite = bg_anyColor1;
                                    break;
                                case 2:
                                    CardBg.sprite = bg_goldCard;
                                    break;
                                case 3:
                                    special.GetChild(0).gameObject.SetActive(true);
                                    break;
                                case 4:
                                    special.GetChild(2).gameObject.SetActive(true);
                                    break;
                                case 5:
                                    special.GetChild(1).gameObject.SetActive(true);
                                    break;

                            }

                            // A level-2 special card, except special 4, gets the East2 background
                            // for its fcolor. This runs after the special switch, so it overrides
                            // special 1 and 2 too. Example: fcolor 3, level 2, special 2 ends as
                            // bg_greenEast2, not bg_goldCard. fcolor 6 is handled only here and
                            // below.
                            if (theCard.level == 2 && theCard.special != 4)
                                switch (theCard.fcolor)
                                {
                                    case 1:

                                        CardBg.sprite = bg_whiteEast2;

                                        break;
                                    case 2:

                                        CardBg.sprite = bg_blueEast2;

                                        break;
                                    case 3:

                                        CardBg.sprite = bg_greenEast2;

                                        break;
                                    case 4:

                                        CardBg.sprite = bg_redEast2;

                                        break;
                                    case 5:

                                        CardBg.sprite = bg_brownEast2;

                                        break;
                                    case 6:

                                        CardBg.sprite = bg_anyColor2;
                                        break;
                                }

                        }

                        // fnum 2 forces the East2 background whatever the level or special.
                        // Because this step runs last, its sprite wins over every earlier
                        // background choice for fcolor 1 to 6.
                        if (theCard.fnum == 2)
                            switch (theCard.fcolor)
                            {
                                case 1:

                                    CardBg.sprite = bg_whiteEast2;

                                    break;
                                case 2:

                                    CardBg.sprite = bg_blueEast2;

                                    break;
                                case 3:

                                    CardBg.sprite = bg_greenEast2;

                                    break;
                                case 4:

                                    CardBg.sprite = bg_redEast2;

                                    break;
                                case 5:

                                    CardBg.sprite = bg_brownEast2;

                                    break;
                                case 6:

                                    CardBg.sprite = bg_anyColor2;
                                    break;
                            }


                        // rcolor 1 to 5 gives every child of child 7's child 3 the same
                        // colour-count sprite. Any other positive rcolor activates the group but
                        // leaves each image as the prefab had it.
                        if (theCard.rcolor > 0)
                        {

                            Transform rTrans = CardObj.transform.GetChild(7).GetChild(3);
                            rTrans.gameObject.SetActive(true);
                            Image rImage=null;
                            for (int i = 0; i < rTrans.childCount; i++)
                            {
                                rImage = rTrans.GetChild(i).GetChild(0).GetComponent<Image>();
                                switch (theCard.rcolor)
                                {
                                    case 1:
                                        rImage.sprite = bg_whiteCardNum;
                                        break;
                                    case 2:
                                        rImage.sprite = bg_blueCardNum;
                                        break;
                                    case 3:
                                        rImage.sprite = bg_greenCardNum;
                                        break;
                                    case 4:
                                        rImage.sprite = bg_redCardNum;
                                        break;
                                    case 5:
                                        rImage.sprite = bg_brownCardNum;
                                        break;
                                }
                            }
                        }
                        Transform stone = null;
                        // The cost array order (white, blue, green, red, brown) must match the
                        // switch cases 0 to 4 below. Only positive costs claim a display slot, so
                        // slots fill from child 1 with no gaps. Example: blue 2 and red 3 with the
                        // rest 0 put "2" blue on child 1 and "3" red on child 2.
                        int[] numTemps = { theCard.white, theCard.blue, theCard.green, theCard.red, theCard.brown };
                        int showNum = 1;
                        for (int i = 0; i < numTemps.Length; i++)
                        {
                            if (numTemps[i] > 0)
                            {

                                Transform child = CardObj.transform.GetChild(showNum);
                                child.gameObject.SetActive(true);
                                stone = child.GetChild(0);

                                Text numText = child.GetChild(1).GetComponent<Text>();
                                numText.text = numTemps[i].ToString();
                                Image stoneBg = stone.GetComponent<Image>();
                                switch (i)
                                {
                                    case 0:
                                        stoneBg.sprite = bg_whiteStoneNum;
                                        numText.color = CommonFunc.HexToColor("717171FF");
                                        break;
                                    case 1:
                                        stoneBg.sprite = bg_blueStoneNum;
                                        numText.color = CommonFunc.HexToColor("AEFCFFFF");
                                        break;
                                    case 2:
                                        stoneBg.sprite = bg_greenStoneNum;
                                        numText.color = CommonFunc.HexToColor("E3FFBCFF");
                                        break;
                                    case 3:
                                        stoneBg.sprite = bg_redStoneNum;
                                        numText.color = CommonFunc.HexToColor("FFD7B6FF");
                                        break;
                                    case 4:
                                        stoneBg.sprite = bg_brownStoneNum;
                                        numText.color = CommonFunc.HexToColor("FFB866FF");
                                        break;
                                }
                                // showNum advances only after a slot is used, so at most five
                                // slots (children 1 to 5) are touched.
                                showNum++;
                            }
                        }

                        Card card = CardObj.GetComponent<Card>();
                        // The IsOrder state marks the card as reserved. It shares the clickCard
                        // handler with face-up cards, which can read this state to tell them
                        // apart.
                        card.state = CardState.IsOrder;
                        // The reserved card's index is the placeholder child it is laid over: 32 +
                        // j in the east layout, 26 + j otherwise. So the j-th reserved card in the
                        // east layout has index and slot 32 + j.
                        if (needShowEastCard)
                        {
                            card.index = 32 + j;
                        }
                        else
                        {
                            card.index = 26 + j;
                        }
                        // The handler is added to a fresh instance, so each reserved card carries
                        // exactly one clickCard subscription.
                        card.clickCallBack += clickCard;
                        card.bean = theCard;



                        // Reserved cards are shrunk to a fixed size rather than scaled from the
                        // prefab's current scale.
                        CardObj.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1);

                        Transform trans = null;
                        if (needShowEastCard)
                            trans = cardGroup_east.transform.GetChild(32 + j);
                        else
                            trans = cardGroup.transform.GetChild(26 + j);
                        // The card is parented under playersLayer, but its localPosition is copied
                        // from a placeholder under a card group. The two match on screen only
                        // while those parents share the same local frame.
                        CardObj.transform.SetParent(playersLayer.transform, false);
                        CardObj.transform.localPosition = trans.localPosition;
                        cards_order.Add(CardObj);
                    }

                }

                // Reserved nobles are built only when the snapshot has any. Null entries are
                // skipped without taking a view slot, because slots are assigned later from
                // myOrderNoble positions.
                if (theData.bookNoble.Count > 0)
                {
                    for (int i = 0; i < theData.bookNoble.Count; i++)
                    {
                        NobleCardBean theNoble = theData.bookNoble[i];
                        if (theNoble != null)
                        {
                            GameObject NobleObj = Instantiate(Prefab_noble);
                            Image NobleBg = NobleObj.GetComponent<Image>();
                            // Noble ids 1 to 10 select bg_noble1..bg_noble10. Any other id keeps
                            // the prefab background.
                            switch (theNoble.id)
                            {
                                case 1:
                                    NobleBg.sprite = bg_noble1;
                                    break;
                                case 2:
                                    NobleBg.sprite = bg_noble2;
                                    break;
                                case 3:
                                    NobleBg.sprite = bg_noble3;
                                    break;
                                case 4:
                                    NobleBg.sprite = bg_noble4;
                                    break;
                                case 5:
                                    NobleBg.sprite = bg_noble5;
                                    break;
                                case 6:
                                    NobleBg.sprite = bg_noble6;
                                    break;
                                case 7:
                                    NobleBg.sprite = bg_noble7;
                                    break;
                                case 8:
                                    NobleBg.sprite = bg_noble8;
                                    break;
                                case 9:
                                    NobleBg.sprite = bg_noble9;
                                    break;
                                case 10:
                                    NobleBg.sprite = bg_noble10;
                                    break;
                            }

                            // This uses the same 1-to-7 score sprite mapping as cards; higher
                            // scores keep the prefab sprite on child 0.
                            if (theNoble.score > 0)
                            {

                                Transform child = NobleObj.transform.GetChild(0);
                                child.gameObject.SetActive(true);
                                Image scoreImg = child.GetComponent<Image>();

                                switch (theNoble.score)
                                {
                                    case 1:

                                        scoreImg.sprite = num1_stone;

                                        break;

                                    case 2:

                                        scoreImg.sprite = num2_stone;

                                        break;

                                    case 3:

                                        scoreImg.sprite = num3_stone;

                                        break;

                                    case 4:

                                        scoreImg.sprite = num4_stone;

                                        break;

                                    case 5:

                                        scoreImg.sprite = num5_stone;

                                        break;

                                    case 6:

                                        scoreImg.sprite = num6_stone;

                                        break;

                                    case 7:

                                        scoreImg.sprite = num7_stone;

                                        break;
                                }

                            }

                            Transform stone = null;
                            // Noble requirements fill slots by the same compaction as card costs,
                            // but they use the CardNum sprites where cards use the StoneNum
                            // sprites.
                            int[] numTemps = { theNoble.white, theNoble.blue, theNoble.green, theNoble.red, theNoble.brown };
                            int showNum = 1;
                            for (int j = 0; j < numTemps.Length; j++)
                            {
                                if (numTemps[j] > 0)
                                {

                                    Transform child = NobleObj.transform.GetChild(showNum);
                                    child.gameObject.SetActive(true);
                                    stone = child.GetChild(0);

                                    Text numText = child.GetChild(1).GetComponent<Text>();
                                    numText.text = numTemps[j].ToString();
                                    Image stoneBg = stone.GetComponent<Image>();
                                    switch (j)
                                    {
                                        case 0:
                                            stoneBg.sprite = bg_whiteCardNum;
                                            numText.color = CommonFunc.HexToColor("717171FF");
                                            break;
                                        case 1:
                                            stoneBg.sprite = bg_blueCardNum;
                                            numText.color = CommonFunc.HexToColor("AEFCFFFF");
                                            break;
                                        case 2:
                                            stoneBg.sprite = bg_greenCardNum;
                                            numText.color = CommonFunc.HexToColor("E3FFBCFF");
                                            break;
                                        case 3:
                                            stoneBg.sprite = bg_redCardNum;
                                            numText.color = CommonFunc.HexToColor("FFD7B6FF");
                                            break;
                                        case 4:
                                            stoneBg.sprite = bg_brownCardNum;
                                            numText.color = CommonFunc.HexToColor("FFB866FF");
                                            break;
                                    }
                                    showNum++;
                                }
                            }

                            Noble noble = NobleObj.GetComponent<Noble>();
                            noble.bean = theNoble;
                            // The bean's userid is overwritten with the local user's id. This bean
                            // is the entry read from theData.bookNoble, the same list just stored
                            // in the player's orderNoble.
                            noble.bean.userid = NetManager.Instance().userData.userid;
                            // Plain assignment replaces any existing click handler on the noble,
                            // unlike the += used for cards.
                            noble.clickCallBack = ClickNoble;

                            myOrderNoble.Add(NobleObj);
                        }

                    }

                    // Child 41 of cardGroup_east is shown here even when the normal card group is
                    // the active layout.
                    cardGroup_east.transform.GetChild(41).gameObject.SetActive(true);

                    GameObject theCount = cardGroup_east.transform.GetChild(41).GetChild(0).gameObject;
                    theCount.SetActive(true);
                    // The badge shows the total in myOrderNoble, including any nobles added by
                    // earlier syncs. Counts 1 to 5 set a number sprite; a count above 5 keeps the
                    // previous sprite.
                    switch (myOrderNoble.Count)
                    {
                        case 1:
                            theCount.GetComponent<Image>().sprite = num1_stone;
                            break;
                        case 2:
                            theCount.GetComponent<Image>().sprite = num2_stone;
                            break;
                        case 3:
                            theCount.GetComponent<Image>().sprite = num3_stone;
                            break;
                        case 4:
                            theCount.GetComponent<Image>().sprite = num4_stone;
                            break;
                        case 5:
                            theCount.GetComponent<Image>().sprite = num5_stone;
                            break;
                    }
                    // Nobles fill slots from child 1 of view_checkOrderNoble, with child 0 left
                    // unused. World position is set before SetParent, and SetParent keeps world
                    // position by default, so each noble lands exactly on its slot. Noble.index is
                    // its list position.
                    for (int j = 0; j < myOrderNoble.Count; j++)
                    {
                        GameObject NobleObj = myOrderNoble[j];
                        NobleObj.GetComponent<Noble>().index = j;
                        NobleObj.transform.position = view_checkOrderNoble.transform.GetChild(j + 1).position;
                        NobleObj.transform.SetParent(view_checkOrderNoble.transform.GetChild(j + 1));
                        NobleObj.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                    }
                }

            }

            // The view refresh runs for every seat, after the bean fields and the local objects
            // are in place.
            RefreshPlayerView(thePlayer);

        }

        /// <summary>
        /// 同步展示的卡牌
        /// </summary>
        /// <param name="cardBeans"></param>
        private void SynShowCards(List<CardBean> cardBeans)
        {
            // A null list returns early and leaves the previous showCards array and its objects
            // untouched.
            if (cardBeans == null) return;
            // A new array of 18 (east) or 12 (normal) slots replaces the old one each call, and
            // earlier card objects are not destroyed here. The list must not hold more entries
            // than the array size or than the group's placeholder children.
            if (needShowEastCard)
            {
                showCards = new GameObject[18];
            }
            else {
                showCards = new GameObject[12];
            }

            for (int i = 0; i < cardBeans.Count; i++)
            {
                CardBean theCard = cardBeans[i];
                // A null entry leaves showCards[i] null but still consumes index i, so each card i
                // always lines up with placeholder child i.
                if (theCard == null) continue;
                GameObject CardObj = Instantiate(Prefab_card);
                if (needShowEastCard)
                {
                    // East cards are scaled to 93% of the prefab scale, for example a prefab scale
                    // of 1 becomes 0.93.
                    CardObj.transform.localScale = new Vector3(CardObj.transform.localScale.x * 0.93f, CardObj.transform.localScale.y * 0.93f, 1f);
                }
                Transform trans = null;
                if (needShowEastCard)
                    trans = cardGroup_east.transform.GetChild(i);
                else
                    trans = cardGroup.transform.GetChild(i);

                Image CardBg = CardObj.GetComponent<Image>();
                // Background selection follows the same fcolor and level table as reserved cards,
                // with the same override order below.
                switch(theCard.fcolor)
                {
                    case 1:
                        switch(theCard.level)
                        {
                            case 1:
                                CardBg.sprite = bg_white1;
                                break;
                            case 2:
                                CardBg.sprite = bg_white2;
                                break;
                            case 3:
                                CardBg.sprite = bg_white3;
                                break;


                        }
                        break;
                    case 2:
                        switch (theCard.level)
                        {
                            case 1:
                                CardBg.sprite = bg_blue1;
                                break;
                            case 2:
                                CardBg.sprite = bg_blue2;
                                break;
                            case 3:
                                CardBg.sprite = bg_blue3;
                                break;


                        }
                        break;
                    case 3:

                        switch (theCard.level)
                        {
                            case 1:
                                CardBg.sprite = bg_green1;
                                break;
                            case 2:
                                CardBg.sprite = bg_green2;
                                break;
                            case 3:
                                CardBg.sprite = bg_green3;
                                break;


                        }
                        break;
                    case 4:

                        switch (theCard.level)
                        {
                            case 1:
                                CardBg.sprite = bg_red1;
                                break;
                            case 2:
                                CardBg.sprite = bg_red2;
                                break;
                            case 3:
                                CardBg.sprite = bg_red3;
                                break;


                        }

                        break;
                    case 5:
                        switch (theCard.level)
                        {
                            case 1:
                                CardBg.sprite = bg_brown1;
                                break;
                            case 2:
                                CardBg.sprite = bg_brown2;
                                break;
                            case 3:
                                CardBg.sprite = bg_brown3;
                                break;


                        }
                        break;

                }

                // Same score sprite mapping as reserved cards: 1 to 7 get a number sprite, higher
                // values keep the prefab sprite.
                if (theCard.score > 0)
                {
                    Transform child = CardObj.transform.GetChild(0);
                    child.gameObject.SetActive(true);
                    Image scoreImg = child.GetComponent<Image>();

                    switch (theCard.score)
                    {
                        case 1:

                            scoreImg.sprite = num1_stone;

                            break;

                        case 2:

                            scoreImg.sprite = num2_stone;

                            break;

                        case 3:

                            scoreImg.sprite = num3_stone;

                            break;

                        case 4:

                            scoreImg.sprite = num4_stone;

                            break;

                        case 5:

                            scoreImg.sprite = num5_stone;

                            break;

                        case 6:

                            scoreImg.sprite = num6_stone;

                            break;

                        case 7:

                            scoreImg.sprite = num7_stone;

                            break;


                    }
                }

                // As with reserved cards, special 1 and 2 replace the background, and special 3, 4
                // and 5 enable children 0, 2 and 1 of child 7.
                if (theCard.special > 0)
                {

                   //７ 中心特殊位置
                    Transform special = CardObj.transform.GetChild(7);

                    switch (theCard.special)
                    {
                        case 1:
                            CardBg.sprite = bg_anyColor1;
                            break;
                        case 2:
                            CardBg.sprite = bg_goldCard;
                            break;
                        case 3:
                            special.GetChild(0).gameObject.SetActive(true);
                            break;
                        case 4:
                            special.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 5:
                            special.GetChild(1).gameObject.SetActive(true);
                            break;

                    }

                    // The level-2 East2 override again skips special 4, so a level-2 special-4
                    // card keeps its colour and level sprite.
                    if (theCard.level == 2 && theCard.special != 4)
                        switch (theCard.fcolor)
                        {
                            case 1:

                                CardBg.sprite = bg_whiteEast2;

                                break;
                            case 2:

                                CardBg.sprite = bg_blueEast2;

                                break;
                            case 3:

                                CardBg.sprite = bg_greenEast2;

                                break;
                            case 4:

                                CardBg.sprite = bg_redEast2;

                                break;
                            case 5:

                                CardBg.sprite = bg_brownEast2;

                                break;
                            case 6:

                                CardBg.sprite = bg_anyColor2;
                                break;
                        }
                                        
                }

                // fnum 2 is the final background step and wins over every choice above.
                if (theCard.fnum == 2)
                    switch (theCard.fcolor)
                    {
                        case 1:

                            CardBg.sprite = bg_whiteEast2;

                            break;
                        case 2:

                            CardBg.sprite = bg_blueEast2;

                            break;
                        case 3:

                            CardBg.sprite = bg_greenEast2;

                            break;
                        case 4:

                            CardBg.sprite = bg_redEast2;

                            break;
                        case 5:

                            CardBg.sprite = bg_brownEast2;

                            break;
                        case 6:

                            CardBg.sprite = bg_anyColor2;
                            break;
                    }


                // Every repeat-colour child gets the same sprite for rcolor 1 to 5.
                if (theCard.rcolor > 0) {

                    Transform rTrans = CardObj.transform.GetChild(7).GetChild(3);
                    rTrans.gameObject.SetActive(true);
                    Image rImage = null;
                    for (int j = 0; j < rTrans.childCount; j++)
                    {
                        rImage = rTrans.GetChild(j).GetChild(0).GetComponent<Image>();
                        switch (theCard.rcolor)
                        {
                            case 1:
                                rImage.sprite = bg_whiteCardNum;
                                break;
                            case 2:
                                rImage.sprite = bg_blueCardNum;
                                break;
                            case 3:
                                rImage.sprite = bg_greenCardNum;
                                break;
                            case 4:
                                rImage.sprite = bg_redCardNum;
                                break;
                            case 5:
                                rImage.sprite = bg_brownCardNum;
                                break;
                        }
                    }
                }

                Transform stone = null;
                // Cost slots are compacted from child 1 in white, blue, green, red, brown order,
                // as on reserved cards.
                int[] numTemps = { theCard.white, theCard.blue, theCard.green, theCard.red, theCard.brown };
                int showNum = 1;
                for (int j = 0; j < numTemps.Length; j++)
                {
                    if (numTemps[j] > 0)
                    {

                        Transform child = CardObj.transform.GetChild(showNum);
                        child.gameObject.SetActive(true);
                        stone = child.GetChild(0);

                        Text numText=child.GetChild(1).GetComponent<Text>();
                        numText.text = numTemps[j].ToString();
                        Image stoneBg = stone.GetComponent<Image>();
                        switch (j)
                        {
                            case 0:
                                stoneBg.sprite = bg_whiteStoneNum;
                                numText.color = CommonFunc.HexToColor("717171FF");
                                break;
                            case 1:
                                stoneBg.sprite = bg_blueStoneNum;
                                numText.color = CommonFunc.HexToColor("AEFCFFFF");
                                break;
                            case 2:
                                stoneBg.sprite = bg_greenStoneNum;
                                numText.color = CommonFunc.HexToColor("E3FFBCFF");
                                break;
                            case 3:
                                stoneBg.sprite = bg_redStoneNum;
                                numText.color = CommonFunc.HexToColor("FFD7B6FF");
                                break;
                            case 4:
                                stoneBg.sprite = bg_brownStoneNum;
                                numText.color = CommonFunc.HexToColor("FFB866FF");
                                break;
                        }
                        showNum++;
                    }
                }

                // Because index equals i, showCards[card.index] returns this same object, which
                // the fortress lookup below relies on.
                Card thecard = CardObj.GetComponent<Card>();
                thecard.bean = theCard;
                thecard.index = i;
                thecard.state = CardState.IsShowing;
                thecard.clickCallBack += clickCard;
                // Only face-up cards get a long-tap handler. Reserved cards receive click only.
                thecard.longTapCallBack += longTapCard;

                // The card is stored before the fortress lookup, so the search over showCards
                // below can find it.
                showCards[i] = CardObj;
                CardObj.transform.SetParent(showCardsLayer.transform,false);
                CardObj.transform.localPosition = trans.localPosition;
                // Moving the card to the last sibling draws it above cards placed earlier in
                // showCardsLayer.
                CardObj.transform.SetAsLastSibling();

                // Fortress marks are drawn only when the card carries owner ids. Each id fills one
                // slot under child 6 in list order.
                if (theCard.fortresses.Count > 0)
                {
                    //翻牌的时候需要做的事  修改要塞图标

                    //找出拥有这些要塞图标的玩家 玩家身上都有索引
                    GameObject[] thePlayers = players;
                    GameObject targetPlayer = null;
                    // This finds the first player whose userid is in the list. Each mark's owner is
                    // looked up again in the loop below, and a mark with no matching player keeps
                    // the default sprite.
                    foreach(GameObject player in thePlayers)
                    {
                        Player playerItem = player.GetComponent<Player>();
                        if (theCard.fortresses.Contains(playerItem.bean.userid))
                        {
                            targetPlayer = player;
                            break;
                        }
                    }
                    //看这个卡牌的索引
                    GameObject targetCard = null;
                    // The search matches by bean id across the array. If an earlier face-up card
                    // shares this id, that earlier card receives the marks. With unique ids it
                    // finds showCards[i] itself.
                    foreach(GameObject theShowCard in showCards)
                    {
                        if (theShowCard != null && theShowCard.GetComponent<Card>().bean.id == theCard.id)
                        {
                            targetCard = theShowCard;
                            break;
                        }
                    }
                    Image TargetFortress = null;
                    //修改这张卡牌上的UI
                    for (int j = 0; j < theCard.fortresses.Count; j++)
                    {
                        // Mark j is enabled before its owner is looked up. An id with no matching
                        // seat still shows slot j, with the prefab sprite.
                        showCards[targetCard.GetComponent<Card>().index].transform.GetChild(6).GetChild(j).gameObject.SetActive(true);
                        TargetFortress = showCards[targetCard.GetComponent<Card>().index].transform.GetChild(6).GetChild(j).GetComponent<Image>();
                        targetPlayer = null;
                        foreach (GameObject player in thePlayers)
                        {
                            if (player.GetComponent<Player>().bean.userid == theCard.fortresses[j])
                            {
                                targetPlayer = player;
                                break;
                            }
                        }
                        if (targetPlayer == null) continue;
                        // Seats 0 to 3 map to yellow, green, blue and red fort sprites. Any other
                        // seat number leaves the enabled mark with its default sprite.
                        switch (targetPlayer.GetComponent<Player>().bean.seatnum)
                        {
                            case 0:
                                TargetFortress.sprite = fort_yellow;
                                break;
                            case 1:
                                TargetFortress.sprite = fort_green;
                                break;
                            case 2:
                                TargetFortress.sprite = fort_blue;
                                break;
                            case 3:
                                TargetFortress.sprite = fort_red;
                                break;
                        }

                    }

                }

            }
        }

        private void initGame()
        {
            // Only EastDoorExpand sets needShowEastCard. The else branch swaps the visible group
            // but leaves the flag as it was.
            if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
            {
                needShowEastCard = true;
                cardGroup.SetActive(false);
                cardGroup_east.SetActive(true);
            }
            else {
                
                cardGroup.SetActive(true);
                cardGroup_east.SetActive(false);
            }


            int playerNum = 0;
            // Online and History games take the seat count from the room and replace gameRule with
            // a fresh item holding only num. Other modes read num from the existing rule. Example:
            // room maxnum 3 creates 3 seats.
            if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
                playerNum = GameRuleSetting.instance().room.maxnum;
                GameRuleSetting.instance().gameRule = new GameRuleItem();
                GameRuleSetting.instance().gameRule.num = playerNum;
            }
            else {
                playerNum = GameRuleSetting.instance().gameRule.num;
            }

            players = new GameObject[playerNum];

            // Seat i is playersLayer child i. Children beyond playerNum are not deactivated here,
            // and playersLayer needs at least playerNum children.
            for (int i = 0; i < playerNum; i++)
            {
                Transform trans = playersLayer.transform.GetChild(i);
                trans.gameObject.SetActive(true);
                Player looker = trans.GetComponent<Player>();
                // The handler is added with +=, so each call to initGame adds clickPlayer to the
                // same seat again.
                looker.clickCallBack += clickPlayer;
                looker.index = i;

                // Every card and noble collection starts as an empty list so later Count reads
                // work before any sync. stones gets a fresh StonesBean. The skill list is not
                // created here.
                PlayerBean playerBean = new PlayerBean();
                playerBean.stones = new StonesBean();
                playerBean.whiteCards = new List<CardBean>();
                playerBean.blueCards = new List<CardBean>();
                playerBean.greenCards = new List<CardBean>();
                playerBean.redCards = new List<CardBean>();
                playerBean.brownCards = new List<CardBean>();

                playerBean.wanteds = new List<CardBean>();
                playerBean.nobles = new List<NobleCardBean>();

                playerBean.goldCards = new List<CardBean>();
                playerBean.orderNoble = new List<NobleCardBean>();
                looker.bean = playerBean;
                players[i] = trans.gameObject;
                // The HonourExPand version shows child 7 on each seat.
                if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.HonourExPand) {
                    players[i].transform.GetChild(7).gameObject.SetActive(true);
                }
            }

            // Each colour has a normal and an east box, and only the one for the active layout
            // gets an index and a handler. White through gold receive 15 through 20 in fixed
            // order, and clickStoneBox receives these values.
            StoneBox box = stoneBox_white.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                box = stoneBox_whiteEast.GetComponent<StoneBox>();
            }
            box.index = 15;
            box.clickCallBack = clickStoneBox;

            box = stoneBox_blue.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                 box = stoneBox_blueEast.GetComponent<StoneBox>();
            }
            box.index = 16;
            box.clickCallBack = clickStoneBox;

            box = stoneBox_green.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                 box = stoneBox_greenEast.GetComponent<StoneBox>();
            }
            box.index = 17;
            box.clickCallBack = clickStoneBox;

            box = stoneBox_red.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                 box = stoneBox_redEast.GetComponent<StoneBox>();
            }
            box.index = 18;
            box.clickCallBack = clickStoneBox;

            box = stoneBox_brown.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                 box = stoneBox_brownEast.GetComponent<StoneBox>();
            }
            box.index = 19;
            box.clickCallBack = clickStoneBox;

            box = stoneBox_gold.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                 box = stoneBox_goldEast.GetComponent<StoneBox>();
            }
            box.index = 20;
            box.clickCallBack = clickStoneBox;
        }

        private void StartSingleGame()
        {

            // A single game forces the Normal version and the normal card group. needShowEastCard
            // is not reset here.
            GameRuleSetting.instance().stoneVersion = StoneGameVersion.Normal;
            cardGroup.SetActive(true);
            cardGroup_east.SetActive(false);
            state = GameState.Start;
            dateStart = System.DateTime.Now;
            // Random.Range with int bounds excludes the upper bound, so the local seat is 0 to num
            // - 1.
            meSeat = UnityEngine.Random.Range(0, GameRuleSetting.instance().gameRule.num);
            // Only Single mode fills seats here, one local player and bots for the rest. Other
            // modes go straight to dealing.
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                for (int i = 0; i < GameRuleSetting.instance().gameRule.num; i++)
                {
                    if (i == meSeat)
                    {
                        PlayerBean playerTemp = new PlayerBean
                        {
                            userid = NetManager.Instance().userData.userid,
                            nickname = NetManager.Instance().userData.nickname,
                            isonline = true,
                            isready = true,
                            iconurl = NetManager.Instance().userData.iconurl,
                            seatnum = i,
                            isvip = NetManager.Instance().userData.isvip
                        };
                        RefreshplayerState(playerTemp);
                    }
                    else
                    {
                        // Bots get userid 10000 + i + 1 and a matching name suffix. For example
                        // seat 2 gets userid 10003 and number 3.
                        PlayerBean player = new PlayerBean { userid = (10000) + (i + 1), nickname = "机器人" + (i + 1) + "号", isonline = true, isready = true, iconurl = "", seatnum = i };
                        RefreshplayerState(player);
                    }
                }

            }

            //生成展示的牌 3级
            List<CardBean> cardBeans3 = DataResources.instance().RandomCardList(DataResources.instance().level3CardDatas);
            // The shuffled level decks are kept in fields so the delayed init calls scheduled
            // below can read them.
            this.cardBeans3 = cardBeans3;
            //生成展示的牌 2级
            List<CardBean> cardBeans2 = DataResources.instance().RandomCardList(DataResources.instance().level2CardDatas);
            this.cardBeans2 = cardBeans2;
            //生成展示的牌 1级
            List<CardBean> cardBeans1 = DataResources.instance().RandomCardList(DataResources.instance().level1CardDatas);
            this.cardBeans1 = cardBeans1;

            //生成展示的筹码


            StonesBean theStones = new StonesBean()
            {
                white = GameRuleSetting.instance().gameRule.white,
                blue = GameRuleSetting.instance().gameRule.blue,
                green = GameRuleSetting.instance().gameRule.green,
                red = GameRuleSetting.instance().gameRule.red,
                brown = GameRuleSetting.instance().gameRule.brown,
                gold = GameRuleSetting.instance().gameRule.gold
            };
            // The bank starts with the per-colour counts from the current game rule.
            stoneBeans = theStones;
            //生成展示的贵族
            if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.Normal)
            {
                // GetRange(0, n) takes the first n shuffled nobles and throws if the rule asks for
                // more nobles than the list holds.
                List<NobleCardBean> nobleBeans = DataResources.instance().RandomNobleList(DataResources.instance().nobleDatas).GetRange(0, GameRuleSetting.instance().gameRule.noble);
                this.nobleBeans = nobleBeans;
                Invoke("initShowNobles", 2.2f);
            }
            else
            {
                // The city branch always takes exactly three shuffled cities.
                List<CityCardBean> cityBeans = DataResources.instance().RandomCityList(DataResources.instance().cityDatas).GetRange(0, 3);
                this.cityBeans = cityBeans;
                Invoke("initShowCitys", 2.2f);
            }

            // Setting animated marks the opening animation as running before the delayed steps
            // fire.
            animated = true;
            audioPlayer.playSound(audioPlayer.sounds[0]);

            // Invoke calls by method name, so renaming any of these targets stops it from running
            // without a compile error. Their order comes only from the delays: stone cards at
            // AnimationTime, stones at 1.5s, nobles or cities at 2.2s, face-up cards at 2.5s and
            // the first turn at 4s.
            Invoke("initStoneCards", AnimationTime);
            Invoke("initStones", 1.5f);
            Invoke("initShowCards", 2.5f);
            Invoke("startTurn", 4f);

        }



    }

}
