/*
 * Shows the gold and game-card amounts of the system gift from config. On click it requests that
 * gift and closes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewbieRewardDlg : MonoBehaviour {

    [SerializeField]
    private Text textGold;
    [SerializeField]
    private Text textRoomCard;

	void Start ()
    {
        textGold.text = string.Format("金币：+{0}", NetManager.Instance().systemConfigData.gift_sys_gold_count);
        textRoomCard.text = string.Format("局卡：+{0}", NetManager.Instance().systemConfigData.gift_sys_gamecard_count);
    }

    public void OnClick_RewardGold() {
        WebSendMessage.Instance().SendGetSysGift();
        Destroy(gameObject);
    }
}
