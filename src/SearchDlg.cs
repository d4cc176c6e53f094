/*
 * Opens a shared search panel in place of the caller's panel and posts the typed name with the app
 * version, the game type and, when a user is logged in, the user id. ShowList handles the reply
 * and rebuilds the result rows from scratch each time. Picking a row stores that game in the user
 * data and opens its details, and Return shows the caller again. CreatSearchDlg must run first,
 * because it sets the caller and the game type that the other methods read.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 搜索桌游（UIRoot/ReUseUI/SearchDlg）：按名字模糊搜索，点结果看游戏详情
/// </summary>
public class SearchDlg : MonoBehaviour
{
    [SerializeField]
    private InputField inputSearch;
    [SerializeField]
    private GameObject itemPrefab;

    /// <summary>
    /// The panel hidden when this one opened; OnClick_Return shows it again, and it stays null if
    /// the dialog was never opened through CreatSearchDlg.
    /// </summary>
    private Transform transCall;
    private int searchType;

    public List<GameItemData> resultList = new List<GameItemData>();

    /// <summary>
    /// Reuses the child named SearchDlg under transParent when there is one, so repeated opens
    /// share one instance and only the caller and type are replaced.
    /// </summary>
    internal static void CreatSearchDlg(Transform transCall, Transform transParent, GameObject prefab, int type)
    {
        Transform trans = transParent.Find("SearchDlg");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.name = "SearchDlg";
            go.transform.SetParent(transParent, false);
            trans = go.transform;
        }
        SearchDlg dlg = trans.GetComponent<SearchDlg>();
        dlg.transCall = transCall;
        dlg.searchType = type;
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
        transCall.gameObject.SetActive(false);
    }

    public void OnClick_Search()
    {
        string name = inputSearch.text;
        if (string.IsNullOrEmpty(name))
        {
            CommonFunc.ShowMessage("请输入要搜索的游戏名");
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("name", name);
        form.AddField("gameType", searchType);
        int userid = NetManager.Instance().userData.userid;
        // -1 means no logged-in user, so the field is left out of the form.
        if (userid != -1)
        {
            form.AddField("userId", userid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.FuzzySearchByName);
    }

    /// <summary>
    /// 搜索结果（data.content 是游戏列表）
    /// </summary>
    public void ShowList(JsonData jsonData)
    {
        resultList.Clear();
        JsonData data = jsonData["data"];
        // The reply may hold the list directly in data or wrapped as data.content; both shapes
        // leave the array in data here.
        if (data != null && data.IsObject && data.Keys.Contains("content"))
        {
            data = data["content"];
        }
        if (data != null && data.IsArray)
        {
            for (int i = 0; i < data.Count; i++)
            {
                resultList.Add(JsonMapper.ToObject<GameItemData>(data[i].ToJson()));
            }
        }

        Transform content = transform.Find("ScrollView/Viewport/Content");
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so detaching takes the old rows out
        // of content at once, before the new ones are added.
        content.DetachChildren();
        for (int i = 0; i < resultList.Count; i++)
        {
            GameItemData item = resultList[i];
            GameObject go = GameObject.Instantiate(itemPrefab);
            go.name = "Item" + i;
            go.transform.SetParent(content, false);
            go.SetActive(true);
            go.transform.Find("TextName").GetComponent<Text>().text = item.gameNameCh;
            // item is declared inside the loop, so each button's listener keeps its own game.
            go.GetComponent<Button>().onClick.AddListener(() => OnClick_Item(item));
        }
        transform.Find("TextEmpty").gameObject.SetActive(resultList.Count == 0);
    }

    public void OnClick_Item(GameItemData item)
    {
        NetManager.Instance().userData.gameid = item.id;
        NetManager.Instance().userData.DescribeData = item;
        UIRootManager.Instance.CreatGameDetailsDlg();
    }

    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        if (transCall != null)
        {
            transCall.gameObject.SetActive(true);
        }
    }
}
