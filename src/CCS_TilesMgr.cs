using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board (TileRoot): the placed tiles by grid cell (one unit a cell, y growing downwards), the
/// free cells beside them where the tile drawn this round fits (CCS_BackTileController), that new
/// tile, the markers on the board and the round flow. Online and in replays the server's messages
/// drive the rounds; alone (Single, Tutorial, Test) this deals from CCS_Data's shuffled deck and
/// lets the computer (CCS_AI) move in its turns.
/// </summary>
public class CCS_TilesMgr : MonoBehaviour
{
    public GameObject tile_Prefab;
    public GameObject backTile_Prefab;
    public GameObject circle_Prefab;
    public GameObject flagBorder_Prefab;
    public GameObject[] flag_Prefab;
    public GameObject[] lastStep_borders;
    public GameObject waitingForOthers;

    // Tiles in the game, the start tile included; the deck holds one less.
    public int maxTileCount = 72;
    // Length of the pending marker animation, in tenths of a second.
    public int m_nAnimFlagFly;
    public List<CCS_FlagData> needDelFlagDataList = new List<CCS_FlagData>();
    public List<List<CCS_TileFlagData>> cityCompleteTileList = new List<List<CCS_TileFlagData>>();

    const float TileSize = 1f;

    GameObject newTile;
    readonly Dictionary<(int x, int y), CCS_TileController> tiles = new Dictionary<(int x, int y), CCS_TileController>();
    readonly Dictionary<(int x, int y), CCS_BackTileController> backTiles = new Dictionary<(int x, int y), CCS_BackTileController>();
    readonly List<CCS_FlagData> flagDataList = new List<CCS_FlagData>();
    int[] deck = new int[0];
    int curTileIndex;
    int curTileID = -1;
    int turnIndex;
    float animFlagFlyEnd;

    public GameObject NewTile { get { return newTile; } }

    void Awake()
    {
        if (lastStep_borders == null || lastStep_borders.Length < 5)
        {
            lastStep_borders = new GameObject[5];
        }
        for (int i = 0; i < lastStep_borders.Length; i++)
        {
            if (lastStep_borders[i] == null)
            {
                lastStep_borders[i] = new GameObject("lastStep_border" + i);
                lastStep_borders[i].transform.SetParent(transform, false);
                lastStep_borders[i].SetActive(false);
            }
        }
        if (CCS_Data.Instance().gameMode == (int)CCS_gameMode.ThirtySix)
        {
            maxTileCount = 84;
        }
    }

    // The game scene ends: the next game reads its own room's mode (CCS_Data.Init), and starts
    // online unless its start says otherwise, as the top bar's return leaves it.
    void OnDestroy()
    {
        CCS_Data.Instance().Destroy();
        CCS_Data.runMode = RunMode.Online;
    }

    static (int x, int y) Offset(int dir)
    {
        switch (dir)
        {
            case 0: return (-1, 0);
            case 1: return (0, -1);
            case 2: return (1, 0);
            default: return (0, 1);
        }
    }

    static Vector3 CellPosition(int x, int y)
    {
        return new Vector3(x * TileSize, -y * TileSize, 0f);
    }

    // ---------------- Game and rounds ----------------

    /// <summary>
    /// Clears the board and puts down the start tile. Online and watching, the server deals the
    /// rounds (or the recorded ones are replayed first); alone the first round starts here.
    /// </summary>
    public void GameStart()
    {
        ClearBoard();
        CCS_Data data = CCS_Data.Instance();
        int startTileID = data.gameMode == (int)CCS_gameMode.TwentyFour ? 3 : 24;
        curTileID = startTileID;
        CCS_TileController start = CreateTile(0, 0, startTileID);
        start.Net_RotateTile(0);
        start.ConfirmTile();
        tiles[(0, 0)] = start;
        curTileIndex = 0;
        turnIndex = -1;

        // The players: alone, the player against the computer; otherwise the room's members.
        if (CCS_Data.runMode == RunMode.Single || CCS_Data.runMode == RunMode.Tutorial || CCS_Data.runMode == RunMode.Test)
        {
            data.InitPlayersFromAI();
        }
        else
        {
            data.InitPlayersFromNet();
        }
        GameObject top = GameObject.Find("/Canvas/GameTop");
        if (top != null)
        {
            top.GetComponent<CCS_GameTopDlg>().Refresh();
        }

        for (int i = 0; i < data.playerList.Count; i++)
        {
            data.playerList[i].score = 0;
        }
        RefreshAllPlayerUI();

        if (data.recordDataList.Count > 0)
        {
            data.PlayRecordData();
            return;
        }
        if (CCS_Data.runMode == RunMode.Single || CCS_Data.runMode == RunMode.Tutorial || CCS_Data.runMode == RunMode.Test)
        {
            data.InitNewTilemap(out deck);
            RoundStart();
        }
        else
        {
            CCS_Data.Instance().SetClickable(false);
            SetVisibleWaitingForOthers(true);
        }
    }

