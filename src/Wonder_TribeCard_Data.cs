/*
 * Holds one tribe card's definition: its id, tag, stage, starting resources and a list of
 * functions. Each function pairs a resource Need with a Worth that may hold coin, realScore,
 * warNum, resources or skillData. ToString prints only the top-level fields, not functionList.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Wonder_TribeCard_Data
{
    public int ID;
    public int tagID;
    public int stage;
    public int[] originResources;
    /// <summary>
    /// functionList starts empty rather than null, so it can be enumerated before anything is
    /// added.
    /// </summary>
    public List<Function> functionList = new List<Function>();

    [Serializable]
    public class Function
    {
        public Need need = new Need();
        public Worth worth = new Worth();
        public string functionNeed;
        public string functionEffect;
        public class Need
        {
            public int[] resources;
        }

        [Serializable]
        public class Worth
        {
            public int coin;
            public int realScore;
            public int warNum;
            public int[] resources;
            public int[] orResources;
            public OneResource oneResource;
            public Wonder_SkillData skillData;
        }
    }

    public class OneResource
    {
        public int[] resources;
        public int[] directions;
    }

    /// <summary>
    /// 工具函数，打印出Wonder_TribeCard_Data的成员变量信息
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return "ID:" + ID.ToString() + " tagID:" + tagID.ToString() + " stage:" + this.stage.ToString()
            + " originResources:" + Wonder_Tools.ArrayToString(this.originResources);
    }
}
