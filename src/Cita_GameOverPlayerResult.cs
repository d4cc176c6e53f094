/// <summary>
/// 结算列表里面的单个玩家的数据
/// </summary>
[System.Serializable]
public class Cita_GameOverPlayerResult
{
    public int playerId;
    public string nickname;
    public string avatarUrl;
    public int addGold;      // 返利值
    public int addStanding;  // 所增加的排位分
    public int addExp;       // 所增加的经验值
    public int sortnum;      // 排名数
    public int iswin;        // 若为0则是输的，为1则是赢的,为2则是平的
    public ScoreSet scoreSet = new ScoreSet();

    /// <summary>
    /// 分数明细, totalScore is the sum of the other five.
    /// </summary>
    [System.Serializable]
    public class ScoreSet
    {
        public int buildScore;        // 建造价值总和
        public int fiveTypeScore;     // 五种建造卡
        public int firstFinishScore;  // 率先达成七个建筑
        public int otherFinishScore;  // 达成七个建筑
        public int specialScore;      // 特殊计分
        public int totalScore;
        public int lastHeroid;        // 最后一轮的角色
    }
}