    void ClearBoard()
    {
        foreach (CCS_TileController tc in tiles.Values)
        {
            if (tc != null) Destroy(tc.gameObject);
        }
        tiles.Clear();
        ClearBackTiles();
        if (newTile != null) Destroy(newTile);
        newTile = null;
        flagDataList.Clear();
        needDelFlagDataList.Clear();
        cityCompleteTileList.Clear();
        m_nAnimFlagFly = 0;
    }

    /// <summary>
    /// Starts the next round when the game runs on the device: the next player draws the next
    /// deck tile, and the computer moves at once when it is its turn. With the deck used up the
    /// game ends. Online the server starts the rounds, so nothing happens here.
    /// </summary>
    public void RoundStart()
    {
        if (CCS_Data.runMode != RunMode.Single && CCS_Data.runMode != RunMode.Tutorial && CCS_Data.runMode != RunMode.Test)
        {
            return;
        }
        CCS_Data data = CCS_Data.Instance();
        if (curTileIndex >= deck.Length)
        {
            EndGameOnDevice();
            return;
        }
        if (data.playerList.Count > 0)
        {
            turnIndex = (turnIndex + 1) % data.playerList.Count;
        }
        Net_GameBeginRound(deck[curTileIndex]);
        curTileIndex++;

        CCS_Player player = data.playerList.Count > 0 ? data.playerList[turnIndex] : null;
        bool computerTurn = player != null && player.userid == CCS_Data.AIUserID;
        data.SetClickable(!computerTurn);
        if (computerTurn)
        {
            Invoke("PutDownComputerTile", 1f);
        }
    }

    void PutDownComputerTile()
    {
        new CCS_AI().PutDownTileAndFlag();
    }

    /// <summary>In a match against a robot, this client moves for it and reports the move.</summary>
    public void SendMatchAIMsg(int aiUserID)
    {
        CCS_AI ai = new CCS_AI();
        ai.PutDownTileAndFlag(aiUserID);
        if (newTile != null)
        {
            NetManager.Instance().netSendMsg.ccs.Send_GameRoundPrepareEnd(newTile.GetComponent<CCS_TileController>(), aiUserID);
        }
    }

