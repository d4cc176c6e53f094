/*
 * Plain data holder with public fields for a user, their seat and several count values, and no
 * logic.
 */
using UnityEngine;

namespace Manila
{
    public class MNL_GameOverData {
        public int userid;
        public string nickname;
        public string iconurl;
        public int seatnum;
        public int money;
        public int exp;
        public int gold;
        public int standings;
        public bool iscomplete;

        public MNL_GameOverData() { }
    }
}
