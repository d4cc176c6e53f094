/*
 * Binds a phone number using the code flow from `VerificationCodeDlg`. `SendCode` requests a bind
 * code. `OnClick_Confirm` checks the input and commits the code, and once the base class reports
 * that the code was accepted, `CommitCodeSeccuess` sends the bind request. `RespondRequest`
 * handles the server reply.
 */
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BindMobileDlg : VerificationCodeDlg
{
    public void SendCode()
    {
        GetVerificationCode(CodeType.SendBindPhone);
    }

    public void OnClick_Confirm()
    {
        // Checks run in order: a code must have been requested, then the phone number must not be
        // empty, then the code must be at least 4 characters.
        if (!bRecvedVerificationCode)
        {
            CommonFunc.ShowMessage("请先获取验证码", 0, null);
            return;
        }
        string phoneNum = phoneNumber.text;
        if (phoneNum.Length == 0)
        {
            CommonFunc.ShowMessage("手机号码不可为空", 0, null);
            return;
        }
        string code = codeInput.text;
        if (code.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4", 0, null);
            return;
        }

        // Records the bind code type on the shared `WebManager` before the commit.
        WebManager.Instance().codeType = CodeType.SendBindPhone;
        CommitGetVerificationCode(phoneNum, code);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    public override void TODOOnDisable()
    {
    }

    /// <summary>
    /// Runs after the code is accepted and sends the number and code again in the bind request.
    /// </summary>
    public override void CommitCodeSeccuess()
    {
        string phoneNum = phoneNumber.text;
        WebSendMessage.Instance().SendBindPhonenumService(phoneNum, codeInput.text);
    }

    /// <summary>
    /// The success message is shown for any reply, but the dialog closes only when `status` is 1.
    /// </summary>
    internal void RespondRequest(JsonData jsonData)
    {
        int status = (int)jsonData["status"];
        CommonFunc.ShowMessage("绑定成功", 0, null);
        if (status == 1)
        {
            Destroy(gameObject);
        }
    }
}
