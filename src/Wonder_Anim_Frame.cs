/// <summary>
/// 序列帧动画 of Wonder: the frame animation of Ciat_Anim_Frame under this name.
/// </summary>
public class Wonder_Anim_Frame : Ciat_Anim_Frame
{
}
