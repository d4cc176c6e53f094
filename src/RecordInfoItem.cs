/*
 * Handles the buttons on one record entry, using index to look up its data in the shared
 * recordItemDataList. Most handlers require a record saved on the server (positive recordID and
 * non-empty URL) before acting. Collect and list actions are passed to the RecordInfoDlg at
 * /Canvas/RecordInfo, which opens the confirm dialogs. Watch starts replay loading from the record
 * URL, and share builds an encrypted share link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecordInfoItem : MonoBehaviour
{
    [HideInInspector]
    public int index;//在 录像列表中的序号（0 - count）

    //点击收藏按钮
    public void OnClick_Store() {
        List<RecordItemData> data = NetManager.Instance().userData.recordItemDataList;
        if (index >= data.Count) return;
        RecordItemData recordItemData = data[index];
        if (recordItemData.recordID <= 0 || string.IsNullOrEmpty(recordItemData.recordUrl)) {
            CommonFunc.ShowMessage("服务器未保存此录像");
            return;
        }
        // An owned record is refused here, so the paid collect dialog is never opened twice for
        // it.
        if (recordItemData.isOwn) {
            CommonFunc.ShowMessage("此录像已收藏");
            return;
        }
        GameObject tempGoj = GameObject.Find("/Canvas/RecordInfo");
        if (tempGoj == null) return;
        tempGoj.GetComponent<RecordInfoDlg>().ShowAskDlg(recordItemData.recordID);
    }
    //观看录像
    public void OnClick_WatchRecord() {
        AudioManager.Instance().PlayBtnClick();
        List<RecordItemData> data = NetManager.Instance().userData.recordItemDataList;
        if (index >= data.Count) return;
        RecordItemData recordItemData = data[index];
        // Without a stored URL there is nothing to replay, so a message is shown instead.
        if (recordItemData.recordID <= 0 || string.IsNullOrEmpty(recordItemData.recordUrl)) {
            CommonFunc.ShowMessage("服务器未保存此录像");
            return;
        }
        CommonFunc.StartLoadReplay(recordItemData.recordUrl, NetManager.Instance().userData.gameid);
    }
    //点击上榜（战绩）按钮
    public void OnClick_OnList() {
        AudioManager.Instance().PlayBtnClick();
        List<RecordItemData> data = NetManager.Instance().userData.recordItemDataList;
        if (index >= data.Count) return;
        RecordItemData recordItemData = data[index];
        if (recordItemData.recordID <= 0 || string.IsNullOrEmpty(recordItemData.recordUrl)) {
            CommonFunc.ShowMessage("服务器未保存此录像");
            return;
        }
        GameObject tempGoj = GameObject.Find("/Canvas/RecordInfo");
        if (tempGoj == null) return;
        tempGoj.GetComponent<RecordInfoDlg>().ShowOnListDlg(recordItemData.recordID);
    }
    //点击分享
    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();
        string strShareKey = NetManager.Instance().systemConfigData.record_share_key;
        if (!string.IsNullOrEmpty(strShareKey))
        {
            List<RecordItemData> data = NetManager.Instance().userData.recordItemDataList;
            if (index >= data.Count) return;
            RecordItemData recordItemData = data[index];
            if (recordItemData.recordID <= 0 || string.IsNullOrEmpty(recordItemData.recordUrl))
            {
                //这里的地址是空的
                CommonFunc.ShowMessage("未获取到战报分享地址，请退出游戏再试");
                return;
            }
            //格式：用户id#战报id#昵称
            string shareRecordID = DESEncrypt.Encrypt(NetManager.Instance().userData.userid.ToString() + "#" +
                recordItemData.recordID.ToString() + "#" + NetManager.Instance().userData.nickname);
            // The share key is a template. Only when it contains the marker is the encrypted id
            // substituted in and the result copied to the clipboard. Without the marker, nothing
            // is copied, but the share dialog still opens.
            if (strShareKey.Contains("$$$$$$"))
            {
                string shareTxt = strShareKey.Replace("$$$$$$", shareRecordID);
                Debug.Log("shareText = " + shareTxt);
                CommonFunc.CopyToClipboard(shareTxt);
            }
            //分享单独出一个窗口
            GameObject tempGoj = GameObject.Find("/Canvas/RecordInfo");
            if (tempGoj == null) return;
            tempGoj.transform.Find("Share").GetComponent<ShareRecordDlg>().ShowShareDlg();
        }
        else
        {
            CommonFunc.ShowMessage("未获取到战报分享地址，请退出游戏再试");
        }
    }

}
