/// <summary>
/// 序列帧动画 of Bricks: the frame animation of Ciat_Anim_Frame under this name.
/// </summary>
public class Duel_Frame_Anim : Ciat_Anim_Frame
{
}
