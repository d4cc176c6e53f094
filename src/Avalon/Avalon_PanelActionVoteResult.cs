/*
 * Shows a mission result with detail text. A result of 1 activates the success images, and any
 * other value activates the fail images. By default the panel destroys itself after 8 seconds and
 * then runs the stored callback. With isDestroy false, no timer is set, so the caller must destroy
 * the panel and the callback is never run here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_PanelActionVoteResult : MonoBehaviour
    {
        private Action callback = null;
        /// <summary>
        /// 显示投票结果，并自动销毁预制体
        /// </summary>
        /// <param name="result">导致任务成功还是失败</param>
        /// <param name="message">详细信息</param>
        /// <param name="callback"></param>
        public void ShowPanel(int result, string message, Action callback,bool isDestroy = true)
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
            if (isDestroy)
            {
                // Invoke looks the method up by name, so renaming the private Destroy method stops
                // the timer without a compile error.
                Invoke("Destroy", 8f);
            }
        }

        private void Destroy()
        {
            Destroy(gameObject);
            // Destroy(gameObject) only takes effect at the end of the frame, so the callback still
            // runs after it.
            if (callback!=null)
            {
                this.callback.Invoke();
            }
        }
    }
}
