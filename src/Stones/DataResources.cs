using System.Collections.Generic;
using LitJson;

namespace Stones
{
    /// <summary>
    /// The decks and rules a game on the device (against the computer, or the tutorial) is dealt
    /// from; online games get theirs from the server. The real card values are not in the
    /// project, so the decks below are a plain, consistent set built by rule: 40 level-1, 30
    /// level-2 and 20 level-3 cards (an equal share per colour), 10 nobles and 7 cities. Colours
    /// count 1..5 as white, blue, green, red, brown, as fcolor does elsewhere.
    /// </summary>
    public class DataResources
    {
        private static DataResources data;

        public static DataResources instance()
        {
            if (data == null)
            {
                data = new DataResources();
            }
            return data;
        }

        /// <summary>Two players: 4 stones a colour, 5 gold, nobles = players + 1.</summary>
        public GameRuleItem player2Mode = new GameRuleItem { num = 2, noble = 3, white = 4, blue = 4, green = 4, red = 4, brown = 4, gold = 5 };

        public List<CardBean> level1CardDatas = new List<CardBean>();
        public List<CardBean> level2CardDatas = new List<CardBean>();
        public List<CardBean> level3CardDatas = new List<CardBean>();
        public List<NobleCardBean> nobleDatas = new List<NobleCardBean>();
        public List<CityCardBean> cityDatas = new List<CityCardBean>();

        /// <summary>
        /// Tutorial snapshots (SynData JSON) by guide page: 0 is the opening table, 1 the table
        /// shown from page 3 on. Seat 0 is the learner (userid 0), seat 1 the robot 10001.
        /// </summary>
        public List<string> guideStrings = new List<string>();

        private DataResources()
        {
            int id = 1;
            // Cost patterns per level, rotated so each colour's cards cost the other colours.
            int[][] level1 = { new[] { 0, 1, 1, 1, 1 }, new[] { 0, 0, 2, 1, 0 }, new[] { 0, 3, 0, 0, 0 }, new[] { 0, 2, 0, 2, 0 }, new[] { 0, 1, 2, 1, 1 }, new[] { 0, 0, 0, 0, 4 }, new[] { 0, 2, 2, 0, 1 }, new[] { 0, 1, 1, 2, 1 } };
            int[][] level2 = { new[] { 0, 2, 2, 3, 0 }, new[] { 0, 3, 0, 2, 3 }, new[] { 0, 0, 5, 0, 0 }, new[] { 0, 0, 1, 4, 2 }, new[] { 0, 5, 3, 0, 0 }, new[] { 6, 0, 0, 0, 0 } };
            int[][] level3 = { new[] { 0, 7, 0, 0, 0 }, new[] { 3, 0, 3, 5, 3 }, new[] { 0, 6, 3, 0, 3 }, new[] { 0, 0, 0, 0, 7 } };
            int[] score1 = { 0, 0, 0, 0, 0, 1, 0, 0 };
            int[] score2 = { 1, 1, 2, 2, 2, 3 };
            int[] score3 = { 4, 3, 4, 5 };
            for (int color = 1; color <= 5; color++)
            {
                for (int i = 0; i < level1.Length; i++) level1CardDatas.Add(MakeCard(id++, 1, color, score1[i], level1[i]));
                for (int i = 0; i < level2.Length; i++) level2CardDatas.Add(MakeCard(id++, 2, color, score2[i], level2[i]));
                for (int i = 0; i < level3.Length; i++) level3CardDatas.Add(MakeCard(id++, 3, color, score3[i], level3[i]));
            }
            // Nobles 1..5 ask 4+4 of two neighbouring colours, 6..10 ask 3+3+3 of three.
            for (int i = 0; i < 10; i++)
            {
                int[] need = new int[5];
                if (i < 5) { need[i] = 4; need[(i + 1) % 5] = 4; }
                else { need[i - 5] = 3; need[(i - 4) % 5] = 3; need[(i - 3) % 5] = 3; }
                nobleDatas.Add(new NobleCardBean { id = i + 1, score = 3, white = need[0], blue = need[1], green = need[2], red = need[3], brown = need[4], userid = -1 });
            }
            for (int i = 0; i < 7; i++)
            {
                int[] need = new int[5];
                need[i % 5] = 3; need[(i + 2) % 5] = 2;
                cityDatas.Add(new CityCardBean { id = i + 1, score = 13 + i % 3, white = need[0], blue = need[1], green = need[2], red = need[3], brown = need[4], any = i < 5 ? 0 : 4, group = i % 2 });
            }
            guideStrings.Add(GuideSnapshot(0));
            guideStrings.Add(GuideSnapshot(1));
        }

