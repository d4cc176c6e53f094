/// <summary>
/// Value 2 is not used; keep 3 as is since messages carry the number.
/// </summary>
public class Cita_PlayerActionType
{
    /** 主步骤，收金币|收牌 - 建造区建造 - 技能使用 */
    public const int ActionMain = 0;
    /** 重选操作，弃牌收金币 */
    public const int ActionReset = 1;
    /** 弃牌牌堆，目前没啥用，保留用于音效播报，和同步timeout时间 */
    public const int ActionAbandonCard = 3;
}
