/*
 * Holds one player's action in progress: the clicked card and its position, picked and pulled
 * stone objects, the gold stone and fortress choices. index_click, handleFortressAction,
 * removefortressid and pasteColor start at -1 rather than 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stones{
    public class UserActionBean
    {
		public bool hasPost = false;
        public bool boxOpened = false;

        public GameObject card_click;//点击的卡牌
        public Vector3 position_click;
		public int index_click = -1;//点击的卡牌位置
        public bool isWanted = false;
		public List<GameObject> stones_click = new List<GameObject>();
        public GameObject stone_gold;
		public List<GameObject> stones_pull = new List<GameObject>();

        public int cardIndex_fortress;
        public int handleFortressAction = -1;
        public int removefortressid = -1;
        public int pasteColor = -1;
    }
}
