using System.Collections.Generic;
public class BearsPark_Master : AlvaraBaseMaster
{
    public override void InitPlayers(List<AlvaraBasePlayerBean> players) {}
    public override void InitGameData() {}
    public override void StartGame() {}
    public override void RefreshPlayers(List<AlvaraBasePlayerBean> players) {}
    public override void AutoAction() {}
    public override void ReceivePlayerActionMessage(string jsonString) {}
    public override void ReceiveRequestRecoverMessage(int playerId) {}
    public override List<AlvaraJaveOrderPlayerBean> GetPlayersCompareData() { return null; }
    public override string GetMasterName() { return null; }
    public override List<AlvaraBasePlayerBean> GetPlayersInfo() { return null; }
    public override string GetGameOverBodyJsonString(List<AlvaraJavaGameOverPlayerBean> playerAddsBean, AlvaraBaseGameOverBean gameOverBean) { return null; }
    public override void ResetNowPlayerAction() {}
}
