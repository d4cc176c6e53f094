/*
 * Handles a player's picks in the Stones game: taking a stone from one of six piles, taking a card
 * from the display, testing whether a card is affordable, and then applying and animating the
 * confirmed choice. playerChooseStone and playerChooseCard record the pick in the player's
 * UserActionBean and start a DOTween move into the player's child(1) container, returning that
 * tweener to the caller. playerChoosed later reads the same action bean to update the player's
 * bean (stones, cards, score, reserved cards, fortresses), waits for the choice box to close,
 * settles the card or stones on screen and then calls AfterPlayerChoosed. judgeCard is a read-only
 * affordability test over the player's bean. removeEastCards discards two cards from one colour
 * list when a card with an rcolor is bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Takes the top stone of one pile for thePlayer, records it in the player's action bean
        /// and flies it into the player's stone container. Indexes 15 to 20 pick the white, blue,
        /// green, red, brown and gold piles; the chosen pile must not be empty, because the last
        /// list entry is taken. The returned tweener is the move itself, so the caller can chain on
        /// it.
        /// </summary>
        private DG.Tweening.Tweener playerChooseStone(GameObject thePlayer, int theIndex)
        {
            // The action bean collects every pick of the current turn; playerChoosed reads it back
            // when the choice is confirmed.
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;

            // Only the cases 15 to 20 assign this, so any other index leaves it null for the
            // GetComponent call below.
            GameObject stone_click = null;
            // Each case takes the pile's last GameObject and removes it from the pile list, so the
            // pile shrinks by one per pick.
            switch (theIndex)
            {
                // White pile. When needShowEastCard is set, the pile counter shown is the index
                // plus 6 (here 21) instead of the index itself; the same offset is used by every
                // case below.
                case 15:
                    stone_click = whiteStones[whiteStones.Count - 1];
                    whiteStones.Remove(stone_click);

                    // showStonesNum is called after the Remove, so it runs with the pile already
                    // one shorter.
                    if (needShowEastCard)
                        showStonesNum(21);
                    else
                        showStonesNum(15);

                    break;
                case 16:
                    stone_click = blueStones[blueStones.Count - 1];
                    blueStones.Remove(stone_click);

                    if (needShowEastCard)
                        showStonesNum(22);
                    else
                        showStonesNum(16);

                    break;
                case 17:
                    stone_click = greenStones[greenStones.Count - 1];
                    greenStones.Remove(stone_click);

                    if (needShowEastCard)
                        showStonesNum(23);
                    else
                        showStonesNum(17);

                    break;
                case 18:
                    stone_click = redStones[redStones.Count - 1];
                    redStones.Remove(stone_click);

                    if (needShowEastCard)
                        showStonesNum(24);
                    else
                        showStonesNum(18);

                    break;
                case 19:
                    stone_click = brownStones[brownStones.Count - 1];
                    brownStones.Remove(stone_click);

                    if (needShowEastCard)
                        showStonesNum(25);
                    else
                        showStonesNum(19);

                    break;
                case 20:
                    stone_click = goldStones[goldStones.Count - 1];
                    goldStones.Remove(stone_click);

                    if (needShowEastCard)
                        showStonesNum(26);
                    else
                        showStonesNum(20);
                    break;
            }

            // From here on every pile is treated alike, except gold, which is kept apart from the
            // ordinary stones.
            Stone stoneScript = stone_click.GetComponent<Stone>();

            // This flag is read again when the move finishes, so the highlight is shown only if
            // the stone is still chosen at that moment.
            stoneScript.choosed = true;
            // The gold stone is kept in its own field and never enters stones_click, so it does
            // not count toward the number of ordinary stones picked.
            if (theIndex == 20)
                actionBean.stone_gold = stone_click;
            else
            {
                actionBean.stones_click.Add(stone_click);
                // index_choose is 1-based: the first ordinary stone gets 1, the second 2, and so
                // on.
                stoneScript.index_choose = actionBean.stones_click.Count;
            }

            // Picks the child slot of the container the stone flies to. The second ordinary stone
            // has stones_click.Count 2 and goes to child 2; the gold stone always goes to child 3,
            // whatever the count of ordinary stones.
            int stoneIndex = actionBean.stones_click.Count;
            if (theIndex == 20)
                stoneIndex = 3;

            // Only the local player's own stone counter is refreshed here.
            if (me == thePlayer)
                ShowSelfStonesNum(true);

            // Child 1 of the player object is the container that takes the picked stones and
            // cards; its children are the landing slots.
            Transform targetBox = thePlayer.transform.GetChild(1);
            Transform target = targetBox.GetChild(stoneIndex);

            //最初的显示挪到了筹码容器下，且位置改变成相对于容器的局部坐标
            stone_click.transform.SetParent(targetBox, true);
            // The stone is first moved under the container without a jump on screen, so the tween
            // starts from where it was lying on the table.
            stone_click.transform.localPosition = targetBox.InverseTransformPoint(stone_click.transform.position);
            
            stone_click.transform.SetAsLastSibling();//确保附加到左侧, 保证不会覆盖后续动画效果
            // DOMove works in world coordinates, so the target slot's world position is used even
            // though the stone is now parented to the container.
            DG.Tweening.Tweener tweener_player = stone_click.transform.DOMove(target.position, AnimationTime);
            // Sound and highlight wait until the stone has landed.
            tweener_player.onComplete = () =>
            {
                AlvaraAudioPlayer audioPlayer = stone_click.GetComponent<AlvaraAudioPlayer>();
                audioPlayer.playSound(audioPlayer.sounds[0]);
                // The highlight (child 0 of the stone) is shown only for the local player's
                // ordinary stones; gold stones and other players' stones just play the sound.
                if (me == thePlayer && theIndex != 20 && stoneScript.choosed)
                {
                    stoneScript.transform.GetChild(0).gameObject.SetActive(true);
                    // The shake lasts AnimationTime and uses AnimationTime as its strength on
                    // every axis, with vibrato 10, randomness 90 and fade-out on.
                    stoneScript.transform.GetChild(0).DOShakeScale(AnimationTime, new Vector3(AnimationTime, AnimationTime, AnimationTime), 10, 90, true);
                }

            };

            // The tweener is returned before it has finished, so the onComplete above runs later,
            // after the caller's code.
            return tweener_player;
        }

        /// <summary>
        /// Returns whether thePlayer can pay for cardBean with stones, owned coloured cards and
        /// gold. It works only on local copies of the counts, so the player's bean is never
        /// changed. The five colours are checked in a fixed order (white, blue, green, red, brown)
        /// against one shared gold pool, and the first colour that cannot be covered returns false.
        /// </summary>
        private bool judgeCard(GameObject thePlayer, CardBean cardBean)
        {
            // The stone counts below are copied into a plain int array, so the gold spent while
            // testing does not touch the player's bean.
            Player playerScript = thePlayer.GetComponent<Player>(); 

            //确保是否有宝石和金币可用 
            int[] canUseGoldAndStones = new int[6] { 
                playerScript.bean.stones.white ,
                playerScript.bean.stones.blue ,
                playerScript.bean.stones.green,
                playerScript.bean.stones.red,
                playerScript.bean.stones.brown,
                playerScript.bean.stones.gold };

            //自己已经存在的卡
            int cardNumWhite = playerScript.bean.whiteCards.Count;
            // Each owned card of a colour acts as one permanent unit of that colour in every cost
            // test below.
            int cardNumBlue = playerScript.bean.blueCards.Count;
            int cardNumGreen = playerScript.bean.greenCards.Count;
            int cardNumRed = playerScript.bean.redCards.Count;
            int cardNumBrown = playerScript.bean.brownCards.Count;
            // This total counts only the five coloured lists, not goldCards; it feeds the special
            // 1/3 rule.
            int cardNumTotal = cardNumWhite + cardNumBlue + cardNumGreen + cardNumRed + cardNumBrown;

            // Every gold card adds two units to the gold pool; e.g. 1 gold stone and 2 gold cards
            // give a pool of 1 + 4 = 5.
            int cardNumGold = playerScript.bean.goldCards.Count;
            if (cardNumGold > 0)
                canUseGoldAndStones[5] += cardNumGold * 2;

            // A card with rcolor N also requires at least two owned cards of colour N, whether or
            // not gold is used.
            if ((cardBean.rcolor == 1 && cardNumWhite < 2) || (cardBean.rcolor == 2 && cardNumBlue < 2) || (cardBean.rcolor == 3 && cardNumGreen < 2)
                || (cardBean.rcolor == 4 && cardNumRed < 2) || (cardBean.rcolor == 5 && cardNumBrown < 2))
                return false;

            // Each colour is settled in three tiers. If stones plus cards of that colour cover the
            // cost, no gold is used. Otherwise, with skill 3, each gold covers two units.
            // Otherwise each gold covers one unit. Example without skill 3: cost 5 white, 1 white
            // stone, 1 white card, gold pool 3: 2 < 5, and 2 + 3 >= 5, so the pool drops by 3 to
            // 0, and every later colour must be covered without gold.
            if (canUseGoldAndStones[0] + cardNumWhite >= cardBean.white)
            {
                // A card with rcolor N also requires at least two owned cards of colour N. This is
                // also checked above for every payment path.
                if (cardBean.rcolor==1 && cardNumWhite<2)
                    return false;
                // Special 1/3 cards need at least one owned coloured card of any colour. Unlike the
                // rcolor check, this is only tested in branches that need no gold.
                if ((cardBean.special == 1 || cardBean.special == 3) && cardNumTotal == 0)
                    return false;
            }
            else if (canUseGoldAndStones[5] > 0 && playerScript.bean.playerSkillList.Contains(3))
            {
                // Skill 3 case: the pool counts double, and the gold taken is the shortfall halved
                // and rounded up. With the numbers above, 1 + 1 + 3 * 2 = 8 >= 5, the shortfall is
                // 3 and Ceiling(1.5) = 2, so the pool drops from 3 to 1. If even the doubled pool
                // is not enough, this returns false at once without trying the one-for-one tier.
                if (canUseGoldAndStones[0] + cardNumWhite + canUseGoldAndStones[5] * 2 >= cardBean.white)
                    canUseGoldAndStones[5] -= (int)Math.Ceiling((cardBean.white - canUseGoldAndStones[0] - cardNumWhite) / 2.0); //需要的金币 整体减去消耗的金币
                else
                    return false;
            }
            else if (canUseGoldAndStones[5] > 0 && canUseGoldAndStones[0] + cardNumWhite + canUseGoldAndStones[5] >= cardBean.white)
                canUseGoldAndStones[5] -= (cardBean.white - canUseGoldAndStones[0] - cardNumWhite);
            else
                return false;



            // Blue repeats the white test against whatever gold white left in the pool. The pool
            // can never go below zero, because gold is only taken after a check that the remaining
            // pool covers the shortfall.
            if (canUseGoldAndStones[1] + cardNumBlue >= cardBean.blue)
            {
                if (cardBean.rcolor == 2 && cardNumBlue < 2)
                    return false;

                // The same special 1/3 test as for white, again only in the tier that needs no
                // gold.
                if ((cardBean.special == 1 || cardBean.special == 3) && cardNumTotal == 0)
                    return false;
            }
            else if (playerScript.bean.playerSkillList.Contains(3) && canUseGoldAndStones[5] > 0)
            {
                // Skill 3 is checked before the pool here, unlike in the white block; both must
                // hold, so the order makes no difference to the result.
                if (canUseGoldAndStones[1] + cardNumBlue + canUseGoldAndStones[5] * 2 >= cardBean.blue)
                {
                    canUseGoldAndStones[5] -= (int)Math.Ceiling((cardBean.blue - canUseGoldAndStones[1] - cardNumBlue) / 2.0); //需要的金币 整体减去消耗的金币
                }
                else
                    return false;
            }
            else if (canUseGoldAndStones[5] > 0 && canUseGoldAndStones[1] + cardNumBlue + canUseGoldAndStones[5] >= cardBean.blue)
                canUseGoldAndStones[5] -= (cardBean.blue - canUseGoldAndStones[1] - cardNumBlue);
            else
                return false;



            // Green, with the pool left over from white and blue.
            if (canUseGoldAndStones[2] + cardNumGreen >= cardBean.green)
            {
                if (cardBean.rcolor == 3 && cardNumGreen < 2)
                    return false;

                if ((cardBean.special == 1 || cardBean.special == 3) && cardNumTotal == 0)
                    return false;
            }
            else if (playerScript.bean.playerSkillList.Contains(3) && canUseGoldAndStones[5] > 0)
            {
                // Skill 3 tier for green: the shortfall halved and rounded up, e.g. a shortfall of
                // 1 still costs one gold.
                if (canUseGoldAndStones[2] + cardNumGreen + canUseGoldAndStones[5] * 2 >= cardBean.green)
                {
                    canUseGoldAndStones[5] -= (int)Math.Ceiling((cardBean.green - canUseGoldAndStones[2] - cardNumGreen) / 2.0); //需要的金币 整体减去消耗的金币
                }
                else
                    return false;
            }
            else if (canUseGoldAndStones[5] > 0 && canUseGoldAndStones[2] + cardNumGreen + canUseGoldAndStones[5] >= cardBean.green)
                canUseGoldAndStones[5] -= (cardBean.green - canUseGoldAndStones[2] - cardNumGreen);
            else
                return false;



            // Red, with the pool left over from the three colours before it.
            if (canUseGoldAndStones[3] + cardNumRed >= cardBean.red)
            {
                if (cardBean.rcolor == 4 && cardNumRed < 2)
                    return false;

                if ((cardBean.special == 1 || cardBean.special == 3) && cardNumTotal == 0)
                    return false;
            }
            else if (playerScript.bean.playerSkillList.Contains(3) && canUseGoldAndStones[5] > 0)
            {
                if (canUseGoldAndStones[3] + cardNumRed + canUseGoldAndStones[5] * 2 >= cardBean.red)
                {
                    canUseGoldAndStones[5] -= (int)Math.Ceiling((cardBean.red - canUseGoldAndStones[3] - cardNumRed) / 2.0); //需要的金币 整体减去消耗的金币
                }
                else
                    return false;
            }
            else if (canUseGoldAndStones[5] > 0 && canUseGoldAndStones[3] + cardNumRed + canUseGoldAndStones[5] >= cardBean.red)
                canUseGoldAndStones[5] -= (cardBean.red - canUseGoldAndStones[3] - cardNumRed);
            else
                return false;



            // Brown is checked last, so it gets only the gold the other four colours did not need.
            if (canUseGoldAndStones[4] + cardNumBrown >= cardBean.brown)
            {
                if (cardBean.rcolor == 5 && cardNumBrown < 2)
                    return false;

                if ((cardBean.special == 1 || cardBean.special == 3) && cardNumTotal == 0)
                    return false;
            }
            else if (playerScript.bean.playerSkillList.Contains(3) && canUseGoldAndStones[5] > 0)
            {
                if (canUseGoldAndStones[4] + cardNumBrown + canUseGoldAndStones[5] * 2 >= cardBean.brown)
                {
                    canUseGoldAndStones[5] -= (int)Math.Ceiling((cardBean.brown - canUseGoldAndStones[4] - cardNumBrown) / 2.0); //需要的金币 整体减去消耗的金币
                }
                else
                    return false;
            }
            else if (canUseGoldAndStones[5] > 0 && canUseGoldAndStones[4] + cardNumBrown + canUseGoldAndStones[5] >= cardBean.brown)
                canUseGoldAndStones[5] -= (cardBean.brown - canUseGoldAndStones[4] - cardNumBrown);
            else
                return false;

            // Reached only when all five colours passed their tests.
            return true;
        }

        /// <summary>
        /// 玩家选择卡牌
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theIndex"></param>
        private DG.Tweening.Tweener playerChooseCard(GameObject thePlayer, int theIndex)
        {
            // Records a card pick in the player's action bean, takes the card out of the display
            // array and starts its flight to the player's container; the returned tween is the
            // move.
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;

            // index_click is kept because playerChoosed uses it later to decide how the card is
            // moved or whether the reserved row needs reordering.
            actionBean.index_click = theIndex;
            // The display slot is set to null right after the card is taken, so the same
            // GameObject cannot be picked twice from showCards.
            actionBean.card_click = showCards[theIndex];  //获取卡牌
            showCards[theIndex] = null;

            // The card's world position before it moves is stored in the action bean.
            actionBean.position_click = actionBean.card_click.transform.position;

            // Sets the card to a fixed scale for the flight; playerChoosed later sets a smaller
            // fixed scale when the card is reserved.
            actionBean.card_click.transform.localScale = new Vector3(0.8857143f, 0.8888889f, 1);

            //声音
            AlvaraAudioPlayer audioPlayer = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            // The pick sound plays at once, not when the move ends as with stones.
            audioPlayer.playSound(audioPlayer.sounds[0]);

            //动画
            Transform animationTarget = thePlayer.transform.GetChild(1).GetChild(0);

            //最初的显示挪到了牌堆容器下，且位置改变成相对于容器的局部坐标
            Transform cardParentNode = thePlayer.transform.GetChild(1);
            // The target is child 0 of the same container that receives stones; worldPositionStays
            // keeps the card where it is on screen.
            actionBean.card_click.transform.SetParent(cardParentNode, true);
            actionBean.card_click.transform.localPosition = cardParentNode.InverseTransformPoint(actionBean.card_click.transform.position);
            actionBean.card_click.transform.SetAsLastSibling();
            // SetAsLastSibling above draws the card over its new siblings while it flies.
            return actionBean.card_click.transform.DOMove(animationTarget.position, AnimationTime);
        }

        /// <summary>
        /// 确认选择后执行
        /// </summary>
        private void playerChoosed(GameObject thePlayer)
        {
            // Applies the turn that was collected in the action bean. It decides from isWanted,
            // card_click and stones_click whether the card is reserved, the card is bought, or
            // stones are taken.
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;

            // The sequence only serves as a timer; its onComplete holds all the work.
            Sequence s = DOTween.Sequence();

            // Other players' moves, and every move in History mode, get a pause so the pick can be
            // seen: 0.3 s when ordinary stones were chosen, 1 s otherwise. The local player's own
            // live choice gets no interval.
            if (thePlayer != me || GameRuleSetting.instance().mode == GameMode.History)
            {
                if (actionBean.stones_click.Count > 0)
                    s.AppendInterval(0.3f);
                else
                    s.AppendInterval(1f);
            }

            // Bean changes happen in this callback, after the pause; the on-screen settling waits
            // further, until the tween from CloseChooseBox completes.
            s.onComplete = () =>
            {
                Player playerScript = thePlayer.GetComponent<Player>();

                // Reservation path: the card goes into the player's wanteds list instead of a
                // colour list, and nothing is paid.
                if (actionBean.isWanted) //预留牌
                {
                    Card cardScript = actionBean.card_click.GetComponent<Card>();
                    // Long-tap is cleared on the reserved card; the clone made further down copies
                    // clickCallBack but not this callback.
                    cardScript.longTapCallBack = null;

                    cardScript.state = CardState.IsOrder;
                    // The reserved card's index is 32 (with needShowEastCard) or 26, plus the
                    // count of earlier reservations, read before the Add below. A second
                    // reservation in the plain layout gets 26 + 1 = 27. The later slot lookups and
                    // the > 18 / > 12 tests that spot a reserved card rely on this numbering.
                    if (needShowEastCard)
                        cardScript.index = 32 + playerScript.bean.wanteds.Count; //重要！
                    else
                        cardScript.index = 26 + playerScript.bean.wanteds.Count; //重要！

                    //显示到玩家容器
                    playerScript.bean.wanteds.Add(cardScript.bean);

                    // A reservation that came with the gold stone (set when playerChooseStone ran
                    // with index 20) adds one gold to the player's stones; the gold GameObject
                    // itself is hidden later.
                    if (actionBean.stone_gold != null)
                        playerScript.bean.stones.gold++;

                    // Fortresses on a reserved card are credited at once, and for the local player
                    // only.
                    if (me == thePlayer && cardScript.bean.fortresses.Count > 0)
                    {
                        playerScript.bean.fortressNum += cardScript.bean.fortresses.Count;
                        ShowPlayerFortressNum(me);
                        // The fortress icons under child 6 are blanked and hidden one by one, so
                        // child 6 needs at least as many children as the card has fortresses.
                        for (int i = 0; i < cardScript.bean.fortresses.Count; i++)
                        {
                            actionBean.card_click.transform.GetChild(6).GetChild(i).GetComponent<Image>().sprite = null;
                            actionBean.card_click.transform.GetChild(6).GetChild(i).gameObject.SetActive(false);
                        }
                            
                        // Clearing the list means buying this card later credits no fortresses
                        // again, since the buy path reads fortresses.Count.
                        cardScript.bean.fortresses.Clear();
                    }

                }
                else
                {
                    // A null card_click means the turn took stones only.
                    if (actionBean.card_click != null)
                    {
                        // Unless isFreePickCard is set, PlayerPayBackStones runs first, before the
                        // card is added to any list below.
                        Card cardScript = actionBean.card_click.GetComponent<Card>();

                        //扣押石头
                        if (!isFreePickCard)
                            PlayerPayBackStones(thePlayer, actionBean.card_click);

                        //显示到玩家容器
                        switch (cardScript.bean.fcolor)
                        {
                            // fcolor 1 to 5 choose the colour list; any other value adds the card
                            // to no colour list here.
                            case 1:
                                playerScript.bean.whiteCards.Add(cardScript.bean);
                                break;
                            case 2:
                                playerScript.bean.blueCards.Add(cardScript.bean);
                                break;
                            case 3:
                                playerScript.bean.greenCards.Add(cardScript.bean);
                                break;
                            case 4:
                                playerScript.bean.redCards.Add(cardScript.bean);
                                break;
                            case 5:
                                playerScript.bean.brownCards.Add(cardScript.bean);
                                break;
                        }

                        // The card's score is added once, even when fnum is 2.
                        playerScript.bean.score += cardScript.bean.score;
                        // special 2 cards also go into goldCards, which judgeCard counts as two
                        // gold each.
                        if (cardScript.bean.special == 2)
                        {
                            playerScript.bean.goldCards.Add(cardScript.bean);
                        }
                        // An fnum 2 card is added to its colour list a second time, so judgeCard
                        // counts it as two cards of that colour and removeEastCards meets the same
                        // bean twice.
                        if (cardScript.bean.fnum == 2)
                        {
                            switch (cardScript.bean.fcolor)
                            {
                                case 1:
                                    playerScript.bean.whiteCards.Add(cardScript.bean);
                                    break;
                                case 2:
                                    playerScript.bean.blueCards.Add(cardScript.bean);
                                    break;
                                case 3:
                                    playerScript.bean.greenCards.Add(cardScript.bean);
                                    break;
                                case 4:
                                    playerScript.bean.redCards.Add(cardScript.bean);
                                    break;
                                case 5:
                                    playerScript.bean.brownCards.Add(cardScript.bean);
                                    break;
                            }
                        }

                        // special 1 and 3 cards are handed to pasteCard with the colour the player
                        // picked, stored in pasteColor.
                        if (cardScript.bean.special == 1 || cardScript.bean.special == 3)
                        {
                            pasteCard(thePlayer, actionBean.pasteColor, actionBean.card_click);
                        }

                        // removeEastCards runs after the new card has joined its colour list, so
                        // when fcolor equals rcolor the bought card itself can be one of the two
                        // removed.
                        if (cardScript.bean.rcolor > 0) //如果含有可抵消色，移除该色的两张卡
                        {
                            switch (cardScript.bean.rcolor)
                            {
                                case 1:
                                    removeEastCards(playerScript.bean.whiteCards, thePlayer);
                                    break;

                                case 2:
                                    removeEastCards(playerScript.bean.blueCards, thePlayer);
                                    break;

                                case 3:
                                    removeEastCards(playerScript.bean.greenCards, thePlayer);
                                    break;

                                case 4:
                                    removeEastCards(playerScript.bean.redCards, thePlayer);
                                    break;

                                case 5:
                                    removeEastCards(playerScript.bean.brownCards, thePlayer);
                                    break;
                            }
                        }

                        if (needShowEastCard)
                        {
                            // An index above 18 (east layout) or 12 marks a card bought from the
                            // player's reserved row, so it leaves wanteds and, for the local
                            // player, cards_order; the reordering further down depends on this
                            // removal having happened.
                            if (cardScript.index > 18) //预留牌移除
                            {
                                playerScript.bean.wanteds.Remove(cardScript.bean);
                                if (me == thePlayer)
                                    cards_order.Remove(actionBean.card_click);
                            }
                        }
                        else 
                            if (cardScript.index > 12) //预留牌移除
                        {
                            playerScript.bean.wanteds.Remove(cardScript.bean);
                            if (me == thePlayer)
                                cards_order.Remove(actionBean.card_click);
                        }

                        // Fortresses of a bought card are credited for the local player only.
                        if (me == thePlayer && cardScript.bean.fortresses.Count > 0)
                        {
                            playerScript.bean.fortressNum += cardScript.bean.fortresses.Count;
                            ShowPlayerFortressNum(thePlayer);
                        }
                           
                    }
                    else
                    {
                        // Stones path: each ordinary stone adds one to its colour by Stone.index
                        // (15 to 19). The gold stone is not in stones_click, so it is counted only
                        // on the reservation path.
                        foreach (var item in actionBean.stones_click)
                        {
                            switch (item.GetComponent<Stone>().index)
                            {
                                case 15:
                                    playerScript.bean.stones.white++;
                                    break;
                                case 16:
                                    playerScript.bean.stones.blue++;
                                    break;
                                case 17:
                                    playerScript.bean.stones.green++;
                                    break;
                                case 18:
                                    playerScript.bean.stones.red++;
                                    break;
                                case 19:
                                    playerScript.bean.stones.brown++;
                                    break;
                            }
                            
                        }
                    }
                }

                // Visual settling waits for the choice box to finish closing; every path ends in
                // AfterPlayerChoosed.
                CloseChooseBox(thePlayer).onComplete = () =>
                {
                    // card_click is not null on both the reserve and the buy paths.
                    if (actionBean.card_click != null)
                    {
                        if (actionBean.isWanted)
                        {
                            // For the local player the reserved card flies to its slot in the
                            // reserved row. Picks with index_click below 12 move the existing
                            // object; higher indexes are rebuilt as a fresh prefab copy first.
                            // Other players' reserved cards are simply hidden.
                            if (thePlayer == me)
                            {
                                //通过我预留的话 卡牌的层级树 添加了1级 造成的偏移量
                                if (actionBean.index_click < 12)
                                {
                                    //更改父物体
                                    actionBean.card_click.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1);
                                    // worldPositionStays keeps the card in place on screen while
                                    // it changes parent, so the move starts from where it is.
                                    actionBean.card_click.transform.SetParent(playersLayer.transform, true);
                                    actionBean.card_click.transform.localPosition =  playersLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);
                                    // The slot is base + wanteds.Count - 1, the same number given
                                    // to the card's index above: a first reservation gets index
                                    // 26, and after the Add the count is 1, so it flies to child
                                    // 26 + 1 - 1 = 26.
                                    Transform target = null;
                                    if (needShowEastCard)
                                        target = cardGroup_east.transform.GetChild(32 + playerScript.bean.wanteds.Count - 1); //玩家预留牌显示
                                    else
                                        target = cardGroup.transform.GetChild(26 + playerScript.bean.wanteds.Count - 1); //玩家预留牌显示

                                    actionBean.card_click.transform.DOMove(target.position, AnimationTime);
                                }
                                else
                                {
                                    // The copy takes over bean, index, state and clickCallBack;
                                    // everything it shows is rebuilt from the bean below.
                                    var curCardObj = GameObject.Instantiate(Prefab_card);
                                    Card curCardScript = curCardObj.GetComponent<Card>();
                                    Card cardScript = actionBean.card_click.GetComponent<Card>();
                                    curCardScript.bean = cardScript.bean;
                                    curCardScript.index = cardScript.index;
                                    curCardScript.state = cardScript.state;
                                    curCardScript.clickCallBack = cardScript.clickCallBack;
                                    curCardObj.transform.SetParent(playersLayer.transform, false);
                                    // The new card is placed at the old card's position, read
                                    // before the old object is destroyed and replaced in the
                                    // action bean.
                                    curCardObj.transform.localPosition = playersLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);

                                    //删掉桌面上那张牌
                                    GameObject.Destroy(actionBean.card_click);

                                    //更改预留牌为新的牌对象
                                    actionBean.card_click = curCardObj;

                                    //卡牌信息显示
                                    CardBean bean = curCardScript.bean;
                                    // The background is the Image on the card's root object.
                                    Image cardView = curCardObj.GetComponent<Image>();

                                    Transform curStoneView = null;

                                    //注入背景
                                    switch (bean.fcolor)
                                    {
                                        // Background by fcolor 1 to 5 and level 1 to 3; any other
                                        // pair keeps the prefab's sprite until a later block
                                        // replaces it.
                                        case 1:
                                            switch (bean.level)
                                            {
                                                case 1:
                                                    cardView.sprite = bg_white1;
                                                    break;
                                                case 2:
                                                    cardView.sprite = bg_white2;
                                                    break;
                                                case 3:
                                                    cardView.sprite = bg_white3;
                                                    break;
                                            }
                                            break;
                                        case 2:
                                            switch (bean.level)
                                            {
                                                case 1:
                                                    cardView.sprite = bg_blue1;
                                                    break;

                                                case 2:
                                                    cardView.sprite = bg_blue2;
                                                    break;
                                                case 3:
                                                    cardView.sprite = bg_blue3;
                                                    break;
                                            }
                                            break;
                                        case 3:
                                            switch (bean.level)
                                            {
                                                case 1:
                                                    cardView.sprite = bg_green1;
                                                    break;

                                                case 2:
                                                    cardView.sprite = bg_green2;
                                                    break;
                                                case 3:
                                                    cardView.sprite = bg_green3;
                                                    break;
                                            }
                                            break;
                                        case 4:
                                            switch (bean.level)
                                            {
                                                case 1:
                                                    cardView.sprite = bg_red1;
                                                    break;

                                                case 2:
                                                    cardView.sprite = bg_red2;
                                                    break;
                                                case 3:
                                                    cardView.sprite = bg_red3;
                                                    break;
                                            }
                                            break;
                                        case 5:
                                            switch (bean.level)
                                            {
                                                case 1:
                                                    cardView.sprite = bg_brown1;
                                                    break;

                                                case 2:
                                                    cardView.sprite = bg_brown2;
                                                    break;
                                                case 3:
                                                    cardView.sprite = bg_brown3;
                                                    break;

                                            }
                                            break;

                                    }


                                    // Scores 1 to 7 pick the number sprite on child 0; a score
                                    // above 7 shows child 0 with the prefab's sprite.
                                    if (bean.score > 0)
                                    {
                                        curCardObj.transform.GetChild(0).gameObject.SetActive(true);

                                        Image scoreImage = curCardObj.transform.GetChild(0).GetComponent<Image>();
                                        switch (bean.score)
                                        {
                                            case 1:
                                                scoreImage.sprite = num1_stone;
                                                break;
                                            case 2:
                                                scoreImage.sprite = num2_stone;
                                                break;
                                            case 3:
                                                scoreImage.sprite = num3_stone;
                                                break;
                                            case 4:
                                                scoreImage.sprite = num4_stone;
                                                break;
                                            case 5:
                                                scoreImage.sprite = num5_stone;
                                                break;
                                            case 6:
                                                scoreImage.sprite = num6_stone;
                                                break;
                                            case 7:
                                                scoreImage.sprite = num7_stone;
                                                break;
                                        }
                                    }

                                    // special 1 and 2 replace the background; 3, 4 and 5 turn on
                                    // icons under child 7 (children 0, 2 and 1 respectively).
                                    if (bean.special > 0)
                                    {
                                        Transform curStoneViewSpecial = curCardObj.transform.GetChild(7);
                                        switch (bean.special)
                                        {
                                            case 1:
                                                cardView.sprite = bg_anyColor1;
                                                break;
                                            case 2:
                                                cardView.sprite = bg_goldCard;
                                                break;
                                            case 3:
                                                curStoneViewSpecial.GetChild(0).gameObject.SetActive(true);
                                                break;
                                            case 4:
                                                curStoneViewSpecial.GetChild(2).gameObject.SetActive(true);
                                                break;
                                            case 5:
                                                curStoneViewSpecial.GetChild(1).gameObject.SetActive(true);
                                                break;
                                        }

                                        // For level 2, any special except 4 swaps in the fcolor's
                                        // East background, overriding the special 1 or 2
                                        // background set just above.
                                        if (bean.level == 2 && bean.special != 4)
                                        {
                                            switch (bean.fcolor)
                                            {
                                                case 1:
                                                    cardView.sprite = bg_whiteEast2;
                                                    break;
                                                case 2:
                                                    cardView.sprite = bg_blueEast2;
                                                    break;
                                                case 3:
                                                    cardView.sprite = bg_greenEast2;
                                                    break;
                                                case 4:
                                                    cardView.sprite = bg_redEast2;
                                                    break;
                                                case 5:
                                                    cardView.sprite = bg_brownEast2;
                                                    break;

                                                case 6:
                                                    cardView.sprite = bg_anyColor2;
                                                    break;
                                            }
                                        }
                                    }


                                    // fnum 2 is tested last, so its background wins over every
                                    // sprite set before it.
                                    if (bean.fnum == 2)
                                    {
                                        //实锤
                                        switch (bean.fcolor)
                                        {
                                            case 1:
                                                cardView.sprite = bg_whiteEast2;
                                                break;
                                            case 2:
                                                cardView.sprite = bg_blueEast2;
                                                break;
                                            case 3:
                                                cardView.sprite = bg_greenEast2;
                                                break;
                                            case 4:
                                                cardView.sprite = bg_redEast2;
                                                break;
                                            case 5:
                                                cardView.sprite = bg_brownEast2;
                                                break;
                                            case 6:
                                                cardView.sprite = bg_anyColor2;
                                                break;
                                        }
                                    }

                                    // Cards with an rcolor show the indicator at child 3 of child
                                    // 7, and every entry in it gets that colour's card sprite.
                                    if (bean.rcolor > 0)
                                    {
                                        Transform rcolorView = curCardObj.transform.GetChild(7).GetChild(3);
                                        rcolorView.gameObject.SetActive(true);
                                        Image rcolorView_card = null;
                                        // Each child's first child holds the Image that takes the
                                        // sprite.
                                        for (int i = 0; i < rcolorView.childCount; i++)
                                        {
                                            rcolorView_card = rcolorView.GetChild(i).GetChild(0).GetComponent<Image>();
                                            switch (bean.rcolor)
                                            {
                                                case 1:
                                                    rcolorView_card.sprite = bg_whiteCardNum;
                                                    break;
                                                case 2:
                                                    rcolorView_card.sprite = bg_blueCardNum;
                                                    break;
                                                case 3:
                                                    rcolorView_card.sprite = bg_greenCardNum;
                                                    break;
                                                case 4:
                                                    rcolorView_card.sprite = bg_redCardNum;
                                                    break;
                                                case 5:
                                                    rcolorView_card.sprite = bg_brownCardNum;
                                                    break;
                                            }
                                        }

                                    }


                                    //卡牌底部宝石初始化
                                    int stoneIndex = 1;
                                    // Cost views fill children 1 to 5 in order, skipping colours
                                    // that cost nothing: costs white 0, blue 3, green 0, red 2 put
                                    // blue with "3" on child 1 and red with "2" on child 2.
                                    int[] stoneNums = new int[5] { bean.white, bean.blue, bean.green, bean.red, bean.brown };
                                    for (int colorIndex = 0; colorIndex < stoneNums.Length; colorIndex++)
                                    {
                                        int stoneNum = stoneNums[colorIndex];
                                        // Only colours with a cost above zero are turned on.
                                        if (stoneNum > 0)
                                        {
                                            // stoneIndex moves forward only when a view is used,
                                            // so the shown costs leave no gaps.
                                            Transform stoneView = curCardObj.transform.GetChild(stoneIndex);
                                            stoneView.gameObject.SetActive(true);
                                            curStoneView = stoneView.GetChild(0); //石头

                                            // Child 0 of a cost view holds the stone image and
                                            // child 1 the count text.
                                            Text stoneView_num = stoneView.GetChild(1).GetComponent<Text>(); //数量
                                            stoneView_num.text = stoneNum.ToString();

                                            Image stoneView_bg = curStoneView.GetComponent<Image>();
                                            switch (colorIndex)
                                            {
                                                case 0:
                                                    stoneView_bg.sprite = bg_whiteStoneNum;
                                                    stoneView_num.color = CommonFunc.HexToColor("717171FF");
                                                    break;
                                                case 1:
                                                    stoneView_bg.sprite = bg_blueStoneNum;
                                                    stoneView_num.color = CommonFunc.HexToColor("AEFCFFFF");
                                                    break;
                                                case 2:
                                                    stoneView_bg.sprite = bg_greenStoneNum;
                                                    stoneView_num.color = CommonFunc.HexToColor("E3FFBCFF");
                                                    break;
                                                case 3:
                                                    stoneView_bg.sprite = bg_redStoneNum;
                                                    stoneView_num.color = CommonFunc.HexToColor("FFD7B6FF");
                                                    break;
                                                case 4:
                                                    stoneView_bg.sprite = bg_brownStoneNum;
                                                    stoneView_num.color = CommonFunc.HexToColor("FFB866FF");
                                                    break;
                                            }

                                            // Advanced once per shown colour, so the next non-zero
                                            // cost takes the next child.
                                            stoneIndex++;
                                        }
                                    }

                                    //更改大小显示
                                    actionBean.card_click.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1);
                                    //显示容器重建   
                                    Transform targetNode = null;
                                    // The same slot rule as for the moved card: base plus
                                    // wanteds.Count minus 1.
                                    if (needShowEastCard)
                                        targetNode = cardGroup_east.transform.GetChild(32 + playerScript.bean.wanteds.Count - 1); //玩家预留牌显示
                                    else
                                        targetNode = cardGroup.transform.GetChild(26 + playerScript.bean.wanteds.Count - 1); //玩家预留牌显示

                                    //执行动画
                                    actionBean.card_click.transform.DOMove(targetNode.position, AnimationTime);
                                }

                                // This runs after either path, so cards_order holds the clone when
                                // the card was rebuilt, not the destroyed object.
                                if (thePlayer == me)
                                    cards_order.Add(actionBean.card_click);
                            }
                            else
                                actionBean.card_click.SetActive(false);

                            // The gold stone that came with a reservation is hidden for every
                            // player.
                            if (actionBean.stone_gold != null)
                                actionBean.stone_gold.SetActive(false);

                        }
                        else
                        {
                            // Buy path: the bought card is hidden.
                            actionBean.card_click.SetActive(false);

                            // After buying from the reserved row, the local player's remaining
                            // reserved cards close the gap. cards_order no longer holds the bought
                            // card, so each card whose index is not base + i gets that index and
                            // moves to that slot.
                            if (needShowEastCard)
                            {
                                if (actionBean.index_click > 18 && thePlayer == me)
                                {
                                    // Example in the east layout: reserved cards at 32, 33 and 34,
                                    // the one at 33 is bought, leaving [32, 34]; at i = 1, 34 is
                                    // not 33, so it becomes 33 and moves to child 33.
                                    for (int i = 0; i < cards_order.Count; i++)
                                    {
                                        GameObject curObj = cards_order[i];
                                        if (curObj != null)
                                        {
                                            Card curScript = curObj.GetComponent<Card>();
                                            // Cards already in their right slot get no new tween.
                                            if (curScript.index != 32 + i)
                                            {
                                                curScript.index = 32 + i;
                                                Transform curCardTar = cardGroup_east.transform.GetChild(32 + i);
                                                curObj.transform.DOMove(curCardTar.position, AnimationTime);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (actionBean.index_click > 12 && thePlayer == me)
                            {
                                // The same gap closing for the plain layout, with base 26.
                                for (int i = 0; i < cards_order.Count; i++)
                                {
                                    GameObject curObj = cards_order[i];
                                    if (curObj != null)
                                    {
                                        Card curScript = curObj.GetComponent<Card>();
                                        if (curScript.index != 26 + i)
                                        {
                                            curScript.index = 26 + i;
                                            Transform curCardTar = cardGroup.transform.GetChild(26 + i);
                                            curObj.transform.DOMove(curCardTar.position, AnimationTime);
                                        }
                                    }
                                }
                            }
                        }

                        // Called right after the tweens are started, not after they finish.
                        AfterPlayerChoosed(thePlayer);
                    }
                    else
                    {
                        // Stones path: the picked ordinary stones are hidden once the choice box
                        // has closed.
                        foreach (var item in actionBean.stones_click)
                        {
                            item.SetActive(false);
                        }

                        // Called without waiting for any stone tween.
                        AfterPlayerChoosed(thePlayer);
                    }
                };
            };
            
            //看是否合格
            RefreshPlayerView(thePlayer);
        }

        /// <summary>
        /// Removes two cards from one colour list of thePlayer. Cards with fnum 2 go first, then
        /// special 1 or 3 cards, and any rest comes from the lowest scores, whose points are taken
        /// off the player's score. The list must still hold enough entries for the last step, since
        /// it reads the last element without a check.
        /// </summary>
        void removeEastCards(List<CardBean> Cards, GameObject thePlayer)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            // num counts the cards removed so far; the method stops removing at two.
            int num = 0;

            if (num < 2) //如果有障眼卡 100%优先移除
            {
                // First pass, fnum 2 cards. Such a card sits twice in its list, so [A(fnum 2), A,
                // B] loses both copies of A here and num reaches 2, leaving nothing for the later
                // steps.
                for (int i = 0; i < Cards.Count; i++)
                {
                    if (num < 2)
                    {
                        CardBean bean = Cards[i];
                        if (bean.fnum == 2)
                        {
                            // Remove(bean) drops the first matching entry, which for a duplicated
                            // bean may be an earlier copy; the i-- below still keeps the scan from
                            // skipping an entry.
                            Cards.Remove(bean);
                            num++;
                            // Removing shifts the later items left by one, so the index steps back
                            // to look at the item that moved into this place.
                            i--;
                        }
                    }
                    
                }
            }


            // Second pass, special 1 or 3 cards, only while fewer than two have been removed.
            // Cards removed in these two passes cost the player no score.
            if (num < 2) //如果有特殊卡 移除
            {
                for (int i = 0; i < Cards.Count; i++)
                {
                    if (num < 2)
                    {
                        CardBean bean = Cards[i];
                        // The same special values that judgeCard ties to owning at least one
                        // coloured card.
                        if (bean.special == 1 || bean.special == 3)
                        {
                            Cards.Remove(bean);
                            num++;
                            i--;
                        }
                    }
                }
            }


            //按分数从高到低排序，删除分数最低的
            CardBean temp = null;
            // An exchange sort into descending score order, so the lowest scores end up at the end
            // of the list. Scores [1, 3, 0] become [3, 1, 0].
            for (int i = 0; i < Cards.Count - 1; i++)
            {
                for (int j = i + 1; j < Cards.Count; j++)
                {
                    CardBean b1 = Cards[i];
                    CardBean b2 = Cards[j];
                    // Swaps whenever a later card scores higher; cards with equal scores can end
                    // up in any order relative to each other.
                    if (b1.score < b2.score)
                    {
                        temp = Cards[i];
                        Cards[i] = Cards[j];
                        Cards[j] = temp;
                    }
                }
            }
            
            // Removes the remaining 2 - num cards from the end. With [3, 1, 0] and num 0, the
            // cards with 0 and then 1 go, and the player's score drops by 1.
            for (int i = 0; i < 2 - num; i++)
            {
                // Only positive scores are taken off.
                if (Cards[Cards.Count - 1].score >0)
                    playerScript.bean.score -= Cards[Cards.Count - 1].score;

                // Remove by value drops the first match; after the first pass no fnum 2 copies
                // remain, so this is the last entry.
                Cards.Remove(Cards[Cards.Count - 1]);
            }

            // The player's score is kept from going below zero.
            if (playerScript.bean.score<0)
                playerScript.bean.score = 0;
        }
    }
}
