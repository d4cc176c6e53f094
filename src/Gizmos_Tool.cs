/*
 * Works out whether a player can pay a card's ball cost, and how to pay it. Both methods first
 * reduce the cost through the free level-1 build and the search, wanted-card and level-2
 * reductions. They then sort the player's exchange cards into per-colour lists, choose a pay
 * colour, and simulate spending on local counts; playerBean is only read.
 * ComputePlayerCanBuildCard returns a yes/no answer, and ComputePlayerBuildCardPayBalls records
 * the cards to play and the balls to hand over. Colours 1 to 4 map to list indexes 0 to 3 as
 * black, blue, yellow and red. The two methods repeat the same opening steps, so a change to those
 * rules must be made in both.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Gizmos_Tool
{
    /// <summary>
    /// Returns true when, after the cost reductions and the simulated exchanges, the pay colour
    /// holds at least the reduced cost in balls. isSearch turns on the search reduction. isSimple
    /// skips a pre-pass that trades balls between two other colours before the direct exchanges.
    /// </summary>
    public static bool ComputePlayerCanBuildCard(Gizmos_PlayerBean playerBean, Gizmos_CardBean cardBean, bool isSearch, bool isSimple)
    {
        // The reductions run in a fixed order on a local copy of payNum. Each one subtracts its
        // amount, or sets the cost to 0 when the amount is larger. Example: payNum 3 with a search
        // reduction of 1 gives 2, and a wanted-card reduction of 3 then exceeds 2 and gives 0.
        // Every step is skipped once the cost is 0, so a nonnegative payNum never falls below 0.
        var copyCardPayNum = cardBean.payNum; //复制一份卡费
        if (cardBean.level == 1 && playerBean.enableFreeBuildCard1Num > 0)
        {
            copyCardPayNum = 0;
        }

        if (copyCardPayNum > 0)
        {
            if (isSearch)
            {
                if (playerBean.enableBuildSearchCardMinus1BallNum > copyCardPayNum)
                {
                    copyCardPayNum = 0;
                }
                else
                {
                    // When the reduction equals the cost, this branch also yields 0, for example 2
                    // - 2.
                    copyCardPayNum -= playerBean.enableBuildSearchCardMinus1BallNum;
                }
            }
        }

        if (copyCardPayNum > 0)
        {
            if (playerBean.wantCards.Contains(cardBean))
            {
                if (playerBean.enableBuildOrderCardMinus1BallNum > copyCardPayNum)
                {
                    copyCardPayNum = 0;
                }
                else
                {
                    copyCardPayNum -= playerBean.enableBuildOrderCardMinus1BallNum;
                }
            }
        }

        if (copyCardPayNum > 0)
        {
            if (cardBean.level == 2)
            {
                if (playerBean.enableBuildCard2Minus1BallNum > copyCardPayNum)
                {
                    copyCardPayNum = 0;
                }
                else
                {
                    copyCardPayNum -= playerBean.enableBuildCard2Minus1BallNum;
                }
            }
        }

        // Each exchange-list entry files its card under one or more colour indexes. Entries that
        // convert to colour 5, or from colour 5, go into cantExchangeCards, and all other entries
        // go into exchangeCards. A card with two entries can sit in several lists, so every later
        // use removes it from all four.
        var cantExchangeCards = new List<List<Gizmos_CardBean>>()
        {
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>()
        }; //每牌之间不可兑换列表
        var exchangeCards = new List<List<Gizmos_CardBean>>()
        {
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>()
        }; //牌之间的可兑换列表
        foreach (var exchangeCard in playerBean.exchangeCards)
        {
            foreach (var item in exchangeCard.exchangeCardSkillBean.exchangeList)
            {
                // An entry with fromColor 5 appends the card to all four lists and skips the
                // ordering rules below.
                if (item.fromColor == 5)
                {
                    cantExchangeCards[0].Add(exchangeCard);
                    cantExchangeCards[1].Add(exchangeCard);
                    cantExchangeCards[2].Add(exchangeCard);
                    cantExchangeCards[3].Add(exchangeCard);
                    continue;
                }

                var index = item.fromColor - 1;
                // Order matters here because the spend loops always take element 0. An empty list
                // simply gets the card. An entry with toNum 2, or a card with two entries, is
                // placed by scanning from the end of the list. Any other single-entry card goes to
                // the front.
                if (item.toColor == 5)
                {
                    if (cantExchangeCards[index].Count == 0)
                    {
                        cantExchangeCards[index].Add(exchangeCard);
                    }
                    else if (item.toNum == 2)
                    {
                        // Inserts just before the last card whose first entry has a fromColor
                        // other than 5, or at index 0. Example: in [A, B, C], where only C has
                        // fromColor 5, i=2 is skipped and i=1 matches, giving [A, new, B, C].
                        for (var i = cantExchangeCards[index].Count - 1; i >= 0; i--)
                        {
                            if (cantExchangeCards[index][i].exchangeCardSkillBean.exchangeList[0].fromColor !=
                                5 || i == 0)
                            {
                                cantExchangeCards[index].Insert(i, exchangeCard);
                                break;
                            }
                        }
                    }
                    else if (exchangeCard.exchangeCardSkillBean.exchangeList.Count == 2)
                    {
                        // Uses the same backward scan, but stops before the last card whose first
                        // entry has toNum other than 2 and fromColor other than 5, or at index 0.
                        for (var i = cantExchangeCards[index].Count - 1; i >= 0; i--)
                        {
                            var compareCard = cantExchangeCards[index][i];
                            if ((compareCard.exchangeCardSkillBean.exchangeList[0].toNum != 2 &&
                                 compareCard.exchangeCardSkillBean.exchangeList[0].fromColor != 5) || i == 0)
                            {
                                cantExchangeCards[index].Insert(i, exchangeCard);
                                break;
                            }
                        }
                    }
                    else
                    {
                        cantExchangeCards[index].Insert(0, exchangeCard);
                    }
                }
                else
                {
                    // Two-entry cards go to the end and single-entry cards to the front, so loops
                    // that take element 0 use single-entry cards first.
                    if (exchangeCard.exchangeCardSkillBean.exchangeList.Count == 2)
                    {
                        exchangeCards[index].Add(exchangeCard);
                    }
                    else
                    {
                        exchangeCards[index].Insert(0, exchangeCard);
                    }
                }
            }
        }

        // For each colour index, slot [0] counts balls gained through exchanges and slot [1]
        // counts the player's own balls. Spending takes from [0] before [1], and only [1] is
        // filled from the player.
        var fromBallBeans = new List<List<int>>()
        {
            new List<int>()
            {
                0,
                0
            },
            new List<int>()
            {
                0,
                0
            },
            new List<int>()
            {
                0,
                0
            },
            new List<int>()
            {
                0,
                0
            }
        }; //四家颜色拥有球的数量
        fromBallBeans[0][1] = playerBean.black;
        fromBallBeans[1][1] = playerBean.blue;
        fromBallBeans[2][1] = playerBean.yellow;
        fromBallBeans[3][1] = playerBean.red;

        var payColor = cardBean.payColor;
        // A pay colour of 5 is replaced by the colour with the best score. A colour's score is its
        // held balls, plus its exchangeCards count, plus the cantExchangeCards counts of the other
        // three colours. Each colour must strictly beat every lower colour, so ties go to the
        // lower colour number. Example: black 1, blue 3, yellow 3, red 0 picks blue (2), and black
        // 2, blue 2 keeps black (1).
        if (payColor == 5)
        {
            //计算兑换
            var blackExchangeBallNum = fromBallBeans[0][1] + exchangeCards[0].Count +
                                       cantExchangeCards[1].Count + cantExchangeCards[2].Count +
                                       cantExchangeCards[3].Count;
            var blueExchangeBallNum = fromBallBeans[1][1] + exchangeCards[1].Count + cantExchangeCards[0].Count +
                                      cantExchangeCards[2].Count + cantExchangeCards[3].Count;
            var yellowExchangeBallNum = fromBallBeans[2][1] + exchangeCards[2].Count + cantExchangeCards[0].Count +
                                        cantExchangeCards[1].Count + cantExchangeCards[3].Count;
            var redExchangeBallNum = fromBallBeans[3][1] + exchangeCards[3].Count + cantExchangeCards[0].Count +
                                     cantExchangeCards[1].Count + cantExchangeCards[2].Count;
            var maxExchangeBallNum = 1;
            if (blueExchangeBallNum > blackExchangeBallNum && blueExchangeBallNum >= yellowExchangeBallNum &&
                blueExchangeBallNum >= redExchangeBallNum)
            {
                maxExchangeBallNum = 2;
            }
            else if (yellowExchangeBallNum > blackExchangeBallNum && yellowExchangeBallNum > blueExchangeBallNum &&
                     yellowExchangeBallNum >= redExchangeBallNum)
            {
                maxExchangeBallNum = 3;
            }
            else if (redExchangeBallNum > blackExchangeBallNum && redExchangeBallNum > blueExchangeBallNum &&
                     redExchangeBallNum > yellowExchangeBallNum)
            {
                maxExchangeBallNum = 4;
            }

            payColor = maxExchangeBallNum;
        }

        var payIndex = payColor - 1;

        // For each non-pay colour, the pre-pass runs only while that colour still has
        // exchangeCards and its cantExchangeCards toNum values add up to more than 1. It either
        // uses one exchangeCards card on a ball the colour already holds, or spends another
        // colour's ball to give this colour two balls.
        if (!isSimple)
        {
            //优先选择不能兑换的 先用第一张不能兑换的牌先兑换其它颜色 然后在用可兑换的牌进行兑换
            var otherIndex = new List<int>()
            {
                0,
                1,
                2,
                3
            };
            otherIndex.Remove(payIndex);

            foreach (var fromIndex in otherIndex)
            {
                var canExchangeBallNum = 0;
                foreach (var cantExchangeCard in cantExchangeCards[fromIndex])
                {
                    canExchangeBallNum += cantExchangeCard.exchangeCardSkillBean.exchangeList[0].toNum;
                }

                var theOneCanExchangeAvailable = false;
                // The flag is set true at the start of each pass and reset only after a successful
                // trade, so the loop stops on the first pass that finds nothing to do.
                while (exchangeCards[fromIndex].Count > 0 &&
                       theOneCanExchangeAvailable == false &&
                       canExchangeBallNum > 1)
                {
                    theOneCanExchangeAvailable = true;
                    var otherTotalBallNum = fromBallBeans[fromIndex][0] + fromBallBeans[fromIndex][1];
                    // If this colour holds any ball, one exchangeCards card adds a net ball:
                    // either [0] grows by one, or a held ball moves from [1] into [0] along with
                    // one extra. Example: [0]=0, [1]=1 becomes [0]=2, [1]=0, so the total goes
                    // from 1 to 2. The break then leaves the while loop, so this branch uses at
                    // most one card per colour.
                    if (otherTotalBallNum > 0)
                    {
                        var exchangeCard = exchangeCards[fromIndex][0];
                        exchangeCards[0].Remove(exchangeCard);
                        exchangeCards[1].Remove(exchangeCard);
                        exchangeCards[2].Remove(exchangeCard);
                        exchangeCards[3].Remove(exchangeCard);
                        if (fromBallBeans[fromIndex][0] > 0)
                        {
                            fromBallBeans[fromIndex][0]++;
                        }
                        else
                        {
                            fromBallBeans[fromIndex][1]--;
                            fromBallBeans[fromIndex][0] += 2;
                        }

                        theOneCanExchangeAvailable = false;
                        break;
                    }

                    var useIndex = new List<int>()
                    {
                        0,
                        1,
                        2,
                        3
                    };
                    useIndex.Remove(fromIndex);

                    // Looks for another colour that holds balls and has a cantExchangeCards card
                    // not also filed under this colour. The candidate is element 0 of that
                    // colour's list, whichever card passed the check.
                    foreach (var sourceIndex in useIndex)
                    {
                        var canDo = false;
                        foreach (var cantExchangeCard in cantExchangeCards[sourceIndex])
                        {
                            if (cantExchangeCards[fromIndex].Contains(cantExchangeCard) == false)
                            {
                                canDo = true;
                                break;
                            }
                        }

                        if (canDo && fromBallBeans[sourceIndex][0] + fromBallBeans[sourceIndex][1] > 0)
                        {
                            var theOneCanExchange = cantExchangeCards[sourceIndex][0];
                            var rivalIndexes = new List<int>()
                            {
                                0,
                                1,
                                2,
                                3
                            };
                            rivalIndexes.Remove(fromIndex);
                            // Drops the candidate if some colour other than this one has
                            // exchangeCards but no balls, has more exchangeCards than this colour,
                            // and this colour's cantExchangeCards toNum total exceeds the
                            // canExchangeBallNum computed before the loop. The scan then moves on
                            // to the next source colour.
                            foreach (var rivalIndex in rivalIndexes)
                            {
                                if (exchangeCards[rivalIndex].Count > 0 &&
                                    fromBallBeans[rivalIndex][0] + fromBallBeans[rivalIndex][1] == 0)
                                {
                                    var cantExchangeBalance = 0;
                                    foreach (var exchangeBean in cantExchangeCards[fromIndex])
                                    {
                                        cantExchangeBalance +=
                                            exchangeBean.exchangeCardSkillBean.exchangeList[0].toNum;
                                    }

                                    if (exchangeCards[rivalIndex].Count > exchangeCards[fromIndex].Count &&
                                        cantExchangeBalance > canExchangeBallNum)
                                    {
                                        theOneCanExchange = null;
                                        break;
                                    }
                                }
                            }

                            // On success, one ball of the source colour is spent. The candidate
                            // and this colour's first exchangeCards card are removed from every
                            // list, and this colour's slot [0] gains two balls before the loop
                            // tries again.
                            if (theOneCanExchange != null)
                            {
                                if (fromBallBeans[sourceIndex][0] > 0)
                                {
                                    fromBallBeans[sourceIndex][0]--;
                                }
                                else
                                {
                                    fromBallBeans[sourceIndex][1]--;
                                }

                                cantExchangeCards[0].Remove(theOneCanExchange);
                                cantExchangeCards[1].Remove(theOneCanExchange);
                                cantExchangeCards[2].Remove(theOneCanExchange);
                                cantExchangeCards[3].Remove(theOneCanExchange);
                                var exchangeCard = exchangeCards[fromIndex][0];
                                exchangeCards[0].Remove(exchangeCard);
                                exchangeCards[1].Remove(exchangeCard);
                                exchangeCards[2].Remove(exchangeCard);
                                exchangeCards[3].Remove(exchangeCard);
                                fromBallBeans[fromIndex][0] += 2;
                                theOneCanExchangeAvailable = false;
                                break;
                            }
                        }
                    }
                }
            }
        }

        // 直接兑换
        var allIndex = new List<int>()
        {
            0,
            1,
            2,
            3
        };
        allIndex.Remove(payIndex);
        // For each non-pay colour, its cantExchangeCards are used front to back while the colour
        // still has balls, each moving one or two balls into the pay colour's slot [0]. The count
        // is read before the loop, and each use removes element 0. The pay colour's own
        // cantExchangeCards are not used.
        foreach (var fromIndex in allIndex)
        {
            var canExchangeBallNum = 1;
            var anyColorCardNum = cantExchangeCards[fromIndex].Count;
            for (var j = 0; j < anyColorCardNum; j++)
            {
                if (fromBallBeans[fromIndex][0] + fromBallBeans[fromIndex][1] <= 0)
                {
                    break;
                }

                var exchangeCard = cantExchangeCards[fromIndex][0];
                canExchangeBallNum = 1;
                // Two balls move only when the card's first entry has fromNum 2 and the colour
                // holds at least two balls. Example: fromNum 2 with one ball left moves 1.
                if (exchangeCard.exchangeCardSkillBean.exchangeList[0].fromNum == 2 &&
                    (fromBallBeans[fromIndex][0] + fromBallBeans[fromIndex][1]) > 1)
                {
                    canExchangeBallNum = 2;
                }

                for (var i = 0; i < canExchangeBallNum; i++)
                {
                    if (fromBallBeans[fromIndex][0] > 0)
                    {
                        fromBallBeans[fromIndex][0]--;
                    }
                    else
                    {
                        fromBallBeans[fromIndex][1]--;
                    }
                }

                fromBallBeans[payIndex][0] += canExchangeBallNum;

                cantExchangeCards[0].Remove(exchangeCard);
                cantExchangeCards[1].Remove(exchangeCard);
                cantExchangeCards[2].Remove(exchangeCard);
                cantExchangeCards[3].Remove(exchangeCard);
            }
        }

        // 碎银
        {
            // Each of the pay colour's exchangeCards adds a net ball by the same slot rule as the
            // pre-pass. This stops as soon as the pay colour has no balls left.
            var fixedCardNum = exchangeCards[payIndex].Count;
            for (var i = 0; i < fixedCardNum; i++)
            {
                var exchangeCard = exchangeCards[payIndex][0];
                if (fromBallBeans[payIndex][0] + fromBallBeans[payIndex][1] <= 0)
                {
                    break;
                }

                if (fromBallBeans[payIndex][0] > 0)
                {
                    fromBallBeans[payIndex][0]++;
                }
                else
                {
                    fromBallBeans[payIndex][1]--;
                    fromBallBeans[payIndex][0] += 2;
                }

                exchangeCards[0].Remove(exchangeCard);
                exchangeCards[1].Remove(exchangeCard);
                exchangeCards[2].Remove(exchangeCard);
                exchangeCards[3].Remove(exchangeCard);
            }
        }
        // The card is affordable when the gained and held pay-colour balls together reach the
        // reduced cost.
        return (fromBallBeans[payIndex][0] + fromBallBeans[payIndex][1]) >= copyCardPayNum;
    }

    /// <summary>
    /// Plans payment with the same cost reductions, card sorting and pay-colour choice as
    /// ComputePlayerCanBuildCard, with no isSimple pre-pass. It returns payBalls, the colour of
    /// each ball to hand over, and useCardActions, the exchange cards to play.
    /// </summary>
    public static Gizmos_PayBallActionBean ComputePlayerBuildCardPayBalls(Gizmos_PlayerBean playerBean, Gizmos_CardBean cardBean, bool isSearch)
    {
        var copyCardPayNum = cardBean.payNum; //复制一份卡费
        if (cardBean.level == 1 && playerBean.enableFreeBuildCard1Num > 0)
        {
            copyCardPayNum = 0;
        }

        if (copyCardPayNum > 0)
        {
            if (isSearch)
            {
                if (playerBean.enableBuildSearchCardMinus1BallNum > copyCardPayNum)
                {
                    copyCardPayNum = 0;
                }
                else
                {
                    copyCardPayNum -= playerBean.enableBuildSearchCardMinus1BallNum;
                }
            }
        }

        if (copyCardPayNum > 0)
        {
            if (playerBean.wantCards.Contains(cardBean))
            {
                if (playerBean.enableBuildOrderCardMinus1BallNum > copyCardPayNum)
                {
                    copyCardPayNum = 0;
                }
                else
                {
                    copyCardPayNum -= playerBean.enableBuildOrderCardMinus1BallNum;
                }
            }
        }

        if (copyCardPayNum > 0)
        {
            if (cardBean.level == 2)
            {
                if (playerBean.enableBuildCard2Minus1BallNum > copyCardPayNum)
                {
                    copyCardPayNum = 0;
                }
                else
                {
                    copyCardPayNum -= playerBean.enableBuildCard2Minus1BallNum;
                }
            }
        }

        // Starts with empty lists; both lists stay empty when the reduced cost is 0.
        var buildBall = new Gizmos_PayBallActionBean
        {
            payBalls = new List<int>(), //用来自由支配的球
            useCardActions = new List<Gizmos_PayBallCardActionBean>(), //使用卡牌的动作列表
        }; //兑换
        var cantExchangeCards = new List<List<Gizmos_CardBean>>()
        {
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>()
        }; //每牌之间不可兑换列表
        var exchangeCards = new List<List<Gizmos_CardBean>>()
        {
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>(),
            new List<Gizmos_CardBean>()
        }; //牌之间的可兑换列表
        foreach (var exchangeCard in playerBean.exchangeCards)
        {
            foreach (var item in exchangeCard.exchangeCardSkillBean.exchangeList)
            {
                if (item.fromColor == 5)
                {
                    cantExchangeCards[0].Add(exchangeCard);
                    cantExchangeCards[1].Add(exchangeCard);
                    cantExchangeCards[2].Add(exchangeCard);
                    cantExchangeCards[3].Add(exchangeCard);
                    continue;
                }

                var index = item.fromColor - 1;
                if (item.toColor == 5)
                {
                    if (cantExchangeCards[index].Count == 0)
                    {
                        cantExchangeCards[index].Add(exchangeCard);
                    }
                    else if (item.toNum == 2)
                    {
                        for (var i = cantExchangeCards[index].Count - 1; i >= 0; i--)
                        {
                            if (cantExchangeCards[index][i].exchangeCardSkillBean.exchangeList[0].fromColor !=
                                5 || i == 0)
                            {
                                cantExchangeCards[index].Insert(i, exchangeCard);
                                break;
                            }
                        }
                    }
                    else if (exchangeCard.exchangeCardSkillBean.exchangeList.Count == 2)
                    {
                        for (var i = cantExchangeCards[index].Count - 1; i >= 0; i--)
                        {
                            var compareCard = cantExchangeCards[index][i];
                            if ((compareCard.exchangeCardSkillBean.exchangeList[0].toNum != 2 &&
                                 compareCard.exchangeCardSkillBean.exchangeList[0].fromColor != 5) || i == 0)
                            {
                                cantExchangeCards[index].Insert(i, exchangeCard);
                                break;
                            }
                        }
                    }
                    else
                    {
                        cantExchangeCards[index].Insert(0, exchangeCard);
                    }
                }
                else
                {
                    if (exchangeCard.exchangeCardSkillBean.exchangeList.Count == 2)
                    {
                        exchangeCards[index].Add(exchangeCard);
                    }
                    else
                    {
                        exchangeCards[index].Insert(0, exchangeCard);
                    }
                }
            }
        }

        var fromBallBeans = new List<List<int>>()
        {
            new List<int>()
            {
                0,
                0
            },
            new List<int>()
            {
                0,
                0
            },
            new List<int>()
            {
                0,
                0
            },
            new List<int>()
            {
                0,
                0
            }
        }; //四家颜色拥有球的数量
        fromBallBeans[0][1] = playerBean.black;
        fromBallBeans[1][1] = playerBean.blue;
        fromBallBeans[2][1] = playerBean.yellow;
        fromBallBeans[3][1] = playerBean.red;

        var payColor = cardBean.payColor;
        if (payColor == 5)
        {
            //计算兑换
            var blackExchangeBallNum = fromBallBeans[0][1] + exchangeCards[0].Count + cantExchangeCards[1].Count +
                                       cantExchangeCards[2].Count + cantExchangeCards[3].Count;
            var blueExchangeBallNum = fromBallBeans[1][1] + exchangeCards[1].Count + cantExchangeCards[0].Count +
                                      cantExchangeCards[2].Count + cantExchangeCards[3].Count;
            var yellowExchangeBallNum = fromBallBeans[2][1] + exchangeCards[2].Count + cantExchangeCards[0].Count +
                                        cantExchangeCards[1].Count + cantExchangeCards[3].Count;
            var redExchangeBallNum = fromBallBeans[3][1] + exchangeCards[3].Count + cantExchangeCards[0].Count +
                                     cantExchangeCards[1].Count + cantExchangeCards[2].Count;
            var maxExchangeBallNum = 1;
            if (blueExchangeBallNum > blackExchangeBallNum && blueExchangeBallNum >= yellowExchangeBallNum &&
                blueExchangeBallNum >= redExchangeBallNum)
            {
                maxExchangeBallNum = 2;
            }
            else if (yellowExchangeBallNum > blackExchangeBallNum && yellowExchangeBallNum > blueExchangeBallNum &&
                     yellowExchangeBallNum >= redExchangeBallNum)
            {
                maxExchangeBallNum = 3;
            }
            else if (redExchangeBallNum > blackExchangeBallNum && redExchangeBallNum > blueExchangeBallNum &&
                     redExchangeBallNum > yellowExchangeBallNum)
            {
                maxExchangeBallNum = 4;
            }

            payColor = maxExchangeBallNum;
        }

        var payIndex = payColor - 1;

        // The player's held balls of the chosen pay colour. If they already cover the cost, no
        // card is played and payBalls is the cost repeated in that colour.
        var bossAlreadyBallNum = 0;
        switch (payColor)
        {
            case 1:
                bossAlreadyBallNum = playerBean.black;
                break;
            case 2:
                bossAlreadyBallNum = playerBean.blue;
                break;
            case 3:
                bossAlreadyBallNum = playerBean.yellow;
                break;
            case 4:
                bossAlreadyBallNum = playerBean.red;
                break;
        }

        if (copyCardPayNum > bossAlreadyBallNum)
        {
            //优先选择不能兑换的 先用第一张不能兑换的牌先兑换其它颜色 然后在用可兑换的牌进行兑换
            var otherIndex = new List<int>()
            {
                0,
                1,
                2,
                3
            };
            otherIndex.Remove(payIndex);

            foreach (var fromIndex in otherIndex)
            {
                // Plays each other colour's cantExchangeCards in list order while the pay total is
                // still short and that colour has balls. Colours are tried in index order, black,
                // blue, yellow, red, skipping the pay colour.
                while (copyCardPayNum > (fromBallBeans[payIndex][0] + fromBallBeans[payIndex][1]) &&
                       cantExchangeCards[fromIndex].Count > 0 &&
                       (fromBallBeans[fromIndex][0] + fromBallBeans[fromIndex][1]) > 0)
                {
                    var useCard = cantExchangeCards[fromIndex][0];
                    var canExchangeBallNum = 1;
                    if (useCard.exchangeCardSkillBean.exchangeList[0].fromNum == 2 &&
                        (fromBallBeans[fromIndex][0] + fromBallBeans[fromIndex][1]) > 1)
                    {
                        canExchangeBallNum = 2;
                    }

                    for (var i = 0; i < canExchangeBallNum; i++)
                    {
                        if (fromBallBeans[fromIndex][0] > 0)
                        {
                            fromBallBeans[fromIndex][0]--;
                        }
                        else
                        {
                            fromBallBeans[fromIndex][1]--;
                        }
                    }

                    fromBallBeans[payIndex][0] += canExchangeBallNum;
                    // useBall and toBall are colour numbers (index + 1), and num is the number of
                    // balls converted. cardIndex is the card's position in
                    // playerBean.exchangeCards, found by IndexOf.
                    buildBall.useCardActions.Add(new Gizmos_PayBallCardActionBean()
                    {
                        cardIndex = playerBean.exchangeCards.IndexOf(useCard),
                        useBall = fromIndex + 1,
                        toBall = payColor,
                        num = canExchangeBallNum,
                    });
                    cantExchangeCards[0].Remove(useCard);
                    cantExchangeCards[1].Remove(useCard);
                    cantExchangeCards[2].Remove(useCard);
                    cantExchangeCards[3].Remove(useCard);
                }
            }

            // Every remaining exchangeCards card of the pay colour is played, whether or not the
            // cost is already met. Each adds a net ball by the slot rule, and its action carries
            // only cardIndex and useBall.
            while (exchangeCards[payIndex].Count > 0)
            {
                var useCard = exchangeCards[payIndex][0];
                exchangeCards[0].Remove(useCard);
                exchangeCards[1].Remove(useCard);
                exchangeCards[2].Remove(useCard);
                exchangeCards[3].Remove(useCard);
                if (fromBallBeans[payIndex][0] > 0)
                {
                    fromBallBeans[payIndex][0]++;
                }
                else
                {
                    fromBallBeans[payIndex][1]--;
                    fromBallBeans[payIndex][0] += 2;
                }

                buildBall.useCardActions.Add(new Gizmos_PayBallCardActionBean()
                {
                    cardIndex = playerBean.exchangeCards.IndexOf(useCard),
                    useBall = payColor,
                });
            }

            // For each other colour, held balls minus what is left in slot [1] gives the balls
            // spent on exchanges, and that many of the colour go into payBalls. A non-pay colour's
            // slot [0] stays 0 in this method, so every spend came from slot [1].
            var otherColors = new List<int>()
            {
                1,
                2,
                3,
                4
            };
            otherColors.Remove(payColor);
            foreach (var otherColor in otherColors)
            {
                var canExchangeBallNum = 0;
                switch (otherColor)
                {
                    case 1:
                        canExchangeBallNum = playerBean.black - fromBallBeans[0][1];
                        for (var i = 0; i < canExchangeBallNum; i++)
                        {
                            buildBall.payBalls.Add(1);
                        }

                        break;
                    case 2:
                        canExchangeBallNum = playerBean.blue - fromBallBeans[1][1];
                        for (var i = 0; i < canExchangeBallNum; i++)
                        {
                            buildBall.payBalls.Add(2);
                        }

                        break;
                    case 3:
                        canExchangeBallNum = playerBean.yellow - fromBallBeans[2][1];
                        for (var i = 0; i < canExchangeBallNum; i++)
                        {
                            buildBall.payBalls.Add(3);
                        }

                        break;
                    case 4:
                        canExchangeBallNum = playerBean.red - fromBallBeans[3][1];
                        for (var i = 0; i < canExchangeBallNum; i++)
                        {
                            buildBall.payBalls.Add(4);
                        }

                        break;
                }
            }

            // The part of the cost not covered by balls gained through cards is paid in the pay
            // colour. Example: cost 3, pay colour 2, with 2 blue and 1 red held and one red card
            // with fromNum 1 converting to colour 5. The card spends the red ball and adds 1 to
            // the pay total, red contributes one 4, then 3 - 1 = 2 gives payBalls [4, 2, 2].
            var bossExchangeBallNum = copyCardPayNum - fromBallBeans[payIndex][0];
            for (var i = 0; i < bossExchangeBallNum; i++)
            {
                buildBall.payBalls.Add(payColor);
            }
        }
        else
        {
            // The held balls cover the cost, so the whole reduced cost is paid in the pay colour.
            for (var i = 0; i < copyCardPayNum; i++)
            {
                buildBall.payBalls.Add(payColor);
            }
        }

        return buildBall;
    }
}
