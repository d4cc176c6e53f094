/*
 * Builds the fixed layout data for a tile-and-card board game and keeps it in public static lists
 * that a static constructor fills once. Map tiles are 4x4 grids of cells, each tagged with a
 * PiceAction: four tiles go into StartMapList and twelve into normalMapList. Placeable cards are
 * lists of cell offsets measured from an anchor cell at {0,0}, split into cards (Tree_ types) and
 * cards_fence (Rock_ types), and most carry a BearType and a score. goldList holds three
 * descending score values for each of ten BearType values. Nothing here reads or changes the lists
 * after building them, so every reader shares the same list and bean instances.
 */
using System.Collections.Generic;

/// <summary>
/// A static class with no instance state: the five public fields are its only members besides the
/// static constructor. C# runs that constructor once, before the first access to any of the fields,
/// so a reader never sees a field still null. Because the fields are neither readonly nor wrapped,
/// any code that assigns a new list to a field, or adds, removes or edits a bean inside one,
/// changes the data for every later reader in the same process. Code that needs a private or
/// shuffled copy has to make one itself rather than work on these lists directly.
/// </summary>
public static class BearsPark_GameDatas
{
	
    /// <summary>
    /// The four starting map tiles, of types map1 to map4, in that order. Each has sixteen cells on
    /// the same 4x4 grid. Counting case by case, every tile in this list has one 拍照 cell, one 不能进
    /// cell, two 观察 cells, three 留言 cells and nine None cells, and none has a 美好的一天 cell. That mix
    /// is the main difference from normalMapList. A maintainer who edits a tile here and wants to
    /// keep the four tiles balanced should keep those counts. List order is index order, so
    /// StartMapList[0] is map1 and StartMapList[3] is map4.
    /// </summary>
    public static List<BearsPark_MapBean> StartMapList;
    /// <summary>
    /// The twelve ordinary map tiles, of types map5 to map16, in that order, so normalMapList[0] is
    /// map5 and normalMapList[11] is map16. They use the same 4x4 cell grid and coordinate order as
    /// the starting tiles. Checked tile by tile, each one holds exactly one 美好的一天, one 拍照 and one
    /// 不能进 cell, two 观察 cells, two 留言 cells and nine None cells. Compared with a starting tile, one
    /// 留言 cell has been traded for the single 美好的一天 cell. The position of each tagged cell differs
    /// from tile to tile, while those totals stay the same.
    /// </summary>
    public static List<BearsPark_MapBean> normalMapList;
    
    /// <summary>
    /// Eight cards of types Tree_1 to Tree_8, in that order. Each card is a set of cell offsets,
    /// and the first offset is always the anchor {0,0}. Sizes grow with the index: Tree_1 covers
    /// one cell, Tree_2 two, Tree_3 and Tree_4 three, and Tree_5 to Tree_8 four each. Only Tree_5
    /// to Tree_8 set bearType and score, each with score 1 and one of 鹿, 熊, 牛 or 恐龙 in that order.
    /// Tree_1 to Tree_4 leave both fields at whatever default BearsPark_CardBean gives them.
    /// </summary>
    public static List<BearsPark_CardBean> cards;
    /// <summary>
    /// Twelve five-cell cards of types Rock_1 to Rock_12. They come in four runs of three that
    /// share a bearType, in the order 鹿, 熊, 牛, 恐龙, matching the bearType order of Tree_5 to Tree_8.
    /// Inside each run the scores are 6, 7 and 8, so score equals 6 plus the index modulo 3. For
    /// example, index 7 is Rock_8, with 7 mod 3 = 1 giving score 7, and index 7 / 3 = 2 picks the
    /// third run, 牛. Reordering entries breaks that index arithmetic for any reader that relies on
    /// it.
    /// </summary>
    public static List<BearsPark_CardBean> cards_fence;
    /// <summary>
    /// Ten inner lists, each holding three BearsPark_GoldCardBean entries of a single BearType,
    /// ordered highest score first with a step of 3 between neighbours. The first five types, 鹿, 熊,
    /// 牛, 恐龙 and 松果, run 8, 5, 2. The next three, 掌印, 蛋 and 爪印, run 9, 6, 3. The last two, 栗子 and
    /// 蜂蜜, run 10, 7, 4. So a type's three scores sum to 15, 18 or 21 by group. Only the first four
    /// types also appear on cards in this class; the other six occur nowhere else in the data shown
    /// here.
    /// </summary>
    public static List<List<BearsPark_GoldCardBean>> goldList;

