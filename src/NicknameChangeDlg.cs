/*
 * Lets the user enter a new nickname, checking that it is not empty and that diamonds cover the
 * cost before sending the change. CreatNicknameChangeDlg builds the dialog and sets the cost.
 * ModifyNickName applies the accepted name locally, refreshes the personal panel and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NicknameChangeDlg : MonoBehaviour
{
    [SerializeField]
    private Button buttonClose;
    [SerializeField]
    private Button buttonGo;
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Transform diamondCost;
    /// <summary>
    /// Diamond price of the change; zero hides the price display.
    /// </summary>
    [HideInInspector]public int cost;

    private void Awake()
    {
        buttonClose.onClick.AddListener(() => Destroy(gameObject));
        buttonGo.onClick.AddListener(Go_Onclick);
    }

    private void Go_Onclick()
    {
        if (inputField.text == null || inputField.text == string.Empty)
        {
            CommonFunc.ShowMessage("昵称不能为空",0);
            return;
        }

        // This check only blocks sending the request and deducts nothing locally.
        if (NetManager.Instance().userData.diamond < cost)
        {
            CommonFunc.ShowMessage("宝石不足",0);
            return;
        }

        WebSendMessage.Instance().SendModifyNicknameService(inputField.text);
    }

    internal static void CreatNicknameChangeDlg(Transform transParent, GameObject prefab,int cost)
    {
        GameObject newGO;
        newGO = GameObject.Instantiate(prefab);
        newGO.name = "NicknameChange";
        newGO.transform.SetParent(transParent, false);
        var nicknameDlg = newGO.GetComponent<NicknameChangeDlg>();
        nicknameDlg.cost = cost;
        if (cost == 0)
        {
            nicknameDlg.diamondCost.gameObject.SetActive(false);
            return;
        }
        var text = nicknameDlg.diamondCost.Find("Text");
        // Unity's bool conversion skips the label when the Text child is missing.
        if ((bool)text)
        {
            text.GetComponent<Text>().text = cost.ToString();
        }

    }


    internal void ModifyNickName()
    {
        string str = inputField.text;
        // Updates the cached nickname before the personal panel is redrawn with it.
        NetManager.Instance().userData.nickname = str;
        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if ((bool)trans)
            trans.GetComponent<MainUI_PersonalDlg>().RefreshNickname(str);
        CommonFunc.ShowMessage("修改成功！",0);
        Destroy(this.gameObject);
    }
}
