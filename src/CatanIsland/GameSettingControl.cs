namespace CatanIsland
{
    /// <summary>
    /// Settings of the next Catan table (mode, seats, title, turn time), set by the hall or by
    /// NetRecvMsgCatan before the scene loads and read by GameControl.
    /// </summary>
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
