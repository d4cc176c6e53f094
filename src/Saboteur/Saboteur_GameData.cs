/*
 * Holds Saboteur match state in one shared instance created on first Instance() call: round
 * counters, deck size, the current actor, scores, revealed treasures and map data. Assigning
 * PlayerDataList also picks the local seat and hand according to runMode, so runMode must be set
 * before that assignment. ResetData drops the instance so the next Instance() call builds fresh
 * defaults.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saboteur
{
    public class Saboteur_GameData
    {
        public RunMode runMode = RunMode.Online;
        /// <summary>
        /// -100 means no seat, and it stays that way for any runMode other than Online or Tutorial.
        /// </summary>
        public int myIndex = -100;
        public int gameRound;
        public int bigRound;
        public int cardStackCount;
        public int nowActionUserId;
        public List<int> myHandCardList;
        public List<int> treasureShownList;
        public List<PlayerScores> playerScoresList;
        private List<PlayerData> playerDataList;

        public Dictionary<string, List<List<int>>> availableDict;
        public Dictionary<string, int> mapInfo;

        private static Saboteur_GameData instance;

        public static Saboteur_GameData Instance()
        {
            if (instance == null)
            {
                instance = new Saboteur_GameData();
            }

            return instance;
        }

        public List<PlayerData> PlayerDataList
        {
            get => playerDataList;
            set
            {
                playerDataList = value;
                myIndex = -100; // a watcher has no seat; Online and Tutorial take theirs below
                if (runMode == RunMode.Online)
                {
                    myIndex = value.FindIndex(d => d.userid == NetManager.Instance().userData.userid);
                    // myHandCardList refers to the same list object as the matched player's
                    // handCardList, so changes through either field are seen by both.
                    myHandCardList = value.Find(d => d.userid == NetManager.Instance().userData.userid).handCardList;
                }

                if (runMode == RunMode.Tutorial)
                {
                    playerDataList[0].userid = -1;
                    myIndex = 0;
                    myHandCardList = value[0].handCardList;
                }
            }
        }

        public void ResetData()
        {
            instance = null;
        }
    }
}
