/*
 * Holds the Avalon game's shared round state and fixed rule tables in one lazily created instance,
 * whose player count is taken from the network room on first access. GetRoleType combines myRole,
 * myIndex, playerroles and the per-count roleTypeList to build the role labels a player may pick
 * for another seat. GetMemberCount and GetFailCount read the tables by playerCount and round, and
 * ActionResult records are kept in actionresults. For most roles, playerroles, myRole and myIndex
 * must be set before GetRoleType is called, and round must be set before either count lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Avalon {
    public class Avalon_Data
    {
        private static Avalon_Data instance;

        public int playerCount;
        public List<ActionResult> actionresults = new List<ActionResult>();
        public int round;
        public int state;
        public int makerId;
        public int myRole;
        public int myIndex;
        public RunMode runMode = RunMode.Online;

        private List<int> Playerroles;

        /// <summary>
        /// Every assignment is logged through Debug.Log; entries are role values indexed by seat
        /// and are read by GetRoleType.
        /// </summary>
        public List<int> playerroles
        {
            get
            {
                return Playerroles;
            }
            set
            {
                Playerroles = value;
                Debug.Log("set Playerroles");
            }
        }

        /// <summary>
        /// Roles in play for this player count, beginning with unKnown; built once by
        /// InitRoleTypeList and copied by most GetRoleType branches.
        /// </summary>
        List<int> roleTypeList;

        public const string Merlin = "梅林";
        public const string Percivale = "派西维尔";
        public const string NormalLoyal = "亚瑟的忠臣";
        public const string Morgana = "莫甘娜";
        public const string Modred = "莫德雷德";
        public const string Oberyn = "奥伯伦";
        public const string Assassin = "刺客";
        public const string Lackey = "爪牙";

        public const string Instruction_5 = "好人：梅林，派西维尔，忠臣 *1\n坏人：莫甘娜，刺客";
        public const string Instruction_6 = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，刺客";
        public const string Instruction_7 = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，内奸，刺客";
        public const string Instruction_8 = "好人：梅林，派西维尔，忠臣 *3\n坏人：莫甘娜，刺客，爪牙";
        public const string Instruction_9 = "好人：梅林，派西维尔，忠臣 *3\n坏人：黑老大，莫甘娜，内奸，刺客";

        public readonly Color defaultColor = new Color(1, 0.62f, 0.26f, 1);
        public readonly Color lackeyColor = new Color(1, 0.21f, 0.21f, 1);
        public readonly Color loyalColor = new Color(0.13f, 0.43f, 1, 1);

        /// <summary>
        /// Team sizes for rounds 1 to 5, read by GetMemberCount at index round - 1.
        /// </summary>
        public readonly int[] MemberRequire_5 = new int[] { 2, 3, 2, 3, 3 };

        public readonly int[] MemberRequire_6 = new int[] { 2, 3, 4, 3, 4 };

        public readonly int[] MemberRequire_7 = new int[] { 2, 3, 3, 4, 4 };

        public readonly int[] MemberRequire_8 = new int[] { 3, 4, 4, 5, 5 };

        /// <summary>
        /// Per-round values returned by GetFailCount; only the fourth round at 7 or more players
        /// gives 2.
        /// </summary>
        public readonly int[] FailCondition_5 = new int[] { 1, 1, 1, 1, 1 };

        public readonly int[] FailCondition_6 = new int[] { 1, 1, 1, 1, 1 };

        public readonly int[] FailCondition_7 = new int[] { 1, 1, 1, 2, 1 };

        public readonly int[] FailCondition_8 = new int[] { 1, 1, 1, 2, 1 };

        public enum GameStatus
        {
            Watch,                 //观察 
            Comfirm,    //确认身份
            ChooseTeamMember,      //选人
            Speak,      //发言
            Vote,       //投票
            Task,      //做任务
            TaskEnd,    //投任务结果
            Finish       //结束游戏
        }

        /// <summary>
        /// Values start at 1 and rise by one, so Lackey is 2, Merlin 3 and so on up to
        /// MerlinOrMorgana at 10; the lists in this class store them as ints.
        /// </summary>
        public enum Role
        {
            NormalLoyal = 1,
            Lackey,
            Merlin,
            Percivale,
            Morgana,
            Assassin,
            Oberyn,
            Modred,
            unKnown,
            MerlinOrMorgana
        }

        public static Avalon_Data Instance()
        {
            // playerCount is read only here, once, so later changes to the room member list do not
            // update it, and roleTypeList is not rebuilt.
            if (instance == null)
            {
                instance = new Avalon_Data();
                instance.playerCount = NetManager.Instance().userData.roomMemberDataList.Count;
                instance.InitRoleTypeList();
            }
            return instance;
        }

        private void InitRoleTypeList()
        {
            // Example: 7 players give unKnown, Merlin, Percivale, NormalLoyal, Morgana, Assassin,
            // Oberyn, Lackey; 9 players add Modred and Oberyn before Lackey; 5, 6, 8 and any other
            // count add no extras.
            roleTypeList = new List<int>();
            roleTypeList.Add((int)Role.unKnown);
            roleTypeList.Add((int)Role.Merlin);
            roleTypeList.Add((int)Role.Percivale);
            roleTypeList.Add((int)Role.NormalLoyal);
            roleTypeList.Add((int)Role.Morgana);
            roleTypeList.Add((int)Role.Assassin);

            switch (playerCount)
            {
                case 7:
                    roleTypeList.Add((int)Role.Oberyn);
                    break;
                case 9:
                    roleTypeList.Add((int)Role.Modred);
                    roleTypeList.Add((int)Role.Oberyn);
                    break;
                case 5:
                case 6:
                default:
                    break;
            }
            roleTypeList.Add((int)Role.Lackey);
        }

        /// <summary>
        /// 玩家选择角色列表
        /// </summary>
        public List<int> GetRoleType(int index)
        {
            // A player's own seat offers only unKnown and their own role, whatever the other
            // branches would give.
            if (index == myIndex)
            {
                List<int> list = new List<int>();
                list.Add((int)Role.unKnown);
                list.Add(myRole);
                return list;
            }
            // A myRole of 0 is handled like NormalLoyal and gets a copy of the full list; the
            // role-specific branches index playerroles, so it must be set before they run.
            switch (myRole)
            {
                case 0:
                case (int)Role.NormalLoyal:
                    return new List<int>(roleTypeList);
                //刺客
                case (int)Role.Assassin:
                //莫甘娜
                case (int)Role.Morgana:
                //爪牙
                case (int)Role.Lackey:
                //莫德雷德
                case (int)Role.Modred:
                    // Example for an Assassin looking at a Morgana seat with 7 players: the copy
                    // loses Assassin, the three good roles, Oberyn and Lackey, leaving unKnown and
                    // Morgana; with 8 players Lackey stays. A Lackey viewer never removes its own
                    // role.
                    if (playerroles[index] == (int)Role.Assassin || playerroles[index] == (int)Role.Modred || playerroles[index] == (int)Role.Morgana || playerroles[index] == (int)Role.Lackey)
                    {
                        List<int> tmpList = new List<int>(roleTypeList);
                        if (myRole != (int)Role.Lackey)
                        {
                            tmpList.Remove(myRole);
                        }
                        tmpList.Remove((int)Role.Merlin);
                        tmpList.Remove((int)Role.Percivale);
                        tmpList.Remove((int)Role.NormalLoyal);

                        if (tmpList.IndexOf((int)Role.Oberyn) != -1)
                        {
                            tmpList.Remove((int)Role.Oberyn);
                        }

                        if (playerCount == 5 || playerCount == 6 || playerCount == 7)
                        {
                            tmpList.Remove((int)Role.Lackey);
                        }
                        return tmpList;
                    }
                    else
                    {
                        // Any seat outside those four roles offers unKnown and the good roles,
                        // plus Oberyn at 7 or 9 players.
                        List<int> tmpList = new List<int>();
                        tmpList.Add((int)Role.unKnown);
                        //good member
                        tmpList.Add((int)Role.Merlin);
                        tmpList.Add((int)Role.Percivale);
                        tmpList.Add((int)Role.NormalLoyal);
                        if (playerCount == 7 || playerCount == 9)
                        {
                            tmpList.Add((int)Role.Oberyn);
                        }
                        return tmpList;
                    }
                //梅林
                case (int)Role.Merlin:
                    // Example at 9 players: a NormalLoyal, Percivale or Modred seat offers
                    // unKnown, Percivale, NormalLoyal and Modred; at other counts Modred is left
                    // out.
                    if (playerroles[index] == (int)Role.NormalLoyal || playerroles[index] == (int)Role.Percivale || playerroles[index] == (int)Role.Modred)
                    {
                        List<int> tmpList = new List<int>();
                        tmpList.Add((int)Role.unKnown);
                        tmpList.Add((int)Role.Percivale);
                        tmpList.Add((int)Role.NormalLoyal);
                        if (playerCount == 9)
                        {
                            tmpList.Add((int)Role.Modred);
                        }
                        return tmpList;
                    }
                    else
                    {
                        // Example at 7 players: removing the good roles leaves unKnown, Morgana,
                        // Assassin, Oberyn, Lackey; Modred is removed only when present.
                        List<int> tmpList = new List<int>(roleTypeList);
                        tmpList.Remove((int)Role.Merlin);
                        tmpList.Remove((int)Role.Percivale);
                        tmpList.Remove((int)Role.NormalLoyal);

                        if (tmpList.IndexOf((int)Role.Modred) != -1)
                        {
                            tmpList.Remove((int)Role.Modred);
                        }

                        return tmpList;
                    }
                //派西维尔
                case (int)Role.Percivale:
                    // Merlin and Morgana seats share one choice set that includes the combined
                    // MerlinOrMorgana value.
                    if (playerroles[index] == (int)Role.Merlin || playerroles[index] == (int)Role.Morgana)
                    {
                        List<int> tmpList = new List<int>();
                        tmpList.Add((int)Role.unKnown);
                        tmpList.Add((int)Role.MerlinOrMorgana);
                        tmpList.Add((int)Role.Merlin);
                        tmpList.Add((int)Role.Morgana);
                        return tmpList;
                    }
                    else
                    {
                        // Example at 5 players: unKnown, NormalLoyal, Assassin, because Lackey is
                        // dropped at 5 and 6 players.
                        List<int> tmpList = new List<int>(roleTypeList);
                        tmpList.Remove((int)Role.Percivale);
                        tmpList.Remove((int)Role.Merlin);
                        tmpList.Remove((int)Role.Morgana);

                        if (playerCount == 5 || playerCount == 6)
                        {
                            tmpList.Remove((int)Role.Lackey);
                        }
                        return tmpList;
                    }
                //奥博伦
                case (int)Role.Oberyn:
                    // An Oberyn viewer gets the full list minus its own role, whatever the seat
                    // holds.
                    List<int> tmpList1 = new List<int>(roleTypeList);
                    tmpList1.Remove((int)Role.Oberyn);
                    return tmpList1;
                default:
                    // Returns the shared roleTypeList itself rather than a copy, so edits by the
                    // caller change later results.
                    return roleTypeList;
            }
        }

        /// <summary>
        /// round must be 1 to 5 or the array index throws. Example: 7 players in round 4 gives
        /// MemberRequire_7[3] = 4; counts other than 5, 6 and 7 use the 8-player table.
        /// </summary>
        public int GetMemberCount()
        {
            switch (playerCount)
            {
                case 5:
                    return MemberRequire_5[round - 1];
                case 6:
                    return MemberRequire_6[round - 1];
                case 7:
                    return MemberRequire_7[round - 1];
                default:
                    return MemberRequire_8[round - 1];
            }
        }

        /// <summary>
        /// Same lookup as GetMemberCount; 7 players in round 4 returns FailCondition_7[3] = 2.
        /// </summary>
        public int GetFailCount()
        {
            switch (playerCount)
            {
                case 5:
                    return FailCondition_5[round - 1];
                case 6:
                    return FailCondition_6[round - 1];
                case 7:
                    return FailCondition_7[round - 1];
                default:
                    return FailCondition_8[round - 1];
            }
        }
    }
}

namespace Avalon
{
    /// <summary>
    /// One entry of Avalon_Data.actionresults; the code here only declares its fields.
    /// </summary>
    public class ActionResult
    {
        public int round;
        public int issucess;
        public int makerIndex;
        public int agreeCount;
        public int disagreeCount;
        public List<int> membersIndex;
    }
}
