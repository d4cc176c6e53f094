using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exchange of gems (stones) for gold at the system config's stoneExGoldRate. It sits under the
/// hall's Personal page or in the Login scene's pop-window layer (CommonFunc opens it); WebManager
/// calls the success method of the scene it is in with the updated user data.
/// </summary>
public class StoneExchangeGoldDlg : MonoBehaviour
{
    void OnEnable()
    {
        transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
        RefreshGold(0);
    }

    /// <summary>
    /// The input's value changed: the gold the typed gems give is shown.
    /// </summary>
    public void OnValueChanged_Stone(string str)
    {
        int stonenum;
        RefreshGold(int.TryParse(str, out stonenum) && stonenum > 0 ? stonenum : 0);
    }

    public void OnClick_Exchange()
    {
        AudioManager.Instance().PlayBtnClick();
        int stonenum;
        if (!int.TryParse(transform.Find("InputField").GetComponent<InputField>().text, out stonenum) || stonenum <= 0)
        {
            CommonFunc.ShowMessage("请输入要兑换的宝石数量");
            return;
        }
        // The balance is checked before anything is sent.
        if (NetManager.Instance().userData.diamond < stonenum)
        {
            CommonFunc.ShowMessage("宝石不足");
            return;
        }
        WebSendMessage.Instance().SendStoneToGoldExchangeService(stonenum);
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        gameObject.SetActive(false);
    }

    public void HallStoneToGoldExchangeSuccess(UserData userData)
    {
        CommonFunc.ShowMessage("兑换成功");
        gameObject.SetActive(false);
        PersonalDlg personalDlg = transform.parent != null ? transform.parent.GetComponent<PersonalDlg>() : null;
        if (personalDlg != null)
        {
            personalDlg.Refresh();
        }
    }

    public void LoginStoneToGoldExchangeSuccess(UserData userData)
    {
        CommonFunc.ShowMessage("兑换成功");
        gameObject.SetActive(false);
        if (UIRootManager.Instance != null)
        {
            Transform personal = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
            if (personal != null && personal.gameObject.activeSelf)
            {
                personal.GetComponent<MainUI_PersonalDlg>().Refresh(userData);
            }
            Transform pk = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
            if (pk != null && pk.gameObject.activeSelf)
            {
                pk.GetComponent<PKGameDlg>().RefreshPlayerInfo();
            }
        }
    }

    private void RefreshGold(int stonenum)
    {
        int rate = NetManager.Instance().systemConfigData != null ? NetManager.Instance().systemConfigData.stoneExGoldRate : 0;
        transform.Find("TextGold").GetComponent<Text>().text = (stonenum * rate).ToString();
    }
}
