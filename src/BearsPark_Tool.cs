/*
 * Static helpers that place shaped cards onto grid maps and judge the results. Coordinates flow in
 * a fixed order: ChangeMapBeanForAddMap sets each map piece's mapXy, ChangeCardBeanForRotateCard
 * builds a card's rotatePices from its pices, and PlayerPutACard stores the card's
 * firstPiceXyOnMap and marks the covered map pieces filled. The judging methods then read those
 * filled flags and stored card positions, and the gold-card checks search the player's
 * finishedCards with recursive longest-chain searches. A map piece whose actionType is 5 counts as
 * covered wherever fullness is tested. All state lives on the beans passed in; the class holds
 * none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BearsPark_Tool {
    /// <summary>
    /// Shifts every piece of one map into player-wide coordinates. mapXy is recomputed from the
    /// piece's local xy plus four times placeXy, so calling it again with another slot replaces the
    /// offset rather than adding to it. It must run before PlayerPutACard, which finds cells by
    /// mapXy.
    /// </summary>
    public static void ChangeMapBeanForAddMap(BearsPark_MapBean theMapBean, int[] placeXy) {
        // Each step of placeXy spans four cells; e.g. placeXy {1,2} gives the offset {4,8}, so a
        // piece at xy {3,0} lands at mapXy {7,8}.
        int x = placeXy[0] * 4;
        int y = placeXy[1] * 4;
        foreach (BearsPark_MapPiceBean pc in theMapBean.pices) {
            // A new array is assigned and local xy is left untouched, so the map can be placed
            // again from scratch.
            pc.mapXy = new[] { pc.xy[0] + x, pc.xy[1] + y };
        }
    }

    /// <summary>
    /// Builds rotatePices from the untouched pices list, so each call yields the shape for
    /// rotateIndex alone and never compounds an earlier orientation. rotateIndex 0, or any value
    /// outside 1 to 11, leaves the shape as it is; 1 to 3 turn it, 4 to 7 mirror x first and 8 to
    /// 11 mirror y first, then apply the same turns.
    /// </summary>
    public static void ChangeCardBeanForRotateCard(BearsPark_CardBean theCardBean, int rotateIndex) {
        theCardBean.rotateIndex = rotateIndex;
        // A fresh list is assigned on every call, so a list taken from an earlier call is no
        // longer attached to the card.
        theCardBean.rotatePices = new List<BearsPark_CardPiceBean>();
        for (int i = 0; i < theCardBean.pices.Count; i++) {
            BearsPark_CardPiceBean theCardPiceBean = theCardBean.pices[i];
            int x = theCardPiceBean.xy[0];
            int y = theCardPiceBean.xy[1];
            // (olX, olY) = (1, 0) is the identity; the cases below pick (0,1), (-1,0) or (0,-1)
            // for a quarter, half or three-quarter turn.
            int olX = 1;
            int olY = 0;
            switch (rotateIndex) {
                case 1:
                    olX = 0;
                    olY = 1;
                    break;
                case 2:
                    olX = -1;
                    olY = 0;
                    break;
                case 3:
                    olX = 0;
                    olY = -1;
                    break;
                case 4:
                    // Mirror cases negate a coordinate before the turn, so the turn is applied to
                    // the reflected shape.
                    x = -x;
                    break;
                case 5:
                    x = -x;
                    olX = 0;
                    olY = 1;
                    break;
                case 6:
                    x = -x;
                    olX = -1;
                    olY = 0;
                    break;
                case 7:
                    x = -x;
                    olX = 0;
                    olY = -1;
                    break;
                case 8:
                    y = -y;
                    break;
                case 9:
                    y = -y;
                    olX = 0;
                    olY = 1;
                    break;
                case 10:
                    y = -y;
                    olX = -1;
                    olY = 0;
                    break;
                case 11:
                    y = -y;
                    olX = 0;
                    olY = -1;
                    break;
            }
            // The new point is (x*olX + y*olY, y*olX - x*olY). E.g. piece (1,2) gives (2,-1) with
            // rotateIndex 1 and (-1,-2) with rotateIndex 2, and with rotateIndex 5 x is first
            // mirrored to -1, giving (2,1). A piece at (0,0) stays at (0,0) under every index, so
            // the turn is about the card's local origin.
            theCardBean.rotatePices.Add(new BearsPark_CardPiceBean { xy = new[] { x * olX + y * olY, y * olX - x * olY } });
        }
    }

    //player put a card and judge; return colored map pices
    public static List<BearsPark_MapPiceBean> PlayerPutACard(
        BearsPark_PlayerBean thePlayerBean, BearsPark_CardBean theCardBean, int[] firstPiceXyOnMap) {
        // Stores the anchor on the card. ComputeRiverLength, ComputeLength and
        // ComputeLengthStartFromPoint later add it to rotatePices, so a card must pass through
        // this method before it is judged in a chain.
        theCardBean.firstPiceXyOnMap = firstPiceXyOnMap;
        //fill map pices
        List<BearsPark_MapPiceBean> coloredPices = new List<BearsPark_MapPiceBean>();
        // Reads rotatePices, so ChangeCardBeanForRotateCard must have run on this card first; each
        // rotated offset plus the anchor gives the target map cell.
        foreach (BearsPark_CardPiceBean theCardPiceBean in theCardBean.rotatePices) {
            int x = theCardPiceBean.xy[0];
            int y = theCardPiceBean.xy[1];
            x += firstPiceXyOnMap[0];
            y += firstPiceXyOnMap[1];
            BearsPark_MapPiceBean piceReady = null;
            // Linear search by mapXy over all of the player's map pieces, taking the first match,
            // so if two pieces shared a cell only the earlier one would be filled.
            foreach (BearsPark_MapPiceBean thePiceBean in thePlayerBean.allMapPices) {
                if (thePiceBean.mapXy[0] == x && thePiceBean.mapXy[1] == y) {
                    piceReady = thePiceBean;
                    break;
                }
            }
            // Every target cell must exist among allMapPices. When none matches, piceReady is
            // still null here and this line throws a NullReferenceException.
            piceReady.filled = true;
            // Cells that are already filled are not rejected; they are set again and still
            // returned.
            coloredPices.Add(piceReady);
        }
        // The returned list follows rotatePices order, with one map piece per card piece.
        return coloredPices;
    }

    //jude maps
    public static void JudgePlayerFinishAMap(BearsPark_PlayerBean thePlayerBean, Action<BearsPark_MapBean> callback) {
        // Scans finishedMaps and fires callback once for each map newly found full. Maps already
        // flagged isFull are skipped, so repeated calls never report the same map twice.
        foreach (BearsPark_MapBean theMapBean in thePlayerBean.finishedMaps) {
            if (!theMapBean.isFull) {
                bool isFull = true;
                foreach (BearsPark_MapPiceBean theMapPiceBean in theMapBean.pices) {
                    // A piece counts as covered when it is filled or when its actionType is 5, so
                    // a map with no pieces is treated as full.
                    if (!theMapPiceBean.filled && theMapPiceBean.actionType != 5) {
                        isFull = false;
                        break;
                    }
                }
                if (isFull) {
                    // The flag is set before the callback runs, so the callback already sees
                    // isFull as true.
                    theMapBean.isFull = true;
                    if (callback != null)
                        callback(theMapBean);
                }
            }
        }
    }
    
    //judge gold cards
    public static void JudgePlayerReceiveAGoldCard(
        BearsPark_PlayerBean thePlayerBean,
        List<List<BearsPark_GoldCardBean>> goldCardsList,
        Action<int, List<BearsPark_CardBean>, List<BearsPark_MapBean>> callback) {
        // Each inner list of goldCardsList is one award slot, whose kind is read from its first
        // entry's type. The callback receives the slot's index i, not the type, together with the
        // qualifying cards or, for type 10, the qualifying maps. Several slots can fire in one
        // call.
        for (int i = 0; i < goldCardsList.Count; i++) {
            List<BearsPark_GoldCardBean> theGoldCardsList = goldCardsList[i];
            // Empty slots are skipped outright.
            if (theGoldCardsList.Count > 0) {
                switch (theGoldCardsList[0].type) {
                    case 1:
                        //has returned gold?
                        bool hasReturnGold1 = false;
                        // Every case starts by looking in the player's goldCards for a gold card
                        // of the same type and skips the slot if one exists. This method never
                        // adds to goldCards, so the same award can fire again on a later call
                        // until something else records it there.
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 1) {
                                hasReturnGold1 = true;
                                break;
                            }
                        }
                        // continue moves on to the next slot of the outer for loop, because a
                        // switch does not capture continue.
                        if (hasReturnGold1)
                            continue;
                        
                        // Types 1 to 4 match on bearType equal to the slot type and fire as soon
                        // as the third match is found. E.g. five bearType 1 cards yield a callback
                        // carrying only the first three in finishedCards order.
                        List<BearsPark_CardBean> queBeans1 = new List<BearsPark_CardBean>();
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.bearType == 1) {
                                queBeans1.Add(theCardBean);
                                if (queBeans1.Count > 2) {
                                    // With no callback the scan simply stops, and nothing is
                                    // recorded either way.
                                    if (callback == null)
                                        break;
                                    callback(i, queBeans1, null);
                                    break;
                                }
                            }
                        }
                        break;
                    
                    case 2:
                        //has returned gold?
                        bool hasReturnGold2 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 2) {
                                hasReturnGold2 = true;
                                break;
                            }
                        }
                        if (hasReturnGold2)
                            continue;

                        // Same rule as type 1, using bearType 2.
                        List<BearsPark_CardBean> queBeans2 = new List<BearsPark_CardBean>();
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.bearType == 2) {
                                queBeans2.Add(theCardBean);
                                if (queBeans2.Count > 2) {
                                    if (callback == null)
                                        break;
                                    callback(i, queBeans2, null);
                                    break;
                                }
                            }
                        }
                        break;
                    case 3:
                        //has returned gold?
                        bool hasReturnGold3 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 3) {
                                hasReturnGold3 = true;
                                break;
                            }
                        }
                        if (hasReturnGold3)
                            continue;
                        
                        // Same rule as type 1, using bearType 3.
                        List<BearsPark_CardBean> queBeans3 = new List<BearsPark_CardBean>();
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.bearType == 3) {
                                queBeans3.Add(theCardBean);
                                if (queBeans3.Count > 2) {
                                    if (callback == null)
                                        break;
                                    callback(i, queBeans3, null);
                                    break;
                                }
                            }
                        }
                        break;
                    case 4:
                        //has returned gold?
                        bool hasReturnGold4 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 4) {
                                hasReturnGold4 = true;
                                break;
                            }
                        }
                        if (hasReturnGold4)
                            continue;
                        
                        // Same rule as type 1, using bearType 4.
                        List<BearsPark_CardBean> queBeans4 = new List<BearsPark_CardBean>();
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.bearType == 4) {
                                queBeans4.Add(theCardBean);
                                if (queBeans4.Count > 2) {
                                    if (callback == null)
                                        break;
                                    callback(i, queBeans4, null);
                                    break;
                                }
                            }
                        }
                        break;
                    case 5:
                        //has returned gold?
                        bool hasReturnGold5 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 5) {
                                hasReturnGold5 = true;
                                break;
                            }
                        }
                        if (hasReturnGold5)
                            continue;

                        //gold 5
                        BearsPark_CardBean theQue5_ = null;
                        BearsPark_CardBean theQue6_ = null;
                        BearsPark_CardBean theQue7_ = null;
                        BearsPark_CardBean theQue8_ = null;
                        // Type 5 keeps the first finished card of each card type 5, 6, 7 and 8,
                        // ignoring later duplicates, and fires once all four are present. The
                        // cards are passed in that type order, whatever order they were found in.
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            switch (theCardBean.type) {
                                case 5:
                                    if (theQue5_ == null)
                                        theQue5_ = theCardBean;
                                    break;
                                case 6:
                                    if (theQue6_ == null)
                                        theQue6_ = theCardBean;
                                    break;
                                case 7:
                                    if (theQue7_ == null)
                                        theQue7_ = theCardBean;
                                    break;
                                case 8:
                                    if (theQue8_ == null)
                                        theQue8_ = theCardBean;
                                    break;
                            }
                            // The check runs after every card, so the scan stops at the card that
                            // completes the set.
                            if (theQue5_ != null && theQue6_ != null && theQue7_ != null && theQue8_ != null) {
                                if (callback == null)
                                    break;
                                callback(i, new List<BearsPark_CardBean> { theQue5_, theQue6_, theQue7_, theQue8_, }, null);
                                break;
                            }
                        }
                        break;
                    
                    case 6:
                        //has returned gold?
                        bool hasReturnGold6 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 6) {
                                hasReturnGold6 = true;
                                break;
                            }
                        }
                        if (hasReturnGold6)
                            continue;

                        //gold 6
                        List<BearsPark_CardBean> queBeans = new List<BearsPark_CardBean>();
                        // Type 6 gathers every finished card whose type is below 5 and asks
                        // ComputeLongestConnect for the largest chain of cards linked through
                        // orthogonally adjacent cells.
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.type < 5) {
                                queBeans.Add(theCardBean);
                            }
                        }
                        List<BearsPark_CardBean> queResult = ComputeLongestConnect(queBeans);
                        // Needs at least six linked cards. An empty gather returns an empty chain
                        // and fails this test.
                        if (queResult.Count > 5 && callback != null)
                            callback(i, queResult, null);
                        break;
                    case 7:
                        //has returned gold?
                        bool hasReturnGold7 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 7) {
                                hasReturnGold7 = true;
                                break;
                            }
                        }
                        if (hasReturnGold7)
                            continue;
                        
                        //gold 7
                        List<BearsPark_CardBean> queBeans7_ = new List<BearsPark_CardBean>();
                        // Type 7 takes cards of type 3 and measures chains with
                        // ComputeLongestRiver, which links cards end to end rather than through
                        // any adjacent cell.
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.type == 3) {
                                queBeans7_.Add(theCardBean);
                            }
                        }
                        // Fewer than three candidates cannot reach the required length of three,
                        // so the slot is skipped before the search.
                        if (queBeans7_.Count <= 2)
                            continue;
                        List<BearsPark_CardBean> queResult7_ = ComputeLongestRiver(queBeans7_);
                        // The result holds at least one card here, so this test needs a chain of
                        // three or more linked cards.
                        if (queResult7_.Count > 2 && callback != null)
                            callback(i, queResult7_, null);
                        break;
                    
                    case 8:
                        //has returned gold?
                        bool hasReturnGold8 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 8) {
                                hasReturnGold8 = true;
                                break;
                            }
                        }
                        if (hasReturnGold8)
                            continue;
                        
                        //gold 8
                        List<BearsPark_CardBean> queBeans8 = new List<BearsPark_CardBean>();
                        // Type 8 uses cards with type above 8 and the adjacency search, and needs
                        // three or more linked cards.
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.type > 8) {
                                queBeans8.Add(theCardBean);
                            }
                        }
                        if (queBeans8.Count <= 2)
                            continue;
                        List<BearsPark_CardBean> queResult8 = ComputeLongestConnect(queBeans8);
                        if (queResult8.Count > 2 && callback != null)
                            callback(i, queResult8, null);
                        break;
                    
                    case 9:
                        //has returned gold?
                        bool hasReturnGold9 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 9) {
                                hasReturnGold9 = true;
                                break;
                            }
                        }
                        if (hasReturnGold9)
                            continue;
                        
                        //gold 9
                        List<BearsPark_CardBean> queBeans9 = new List<BearsPark_CardBean>();
                        // Type 9 follows the type 7 rule with cards of type 4.
                        foreach (BearsPark_CardBean theCardBean in thePlayerBean.finishedCards) {
                            if (theCardBean.type == 4) {
                                queBeans9.Add(theCardBean);
                            }
                        }
                        if (queBeans9.Count <= 2)
                            continue;
                        List<BearsPark_CardBean> queResult9 = ComputeLongestRiver(queBeans9);
                        if (queResult9.Count > 2 && callback != null)
                            callback(i, queResult9, null);
                        break;
                    
                    case 10:
                        //has returned gold?
                        bool hasReturnGold10 = false;
                        foreach (BearsPark_GoldCardBean thegold in thePlayerBean.goldCards) {
                            if (thegold.type == 10) {
                                hasReturnGold10 = true;
                                break;
                            }
                        }
                        // Type 10 looks in finishedMaps for maps that are fully covered but not
                        // yet flagged isFull, using the same coverage rule as
                        // JudgePlayerFinishAMap, and does not set isFull itself. If
                        // JudgePlayerFinishAMap runs first on the same state, it flags those maps
                        // and they no longer count here.
                        if (!hasReturnGold10) {
                            //gold 10
                            List<BearsPark_MapBean> theMaps10 = new List<BearsPark_MapBean>();
                            foreach (BearsPark_MapBean theMapBean in thePlayerBean.finishedMaps) {
                                if (!theMapBean.isFull) {
                                    bool isFull = true;
                                    foreach (BearsPark_MapPiceBean theMapPiceBean in theMapBean.pices) {
                                        if (!theMapPiceBean.filled && theMapPiceBean.actionType != 5) {
                                            isFull = false;
                                            break;
                                        }
                                    }
                                    if (isFull) {
                                        theMaps10.Add(theMapBean);
                                    }
                                }
                            }
                            // At least two such maps are required; the callback then gets a null
                            // card list and the map list.
                            if (theMaps10.Count > 1 && callback != null)
                                callback(i, null, theMaps10);
                        }
                        break;
                }
            }
        }
    }

    //compute river
    static List<BearsPark_CardBean> ComputeLongestRiver(List<BearsPark_CardBean> aimList) {
        // Tries every card as a chain start and keeps the longest chain, with ties going to the
        // earlier start. An empty aimList yields an empty list.
        List<BearsPark_CardBean> result = new List<BearsPark_CardBean>();
        foreach (BearsPark_CardBean theCardBean in aimList) {
            List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
            tempList.Add(theCardBean);
            // A starting chain holds only the card itself, so the result has at least one card
            // whenever aimList is not empty.
            List<BearsPark_CardBean> l = ComputeRiverLength(tempList, theCardBean, aimList);
            //compare
            if (l.Count > result.Count)
                result = l;
        }
        return result;
    }

    /// <summary>
    /// Depth-first search for the longest end-to-end chain that extends toList from theCardBean. It
    /// returns the best full chain, or toList unchanged when no card attaches. Each card needs at
    /// least three rotatePices: index 1 is treated as the middle and indices 0 and 2 as the two
    /// ends, all shifted by firstPiceXyOnMap.
    /// </summary>
    static List<BearsPark_CardBean> ComputeRiverLength(List<BearsPark_CardBean> toList, BearsPark_CardBean 
        theCardBean, List<BearsPark_CardBean> aimList) {
        List<List<BearsPark_CardBean>> listOfList = new List<List<BearsPark_CardBean>>();
        //check the point's near
        int[] xy1 = theCardBean.rotatePices[1].xy;
        // Positions on the shared map are the rotated offsets plus the card's anchor, so
        // PlayerPutACard must already have stored firstPiceXyOnMap.
        int[] xy_atMap1 = new[] { xy1[0] + theCardBean.firstPiceXyOnMap[0], xy1[1] + theCardBean.firstPiceXyOnMap[1] };
        int[] xy0 = theCardBean.rotatePices[0].xy;
        int[] xy_atMap0 = new[] { xy0[0] + theCardBean.firstPiceXyOnMap[0], xy0[1] + theCardBean.firstPiceXyOnMap[1] };
        int[] xy2 = theCardBean.rotatePices[2].xy;
        int[] xy_atMap2 = new[] { xy2[0] + theCardBean.firstPiceXyOnMap[0], xy2[1] + theCardBean.firstPiceXyOnMap[1] };
        foreach (BearsPark_CardBean ccb in aimList) {
            // Cards already in the chain are skipped. This keeps the search from stepping back
            // onto the card it came from and makes the recursion end.
            if (toList.Contains(ccb))
                continue;
            //judge center
            bool isOk1 = false;
            //point of ccb on center
            if (xy_atMap1[0] == xy_atMap0[0]) {
                // The step from the middle to end 0 sets the search direction. Here both share x
                // and the middle is higher, so the chain continues downward. A neighbour qualifies
                // when its middle sits two cells past end 0 and one of its ends sits one cell
                // past, between them; e.g. end 0 at (5,3) needs a neighbour middle at (5,1) and a
                // neighbour end at (5,2).
                if (xy_atMap1[1] > xy_atMap0[1]) {
                    if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] &&
                        ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] - 2 &&
                        ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] &&
                          ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] - 1)
                         || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] &&
                             ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] - 1))) {
                        isOk1 = true;
                    }
                } else {
                    // The middle is below end 0, so the neighbour is sought upward at +1 and +2.
                    if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] &&
                        ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] + 2 &&
                        ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] &&
                          ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] + 1)
                         || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] &&
                             ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] + 1))) {
                        isOk1 = true;
                    }
                }
            } else if (xy_atMap1[0] > xy_atMap0[0]) {
                // The middle is right of end 0, so the neighbour is sought to the left; this
                // branch does not compare the y of the two pieces.
                if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] - 2 &&
                    ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] &&
                    ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] - 1 &&
                      ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1])
                     || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] - 1 &&
                         ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1]))) {
                    isOk1 = true;
                }
            } else {
                // The remaining case, with the middle left of end 0, looks to the right.
                if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] + 2 &&
                    ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1] &&
                    ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] + 1 &&
                      ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1])
                     || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap0[0] + 1 &&
                         ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap0[1]))) {
                    isOk1 = true;
                }
            }

            // Each accepted neighbour gets its own copy of the chain, so sibling branches never
            // see each other's cards.
            if (isOk1) {
                List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
                foreach (BearsPark_CardBean item in toList) {
                    tempList.Add(item);
                }
                tempList.Add(ccb);
                // Recursion continues from the neighbour. Its touching end finds the current card
                // already in the chain, so only its far end can extend further.
                listOfList.Add(ComputeRiverLength(tempList, ccb, aimList));
            }

            //judge 2
            bool isOk2 = false;
            //point of ccb on center
            if (xy_atMap1[0] == xy_atMap2[0]) {
                // The same four direction cases are repeated for end 2, so a chain can grow from
                // either end of the card.
                if (xy_atMap1[1] > xy_atMap2[1]) {
                    if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] &&
                        ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] - 2 &&
                        ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] &&
                          ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] - 1)
                         || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] &&
                             ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] - 1))) {
                        isOk2 = true;
                    }
                } else {
                    if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] &&
                        ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] + 2 &&
                        ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] &&
                          ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] + 1)
                         || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] &&
                             ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] + 1))) {
                        isOk2 = true;
                    }
                }
            } else if (xy_atMap1[0] > xy_atMap2[0]) {
                if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] - 2 &&
                    ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] &&
                    ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] - 1 &&
                      ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1])
                     || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] - 1 &&
                         ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1]))) {
                    isOk2 = true;
                }
            } else {
                if (ccb.rotatePices[1].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] + 2 &&
                    ccb.rotatePices[1].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1] &&
                    ((ccb.rotatePices[0].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] + 1 &&
                      ccb.rotatePices[0].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1])
                     || (ccb.rotatePices[2].xy[0] + ccb.firstPiceXyOnMap[0] == xy_atMap2[0] + 1 &&
                         ccb.rotatePices[2].xy[1] + ccb.firstPiceXyOnMap[1] == xy_atMap2[1]))) {
                    isOk2 = true;
                }
            }
            
            if (isOk2) {
                List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
                foreach (BearsPark_CardBean item in toList) {
                    tempList.Add(item);
                }
                tempList.Add(ccb);
                listOfList.Add(ComputeRiverLength(tempList, ccb, aimList));
            }
        }
        // The longest branch wins, with ties going to the first found. When no neighbour attached,
        // toList itself is returned and the chain ends here.
        if (listOfList.Count > 0) {
            //compare
            List<BearsPark_CardBean> maxList = listOfList[0];
            foreach (List<BearsPark_CardBean> list in listOfList) {
                if (list.Count > maxList.Count)
                    maxList = list;
            }
            return maxList;
        } else
            return toList;
    }
    
    //compute laket
    static List<BearsPark_CardBean> ComputeLongestConnect(List<BearsPark_CardBean> aimList) {
        //foreach card
        List<BearsPark_CardBean> result = new List<BearsPark_CardBean>();
        // Same outer loop as ComputeLongestRiver but with the adjacency search: each card starts
        // its own chain, and the longest result is kept, with ties going to the earlier start.
        foreach (BearsPark_CardBean theCardBean in aimList) {
            List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
            tempList.Add(theCardBean);
            List<BearsPark_CardBean> l = ComputeLength(tempList, theCardBean, aimList);
            //compare
            if (l.Count > result.Count)
                result = l;
        }
        return result;
    }

    /// <summary>
    /// Extends toList by trying every cell of theCardBean as a point to leave from. maxList starts
    /// as toList, so the result is never shorter than the chain passed in. Together with
    /// ComputeLengthStartFromPoint it forms a mutual recursion that ends because each step adds a
    /// card not yet in the chain, bounded by the size of aimList.
    /// </summary>
    static List<BearsPark_CardBean> ComputeLength(List<BearsPark_CardBean> toList, BearsPark_CardBean theCardBean, List<BearsPark_CardBean> aimList) {
        List<BearsPark_CardBean> maxList = toList;
        foreach (BearsPark_CardPiceBean pc in theCardBean.rotatePices) {
            // The map cell of this piece is its rotated offset plus the card's anchor.
            int[] xy_atMap = new[] { pc.xy[0] + theCardBean.firstPiceXyOnMap[0], pc.xy[1] + theCardBean.firstPiceXyOnMap[1] };
            List<BearsPark_CardBean> l = ComputeLengthStartFromPoint(toList, theCardBean, xy_atMap, aimList);
            // Only a strictly longer chain replaces the current best.
            if (l.Count > maxList.Count)
                maxList = l;
        }
        return maxList;
    }

    /// <summary>
    /// From one cell of theCardBean, looks at the four orthogonal neighbours and skips any covered
    /// by the card itself. For each open side it branches into the first card of aimList that is
    /// not in the chain and has a piece on that cell. The longest branch is returned, or toList
    /// when nothing attaches.
    /// </summary>
    static List<BearsPark_CardBean> ComputeLengthStartFromPoint(List<BearsPark_CardBean> toList, BearsPark_CardBean theCardBean
        , int[] xy_atMap, List<BearsPark_CardBean> aimList) {
        List<List<BearsPark_CardBean>> listOfList = new List<List<BearsPark_CardBean>>();
        foreach (BearsPark_CardPiceBean pc in theCardBean.rotatePices) {
            //xy on up,down,left,right
            int[] U_xy = new [] { xy_atMap[0], xy_atMap[1] + 1 };
            // U, D, L and R are the cells one step up, down, left and right of xy_atMap; e.g.
            // (2,0) gives (2,1), (2,-1), (1,0) and (3,0).
            int[] D_xy = new [] { xy_atMap[0], xy_atMap[1] - 1 };
            int[] L_xy = new [] { xy_atMap[0] - 1, xy_atMap[1] };
            int[] R_xy = new [] { xy_atMap[0] + 1, xy_atMap[1] };
            bool isU = false;
            bool isD = false;
            bool isL = false;
            bool isR = false;
            //find point on up,down,left,right
            foreach (BearsPark_CardPiceBean pc1 in theCardBean.rotatePices) {
                // A neighbour cell occupied by the same card is flagged so that side is not
                // searched, because links must lead to another card.
                int[] tempXy_atMap = new[] { pc1.xy[0] + theCardBean.firstPiceXyOnMap[0], pc1.xy[1] + theCardBean.firstPiceXyOnMap[1] };
                if (tempXy_atMap[0] == U_xy[0] && tempXy_atMap[1] == U_xy[1]) {
                    isU = true;
                    continue;
                }
                if (tempXy_atMap[0] == D_xy[0] && tempXy_atMap[1] == D_xy[1]) {
                    isD = true;
                    continue;
                }
                if (tempXy_atMap[0] == L_xy[0] && tempXy_atMap[1] == L_xy[1]) {
                    isL = true;
                    continue;
                }
                if (tempXy_atMap[0] == R_xy[0] && tempXy_atMap[1] == R_xy[1]) {
                    isR = true;
                    continue;
                }
            }

            //find card up not in place
            if (!isU) {
                // Only the first qualifying card in aimList order is followed for this side;
                // isFind breaks the outer scan once that card is found.
                foreach (BearsPark_CardBean tempcard in aimList) {
                    bool isFind = false;
                    if (!toList.Contains(tempcard)) {
                        //find point
                        foreach (BearsPark_CardPiceBean pc1 in tempcard.rotatePices) {
                            int[] tempXy_atMap = new[] { pc1.xy[0] + tempcard.firstPiceXyOnMap[0], pc1.xy[1] + tempcard.firstPiceXyOnMap[1] };
                            if (tempXy_atMap[0] == U_xy[0] && tempXy_atMap[1] == U_xy[1]) {
                                // The chain is copied before the neighbour is added, so this
                                // branch changes neither toList nor other branches.
                                List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean item in toList) {
                                    tempList.Add(item);
                                }
                                tempList.Add(tempcard);
                                // Recurses through ComputeLength, which then tries every cell of
                                // the new card, not only the one touching this side.
                                listOfList.Add(ComputeLength(tempList, tempcard, aimList));
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind)
                            break;
                    }
                }
            }

            //find card down not in place
            if (!isD) {
                // The down, left and right sides repeat the up-side search, each with its own
                // cell.
                foreach (BearsPark_CardBean tempcard in aimList) {
                    bool isFind = false;
                    if (!toList.Contains(tempcard)) {
                        //find point
                        foreach (BearsPark_CardPiceBean pc1 in tempcard.rotatePices) {
                            int[] tempXy_atMap = new[] { pc1.xy[0] + tempcard.firstPiceXyOnMap[0]
                                , pc1.xy[1] + tempcard.firstPiceXyOnMap[1] };
                            if (tempXy_atMap[0] == D_xy[0] && tempXy_atMap[1] == D_xy[1]) {
                                List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean item in toList) {
                                    tempList.Add(item);
                                }
                                tempList.Add(tempcard);
                                listOfList.Add(ComputeLength(tempList, tempcard, aimList));
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind)
                            break;
                    }
                }
            }

            //find card left not in place
            if (!isL) {
                foreach (BearsPark_CardBean tempcard in aimList) {
                    bool isFind = false;
                    if (!toList.Contains(tempcard)) {
                        //find point
                        foreach (BearsPark_CardPiceBean pc1 in tempcard.rotatePices) {
                            int[] tempXy_atMap = new[] { pc1.xy[0] + tempcard.firstPiceXyOnMap[0], pc1.xy[1] + tempcard.firstPiceXyOnMap[1] };
                            if (tempXy_atMap[0] == L_xy[0] && tempXy_atMap[1] == L_xy[1]) {
                                List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean item in toList) {
                                    tempList.Add(item);
                                }
                                tempList.Add(tempcard);
                                listOfList.Add(ComputeLength(tempList, tempcard, aimList));
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind)
                            break;
                    }
                }
            }
            //find card right not in place
            if (!isR) {
                foreach (BearsPark_CardBean tempcard in aimList) {
                    bool isFind = false;
                    if (!toList.Contains(tempcard)) {
                        //find point
                        foreach (BearsPark_CardPiceBean pc1 in tempcard.rotatePices) {
                            int[] tempXy_atMap = new[] { pc1.xy[0] + tempcard.firstPiceXyOnMap[0], pc1.xy[1] + tempcard.firstPiceXyOnMap[1] };
                            if (tempXy_atMap[0] == R_xy[0] && tempXy_atMap[1] == R_xy[1]) {
                                List<BearsPark_CardBean> tempList = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean item in toList) {
                                    tempList.Add(item);
                                }
                                tempList.Add(tempcard);
                                listOfList.Add(ComputeLength(tempList, tempcard, aimList));
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind)
                            break;
                    }
                }
            }
        }
        // The longest branch wins, with ties going to the first added; with no branch, toList is
        // returned unchanged.
        if (listOfList.Count > 0) {
            //compare
            List<BearsPark_CardBean> maxList = listOfList[0];
            foreach (List<BearsPark_CardBean> list in listOfList) {
                if (list.Count > maxList.Count)
                    maxList = list;
            }
            return maxList;
        } else
            return toList;
    }
    
    //judge game over
    public static bool JudgeGameOver(BearsPark_PlayerBean thePlayerBean) {
        // The game ends when every map piece of the player is filled or has actionType 5, the same
        // coverage rule used for maps. The method returns false at the first open piece, and a
        // player with no pieces counts as finished.
        foreach (BearsPark_MapPiceBean theMapPiceBean in thePlayerBean.allMapPices) {
            if ((!theMapPiceBean.filled) && theMapPiceBean.actionType != 5) {
                return false;
            }
        }
        return true;
    }
}
