/*
 * For each era a layout gives rows of horizontal slots, and CreateEraCards maps the server's flat
 * eraData onto those slots in order. It then makes one card object per slot under the era's
 * parent, places it, links it to the cards of the next row that overlap it, and hides slots marked
 * -1. RestoreEraCards makes hidden objects for cards that are already off the table. Card data
 * comes from the string table, which is parsed into a dictionary on the first lookup.
 */
using System.Collections.Generic;
using UnityEngine;

// 描    述: 创建时代卡牌
//
// Holds the era card catalogue and lays the era's cards out on the table under
// /Game/TableEraCard_1 to _3. Card numbers follow SpriteManager.GetSpriteEraCard: era 1 is 1xx,
// era 2 is 2xx, era 3 is 3xx (the guilds are 321 to 327). The server's eraData lists the table
// row by row, from the back row to the front row and left to right in each row; -1 marks a slot
// whose card has already left the table.

public class Duel_Create_EraCard
{
    /// <summary>
    /// Created on the first GetInstance; the parsed catalogue lives with this one instance, so the
    /// table is parsed once.
    /// </summary>
    private static Duel_Create_EraCard instance;

    public static Duel_Create_EraCard GetInstance()
    {
        if (instance == null)
        {
            instance = new Duel_Create_EraCard();
        }
        return instance;
    }

    /// <summary>
    /// Null until the first GetEraCardData call, then keyed by card ID.
    /// </summary>
    private Dictionary<int, Duel_EraCard_Data> allCardDatas;

    // 每个时代的牌桌：每一行卡牌的横向位置（以卡牌宽度为单位）
    private static readonly float[][] layout_1 = new float[][] {
        new float[] { -0.5f, 0.5f },
        new float[] { -1f, 0f, 1f },
        new float[] { -1.5f, -0.5f, 0.5f, 1.5f },
        new float[] { -2f, -1f, 0f, 1f, 2f },
        new float[] { -2.5f, -1.5f, -0.5f, 0.5f, 1.5f, 2.5f } };
    /// <summary>
    /// Era 2 is era 1 upside down: the back row is the widest at six cards, narrowing to two at the
    /// front, 20 slots in total like era 1.
    /// </summary>
    private static readonly float[][] layout_2 = new float[][] {
        new float[] { -2.5f, -1.5f, -0.5f, 0.5f, 1.5f, 2.5f },
        new float[] { -2f, -1f, 0f, 1f, 2f },
        new float[] { -1.5f, -0.5f, 0.5f, 1.5f },
        new float[] { -1f, 0f, 1f },
        new float[] { -0.5f, 0.5f } };
    /// <summary>
    /// Seven rows, 20 slots. The row of two at -1 and 1 is covered by pairs of the next row: -1 by
    /// -1.5 and -0.5, 1 by 0.5 and 1.5.
    /// </summary>
    private static readonly float[][] layout_3 = new float[][] {
        new float[] { -0.5f, 0.5f },
        new float[] { -1f, 0f, 1f },
        new float[] { -1.5f, -0.5f, 0.5f, 1.5f },
        new float[] { -1f, 1f },
        new float[] { -1.5f, -0.5f, 0.5f, 1.5f },
        new float[] { -1f, 0f, 1f },
        new float[] { -0.5f, 0.5f } };
    // 正面朝上的行
    private static readonly bool[] faceUp_1 = { true, false, true, false, true };
    /// <summary>
    /// One entry per layout row, rows 0, 2 and 4 face up; a shorter array would make faceUp[r]
    /// throw for the extra rows.
    /// </summary>
    private static readonly bool[] faceUp_2 = { true, false, true, false, true };
    /// <summary>
    /// Seven entries to match layout_3's seven rows.
    /// </summary>
    private static readonly bool[] faceUp_3 = { true, false, true, false, true, false, true };