        private static CardBean MakeCard(int id, int level, int color, int score, int[] pattern)
        {
            // The pattern is rotated so its first entry falls on the card's own colour.
            int[] cost = new int[5];
            for (int k = 0; k < 5; k++) cost[(color - 1 + k) % 5] = pattern[k];
            return new CardBean { id = id, level = level, fcolor = color, score = score, white = cost[0], blue = cost[1], green = cost[2], red = cost[3], brown = cost[4] };
        }

        /// <summary>
        /// Page 0: an opening table. Page 1: later in the game, the learner holding two white
        /// and one blue card and some stones, so a card can be bought.
        /// </summary>
        private string GuideSnapshot(int page)
        {
            List<CardBean> l1 = new List<CardBean>(level1CardDatas), l2 = new List<CardBean>(level2CardDatas), l3 = new List<CardBean>(level3CardDatas);
            List<CardBean> front = new List<CardBean>();
            for (int i = 0; i < 4; i++) { front.Add(l3[i * 4]); }
            for (int i = 0; i < 4; i++) { front.Add(l2[i * 6]); }
            for (int i = 0; i < 4; i++) { front.Add(l1[i * 8 + 1]); }
            foreach (CardBean c in front) { l1.Remove(c); l2.Remove(c); l3.Remove(c); }
            PlayerData learner = new PlayerData { userid = 0, seatnum = 0 };
            PlayerData robot = new PlayerData { userid = 10001, seatnum = 1 };
            StonesBean chips = new StonesBean { white = 4, blue = 4, green = 4, red = 4, brown = 4, gold = 5 };
            if (page == 1)
            {
                learner.white.Add(l1[0]); learner.white.Add(l1[2]); learner.blue.Add(l1[8]);
                foreach (CardBean c in learner.white) l1.Remove(c);
                l1.Remove(learner.blue[0]);
                learner.chips = new StonesBean { white = 1, blue = 1, green = 2, red = 1 };
                learner.score = 0;
                robot.chips = new StonesBean { red = 2, brown = 1 };
                chips = new StonesBean { white = 3, blue = 3, green = 2, red = 1, brown = 3, gold = 5 };
            }
            SynData syn = new SynData
            {
                firstseat = 0,
                players = new List<PlayerData> { learner, robot },
                player = new PlayerBean { userid = 0, seatnum = 0 },
                game = new GameData
                {
                    cardList = new CardsData { levelOne = l1, levelTwo = l2, levelThree = l3 },
                    nobleList = nobleDatas.GetRange(0, 3),
                    frontCard = front,
                    chips = chips,
                },
            };
            return JsonMapper.ToJson(syn);
        }

        public List<CardBean> RandomCardList(List<CardBean> cards)
        {
            return Shuffle(cards);
        }

        public List<NobleCardBean> RandomNobleList(List<NobleCardBean> nobles)
        {
            return Shuffle(nobles);
        }

        public List<CityCardBean> RandomCityList(List<CityCardBean> citys)
        {
            return Shuffle(citys);
        }

        /// <summary>A shuffled copy of fresh beans (a game changes its beans, so each deal copies them).</summary>
        private static List<T> Shuffle<T>(List<T> list)
        {
            List<T> result = JsonMapper.ToObject<List<T>>(JsonMapper.ToJson(list));
            for (int i = result.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T t = result[i]; result[i] = result[j]; result[j] = t;
            }
            return result;
        }
    }
}
