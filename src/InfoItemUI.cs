/*
 * Binds one news entry to a list row and handles taps on it. SetDisp stores the entry and fills
 * the title, image, time and owner. The click listener added in Awake reads that stored entry, so
 * SetDisp must run before a tap. An infoType of 1 opens a web view. Other types require a
 * logged-in user and the isOpenGame switch, then store a ReportCacheData in WebManager and send
 * the in-room check.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using SuperScrollView;

[DisallowMultipleComponent]
public sealed class InfoItemUI : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonUI;

    private InfoItemData m_data;

    private void Awake()
    {
        m_buttonUI.onClick.AddListener(() =>
        {
            if (m_data.infoType == 1)
            {
                UIRootManager.Instance.CreatWebView(UIRootManager.Instance.transMainPanel, m_data.infoUrl,m_data.infoTitle);
            }
            else
            {
                // A userid of -1 opens the login panel and hides the Info panel instead of
                // continuing.
                if (NetManager.Instance().userData.userid == -1)
                {
                    Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Info");
                    UIRootManager.Instance.CreatLogin(trans);
                    trans.gameObject.SetActive(false);
                    return;
                }
                if (!NetManager.Instance().systemConfigData.isOpenGame)
                {
                    CommonFunc.ShowMessage("暂时无法查看该战报，请稍后再试");
                    return;
                }
                ReportCacheData data = new ReportCacheData();
                data.gameid = m_data.gameid;
                data.infourl = m_data.infoUrl;
                WebManager.Instance().reportCacheData = data;
                WebSendMessage.Instance().SendCheckUserInRoomService();
            }
        });
    }

    public void SetDisp(InfoItemData data){
        m_data = data;

        transform.Find("TextName").GetComponent<Text>().text = data.infoTitle;
        Image img = transform.Find("Image").GetComponent<Image>();
        
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.infoTitleImageUrl, img);
        // The comment count is always hidden for these rows.
        transform.Find("Detail/CommentNum").gameObject.SetActive(false);
        Text text = transform.Find("Detail/Time").GetComponent<Text>();
        // Cuts the timestamp at its first '.'; for example "12:30:45.0" becomes "12:30:45". This
        // writes back into the entry, so later calls find no dot.
        if (data.infoCreateDate.Contains("."))
        {
            int index = data.infoCreateDate.IndexOf('.');
            data.infoCreateDate = data.infoCreateDate.Substring(0, index);
        }
        text.text = data.infoCreateDate;
        transform.Find("Detail/Owener").GetComponent<Text>().text = data.infoOwner;
    }
}
