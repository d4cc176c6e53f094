/// <summary>
/// Role ids start at 1 and give the order the roles act in; 0 means no role picked.
/// </summary>
public class Cita_HeroRole
{
    /** 不使用角色 */
    public const int None = 0;
    /** 刺客 */
    public const int Killer = 1;
    /** 盗贼 */
    public const int Thief = 2;
    /** 魔术师 */
    public const int Magician = 3;
    /** 国王 */
    public const int King = 4;
    /** 教会方丈 */
    public const int Monk = 5;
    /** 商人 */
    public const int Businessman = 6;
    /** 建筑师 */
    public const int Architect = 7;
    /** 炮兵上将 */
    public const int General = 8;

}
