/*
 * Shows the update notes from the system config and, when ismust is 1, hides the later and close
 * buttons so the prompt cannot be dismissed. Update Now opens the download URL or, when none is
 * set, shows a message pointing to the app market.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateDlg : MonoBehaviour
{
    public Text updateMessage;

    // Use this for initialization
    void Start ()
    {
        updateMessage.text = NetManager.Instance().systemConfigData.updateInfo.updateinfo;
        if(NetManager.Instance().systemConfigData.updateInfo.ismust == 1)
        {
            transform.Find("ImageBG/Btn/ButtonLater").gameObject.SetActive(false);
            transform.Find("BtnClose").gameObject.SetActive(false);
        }
    }
	
    public void OnClick_UpdateNow()
    {
        if (string.IsNullOrEmpty(NetManager.Instance().systemConfigData.updateInfo.downloadurl))
        {
            CommonFunc.ShowMessage("未获取到应用下载地址，请前往应用市场下载");
        }
        else
        {
            Application.OpenURL(NetManager.Instance().systemConfigData.updateInfo.downloadurl);
        }
    }

    public void OnClick_UpdateLater()
    {
        gameObject.SetActive(false);
    }
}
