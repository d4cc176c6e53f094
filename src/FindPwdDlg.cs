using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 找回密码（UIRoot/PopWindow/FindPwd）：手机验证码校验后设置新密码
/// </summary>
public class FindPwdDlg : VerificationCodeDlg
{
    [SerializeField]
    private InputField passwordInput;
    [SerializeField]
    private InputField confirmPasswordInput;

    /// <summary>
    /// Instantiates a detached copy of the prefab under transParent. The fixed name keeps it
    /// findable as FindPwd under its parent.
    /// </summary>
    internal static void CreatFindPwd(Transform transParent, GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab);
        go.name = "FindPwd";
        // Passing false keeps the prefab's local position and scale under the new parent instead
        // of its world placement.
        go.transform.SetParent(transParent, false);
        go.SetActive(true);
    }

    public void SendCode()
    {
        GetVerificationCode(CodeType.SendForgetCode);
    }

    public void OnClick_Confirm()
    {
        if (!CheckCodeAndPassword(passwordInput, confirmPasswordInput))
        {
            return;
        }
        // 校验通过后（CheckCode）由 CommitCodeSeccuess 发送找回密码请求
        WebManager.Instance().codeType = CodeType.SendForgetCode;
        CommitGetVerificationCode(phoneNumber.text, codeInput.text);
    }

    public override void CommitCodeSeccuess()
    {
        WebSendMessage.Instance().SendForgetPwdService(phoneNumber.text, passwordInput.text, codeInput.text);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    public override void TODOOnDisable()
    {
        // Clears both password fields on disable so a reopened dialog never shows the last
        // entries.
        passwordInput.text = string.Empty;
        confirmPasswordInput.text = string.Empty;
    }
}
