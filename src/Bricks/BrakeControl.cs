using UnityEngine;

namespace Bricks
{
    /// <summary>
    /// One tile on the table. While bound to a player it rides above the player, stacked by its
    /// index among the tiles taken; RemoveBind lets GameControl place it.
    /// </summary>
    public class BrakeControl : MonoBehaviour
    {
        public const float stackHeight = 0.15f;

        public BrakeBean brakeBean;
        public GameObject dish;
        public AlvaraAudioPlayer audioPlayer;

        private GameObject bindPlayer;
        private int bindIndex;

        public void BindToPlayer(GameObject thePlayer, int index)
        {
            bindPlayer = thePlayer;
            bindIndex = index;
            dish = null;
            FollowPlayer();
        }

        public void RemoveBind()
        {
            bindPlayer = null;
            bindIndex = 0;
        }

        void Update()
        {
            FollowPlayer();
        }

        private void FollowPlayer()
        {
            if (bindPlayer == null)
            {
                return;
            }
            Vector3 pos = bindPlayer.transform.position;
            pos.y += 1f + bindIndex * stackHeight;
            transform.position = pos;
        }
    }
}
