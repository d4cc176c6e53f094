/*
 * Mission vote prompt. Success sends SendACTIONVOTE(1) and fail sends SendACTIONVOTE(2); after
 * either, the panel destroys itself, so one panel sends one vote. ShowPanel sets the detail text
 * and, for role codes 1, 3 and 4, disables the fail button so those roles can only vote success.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_PanelActionVote : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            //注册button点击回调事件
            transform.Find("ImagePanel/ButtonSuccess").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                NetManager.Instance().netSendMsg.avalon.SendACTIONVOTE(1);
                Destroy(gameObject);
            });

            transform.Find("ImagePanel/ButtonFail").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                NetManager.Instance().netSendMsg.avalon.SendACTIONVOTE(2);
                Destroy(gameObject);
            });
        }

        internal void ShowPanel(string message)
        {
            transform.Find("ImagePanel/TextDetails").GetComponent<Text>().text = message;

            // The fail listener stays registered, but a non-interactable Button does not raise
            // onClick.
            if (Avalon_Data.Instance().myRole == 3 || Avalon_Data.Instance().myRole == 4 || Avalon_Data.Instance().myRole == 1)
            {
                transform.Find("ImagePanel/ButtonFail").GetComponent<Button>().interactable = false;
            }
            
        }
    }
}
