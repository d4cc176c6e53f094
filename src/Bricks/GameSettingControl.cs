/*
 * Keeps the Bricks game settings in one lazily created instance, reached through Instance()
 * because the constructor is private; it starts in Guide mode with two players, and callers change
 * its public fields directly.
 */
using UnityEngine;

namespace Bricks
{
    public class GameSettingControl
    {
        public string title;
        public GameMode mode = GameMode.Guide;
        public int playerNum = 2;
        public int timeout;
        static GameSettingControl settingControl;

        private GameSettingControl() { }

        public static GameSettingControl Instance()
        {
            if (settingControl == null)
            {
                settingControl = new GameSettingControl();
            }
            return settingControl;
        }
    }
}
