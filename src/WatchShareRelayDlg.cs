/*
 * Shows a prompt to play back a shared game replay. The static factory replaces any existing
 * dialog under "Canvas", fills in the labels and icon, and stores the game id and report in static
 * fields. The Go button closes the dialog and starts loading the replay from those fields. Because
 * the fields are static, whichever dialog was created last supplies the values.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WatchShareRelayDlg : MonoBehaviour
{
    public Text TextBy;     // 通过xxx
    public Image Icon;      // 游戏图标
    public Text Time;       // 分享时间
    public Text Name;       // 牌局名称

    /// <summary>
    /// These static fields are shared by every instance and overwritten on each creation.
    /// </summary>
    private static int tempGameid;
    private static string tempGameReport;

    private void Start()
    {
    }

    public static void CreateWatchShareRelayDlg(string name, long time, int gameid, string gamereport)
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        // Without a Canvas nothing is created, and the previous static values remain.
        if (goCanvas != null)
        {
            // destroy to the old obj if existed
            Transform trans = goCanvas.transform.Find("WatchShareRelayDlg");
            if (null != trans)
            {
                Destroy(trans.gameObject);
            }
            // create new one
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/WatchShareRelayDlg") as GameObject);

            obj.transform.SetParent(goCanvas.transform, false);
            obj.name = "WatchShareRelayDlg";
            obj.transform.localScale = Vector3.one;

            WatchShareRelayDlg localObj = obj.GetComponent<WatchShareRelayDlg>();

            localObj.TextBy.text = string.Format("你将通过{0}分享的游戏口令播放", name);
            System.DateTime date = CommonFunc.ConvertJavaLongtimeToDatetime(time, true);
            // Month and day are not zero-padded, so the ninth month shows as "9".
            localObj.Time.text = string.Format("{0}/{1}/{2}", date.Year, date.Month, date.Day);
            localObj.Name.text = string.Format("【{0}】精彩录像对战", CommonFunc.GetGameChineseName(gameid));
            localObj.Icon.sprite = GameIconsCache.Instance().GetGameIcon(gameid);
            tempGameid = gameid;
            tempGameReport = gamereport;
        }
    }

    public void OnClick_ButtonGo()
    {
        // Destroy takes effect at the end of the frame, so the replay load on the next line still
        // runs.
        Destroy(gameObject);
        CommonFunc.StartLoadReplay(tempGameReport, tempGameid, true);
    }

    public void OnClick_ButtonCancel()
    {
        Destroy(gameObject);
    }

    public void OnClick_ButtonClose()
    {
        Destroy(gameObject);
    }
}
