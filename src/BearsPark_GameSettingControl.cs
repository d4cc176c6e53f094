


/// <summary>
/// 熊熊乐园 游戏控制类(设置)
/// </summary>
public class BearsPark_GameSettingControl
{
    /// <summary>
    /// 标题
    /// </summary>
    public string title;
    /// <summary>
    /// 读秒
    /// </summary>
    public int timeout;

    private static BearsPark_GameSettingControl settingControl;
    /// <summary>
    /// 游戏单利
    /// </summary>
    /// <returns></returns>
    public static BearsPark_GameSettingControl Instance() {
        if (settingControl == null) {
            settingControl = new BearsPark_GameSettingControl();
        }
        return settingControl;
    }
    public GameMode mode = GameMode.Online;

    #region 逻辑相关

    /// <summary>
    /// 玩家的数量
    /// </summary>
    public int playerNum = 2;
    #endregion
}
