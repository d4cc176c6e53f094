using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public abstract class VerificationCodeDlg : MonoBehaviour
{
    [SerializeField]
    protected Button getCodeBtn;
    [SerializeField]
    protected Text countDownText;
    [SerializeField]
    protected InputField codeInput;
    [SerializeField]
    protected InputField phoneNumber;
    [SerializeField]
    protected Transform transCall;

    protected bool bRecvedVerificationCode = false;
    protected bool bPassTheCode = false;

    private int _waitTime;
    /// <summary>
    /// The setter also rewrites the label, so each decrement refreshes it: 60 shows "60s", then
    /// "59s".
    /// </summary>
    private int WaitTime
    {
        set
        {
            _waitTime = value;
            countDownText.text = value.ToString() + "s";
        }
        get
        {
            return _waitTime;
        }
    }
    protected virtual void OnEnable()
    {
        bRecvedVerificationCode = false;
        bPassTheCode = false;
    }

	public abstract void TODOOnDisable();
    public abstract void CommitCodeSeccuess();

    /// <summary>
    /// CountDown reschedules itself by name through Invoke each second, so renaming the method
    /// breaks the string. It stops without touching the UI once the code has passed, and at zero it
    /// hides the label and restores the button.
    /// </summary>
    private void CountDown()
    {
        if (true == bPassTheCode)
        {
            return;
        }
        WaitTime--;
        if (WaitTime <= 0)
        {
            countDownText.text = string.Empty;
            countDownText.gameObject.SetActive(false);
            getCodeBtn.interactable = true;
            getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        }
        else
        {
            Invoke("CountDown", 1.0f);
        }
    }

    public void GetVerificationCode(CodeType codeType)
    {
        if (bPassTheCode)
        {
            CommonFunc.ShowMessage("验证码已验证");
            return;
        }
        string strMobileNum = phoneNumber.GetComponent<InputField>().text;
        if (strMobileNum == string.Empty)
        {
            CommonFunc.ShowMessage("电话号码不能为空");
            return;
        }
        // The pattern is anchored only at the start, so any text that begins with 1 followed by
        // ten digits passes, such as 13800000000.
        if (!Regex.IsMatch(strMobileNum, "^[1]{1}[0-9]{10}"))
        {
            CommonFunc.ShowMessage("电话号码错误");
            return;
        }
        // The button is locked and the countdown started before the request goes out;
        // GetVerificationCodeFailed unlocks it again.
        getCodeBtn.interactable = false;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "";
        countDownText.gameObject.SetActive(true);
        WaitTime = 60;
        Invoke("CountDown", 1.0f);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("phonenum", strMobileNum);
        string op = null;
        // Any other CodeType leaves op null, and it is passed on as is.
        switch (codeType)
        {
            case CodeType.SendCode:
                op = "SendCode";
                break;
            case CodeType.SendForgetCode:
                op = "SendForgetCode";
                break;
            case CodeType.SendBindPhone:
                op = "SendBindPhone";
                break;
        }
        StartCoroutine(WebManager.Instance().SendCodeRequest(wwwForm, op));
    }

    public void GetVerificationCodeSuccess()
    {
        CommonFunc.ShowMessage("验证码已发送，请注意查收");
        Debug.Log("GetSeccuess");

        // This flag is the first thing CheckCodeAndPassword requires.
        bRecvedVerificationCode = true;
    }

    public void GetVerificationCodeFailed()
    {
        Debug.Log("获取验证码失败");

        getCodeBtn.interactable = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
    }

    public void CommitVerificationCodeSuccess()
    {
        Debug.Log("CommitSeccuess");

        // Setting this makes the pending CountDown return without rescheduling, and makes later
        // requests and commits short-circuit.
        bPassTheCode = true;

        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
        getCodeBtn.interactable = true;

        CommitCodeSeccuess();
    }

    /// <summary>
    /// A failed check changes no state, so bPassTheCode stays false and the code may be committed
    /// again.
    /// </summary>
    public void CommitVerificationCodeFailed()
    {
    }

    protected virtual void CommitGetVerificationCode(string strMobileNum, string verificationCode)
    {
        // Once the code has passed, the server is skipped and the subclass hook runs directly.
        if (bPassTheCode)
        {
            CommitCodeSeccuess();
            return;
        }
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("phonenum", strMobileNum);
        wwwForm.AddField("code", verificationCode);
        StartCoroutine(WebManager.Instance().SendCodeRequest(wwwForm, "CheckCode"));
    }

    /// <summary>
    /// The checks a phone form with a code and a new password makes before the code is sent: each
    /// failure shows its message and gives false.
    /// </summary>
    protected bool CheckCodeAndPassword(InputField passwordInput, InputField confirmPasswordInput)
    {
        if (!bRecvedVerificationCode)
        {
            CommonFunc.ShowMessage("请先获取验证码", 0, null);
            return false;
        }
        if (phoneNumber.text.Length == 0)
        {
            CommonFunc.ShowMessage("手机号码不可为空", 0, null);
            return false;
        }
        // Only a minimum of 4 characters is checked; longer codes pass here.
        if (codeInput.text.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4", 0, null);
            return false;
        }
        if (passwordInput.text.Length == 0)
        {
            CommonFunc.ShowMessage("密码不可为空", 0, null);
            return false;
        }
        if (passwordInput.text != confirmPasswordInput.text)
        {
            CommonFunc.ShowMessage("两次输入的密码不一致", 0, null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Clears the UI, both input fields and both flags before the subclass hook, so reopening
    /// starts from a fresh state.
    /// </summary>
    protected virtual void OnDisable()
    {
        getCodeBtn.interactable = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
        codeInput.text = string.Empty;
        phoneNumber.text = string.Empty;

        bRecvedVerificationCode = false;
        bPassTheCode = false;

        TODOOnDisable();
    }
}
