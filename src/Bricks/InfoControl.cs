/*
 * Forwards a click on a player's info panel to the assigned clickCallBack, passing the linked
 * playerControl; when no callback is set, the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bricks
{
    public class InfoControl : MonoBehaviour
    {
        public Image num;
        public CircleImage headIcon;
        public Image score1;
        public Image score2;
        public Image score3;
        public PlayerControl playerControl;
        public System.Action<PlayerControl> clickCallBack;

        public void ClickPlayer()
        {
            if (clickCallBack != null)
            {
                clickCallBack(playerControl);
            }
        }
    }
}
