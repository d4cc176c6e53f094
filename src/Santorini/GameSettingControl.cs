/*
 * Singleton for Santorini match settings (mode, player count, title, timeout), defaulting to
 * Online with two players; the private constructor forces all access through Instance(), which
 * creates it on first call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Santorini
{
    public class GameSettingControl
    {
        public GameMode mode = GameMode.Online;
        public int playerNum = 2;
        public string title;
        public int timeout;
        static GameSettingControl settingControl;

        private GameSettingControl()
        {
        }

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
