using System.Collections.Generic;

namespace CatanIsland
{
    /// <summary>
    /// How the board's 19 tiles, 54 building spots and 72 road slots touch, by their child index
    /// in ResourcesLayer, BuildsLayer and RoadsLayer. Tiles run row by row from the top (3, 4, 5,
    /// 4, 3), left to right. Building spots run by height, top first, along the twelve levels of
    /// tile corners (3, 4, 4, 5, 5, 6, 6, 5, 5, 4, 4, 3), left to right, as the ports
    /// (GameControl.JudgePlayerReachPort) and the tutorial's snapshot place them. Road slots run
    /// by the six zig-zag rows of corners: each row's slanted roads (6, 8, 10, 10, 8, 6) followed
    /// by the upright roads below it (4, 5, 6, 5, 4), left to right; so roads
    /// 0, 2, 4 lean -60 and 1, 3, 5 lean 60, as GameControl.InitGame sets them. A road's left
    /// spot is its left end (its upper end for an upright road).
    /// </summary>
    public class MapPropertys
    {
        public List<int>[] buildsForPice;
        public List<int>[] buildsForBuild;
        public List<int>[] picesForBuild;
        public List<int>[] roadsForBuild;
        public int[] buildForRoadLeft;
        public int[] buildForRoadRight;
        public List<int>[] roadsForRoadLeft;
        public List<int>[] roadsForRoadRight;

        public MapPropertys()
        {
            // Tile centres on a grid where neighbours in a row are 2 apart and rows are 3 apart;
            // a tile's corners are (x, y-2) top, (x±1, y-1), (x±1, y+1) and (x, y+2) bottom.
            int[] rowTiles = { 3, 4, 5, 4, 3 };
            var tileCenters = new List<int[]>();
            for (int r = 0; r < rowTiles.Length; r++)
            {
                for (int c = 0; c < rowTiles[r]; c++)
                {
                    tileCenters.Add(new[] { 2 * c + (5 - rowTiles[r]), 3 * r });
                }
            }

            var spotKeys = new List<long>();
            var tileCorners = new List<long[]>();
            foreach (var t in tileCenters)
            {
                int x = t[0], y = t[1];
                var corners = new long[]
                {
                    Key(x, y - 2), Key(x + 1, y - 1), Key(x + 1, y + 1),
                    Key(x, y + 2), Key(x - 1, y + 1), Key(x - 1, y - 1)
                };
                tileCorners.Add(corners);
                foreach (var k in corners)
                {
                    if (!spotKeys.Contains(k)) spotKeys.Add(k);
                }
            }
            // Spots by height (top first), then left to right.
            spotKeys.Sort((a, b) =>
            {
                if (Y(a) != Y(b)) return Y(a).CompareTo(Y(b));
                return X(a).CompareTo(X(b));
            });

            int spots = spotKeys.Count;
            buildsForPice = new List<int>[tileCenters.Count];
            picesForBuild = NewLists(spots);
            buildsForBuild = NewLists(spots);
            roadsForBuild = NewLists(spots);
            var edges = new List<int[]>();
            for (int i = 0; i < tileCorners.Count; i++)
            {
                buildsForPice[i] = new List<int>();
                var corners = tileCorners[i];
                for (int k = 0; k < 6; k++)
                {
                    int s = spotKeys.IndexOf(corners[k]);
                    buildsForPice[i].Add(s);
                    picesForBuild[s].Add(i);
                    int n = spotKeys.IndexOf(corners[(k + 1) % 6]);
                    if (!buildsForBuild[s].Contains(n))
                    {
                        buildsForBuild[s].Add(n);
                        buildsForBuild[n].Add(s);
                        edges.Add(new[] { s, n });
                    }
                }
            }

            // Road order: slanted roads of zig-zag row r, then the upright roads under row r.
            edges.Sort((a, b) =>
            {
                int ga = RoadGroup(spotKeys, a), gb = RoadGroup(spotKeys, b);
                if (ga != gb) return ga.CompareTo(gb);
                return (X(spotKeys[a[0]]) + X(spotKeys[a[1]])).CompareTo(X(spotKeys[b[0]]) + X(spotKeys[b[1]]));
            });

            buildForRoadLeft = new int[edges.Count];
            buildForRoadRight = new int[edges.Count];
            for (int i = 0; i < edges.Count; i++)
            {
                int a = edges[i][0], b = edges[i][1];
                long ka = spotKeys[a], kb = spotKeys[b];
                bool aFirst = X(ka) != X(kb) ? X(ka) < X(kb) : Y(ka) < Y(kb);
                buildForRoadLeft[i] = aFirst ? a : b;
                buildForRoadRight[i] = aFirst ? b : a;
                roadsForBuild[a].Add(i);
                roadsForBuild[b].Add(i);
            }
            roadsForRoadLeft = NewLists(edges.Count);
            roadsForRoadRight = NewLists(edges.Count);
            for (int i = 0; i < edges.Count; i++)
            {
                foreach (var r in roadsForBuild[buildForRoadLeft[i]])
                {
                    if (r != i) roadsForRoadLeft[i].Add(r);
                }
                foreach (var r in roadsForBuild[buildForRoadRight[i]])
                {
                    if (r != i) roadsForRoadRight[i].Add(r);
                }
            }
        }

        static List<int>[] NewLists(int n)
        {
            var lists = new List<int>[n];
            for (int i = 0; i < n; i++) lists[i] = new List<int>();
            return lists;
        }

        static long Key(int x, int y) { return ((long)(y + 100) << 16) | (long)(x + 100); }
        static int X(long key) { return (int)(key & 0xFFFF) - 100; }
        static int Y(long key) { return (int)(key >> 16) - 100; }
        static int ZigRow(int y) { return (y + 2) / 3; }

        static int RoadGroup(List<long> spotKeys, int[] edge)
        {
            int ya = Y(spotKeys[edge[0]]), yb = Y(spotKeys[edge[1]]);
            int ra = ZigRow(ya), rb = ZigRow(yb);
            // Slanted roads join two spots of the same zig-zag row; upright ones join row r to r+1.
            return ra == rb ? ra * 2 : System.Math.Min(ra, rb) * 2 + 1;
        }
    }
}
