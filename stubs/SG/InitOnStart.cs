// Stand-in for the LoopScrollRect package's SG.InitOnStart helper as the code drives it: it sits
// beside the list and rebuilds (Refresh), refills in place (Refill) or empties (ClearScrollView) it
// after the code has set the list's totalCount.
using UnityEngine;
using UnityEngine.UI;

namespace SG
{
    public class InitOnStart : MonoBehaviour
    {
        LoopScrollRect List { get { return GetComponent<LoopVerticalScrollRect>(); } }

        public void Refresh() { List.RefillCells(); }
        public void Refill() { List.RefreshCells(); }
        public void ClearScrollView() { List.ClearCells(); }
    }
}
