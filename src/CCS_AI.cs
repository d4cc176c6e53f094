/*
 * Picks and performs a move for a computer-controlled player. PutDownTileAndFlag walks every empty
 * back tile from the tiles manager and moves the pending new tile onto it. For each orientation
 * tried, it scores each allowed flag spot, plus one no-flag option, through the tile controller's
 * score calculation. The highest total wins, with ties broken at random, and the winning cell,
 * direction and flag are applied to the new tile. Afterwards it either sends the result over the
 * network or, on the local path, starts the next round and refreshes the bottom panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCS_AI 
{
    /// <summary>
    /// Maps a round number and flag count to a weight. Grass always gives 0. Rounds up to 20 give
    /// 1.1. Rounds up to 50 give 0.1, plus 0.1 when there are two or fewer flags. Later rounds give
    /// 1.1 only with two or fewer flags, for example round 60 with 2 flags gives 0 + 1.1 = 1.1.
    /// </summary>
    float GetCompleteWeight(int round, int flagCount, CCS_FlagPosType type)
    {
        if (type == CCS_FlagPosType.Grass)
            return 0;

        float weight = 0;
        bool bLowFlag = (flagCount <= 2);
        if (round <= 20)
        {
            weight = 1.1f;
            if (bLowFlag)
                weight += 0;
        }
        else if (round <= 50)
        {
            weight = 0.1f;
            if (bLowFlag)
                weight += 0.1f;
        }
        else
        {
            weight = 0;
            if (bLowFlag)
                weight += 1.1f;
        }

        return weight;
    }

    /// <summary>
    /// Returns 1 whatever the round and type, since no switch case alters the starting weight.
    /// </summary>
    float GetUncompleteWeight(int round, CCS_FlagPosType type)
    {
        float weight = 1f;

        switch (type)
        {
            case CCS_FlagPosType.Temple:
                break;
            case CCS_FlagPosType.Grass:
                break;
            case CCS_FlagPosType.Road:
                break;
            case CCS_FlagPosType.City:
                break;
        }

        return weight;
    }

    /// <summary>
    /// Linear search that returns on the first match and gives false for an empty array.
    /// </summary>
    bool IsExist(int[] arr, int value)
    {
        for(int i = 0; i < arr.Length; ++i)
        {
            if (arr[i] == value)
                return true;
        }
        return false;
    }

    /// <summary>
    /// aiUserID selects both the flag colour and the finishing path. Only a positive ID looks up a
    /// room-member index for the colour; otherwise colour 1 is used. Any ID of 0 or above takes the
    /// networked branch at the end, while the default -1 finishes the round locally.
    /// </summary>
    public void PutDownTileAndFlag(int aiUserID = -1) //服务器-1, 客户端的userID
    {
        int nFlagColor = 1;
        if(aiUserID > 0) //服务端
        {
            nFlagColor = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(aiUserID);
        }
        CCS_FlagColor flagColor = (CCS_FlagColor)nFlagColor;

        CCS_TilesMgr tilesMgr = GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
        List<GameObject> childs = tilesMgr.GetBackTileList();
        List<IndexData> indexDataList = new List<IndexData>();
        List<int> allFlagRandomIndex = new List<int>();
        // One flag data object is reused for every candidate, and its tile and flag-position
        // fields are overwritten before each score call.
        CCS_FlagData flagData = new CCS_FlagData();
        flagData.flagColor = flagColor;
        flagData.tileFlagData = new CCS_TileFlagData();

        // For each back tile, PlaceNewTile(true) moves the one shared NewTile there without moving
        // the camera. That placement is repeated once per entry in the back tile's
        // relateTileEdgeList.
        for (int i = 0; i < childs.Count; i++)
        {
            CCS_BackTileController btc = childs[i].GetComponent<CCS_BackTileController>();
            for (int j = 0; j < btc.relateTileEdgeList.Count; j++)
            {
                btc.PlaceNewTile(true);
                CCS_TileController tc = tilesMgr.NewTile.GetComponent<CCS_TileController>();

                int rotateCount = 0;
                // Tiles 1, 2 and 23 are evaluated in one orientation only. Others are evaluated in
                // as many as GetRotateCount reports, with RotateTile at the end of each pass
                // advancing to the next orientation.
                if (tc.GetTileID() == 1 || tc.GetTileID() == 2 || tc.GetTileID() == 23)
                    rotateCount = 1;
                else
                    rotateCount = tc.GetRotateCount();
                for (int k = 0; k < rotateCount; k++)
                {
                    allFlagRandomIndex.Clear();
                    tc.GetAllSuitFlagBorderIndex(allFlagRandomIndex);
                    // Flag candidates are only considered while this colour has flags left and the
                    // tile offers suitable spots. The no-flag candidate below is added either way.
                    if (tilesMgr.GetRemainFlagCount(flagColor) > 0 && allFlagRandomIndex.Count > 0) //放旗
                    {
                        for (int n = 0; n < allFlagRandomIndex.Count; n++)
                        {
                            int flagIndex = allFlagRandomIndex[n];
                            // Flag indices beyond allFlagPosInfoList are skipped rather than
                            // scored.
                            if (flagIndex < tc.allFlagPosInfoList.Count)
                            {
                                FlagPosInfo fp = tc.allFlagPosInfoList[flagIndex];

                                flagData.tileFlagData.tc = tc;
                                flagData.tileFlagData.flagPosInfo = fp;
                                IndexData data = new IndexData();
                                data.placeBackTile = childs[i];
                                data.nPlaceTileDir = tc.GetDirect();
                                data.nPlaceFlagIndex = flagIndex;
                                int score = 0;
                                int uncompleteScore = 0;
                                tc.CalcScoreFromFlagDataIntoList(flagData, flagColor, tilesMgr.GetFlagDataList(), true, out score, out uncompleteScore); //计算此处旗子的分数
                                
                                // A non-zero score means this placement completes something. Such
                                // candidates get the raw score plus a bonus of 4 for flag type 3,
                                // or 2 for any other type.
                                if (score != 0) //完成分数
                                {
                                    data.nUncompleteScore = uncompleteScore; //额外的未完成分
                                    if (fp.type == 3)//如果是路
                                        data.nCompleteScore = score + 4;
                                    else
                                        data.nCompleteScore = score + 2; //放后如果有单元可以完成，给一个较高的分数
                                }
                                else//放旗位置未完成的分数
                                {
                                    // Score is 0 here, so the total rests entirely on the adjusted
                                    // unfinished score.
                                    data.nCompleteScore = score;
                                    switch (fp.type)//如果不是path，tile本身也有未完成分，优先保证与tile未完成争分时不会输，但可能会输给其他选择的未完成分
                                    {
                                        // Without completion the unfinished score is shifted by
                                        // flag type: grass -5, temple and road -2, city by tile
                                        // ID.
                                        case (int)CCS_FlagPosType.Grass:
                                            data.nUncompleteScore = uncompleteScore - 5;
                                            break;
                                        case (int)CCS_FlagPosType.Temple:
                                            data.nUncompleteScore = uncompleteScore - 2;
                                            break;
                                        case (int)CCS_FlagPosType.City:
                                            int[] cityShadeTileID = new int[7] { 3, 4, 7, 8, 9, 10, 11 };//竖frame，上面和下面放旗
                                            int[] cityUprightTileID = new int[6] { 5, 6, 12, 13, 14, 15 };//正frame,左右放旗
                                            int[] cityThroughTile = new int[4]{ 16, 17, 18, 19 };//通frame
                                            // City adjustment by tile ID: tile 2 and the through
                                            // IDs get -2, the upright IDs are unchanged, and the
                                            // shade IDs get +1. A city tile ID in none of these
                                            // lists leaves nUncompleteScore unassigned here.
                                            if (fp.tileID == 2)//单frame,中间放旗
                                                data.nUncompleteScore = uncompleteScore - 2;
                                            else if(IsExist(cityThroughTile, fp.tileID))
                                                data.nUncompleteScore = uncompleteScore - 2;
                                            else if (IsExist(cityUprightTileID, fp.tileID))
                                                data.nUncompleteScore = uncompleteScore;
                                            else if (IsExist(cityShadeTileID, fp.tileID))
                                                data.nUncompleteScore = uncompleteScore + 1;
                                            break;
                                        case (int)CCS_FlagPosType.Road:
                                            data.nUncompleteScore = uncompleteScore - 2;
                                            break;
                                    }
                                }
                                data.nTotalScore = data.nCompleteScore + data.nUncompleteScore;
                                indexDataList.Add(data);
                            }
                        }
                    }
                    //不放旗
                    IndexData data1 = new IndexData();
                    data1.placeBackTile = childs[i];
                    data1.nPlaceTileDir = tc.GetDirect();
                    // -1 marks the no-flag candidate, and the final step turns it into flag
                    // sequence -1.
                    data1.nPlaceFlagIndex = -1;
                    int score1 = 0;
                    int uncompleteScore1 = 0;
                    tc.CalcScoreFromFlagDataIntoList(null, flagColor, tilesMgr.GetFlagDataList(), true, out score1, out uncompleteScore1);
                    // The no-flag option gets +3 on a completing score, or +1 on its unfinished
                    // score otherwise. Example: score 0 and unfinished 2 total 3, beating a grass
                    // flag whose unfinished 6 drops to 1.
                    if (score1 != 0)
                    {
                        data1.nCompleteScore = score1 + 3;//完成分数 
                        data1.nUncompleteScore = uncompleteScore1; //额外的未完成分
                    }
                    else
                    {
                        data1.nCompleteScore = score1;
                        data1.nUncompleteScore = uncompleteScore1 + 1;
                    }
                    data1.nTotalScore = data1.nCompleteScore + data1.nUncompleteScore;
                    indexDataList.Add(data1);

                    // Advances to the next orientation. The final application resets rotation, so
                    // whatever rotation the search leaves behind does not matter.
                    tc.RotateTile();
                }
            }
        }

        //取值
        int maxScore = -999;
        int maxIndex = 0;
        // The first pass finds the best total. The second collects every index holding it, so
        // equal bests are picked at random.
        for (int i = 0; i < indexDataList.Count; i++)
        {
            if (indexDataList[i].nTotalScore > maxScore)
                maxScore = indexDataList[i].nTotalScore;
        }
        
        List<int> equalMaxTotalScoreIndexList = new List<int>();
        for (int i = 0; i < indexDataList.Count; i++)
        {
            if (indexDataList[i].nTotalScore == maxScore)
                equalMaxTotalScoreIndexList.Add(i);
        }

        // With no candidates, both lists are empty and Random.Range(0, 0) returns 0. maxIndex then
        // equals the count of 0, so the check below shows "Leave!" and stops.
        if (equalMaxTotalScoreIndexList.Count > 0)
        {
            int index = Random.Range(0, equalMaxTotalScoreIndexList.Count);
            maxIndex = equalMaxTotalScoreIndexList[index];
        }
        else
        {
            maxIndex = Random.Range(0, indexDataList.Count);
        }

        if (tilesMgr.NewTile)
        {
            var gameBottom = GameObject.Find("Canvas/GameBottom").GetComponent<CCS_GameBottomDlg>();
            if (maxIndex >= indexDataList.Count)
            {
                gameBottom.UpdateHintBG(true, "Leave!");
                return;
            }
            GameObject selectTile = indexDataList[maxIndex].placeBackTile;
            CCS_BackTileController btc = selectTile.GetComponent<CCS_BackTileController>();
            int dir = indexDataList[maxIndex].nPlaceTileDir;

            CCS_TileController tc = tilesMgr.NewTile.GetComponent<CCS_TileController>();
            int sequence = -1;
            // Stored flag indexes point into allFlagPosInfoList; placement takes that entry's
            // sequence, or -1 for no flag.
            if (indexDataList[maxIndex].nPlaceFlagIndex > -1)
                sequence = tc.allFlagPosInfoList[indexDataList[maxIndex].nPlaceFlagIndex].sequence;

            // The search left the tile at the last cell and rotation it tried. So the tile is
            // moved to the chosen cell, given its index, reset to its start rotation and then
            // turned to the recorded direction.
            tilesMgr.ResetNewTilePos(selectTile.transform.position);
            tc.SetIndex(btc.GetIndexX(), btc.GetIndexY());
            tc.ResetRotate();
            tc.Net_RotateTile(dir);
            // IDs of 0 or above place flag, border and tile with the looked-up colour and notify
            // the other players. The default -1 uses border colour 1 and advances the round
            // locally.
            if(aiUserID > -1)
            {
                tc.Net_PlaceFlag(sequence, flagColor);
                tc.PlaceBorder(nFlagColor);
                tc.ConfirmTile();

                //通知除AI外的玩家
                NetManager.Instance().netSendMsg.ccs.Send_GameRoundPrepareEnd(tc, aiUserID);
            }
            else
            {
                tc.Net_PlaceFlag(sequence, flagColor);
                tc.PlaceBorder(1);
                tc.ConfirmTile();

                tilesMgr.MoveCamera();
                // After confirming the tile, the camera is moved and last round's data is computed
                // before the next round starts.
                tilesMgr.CalcLastRoundData(false);
                tilesMgr.RoundStart();

                //按钮设置
                gameBottom.SetBtnsVisible(false, 0);
                gameBottom.ResetCountdownTime();
                // The displayed count is maxTileCount - 1 - tileIndex, for example a max of 72 and
                // a current index of 10 gives tileIndex 9 and shows 62.
                int tileIndex = tilesMgr.GetCurTileIndex() - 1;
                gameBottom.RefreshTileCount(tilesMgr.maxTileCount - 1 - tileIndex);
            }
        }
    }
}