    void EndGameOnDevice()
    {
        CCS_Data data = CCS_Data.Instance();
        if (data.bGameOver)
        {
            return;
        }
        CalcFinalScores();
        data.bGameOver = true;
        data.SetClickable(false);

        List<CCS_Player> players = new List<CCS_Player>(data.playerList);
        players.Sort((a, b) => b.score.CompareTo(a.score));
        List<string> winners = new List<string>();
        List<string> names = new List<string>();
        List<string> urls = new List<string>();
        List<int> scores = new List<int>();
        foreach (CCS_Player p in players)
        {
            string name = p.userid == CCS_Data.AIUserID ? CCS_Data.AIUserNickName : NetManager.Instance().userData.nickname;
            names.Add(name);
            urls.Add("");
            scores.Add(p.score);
            if (p.score == players[0].score) winners.Add(name);
        }
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            // The same end dialog the online game shows (NetRecvMsgCarcassonne); a game on the
            // device has no gold, experience or standing awards.
            Transform end = canvas.transform.Find("GameEnd");
            end.gameObject.SetActive(true);
            end.GetComponent<CCS_GameEndDlg>().RefreshScoreNormal(winners, names, urls, scores, null);
        }
    }

    void CalcFinalScores()
    {
        if (tiles.Count == 0) return;
        CCS_TileController any = null;
        foreach (CCS_TileController tc in tiles.Values) { any = tc; break; }
        RefreshCompleteCities();
        any.UpdateFlagDataScore(flagDataList, true);
    }

    /// <summary>The tile of this round is tileID: the cells where it fits are marked.</summary>
    public void Net_GameBeginRound(int tileID)
    {
        curTileID = tileID;
        if (newTile != null)
        {
            Destroy(newTile);
        }
        newTile = null;
        RefreshBackTiles();
    }

    public void Net_SetCurTileID(int tileID)
    {
        curTileID = tileID;
    }

    public void Net_PlusCurTileIndex()
    {
        curTileIndex++;
    }

    public int GetCurTileIndex()
    {
        return curTileIndex;
    }

    public int GetCurTileID()
    {
        return curTileID;
    }

    /// <summary>Tiles dealt in a game (the start tile is not dealt).</summary>
    public int GetAllTileCount()
    {
        return maxTileCount - 1;
    }

    public void SetVisibleWaitingForOthers(bool visible)
    {
        if (waitingForOthers != null)
        {
            waitingForOthers.SetActive(visible);
        }
    }

    // ---------------- Tiles ----------------

    CCS_TileController CreateTile(int x, int y, int tileID)
    {
        GameObject go = tile_Prefab != null ? Instantiate(tile_Prefab) : new GameObject();
        go.name = string.Format("Tile_{0}_{1}", x, y);
        go.SetActive(true);
        go.transform.SetParent(transform, false);
        go.transform.position = CellPosition(x, y);
        CCS_TileController tc = go.GetComponent<CCS_TileController>();
        tc.SetIndex(x, y);
        tc.SetTileID(tileID);
        tc.InitAllFlagPosList();
        tc.AddCircle();
        return tc;
    }

    /// <summary>Puts the tile of this round on the free cell backTile.</summary>
    public void AddTile(GameObject backTile)
    {
        CCS_BackTileController back = backTile.GetComponent<CCS_BackTileController>();
        CCS_TileController tc = CreateTile(back.GetIndexX(), back.GetIndexY(), curTileID);
        tc.transform.position = backTile.transform.position;
        newTile = tc.gameObject;
    }

    public void ResetNewTilePos(Vector3 position)
    {
        if (newTile != null)
        {
            newTile.transform.position = position;
        }
    }

    public CCS_TileController GetTile(int x, int y)
    {
        CCS_TileController tc;
        tiles.TryGetValue((x, y), out tc);
        return tc;
    }

    public CCS_BackTileController GetBackTile(int x, int y)
    {
        CCS_BackTileController back;
        backTiles.TryGetValue((x, y), out back);
        return back;
    }

    public List<GameObject> GetBackTileList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (CCS_BackTileController back in backTiles.Values)
        {
            list.Add(back.gameObject);
        }
        return list;
    }

    /// <summary>The tile is laid: it turns no more, and its markers' borders go.</summary>
    public void FinishNewTile()
    {
        if (newTile == null) return;
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        tc.ConfirmTile();
    }

    /// <summary>Whether the player may put a marker on the laid tile; its free places get borders.</summary>
    public bool GoNextStepFlag()
    {
        if (newTile == null) return false;
        CCS_Player player = CCS_Data.Instance().curPlayer;
        if (player != null && GetRemainFlagCount(player.flagColor) <= 0)
        {
            return false;
        }
        Tiles_PutNewInGrid();
        return newTile.GetComponent<CCS_TileController>().AddAllFlagBorders();
    }

    /// <summary>Back to placing: the tile can be moved and turned again, without a marker.</summary>
    public void RevertToPlaceNewTile()
    {
        if (newTile == null) return;
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        tc.DestroyFlagBorder();
        tc.DestroyFlag();
        tc.RevertToPlaceMode();
        tiles.Remove((tc.GetIndexX(), tc.GetIndexY()));
        GameObject.Find("/Canvas/GameBottom").GetComponent<CCS_GameBottomDlg>().SetBtnsVisible(true, 0);
    }

    void Tiles_PutNewInGrid()
    {
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        // Named after the cell it is laid in: the new tile is made on the first free cell tried
        // and moved from cell to cell (by the player's taps, or the computer's search) since.
        tc.name = string.Format("Tile_{0}_{1}", tc.GetIndexX(), tc.GetIndexY());
        tiles[(tc.GetIndexX(), tc.GetIndexY())] = tc;
    }

    /// <summary>
    /// Ends the round of the laid tile: it joins the board, its marker joins the markers, the
    /// features it closed are scored (all of them when bFinalRound) and their markers come back.
    /// </summary>
    public void CalcLastRoundData(bool bFinalRound)
    {
        if (newTile != null)
        {
            CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
            Tiles_PutNewInGrid();
            tc.DestroyFlagBorder();
            tc.UpdateFlagDataList(flagDataList);
            RefreshCompleteCities();
            tc.UpdateFlagDataScore(flagDataList, bFinalRound);
            newTile = null;
        }
        ClearBackTiles();
        RefreshAllPlayerUI();
    }

    void RefreshCompleteCities()
    {
        cityCompleteTileList.Clear();
        foreach (CCS_TileController tc in tiles.Values)
        {
            tc.UpdateCompleteCityList(cityCompleteTileList);
        }
    }

    public List<CCS_FlagData> GetFlagDataList()
    {
        return flagDataList;
    }

    public bool IsTileFlagOccupied(CCS_TileController tc, FlagPosInfo flagPosInfo)
    {
        foreach (CCS_FlagData flagData in flagDataList)
        {
            if (flagData.tileFlagData != null && flagData.tileFlagData.tc == tc && flagData.tileFlagData.flagPosInfo == flagPosInfo)
            {
                return true;
            }
        }
        return false;
    }

    public int GetRemainFlagCount(CCS_FlagColor fc)
    {
        int used = 0;
        foreach (CCS_FlagData flagData in flagDataList)
        {
            if (flagData.flagColor == fc) used++;
        }
        return CCS_Data.maxFlagCount - used;
    }

    /// <summary>Adds score to the player of colour fc and shows it.</summary>
    public void RefreshUIPlayerScore(CCS_FlagColor fc, int score)
    {
        foreach (CCS_Player player in CCS_Data.Instance().playerList)
        {
            if (player.flagColor == fc)
            {
                player.score += score;
            }
        }
        RefreshAllPlayerUI();
    }

    void RefreshAllPlayerUI()
    {
        GameObject top = GameObject.Find("/Canvas/GameTop");
        if (top == null) return;
        CCS_GameTopDlg dlg = top.GetComponent<CCS_GameTopDlg>();
        List<CCS_Player> players = CCS_Data.Instance().playerList;
        for (int i = 0; i < players.Count; i++)
        {
            dlg.UpdateScore(i, players[i].score);
            dlg.UpdateFlagCount(i, GetRemainFlagCount(players[i].flagColor));
        }
    }

    /// <summary>
    /// The markers of the features just scored fly back to their owners: the scores are shown,
    /// the markers leave the board, and the next round waits m_nAnimFlagFly tenths of a second.
    /// </summary>
    public void AnimFlagFly(bool bFinalRound)
    {
        if (needDelFlagDataList.Count == 0)
        {
            return;
        }
        GameObject gain = GameObject.Find("/Canvas/GainScoreDlg");
        foreach (CCS_FlagData flagData in needDelFlagDataList)
        {
            RefreshUIPlayerScore(flagData.flagColor, flagData.score);
            if (gain != null && flagData.tileFlagData != null)
            {
                gain.GetComponent<CCS_GainScoreDlg>().ShowScore(flagData.flagColor, flagData.tileFlagData.flagPosInfo.type, 1, flagData.score);
            }
            if (flagData.tileFlagData != null && flagData.tileFlagData.tc != null)
            {
                flagData.tileFlagData.tc.DestroyFlag();
            }
        }
        m_nAnimFlagFly = 10 + 5 * needDelFlagDataList.Count;
        animFlagFlyEnd = Time.time + m_nAnimFlagFly / 10f;
        needDelFlagDataList.Clear();
    }

    public bool IsAnimFlagFlying()
    {
        return Time.time < animFlagFlyEnd;
    }

    void GameRoundCardAfterAnim()
    {
        NetRecvMsgCarcassonne netMsg = NetManager.Instance().netRecvMsg.gameRecvMsg as NetRecvMsgCarcassonne;
        if (netMsg != null)
        {
            netMsg.GoGameRoundCard_RefreshUI();
        }
    }

    void GameEndAfterAnim()
    {
        if (CCS_Data.runMode == RunMode.Online)
        {
            NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
        }
    }

    // ---------------- Free cells ----------------

    void ClearBackTiles()
    {
        foreach (CCS_BackTileController back in backTiles.Values)
        {
            if (back != null) Destroy(back.gameObject);
        }
        backTiles.Clear();
    }

    /// <summary>The side type of a placed tile facing world direction dir.</summary>
    char SideTowards(CCS_TileController tc, int dir)
    {
        return CCS_Data.Instance().tileInfoMgr.GetSideType(tc.GetTileID(), dir - tc.GetDirect());
    }

    /// <summary>Whether the tile kind turned by direct fits every placed neighbour of cell.</summary>
    bool Fits((int x, int y) cell, int tileID, int direct)
    {
        CCS_TileInfoMgr info = CCS_Data.Instance().tileInfoMgr;
        bool any = false;
        for (int dir = 0; dir < 4; dir++)
        {
            CCS_TileController nb = GetTile(cell.x + Offset(dir).x, cell.y + Offset(dir).y);
            if (nb == null) continue;
            any = true;
            char mine = info.GetSideType(tileID, dir - direct);
            if (mine == '?' || mine != SideTowards(nb, (dir + 2) % 4))
            {
                return false;
            }
        }
        return any;
    }

    /// <summary>
    /// Marks each empty cell beside the board where this round's tile fits in some turn, with one
    /// neighbour as the reference its rotation (CCS_TileController.RotateTile) is taken from.
    /// </summary>
    void RefreshBackTiles()
    {
        ClearBackTiles();
        HashSet<(int x, int y)> cells = new HashSet<(int x, int y)>();
        foreach ((int x, int y) placed in tiles.Keys)
        {
            for (int dir = 0; dir < 4; dir++)
            {
                (int x, int y) cell = (placed.x + Offset(dir).x, placed.y + Offset(dir).y);
                if (!tiles.ContainsKey(cell)) cells.Add(cell);
            }
        }
        foreach ((int x, int y) cell in cells)
        {
            // The reference neighbour and its side facing the cell.
            CCS_TileController relate = null;
            int relateDir = 0;
            for (int dir = 0; dir < 4 && relate == null; dir++)
            {
                relate = GetTile(cell.x + Offset(dir).x, cell.y + Offset(dir).y);
                relateDir = dir;
            }
            // World direction from the neighbour to the cell, and the neighbour's own side there.
            int nSubID = (relateDir + 2) % 4;
            int relateEdgeID = ((nSubID - relate.GetDirect()) % 4 + 4) % 4;
            List<int> edges = new List<int>();
            for (int edge = 0; edge < 4; edge++)
            {
                int direct = ((relateDir - edge) % 4 + 4) % 4;
                if (Fits(cell, curTileID, direct)) edges.Add(edge);
            }
            if (edges.Count == 0) continue;

            GameObject go = backTile_Prefab != null ? Instantiate(backTile_Prefab) : new GameObject();
            go.name = string.Format("BackTile_{0}_{1}", cell.x, cell.y);
            go.SetActive(true);
            go.transform.SetParent(transform, false);
            go.transform.position = CellPosition(cell.x, cell.y);
            CCS_BackTileController back = go.GetComponent<CCS_BackTileController>();
            back.SetIndex(cell.x, cell.y);
            back.SetRelateTileInfo(relate.GetTileID(), relateEdgeID, relate.GetDirect(), edges);
            backTiles[cell] = back;
        }
    }

    // ---------------- Camera ----------------

    CCS_CameraController CameraController()
    {
        CCS_CameraController cc = FindObjectOfType<CCS_CameraController>();
        return cc;
    }

    public void MoveCamera()
    {
        CCS_CameraController cc = CameraController();
        if (cc != null && newTile != null)
        {
            cc.MoveToTile(newTile.GetComponent<CCS_TileController>());
        }
    }

    public void ZoomInCamera()
    {
        CCS_CameraController cc = CameraController();
        if (cc != null && newTile != null)
        {
            cc.ZoomInTile(newTile.GetComponent<CCS_TileController>());
        }
    }

    public void ZoomOutCamera()
    {
        CCS_CameraController cc = CameraController();
        if (cc != null)
        {
            cc.ZoomOutTile();
        }
    }

    public Vector2 GetMapRangeMin()
    {
        Vector2 min = Vector2.zero;
        foreach ((int x, int y) cell in tiles.Keys)
        {
            Vector3 p = CellPosition(cell.x, cell.y);
            min.x = Mathf.Min(min.x, p.x);
            min.y = Mathf.Min(min.y, p.y);
        }
        return min;
    }

    public Vector2 GetMapRangeMax()
    {
        Vector2 max = Vector2.zero;
        foreach ((int x, int y) cell in tiles.Keys)
        {
            Vector3 p = CellPosition(cell.x, cell.y);
            max.x = Mathf.Max(max.x, p.x);
            max.y = Mathf.Max(max.y, p.y);
        }
        return max;
    }
}
