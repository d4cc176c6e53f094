using UnityEngine;

/// <summary>
/// 播放器 预设资源（游牌通用的资源）存放位置
/// 升级可能需要修改
/// </summary>
public class Art_ResourceRoot : MonoBehaviour
{
	//手牌数据类
	public GameObject prefab_HandCard;
	//音频和声音播放器
	public GameObject prefab_AudioManager;
	//得分显示预设
	public GameObject prefab_GoldNum;
	//背景图片卡片
	public GameObject prefab_BgImageCard;
	//炸弹倍数动画
	public GameObject prefab_Anim_Money_X;
	//炸弹由钱袋飞出动画
	public GameObject prefab_Anim_Money_Pocket;
}
