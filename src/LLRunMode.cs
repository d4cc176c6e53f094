/// <summary>
/// How a Love Letter game runs. Net is the online game every scene load and reset sets;
/// NORMAL is the same mode under the name the sender checks.
/// </summary>
public enum LLRunMode
{
    Net = 0,        // 联网对战
    NORMAL = Net,
    AI,             // 人机
    Watch,          // 观战
    PlayVideo,      // 录像回放
}
