/*
 * Integer skill identifiers, where zero means no skill and 1 to 5 name the abilities described
 * beside each.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_SKILL
{
    public const int None = 0;
    public const int BUILD_FREE =1;//建造消耗免除
    public const int BUILD_USE_LAST_CARD = 2; //视为本时代最后一张牌，免费获取棕、灰手牌
    public const int BUILD_FREE_FROM_ABANDON = 3; //可免费构建之前时代丢弃的一张卡牌
    public const int COPY_NEAR_PURPLE_CARD = 4; //复制相邻玩家的紫色手牌
    public const int SCIENCE_ANYONE = 5; //任选另一位玩家的一项科技类型
}
