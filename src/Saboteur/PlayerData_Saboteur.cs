/*
 * Plain data holders for the Saboteur table: fixed layout values for placing hand cards in one or
 * two rows, per-player state built on RoomMemberData, and per-player score records.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saboteur
{
    public class HandCardInfos
    {
        public static readonly int Hand_CARD_SPACE = 3;
        public static readonly Vector2 HAND_CARD_SIZE = new Vector2(154, 90);

        /// <summary>
        /// The two-row layout shares x = -157 and splits y at 138 and 45, while the one-row y of 91
        /// sits between those two rows.
        /// </summary>
        public static readonly Vector3 TWO_LINE_UP_FIRST_POSTION = new Vector3(-157, 138, 0);
        public static readonly Vector3 TWO_LINE_DOWN_FIRST_POSTION = new Vector3(-157, 45, 0);

        public static readonly Vector3 ONE_LINE_FIRST_POSTION = new Vector3(-157, 91, 0);
    }

    public class PlayerData : RoomMemberData
    {
        public int role;

        public List<int> brokenToolList; //破坏的工具
        public List<int> handCardList; //自己的手牌
        public List<int> peekList;
    }


    public class PlayerScores
    {
        public int playerId;
        public int score;
        public int score1;
        public int score2;
        public int score3;
    }
}
