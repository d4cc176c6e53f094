/*
 * A panel for giving money to the player at toIndex in steps of 100. Awake caches the child
 * controls and wires the buttons. OnEnable resets the amount to 0 and writes the target's nickname
 * from playerDataList[toIndex], so toIndex must be set before the panel is activated. Add caps the
 * amount at the local player's savings and Reduce floors it at 0. Confirm needs a positive amount,
 * then hides the panel and sends DEAL_SEND.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_DealDetailPanelCtrl : MonoBehaviour
    {
        Button buttonCancel;
        Button buttonConfirm;
        Button buttonAdd;
        Button buttonReduce;
        Text textNickName;
        Text textNum;

        /// <summary>
        /// Set by the deal menu just before it activates this panel, because OnEnable reads it
        /// immediately.
        /// </summary>
        public int toIndex;

        /// <summary>
        /// Always a multiple of 100, because it changes only in steps of 100 from 0.
        /// </summary>
        int dollarNum = 0;
        // Use this for initialization
        void Awake () 
        {
            buttonCancel = transform.Find("Image/ButtonCancel").GetComponent<Button>();
            buttonConfirm = transform.Find("Image/ButtonConfirm").GetComponent<Button>();
            buttonAdd = transform.Find("Image/ButtonAdd").GetComponent<Button>();
            buttonReduce = transform.Find("Image/ButtonReduce").GetComponent<Button>();

            textNickName = transform.Find("Image/TextNickName").GetComponent<Text>();
            textNum = transform.Find("Image/TextNum").GetComponent<Text>();

            buttonCancel.onClick.AddListener(OnClick_Cancel);
            buttonConfirm.onClick.AddListener(OnClick_Confirm);
            buttonAdd.onClick.AddListener(OnClick_Add);
            buttonReduce.onClick.AddListener(OnClick_Reduce);
        }

        void OnClick_Reduce()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            // Stops the amount from going below 0.
            if (dollarNum - 100 < 0)
            {
                return;
            }
            dollarNum -= 100;
            textNum.text = dollarNum.ToString();
        }
        void OnClick_Add()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            // With 250 saved, the amount goes 0 to 100 to 200; a further step to 300 exceeds 250
            // and is refused. Savings are re-read on each click.
            if (dollarNum + 100 > MillionsOfDollars_Data.Instance().playerDataList[MillionsOfDollars_Data.Instance().myIndex].dollars)
            {
                CommonFunc.ShowMessage("不能超出最大存款");
                return;
            }
            dollarNum += 100;
            textNum.text = dollarNum.ToString();
        }
        void OnClick_Confirm()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            // Blocks sending 0, which is the state right after opening.
            if (dollarNum <= 0)
            {
                CommonFunc.ShowMessage("交易数额太小");
                return;
            }
            gameObject.SetActive(false);
            NetManager.Instance().netSendMsg.millionsOfDollars.DEAL_SEND(toIndex, dollarNum);
        }
        public void OnClick_Cancel()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            transform.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Reset on every opening, so an amount from an earlier deal never carries over.
            dollarNum = 0;
            textNum.text = 0.ToString();
            textNickName.text = string.Format("<color=#E1A039FF>你给予玩家：</color><color=#FFFE99FF>{0}</color>\n<color=#E1A039FF>以下数额的钱财：</color>", MillionsOfDollars_Data.Instance().playerDataList[toIndex].nickName);
        }
    }
}
