/*
 * Game rules and board steps for the board game, working through fields shared across GameControl.
 * The predicate methods answer whether a seat may place a road or afford a road, build, upgrade or
 * card, and what a bank trade costs given the ports recorded by JudgePlayerReachPort. Longest-road
 * length comes from a depth-first search over each player's roads.
 * RefreshPlayerRoadLengthAndComputeLongestRoadPlayerSeat uses that search to move the 2-point
 * bonus, and it may end the game through JudgeGameOver. The step methods lay out the map and
 * robber, reset a game, switch which builds, roads and hexes accept clicks, and animate a new
 * road; CreateRoad updates ownership first and runs the bonus logic and callbacks only after its
 * animations.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

namespace CatanIsland
{
    public partial class GameControl : AlvaraGameControl
    {
        //algorithms

        public bool JudgeCanRoad(int playerSeat, RoadControl roadControl)
        {
            // Returns whether playerSeat may put a road on roadControl. An occupied road is
            // refused first. After that, one of two rule sets applies: a restricted check while
            // the player owns exactly one road outside gameInitState 2, or the general connection
            // check further down.
            if (roadControl.playerSeat != -1)
            {
                return false; //被占
            }

            // While the player owns exactly one road and gameInitState is not 2, the new road must
            // touch an end build owned by the player whose attached roads are all still empty. So
            // it can only start from a build that has no road yet. The general rules below are not
            // reached in this case, and false is returned when neither end qualifies.
            var player = playerControls[playerSeat];
            //开局第二轮不能这样
            if (gameInitState != 2 && player.RoadedNum == 1)
            {
                if (roadControl.leftBuildControl.playerSeat == playerSeat)
                {
                    var isThisSide = true; //周围没有别人修路
                    // roadControl itself was found unoccupied above, so it never fails this scan;
                    // only another road at the same build can.
                    foreach (var r in roadControl.leftBuildControl.roadControls)
                    {
                        if (r.playerSeat != -1)
                        {
                            isThisSide = false;
                            break;
                        }
                    }

                    if (isThisSide)
                    {
                        return true;
                    }
                }

                // The same test is applied to the other end, and either end passing is enough.
                if (roadControl.rightBuildControl.playerSeat == playerSeat)
                {
                    var isThisSide = true; //周围没有别人修路
                    foreach (var r in roadControl.rightBuildControl.roadControls)
                    {
                        if (r.playerSeat != -1)
                        {
                            isThisSide = false;
                            break;
                        }
                    }

                    if (isThisSide)
                    {
                        return true;
                    }
                }

                return false;
            }

            //下面是普通情况
            //是否至少有一端已经是自己的格子
            if (roadControl.leftBuildControl.playerSeat == playerSeat ||
                roadControl.rightBuildControl.playerSeat == playerSeat)
            {
                // Owning the build at either end is sufficient, whatever roads surround it.
                return true;
            }

            // With no own build at either end, the road must extend one of the player's roads. A
            // neighbouring road on the left counts only if the left build between them is empty or
            // the player's own, so an opponent's build at that junction cuts the connection. The
            // same holds on the right in the next loop.
            foreach (var r in roadControl.leftRoadControls)
            {
                if (r.playerSeat == playerSeat)
                {
                    if (roadControl.leftBuildControl.playerSeat == -1 ||
                        roadControl.leftBuildControl.playerSeat == playerSeat)
                    {
                        return true;
                    }
                }
            }

            foreach (var r in roadControl.rightRoadControls)
            {
                if (r.playerSeat == playerSeat)
                {
                    if (roadControl.rightBuildControl.playerSeat == -1 ||
                        roadControl.rightBuildControl.playerSeat == playerSeat)
                    {
                        return true;
                    }
                }
            }

            //是否至少有一端的适合造路
            return false;
        }

        /// <summary>
        /// Buying a road needs one wood and one brick and fewer than 15 roads placed. RoadedNum 14
        /// still passes and 15 is refused, matching the 15 set by ResetSingleGame and the button
        /// CreateRoad disables.
        /// </summary>
        public bool JudgeCanBuyRoad(int playerSeat)
        {
            var player = playerControls[playerSeat];
            if (player.RoadedNum > 14) //不能超过15条,第14条购买后才不能买
            {
                return false;
            }

            if (player.wood > 0 && player.brick > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A new build needs one each of wood, brick, sheep and rice, with at most 5 level-1
        /// builds: Builded1Num 4 passes and 5 is refused. Board placement is not looked at here; it
        /// is checked separately by JudgeCanBuild.
        /// </summary>
        public bool JudgeCanBuyBuild(int playerSeat)
        {
            var player = playerControls[playerSeat];
            if (player.Builded1Num > 4) //不能超过5个,第4个购买后才不能买
            {
                return false;
            }

            if (player.wood > 0 && player.brick > 0 && player.sheep > 0 && player.rice > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upgrading needs at least 2 rice and 3 stone (rice &gt; 1, stone &gt; 2). It also needs
        /// fewer than 4 level-2 builds (Builded2Num 3 passes, 4 is refused) and at least one
        /// level-1 build to upgrade.
        /// </summary>
        public bool JudgeCanBuyLevelUpBuild(int playerSeat)
        {
            var player = playerControls[playerSeat];
            if (player.Builded2Num > 3) //不能超过4个,第3个购买后才不能买
            {
                return false;
            }

            if (player.Builded1Num == 0) //还没有1级建筑
            {
                return false;
            }

            if (player.rice > 1 && player.stone > 2)
            {
                return true;
            }

            return false;
        }

        public bool JudgeCanBuyCard(int playerSeat)
        {
            // The remaining deck size is read from the CardsNum label, which ResetSingleGame sets
            // to 25. A label showing 0 blocks the purchase before any resources are checked.
            if (int.Parse(CardsNum.text) == 0)
            {
                return false;
            }

            var player = playerControls[playerSeat];
            // A card costs one sheep, one rice and one stone.
            if (player.sheep > 0 && player.rice > 0 && player.stone > 0)
            {
                return true;
            }

            return false;
        }

        public bool JudgeCanUseCard(int playerSeat)
        {
            return false;
        }

        /// <summary>
        /// Returns how many units of resourceType (1 wood, 2 brick, 3 sheep, 4 rice, 5 stone) the
        /// player gives in a bank trade, or -1 when the type is outside 1–5 or the player holds too
        /// few. A port id equal to the type gives a 2-for-1 rate, port 6 gives 3-for-1, and
        /// otherwise the rate is 4-for-1. The branches do not fall through: with port 1 and one
        /// wood the result is -1. With only port 6 and three wood it is 3, and with no port and
        /// three wood it is -1.
        /// </summary>
        public int JudgeBuyResourcePayNum(int playerSeat, int resourceType)
        {
            var playerControl = playerControls[playerSeat];
            switch (resourceType)
            {
                case 1: //木头
                    if (playerControl.reachPorts.Contains(1))
                    {
                        if (playerControl.wood > 1) return 2;
                    }
                    else if (playerControl.reachPorts.Contains(6))
                    {
                        if (playerControl.wood > 2) return 3;
                    }
                    else
                    {
                        if (playerControl.wood > 3) return 4;
                    }

                    break;
                case 2: //砖
                    if (playerControl.reachPorts.Contains(2))
                    {
                        if (playerControl.brick > 1) return 2;
                    }
                    else if (playerControl.reachPorts.Contains(6))
                    {
                        if (playerControl.brick > 2) return 3;
                    }
                    else
                    {
                        if (playerControl.brick > 3) return 4;
                    }

                    break;
                case 3: //羊
                    if (playerControl.reachPorts.Contains(3))
                    {
                        if (playerControl.sheep > 1) return 2;
                    }
                    else if (playerControl.reachPorts.Contains(6))
                    {
                        if (playerControl.sheep > 2) return 3;
                    }
                    else
                    {
                        if (playerControl.sheep > 3) return 4;
                    }

                    break;
                case 4: //蘑菇
                    if (playerControl.reachPorts.Contains(4))
                    {
                        if (playerControl.rice > 1) return 2;
                    }
                    else if (playerControl.reachPorts.Contains(6))
                    {
                        if (playerControl.rice > 2) return 3;
                    }
                    else
                    {
                        if (playerControl.rice > 3) return 4;
                    }

                    break;
                case 5: //石头
                    if (playerControl.reachPorts.Contains(5))
                    {
                        if (playerControl.stone > 1) return 2;
                    }
                    else if (playerControl.reachPorts.Contains(6))
                    {
                        if (playerControl.stone > 2) return 3;
                    }
                    else
                    {
                        if (playerControl.stone > 3) return 4;
                    }

                    break;
            }

            return -1;
        }

        //遍历道路长度
        private List<RoadControl> ComputeRoadLength(int playerSeat)
        {
            // Finds the seat's longest continuous road, returned as the ordered list of roads on
            // that path. Each owned road is tried as a start in both directions via
            // ComputeLengthStartFromRoad. A later result replaces the best only when strictly
            // longer, so ties keep the earliest one found. A seat with no roads gets an empty list
            // rather than null.
            List<RoadControl> longestList = null;
            var player = playerControls[playerSeat];
            foreach (var road in player.buildedRoadsList)
            {
                //左边建筑起算
                var leftList = ComputeLengthStartFromRoad(playerSeat, road, false, new List<RoadControl>() {road});
                if (longestList == null)
                {
                    longestList = leftList;
                }
                else if (leftList.Count > longestList.Count)
                {
                    longestList = leftList;
                }

                //右边建筑起算
                var rightList = ComputeLengthStartFromRoad(playerSeat, road, true, new List<RoadControl>() {road});
                // longestList cannot be null here, because the left result above is assigned on
                // the first pass.
                if (rightList.Count > longestList.Count)
                {
                    longestList = rightList;
                }
            }

            if (longestList == null)
            {
                longestList = new List<RoadControl>();
            }

            return longestList;
        }

        //这里改算法，不算单纯的锤子，因为没有从边界算法，单纯的寻找自己的长度
        private List<RoadControl> ComputeLengthStartFromRoad(int playerSeat, RoadControl roadControl, bool toRight,
            List<RoadControl> list)
        {
            // Depth-first search that extends the path in list from roadControl, leaving through
            // its right end when toRight is true and its left end otherwise. A neighbouring road
            // is followed only if it belongs to playerSeat, the build at that junction is empty or
            // the player's own, and it is not already in the path; that last check stops loops
            // from being walked twice. Each branch gets its own copy of the path so sibling
            // branches do not share additions. The longest branch result is returned, or list
            // itself when nothing extends it.
            var lists = new List<List<RoadControl>>();
            if (toRight)
            {
                //到了顶点别人的路算1，但是不继续遍历
                foreach (var road in roadControl.rightRoadControls)
                {
                    if (road.playerSeat == playerSeat)
                    {
                        if (roadControl.rightBuildControl.playerSeat == playerSeat ||
                            roadControl.rightBuildControl.playerSeat == -1)
                        {
                            if (!list.Contains(road))
                            {
                                var newList = new List<RoadControl>();
                                foreach (var o in list)
                                {
                                    newList.Add(o);
                                }

                                newList.Add(road);
                                // The next road is walked through its far end: ComputeRoadToRight
                                // finds which side of road the current road touches, and the
                                // search continues from the opposite side.
                                lists.Add(ComputeLengthStartFromRoad(playerSeat, road,
                                    ComputeRoadToRight(roadControl, road), newList));
                            }
                        }
                    }
                }
            }
            else
            {
                //到了顶点别人的路算1，但是不继续遍历
                foreach (var road in roadControl.leftRoadControls)
                {
                    if (road.playerSeat == playerSeat)
                    {
                        if (roadControl.leftBuildControl.playerSeat == playerSeat ||
                            roadControl.leftBuildControl.playerSeat == -1)
                        {
                            if (!list.Contains(road))
                            {
                                var newList = new List<RoadControl>();
                                foreach (var o in list)
                                {
                                    newList.Add(o);
                                }

                                newList.Add(road);
                                lists.Add(ComputeLengthStartFromRoad(playerSeat, road,
                                    ComputeRoadToRight(roadControl, road), newList));
                            }
                        }
                    }
                }
            }

            if (lists.Count > 0)
            {
                // The strict comparison keeps the first of equally long branches. For example,
                // branches of length 3, 5 and 5 return the first 5.
                var longestList = lists[0];
                foreach (var o in lists)
                {
                    if (o.Count > longestList.Count)
                    {
                        longestList = o;
                    }
                }

                return longestList;
            }
            else
            {
                return list;
            }
        }

        /// <summary>
        /// Gives the direction in which to leave roadControl after arriving from fromRoad. If
        /// fromRoad is among its right neighbours, the arrival was at the right end, so the walk
        /// continues left (false); otherwise it continues right (true).
        /// </summary>
        private bool ComputeRoadToRight(RoadControl fromRoad, RoadControl roadControl)
        {
            if (roadControl.rightRoadControls.Contains(fromRoad))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records the port reached by a build at buildPosition, using the ids read by
        /// JudgeBuyResourcePayNum: 1–5 for one resource, 6 for the general rate. Several positions
        /// map to each port, and a position not listed adds nothing.
        /// </summary>
        private void JudgePlayerReachPort(CatanPlayerControl playerControl, int buildPosition)
        {
            switch (buildPosition)
            {
                //左上角开始计算   
                case 11:
                    playerControl.reachPorts.Add(1);
                    break;
                case 16:
                    playerControl.reachPorts.Add(1);
                    break;
                case 1:
                    playerControl.reachPorts.Add(3);
                    break;
                case 5:
                    playerControl.reachPorts.Add(3);
                    break;
                case 0:
                    playerControl.reachPorts.Add(6);
                    break;
                case 3:
                    playerControl.reachPorts.Add(6);
                    break;
                case 10:
                    playerControl.reachPorts.Add(6);
                    break;
                case 15:
                    playerControl.reachPorts.Add(6);
                    break;
                case 26:
                    playerControl.reachPorts.Add(6);
                    break;
                case 53:
                    playerControl.reachPorts.Add(6);
                    break;
                //第二圈
                case 42:
                    playerControl.reachPorts.Add(2);
                    break;
                case 46:
                    playerControl.reachPorts.Add(2);
                    break;
                case 48:
                    playerControl.reachPorts.Add(4);
                    break;
                case 52:
                    playerControl.reachPorts.Add(4);
                    break;
                case 38:
                    playerControl.reachPorts.Add(5);
                    break;
                case 43:
                    playerControl.reachPorts.Add(5);
                    break;
                case 32:
                    playerControl.reachPorts.Add(6);
                    break;
                case 50:
                    playerControl.reachPorts.Add(6);
                    break;
            }
        }

        //判断
        private bool JudgeGameOver(CatanPlayerControl playerControl)
        {
            // In Online and History modes this returns false without looking at the score, so the
            // game does not end from here in those modes. Otherwise an allScore of 10 or more
            // shows the game-over screen and returns true; a score of 9 returns false.
            if (GameSettingControl.Instance().mode == GameMode.Online ||
                GameSettingControl.Instance().mode == GameMode.History)
            {
                return false; //服务器判断直接结束就行，本地模拟的判断条件不可靠
            }

            if (playerControl.allScore >= 10)
            {
                ShowGameOver();
                return true;
            }

            return false;
        }

        //game step

        private void ShowMap(MapBean datas, bool animate, Action callback)
        {
            // Builds the board from datas, whose entries are matched by index to Pices, Nums and
            // piceCoontrols. rp starts as the robber's current local position, so its z is kept
            // and only x and y move to the hex chosen below.
            var rp = Robber.transform.localPosition;
            for (var i = 0; i < datas.resourceAndIndex.Count; i++)
            {
                var bean = datas.resourceAndIndex[i];
                var resourceParent = Pices[i];
                // hexagonResource 0 uses prefab index 5, and types 1–5 use indices 0–4.
                var resourceObject = Instantiate(Prefabs_Resource[(bean.hexagonResource == 0 ? 5 : (bean.hexagonResource - 1))]);
                resourceObject.transform.SetParent(resourceParent, false);
                if (animate)
                {
                    resourceObject.transform.localScale = Vector3.zero;
                    resourceObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                }

                piceCoontrols[i].resourceType = bean.hexagonResource;
                piceCoontrols[i].num = bean.diceResourceNum;
                if (bean.diceResourceNum != 0)
                {
                    var numParent = Nums[i];
                    // Number prefabs skip 7: values up to 6 subtract 2 and values above 6 subtract
                    // 3. So 2 maps to 0, 6 to 4, 8 to 5 and 12 to 9. A zero number places no
                    // token.
                    var numObject = Instantiate(Prefabs_Num[bean.diceResourceNum -
                        (bean.diceResourceNum > 6 ? 3 : 2)]);
                    numObject.transform.SetParent(numParent, false);
                    if (animate)
                    {
                        numObject.transform.localScale = Vector3.zero;
                        numObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                    }
                }

                // The hex with resource 0 receives the robber and becomes RobberPosition. If
                // several such hexes exist the last one wins, and if none does the robber keeps
                // its x and y.
                if (bean.hexagonResource == 0)
                {
                    RobberPosition = i;
                    rp.x = resourceParent.transform.localPosition.x;
                    rp.y = resourceParent.transform.localPosition.y;
                }
            }

            // When animated, tiles and tokens grow over 0.5 s, then after a 0.5 s wait the robber
            // jumps to its hex, and only then is callback invoked. Without animation everything is
            // placed at once and callback runs synchronously.
            if (animate)
            {
                DOTween.Sequence().AppendInterval(0.5f).onComplete = () =>
                {
                    Robber.transform.DOLocalJump(rp, 1f, 1, 0.5f).onComplete = () =>
                    {
                        callback?.Invoke();
                    };
                };
            }
            else
            {
                Robber.transform.localPosition = rp;
                callback?.Invoke();
            }
        }

        /// <summary>
        /// Marks the seat in turnSeat as active. In Online and History modes the current player's
        /// timer view becomes the shared timeView and shows the countdown rounded up (timeNow 4.2
        /// shows 5). The other timers are hidden and emptied.
        /// </summary>
        private void HighlightPlayer()
        {
            for (int i = 0; i < playerControls.Count; i++)
            {
                var player = playerControls[i];
                player.turnBg.SetActive(i == turnSeat);
                player.turnImage.gameObject.SetActive(i == turnSeat);
                //时间
                if (GameSettingControl.Instance().mode == GameMode.Online ||
                    GameSettingControl.Instance().mode == GameMode.History)
                {
                    if (i == turnSeat)
                    {
                        timeView = player.timeView;
                        player.timeView.SetActive(true);
                        ChangeTimeNum((int) Math.Ceiling(timeNow));
                    }
                    else
                    {
                        player.timeView.SetActive(false);
                        // Unity defers Destroy to the end of the frame, so a childCount read once
                        // and forward indices stay valid through the whole loop.
                        var n = player.timeView.transform.childCount;
                        for (int j = 0; j < n; j++)
                        {
                            Destroy(player.timeView.transform.GetChild(j).gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the table to its pre-game state. Players, hexes, builds and roads are reset,
        /// overlay objects under layer_adder and number tokens are removed, and the flags and
        /// robber are moved back. The counters are set to the caps used by the purchase checks: 15
        /// roads, 5 builds, 4 upgrades and 25 cards.
        /// </summary>
        private void ResetSingleGame()
        {
            for (int i = 0; i < playerControls.Count; i++)
            {
                playerControls[i].ResetPlayerControl();
                RefreshPlayerInfo(i);
            }

            {
                var n = layer_adder.transform.childCount;
                for (int i = 0; i < n; i++)
                {
                    Destroy(layer_adder.transform.GetChild(i).gameObject);
                }
            }

            foreach (var npice in piceCoontrols)
            {
                npice.ResetPiceControl();
            }

            foreach (var num in Nums)
            {
                // Each number holder gets at most the single token ShowMap adds, so only child 0
                // is removed. Holders for zero-number hexes are empty and skipped.
                if (num.childCount > 0)
                {
                    Destroy(num.GetChild(0).gameObject);
                }
            }

            foreach (var buildControl in buildControls)
            {
                buildControl.ResetBuildControl();
            }

            foreach (var roadControl in roadControls)
            {
                roadControl.ResetRoadControl();
            }

            // -1 in roadLongestSeat is the no-holder value tested by
            // RefreshPlayerRoadLengthAndComputeLongestRoadPlayerSeat. Both flags return to the
            // road flag's default position.
            gameInitState = 0;
            stepCount = 1;
            RoadFlag.SetActive(false);
            RoadFlag.transform.position = RoadFlagDefaultPosition.position;
            roadLongestSeat = -1;
            RiderFlag.SetActive(false);
            RiderFlag.transform.position = RoadFlagDefaultPosition.position;
            riderSeat = -1;

            text_roadNum.text = 15.ToString();
            text_build1Num.text = 5.ToString();
            text_build2Num.text = 4.ToString();
            CardsNum.text = 25.ToString();
            actionState = PlayerActionState.Idle;
            actionBeanHold = null;

            Robber.transform.localPosition = RobberDefaultPosition.localPosition;
            RobberPosition = -1;
        }

        /// <summary>
        /// Turning on makes only the builds that pass JudgeCanBuild for this client's seat
        /// clickable. Layer 0 is Unity's Default layer and layer 2 is Ignore Raycast, so switching
        /// layers toggles whether clicks reach an object. clickType records which highlight set it:
        /// 1 here, 2 for upgrades, 3 for robbing, and 0 when cleared. Builds that fail the check
        /// are left untouched, so the off call is what resets every build.
        /// </summary>
        private void HighlightCanBuildsLocations(bool toLight)
        {
            if (toLight)
            {
                foreach (var buildControl in buildControls)
                {
                    if (JudgeCanBuild(meSeat, buildControl))
                    {
                        buildControl.clickType = 1; //第一次
                        buildControl.gameObject.layer = 0;
                        buildControl.ShowTag(true);
                    }
                }
            }
            else
            {
                foreach (var buildControl in buildControls)
                {
                    buildControl.clickType = 0;
                    buildControl.gameObject.layer = 2;
                    buildControl.ShowTag(false);
                }
            }
        }

        /// <summary>
        /// Roads follow the same pattern using JudgeCanRoad with meSeat; roads carry no clickType.
        /// </summary>
        private void HighlightCanRoadLocations(bool toLight)
        {
            if (toLight)
            {
                foreach (var roadControl in roadControls)
                {
                    if (JudgeCanRoad(meSeat, roadControl))
                    {
                        roadControl.gameObject.layer = 0;
                        roadControl.ShowTag(true);
                    }
                }
            }
            else
            {
                foreach (var roadControl in roadControls)
                {
                    roadControl.gameObject.layer = 2;
                    roadControl.ShowTag(false);
                }
            }
        }

        /// <summary>
        /// Only this client's level-1 builds are offered for upgrading, with clickType 2. Resource
        /// checks are left to JudgeCanBuyLevelUpBuild.
        /// </summary>
        private void HighlightCanLevelUpBuilds(bool toLight)
        {
            if (toLight)
            {
                foreach (var buildControl in buildControls)
                {
                    if (buildControl.playerSeat == meSeat && buildControl.level == 1)
                    {
                        buildControl.clickType = 2;
                        buildControl.gameObject.layer = 0;
                        buildControl.ShowTag(true);
                    }
                }
            }
            else
            {
                foreach (var buildControl in buildControls)
                {
                    buildControl.clickType = 0;
                    buildControl.gameObject.layer = 2;
                    buildControl.ShowTag(false);
                }
            }
        }

        /// <summary>
        /// Every hex except the robber's current one becomes clickable, so the robber must move to
        /// another hex. With RobberPosition at -1, all hexes qualify.
        /// </summary>
        private void HighlightCanRobePices(bool toLight)
        {
            for (int i = 0; i < piceCoontrols.Count; i++)
            {
                var pice = piceCoontrols[i];
                if (toLight)
                {
                    if (i != RobberPosition)
                    {
                        pice.gameObject.layer = 0;
                        pice.ShowTag(true);
                    }
                }
                else
                {
                    pice.gameObject.layer = 2;
                    pice.ShowTag(false);
                }
            }
        }

        /// <summary>
        /// Lists the builds around hex pice that are occupied and whose owner holds at least one
        /// resource. Builds of any seat are included, the acting player's among them, and a seat
        /// with two such builds appears twice.
        /// </summary>
        public List<BuildControl> ComputeCanRobeBuilds(int pice)
        {
            var piceControl = piceCoontrols[pice];
            var list = new List<BuildControl>();
            foreach (var build in piceControl.buildControls)
            {
                if (build.playerSeat != -1)
                {
                    if (playerControls[build.playerSeat].ResourceCount > 0)
                    {
                        list.Add(build);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Applies the same filter as ComputeCanRobeBuilds to the robber's hex and marks matches
        /// with clickType 3; RobberPosition must be a valid index when lighting. Clearing resets
        /// every build, not only those around the robber.
        /// </summary>
        private void HighlightCanRobeBuilds(bool toLight)
        {
            if (toLight)
            {
                var piceControl = piceCoontrols[RobberPosition];
                foreach (var build in piceControl.buildControls)
                {
                    if (build.playerSeat != -1)
                    {
                        if (playerControls[build.playerSeat].ResourceCount > 0)
                        {
                            build.clickType = 3;
                            build.gameObject.layer = 0;
                            build.ShowTag(true);
                        }
                    }
                }
            }
            else
            {
                foreach (var buildControl in buildControls)
                {
                    buildControl.clickType = 0;
                    buildControl.gameObject.layer = 2;
                    buildControl.ShowTag(false);
                }
            }
        }

        /// <summary>
        /// Recomputes every seat's longest road, stores and displays it, then moves the 2-point
        /// longest-road bonus. A seat qualifies with at least 5 roads (roadLength &gt; 4) and the
        /// longest qualifier wins. On a tie the current holder keeps it, otherwise the earlier seat
        /// does. callback runs after the bonus change and any flag animation finish; when
        /// judgeGameOver is set and the new holder reaches the winning score, it is not run at all.
        /// </summary>
        private void
            RefreshPlayerRoadLengthAndComputeLongestRoadPlayerSeat(bool judgeGameOver, Action
                callback)
        {
            int newSeat = -1;
            CatanPlayerControl thePlayerControl = null;
            List<RoadControl> list = null;
            for (int i = 0; i < playerControls.Count; i++)
            {
                var playerControl = playerControls[i];
                var l = ComputeRoadLength(i);
                playerControl.roadLength = l.Count;
                RefreshPlayerInfo(i);

                //计算最长道路
                if (playerControl.roadLength > 4)
                {
                    if (newSeat == -1)
                    {
                        newSeat = i;
                        thePlayerControl = playerControl;
                        list = l;
                    }
                    else
                    {
                        // For example, if seat 2 holds the bonus with 6 roads and seat 0 also has
                        // 6, seat 0 is taken first and seat 2 then replaces it because
                        // roadLongestSeat is 2. If seat 0 were the holder instead, seat 2 would
                        // not replace it.
                        var player = playerControls[newSeat];
                        if (playerControl.roadLength > player.roadLength)
                        {
                            newSeat = i;
                            thePlayerControl = playerControl;
                            list = l;
                        }
                        else if (playerControl.roadLength == player.roadLength) //如果平手
                        {
                            //一直保持最长的不变；
                            if (roadLongestSeat == i)
                            {
                                newSeat = i;
                                thePlayerControl = playerControl;
                                list = l;
                            }
                        }
                    }
                }
            }

            // When nobody qualifies, a previous holder loses 2 points. The flag grows toward the
            // screen point of the world origin and returns to its default spot before it is hidden
            // and callback runs. No game-over check is made here, since only a score drop happens.
            if (newSeat == -1)
            {
                if (roadLongestSeat != -1)
                {
                    PlayerAddScore(roadLongestSeat, -2);
                    roadLongestSeat = -1;

                    //旗子视觉
                    DOTween.Sequence()
                        .Append(RoadFlag.transform.DOScale(10, 0.5f))
                        .Join(RoadFlag.transform.DOMove(
                            MainCamera.WorldToScreenPoint(Vector3.zero), 0.5f))
                        .Append(RoadFlag.transform.DOScale(1, 0.5f))
                        .Join(RoadFlag.transform.DOMove(RoadFlagDefaultPosition.position, 0.5f))
                        .onComplete = () =>
                    {
                        RoadFlag.SetActive(false);
                        callback?.Invoke();
                    };
                }
                else
                {
                    callback?.Invoke();
                }
            }
            else
            {
                // On a first award the flag is handed over with the path list before the 2 points
                // are added, so the score change and game-over check happen after the flag
                // animation.
                if (roadLongestSeat == -1)
                {
                    roadLongestSeat = newSeat;

                    PlayerOwnLongestRoadFlag(roadLongestSeat, list, () =>
                    {
                        PlayerAddScore(roadLongestSeat, 2);
                        //是否结束,不是就继续
                        if (judgeGameOver)
                        {
                            if (JudgeGameOver(thePlayerControl))
                            {
                                return;
                            }
                        }

                        callback?.Invoke();
                    });
                }
                else if (roadLongestSeat != newSeat)
                {
                    // When the holder changes, the old holder loses 2 points and its info is
                    // refreshed at once. The new holder is credited only when the flag animation
                    // completes.
                    PlayerAddScore(roadLongestSeat, -2);
                    RefreshPlayerInfo(roadLongestSeat);
                    roadLongestSeat = newSeat;
                    PlayerOwnLongestRoadFlag(roadLongestSeat, list, () =>
                    {
                        PlayerAddScore(roadLongestSeat, 2);
                        //是否结束,不是就继续
                        if (judgeGameOver)
                        {
                            if (JudgeGameOver(thePlayerControl))
                            {
                                return;
                            }
                        }

                        callback?.Invoke();
                    });
                }
                else
                {
                    // When the same seat keeps the bonus, no score changes.
                    callback?.Invoke();
                }
            }
        }

        /// <summary>
        /// Places a road of playerSeat at roadControls[rcPosition]. Ownership, the road count and
        /// buildedRoadsList are updated immediately, so JudgeCanRoad and the length search see the
        /// road before any animation. The visible road appears after delayTime plus the effects.
        /// callBack receives true only when this road ends a road-card action.
        /// </summary>
        private void CreateRoad(int playerSeat, int rcPosition, float delayTime,
            Action<bool> callBack)
        {
            var roadControl = roadControls[rcPosition];
            var playerControl = playerControls[playerSeat];
            roadControl.playerSeat = playerSeat;
            playerControl.RoadedNum++;
            // The remaining-roads label and road button belong to this client, so they change only
            // on its own turn. At 15 roads the button is disabled, matching JudgeCanBuyRoad.
            if (turnSeat == meSeat)
            {
                text_roadNum.text = (15 - playerControl.RoadedNum).ToString();
                if (playerControl.RoadedNum > 14)
                {
                    Btn_road.interactable = false;
                }
            }

            playerControl.buildedRoadsList.Add(roadControl);

            DOTween.Sequence().AppendInterval(delayTime).onComplete = () =>
            {
                // In road-card mode each road adds to roadCardNum. The card ends after the second
                // road, or earlier if no legal road remains or the 15-road cap is hit; at that
                // point the card object is destroyed and the state returns to Idle.
                if (actionState == PlayerActionState.RoadCard)
                {
                    audioPlayer.playSound(sound_createRoad);
                    FlashAtPositioin(roadControl.transform.position);
                    //DO 建设动画

                    DOTween.Sequence().AppendInterval(0.5f).onComplete = () =>
                    {
                        var roadObject = Instantiate(Prefabs_Road[playerSeat]);
                        roadObject.transform.SetParent(roadControl.transform, false);
                        var angle = roadControl.rotateAngle;
                        roadObject.transform.eulerAngles = new Vector3(0, 0, angle);
                        roadObject.transform.localScale = new Vector3(0, 0, 0);
                        roadObject.transform.DOScale(1, 0.5f).onComplete = () =>
                        {
                            roadCardNum += 1;

                            bool isUseCardEnd = false;
                            // For example, the first road sets roadCardNum to 1 and the scan below
                            // still finds a legal road, so the card continues; the second road
                            // reaches 2 and ends it.
                            if (roadCardNum == 2)
                            {
                                isUseCardEnd = true;
                                if (usingCard != null)
                                {
                                    Destroy(usingCard);
                                }

                                actionState = PlayerActionState.Idle;
                                roadCardNum = 0;
                            }
                            else
                            {
                                bool can = false;
                                foreach (var r in roadControls)
                                {
                                    if (JudgeCanRoad(playerSeat, r))
                                    {
                                        can = true;
                                        break;
                                    }
                                }

                                if (!can || playerControl.RoadedNum >= 15)
                                {
                                    isUseCardEnd = true;
                                    if (usingCard != null)
                                    {
                                        Destroy(usingCard);
                                    }

                                    actionState = PlayerActionState.Idle;
                                    roadCardNum = 0;
                                }
                            }

                            RefreshPlayerRoadLengthAndComputeLongestRoadPlayerSeat(true, () =>
                            {
                                callBack?.Invoke(isUseCardEnd);
                            });
                        };
                    };
                }
                else if (gameInitState == 2)
                {
                    // In gameInitState 2, SendResourceToBuild is called first for types 1 and 2,
                    // which are wood and brick in this file's numbering. The road is built only in
                    // the completion callback of the second call, after which the longest-road
                    // bonus is recomputed with the game-over check.
                    audioPlayer.playSound(sound_sendResources);
                    SendResourceToBuild(playerSeat, 1,
                        Camera.main.WorldToScreenPoint(roadControl.transform.position));
                    SendResourceToBuild(playerSeat, 2, Camera.main.WorldToScreenPoint(
                        roadControl.transform.position),0.1f, () =>
                    {
                        audioPlayer.playSound(sound_createRoad);
                        FlashAtPositioin(roadControl.transform.position);
                        //DO 建设动画

                        DOTween.Sequence().AppendInterval(0.5f).onComplete = () =>
                        {
                            var roadObject = Instantiate(Prefabs_Road[playerSeat]);
                            roadObject.transform.SetParent(roadControl.transform, false);
                            var angle = roadControl.rotateAngle;
                            roadObject.transform.eulerAngles = new Vector3(0, 0, angle);
                            roadObject.transform.localScale = new Vector3(0, 0, 0);
                            roadObject.transform.DOScale(1, 0.5f).onComplete = () =>
                            {
                                RefreshPlayerRoadLengthAndComputeLongestRoadPlayerSeat(true,
                                    () =>
                                    {
                                        callBack?.Invoke(false);
                                    });
                            };
                        };
                    });
                }
                else
                {
                    // In the remaining case (neither road card nor gameInitState 2), only this
                    // seat's road length is updated after the build animation, and only upward.
                    // There is no longest-road award and no game-over check.
                    audioPlayer.playSound(sound_createRoad);
                    FlashAtPositioin(roadControl.transform.position);
                    //DO 建设动画

                    DOTween.Sequence().AppendInterval(0.5f).onComplete = () =>
                    {
                        var roadObject = Instantiate(Prefabs_Road[playerSeat]);
                        roadObject.transform.SetParent(roadControl.transform, false);
                        var angle = roadControl.rotateAngle;
                        roadObject.transform.eulerAngles = new Vector3(0, 0, angle);
                        roadObject.transform.localScale = new Vector3(0, 0, 0);
                        roadObject.transform.DOScale(1, 0.5f).onComplete = () =>
                        {
                            var list = ComputeRoadLength(playerSeat);
                            if (list.Count > playerControl.roadLength)
                            {
                                playerControl.roadLength = list.Count;
                            }

                            RefreshPlayerInfo(playerSeat);
                            callBack?.Invoke(false);
                        };
                    };
                }
            };
        }
    }
}
