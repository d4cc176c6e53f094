/*
 * Scrolls broadcast messages right to left across the screen, one cloned bubble per message,
 * queued one after another. When a message names a room other than the player's current one, a
 * button lets the player check and then jump into that room. The panel destroys itself when its
 * last bubble finishes scrolling.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LoudspeakerInGame : MonoBehaviour
{
    [SerializeField]
    private Transform msgRoot;
    [SerializeField]
    private GameObject copy;
    [SerializeField]
    private GameObject btn;

    private string strRoomInfo = "";
    public void ShowMsg(string strContent, string roomInfo)
    {
        GameObject go = Instantiate(copy);
        go.transform.SetParent(msgRoot, false);
        go.SetActive(true);

        Text textMsg = go.transform.Find("Text").GetComponent<Text>();
        textMsg.text = strContent;

        // The measured text width sizes both the bubble, with 120 extra for its edges, and the
        // text rect.
        float textLength = CommonFunc.CalculateLengthOfText(strContent, textMsg);

        float bgEdge = 120;

        RectTransform bgRect = go.GetComponent<RectTransform>();
        bgRect.sizeDelta = new Vector2(textLength + bgEdge, bgRect.sizeDelta.y);
        bgRect = textMsg.GetComponent<RectTransform>();
        bgRect.sizeDelta = new Vector2(textLength, bgRect.sizeDelta.y);

        float beginPosX = GetOffsetX();
        float endPosX = -Screen.width * 0.5f - textLength - bgEdge;
        // Bubbles move at 300 units a second. Example: width 1080, text 400, first bubble: begin
        // 540, end -540-400-120 = -1060, so it runs 1600 units in about 5.33 seconds.
        float duringTime = Mathf.Abs((endPosX - beginPosX) / 300.0f);

        go.transform.localPosition = new Vector3(beginPosX, 0, 0);
        go.transform.DOLocalMoveX(endPosX, duringTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The finishing bubble is the only child left, so the whole panel goes with it.
            if (msgRoot.childCount == 1)
            {
                Destroy(gameObject);
            }
            else
            {
                Destroy(go);
            }
        });

        // A player already seated in a room gets no room info, which hides the enter button.
        if (NetManager.Instance().userData.curRoomData.roomid > 0 && NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null)
            strRoomInfo = "";
        else
            strRoomInfo = roomInfo;

        btn.SetActive(CheckRoomInfo());
    }

    /// <summary>
    /// Expects "gameid,roomid", for example "3,1024"; returns false when the info is empty, either
    /// part is empty, or it names the current game and room.
    /// </summary>
    private bool CheckRoomInfo()
    {
        if (string.IsNullOrEmpty(strRoomInfo))
            return false;

        int index = strRoomInfo.IndexOf(',');
        string strGameid = strRoomInfo.Substring(0, index);
        string strRoomId = strRoomInfo.Substring(index + 1);
        if (string.IsNullOrEmpty(strGameid) || string.IsNullOrEmpty(strRoomId))
            return false;

        int gameid = int.Parse(strGameid);
        int roomid = int.Parse(strRoomId);

        if (NetManager.Instance().userData.gameid == gameid && NetManager.Instance().userData.curRoomData.roomid == roomid)
            return false;

        return true;
    }

    /// <summary>
    /// The new bubble is already the last child, so childCount - 2 is the previous one; starting 20
    /// units past its right edge keeps a fixed gap because every bubble moves at the same speed.
    /// </summary>
    private float GetOffsetX()
    {
        if (msgRoot.childCount == 1)
        {
            return Screen.width * 0.5f;
        }

        Transform lastChild = msgRoot.GetChild(msgRoot.childCount - 2);
        RectTransform lastChildRect = lastChild.GetComponent<RectTransform>();
        return lastChild.localPosition.x + lastChildRect.sizeDelta.x + 20.0f;
    }

    public void OnClick_EnterRoom()
    {
        if (string.IsNullOrEmpty(strRoomInfo))
            return;

        // The flag is set before the check request is sent.
        WebManager.Instance().bCheckInRoomFromLouder = true;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    /// <summary>
    /// Re-parses the stored room info, destroys the panel, then fetches the game's source version,
    /// downloads the asset bundle named by the lowercased GameType, and jumps into the room once
    /// that finishes.
    /// </summary>
    public void Jump()
    {
        int index = strRoomInfo.IndexOf(',');
        string strGameid = strRoomInfo.Substring(0, index);
        string strRoomId = strRoomInfo.Substring(index + 1);
        if (string.IsNullOrEmpty(strGameid) || string.IsNullOrEmpty(strRoomId))
            return;

        int gameid = int.Parse(strGameid);
        int roomid = int.Parse(strRoomId);

        if (NetManager.Instance().userData.gameid == gameid && NetManager.Instance().userData.curRoomData.roomid == roomid)
            return;

        Destroy(gameObject);
        WebSendMessage.Instance().SendGetGameSourceVersion(gameid, delegate(int gameVersion) {
            AssetBundleLoader.Instance().DownloadAssetBundle(((GameType)gameid).ToString().ToLower(), gameVersion, () => {
                NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, "");
            });
        });
    }
}