    /// <summary>
    /// Layout values are in card widths, so a slot at -2.5 lands at x = -3.0.
    /// </summary>
    private const float CARD_WIDTH = 1.2f;
    /// <summary>
    /// Row r is placed at y = -0.6 * r, so the back row (r = 0) is the topmost.
    /// </summary>
    private const float ROW_HEIGHT = 0.6f;

    public List<Duel_TableEraCard> CreateEraCard_1(int[] eraData)
    {
        // The era number also chooses the parent object /Game/TableEraCard_N in
        // CreateTableEraCard.
        return CreateEraCards(eraData, 1, layout_1, faceUp_1);
    }

    public List<Duel_TableEraCard> CreateEraCard_2(int[] eraData)
    {
        return CreateEraCards(eraData, 2, layout_2, faceUp_2);
    }

    public List<Duel_TableEraCard> CreateEraCard_3(int[] eraData)
    {
        return CreateEraCards(eraData, 3, layout_3, faceUp_3);
    }

    /// <summary>
    /// One table card per slot. A card is covered by the cards of the next row that overlap it
    /// (half a card to either side); those are its two childCardIDs, -1 where there is none.
    /// </summary>
    private List<Duel_TableEraCard> CreateEraCards(int[] eraData, int eraAge, float[][] layout, bool[] faceUp)
    {
        List<Duel_TableEraCard> list = new List<Duel_TableEraCard>();
        // A null eraData creates no objects and returns an empty list.
        if (eraData == null)
        {
            return list;
        }
        // Card numbers by slot, row by row.
        List<int[]> rowIds = new List<int[]>();
        // index runs across all rows, so for era 1 entries 0 and 1 are row 0, entries 2 to 4 are
        // row 1, and so on.
        int index = 0;
        foreach (float[] row in layout)
        {
            int[] ids = new int[row.Length];
            for (int i = 0; i < row.Length; i++)
            {
                // Slots past the end of a short array get -1 and are shown as empty.
                ids[i] = index < eraData.Length ? eraData[index] : -1;
                index++;
            }
            rowIds.Add(ids);
        }

        // All card numbers are collected before any object is made, because each card needs the
        // numbers of the next row for its children.
        for (int r = 0; r < layout.Length; r++)
        {
            for (int i = 0; i < layout[r].Length; i++)
            {
                int cardId = rowIds[r][i];
                Duel_TableEraCard tableEraCard = CreateTableEraCard(cardId, eraAge);
                // Example: era 1, row 2, slot at 0.5 is placed at (0.6, -1.2, 0).
                tableEraCard.transform.localPosition = new Vector3(layout[r][i] * CARD_WIDTH, -r * ROW_HEIGHT, 0);

                int[] children = new int[] { -1, -1 };
                // The last row has nothing below it, so its cards keep -1, -1 and are uncovered.
                if (r + 1 < layout.Length)
                {
                    int c = 0;
                    for (int j = 0; j < layout[r + 1].Length && c < 2; j++)
                    {
                        // Cards of the next row that overlap this one are 0.5 away and the ones
                        // after them are 1.5 away, so 0.75 keeps only the overlapping ones.
                        // Example: era 1 row 0 card at -0.5 gets the row 1 cards at -1 and 0.
                        if (Mathf.Abs(layout[r + 1][j] - layout[r][i]) < 0.75f)
                        {
                            // The child is the next row's card number, -1 when that slot is
                            // already empty, so a card with one cover left has one -1 child.
                            children[c++] = rowIds[r + 1][j];
                        }
                    }
                }
                // Children are passed as card numbers, not as the created objects.
                tableEraCard.Init(children[0], children[1]);

                if (cardId == -1)
                {
                    // The slot's card left the table before.
                    tableEraCard.useType = Duel_TableEraCard.UseType.Cover;
                    // Hidden but kept in the list, so list positions still match eraData slots.
                    tableEraCard.gameObject.SetActive(false);
                }
                else
                {
                    tableEraCard.useType = Duel_TableEraCard.UseType.Free;
                    // Face-up depends on the row, not on the card; for era 1 rows 0, 2 and 4 show
                    // their fronts.
                    tableEraCard.SetDisplayFront(faceUp[r]);
                }
                list.Add(tableEraCard);
            }
        }
        return list;
    }

