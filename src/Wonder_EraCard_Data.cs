/*
 * Holds one era card's definition: its identity, type and era, what building it costs (Need) and
 * what it yields (Worth), plus a debug ToString. Wonder_CalculateHelper reads type,
 * worth.scienceID and worth.reward to compute rewards and science scores.
 */
using System;

[Serializable]
public class Wonder_EraCard_Data
{
    public int ID;
    public int type;
    public int eraAge;
    public int tagID;
    public int playerNum;
    public string name;
    public string cardNeed;
    public string cardEffect;
    /// <summary>
    /// need and worth start as empty objects, but their array fields and worth.oneResource and
    /// worth.reward stay null until filled.
    /// </summary>
    public Need need = new Need();
    public Worth worth = new Worth();

    // 时代 (eraAge)
    public class ERA_LEVEL
    {
        /// <summary>
        /// Values for eraAge, from 1 for LOW to 3 for TOP.
        /// </summary>
        public const int LOW = 1;
        public const int MIDDLE = 2;
        public const int TOP = 3;
    }

    // Card types as Wonder_Element_Type numbers them: green cards, and the tribe upgrades that
    // guild rewards count.
    public enum ElementType
    {
        Science = 4,
        Guilds = 8
    }

    public class Need
    {
        public int[] resources;
        public int coin;
        public int[] chainTagID;
    }

    public class Worth
    {
        public int coin;
        public int[] chainTagID;
        public int realScore;
        public int scienceID;
        public int warNum;
        public int[] resources;
        public int[] orResources;
        public OneResource oneResource;
        public SameTypeReward reward;
    }

    public class OneResource
    {
        public int[] resources;
        public int[] directions;
    }

    [Serializable]
    public class SameTypeReward
    {
        /// <summary>
        /// In the fields below, elementTypes lists the element ids counted, and elementDirections
        /// uses 0, -1 and 1 for the player and the left and right neighbours. eachWinCoin and
        /// eachWinScore are paid per counted card.
        /// </summary>
        public int eraCardid;
        public int[] elementTypes;
        public int eachWinCoin;
        public int eachWinScore;
        public int[] elementDirections;
    }

    /// <summary>
    /// 工具函数，打印出Wonder_EraCard_Data的成员变量信息
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // A null worth.reward prints as "null" inside the braces instead of its fields.
        return "ID:" + this.ID.ToString() + " type:" + this.type.ToString() + " eraAge:" + this.eraAge + " need.resources:" + Wonder_Tools.ArrayToString(this.need.resources)
            + " need.coin:" + this.need.coin.ToString() + " need.chainTagID:" + this.need.chainTagID + " worth.coin:" + this.worth.coin.ToString() + " worth.chainTagID:" + this.worth.chainTagID
            + " worth.realScore:" + this.worth.realScore.ToString() + " worth.scienceID:" + this.worth.scienceID.ToString() + " worth.warNum:" + this.worth.warNum.ToString()
            + " worth.resources:" + Wonder_Tools.ArrayToString(this.worth.resources) + " worth.orResources:" + Wonder_Tools.ArrayToString(this.worth.orResources)+
            " worth.oneResource.resources:"+ Wonder_Tools.ArrayToString(this.worth.oneResource.resources)
            + " worth.oneResource.directions:"+ Wonder_Tools.ArrayToString(this.worth.oneResource.directions)+
            " worth.reward:{" + (this.worth.reward!=null? "elementTypes:"+ Wonder_Tools.ArrayToString(this.worth.reward.elementTypes)+ 
            " eachWinCoin:"+this.worth.reward.eachWinCoin+ " eachWinScore:" + this.worth.reward.eachWinScore+ " elementDirections:" + Wonder_Tools.ArrayToString(this.worth.reward.elementDirections):"null")+"}";
    }
}
