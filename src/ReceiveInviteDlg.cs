using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A room invite from another player (a "roomInvite" push): who invites, to which game. Accepting
/// checks that the game is unlocked and joins the room; when that check fails (WebManager calls
/// LoadFromNet) the game's resources are fetched and the room joined anyway. The answer is sent
/// back with the invite's id (invitestate 1 accepted, 2 refused).
/// </summary>
public class ReceiveInviteDlg : MonoBehaviour
{
    private string username;
    private string password;
    private int gameid;
    private int roomid;
    private int inviteid;

    public static void CreatReceiveInviteDlg(Transform transParent, string username, string password, int gameid, int roomid, int inviteid)
    {
        // One invite at a time: a newer one replaces the dialog that is open.
        Transform old = transParent.Find("ReceiveInviteDlg");
        if (old != null)
        {
            Destroy(old.gameObject);
            old.name = "ReceiveInviteDlgOld";
        }
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject);
        go.name = "ReceiveInviteDlg";
        go.transform.SetParent(transParent, false);
        go.transform.SetAsLastSibling();

        ReceiveInviteDlg dlg = go.GetComponent<ReceiveInviteDlg>();
        dlg.username = username;
        dlg.password = password == null ? "" : password;
        dlg.gameid = gameid;
        dlg.roomid = roomid;
        dlg.inviteid = inviteid;
        go.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}邀请你一起玩{1}\n是否加入？", username, CommonFunc.GetGameChineseName(gameid));
    }

    public void OnClick_Accept()
    {
        AudioManager.Instance().PlayBtnClick();
        if (!CommonFunc.CompareGameType(gameid))
        {
            CommonFunc.ShowMessage("当前版本不支持,请更新");
            return;
        }
        SendInviteState(1);
        WebSendMessage.Instance().SendCheckGameUnlocked(gameid, () =>
        {
            Destroy(gameObject);
            NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, password);
        });
    }

    public void OnClick_Refuse()
    {
        AudioManager.Instance().PlayBtnClick();
        SendInviteState(2);
        Destroy(gameObject);
    }

    /// <summary>
    /// The unlock check failed: the game's bundle (games below 24) is downloaded at the version the
    /// server names, then the room is joined.
    /// </summary>
    public void LoadFromNet()
    {
        Destroy(gameObject);
        int gameId = gameid;
        int roomId = roomid;
        string pwd = password;
        if (gameId < 24)
        {
            WebSendMessage.Instance().SendGetGameSourceVersion(gameId, gameVersion =>
            {
                AssetBundleLoader.Instance().DownloadAssetBundle(((GameType)gameId).ToString().ToLower(), gameVersion, () =>
                {
                    NetManager.Instance().JumpIntoRoomForNormalMode(gameId, roomId, pwd);
                });
            });
        }
        else
        {
            NetManager.Instance().JumpIntoRoomForNormalMode(gameId, roomId, pwd);
        }
    }

    private void SendInviteState(int invitestate)
    {
        if (inviteid > 0)
        {
            WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, invitestate);
        }
    }
}