    /// <summary>
    /// Runs once, before the first access to any field of the class. It assigns the fields in
    /// declaration order: StartMapList, normalMapList, cards, cards_fence and then goldList. No
    /// field reads another, so their order here does not matter. Every list and bean is a new
    /// object built inline with collection and object initializers. If any initializer throws, the
    /// runtime wraps the error in a TypeInitializationException, and every later access to the
    /// class throws again rather than retrying.
    /// </summary>
    static BearsPark_GameDatas()
    {

        
        // Each tile lists its sixteen cells row by row from the top. Row y = 0 comes first and row
        // y = -3 last, and within a row x runs from 0 to 3. A cell's list index i therefore maps
        // to x = i % 4 and y = -(i / 4), using integer division. For example, i = 6 gives x = 2
        // and y = -1, the 不能进 cell of map1. The reverse mapping is i = x + 4 * (-y). Code that
        // looks up a cell by index rather than by its xy pair depends on this order being kept
        // whenever a tile is edited.
        StartMapList = new List<BearsPark_MapBean>(){
            new BearsPark_MapBean
            {
                // The number 16 passed to each pices list is only its starting capacity, equal to
                // the sixteen cells listed. It does not cap the size, so adding a seventeenth cell
                // would simply grow the list. Each xy is a new two-element int array, with x first
                // and y second. The y values are zero or negative and grow more negative going
                // down the grid. Card offsets use the same convention, so a card offset of {1,-1}
                // points one column right of and one row below its anchor cell.
                type=MapType.map1,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.留言},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map2,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.None},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map3,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.观察},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map4,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.None},
                }},
        };

        // Assigned right after the starting tiles, as a separate list, so the two groups can be
        // drawn from independently. The map numbers carry on from the starting tiles without
        // overlap, so each MapType value from map1 to map16 occurs in exactly one tile across the
        // two lists. Code that finds a tile by its type has to search both lists, and code that
        // takes a random ordinary tile has to use this list alone. Every entry here follows the
        // same sixteen-cell row order used in StartMapList.
        normalMapList = new List<BearsPark_MapBean>(){
            new BearsPark_MapBean
            {
                // Worked check of the fixed mix on map5: 美好的一天 sits at index 0 {0,0}, 拍照 at index
                // 3 {3,0}, 观察 at indices 6 {2,-1} and 9 {1,-2}, 留言 at indices 12 {0,-3} and 14
                // {2,-3}, and 不能进 at index 13 {1,-3}. That is seven tagged cells, leaving nine
                // None cells. Every other tile in this list repeats those seven tags at different
                // positions. A new tile added here that keeps one 美好的一天, one 拍照, one 不能进, two 观察
                // and two 留言 stays in line with the rest.
                type=MapType.map5,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.None},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map6,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.None},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map7,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.留言},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map8,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.观察},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map9,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.观察},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map10,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.None},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map11,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.留言},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map12,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.拍照},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map13,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.观察},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map14,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.None},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map15,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.美好的一天},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.不能进},
                }},
            new BearsPark_MapBean
            {
                type=MapType.map16,
                pices=new List<BearsPark_MapPiceBean>(16)
                {
                    new BearsPark_MapPiceBean { xy = new int[] {0,0}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {1,0}, actionType = PiceAction.不能进},
                    new BearsPark_MapPiceBean { xy = new int[] {2,0}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,0}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-1}, actionType = PiceAction.拍照},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-1}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-2}, actionType = PiceAction.留言},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-2}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {0,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {1,-3}, actionType = PiceAction.观察},
                    new BearsPark_MapPiceBean { xy = new int[] {2,-3}, actionType = PiceAction.None},
                    new BearsPark_MapPiceBean { xy = new int[] {3,-3}, actionType = PiceAction.美好的一天},
                }},
        };

        // Each card stores only the cells it covers, as offsets from its anchor, and no card here
        // lists a cell twice. The shapes are set by these offsets. Tree_4 is an L of three cells.
        // Tree_5 is a row of three with one cell under the middle. Tree_6 steps down and right
        // twice. Tree_7 is a 2x2 square. Tree_8 is a row of three with one cell under the left
        // end. The widest of them, Tree_3, Tree_5 and Tree_8, span three columns, so every Tree
        // card fits inside one 4x4 tile in the orientation listed.
        cards = new List<BearsPark_CardBean>()
        {
            new BearsPark_CardBean
            {
                // Tree_1 is the smallest card, a single anchor cell, and like Tree_2 to Tree_4 it
                // sets neither bearType nor score. All eight offset lists are built without a
                // starting capacity because their sizes vary from one to four cells. Every card
                // puts its anchor {0,0} first in pices, so pices[0] is always the anchor for the
                // cards defined in this class. All other offsets stay within x 0..2 and y 0..-2,
                // which means no Tree card reaches left of or above its anchor.
                type=CardType.Tree_1,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0 } },
                }
            },
            new BearsPark_CardBean
            {
                type=CardType.Tree_2,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                }
            },
            new BearsPark_CardBean
            {
                type=CardType.Tree_3,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                }
            },
            new BearsPark_CardBean
            {
                type=CardType.Tree_4,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType=BearType.鹿,
                type=CardType.Tree_5,
                score=1,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType=BearType.熊,
                type=CardType.Tree_6,
                score=1,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType=BearType.牛,
                type=CardType.Tree_7,
                score=1,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType=BearType.恐龙,
                type=CardType.Tree_8,
                score=1,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                }
            },
        };
        // Unlike the Tree cards, several Rock cards reach left of the anchor. Rock_3 and Rock_8
        // use x = -1, and Rock_4 uses x = -2 and -1, so code that turns offsets into board
        // positions must allow negative x. No offset in either card list has a positive y. Widths
        // range from three to five columns: Rock_4, Rock_5 and Rock_10 each span four columns, and
        // Rock_1 spans five. For example, Rock_4 runs from x = -2 to x = 1, which is 1 - (-2) + 1
        // = 4 columns wide.
        cards_fence = new List<BearsPark_CardBean>()
        {
            new BearsPark_CardBean
            {
                // Rock_1 is a straight row of five cells from x = 0 to x = 4 with y = 0
                // throughout. That is one column wider than the four columns of a single map tile,
                // so in the orientation listed it cannot sit inside one tile. Every Rock card
                // lists exactly five offsets, anchor first. Among the others, Rock_3 is a plus
                // shape centred on {0,-1}, Rock_7 is a 2x2 square with one extra cell at {2,-1},
                // and Rock_12 is a row of three with cells hanging under both ends.
                bearType= BearType.鹿,
                type=CardType.Rock_1,
                score=6,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 3,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 4,0} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.鹿,
                type=CardType.Rock_2,
                score=7,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.鹿,
                type=CardType.Rock_3,
                score=8,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ -1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.熊,
                type=CardType.Rock_4,
                score=6,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ -2,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ -1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.熊,
                type=CardType.Rock_5,
                score=7,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 3,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.熊,
                type=CardType.Rock_6,
                score=8,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.牛,
                type=CardType.Rock_7,
                score=6,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.牛,
                type=CardType.Rock_8,
                score=7,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ -1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.牛,
                type=CardType.Rock_9,
                score=8,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.恐龙,
                type=CardType.Rock_10,
                score=6,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 3,-1} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.恐龙,
                type=CardType.Rock_11,
                score=7,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-2} },
                }
            },
            new BearsPark_CardBean
            {
                bearType= BearType.恐龙,
                type=CardType.Rock_12,
                score=8,
                pices=new List<BearsPark_CardPiceBean>()
                {
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 1,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,0} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 0,-1} },
                    new BearsPark_CardPiceBean{ xy=new int[]{ 2,-1} },
                }
            },
        };

        // The outer index picks a BearType and the inner index picks a score tier. Within each
        // group the score is the group's top value minus three times the inner index. Each
        // BearType appears in exactly one inner list, so a lookup by type finds a single group.
        // Entries are not ordered by score across groups: index 4, 松果, tops out at 8, the same as
        // the first four groups, while the 9 and 10 groups come later. Reordering the outer list
        // changes which type every outer index refers to.
        goldList = new List<List<BearsPark_GoldCardBean>>()
        {
            new List<BearsPark_GoldCardBean>()
            {
                // Worked example: goldList[0] is the 鹿 group, and goldList[0][1] has score 8 - 3 *
                // 1 = 5. Likewise goldList[8][2] is 栗子 with score 10 - 3 * 2 = 4. Only three tiers
                // exist per type, so inner index 3 or more would throw ArgumentOutOfRangeException
                // on these lists as built. Every inner list is a separate object, so taking
                // entries out of one group leaves the other nine unchanged. The
                // BearsPark_GoldCardBean objects set only type and score here.
                new BearsPark_GoldCardBean{ type=BearType.鹿,score=8 },
                new BearsPark_GoldCardBean{ type=BearType.鹿,score=5 },
                new BearsPark_GoldCardBean{ type=BearType.鹿,score=2 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.熊,score=8 },
                new BearsPark_GoldCardBean{ type=BearType.熊,score=5 },
                new BearsPark_GoldCardBean{ type=BearType.熊,score=2 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.牛,score=8 },
                new BearsPark_GoldCardBean{ type=BearType.牛,score=5 },
                new BearsPark_GoldCardBean{ type=BearType.牛,score=2 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.恐龙,score=8 },
                new BearsPark_GoldCardBean{ type=BearType.恐龙,score=5 },
                new BearsPark_GoldCardBean{ type=BearType.恐龙,score=2 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.松果,score=8 },
                new BearsPark_GoldCardBean{ type=BearType.松果,score=5 },
                new BearsPark_GoldCardBean{ type=BearType.松果,score=2 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.掌印,score=9 },
                new BearsPark_GoldCardBean{ type=BearType.掌印,score=6 },
                new BearsPark_GoldCardBean{ type=BearType.掌印,score=3 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.蛋,score=9 },
                new BearsPark_GoldCardBean{ type=BearType.蛋,score=6 },
                new BearsPark_GoldCardBean{ type=BearType.蛋,score=3 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.爪印,score=9 },
                new BearsPark_GoldCardBean{ type=BearType.爪印,score=6 },
                new BearsPark_GoldCardBean{ type=BearType.爪印,score=3 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.栗子,score=10 },
                new BearsPark_GoldCardBean{ type=BearType.栗子,score=7 },
                new BearsPark_GoldCardBean{ type=BearType.栗子,score=4 },
            },
            new List<BearsPark_GoldCardBean>()
            {
                new BearsPark_GoldCardBean{ type=BearType.蜂蜜,score=10 },
                new BearsPark_GoldCardBean{ type=BearType.蜂蜜,score=7 },
                new BearsPark_GoldCardBean{ type=BearType.蜂蜜,score=4 },
            },
        };

    }
}
