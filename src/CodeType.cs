/// <summary>
/// Which SMS verification a code request or check belongs to: registering (SendCode, checked as
/// SendAuthCode), finding a password, or binding a phone.
/// </summary>
public enum CodeType
{
    SendCode,
    SendAuthCode,
    SendForgetCode,
    SendBindPhone,
}
