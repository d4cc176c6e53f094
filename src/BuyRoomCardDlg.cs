/*
 * Buys room cards with gold. Enabling resets the quantity to 1 and shows the unit price from
 * roomCardData. Refresh shows quantity times price, and OnClick_Buy sends the goods id and
 * quantity.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyRoomCardDlg : MonoBehaviour
{
    [SerializeField] private Text textGold;
    [SerializeField] private Text textDetail;
    [SerializeField] private InputField inputField;

    private void OnEnable()
    {
        inputField.text = "1";
        textDetail.text = string.Format("价格：{0}金币", NetManager.Instance().userData.roomCardData.goldnum);
    }

    public void OnClick_Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_Buy()
    {
        var goodsid = NetManager.Instance().userData.roomCardData.id;
        var num = 0;
        if (!string.IsNullOrEmpty(inputField.text))
        {
            num = int.Parse(inputField.text);
        }
        // An empty field counts as 0, so an empty or non-positive quantity stops with a message
        // instead of a request.
        if (num <= 0)
        {
            CommonFunc.ShowMessage("输入的局卡数量需要大于0！");
            return;
        }
        WebSendMessage.Instance().SendBuyGoodsService(goodsid, num);
    }

    public void OnClick_PlayAd()
    {
        gameObject.SetActive(false);
    }

    public void Refresh()
    {
        var value = 0;
        if (!string.IsNullOrEmpty(inputField.text))
        {
            value = int.Parse(inputField.text);
        }
        // With 3 in the field and a goldnum of 50, the text shows 150.
        textGold.text = string.Format("需要消耗的金币：{0}\u0003", value*NetManager.Instance().userData.roomCardData.goldnum);
    }
}
