namespace CatanIsland
{
    /// <summary>
    /// Settings of the next Catan table (mode, seats, title, turn time), set by the hall or by
    /// NetRecvMsgCatan before the scene loads and read by GameControl.
    /// </summary>
    public class GameSettingControl
    {
        GameMode gameMode = GameMode.Online;
        public int playerNum = 2;
        public string title;
        public int timeout;
        static GameSettingControl settingControl;

        /// <summary>The table's mode. The tutorial's table seats three, as its snapshot (GameControl.ShowGuide) does.</summary>
        public GameMode mode
        {
            get { return gameMode; }
            set
            {
                gameMode = value;
                if (value == GameMode.Guide)
                {
                    playerNum = 3;
                }
            }
        }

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
