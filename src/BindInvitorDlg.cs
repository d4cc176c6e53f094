/*
 * Sends the invitation code exactly as typed when the confirm button is pressed; the close button
 * destroys the dialog without sending anything.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绑定邀请码（UIRoot/PopWindow/BindInvitor，设置界面打开）：发送输入的邀请码，成功后由 WebManager 关闭本界面
/// </summary>
public class BindInvitorDlg : MonoBehaviour
{
    [SerializeField]
    private InputField invitationCodeInput;

    public void OnClick_Confirm()
    {
        WebSendMessage.Instance().SendBindInvitationCodeService(invitationCodeInput.text);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }
}
