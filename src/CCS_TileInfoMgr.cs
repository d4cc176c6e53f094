using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tile kinds: how many of each are in the deck (tileCountArray) and their marker positions
/// (flagPosInfoList, one list over all kinds; GetFlagPosByTileID gives a kind's). Kinds 0..23 are
/// the base game's tiles A..X (0 and 1 monasteries, 2 the full city, 3 the start tile, 3..11 one or
/// two single city sides, 5, 6 and 12..15 two joined city sides, 16..19 three, 20..23 roads only);
/// the deck holds 71 of them plus the start tile. Kinds 24..35 are the 36-kind set's extra tiles,
/// one each (24 its start), whose layouts are chosen here (the first commit does not describe them).
///
/// Sides are numbered left 0, top 1, right 2, bottom 3; side s has sub-edges 3s..3s+2, running
/// clockwise (left bottom to top, top left to right, right top to bottom, bottom right to left).
/// A city covers its sides' three sub-edges, a road its side's middle one, and a field the grass
/// sub-edges between roads (and between the sides of a city that crosses the tile).
/// </summary>
public class CCS_TileInfoMgr
{
    public int[] tileCountArray;
    public List<FlagPosInfo> flagPosInfoList = new List<FlagPosInfo>();

    // Per kind: side types (C city, R road, F field) for left, top, right, bottom; the cities and
    // roads as groups of joined sides; a monastery; whether the city splits the fields.
    class TileDef
    {
        public string sides;
        public int[][] cities;
        public int[][] roads;
        public bool monastery;
        public bool citySplitsFields;
    }

    readonly List<TileDef> defs = new List<TileDef>();

    static int[][] G(params int[][] groups) { return groups; }
    static int[] S(params int[] sides) { return sides; }

