/*
 * Checks the two password fields and, when both pass, sends a password change to the server;
 * BindPasswordsuccess shows a success message and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 三方账号绑定手机后设置登录密码（UIRoot/PopWindow/BindPhoneSetPwdDlg）。
/// 三方账号注册时用的是默认密码（WebManager.DefaultPassword），在此改为玩家输入的密码。
/// </summary>
public class BindPhoneSetPwdDlg : MonoBehaviour
{
    [SerializeField]
    private InputField passwordInput;
    [SerializeField]
    private InputField confirmPasswordInput;

    public void OnClick_Confirm()
    {
        // Only emptiness is tested here, so a password of any length from one character up moves
        // on to the match check.
        if (passwordInput.text.Length == 0)
        {
            CommonFunc.ShowMessage("密码不可为空", 0);
            return;
        }
        // The fields are compared as exact strings, so a trailing space in only one of them counts
        // as a mismatch.
        if (passwordInput.text != confirmPasswordInput.text)
        {
            CommonFunc.ShowMessage("两次输入的密码不一致", 0);
            return;
        }
        WebSendMessage.Instance().SendModifyPwdService(WebManager.DefaultPassword, passwordInput.text);
    }

    public void BindPasswordsuccess()
    {
        CommonFunc.ShowMessage("密码设置成功", 0);
        Destroy(gameObject);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }
}
