/*
 * Checks the three password fields in order, then sends the old and new password to the server.
 * ChangePasswordsuccess runs after a successful change. It updates the remembered password only
 * when one is saved, shows a notice and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 修改密码（UIRoot/PopWindow/ChangePasswordDlg，设置界面打开）
/// </summary>
public class ChangePasswordDlg : MonoBehaviour
{
    [SerializeField]
    private InputField oldPasswordInput;
    [SerializeField]
    private InputField newPasswordInput;
    [SerializeField]
    private InputField confirmPasswordInput;

    public void OnClick_Confirm()
    {
        // The first check that fails shows its message and returns, so nothing is sent until all
        // three pass.
        if (oldPasswordInput.text.Length == 0)
        {
            CommonFunc.ShowMessage("请输入原密码", 0);
            return;
        }
        if (newPasswordInput.text.Length == 0)
        {
            CommonFunc.ShowMessage("新密码不可为空", 0);
            return;
        }
        // The string comparison is exact and ordinal, so a difference in case or a trailing space
        // counts as a mismatch.
        if (newPasswordInput.text != confirmPasswordInput.text)
        {
            CommonFunc.ShowMessage("两次输入的密码不一致", 0);
            return;
        }
        WebSendMessage.Instance().SendModifyPwdService(oldPasswordInput.text, newPasswordInput.text);
    }

    /// <summary>
    /// 修改成功：记住的密码也换成新密码
    /// </summary>
    public void ChangePasswordsuccess()
    {
        // A password is only rewritten when one was already remembered, so no new password gets
        // stored for a player who never saved one.
        if (PlayerPrefs.HasKey("password"))
        {
            // The new password is read from the field at this moment, so the field must still hold
            // the value that was sent.
            PlayerPrefs.SetString("password", newPasswordInput.text);
        }
        CommonFunc.ShowMessage("密码修改成功", 0);
        Destroy(gameObject);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }
}