    public CCS_TileInfoMgr()
    {
        tileCountArray = new int[] { 2, 4, 1, 3, 5, 2, 1, 3, 2, 3, 3, 3, 2, 3, 2, 3, 1, 3, 2, 1, 8, 9, 4, 1,
                                     1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        Add("FFFR", G(), G(S(3)), true);                 // 0  A
        Add("FFFF", G(), G(), true);                     // 1  B
        Add("CCCC", G(S(0, 1, 2, 3)), G());              // 2  C
        Add("RCRF", G(S(1)), G(S(0, 2)));                // 3  D start
        Add("FCFF", G(S(1)), G());                       // 4  E
        Add("CFCF", G(S(0, 2)), G(), false, true);       // 5  F
        Add("CFCF", G(S(0, 2)), G(), false, true);       // 6  G
        Add("CFCF", G(S(0), S(2)), G());                 // 7  H
        Add("CCFF", G(S(0), S(1)), G());                 // 8  I
        Add("FCRR", G(S(1)), G(S(2, 3)));                // 9  J
        Add("RCFR", G(S(1)), G(S(0, 3)));                // 10 K
        Add("RCRR", G(S(1)), G(S(0), S(2), S(3)));       // 11 L
        Add("CCFF", G(S(0, 1)), G());                    // 12 M
        Add("CCFF", G(S(0, 1)), G());                    // 13 N
        Add("CCRR", G(S(0, 1)), G(S(2, 3)));             // 14 O
        Add("CCRR", G(S(0, 1)), G(S(2, 3)));             // 15 P
        Add("CCCF", G(S(0, 1, 2)), G());                 // 16 Q
        Add("CCCF", G(S(0, 1, 2)), G());                 // 17 R
        Add("CCCR", G(S(0, 1, 2)), G(S(3)));             // 18 S
        Add("CCCR", G(S(0, 1, 2)), G(S(3)));             // 19 T
        Add("RFRF", G(), G(S(0, 2)));                    // 20 U
        Add("RFFR", G(), G(S(0, 3)));                    // 21 V
        Add("RFRR", G(), G(S(0), S(2), S(3)));           // 22 W
        Add("RRRR", G(), G(S(0), S(1), S(2), S(3)));     // 23 X
        // Kinds 24..35, the 36-kind set's extra tiles: values chosen (the first commit does not
        // describe them), each a layout the base set lacks, but 24, the start, which is laid out as 3.
        Add("RCRF", G(S(1)), G(S(0, 2)));                // 24 start
        Add("CRRR", G(S(0)), G(S(1), S(2), S(3)));       // 25 city and a crossroads
        Add("CCRF", G(S(0, 1)), G(S(2)));                // 26 two joined city sides, a road ending
        Add("RFRF", G(), G(S(0), S(2)), true);           // 27 monastery, two roads ending at it
        Add("CFRF", G(S(0)), G(S(2)));                   // 28 city, a road ending opposite
        Add("FCFF", G(S(1)), G(), true);                 // 29 monastery beside a city
        Add("CFCR", G(S(0, 2)), G(S(3)), false, true);   // 30 city across, a road ending at it
        Add("CCRR", G(S(0, 1)), G(S(2), S(3)));          // 31 two joined city sides, two roads ending
        Add("RRFF", G(), G(S(0), S(1)), true);           // 32 monastery, two roads ending at it
        Add("RCFF", G(S(1)), G(S(0)));                   // 33 city, a road ending beside it
        Add("RRRF", G(), G(S(0), S(1), S(2)), true);     // 34 monastery, three roads ending at it
        Add("RRRR", G(), G(S(0), S(1), S(2), S(3)), true); // 35 monastery, four roads ending at it
    }

    /// <summary>Fills list with the marker positions of tile kind tileID.</summary>
    public void GetFlagPosByTileID(int tileID, List<FlagPosInfo> list)
    {
        list.Clear();
        foreach (FlagPosInfo info in flagPosInfoList)
        {
            if (info.tileID == tileID)
            {
                list.Add(info);
            }
        }
    }

    /// <summary>The side type (C, R or F) of kind tileID's side, unrotated; '?' for an undescribed kind.</summary>
    public char GetSideType(int tileID, int side)
    {
        if (tileID < 0 || tileID >= defs.Count)
        {
            return '?';
        }
        return defs[tileID].sides[((side % 4) + 4) % 4];
    }

    static Vector2 SubEdgePos(int sub)
    {
        int side = sub / 3;
        float t = (sub % 3 - 1) * 30f;
        switch (side)
        {
            case 0: return new Vector2(-50f, t);
            case 1: return new Vector2(t, 50f);
            case 2: return new Vector2(50f, -t);
            default: return new Vector2(-t, -50f);
        }
    }

    static Vector2 Middle(IEnumerable<int> subs, float scale)
    {
        Vector2 sum = Vector2.zero;
        int n = 0;
        foreach (int s in subs)
        {
            sum += SubEdgePos(s);
            n++;
        }
        return n == 0 ? Vector2.zero : sum * (scale / n);
    }

    FlagPosInfo NewInfo(int tileID, int type)
    {
        FlagPosInfo info = new FlagPosInfo();
        info.sequence = flagPosInfoList.Count;
        info.tileID = tileID;
        info.type = type;
        flagPosInfoList.Add(info);
        return info;
    }

    void Add(string sides, int[][] cities, int[][] roads, bool monastery = false, bool citySplitsFields = false)
    {
        int tileID = defs.Count;
        defs.Add(new TileDef { sides = sides, cities = cities, roads = roads, monastery = monastery, citySplitsFields = citySplitsFields });

        // Which sub-edges hold what: C city, R road, G grass.
        char[] kind = new char[12];
        for (int sub = 0; sub < 12; sub++)
        {
            char side = sides[sub / 3];
            kind[sub] = side == 'C' ? 'C' : (side == 'R' && sub % 3 == 1 ? 'R' : 'G');
        }

        // Fields: runs of grass around the edge, cut by roads (and by a crossing city).
        int[] field = new int[12];
        for (int i = 0; i < 12; i++) field[i] = -1;
        int start = -1;
        for (int i = 0; i < 12; i++)
        {
            if (kind[i] == 'R' || (citySplitsFields && kind[i] == 'C'))
            {
                start = i;
                break;
            }
        }
        int fieldCount = 0;
        if (start < 0)
        {
            for (int i = 0; i < 12; i++)
            {
                if (kind[i] == 'G')
                {
                    field[i] = 0;
                    fieldCount = 1;
                }
            }
        }
        else
        {
            int current = -1;
            for (int k = 1; k <= 12; k++)
            {
                int i = (start + k) % 12;
                if (kind[i] == 'R' || (citySplitsFields && kind[i] == 'C'))
                {
                    current = -1;
                }
                else if (kind[i] == 'G')
                {
                    if (current < 0) current = fieldCount++;
                    field[i] = current;
                }
            }
        }

        // Cities.
        foreach (int[] city in cities)
        {
            FlagPosInfo info = NewInfo(tileID, (int)CCS_FlagPosType.City);
            foreach (int side in city)
            {
                for (int k = 0; k < 3; k++) info.subEdgeList.Add(side * 3 + k);
            }
            List<int> ownFields = new List<int>();
            foreach (int sub in info.subEdgeList)
            {
                foreach (int next in new[] { (sub + 11) % 12, (sub + 1) % 12 })
                {
                    if (field[next] >= 0 && !ownFields.Contains(field[next])) ownFields.Add(field[next]);
                }
            }
            for (int i = 0; i < 12; i++)
            {
                if (field[i] >= 0 && ownFields.Contains(field[i])) info.cityOwnGrassSubEdgeList.Add(i);
            }
            info.pos = Middle(info.subEdgeList, city.Length == 4 ? 0f : 0.6f);
        }

        // Roads.
        foreach (int[] road in roads)
        {
            FlagPosInfo info = NewInfo(tileID, (int)CCS_FlagPosType.Road);
            foreach (int side in road) info.subEdgeList.Add(side * 3 + 1);
            info.pos = Middle(info.subEdgeList, road.Length == 1 ? 0.6f : 0.4f);
        }

        // Fields.
        for (int f = 0; f < fieldCount; f++)
        {
            FlagPosInfo info = NewInfo(tileID, (int)CCS_FlagPosType.Grass);
            for (int i = 0; i < 12; i++)
            {
                if (field[i] != f) continue;
                info.subEdgeList.Add(i);
                int side = i / 3;
                bool wholeSide = sides[side] == 'F' && field[side * 3] == f && field[side * 3 + 1] == f && field[side * 3 + 2] == f;
                info.grassEdgeTypeList.Add(wholeSide ? 1 : 0);
            }
            info.pos = Middle(info.subEdgeList, 0.7f);
        }

        if (monastery)
        {
            FlagPosInfo info = NewInfo(tileID, (int)CCS_FlagPosType.Temple);
            info.pos = Vector2.zero;
        }
    }
}
