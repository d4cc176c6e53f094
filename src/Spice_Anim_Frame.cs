/// <summary>
/// 序列帧动画 of Spice Road: the frame animation of Ciat_Anim_Frame under this name.
/// </summary>
public class Spice_Anim_Frame : Ciat_Anim_Frame
{
}
