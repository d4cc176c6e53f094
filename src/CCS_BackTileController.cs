/*
 * Backs one empty grid cell where the next tile may go. It holds the cell's grid index and the
 * neighbouring tile's relation data. A click released over the cell, after network, UI and drag
 * checks, hands that data to PlaceNewTile, which creates or moves the tiles manager's pending tile
 * here. The AI calls PlaceNewTile directly for each cell it evaluates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CCS_BackTileController : MonoBehaviour
{
    int indexX;
    int indexY;
    int relateTileID;
    int relateTileEdgeID;
    int relateTileDirect;
    public List<int> relateTileEdgeList; //备选的可用的tileEdgeList
    /// <summary>
    /// Set when the pointer leaves the collider and cleared on press, so a release after dragging
    /// off the cell is ignored.
    /// </summary>
    bool bMouseExit = false;

    void Awake()
    {
        relateTileEdgeList = new List<int>();
    }

    /// <summary>
    /// Entries are appended without clearing relateTileEdgeList first, so each call adds to what
    /// earlier calls stored.
    /// </summary>
    public void SetRelateTileInfo(int tileID, int tileEdgeID, int tileDirect, List<int> tileEdgeList)
    {
        relateTileID = tileID;
        relateTileEdgeID = tileEdgeID;
        relateTileDirect = tileDirect;
        for (int i = 0; i < tileEdgeList.Count; i++)
        {
            relateTileEdgeList.Add(tileEdgeList[i]);
        }
    }

    public void SetIndex(int x, int y)
    {
        indexX = x;
        indexY = y;
    }
    public int GetIndexX()
    {
        return indexX;
    }
    public int GetIndexY()
    {
        return indexY;
    }

    void OnMouseExit()
    {
        bMouseExit = true;
    }

    void OnMouseDown()
    {
        bMouseExit = false;
    }

    void OnMouseUp()
    {

        // Clicks are ignored while the network disallows input, while the pointer is over UI, or
        // after the press left the cell.
        if (CCS_Data.Instance().netControllClickable == false)
            return;

        if (CCS_Data.Instance().IsPointerOverUI())
        {
            return;
        }

        if (bMouseExit)
            return;

        // In the tutorial, only cells with x of 0 or y of 1 pass the check, and a passing click
        // advances the tutorial with step 4.
        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            if (indexX != 0 && indexY != 1)
                return;

            var go = GameObject.Find("/Canvas/Tutorial");
            if (go != null)
                go.GetComponent<CCS_Tutorial>().GoNextStep(4);
        }

        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_tile);
        PlaceNewTile(); //玩家选择一个放置处
    }

    /// <summary>
    /// The first call creates the new tile via AddTile; later calls move the existing one until it
    /// is confirmed. Both reapply relate info and rotate. The AI passes true to skip camera moves
    /// during its search.
    /// </summary>
    public void PlaceNewTile(bool bAI = false)
    {
        GameObject tileRoot = GameObject.Find("TileRoot");
        if (tileRoot)
        {
            var tilesMgr = tileRoot.GetComponent<CCS_TilesMgr>();
            if (tilesMgr)
            {
                if (!tilesMgr.NewTile) // 创建tile及置旗
                {
                    // AddTile receives this cell's GameObject, and NewTile is read right after, so
                    // that call is expected to set it.
                    tilesMgr.AddTile(this.gameObject);
                    {
                        CCS_TileController tc = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                        tc.SetIndex(indexX, indexY);
                        tc.SetRelateTileInfo(tilesMgr.GetCurTileID(), relateTileID, relateTileEdgeID, relateTileDirect, relateTileEdgeList);
                        tc.RotateTile(); //旋转根据relate计算出来的index
                    }

                    // In the tutorial, the bottom buttons follow the tutorial's own visibility
                    // flag instead of always showing.
                    var gameBottom = GameObject.Find("/Canvas/GameBottom").GetComponent<CCS_GameBottomDlg>();
                    if (CCS_Data.runMode == RunMode.Tutorial)
                    {
                        bool btnVisible = GameObject.Find("/Canvas/Tutorial").GetComponent<CCS_Tutorial>().GetBtmBtnVisible();
                        gameBottom.SetBtnsVisible(btnVisible, 0);
                    }
                    else
                        gameBottom.SetBtnsVisible(true, 0);
                }
                else
                {
                    // A confirmed tile (OK pressed: it stands in the grid for its marker step) stays
                    // at its cell; only the cancel button's RevertToPlaceNewTile frees it to move.
                    if (!tilesMgr.NewTile.GetComponent<CCS_TileController>().enabled)
                        return;
                    // Moving an existing tile repeats the creation steps, so this cell's relation
                    // data replaces the previous cell's.
                    tilesMgr.ResetNewTilePos(this.transform.position);
                    CCS_TileController tc = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                    tc.SetIndex(indexX, indexY);
                    tc.SetRelateTileInfo(tilesMgr.GetCurTileID(), relateTileID, relateTileEdgeID, relateTileDirect, relateTileEdgeList);
                    tc.RotateTile();
                }

                if (bAI == false)
                    tilesMgr.MoveCamera();
            }
        }
    }
}
