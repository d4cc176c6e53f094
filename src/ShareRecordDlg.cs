/*
 * A share panel whose BG child slides in to the origin and out to y -150 over 0.3 seconds using
 * DOTween. The object is deactivated only after the slide-out finishes. BtnClick shows a message
 * for the chosen option: copy, WeChat, QQ or the blank area.
 */
using DG.Tweening;
using UnityEngine;

public class ShareRecordDlg : MonoBehaviour
{

    void Start()
    {

    }

    public void ShowShareDlg()
    {
        gameObject.SetActive(true);
        transform.Find("BG").DOLocalMove(new Vector3(0f, 0f, 0f), 0.3f);
    }

    public void HideShareDlg()
    {
        transform.Find("BG").DOLocalMove(new Vector3(0f, -150f, 0f), 0.3f).OnComplete(()=> { 
            gameObject.SetActive(false);
        });
    }

    public void BtnClick(int index)
    {      
        switch (index)
        {
            case 0://复制
                CommonFunc.ShowMessage("游戏口令已复制到粘贴板");
                break;
            case 1://微信
                if (GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat))
                {
                    CommonFunc.ShowMessage("游戏口令已复制到粘贴板，去微信粘贴即可分享", 0.5f, ()=> {
                        Application.OpenURL("weixin://");
                    });
                }
                else
                {
                    CommonFunc.ShowMessage("未安装微信");
                }
                break;
            case 2://qq
                // The QQ option follows the same pattern as WeChat, with CommonFunc.GoQQ in the
                // callback.
                if (GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.QQ))
                {
                    CommonFunc.ShowMessage("游戏口令已复制到粘贴板，去QQ粘贴即可分享", 0.5f, () => {
                        CommonFunc.GoQQ();
                    });
                }                    
                else
                {
                    CommonFunc.ShowMessage("未安装QQ");
                }
                    
                break;
            case 3://空白
                Debug.Log("点击空白区域关闭分享窗");
                break;
        }
        // Every index, including the blank area and values not listed, ends by hiding the panel.
        HideShareDlg();
    }

}
