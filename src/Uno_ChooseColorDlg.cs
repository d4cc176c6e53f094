/*
 * Colour picker for a wild card. Its buttons pass a colour index that matches Uno_Data.CardType.
 * Clicks are ignored in watch and replay, and the tutorial accepts only red. Offline modes apply
 * the colour directly through Uno_GameController, while online mode sends one request per showing
 * of the dialog. ShowMessage displays a notice that hides itself after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/*
	标题：    Uno_ChooseColorDlg.cs
	功能：    选择颜色
*/

public class Uno_ChooseColorDlg : MonoBehaviour
{
	[SerializeField]
	private GameObject msgBox;
	[SerializeField]
	private Text msg;

	/// <summary>
	/// playerIndex, cardType and cardID are read here as the chooser, the wild card's type and its
	/// ID. Nothing in this class sets them.
	/// </summary>
	public int playerIndex;
	public Uno_Data.CardType cardType;
	public int cardID = -1;

	private bool bClicked;		// 只点击一次缺省

	private void OnEnable()
	{
		// Resetting this each time the dialog becomes active allows one request per showing.
		bClicked = false;
	}

    public void OnClick_Choose(int color)
    {
        if (Uno_GameController.runMode == RunMode.Watch || Uno_GameController.runMode == RunMode.Replay)
        {
            return;
        }

        // 新手引导只能选择红色
        if (Uno_GameController.runMode == RunMode.Tutorial && color != (int)Uno_Data.CardType.eRed)
        {
            ShowMessage("请选择红色");
            return;
        }

        if (Uno_GameController.Instance().IsLocalPlayer(playerIndex))
        {
            // The click sound plays only when the chooser is a local player.
            Uno_GameController.Instance().PlaySoundClickChooseColor();
        }

        if (Uno_GameController.runMode == RunMode.Human2machine || Uno_GameController.runMode == RunMode.Tutorial)
        {
            // 单机 或 新手引导
            gameObject.SetActive(false);
            string str = GetChooseMsg(playerIndex, color);
            ShowMessage(str);
            // CouldCastCard matches hand cards against onlyColor while a wild card is face up.
            Uno_GameController.Instance().onlyColor = color;
            // color * MAX_CARD_NUM is the first card ID of that colour; for example, red (2) gives
            // 26.
            Uno_GameController.Instance().RefreshDirectColor(color * Uno_Data.MAX_CARD_NUM);
            // 网络信息中有一个 选择颜色 的消息，如果在联机模式下会导致多次调用 默认选择 逻辑
            Uno_GameController.Instance().AfterChooseColor(playerIndex, cardType, color);
        }
        else
        {
            // 联机时 方向改变放到网络消息层
            if (!bClicked)
            {
                NetManager.Instance().netSendMsg.uno.Send_ReqChooseColor(color, cardID);
            }
            // Later clicks send nothing until OnEnable runs again.
            bClicked = true;
        }
    }

	public string GetChooseMsg(int tmpPlayerIndex, int color)
	{
		string playerName = Uno_GameController.Instance().GetPlayerList()[tmpPlayerIndex].GetPlayerName();
		string str = "";
		// Any other value, such as the wild types, leaves the string empty.
		switch((Uno_Data.CardType)color)
		{
				case Uno_Data.CardType.eBlue:{
					str = string.Format("{0}选择了蓝色", playerName);
					break;
				}
				case Uno_Data.CardType.eGreen:{
					str = string.Format("{0}选择了绿色", playerName);
					break;
				}
				case Uno_Data.CardType.eRed:{
					str = string.Format("{0}选择了红色", playerName);
					break;
				}
				case Uno_Data.CardType.eYellow:{
					str = string.Format("{0}选择了黄色", playerName);
					break;
				}
		}
		return str;
	}

	public void ShowMessage(string str)
	{
		msgBox.SetActive(true);
		msg.text = str;
		// Dropping any pending close gives a new message its full 1.5 seconds.
		CancelInvoke();
		Invoke("CloseMessage", 1.5f);
	}

	private void CloseMessage()
	{
		msgBox.SetActive(false);
	}
}
