/*
 * Collects a nickname and registers the account that the third-party login used, with the login
 * type parsed from logintype and the stored sex; whoever creates the panel fills the public fields
 * before the player confirms. bRegisterSent records that a register request went out. Closing
 * after that logs in once with the same account and then destroys the panel; closing without
 * registering only destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 首次三方登录（服务器回应用户未注册）时设置昵称：以登录用的账号密码注册，注册成功
/// （WebManager 关闭本界面）后用同一账号登录。
/// </summary>
public class SetNicknameDlg : MonoBehaviour
{
    public InputField nicknameInputF;
    [HideInInspector] public string userAccount;
    [HideInInspector] public string userPwd;
    [HideInInspector] public string thirdLoginName;
    [HideInInspector] public string logintype;
    [HideInInspector] public int thirdSex;

    private bool bRegisterSent;

    internal static SetNicknameDlg CreatSetNickname(Transform transParent, GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab);
        go.name = "Nickname";
        go.transform.SetParent(transParent, false);
        go.SetActive(true);
        return go.GetComponent<SetNicknameDlg>();
    }

    public void OnClick_Confirm()
    {
        string nickname = nicknameInputF.text;
        if (string.IsNullOrEmpty(nickname))
        {
            CommonFunc.ShowMessage("昵称不能为空", 0);
            return;
        }
        int type = 1;
        int.TryParse(logintype, out type);
        // The login type is stored on WebManager before the register request is sent.
        WebManager.Instance().registType = logintype;
        bRegisterSent = true;
        WebSendMessage.Instance().SendRegisterService(userAccount, userPwd, nickname, type, thirdSex);
    }

    public void OnClick_Close()
    {
        if (bRegisterSent && !string.IsNullOrEmpty(userAccount))
        {
            bRegisterSent = false;
            int type = 1;
            int.TryParse(logintype, out type);
            WebSendMessage.Instance().SendLoginService(userAccount, userPwd, type, thirdSex);
        }
        Destroy(gameObject);
    }
}
