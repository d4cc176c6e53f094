/// <summary>
/// Integer colour categories for buildings: 0 to 3 for the four suits, 4 for special.
/// </summary>
public class Cita_CardType
{
    /** 宗教，蓝色 */
    public const int Religion = 0;
    /** 军事，红色 */
    public const int Military = 1;
    /** 贵族，黄色 */
    public const int Royalty = 2;
    /** 商业，绿色 */
    public const int Business = 3;

    /** 特殊，紫色 */
    public const int Special = 4;
}
