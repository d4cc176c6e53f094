/*
 * Logs the user out when the confirm button is clicked. It clears saved account data, cancels
 * WeChat and QQ authorization through ShareSDK when GlobalListener exists, unsets the push
 * account, and resets user data and clients before going back to login.
 */
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OnlyEnsureDlg : MonoBehaviour
{
    public void OnlyEnsureDlgConfirmClick()
    {
        CommonFunc.DeleteAccountInfo();
        if (GameObject.Find("GlobalListener") != null)
        {
            ShareSDK ss = GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk;
            ss.CancelAuthorize(PlatformType.WeChat);
            ss.CancelAuthorize(PlatformType.QQ);
        }
        NetManager.Instance().systemConfigData.isOpenGame = false;
        if (NetManager.Instance().userData.userid != -1)
            XLMiPush.unsetAccount(NetManager.Instance().userData.userid.ToString());
        NetManager.Instance().userData.ResetData();
        NetManager.Instance().ResetAllClient();
        // All loudspeaker records except the first are removed, and the same range is removed from
        // roomInfoList so the two lists stay aligned.
        if (NetManager.Instance().netLoudspeaker.louderRecords.Count > 1)
        {
            var c = NetManager.Instance().netLoudspeaker.louderRecords.Count - 1;
            NetManager.Instance().netLoudspeaker.louderRecords.RemoveRange(1, c);
            NetManager.Instance().netLoudspeaker.roomInfoList.RemoveRange(1, c);
        }
        Destroy(gameObject);
        // If the Login scene is already active, the login panel is created in place; from any
        // other scene, Login is loaded.
        if (SceneManager.GetActiveScene().name == "Login")
        {
            UIRootManager.Instance.CreatLogin(UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia"));
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }
}
