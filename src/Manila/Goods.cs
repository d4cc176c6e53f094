using UnityEngine;

namespace Manila
{
    /// <summary>
    /// 商品
    /// </summary>
    public class Goods : MonoBehaviour
    {
        public int id;
        public int coinnum;
        RedCostButton[] redCostButtons; //管理的红色花费按钮

        // Start is called before the first frame update
        public void Start()
        {
            // Filled in Start, so GetRedCostButtons returns null until Start has run.
            redCostButtons = transform.GetComponentsInChildren<RedCostButton>();
        }

        public RedCostButton[] GetRedCostButtons()
        {
            return redCostButtons;
        }

        public int GetCoinnum()
        {
            return coinnum;
        }
    }
}
