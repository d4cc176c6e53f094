/*
 * Scroll-view item that, when clicked, opens a web view on the main panel showing its ad data's
 * URL and content.
 */
using UnityEngine;
using UnityEngine.UI; 
using DG.Tweening;

public class MyUGUIEnhanceItem : EnhanceItem
{
    private RawImage rawImage;

    protected override void OnStart()
    {
        rawImage = GetComponent<RawImage>();
    }

    public void OnClickUGUIButton()
    {
        AdItemData item = (AdItemData)m_data;
        UIRootManager.Instance.CreatWebView(UIRootManager.Instance.transMainPanel,item.adUrl,item.adContent);
    }

    public override void SetSelectState(bool isCenter)
    {
        // Fetches the RawImage if OnStart has not set it yet.
        if (rawImage == null)
        {
            rawImage = GetComponent<RawImage>();
        }
    }
}
