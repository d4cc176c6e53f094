/*
 * Drives one row of the hall's room list: ScrollCellIndex fills it from the room at a given index,
 * and Refresh writes title, mode, seat count, status, lock and gold stake into child UI objects
 * found by name. Clicking the row first requests leaving the current room, then either opens the
 * hall's password prompt or sends a join request with an empty password. The hall dialog is cached
 * in dlg, and the click throttle's timestamp lives on that dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using DG.Tweening;
using UnityEngine.Purchasing;
using SG;

public class RoomItem : MonoBehaviour
{
    [HideInInspector]
    public string roomTitle;
    public int roomID;

    HallDlg dlg = null;

    //点击进入房间
    public void OnClick_EnterRoom()
    {
        AudioManager.Instance().PlayBtnClick();

        var hallDlg = GameObject.Find("Canvas/Hall").transform.GetComponent<HallDlg>();
        // Because lastClickTime sits on the shared hall dialog, the window applies across every
        // row, not just this one.
        if (Time.time - hallDlg.lastClickTime < 2.5f)//2.5秒以内只允许点击一次，避免过快地进出房间
        {
            CommonFunc.ShowMessage("进出房间速度过快，请稍等再进");
            return;
        }

        // The time is stamped before any request is sent, so the next click is blocked for the
        // window whatever the join outcome.
        hallDlg.lastClickTime = Time.time;
        NetManager.Instance().RequestLeaveRoom();
        RequestEnterRoom();
    }

    private void RequestEnterRoom()
    {
        RoomItemData data = NetManager.Instance().userData.GetRoomItemDataByID(roomID);
        // A roomid of zero or less on the looked-up entry is treated as a destroyed room.
        if(data.roomid <= 0)
        {
            CommonFunc.ShowMessage("此房间已销毁，无法加入");
            return;
        }

        Transform trans = GameObject.Find("/Canvas/Hall").transform;
        dlg = trans.GetComponent<HallDlg>();
        // Password rooms only show the prompt and record the room on clickedRoomID; no join
        // request is sent from here.
        if (!string.IsNullOrEmpty(data.password))
        {
            trans.Find("AskInputPwd").gameObject.SetActive(true);
            dlg.clickedRoomID = roomID;
        }
        else
        {
            dlg.SendCanJoinService(roomID, "");
        }
    }

    public void Refresh(int roomid, string strTitle, int gameMode, int teamMode, int nowNum, int limitNum, int status, bool bPassword, int gold)
    {
        // Refresh can run before any click has set dlg, so it looks the hall dialog up itself.
        if (dlg == null)
        {
            Transform trans = GameObject.Find("/Canvas/Hall").transform;
            if (trans != null)
            {
                dlg = trans.GetComponent<HallDlg>();
            }
        }

        roomID = roomid;
        roomTitle = strTitle;
        transform.Find("TextTitle").GetComponent<Text>().text = strTitle;
        Text textGame = transform.Find("TextGame").GetComponent<Text>();
        
        // Without the hall dialog, gameMode 0 shows the basic label and any other value the
        // extended one; teamMode 0 is single-player and anything else 2V2.
        if (dlg == null)
        {
            textGame.text = string.Format("{0}+{1}", gameMode == 0 ? "基础版" : "扩展版", teamMode == 0 ? "单人" : "2V2");
        }
        else
        {
            textGame.text = string.Format("{0}+{1}", dlg.GetGameModeName(gameMode), teamMode == 0 ? "单人" : "2V2");
        }
        if (bPassword)
        {
            textGame.alignment = TextAnchor.MiddleLeft;
        }
        else
        {
            textGame.alignment = TextAnchor.MiddleCenter;
        }

        transform.Find("ImageLock").gameObject.SetActive(bPassword);
        Text textNum = transform.Find("TextNum").GetComponent<Text>();
        string text = string.Format("{0}/{1}", nowNum, limitNum);
        // Status 0 (not started) colours the count green and any other status red; for example
        // nowNum 3, limitNum 4, status 1 shows a red "3/4".
        textNum.text = (status == 0 ? "<color=#2edb4fff>" : "<color=#db2e4bff>") + text + "</color>";
        transform.Find("TextStatus").GetComponent<Text>().text = status == 0 ? "<color=#2edb4fff>未开始</color>" : "<color=#db2e4bff>已开始</color>";

        // A gold stake of zero or less hides both the belt image and the gold text.
        if (gold <= 0)
        {
            transform.Find("ImageBelt").gameObject.SetActive(false);
            transform.Find("TextGold").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("ImageBelt").gameObject.SetActive(true);
            Transform hasGoldObj = transform.Find("TextGold");
            if (hasGoldObj != null)
            {
                hasGoldObj.gameObject.SetActive(true);
                hasGoldObj.GetComponent<Text>().text = string.Format("{0}金", gold);
            }
        }
    }


    void ScrollCellIndex(int idx)
    {
        // idx indexes roomItemDataList directly, and the lock flag is derived from whether the
        // entry has a non-empty password.
        RoomItemData data = NetManager.Instance().userData.roomItemDataList[idx];
        Refresh(data.roomid, data.title, data.gameMode, data.teamMode, data.nowNum, data.maxNum, data.status, !string.IsNullOrEmpty(data.password), data.gold);
    }

}
