/*
 * Drives one tile on a grid: it rotates through a list of allowed orientations on click, manages
 * flag markers and the flag itself, and scores the connected feature a flag sits on. Each side of
 * a tile is split into three sub-edges. A side index plus the tile's quarter-turn direct gives the
 * world side, and that picks the neighbouring cell through CCS_TilesMgr.GetTile. Both placement
 * checks and scoring walk outward breadth-first: each frontier sub-edge is matched to the mirrored
 * sub-edge of the neighbour, that neighbour's same-type FlagPosInfo is recorded once, and its
 * remaining sub-edges form the next frontier. SetRelateTileInfo must run before RotateTile, and
 * InitAllFlagPosList must run before any walk, because the walks read every tile's
 * allFlagPosInfoList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCS_TileController : MonoBehaviour {

	/// <summary>
	/// Grid cell coordinates set by SetIndex; neighbours are found at x±1 or y±1 from these.
	/// </summary>
	int indexX;
	int indexY;
	/// <summary>
	/// Quarter turns (0..3) applied to the tile. The walks add it to a local side index to get the
	/// world side, so it must match the tile's real rotation.
	/// </summary>
	int direct;
	/// <summary>
	/// Placement marker created by AddCircle. ConfirmTile and RevertToPlaceMode toggle its sprite,
	/// so it must exist before either is called.
	/// </summary>
	GameObject circle;
	GameObject flag;
	/// <summary>
	/// One border object per placeable position, created by AddFlagBorder and destroyed together by
	/// DestroyFlagBorder.
	/// </summary>
	List<GameObject> flagBorderList;
	/// <summary>
	/// Running sum of degrees applied by RotateTile; ResetRotate and Init zero it.
	/// </summary>
	float fRotate;
	/// <summary>
	/// Candidate edge values copied in SetRelateTileInfo; each RotateTile press moves to the next
	/// one, wrapping around. Entries outside 0..3 would index past the tables in GetRotateValue.
	/// </summary>
	List<int> tileEdgeRotateList;
    int nEdgeRotateIndex;
    /// <summary>
    /// Direct reached by the previous RotateTile. The value -100, set by ResetRotate, marks that
    /// the next press is the first of a cycle.
    /// </summary>
    int nLastValue;
    /// <summary>
    /// Direction and edge of the related tile, given to SetRelateTileInfo; their sum mod 4 selects
    /// the table GetRotateValue reads.
    /// </summary>
    int relateTileDirect;
    int relateTileEdgeID;
    /// <summary>
    /// Stays -1 until SetTileID or SetRelateTileInfo assigns it. InitAllFlagPosList looks positions
    /// up by this id, and CalcCityScore checks it for bonus ids.
    /// </summary>
    int tileID = -1;
    /// <summary>
    /// Flag data of the flag standing on this tile. Scoring counts a tile's flag only when this
    /// object's position matches the visited position.
    /// </summary>
    CCS_FlagData placedFlagData;
    /// <summary>
    /// Every feature position of this tile, filled by InitAllFlagPosList. Neighbouring tiles read
    /// this list directly during their walks.
    /// </summary>
    public List<FlagPosInfo> allFlagPosInfoList;
    /// <summary>
    /// Set when the pointer leaves the collider and cleared on press, so a release only rotates if
    /// the pointer has not left the tile since the press.
    /// </summary>
    bool bMouseExit;

    void Awake () {
        Init();
	}

    /// <summary>
    /// Only lists that are still null are created, so repeated calls keep existing contents,
    /// including an assigned allFlagPosInfoList; fRotate is zeroed on every call.
    /// </summary>
    public void Init()
    {
		fRotate = 0.0f;
		if (tileEdgeRotateList == null)
		{
			tileEdgeRotateList = new List<int>();
		}

		if (flagBorderList == null)
		{
			flagBorderList = new List<GameObject>();
		}

        if (allFlagPosInfoList == null)
        {
            allFlagPosInfoList = new List<FlagPosInfo>();
        }
    }

	/// <summary>
	/// Restores the identity rotation and uses the -100 sentinel to put RotateTile back in
	/// first-press mode. The next press then starts the cycle from the candidate that needs no
	/// turn, if there is one.
	/// </summary>
	public void ResetRotate()
	{
		transform.rotation = Quaternion.Euler(Vector3.zero);
		nEdgeRotateIndex = 0;
        nLastValue = -100;
        fRotate = 0.0f;
    }

    private void OnMouseExit()
    {
        bMouseExit = true;
    }

    private void OnMouseDown()
    {
        bMouseExit = false;
    }

    void OnMouseUp()
    {
        // Guards run in order: network clickability, UI under the pointer, pointer having left the
        // tile, then tutorial gating. Any failing guard drops the release without rotating.
        if (CCS_Data.Instance().netControllClickable == false)
        {
            return;
        }

        if (CCS_Data.Instance().IsPointerOverUI())
        {
            return;
        }

        if (bMouseExit)
        {
            return;
        }

        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            // The click passes only when indexX is 0 or indexY is 1; for example, a tile at (2, 3)
            // returns here.
            if (indexX != 0 && indexY != 1)
            {
                return;
            }

            // With no tutorial object in the scene the click rotates without gating; otherwise
            // GoNextStep(5) has to accept it.
            GameObject tutorment = GameObject.Find("/Canvas/Tutorial");
            if (tutorment != null)
            {
                bool bRet = tutorment.GetComponent<CCS_Tutorial>().GoNextStep(5);
                if (bRet == false)
                {
                    return;
                }
            }
        } 

        RotateTile();
    }

    public void InitAllFlagPosList()
    {
        // Needs tileID set first. Placement checks and scoring on this tile and on its neighbours
        // read the list filled here.
        CCS_Data.Instance().tileInfoMgr.GetFlagPosByTileID(tileID, allFlagPosInfoList);
    }

    public int GetRotateCount()
    {
        return tileEdgeRotateList.Count;
    }

    /// <summary>
    /// Maps the current candidate edge to an absolute turn of -1..2 quarter turns. The related edge
    /// plus related direct, mod 4, picks a row, and the candidate indexes it. Example: a sum of 0
    /// with candidate 3 gives dir0[3] = -1. The candidate equal to (sum + 2) mod 4 gives 0 in every
    /// row.
    /// </summary>
    int GetRotateValue()
    {
        int iRet = 0;

        int[] dir0 = new int[] { 2, 1, 0, -1 };
        int[] dir1 = new int[] { -1, 2, 1, 0 };
        int[] dir2 = new int[] { 0, -1, 2, 1 };
        int[] dir3 = new int[] { 1, 0, -1, 2 };

        int nIndex = tileEdgeRotateList[nEdgeRotateIndex];
        int nSubID = (relateTileEdgeID + relateTileDirect) % 4;
        switch (nSubID)
        {
            case 0:
                iRet = dir0[nIndex];
                break;
            case 1:
                iRet = dir1[nIndex];
                break;
            case 2:
                iRet = dir2[nIndex];
                break;
            case 3:
                iRet = dir3[nIndex];
                break;
        }

        return iRet;
    }
    
    /// <summary>
    /// Each press turns the tile to the absolute orientation of the next candidate, applying only
    /// the difference from the previous one. On the first press after ResetRotate it starts at the
    /// candidate that needs no turn, with direct 0; if there is none, it turns to candidate 0. An
    /// empty candidate list leaves the tile untouched.
    /// </summary>
    public void RotateTile()
    {
        if (tileEdgeRotateList.Count > 0)
        {
            float nRtAngle = 0;
            if (nLastValue == -100)
            {
                bool bFind = false;

                // The searched entry is (nSubID + 2) mod 4, the one whose table value is 0; for
                // example, a sum of 1 searches for 3.
                int nSubID = (relateTileEdgeID + relateTileDirect) % 4;
                for (int i = 0; i < tileEdgeRotateList.Count; i++)
                {
                    switch (nSubID)
                    {
                        case 0:
                            bFind = tileEdgeRotateList[i] == 2;
                            break;
                        case 1:
                            bFind = tileEdgeRotateList[i] == 3;
                            break;
                        case 2:
                            bFind = tileEdgeRotateList[i] == 0;
                            break;
                        case 3:
                            bFind = tileEdgeRotateList[i] == 1;
                            break;
                    }

                    if (bFind)
                    {
                        nEdgeRotateIndex = i;
                        direct = 0;
                        break;
                    }
                }

                // No candidate fits without turning, so the tile turns straight to the value at
                // index 0, where ResetRotate left the index.
                if (!bFind)
                {
                    int nValue = GetRotateValue();
                    nRtAngle = nValue * 90;

                    // Adding 4 keeps the modulo non-negative: a value of -1 becomes direct 3.
                    direct = (nValue + 4) % 4;
                }
            }
            else
            {
                int nValue = GetRotateValue();
                // Turning by the difference keeps the total equal to nValue quarter turns mod 360.
                // Example: last direct 3 (value -1, total -90), next value 0 turns -270, reaching
                // -360, the same as 0.
                nRtAngle = (nValue - nLastValue) * 90;

                direct = (nValue + 4) % 4;
            }

            transform.Rotate(Vector3.forward * nRtAngle, Space.World);
            fRotate += nRtAngle;

            // Stored as direct (0..3) rather than the raw value; the difference above still works
            // because whole turns cancel out.
            nLastValue = direct;

            // Advances after use, so the next press uses the next candidate and wraps to 0 after
            // the last.
            nEdgeRotateIndex++;
            if (nEdgeRotateIndex >= tileEdgeRotateList.Count)
            {
                nEdgeRotateIndex = 0;
            }
        }
    }

    /// <summary>
    /// Locks the tile after placement. Without its collider the tile receives no further mouse
    /// events. The circle must exist through AddCircle, or this call throws.
    /// </summary>
    public void ConfirmTile()
	{
		circle.GetComponent<SpriteRenderer>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        this.enabled = false;
    }

    /// <summary>
    /// Undoes ConfirmTile, making the marker visible and the tile clickable again.
    /// </summary>
    public void RevertToPlaceMode()
    {
        circle.GetComponent<SpriteRenderer>().enabled = true;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        this.enabled = true;
    }

    public void AddCircle()
	{
		// The marker is created only once; later calls do nothing while the field holds it. A
		// CCS_TilesMgr is required on a parent.
		if (circle != null)
		{
			return;
		}

		var tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
		circle = Object.Instantiate(tilesMgr.circle_Prefab);
		circle.transform.parent = this.gameObject.transform;
		circle.transform.localPosition = Vector3.zero;
	}

	public void DestroyCircle()
	{
		if (circle != null)
		{
			Object.Destroy(circle);
		}
	}

	/// <summary>
	/// Appends to the caller's list the indices of positions where a flag could go, and returns
	/// that same list. Unlike AddAllFlagBorders, it does not skip type 5 positions.
	/// </summary>
	public List<int> GetAllSuitFlagBorderIndex(List<int> indexList)
	{
		for (int k = 0; k < allFlagPosInfoList.Count; k++)
		{
            CCS_FlagData flagData;
			bool bPlaceable = IsFlagPlaceable(allFlagPosInfoList[k], out flagData);
            if (bPlaceable)
            {
                indexList.Add(k);
            }
		}
		return indexList;
	}

	/// <summary>
	/// Shows a border on every placeable position except type 5, each carrying the CCS_FlagData
	/// built by IsFlagPlaceable; returns whether any border was added.
	/// </summary>
	public bool AddAllFlagBorders()
	{
        CCS_FlagData flagData;
        bool bRet = false;
		for (int k = 0; k < allFlagPosInfoList.Count; k++)
		{
            if (allFlagPosInfoList[k].type == 5)
            {
                continue;
            }

			bool bPlaceable = IsFlagPlaceable(allFlagPosInfoList[k], out flagData);
			if (bPlaceable)
			{
				AddFlagBorder(allFlagPosInfoList[k], flagData);
				bRet = true;
			}
        }
        return bRet;
	}

	private void AddFlagBorder(FlagPosInfo flagPos, CCS_FlagData flagData)
	{
		var borderGo = GameObject.Instantiate(this.gameObject.GetComponentInParent<CCS_TilesMgr>().flagBorder_Prefab);
		borderGo.transform.parent = this.transform;
		// Position data is scaled by 0.01 into local units and offset -1 on local z; sortingOrder
		// 2 draws the border above renderers with a lower order in its layer.
		borderGo.transform.localPosition = new Vector3(flagPos.pos.x * 0.01f, flagPos.pos.y * 0.01f, -1.0f);
		borderGo.GetComponent<SpriteRenderer>().sortingOrder = 2;
		// PlaceFlag reads this data back from the clicked border, so the result of the placement
		// walk travels with the border object.
		borderGo.GetComponent<CCS_FlagBorderController>().flagData = flagData;
		flagBorderList.Add(borderGo);
	}

	public void DestroyFlagBorder()
	{
		var iter = flagBorderList.GetEnumerator();
		while (iter.MoveNext())
		{
			GameObject.Destroy(iter.Current);
		}
		flagBorderList.Clear();
	}

	public void DestroyFlag()
	{
		// Clears placedFlagData together with the flag object, so UpdateFlagDataList and the
		// scoring counts stop including this tile.
		if (flag != null)
		{
			Object.Destroy(flag);
			flag = null;
            placedFlagData = null;
		}
	}

    /// <summary>
    /// Puts this tile's flag on the clicked border. An existing flag object is reused, so a second
    /// click moves it instead of adding another. The colour comes from the current player; colours
    /// outside the five listed fall back to prefab 0.
    /// </summary>
    public void PlaceFlag(Transform flagBorderTranform) {
		if (flag == null)
        {
			var tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
			if (CCS_Data.Instance().curPlayer != null)
            {
                int nIndex = 0;
                switch (CCS_Data.Instance().curPlayer.flagColor)
                {
                    case CCS_FlagColor.Blue:
                        nIndex = 0;break;
                    case CCS_FlagColor.Purple:
                        nIndex = 1;break;
                    case CCS_FlagColor.Red:
                        nIndex = 2; break;
                    case CCS_FlagColor.Yellow:
                        nIndex = 3; break;
                    case CCS_FlagColor.Green:
                        nIndex = 4; break;
                }
				flag = Object.Instantiate(tilesMgr.flag_Prefab[nIndex]);
            }
		}

		flag.transform.parent = this.transform;
		flag.transform.localPosition = flagBorderTranform.localPosition;
        flag.transform.localRotation = flagBorderTranform.localRotation;

        // placedFlagData becomes the border's own CCS_FlagData object, so the colour written below
        // also changes the border's data.
        placedFlagData = flagBorderTranform.gameObject.GetComponent<CCS_FlagBorderController>().flagData;
        if (CCS_Data.Instance().curPlayer != null)
        {
            placedFlagData.flagColor = CCS_Data.Instance().curPlayer.flagColor;
        }
	}

	public void SetRelateTileInfo(int oTileID, int rTileID, int rTileEdgeID, int rTileDirect, List<int> rTileEdgeList)
	{
        // The candidate edges are copied, so later changes to the caller's list do not affect
        // rotation, and ResetRotate makes the next press start a fresh cycle.
        tileID = oTileID;
		relateTileEdgeID = rTileEdgeID;
        relateTileDirect = rTileDirect;

		tileEdgeRotateList.Clear();
		for (int i = 0; i < rTileEdgeList.Count; i++)
		{
			tileEdgeRotateList.Add(rTileEdgeList[i]);
		}

		ResetRotate();
	}

	public void SetIndex(int x, int y)
	{
		indexX = x;
		indexY = y;
	}

    public void SetTileID(int nTileID)
    {
        tileID = nTileID;
    }

    public int GetTileID()
    {
        return tileID;
    }

	public int GetIndexX()
	{
		return indexX;
	}

	public int GetIndexY()
	{
		return indexY;
	}

	public int GetDirect()
	{
		return direct;
	}

	public GameObject GetFlag()
	{
		return flag;
	}

	/// <summary>
	/// Decides whether a flag may stand on a position by walking its same-type feature across
	/// neighbouring tiles. It fails as soon as a reached position holds a flag or a neighbour lacks
	/// the matching feature. The visited list, seeded with this position, stops loops, and an empty
	/// sub-edge list passes at once. This tile's own position is not checked for occupancy.
	/// flagData is filled either way.
	/// </summary>
	private bool IsFlagPlaceable(FlagPosInfo flagPosInfo, out CCS_FlagData flagData)
	{
        flagData = new CCS_FlagData();
        flagData.tileFlagData = new CCS_TileFlagData();
        flagData.tileFlagData.tc = this;
        flagData.tileFlagData.flagPosInfo = flagPosInfo;

        List<CCS_TileController> tileControllerList = new List<CCS_TileController>();
        List<int> subEdgeList = new List<int>();
        List<int> grassEdgeTypeList = new List<int>();
        for (int i = 0; i < flagPosInfo.subEdgeList.Count; i++)
        {
            tileControllerList.Add(this);
            subEdgeList.Add(flagPosInfo.subEdgeList[i]);
            if (flagPosInfo.type == 2)
            {
                grassEdgeTypeList.Add(flagPosInfo.grassEdgeTypeList[i]);
            }
        }

        List<CCS_TileController> nextTileControllerList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();
        List<int> nextGrassEdgeTypeList = new List<int>();
        List<CCS_TileFlagData> recordAllTileFlagDataList = new List<CCS_TileFlagData>();
        recordAllTileFlagDataList.Add(flagData.tileFlagData);

        while (subEdgeList.Count > 0)
        {
            // Every frontier entry must pass; each check appends the next frontier to the next*
            // lists.
            for (int i = 0; i < subEdgeList.Count; i++)
            {
                bool bRet = CheckFlagPosPlaceable(tileControllerList[i], subEdgeList[i], flagPosInfo.type, recordAllTileFlagDataList,
                    nextTileControllerList, nextSubEdgeList, nextGrassEdgeTypeList);
                if (bRet == false)
                {
                    return false;
                }
            }

            // Swaps the next frontier in and clears the next* lists; the walk ends once a round
            // queues nothing new.
            tileControllerList.Clear();
            subEdgeList.Clear();
            grassEdgeTypeList.Clear();
            for (int i = 0; i < nextTileControllerList.Count; i++)
            {
                tileControllerList.Add(nextTileControllerList[i]);
                subEdgeList.Add(nextSubEdgeList[i]);
                if (flagPosInfo.type == 2)
                {
                    grassEdgeTypeList.Add(nextGrassEdgeTypeList[i]);
                }
            }

            nextTileControllerList.Clear();
            nextSubEdgeList.Clear();
            nextGrassEdgeTypeList.Clear();
        }

		return true;
	}

    /// <summary>
    /// One step of the placement walk. It finds the cell across the sub-edge and looks for a
    /// same-type position on the mirrored sub-edge there. A missing tile passes as an open edge. A
    /// new unoccupied match passes and queues its continuing sub-edges. An occupied match, or no
    /// match at all, fails.
    /// </summary>
    private bool CheckFlagPosPlaceable(CCS_TileController tc, int subEdge, int subEdgeType, List<CCS_TileFlagData> recordAllTileFlagDataList,
        List<CCS_TileController> nextTcList, List<int> nextSubEdgeList, List<int> nextGrassEdgeTypeList)
    {
        //跳过屋內
        if (subEdge >= 12)
        {
            return true;
        }

        CCS_TilesMgr tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
        // World side: 0 steps to x-1, 1 to y-1, 2 to x+1, 3 to y+1. Example: sub-edge 4 (side 1)
        // on a tile with direct 2 gives (1+2)%4 = 3, the y+1 cell.
        int dir = ((subEdge / 3) + tc.GetDirect()) % 4;
        int x = tc.GetIndexX();
        int y = tc.GetIndexY();

        if (dir == 0)
        {
            x -= 1;
        }
        else if (dir == 1)
        {
            y -= 1;
        }
        else if (dir == 2)
        {
            x += 1;
        }
        else if (dir == 3)
        {
            y += 1;
        }

        CCS_TileController tc2 = tilesMgr.GetTile(x, y);
        if (tc2 != null)
        {
            // 寻找subEdge所在边(左边、上边、右边、下边)
            int edgeID = -1;
            // Computes (dir + 2 - neighbour direct) mod 4, the facing side in the neighbour's own
            // frame; the 6 and 8 keep the left operand non-negative for any direct up to 3.
            // Example: dir 2 with neighbour direct 1 gives (6-2-1)%4 = 3.
            switch (dir)
            {
                case 0:
                case 2:
                    edgeID = (6 - dir - tc2.GetDirect()) % 4;
                    break;
                case 1:
                case 3:
                    edgeID = (8 - dir - tc2.GetDirect()) % 4;
                    break;
            }

            // 左边是 0, 1, 2
            // 上边是 3, 4, 5
            // 右边是 6, 7, 8
            // 下边是 9, 10, 11
            int targetSubEdge = (3 * edgeID) + (2 - subEdge % 3);

            // The target mirrors the position along the shared side (0↔2, 1 stays), since the two
            // tiles run along it in opposite directions. Example: sub-edge 6 facing an unrotated
            // x+1 neighbour gives edgeID (6-2-0)%4 = 0 and target 0 + (2-0) = 2.
            List<int> nextSubEdgeList2 = new List<int>();
            List<int> nextGrassEdgeTypeList2 = new List<int>();
            int index = GetFlagPosRemainSubEdgeList(subEdgeType, targetSubEdge, tc2.allFlagPosInfoList, nextSubEdgeList2, nextGrassEdgeTypeList2);
            if (index >= 0)
            {
                FlagPosInfo flagPosInfo = tc2.allFlagPosInfoList[index];
                // A position already visited in this walk passes without being queued again, which
                // ends cycles around a ring of tiles.
                for (int i = 0; i < recordAllTileFlagDataList.Count; i++)
                {
                    if (recordAllTileFlagDataList[i].tc == tc2 && recordAllTileFlagDataList[i].flagPosInfo == flagPosInfo)
                    {
                        return true;
                    }
                }

                // A flag on any reached part of the feature blocks placement.
                if (tilesMgr.IsTileFlagOccupied(tc2, flagPosInfo))
                {
                    return false;
                }

                CCS_TileFlagData recordTfd = new CCS_TileFlagData();
                recordTfd.tc = tc2;
                recordTfd.flagPosInfo = flagPosInfo;
                recordAllTileFlagDataList.Add(recordTfd);

                for (int i = 0; i < nextSubEdgeList2.Count; i++)
                {
                    nextTcList.Add(tc2);
                    nextSubEdgeList.Add(nextSubEdgeList2[i]);
                    if (subEdgeType == 2)
                    {
                        nextGrassEdgeTypeList.Add(nextGrassEdgeTypeList2[i]);
                    }
                }
                return true;
            }

            // The neighbour exists but has no same-type position on the facing sub-edge.
            return false;
        }

        // There is no tile in that cell yet, and an open edge does not block placement.
        return true;
    }

    /// <summary>
    /// Returns the index of the first position of the given type that contains the sub-edge, or -1;
    /// it collects no sub-edges.
    /// </summary>
    int GetFlagPosIndex(int type, int targetSubEdge, List<FlagPosInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].type == type)
            {
                for (int j = 0; j < list[i].subEdgeList.Count; j++)
                {
                    if (list[i].subEdgeList[j] == targetSubEdge)
                    {
                        return i;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Finds a position of the given type containing the entered sub-edge and appends the sub-edges
    /// through which its feature continues, for the caller to queue. break only leaves the inner
    /// loop, so each matching position appends its sub-edges and the last match's index is
    /// returned; -1 means no match.
    /// </summary>
    int GetFlagPosRemainSubEdgeList(int type, int targetSubEdge, List<FlagPosInfo> list, List<int> subEdgeList, List<int> grassEdgeTypeList)
    {
        int retIndex = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].type == type)
            {
                for (int j = 0; j < list[i].subEdgeList.Count; j++)
                {
                    if (list[i].subEdgeList[j] == targetSubEdge)
                    {
                        retIndex = i;
                        //只有草地包含两个以上的item，有特殊用处
                        if (type == 2)
                        {
                            // Kind 0 grass sub-edges are all queued except the entered one. Kind 1
                            // sub-edges are queued at most once per side and never on the entered
                            // side. Example: entering at 4 with kind 1 sub-edges 3, 6 and 7 queues
                            // only 6.
                            List<int> nGrassIDList = new List<int>();
                            for (int m = 0; m < list[i].subEdgeList.Count; m++)
                            {
                                if (list[i].grassEdgeTypeList[m] == 0)
                                {
                                    if (m != j)
                                    {
                                        subEdgeList.Add(list[i].subEdgeList[m]);
                                        grassEdgeTypeList.Add(0);
                                    }
                                }
                                else if (list[i].grassEdgeTypeList[m] == 1)
                                {
                                    if (list[i].subEdgeList[m] / 3 != list[i].subEdgeList[j] / 3 && !nGrassIDList.Contains(list[i].subEdgeList[m] / 3))
                                    {
                                        subEdgeList.Add(list[i].subEdgeList[m]);
                                        grassEdgeTypeList.Add(1);
                                        nGrassIDList.Add(list[i].subEdgeList[m] / 3);
                                    }
                                }
                            }
                        }
                        else if (type == 3)
                        {
                            // For type 3, every other sub-edge of the position continues the
                            // feature.
                            for (int m = 0; m < list[i].subEdgeList.Count; m++)
                            {
                                if (m != j)
                                {
                                    subEdgeList.Add(list[i].subEdgeList[m]);
                                }
                            }
                        }
                        else if (type == 4)
                        {
                            // For type 4, one sub-edge per side is queued, skipping the entered
                            // side. Example: entering at 1 with sub-edges 0 to 5 queues only 3.
                            List<int> nCityIDList = new List<int>();
                            for (int m = 0; m < list[i].subEdgeList.Count; m++)
                            {
                                if (list[i].subEdgeList[m] / 3 != list[i].subEdgeList[j] / 3 && !nCityIDList.Contains(list[i].subEdgeList[m] / 3))
                                {
                                    subEdgeList.Add(list[i].subEdgeList[m]);
                                    nCityIDList.Add(list[i].subEdgeList[m] / 3);
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }

        return retIndex;
    }

    /// <summary>
    /// Estimates a player's score for AI use. It adds the preplaced flag, whatever its colour, and
    /// every listed flag of colour fc, sorting each into the complete or the incomplete total. AI
    /// mode leaves scoreStatus alone, but each walk still refills flagData.tileList, and temple
    /// scoring still writes flagData.score.
    /// </summary>
    public void CalcScoreFromFlagDataIntoList(CCS_FlagData preplacedFlagData, CCS_FlagColor fc, List<CCS_FlagData> flagDataList, bool bFinalRound, out int nCompleteScore, out int nUnCompleteScore)
    {
        nCompleteScore = 0;
        nUnCompleteScore = 0;

        //预放置的is not null
        if (null != preplacedFlagData)
        {
            bool bFlagDataComplete;
            int nFlagDataScore = GetScoreFromFlagData(preplacedFlagData, bFinalRound, out bFlagDataComplete, true);
            if (bFlagDataComplete)
            {
                nCompleteScore = nCompleteScore + nFlagDataScore;
            }
            else
            {
                nUnCompleteScore = nUnCompleteScore + nFlagDataScore;
            }
        }

        for (int i = flagDataList.Count - 1; i >= 0; --i)
        {
            //颜色要匹配才计算
            if (flagDataList[i].flagColor == fc)
            {
                bool bFlagDataComplete;
                int nFlagDataScore = GetScoreFromFlagData(flagDataList[i], bFinalRound, out bFlagDataComplete, true);
                if (bFlagDataComplete)
                {
                    nCompleteScore = nCompleteScore + nFlagDataScore;
                }
                else
                {
                    nUnCompleteScore = nUnCompleteScore + nFlagDataScore;
                }
            }
        }
    }

    public void UpdateFlagDataList(List<CCS_FlagData> flagDataList)
    {
        // Adds this tile's flag data only while a flag object exists, letting the caller gather
        // live flags tile by tile.
        if (flag != null && null != placedFlagData)
        {
            flagDataList.Add(placedFlagData);
        }
    }

    /// <summary>
    /// Removes every flag that scored or completed, and in the final round every flag. Indices are
    /// collected from the end backwards, so removing them in that order never shifts one still to
    /// be removed.
    /// </summary>
    public void UpdateFlagDataScore(List<CCS_FlagData> flagDataList, bool bFinalRound) {
        List<int> delList = new List<int>();
        for (int i = flagDataList.Count - 1; i >= 0; --i){
            //出现即得分，算一次即可
            if (UpdateAllFlagScore(flagDataList[i], bFinalRound)){
                delList.Add(i);
            }
        }

        var dataMgr = CCS_Data.Instance();
        // A non-empty recordDataList switches to replay handling, where scores apply and flags
        // vanish immediately instead of being queued for AnimFlagFly.
        bool bInReplayMode = dataMgr.recordDataList.Count > 0;

        var tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
        // Cleared first, so only this call's removals get animated.
        tilesMgr.needDelFlagDataList.Clear();

        for (int i = 0; i < delList.Count; ++i)
        {
            int index = delList[i];
            CCS_FlagData flagData = flagDataList[index];

            if (!bInReplayMode)
            {
                tilesMgr.needDelFlagDataList.Add(flagData);
            }
            else
            {
                tilesMgr.RefreshUIPlayerScore(flagData.flagColor, flagData.score);
                flagData.tileFlagData.tc.DestroyFlag();
            }

            flagDataList.RemoveAt(index);
        }

        if (!bInReplayMode)
        {
            tilesMgr.AnimFlagFly(bFinalRound);
        }
    }
	
	/// <summary>
	/// True when the flag scored above zero, its feature is complete, or it is the final round. |
	/// evaluates every operand, and the scoring call runs first, so bComplete is set before it is
	/// read.
	/// </summary>
	bool UpdateAllFlagScore(CCS_FlagData flagData, bool bFinalRound) {
        bool bComplete = false;
        return flagData != null && (GetScoreFromFlagData(flagData, bFinalRound, out bComplete) > 0 | bComplete | bFinalRound);
    }

    public int GetScoreFromFlagData(CCS_FlagData flagData, bool bFinalRound, out bool bComplete, bool bInAICalcMode = false)
    {
        // Once scoreStatus has left None, the cached score is returned and the feature counts as
        // complete.
        if (flagData.scoreStatus != CCS_ScoreStatus.None)
        {
            bComplete = true;
            return flagData.score;
        }

        CCS_TileController tc = flagData.tileFlagData.tc;
        List<CCS_TileController> tileControllerList = flagData.tileList;
        // The walk refills this flag's own tileList, which CalcScoreForAllTileFlagData later
        // copies to co-owners.
        tileControllerList.Clear();
        bComplete = false;

        int type = flagData.tileFlagData.flagPosInfo.type;
        switch (type)
        {
            case 1: //神殿
                tc.GetScoreFromTemple(tileControllerList);
                // Complete means this tile and all eight surrounding cells hold tiles. Example:
                // six of nine present scores 0 mid-game and 6 in the final round.
                bComplete = tileControllerList.Count == 9;
                int templeScore = 0;
                if (bComplete)
                {
                    templeScore = 9;
                }
                else if (bFinalRound)
                {
                    templeScore = tileControllerList.Count;
                }
                flagData.score = templeScore;
                return templeScore;

            case 2: //草地
                if (bFinalRound)
                {
                    // Grass scores only in the final round; otherwise it falls through to return 0
                    // with bComplete false.
                    return tc.GetScoreFromGrass(flagData, bInAICalcMode);
                }
                break;

            case 3: //道路

                List<CCS_TileFlagData> recordAllTileFlagDataList = new List<CCS_TileFlagData>();
                bComplete = tc.GetCompleteFromRoad(flagData.tileFlagData, tileControllerList, recordAllTileFlagDataList, bFinalRound);
                int roadScore = 0;
                // When complete or in the final round, a road scores one point per distinct tile
                // visited. An unfinished road mid-game scores 0, and CalcScoreForAllTileFlagData
                // then returns 0 without touching any flag.
                if (bComplete)
                {
                    roadScore = tileControllerList.Count;
                }
                else if (bFinalRound)
                {
                    roadScore = tileControllerList.Count;
                }

                roadScore = CalcScoreForAllTileFlagData(flagData, recordAllTileFlagDataList, roadScore, bInAICalcMode);
                return roadScore;

            case 4: //城市

                recordAllTileFlagDataList = new List<CCS_TileFlagData>();
                bComplete = tc.GetCompleteFromCity(flagData.tileFlagData, tileControllerList, recordAllTileFlagDataList, bFinalRound);
                // Example: three tiles, one with a bonus id, give a unit of 4, which scores 8 when
                // complete, 4 in the final round, and 0 otherwise.
                int cityUnitScore = CalcCityScore(tileControllerList);
                int cityScore = 0;
                if (bComplete)
                {
                    cityScore = 2 * cityUnitScore;
                }
                else if (bFinalRound)
                {
                    cityScore = cityUnitScore;
                }
                cityScore = CalcScoreForAllTileFlagData(flagData, recordAllTileFlagDataList, cityScore, bInAICalcMode);
                return cityScore;

            default:break;
        }

        return 0;
    }

    /// <summary>
    /// Walks the whole grass region in final-round mode, so open edges do not stop it, and scores 3
    /// for each entry of the manager's cityCompleteTileList that touches the region. Two bordering
    /// complete cities give 6. The visited tiles stay in a local list, so flagData.tileList keeps
    /// the state the caller left it in.
    /// </summary>
    int GetScoreFromGrass(CCS_FlagData flagData, bool bInAICalcMode)
    {
        List<CCS_TileController> tileControllerList = new List<CCS_TileController>();
        List<CCS_TileFlagData> recordAllTileFlagDataList = new List<CCS_TileFlagData>();
        flagData.tileFlagData.tc.GetCompleteFromGrass(flagData.tileFlagData, tileControllerList, recordAllTileFlagDataList, true);
        var tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
        int nCnt = 0;
        {
            int nCount = tilesMgr.cityCompleteTileList.Count;
            for (int i = 0; i < nCount; i++)
            {
                List<CCS_TileFlagData> tileFlagDataList = tilesMgr.cityCompleteTileList[i];
                bool bCompleteCity = IsCompleteCityTileInList(tileFlagDataList, recordAllTileFlagDataList);
                if (bCompleteCity)
                {
                    nCnt++;
                }
            }
        }
        int grassScore = 3 * nCnt;
        grassScore = CalcScoreForAllTileFlagData(flagData, recordAllTileFlagDataList, grassScore, bInAICalcMode);
        return grassScore;
    }

    /// <summary>
    /// Decides which colours own the feature. It counts flags on the visited positions only where a
    /// tile's placedFlagData sits on that exact position and the colour index is below 5. The
    /// highest count wins, and tied colours share the win. A score of zero or less returns 0 and
    /// writes nothing.
    /// </summary>
    int CalcScoreForAllTileFlagData(CCS_FlagData flagData, List<CCS_TileFlagData> recordAllTileFlagDataList, int score, bool bInAICalcMode)
    {
        if (score <= 0)
        {
            return 0;
        }

        //预留flagColor数量（最多5种颜色）
        int[] nArrFlagColorCnt = new int[8];
        CCS_FlagData tempData = null;

        int nFlagColorTempIndex = 0;
        int nMaxFlagColorOccupiedCount = 0;
        for (int i = 0; i < recordAllTileFlagDataList.Count; i++)
        {
            tempData = recordAllTileFlagDataList[i].tc.placedFlagData;
            if (tempData == null || (int)tempData.flagColor >= 5 || recordAllTileFlagDataList[i].flagPosInfo != tempData.tileFlagData.flagPosInfo)
            {
                continue;
            }

            nFlagColorTempIndex = (int)tempData.flagColor;
            nArrFlagColorCnt[nFlagColorTempIndex]++;
            if (nMaxFlagColorOccupiedCount < nArrFlagColorCnt[nFlagColorTempIndex])
            {
                nMaxFlagColorOccupiedCount = nArrFlagColorCnt[nFlagColorTempIndex];
            }
        }

        // AI mode only reports whether this flag's colour is among the winners. A flag not yet
        // placed on a tile is not counted: with no flags in the region, a max of 0 equals its
        // count of 0 and it gets the full score, but with one red flag present a blue candidate
        // gets 0.
        if (bInAICalcMode)
        {
            nFlagColorTempIndex = (int)(flagData.flagColor);
            if (nMaxFlagColorOccupiedCount == nArrFlagColorCnt[nFlagColorTempIndex]){
                return score;
            }
            return 0;
        }

        // Example: with blue, blue and red flags the max is 2. Calling for a blue flag pays that
        // flag, marks the other blue Complete without setting its score, and marks red UnComplete
        // with 0. If this colour does not win, nothing is written and flagData.score is returned
        // as it stands.
        nFlagColorTempIndex = (int)(flagData.flagColor);
        if (nMaxFlagColorOccupiedCount == nArrFlagColorCnt[nFlagColorTempIndex])
        {
            //重新归0
            int[] nArrFlagColorCnt1 = new int[8];
            flagData.scoreStatus = CCS_ScoreStatus.Complete;
            flagData.score = score;
            nArrFlagColorCnt1[nFlagColorTempIndex]++;

            for (int i = 0; i < recordAllTileFlagDataList.Count; i++)
            {
                tempData = recordAllTileFlagDataList[i].tc.placedFlagData;
                if (tempData == null || (int)tempData.flagColor >= 5 || recordAllTileFlagDataList[i].flagPosInfo != tempData.tileFlagData.flagPosInfo)
                {
                    continue;
                }
                if (flagData == tempData)
                {
                    continue;
                }

                nFlagColorTempIndex = (int)(tempData.flagColor);
                if (nMaxFlagColorOccupiedCount == nArrFlagColorCnt[nFlagColorTempIndex])
                {
                    tempData.scoreStatus = CCS_ScoreStatus.Complete;
                    if (nArrFlagColorCnt1[nFlagColorTempIndex] == 0)
                    {
                        nArrFlagColorCnt1[nFlagColorTempIndex]++;
                        tempData.score = score;
                    }
                }
                else
                {
                    tempData.scoreStatus = CCS_ScoreStatus.UnComplete;
                    tempData.score = 0;
                }

                // Each other flag on the feature gets a copy of this flag's tile list, so their
                // records describe the same feature.
                tempData.tileList.Clear();
                for (int j = 0; j < flagData.tileList.Count; ++j)
                {
                    tempData.tileList.Add(flagData.tileList[j]);
                }
            }
        }

        return flagData.score;
    }

    /// <summary>
    /// True when a complete city, given as tile/position pairs, touches the grass region. On a tile
    /// present in both lists, a city position with more than one sub-edge must share a sub-edge
    /// from its cityOwnGrassSubEdgeList with the grass position there. City positions with a single
    /// sub-edge never count.
    /// </summary>
    bool IsCompleteCityTileInList(List<CCS_TileFlagData> tfdList, List<CCS_TileFlagData> grassTileList)
    {
        for (int i = 0; i < tfdList.Count; ++i)
        {
            for (int j = 0; j < grassTileList.Count; j++)
            {
                if (tfdList[i].tc == grassTileList[j].tc)
                {
                    if (tfdList[i].flagPosInfo.subEdgeList.Count <= 1)
                    {
                        continue;
                    }
                    for (int m = 0; m < tfdList[i].flagPosInfo.cityOwnGrassSubEdgeList.Count; m++)
                    {
                        int grassEdgeTypeHas = tfdList[i].flagPosInfo.cityOwnGrassSubEdgeList[m];
                        bool bExist = grassTileList[j].flagPosInfo.subEdgeList.Contains(grassEdgeTypeHas);
                        if (bExist)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public void UpdateCompleteCityList(List<List<CCS_TileFlagData>> cityCompleteTileList)
    {
        // Adds each complete city reached from this tile's type 4 positions to the given list, as
        // the visited tile/position pairs. Only positions with tileID 8 are checked against
        // existing entries via CompareCityList before being added; the others are added directly.
        for(int i = 0; i < allFlagPosInfoList.Count; i++)
        {
            FlagPosInfo flagPosInfo = allFlagPosInfoList[i];
            if (flagPosInfo.type != 4)
            {
                continue;
            }

            List<CCS_TileController> tileList = new List<CCS_TileController>();
            List<CCS_TileFlagData> recordAllTileFlagDataList = new List<CCS_TileFlagData>();
            CCS_TileFlagData tfd = new CCS_TileFlagData();
            tfd.tc = this;
            tfd.flagPosInfo = flagPosInfo;
            bool bComplete = GetCompleteFromCity(tfd, tileList, recordAllTileFlagDataList, false);
            if (bComplete)
            {
                //city 8
                if (flagPosInfo.tileID == 8)
                {
                    bool bRepeat = false;
                    for (int j = 0; j < cityCompleteTileList.Count; j++)
                    {
                        if (CompareCityList(cityCompleteTileList[j], recordAllTileFlagDataList))
                        {
                            bRepeat = true;
                            break;
                        }
                    }

                    if (!bRepeat)
                    {
                        cityCompleteTileList.Add(recordAllTileFlagDataList);
                    }
                }
                else
                {
                    cityCompleteTileList.Add(recordAllTileFlagDataList);
                }
            }
        }
    }

    void DebugPrintCompleteCity(int index, int x, int y, List<CCS_TileFlagData> srcList, List<CCS_TileFlagData> destList)
    {
        // Logs the tile coordinates of both lists, but only when the given coordinates are this
        // tile's own.
        if (indexX == x && indexY == y)
        {
            string s = string.Format(">> [{0}] ", index);
            for (int i = 0; i < srcList.Count; i++)
            {
                s += string.Format("[{0},{1}] ", srcList[i].tc.indexX, srcList[i].tc.indexY);
            }

            s += "\n-- ";
            for (int i = 0; i < destList.Count; i++)
            {
                s += string.Format("[{0},{1}] ", destList[i].tc.indexX, destList[i].tc.indexY);
            }

            Debug.Log(s);
        }
    }

    bool CompareCityList(List<CCS_TileFlagData> srcList, List<CCS_TileFlagData> destList)
    {
        // The lists are equal when their lengths match and every source tile appears somewhere in
        // the destination. Positions are not compared, and a repeated source tile can match the
        // same destination entry.
        if (srcList.Count != destList.Count)
        {
            return false;
        }

        int nMatchCount = 0;
        for (int i = 0; i < srcList.Count; ++i)
        {
            for (int j = 0; j < destList.Count; ++j)
            {
                if (srcList[i].tc == destList[j].tc)
                {
                    nMatchCount++;
                    break;
                }
            }
        }

        return (nMatchCount == srcList.Count);
    }

    int CalcCityScore(List<CCS_TileController> tileList)
    {
        // One point per tile, plus one extra for each tile whose id is in the listed set. Example:
        // tiles with ids 5, 3 and 7 give 3 + 1 = 4.
        int cityScore = 0;
        for (int i = 0; i < tileList.Count; i++)
        {
            int nTileID = tileList[i].tileID;
            if (nTileID == 2 || nTileID == 5 ||
                nTileID == 12 || nTileID == 14 ||
                nTileID == 16 || nTileID == 18)
            {
                cityScore += 1;
            }
        }
        cityScore += tileList.Count;

        return cityScore;
    }

    void GetScoreFromTemple(List<CCS_TileController> tileList)
    {
        // Adds this tile, then each of the eight surrounding cells that holds a tile, so the list
        // ends with at most nine entries.
        tileList.Add(this);

        CCS_TilesMgr tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
        for (int i = 0; i < 8; i++)
        {
            int targetX = indexX;
            int targetY = indexY;
            switch (i)
            {
                case 0: 
                    targetX--; 
                    targetY++; 
                    break;
                case 1: 
                    targetX--; 
                    break;
                case 2: 
                    targetX--; 
                    targetY--; 
                    break;
                case 3: 
                    targetY--; 
                    break;
                case 4: 
                    targetX++; 
                    targetY--;
                    break;
                case 5: 
                    targetX++; 
                    break;
                case 6: 
                    targetX++; 
                    targetY++; 
                    break;
                case 7: 
                    targetY++; 
                    break;
                default: break;
            }

            CCS_TileController tc = tilesMgr.GetTile(targetX, targetY);
            if (tc!= null)
            {
                tileList.Add(tc);
            }
        }
    }

    /// <summary>
    /// Breadth-first walk of a grass region from one position, recording visited positions and
    /// distinct tiles. Outside the final round it returns false at the first open or mismatched
    /// edge; in the final round it continues across everything reachable and only reports that the
    /// region is incomplete.
    /// </summary>
    bool GetCompleteFromGrass(CCS_TileFlagData tfd, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, bool bFinalRound)
    {
        List<int> edgeList = tfd.flagPosInfo.subEdgeList;
        List<int> grassEdgeTypeList = tfd.flagPosInfo.grassEdgeTypeList;
        int type = tfd.flagPosInfo.type;

        CCS_TileController tc;
        List<CCS_TileController> tileControllerList = new List<CCS_TileController>();
        List<int> subEdgeList = new List<int>();
        List<int> nextGrassEdgeTypeList = new List<int>();
        for (int i = 0; i < edgeList.Count; i++)
        {
            tileControllerList.Add(this);
            subEdgeList.Add(edgeList[i]);
            nextGrassEdgeTypeList.Add(grassEdgeTypeList[i]);
        }

        bool bComplete = true;
        int subEdge;
        int edgeId = 0;
        CCS_TileController preProcessTileController = null;
        int preProcessEdgeId = -1;
        List<CCS_TileController> nextTileControllerList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();
        List<int> nextEdgeTypeList = new List<int>();

        // Seeding the visited list with the start position makes any path that leads back to it
        // stop at the visited check in GetPairSubEdge.
        recordAllTileFlagDataList.Add(tfd);
        tileList.Add(this);

        while (subEdgeList.Count > 0)
        {
            for (int i = 0; i < subEdgeList.Count; ++i)
            {
                tc = tileControllerList[i];
                subEdge = subEdgeList[i];
                int nGrassType = nextGrassEdgeTypeList[i];
                // Kind 1 sub-edges on the same side of one tile lead to the same neighbour, so a
                // run of them is followed once. Only the previously processed entry is compared,
                // so a repeat that is not adjacent is still followed and then stops at the visited
                // check.
                if (nGrassType == 1)
                {
                    edgeId = subEdge / 3;
                    if (preProcessTileController == tc && edgeId == preProcessEdgeId)
                    {
                        continue;
                    }
                    else
                    {
                        preProcessTileController = tc;
                        preProcessEdgeId = edgeId;
                    }
                }
                bool bRet = tc.GetPairSubEdge(subEdge, type, tileList, recordAllTileFlagDataList, nextTileControllerList, nextSubEdgeList, nextEdgeTypeList);
                if (!bRet)
                {
                    if (!bFinalRound)
                    {
                        return false;
                    }
                    bComplete =false;
                }
            }

            tileControllerList.Clear();
            subEdgeList.Clear();
            nextGrassEdgeTypeList.Clear();
            for (int i = 0; i < nextTileControllerList.Count; i++)
            {
                tileControllerList.Add(nextTileControllerList[i]);
                subEdgeList.Add(nextSubEdgeList[i]);
                nextGrassEdgeTypeList.Add(nextEdgeTypeList[i]);
            }

            nextTileControllerList.Clear();
            nextSubEdgeList.Clear();
            nextEdgeTypeList.Clear();
        }

        return bComplete;
    }

    /// <summary>
    /// The same walk for roads: every other sub-edge of each reached position is queued, with no
    /// per-side skipping.
    /// </summary>
    bool GetCompleteFromRoad(CCS_TileFlagData tfd, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, bool bFinalRound)
    {
        List<int> edgeList = tfd.flagPosInfo.subEdgeList;
        int type = tfd.flagPosInfo.type;

        List<CCS_TileController> tileControllerList = new List<CCS_TileController>();
        List<int> subEdgeList = new List<int>();
        for (int i = 0; i < edgeList.Count; i++)
        {
            tileControllerList.Add(this);
            subEdgeList.Add(edgeList[i]);
        }

        bool bComplete = true;
        int subEdge = 0;
        List<CCS_TileController> nextTileControllerList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();

        recordAllTileFlagDataList.Add(tfd);
        tileList.Add(this);

        while (subEdgeList.Count > 0)
        {
            for (int i = 0; i < subEdgeList.Count; ++i)
            {
                subEdge = subEdgeList[i];
                bool bRet = tileControllerList[i].GetPairSubEdge(subEdge, type, 
                    tileList, recordAllTileFlagDataList, nextTileControllerList, nextSubEdgeList);
                if (!bRet)
                {
                    if (!bFinalRound)
                    {
                        return false;
                    }
                    bComplete = false;
                }
            }

            tileControllerList.Clear();
            subEdgeList.Clear();

            for (int i = 0; i < nextTileControllerList.Count; i++)
            {
                tileControllerList.Add(nextTileControllerList[i]);
                subEdgeList.Add(nextSubEdgeList[i]);
            }

            nextTileControllerList.Clear();
            nextSubEdgeList.Clear();
        }

        return bComplete;
    }

    /// <summary>
    /// The same walk for cities. Consecutive sub-edges on one side of one tile are followed once,
    /// which mainly affects the start position, whose full sub-edge list is queued.
    /// </summary>
    bool GetCompleteFromCity(CCS_TileFlagData tfd, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, bool bFinalRound)
    {
        List<int> edgeList = tfd.flagPosInfo.subEdgeList;
        int type = tfd.flagPosInfo.type;

        CCS_TileController tc = null;
        List<CCS_TileController> tileControllerList = new List<CCS_TileController>();
        List<int> subEdgeList = new List<int>();
        for (int i = 0; i < edgeList.Count; ++i)
        {
            tileControllerList.Add(this);
            subEdgeList.Add(edgeList[i]);
        }

        bool bComplete = true;
        int subEdge;
        int edgeId = 0;
        CCS_TileController preProcessTileController = null;
        int preProcessEdgeId = -1;
        List<CCS_TileController> nextTileControllerList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();

        recordAllTileFlagDataList.Add(tfd);
        tileList.Add(this);

        while (subEdgeList.Count > 0)
        {
            for (int i = 0; i < subEdgeList.Count; ++i)
            {
                tc = tileControllerList[i];
                subEdge = subEdgeList[i];

                edgeId = subEdge / 3;
                if (preProcessTileController == tc && edgeId == preProcessEdgeId)
                {
                    continue;
                }
                preProcessTileController = tc;
                preProcessEdgeId = edgeId;

                bool bRet = tc.GetPairSubEdge(subEdge, type, tileList, recordAllTileFlagDataList, nextTileControllerList, nextSubEdgeList);
                if (!bRet)
                {
                    if (!bFinalRound)
                    {
                        return false;
                    }
                    bComplete = false;
                }
            }

            tileControllerList.Clear();
            subEdgeList.Clear();

            for (int i = 0; i < nextTileControllerList.Count; i++)
            {
                tileControllerList.Add(nextTileControllerList[i]);
                subEdgeList.Add(nextSubEdgeList[i]);
            }

            nextTileControllerList.Clear();
            nextSubEdgeList.Clear();
        }

        return bComplete;
    }

    /// <summary>
    /// One step of the scoring walks. A missing neighbour or no same-type match returns false,
    /// marking the feature incomplete. An already visited match returns true without queueing. A
    /// new match is recorded, its continuing sub-edges are queued, and its tile is added once to
    /// tileList. There is no occupancy check here. For type 2, nextGrassEdgeTypeList must be
    /// passed, because it is written.
    /// </summary>
    bool GetPairSubEdge(int subEdge, int subEdgeType, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, 
        List<CCS_TileController> nextTcList, List<int> nextSubEdgeList, List<int> nextGrassEdgeTypeList = null)
    {
        // Uses the same side-to-cell mapping as CheckFlagPosPlaceable: 0 is x-1, 1 is y-1, 2 is
        // x+1, 3 is y+1.
        int dir = ((subEdge / 3) + direct) % 4;

        int x = indexX;
        int y = indexY;
        switch (dir)
        {
            case 0:
                x -= 1;
                break;
            case 1:
                y -= 1;
                break;
            case 2:
                x += 1;
                break;
            case 3:
                y += 1;
                break;
            default:break;
        }

        CCS_TileController tc = this.gameObject.GetComponentInParent<CCS_TilesMgr>().GetTile(x, y);
        if (tc != null)
        {
            // 寻找subEdge所在边(左边、上边、右边、下边)
            int edgeID = -1;
            // Computes (dir + 2 - neighbour direct) mod 4 with a non-negative left operand, giving
            // the facing side in the neighbour's frame.
            switch (dir)
            {
                case 0:
                case 2:
                    edgeID = (6 - dir - tc.GetDirect()) % 4;
                    break;
                case 1:
                case 3:
                    edgeID = (8 - dir - tc.GetDirect()) % 4;
                    break;
                default:break;
            }

            // 左边是 0, 1, 2
            // 上边是 3, 4, 5
            // 右边是 6, 7, 8
            // 下边是 9, 10, 11
            int targetSubEdge = (3 * edgeID) + (2 - subEdge % 3);
            // The target sub-edge is mirrored along the shared side, so sub-edge 0 here meets
            // position 2 of the neighbour's facing side.
            List<int> nextSubEdgeList2 = new List<int>();
            List<int> nextGrassEdgeTypeList2 = new List<int>();
            int index = GetFlagPosRemainSubEdgeList(subEdgeType, targetSubEdge, tc.allFlagPosInfoList, nextSubEdgeList2, nextGrassEdgeTypeList2);
            if (index >= 0)
            {
                //saving data to record路径
                FlagPosInfo flagPosInfo = tc.allFlagPosInfoList[index];
                for (int i = 0; i < recordAllTileFlagDataList.Count; i++)
                {
                    if (recordAllTileFlagDataList[i].tc == tc && recordAllTileFlagDataList[i].flagPosInfo == flagPosInfo)
                    {
                        return true;
                    }
                }

                CCS_TileFlagData recordTfd = new CCS_TileFlagData();
                recordTfd.tc = tc;
                recordTfd.flagPosInfo = flagPosInfo;
                recordAllTileFlagDataList.Add(recordTfd);

                for (int i = 0; i < nextSubEdgeList2.Count; i++)
                {
                    nextTcList.Add(tc);
                    nextSubEdgeList.Add(nextSubEdgeList2[i]);
                    if (subEdgeType == 2)
                    {
                        nextGrassEdgeTypeList.Add(nextGrassEdgeTypeList2[i]);
                    }
                }
                if (!tileList.Contains(tc))
                {
                    tileList.Add(tc);
                }
                return true;
            }
        }

        return false;
    }

    public int GetPlacedFlagDataSequence()
    {
        // Returns -1 when no flag data is held, the value Net_PlaceFlag ignores; otherwise it
        // returns the position's sequence.
        if (placedFlagData == null || placedFlagData.tileFlagData == null)
        {
            return -1;
        }
        return placedFlagData.tileFlagData.flagPosInfo.sequence;
    }

    public CCS_FlagColor GetPlacedFlagDataFlagColor()
    {
        if (placedFlagData == null)
        {
            return CCS_FlagColor.None;
        }
        return placedFlagData.flagColor;
    }

    /// <summary>
    /// Sets direct and turns by dir quarter turns relative to the current rotation, so the tile
    /// must start at rotation zero to end at dir. fRotate and the rotate cycle are left unchanged.
    /// </summary>
    public void Net_RotateTile(int dir)
    {
        direct = dir;
        float nRtAngle = direct * 90;
        transform.Rotate(Vector3.forward * nRtAngle, Space.World);
    }

    /// <summary>
    /// Rebuilds a flag from a sequence index into tileInfoMgr.flagPosInfoList and a colour;
    /// out-of-range indices, including -1, are ignored. An existing flag is reused and placed at
    /// the position scaled by 0.01 with z -1, without any border rotation. A new CCS_FlagData
    /// replaces placedFlagData.
    /// </summary>
    public void Net_PlaceFlag(int seq, CCS_FlagColor fc)
    {
        if (seq == -1 || seq >= CCS_Data.Instance().tileInfoMgr.flagPosInfoList.Count)
        {
            return;
        }

        if (flag == null)
        {
            CCS_TilesMgr tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
            int nIndex = 0;
            switch (fc)
            {
                case CCS_FlagColor.Blue:
                    nIndex = 0;
                    break;
                case CCS_FlagColor.Purple:
                    nIndex = 1;
                    break;
                case CCS_FlagColor.Red:
                    nIndex = 2;
                    break;
                case CCS_FlagColor.Yellow:
                    nIndex = 3;
                    break;
                case CCS_FlagColor.Green:
                    nIndex = 4;
                    break;
            }
            flag = Object.Instantiate(tilesMgr.flag_Prefab[nIndex]);
        }

        FlagPosInfo tfd = CCS_Data.Instance().tileInfoMgr.flagPosInfoList[seq];
        flag.transform.parent = this.transform;
        flag.transform.localPosition = new Vector3(tfd.pos.x * 0.01f, tfd.pos.y * 0.01f, -1.0f);

        placedFlagData = new CCS_FlagData();
        placedFlagData.flagColor = fc;
        placedFlagData.tileFlagData = new CCS_TileFlagData();
        placedFlagData.tileFlagData.tc = this;
        placedFlagData.tileFlagData.flagPosInfo = tfd;
    }

    /// <summary>
    /// Moves the manager's border object at nIndex onto this tile's origin and shows it. Because
    /// the same object is reparented, a later call with that index moves it to the new tile.
    /// Out-of-range indices are ignored.
    /// </summary>
    public void PlaceBorder(int nIndex)
    {
        CCS_TilesMgr tilesMgr = this.gameObject.GetComponentInParent<CCS_TilesMgr>();
        if (nIndex < 0 || nIndex >= tilesMgr.lastStep_borders.Length)
        {
            return;
        }

        var goParent = tilesMgr.lastStep_borders[nIndex];
        goParent.SetActive(true);
        goParent.transform.SetParent(transform);
        goParent.transform.localPosition = Vector3.zero;
    }
}
