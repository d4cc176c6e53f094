using LitJson;
using UnityEngine;

/// <summary>
/// The Encyclopedia page of the Login scene's main panel (UIRoot/MainPanel/UpPanel/Encyclopedia):
/// every board game as a GameItem row, from encyclopaedia/GetBoardGamesInfo with gameType 1
/// (WebManager stores the rows in userData.encyclopediaList and calls ShowGameList).
/// </summary>
public class EncyclopediaDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject gameItemPrefab;

    private const int countInPage = 24;

    /// <summary>
    /// The update dialog (system config names a newer version) in the pop-window layer.
    /// </summary>
    public static void CreateUpdateDlg(Transform transParent, GameObject prefab)
    {
        foreach (Transform child in transParent)
        {
            if (child.name == "UpdateDlg")
            {
                return;
            }
        }
        GameObject go = Instantiate(prefab);
        go.name = "UpdateDlg";
        go.transform.SetParent(transParent, false);
        go.transform.SetAsLastSibling();
    }

    void OnEnable()
    {
        // The list already fetched is shown again; only an empty one is asked for.
        if (NetManager.Instance().userData.encyclopediaList.Count > 0)
        {
            ShowGameList(NetManager.Instance().userData.encyclopediaJsonData);
        }
        else
        {
            SendFreshGameList();
        }
    }

    public void SendFreshGameList()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", 1);
        form.AddField("limit", countInPage);
        form.AddField("gameType", 1);
        int userid = NetManager.Instance().userData.userid;
        if (userid != -1)
        {
            form.AddField("userId", userid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetBoardGamesInfo, "Encyclopedia");
    }

    /// <summary>
    /// One row a game of userData.encyclopediaList (jsonData is the answer they came from).
    /// </summary>
    public void ShowGameList(JsonData jsonData)
    {
        Transform content = transform.Find("ScrollView/Viewport/Content");
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        var list = NetManager.Instance().userData.encyclopediaList;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(gameItemPrefab);
            go.name = "Game" + i;
            go.transform.SetParent(content, false);
            go.SetActive(true);
            go.GetComponent<GameItem>().Refresh(list[i], i);
        }
    }

    public void HandleFailedRequest()
    {
        CommonFunc.ShowMessage("游戏列表获取失败，请稍后再试");
    }

    /// <summary>
    /// After a log out: the list is fetched again a moment later, for the logged-out player (the
    /// unlock marks change).
    /// </summary>
    public void DelayReloadData()
    {
        Invoke("ReloadData", 0.5f);
    }

    void ReloadData()
    {
        NetManager.Instance().userData.encyclopediaList.Clear();
        SendFreshGameList();
    }
}
