/*
 * Asks the player to return to a game they are already in, naming it from the room's game id. On
 * confirm it sets that game as current; for ids below 24 it fetches the game's version and
 * downloads its asset bundle before loading the `Hall` scene, and for other ids it loads `Hall` at
 * once.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheckInOtherGameDlg : MonoBehaviour {

    private RoomData roomData;

    /// <summary>
    /// Builds the dialog under `transParent` and stores the room so the confirm button can use it.
    /// </summary>
    public static void CreateDlg(Transform transParent, GameObject prefab, RoomData item)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.name = "CheckInOtherGameDlg";
        go.transform.SetParent(transParent, false);

        go.transform.Find("Text").GetComponent<Text>().text = string.Format("系统发现你正在玩{0}\n是否回去继续？", CommonFunc.GetGameChineseName(item.gameid));
        go.GetComponent<CheckInOtherGameDlg>().roomData = item;
    }
	public void OnClick_GoBack()
	{
        // Set first, because the version callback reads the id from user data rather than from
        // `roomData`.
        NetManager.Instance().userData.gameid = roomData.gameid;
        if (roomData.gameid < 24)
        {
            WebSendMessage.Instance().SendGetGameSourceVersion(NetManager.Instance().userData.gameid, (int gameVersion) =>
            {
                // The bundle name is the `GameType` enum name for the id, in lower case.
                string bundleName = ((GameType)NetManager.Instance().userData.gameid).ToString();
                AssetBundleLoader.Instance().DownloadAssetBundle(bundleName.ToLower(), gameVersion, AfterDownloadAction);
            });
        }
        else
        {
            AfterDownloadAction();
        }
    }

    private void AfterDownloadAction()
    {
        SceneManager.LoadScene("Hall");
    }

    public void OnClick_Close()
	{
		Destroy(gameObject);
	}
}
