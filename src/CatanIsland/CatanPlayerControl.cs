/*
 * Holds one seat's state on the Catan table: five resource piles, building and road counts, cards
 * in hand, and references to the seat's labels and markers. Other code reads and writes the public
 * fields directly. ResourceCount and allScore derive totals from those fields. ClickPlayer hands a
 * tap on the seat to whatever clickCallback is set. ResetPlayerControl zeroes the state and hides
 * the seat's turn view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CatanIsland
{
    /// <summary>
    /// One seat on the Catan table: the player's holdings and the seat's view.
    /// </summary>
    public class CatanPlayerControl : MonoBehaviour
    {
        public Text nicknameLabel;
        public Text scoreLabel;
        public Text resourceLabel;
        public Text roadCountLabel;
        public Text riderCountLabel;
        public Image headIconImage;
        public Image turnImage;
        public GameObject turnBg;
        public GameObject timeView;
        public GameObject vip;
        public GameObject onlineFlag;
        public GameObject speakIcon;
        public GameObject roadFlag;
        public GameObject riderFlag;
        public Transform skin;
        public Transform flag;
        public Transform dices;
        public Transform dice1;
        public Transform dice2;

        [HideInInspector]
        public int playerId;
        [HideInInspector]
        public List<string> skinUrlList = new List<string>();
        [HideInInspector]
        public int score;
        /// <summary>
        /// The piles follow the resource dialog's 1-based order: 1 wood, 2 brick, 3 sheep, 4 rice,
        /// 5 stone.
        /// </summary>
        [HideInInspector]
        public int wood;
        [HideInInspector]
        public int brick;
        [HideInInspector]
        public int sheep;
        [HideInInspector]
        public int rice;
        [HideInInspector]
        public int stone;
        /// <summary>
        /// The computer player stops buying roads once RoadedNum reaches the sum of these two
        /// counts plus four.
        /// </summary>
        [HideInInspector]
        public int Builded1Num;
        [HideInInspector]
        public int Builded2Num;
        [HideInInspector]
        public int RoadedNum;
        [HideInInspector]
        public int roadLength;
        [HideInInspector]
        public int riderNum;
        [HideInInspector]
        public int MostRiderSeat;
        [HideInInspector]
        public List<int> reachPorts = new List<int>();
        [HideInInspector]
        public List<CardBean> cards = new List<CardBean>();
        [HideInInspector]
        public List<RoadControl> buildedRoadsList = new List<RoadControl>();
        /// <summary>
        /// Road slots (indices in GameControl.roadControls) the road card lets this player build on.
        /// </summary>
        [HideInInspector]
        public List<int> FreeRoadLocations = new List<int>();
        public Action<CatanPlayerControl> clickCallback;

        /// <summary>
        /// Example: 2 wood, 1 brick and 4 stone give 7, so a half discard in
        /// CatanAIControl.ComputeDropCards drops 3.
        /// </summary>
        public int ResourceCount
        {
            get { return wood + brick + sheep + rice + stone; }
        }

        /// <summary>
        /// Score with the score cards (card types above 4) still in hand.
        /// </summary>
        public int allScore
        {
            get
            {
                int s = score;
                // Example: score 5 with cards of types 2, 5 and 6 gives 7, since only types 5 and
                // 6 are above 4.
                foreach (var card in cards)
                {
                    if (card.cardType > 4)
                    {
                        s++;
                    }
                }
                return s;
            }
        }

        /// <summary>
        /// Sets canUse on every card in hand to the same value; an empty hand leaves nothing to
        /// change.
        /// </summary>
        public void ChangeCardStatus(bool canUse)
        {
            foreach (var card in cards)
            {
                card.canUse = canUse;
            }
        }

        public void ClickPlayer()
        {
            // A seat with no handler ignores taps.
            if (clickCallback != null)
            {
                clickCallback(this);
            }
        }

        public void ResetPlayerControl()
        {
            score = 0;
            wood = 0;
            brick = 0;
            sheep = 0;
            rice = 0;
            stone = 0;
            Builded1Num = 0;
            Builded2Num = 0;
            RoadedNum = 0;
            roadLength = 0;
            riderNum = 0;
            MostRiderSeat = 0;
            // Clear empties these same list objects, so any other reference to them also sees the
            // empty list.
            reachPorts.Clear();
            cards.Clear();
            buildedRoadsList.Clear();
            FreeRoadLocations.Clear();
            // Only the turn markers and timer are hidden; the labels keep their text until
            // something else updates them.
            turnBg.SetActive(false);
            turnImage.gameObject.SetActive(false);
            timeView.SetActive(false);
        }
    }
}