    /// <summary>
    /// A card object for a card that is off the table (built or discarded), hidden, so that it is
    /// found by its number.
    /// </summary>
    public Duel_TableEraCard RestoreEraCard(int cardId, Duel_TableEraCard.UseType useType)
    {
        // The era comes from the hundreds: 215 gives 2, and the guilds 321 to 327 give 3.
        int eraAge = cardId >= 300 ? 3 : (cardId >= 200 ? 2 : 1);
        Duel_TableEraCard tableEraCard = CreateTableEraCard(cardId, eraAge);
        // An off-table card covers nothing, so both children are -1.
        tableEraCard.Init(-1, -1);
        tableEraCard.useType = useType;
        tableEraCard.SetDisplayFront(true);
        tableEraCard.gameObject.SetActive(false);
        return tableEraCard;
    }

    public List<Duel_TableEraCard> RestoreEraCards(int[] cardIds, Duel_TableEraCard.UseType useType)
    {
        List<Duel_TableEraCard> list = new List<Duel_TableEraCard>();
        if (cardIds == null)
        {
            return list;
        }
        foreach (int cardId in cardIds)
        {
            // One object per ID, in order; repeated IDs give separate objects.
            list.Add(RestoreEraCard(cardId, useType));
        }
        return list;
    }

    private Duel_TableEraCard CreateTableEraCard(int cardId, int eraAge)
    {
        GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TableEraCard);
        // The leading slash searches only root objects; if the parent is absent the card stays at
        // the scene root, where its localPosition is its world position.
        GameObject parent = GameObject.Find("/Game/TableEraCard_" + eraAge);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        // The name carries the number, so every empty slot is named EraCard_-1.
        go.name = "EraCard_" + cardId;
        Duel_TableEraCard tableEraCard = go.GetComponent<Duel_TableEraCard>();
        // Falls back to the Duel_EraCard on the root object when the prefab's field is unset.
        if (tableEraCard.eraCard == null)
        {
            tableEraCard.eraCard = go.GetComponent<Duel_EraCard>();
        }
        // The prefab shows the card's back; the front comes from the sprite manager.
        Sprite back = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;
        // An empty slot uses the back sprite for both faces.
        Sprite front = cardId == -1 ? back : Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardId);
        tableEraCard.eraCard.SetCardData(GetEraCardData(cardId));
        tableEraCard.eraCard.SetCardSprites(front, back);
        return tableEraCard;
    }

    /// <summary>
    /// Unknown numbers, -1 among them, give a card with that ID and nothing else, which the table
    /// treats as an empty slot.
    /// </summary>
    public Duel_EraCard_Data GetEraCardData(int cardID)
    {
        if (allCardDatas == null)
        {
            allCardDatas = new Dictionary<int, Duel_EraCard_Data>();
            // Every string is parsed on this first call; a later string with the same ID replaces
            // the earlier one, and a number that int.Parse rejects throws here.
            foreach (string cardStr in cards)
            {
                Duel_EraCard_Data data = ParseCardData(cardStr);
                allCardDatas[data.ID] = data;
            }
        }
        Duel_EraCard_Data cardData;
        if (allCardDatas.TryGetValue(cardID, out cardData))
        {
            return cardData;
        }
        // Fallback data is not cached, so each call for an unknown ID returns a new object.
        cardData = new Duel_EraCard_Data();
        cardData.ID = cardID;
        return cardData;
    }

    /// <summary>
    /// Field order: 0 ID, 1 type (Duel_Element_Type), 2 era, 3 name, 4 needed resources, 5 gold,
    /// 6 chain card that builds it free, 7 gold gained, 8 card it lets build free, 9 score,
    /// 10 science (Duel_Science.ID, -1 none), 11 conflict, 12 resources made, 13 one-of resources,
    /// 14 resources bought at 1, 15 gold per own card "type,gold", 16 guild "types|gold|score",
    /// 17 description. Resource codes follow Duel_Resource.
    /// </summary>
    private Duel_EraCard_Data ParseCardData(string cardStr)
    {
        Duel_EraCard_Data card = new Duel_EraCard_Data();
        // Split keeps empty fields, so "::" gives an empty string, which SplitToArray turns into
        // null. A string needs exactly 18 fields, so the description cannot contain ':'.
        string[] a = cardStr.Split(':');
        if (a.Length != 18)
        {
            // A string with the wrong field count returns an unfilled object, which is still
            // stored in the dictionary under its unset ID.
            return card;
        }
        card.ID = int.Parse(a[0]);
        card.type = int.Parse(a[1]);
        card.eraAge = int.Parse(a[2]);
        card.name = a[3];
        card.need.resources = SplitToArray(a[4]);
        card.need.gold = int.Parse(a[5]);
        card.need.chainEraCardID = int.Parse(a[6]);
        card.worth.gold = int.Parse(a[7]);
        card.worth.chainEraCardID = int.Parse(a[8]);
        card.worth.score = int.Parse(a[9]);
        card.worth.scienceID = int.Parse(a[10]);
        card.worth.conflict = int.Parse(a[11]);
        card.worth.resources = SplitToArray(a[12]);
        card.worth.orResources = SplitToArray(a[13]);
        card.worth.oneResources = SplitToArray(a[14]);
        // For 301, "1,3" gives elementType 1 and 3 gold per card; this reads only the first two
        // numbers.
        int[] reward = SplitToArray(a[15]);
        if (reward != null)
        {
            card.worth.reward = new Duel_EraCard_Data.SameTypeReward();
            card.worth.reward.elementType = reward[0];
            card.worth.reward.eachWinGold = reward[1];
        }
        // For 321, "3|1|1" gives types [3], gold 1 and score 1; for 322, "1,2|1|1" gives types
        // [1,2].
        if (!string.IsNullOrEmpty(a[16]))
        {
            string[] adv = a[16].Split('|');
            card.worth.advReward = new Duel_EraCard_Data.AdvancedSameTypeReward();
            card.worth.advReward.elementTypes = SplitToArray(adv[0]);
            card.worth.advReward.eachWinGold = int.Parse(adv[1]);
            card.worth.advReward.eachWinScore = int.Parse(adv[2]);
        }
        card.description = a[17];
        return card;
    }

    // "1,1,2"
    private int[] SplitToArray(string str)
    {
        // An empty field means none and gives null, not an empty array, so readers of these arrays
        // must check for null.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        string[] array = str.Split(',');
        int[] result = new int[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            // Any non-numeric part makes int.Parse throw, which stops the whole catalogue load.
            result[i] = int.Parse(array[i]);
        }
        return result;
    }

    // Chosen: each card's costs, gains and chains are not in the code; the numbers follow the sprite
    // sheets (SpriteManager.GetSpriteEraCard).
    private string[] cards = new string[] {
        // 时代一
        "101:2:1:伐木场::0:-1:0:-1:0:-1:0:3:::::每回合提供木材x1",
        "102:2:1:伐木营地::1:-1:0:-1:0:-1:0:3:::::每回合提供木材x1",
        "103:2:1:黏土池::0:-1:0:-1:0:-1:0:2:::::每回合提供砖块x1",
        "104:2:1:黏土坑::1:-1:0:-1:0:-1:0:2:::::每回合提供砖块x1",
        "105:2:1:采石场::0:-1:0:-1:0:-1:0:1:::::每回合提供石料x1",
        "106:2:1:石坑::1:-1:0:-1:0:-1:0:1:::::每回合提供石料x1",
        "107:1:1:玻璃厂::1:-1:0:-1:0:-1:0:4:::::每回合提供陶瓷x1",
        "108:1:1:印坊::1:-1:0:-1:0:-1:0:5:::::每回合提供丝绸x1",
        "109:4:1:瞭望塔::0:-1:0:-1:0:-1:1::::::获得1战力",
        "110:4:1:马厩:3:0:-1:0:210:0:-1:1::::::获得1战力",
        "111:4:1:驻军:2:0:-1:0:211:0:-1:1::::::获得1战力",
        "112:4:1:栅栏::2:-1:0:306:0:-1:1::::::获得1战力",
        "113:5:1:作坊:5:0:-1:0:-1:1:2:0::::::获得工艺科技；价值1分",
        "114:5:1:药剂师:4:0:-1:0:-1:1:4:0::::::获得轮子科技；价值1分",
        "115:5:1:缮写室::2:-1:0:217:0:1:0::::::获得数理科技",
        "116:5:1:药房::2:-1:0:218:0:6:0::::::获得炼制科技",
        "117:3:1:石料储备::3:-1:0:-1:0:-1:0:::1:::石料以1金购买",
        "118:3:1:砖块储备::3:-1:0:-1:0:-1:0:::2:::砖块以1金购买",
        "119:3:1:木材储备::3:-1:0:-1:0:-1:0:::3:::木材以1金购买",
        "120:3:1:酒馆::0:-1:4:302:0:-1:0::::::立刻获得4金",
        "121:6:1:剧场::0:-1:0:221:3:-1:0::::::价值3分",
        "122:6:1:祭坛::0:-1:0:220:3:-1:0::::::价值3分",
        "123:6:1:浴场:1:0:-1:0:223:3:-1:0::::::价值3分",
        // 时代二
        "201:2:2:锯木厂::2:-1:0:-1:0:-1:0:3,3:::::每回合提供木材x2",
        "202:2:2:砖厂::2:-1:0:-1:0:-1:0:2,2:::::每回合提供砖块x2",
        "203:2:2:岩架采石场::2:-1:0:-1:0:-1:0:1,1:::::每回合提供石料x2",
        "204:1:2:吹玻璃工坊::0:-1:0:-1:0:-1:0:4:::::每回合提供陶瓷x1",
        "205:1:2:晾晒房::0:-1:0:-1:0:-1:0:5:::::每回合提供丝绸x1",
        "206:3:2:集市:2:3:-1:0:-1:0:-1:0::4,5::::每回合提供陶瓷、丝绸其中一种",
        "207:3:2:商队旅馆:4,5:2:-1:0:-1:0:-1:0::1,2,3::::每回合提供石料、砖块、木材其中一种",
        "208:3:2:海关::4:-1:0:-1:0:-1:0:::4,5:::陶瓷、丝绸以1金购买",
        "209:3:2:酿酒厂::0:-1:6:305:0:-1:0::::::立刻获得6金",
        "210:4:2:马场:2,3:0:110:0:-1:0:-1:1::::::获得1战力",
        "211:4:2:兵营::3:111:0:-1:0:-1:1::::::获得1战力",
        "212:4:2:射箭场:1,3,5:0:-1:0:308:0:-1:2::::::获得2战力",
        "213:4:2:阅兵场:2,2,4:0:-1:0:307:0:-1:2::::::获得2战力",
        "214:4:2:城墙:1,1:0:-1:0:-1:0:-1:2::::::获得2战力",
        "215:5:2:学校:3,5,5:0:-1:0:312:1:4:0::::::获得轮子科技；价值1分",
        "216:5:2:实验室:3,4,4:0:-1:0:311:1:2:0::::::获得工艺科技；价值1分",
        "217:5:2:图书馆:1,3,4:0:115:0:-1:2:1:0::::::获得数理科技；价值2分",
        "218:5:2:诊所:2,2,1:0:116:0:-1:2:6:0::::::获得炼制科技；价值2分",
        "219:6:2:法院:3,3,4:0:-1:0:-1:5:-1:0::::::价值5分",
        "220:6:2:神庙:3,5:0:122:0:318:4:-1:0::::::价值4分",
        "221:6:2:雕像:2,2:0:121:0:317:4:-1:0::::::价值4分",
        "222:6:2:讲坛:1,3:0:-1:0:315:4:-1:0::::::价值4分",
        "223:6:2:水渠:1,1,1:0:123:0:-1:5:-1:0::::::价值5分",
        // 时代三
        "301:3:3:商会:5,5:0:-1:0:-1:3:-1:0::::1,3::每张灰色卡获得3金；价值3分",
        "302:3:3:灯塔:2,2,4:0:120:0:-1:3:-1:0::::3,1::每张黄色卡获得1金；价值3分",
        "303:3:3:港口:3,4,5:0:-1:0:-1:3:-1:0::::2,2::每张棕色卡获得2金；价值3分",
        "304:3:3:军械库:1,1,4:0:-1:0:-1:3:-1:0::::4,1::每张红色卡获得1金；价值3分",
        "305:3:3:竞技场:2,1,3:0:209:0:-1:3:-1:0::::8,2::每座已建奇观获得2金；价值3分",
        "306:4:3:要塞:1,1,2,5:0:112:0:-1:0:-1:2::::::获得2战力",
        "307:4:3:斗兽场:2,2,1,1:0:213:0:-1:0:-1:2::::::获得2战力",
        "308:4:3:投石机工坊:3,3,3,4:0:212:0:-1:0:-1:2::::::获得2战力",
        "309:4:3:兵工厂:2,2,2,3,3:0:-1:0:-1:0:-1:3::::::获得3战力",
        "310:4:3:禁卫营::8:-1:0:-1:0:-1:3::::::获得3战力",
        "311:5:3:天文台:1,5,5:0:216:0:-1:2:3:0::::::获得天文科技；价值2分",
        "312:5:3:大学:2,4,5:0:215:0:-1:2:3:0::::::获得天文科技；价值2分",
        "313:5:3:学院:1,3,4,4:0:-1:0:-1:3:5:0::::::获得日圭科技；价值3分",
        "314:5:3:书院:3,3,4,5:0:-1:0:-1:3:5:0::::::获得日圭科技；价值3分",
        "315:6:3:议会大厅:2,2,1,5:0:222:0:-1:5:-1:0::::::价值5分",
        "316:6:3:方尖碑:1,1,4:0:-1:0:-1:5:-1:0::::::价值5分",
        "317:6:3:空中花园:2,2,3,3:0:221:0:-1:6:-1:0::::::价值6分",
        "318:6:3:万神殿:2,3,5,5:0:220:0:-1:6:-1:0::::::价值6分",
        "319:6:3:宫殿:2,1,3,4,4:0:-1:0:-1:7:-1:0::::::价值7分",
        "320:6:3:市政厅:1,1,1,3,3:0:-1:0:-1:7:-1:0::::::价值7分",
        // 行会
        "321:7:3:商人行会:2,3,4,5:0:-1:0:-1:0:-1:0:::::3|1|1:黄色卡较多的城市每张黄色卡获得1金、结算1分",
        "322:7:3:船主行会:2,1,4,5:0:-1:0:-1:0:-1:0:::::1,2|1|1:棕色和灰色卡较多的城市每张获得1金、结算1分",
        "323:7:3:建筑师行会:1,1,2,2,3,4:0:-1:0:-1:0:-1:0:::::8|0|2:奇观较多的城市每座奇观结算2分",
        "324:7:3:执政官行会:3,3,2,5:0:-1:0:-1:0:-1:0:::::6|1|1:蓝色卡较多的城市每张蓝色卡获得1金、结算1分",
        "325:7:3:科学家行会:2,2,3,3:0:-1:0:-1:0:-1:0:::::5|1|1:绿色卡较多的城市每张绿色卡获得1金、结算1分",
        "326:7:3:放贷人行会:1,1,3,3:0:-1:0:-1:0:-1:0:::::9|0|0:金币较多的城市每3金结算1分",
        "327:7:3:战术家行会:1,1,2,5:0:-1:0:-1:0:-1:0:::::4|1|1:红色卡较多的城市每张红色卡获得1金、结算1分",
    };
}
