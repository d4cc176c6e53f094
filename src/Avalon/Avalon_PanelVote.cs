/*
 * Team vote prompt. Agree sends SendTEAMVOTE(1) and disagree sends SendTEAMVOTE(2), and each then
 * destroys the panel. A separate toggle button turns the blocker and the panel off and on so the
 * board underneath can be seen. ShowPanel fills the detail text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Avalon
{
    public class Avalon_PanelVote : MonoBehaviour
    {
        /// <summary>
        /// Starts true because the panel is visible when created, so the first toggle click hides
        /// it.
        /// </summary>
        private bool isShown = true;
        // Start is called before the first frame update
        void Start()
        {
            transform.Find("ImagePanel/ButtonAgree").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                //发送给服务器赞成消息
                NetManager.Instance().netSendMsg.avalon.SendTEAMVOTE(1);
                Destroy(gameObject);
            });
            transform.Find("ImagePanel/ButtonDisagree").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                //发送给服务器反对消息
                NetManager.Instance().netSendMsg.avalon.SendTEAMVOTE(2);
                Destroy(gameObject);
            });
            //隐藏按钮
            Transform changeButton = transform.Find("ButtonChangeShowOrHide");
            changeButton.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                isShown = !isShown;
                transform.Find("ImageBlocker").gameObject.SetActive(isShown);
                transform.Find("ImagePanel").gameObject.SetActive(isShown);
                // The label names what the next click will do: "隐藏" while shown, "显示" while
                // hidden.
                changeButton.transform.Find("Text").GetComponent<Text>().text = isShown ? "隐藏":"显示";
            });
      
        }

        public void ShowPanel(string message)
        {
            transform.Find("ImagePanel/TextDetails").GetComponent<Text>().text = message;
        }
    }
}
