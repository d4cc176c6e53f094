/// <summary>
/// Love Letter cards by card code 1..8, in LL_Static_Data's order.
/// </summary>
public enum eLLCardType
{
    Guard = 1,      // 护卫
    Priest = 2,     // 僧侣
    Baron = 3,      // 王爷
    Handmaid = 4,   // 丫鬟
    Prince = 5,     // 皇子
    King = 6,       // 帝王
    Countess = 7,   // 嫔妃
    Princess = 8,   // 公主
}
