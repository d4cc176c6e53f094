/*
 * A board-position anchor whose Button, wired in Start, reports its sibling index through
 * OnClickCallback, but only while its ImageAvaliable sprite is tileUtils[1].
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// 挖宝石位点锚;
    /// </summary>
    public class Saboteur_PosAchor : MonoBehaviour
    {
        public System.Action<int> OnClickCallback;
		void Start()
		{
            GetComponent<Button>().onClick.AddListener(PosAchor_OnClick);
        }
        private void PosAchor_OnClick()
        {
            Debug.Log("PosAchor_OnClick : " + transform.GetSiblingIndex());
            // OnClickCallback is called directly here, so it must be assigned before a click
            // passes this sprite check.
            if (transform.Find("ImageAvaliable").GetComponent<Image>().sprite == Saboteur_GameRootControl.Instance().tileUtils[1])
            {
                //当只有一个可放置目标时（手上只剩终点、路线），会有特殊出牌表现，屏蔽该位置的跳转点击事件;
                OnClickCallback(transform.GetSiblingIndex());
            }
        }
    }
}
