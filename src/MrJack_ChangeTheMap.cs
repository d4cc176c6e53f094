    /*
     * Clears the chess piece recorded on each map cell under the shared map transform, so no cell
     * holds a piece afterwards.
     */
    using UnityEngine;
    public class MrJack_ChangeTheMap : MonoBehaviour
    {
        void Start()
        {
        }
        void Update()
        {
        }

        // 将地图初始化
        public static void ChangeTheDefaultMap()
        {
            foreach (Transform t in MrJack_GameDefaultManager._mapTrans)
            {
                t.GetComponent<MrJack_MapUnit>().movedChess = null;
            }
        }


    }
