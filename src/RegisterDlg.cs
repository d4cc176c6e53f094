/*
 * Phone-number registration dialog built on the shared verification-code dialog. A tap on register
 * checks the code and passwords, then the nickname, and sends the verification code for checking;
 * only CommitCodeSeccuess, run after that check succeeds, sends the register request.
 * CreatRegistDlg hides the screen that opened it and keeps it in transCall so OnClick_Return can
 * show it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 手机号注册（UIRoot/ReUseUI/Register）：取验证码，校验后发送注册请求。
/// 成功后 WebManager 调用 FillAccountAndPwd 和 OnClick_Return 回到登录界面。
/// </summary>
public class RegisterDlg : VerificationCodeDlg
{
    [SerializeField]
    private InputField passwordInput;
    [SerializeField]
    private InputField confirmPasswordInput;
    [SerializeField]
    private InputField nicknameInput;
    [SerializeField]
    private InputField invitorCodeInput;

    /// <summary>
    /// Reuses an existing "Register" child of transParent and instantiates the prefab only when
    /// none exists, so repeated calls never stack dialogs.
    /// </summary>
    internal static void CreatRegistDlg(Transform creatTrans, Transform transParent, GameObject prefab)
    {
        Transform trans = transParent.Find("Register");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.name = "Register";
            go.transform.SetParent(transParent, false);
            trans = go.transform;
        }
        // The caller is stored even when null; OnClick_Return then just closes the dialog.
        trans.GetComponent<RegisterDlg>().transCall = creatTrans;
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
        if (creatTrans != null)
        {
            creatTrans.gameObject.SetActive(false);
        }
    }

    public void SendCode()
    {
        GetVerificationCode(CodeType.SendCode);
    }

    public void OnClick_Register()
    {
        if (!CheckCodeAndPassword(passwordInput, confirmPasswordInput))
        {
            return;
        }
        // The nickname is required, but an empty invitor code is allowed.
        if (nicknameInput.text.Length == 0)
        {
            CommonFunc.ShowMessage("昵称不能为空", 0, null);
            return;
        }
        // 校验通过后（CheckCode）由 CommitCodeSeccuess 发送注册请求
        WebManager.Instance().codeType = CodeType.SendAuthCode;
        CommitGetVerificationCode(phoneNumber.text, codeInput.text);
    }

    public override void CommitCodeSeccuess()
    {
        string invitorCode = invitorCodeInput.text;
        WebManager.Instance().registType = "1";
        // An empty invitor code is sent as null rather than as an empty string.
        WebSendMessage.Instance().SendRegisterService(phoneNumber.text, passwordInput.text, nicknameInput.text, 1, 0,
            string.IsNullOrEmpty(invitorCode) ? null : invitorCode);
    }

    /// <summary>
    /// 注册成功：账号密码留给登录界面填入
    /// </summary>
    public void FillAccountAndPwd()
    {
        LoginDlg.registeredAccount = phoneNumber.text;
        LoginDlg.registeredPassword = passwordInput.text;
    }

    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        if (transCall != null)
        {
            transCall.gameObject.SetActive(true);
        }
    }

    public override void TODOOnDisable()
    {
        // Empties the four fields this class adds; the phone and code inputs belong to the base
        // dialog.
        passwordInput.text = string.Empty;
        confirmPasswordInput.text = string.Empty;
        nicknameInput.text = string.Empty;
        invitorCodeInput.text = string.Empty;
    }
}
