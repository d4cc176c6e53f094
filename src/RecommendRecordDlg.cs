using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The recommended game records (GetRecommendGameRecordService): title, game, plays, supports and
/// comments of each, opened from the hall (Canvas/RecommendRecord) or the Login scene's reused UI
/// (UIRoot/ReUseUI/RecommendRecord). Tapping a row asks for that record (GetGameRecordInfoService).
/// </summary>
public class RecommendRecordDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject recordItemPrefab;

    /// <summary>
    /// The request's "type" (1: the recommended records).
    /// </summary>
    public int pageType = 1;

    void OnEnable()
    {
        WebSendMessage.Instance().SendGetRecommendGameRecordService(pageType, NetManager.Instance().userData.gameid);
    }

    public void Refresh()
    {
        Transform content = transform.Find("ScrollView/Viewport/Content");
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        List<RecommendRecord> list = NetManager.Instance().userData.recommendRecordList;
        for (int i = 0; i < list.Count; i++)
        {
            RecommendRecord record = list[i];
            GameObject go = Instantiate(recordItemPrefab);
            go.name = "Record" + i;
            go.transform.SetParent(content, false);
            go.SetActive(true);
            go.transform.Find("TextTitle").GetComponent<Text>().text = record.strTitle;
            go.transform.Find("TextGame").GetComponent<Text>().text = CommonFunc.GetGameChineseName(record.gameid);
            go.transform.Find("TextPlay").GetComponent<Text>().text = record.playCount.ToString();
            go.transform.Find("TextSupport").GetComponent<Text>().text = record.supportCount.ToString();
            go.transform.Find("TextComment").GetComponent<Text>().text = record.commentCount.ToString();
            int recordid = record.recordid;
            go.GetComponent<Button>().onClick.AddListener(() => WebSendMessage.Instance().SendGetGameRecordInfoService(recordid));
        }
        if (list.Count == 0)
        {
            CommonFunc.ShowMessage("暂无推荐战报");
        }
    }

    /// <summary>
    /// Back to the hall's main page in the Hall scene (HallDlg hid it), else just closes.
    /// </summary>
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        gameObject.SetActive(false);
        if (SceneManager.GetActiveScene().name == "Hall")
        {
            Transform tfCanvas = GameObject.Find("Canvas").transform;
            tfCanvas.Find("Hall").gameObject.SetActive(true);
            tfCanvas.Find("HallBottom").gameObject.SetActive(true);
        }
    }
}
