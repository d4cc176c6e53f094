/*
 * Shows the team vote outcome. A result of 1 activates the success images, and any other value
 * activates the fail images. The detail text is set, and 8 seconds later the panel destroys itself
 * and runs the callback. Unlike the mission result panel, this panel always schedules its removal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_PanelVoteResult : MonoBehaviour
    {
        private Action callback = null;

        public void ShowPanel(int result, string message, Action callback)
        {
            if (result == 1)
            {
                transform.Find("ImageSuccess").gameObject.SetActive(true);
                transform.Find("ImageSuccessTxt").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("ImageFail").gameObject.SetActive(true);
                transform.Find("ImageFailTxt").gameObject.SetActive(true);
            }
            transform.Find("TextDetails").GetComponent<Text>().text = message;
            this.callback = callback;
            // Invoke finds the method by name, so the private Destroy method must keep that name.
            Invoke("Destroy", 8f);
        }

        private void Destroy()
        {
            Destroy(gameObject);
            if (this.callback != null)
            {
                this.callback.Invoke();
            }
        }
    }
}
