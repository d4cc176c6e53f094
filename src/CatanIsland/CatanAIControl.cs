using System.Collections.Generic;
using UnityEngine;

namespace CatanIsland
{
    /// <summary>
    /// The computer players' choices in a game on the device. It only picks moves; GameControl
    /// plays them out with the same rules (JudgeCan...) the local player's buttons use.
    /// </summary>
    public class CatanAIControl
    {
        static CatanAIControl instance;
        // Bank trades in the current turn; trading stops after two so a turn always ends.
        int tradesThisTurn;

        public static CatanAIControl Instance()
        {
            if (instance == null)
            {
                instance = new CatanAIControl();
            }
            return instance;
        }

        /// <summary>
        /// One move for seat's turn after the dice: level up, build, road, buy a card, trade with
        /// the bank towards a build, or finish the turn.
        /// </summary>
        public PlayerActionBean ComputeAction(GameControl gameControl, int seat)
        {
            var player = gameControl.playerControls[seat];
            var action = new PlayerActionBean
            {
                playerId = player.playerId,
                seatNum = seat,
                isRobot = true,
            };
            if (gameControl.JudgeCanBuyLevelUpBuild(seat))
            {
                foreach (var build in gameControl.buildControls)
                {
                    if (build.playerSeat == seat && build.level == 1)
                    {
                        action.actionType = (int)PlayerBehavior.LEVELUP;
                        action.position = build.index;
                        return action;
                    }
                }
            }
            if (gameControl.JudgeCanBuyBuild(seat))
            {
                int p = ComputeBuildPosition(gameControl, seat);
                if (p != -1)
                {
                    action.actionType = (int)PlayerBehavior.BUILD;
                    action.position = p;
                    return action;
                }
            }
            if (gameControl.JudgeCanBuyRoad(seat) && player.RoadedNum < player.Builded1Num + player.Builded2Num + 4)
            {
                int r = ComputRoadPosition(gameControl, seat);
                if (r != -1)
                {
                    action.actionType = (int)PlayerBehavior.ROAD;
                    action.position = r;
                    return action;
                }
            }
            if (gameControl.JudgeCanBuyCard(seat) && gameControl.gameCards != null && gameControl.gameCards.Count > 0)
            {
                action.actionType = (int)PlayerBehavior.BUYCARD;
                action.cardIndex = gameControl.gameCards[0];
                return action;
            }
            if (tradesThisTurn < 2)
            {
                int[] hold = { player.wood, player.brick, player.sheep, player.rice, player.stone };
                int need = -1;
                for (int t = 1; t <= 5; t++)
                {
                    if (hold[t - 1] == 0) { need = t; break; }
                }
                if (need != -1)
                {
                    for (int t = 1; t <= 5; t++)
                    {
                        if (t == need) continue;
                        int pay = gameControl.JudgeBuyResourcePayNum(seat, t);
                        if (pay != -1 && hold[t - 1] - pay >= 1)
                        {
                            tradesThisTurn++;
                            action.actionType = (int)PlayerBehavior.EXCHANGE;
                            action.resource = new List<int> { need };
                            action.castoff = new List<int>();
                            for (int i = 0; i < pay; i++) action.castoff.Add(t);
                            return action;
                        }
                    }
                }
            }
            tradesThisTurn = 0;
            action.actionType = (int)PlayerBehavior.FINISHACTION;
            return action;
        }

        /// <summary>
        /// The free spot JudgeCanBuild allows with the best dice odds around it; -1 if none.
        /// </summary>
        public int ComputeBuildPosition(GameControl gameControl, int seat)
        {
            int best = -1;
            int bestValue = -1;
            for (int i = 0; i < gameControl.buildControls.Count; i++)
            {
                var build = gameControl.buildControls[i];
                if (!gameControl.JudgeCanBuild(seat, build))
                {
                    continue;
                }
                int value = 0;
                foreach (var pice in build.piceCoontrols)
                {
                    if (pice.resourceType != (int)PiceType.BLUEOCEAN && pice.num != 0)
                    {
                        value += 6 - Mathf.Abs(7 - pice.num);
                    }
                }
                if (value > bestValue)
                {
                    bestValue = value;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// A road slot JudgeCanRoad allows, preferring one that ends at a spot still open for a
        /// building; -1 if none.
        /// </summary>
        public int ComputRoadPosition(GameControl gameControl, int seat)
        {
            int first = -1;
            for (int i = 0; i < gameControl.roadControls.Count; i++)
            {
                var road = gameControl.roadControls[i];
                if (!gameControl.JudgeCanRoad(seat, road))
                {
                    continue;
                }
                if (first == -1)
                {
                    first = i;
                }
                if (OpenSpot(road.leftBuildControl) || OpenSpot(road.rightBuildControl))
                {
                    return i;
                }
            }
            return first;
        }

        static bool OpenSpot(BuildControl build)
        {
            if (build == null || build.level != 0) return false;
            foreach (var b in build.buildControls)
            {
                if (b.level != 0) return false;
            }
            return true;
        }

        /// <summary>
        /// The tile (not the robber's) with the most of the other players' buildings and none of
        /// seat's own; any other tile when no such tile exists.
        /// </summary>
        public int ComputePlaceTheRobe(GameControl gameControl, int seat)
        {
            int best = -1;
            int bestValue = int.MinValue;
            for (int i = 0; i < gameControl.piceCoontrols.Count; i++)
            {
                if (i == gameControl.RobberPosition)
                {
                    continue;
                }
                int value = 0;
                foreach (var build in gameControl.piceCoontrols[i].buildControls)
                {
                    if (build.playerSeat == -1) continue;
                    value += build.playerSeat == seat ? -10 : build.level;
                }
                if (value > bestValue)
                {
                    bestValue = value;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// The seat to rob at the robber's tile: the first other player there holding resources,
        /// or -1.
        /// </summary>
        public int ComputeRobePlayer(GameControl gameControl, int robePosition, int seat)
        {
            foreach (var build in gameControl.ComputeCanRobeBuilds(robePosition))
            {
                if (build.playerSeat != seat)
                {
                    return build.playerSeat;
                }
            }
            return -1;
        }

        /// <summary>
        /// Half the seat's resources (rounded down), taken one at a time from the biggest pile.
        /// </summary>
        public List<int> ComputeDropCards(GameControl gameControl, int seat)
        {
            var player = gameControl.playerControls[seat];
            int[] hold = { player.wood, player.brick, player.sheep, player.rice, player.stone };
            var drop = new List<int>();
            int count = player.ResourceCount / 2;
            for (int n = 0; n < count; n++)
            {
                int max = 0;
                for (int t = 1; t < 5; t++)
                {
                    if (hold[t] > hold[max]) max = t;
                }
                hold[max]--;
                drop.Add(max + 1);
            }
            return drop;
        }
    }
}
