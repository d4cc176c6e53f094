/*
 * Two-button speaking-turn prompt. Agree sends SendSPEAKTURN(1) and disagree sends
 * SendSPEAKTURN(2), and either click destroys the panel so only one answer goes out. The listeners
 * are attached in Start through child paths under ImagePanel, which the prefab must contain.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_PanelSpeakTurn : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            transform.Find("ImagePanel/ButtonAgree").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                //发送给服务器赞成消息
                NetManager.Instance().netSendMsg.avalon.SendSPEAKTURN(1);
                Destroy(gameObject);
            });
            transform.Find("ImagePanel/ButtonDisagree").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                //发送给服务器反对消息
                NetManager.Instance().netSendMsg.avalon.SendSPEAKTURN(2);
                Destroy(gameObject);
            });
        }


    }
}
