public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    public override void InitGuideData() {}
}
