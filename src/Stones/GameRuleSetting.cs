/*
 * Holds the chosen stone version, room, mode and rule in one shared instance that is created on
 * first call; mode starts as Guide and the rule as DataResources' player2Mode.
 */
using UnityEngine;

namespace Stones{
    //游戏模式设置
    public class GameRuleSetting
    {
        public StoneGameVersion stoneVersion;
        public RoomBean room;

        private static GameRuleSetting setting;

        public static GameRuleSetting instance()
        {
            if(setting == null){
                setting = new GameRuleSetting();
            }
            return setting;
        }
		public GameMode mode = GameMode.Guide;
		public GameRuleItem gameRule = DataResources.instance().player2Mode;
    }
}
