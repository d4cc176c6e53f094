/*
 * Shows AssetBundleLoader's download progress, which it refreshes as it polls its download; each
 * enable resets the text, and cancel sets the loader's stop flag before hiding the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleSyncDlg : MonoBehaviour
{
    [SerializeField]
    Text progressText;
    [SerializeField]
    Text hintText;
    [SerializeField]
    Image progressBar;

    void OnEnable()
    {
        progressText.text = "<size=50>0.0</size>%";
        hintText.text = "资源下载中...";        
    }

    //点击取消下载按钮的回调
    public void OnClick_Cancel()
    {
        AssetBundleLoader.Instance().StopDownload();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新下载进度
    /// </summary>
    /// <param name="percent">进度</param>
    public void RefreshProgress(string strHint, float percent)
    {
        hintText.text = strHint;
        if(percent > 0.999f)
        {
            progressText.text = string.Format("<size=50>100</size>%");
        }
        else
        {
            progressText.text = string.Format("<size=50>{0:N1}</size>%", percent * 100);
        }
        // The bar fills from 0.1 to 0.9: percent 0 gives 0.1, 0.5 gives 0.5, 1 gives 0.9.
        progressBar.fillAmount = 0.1f + 0.8f * percent;
    }
}
