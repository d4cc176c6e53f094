/*
 * Shows the master player's spice counts and runs the step of sending spices back. ShowOverflow
 * copies the current counts into afterSendBackSpice and shows the arrows and buttons; each spice
 * click lowers one color in that copy and redraws the labels; OK sends the copy to the game; Reset
 * restores the copy from playerData. The copy is the only state these handlers share, so
 * ShowOverflow or OnClickReset must fill it before the clicks mean anything. playerData itself is
 * never changed here.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

// ---------------------------------------------------------------
// 宝石面板
// ---------------------------------------------------------------
public class Spice_PanelSpice : MonoBehaviour {
    // 黄色数量
    public Text textYellowNum;
    // 红色数量
    public Text textRedNum;
    // 绿色数量
    public Text textGreenNum;
    // 棕色数量
    public Text textBrownNum;
    // TotalNum
    public Text textTotalNum;

    // 箭头黄色
    public GameObject objectArrowYellow;
    // 箭头红色
    public GameObject objectArrowRed;
    // 箭头绿色
    public GameObject objectArrowGreen;
    // 箭头棕色
    public GameObject objectArrowBrown;

    // 确认发送
    public GameObject objectConfirm;
    // 取消发送
    public GameObject objectCancel;

    // 在重置之后的宝石数量
    private Spice_SpiceGroup afterSendBackSpice = new Spice_SpiceGroup();

    // ---------------------------------------------------------------
    // 更新宝石数量
    // ---------------------------------------------------------------
    public void UpdateSpicesText(Spice_SpiceGroup spiceGroup) {
        // Labels show the given counts and the total against a cap of 10, for example 4, 3, 2 and
        // 2 reads 11/10. This method does not touch afterSendBackSpice.
        int totalNum = spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num;
        this.textYellowNum.text = spiceGroup.yellow_num.ToString();
        this.textRedNum.text = spiceGroup.red_num.ToString();
        this.textGreenNum.text = spiceGroup.green_num.ToString();
        this.textBrownNum.text = spiceGroup.brown_num.ToString();
        this.textTotalNum.text = string.Format("<color=#FFFFFFFF>{0}</color>", totalNum.ToString() + "/10");

        this.textYellowNum.text = spiceGroup.yellow_num.ToString();
    }

    public void ShowOverflow() {
        // Uses the master user's data. The four counts are copied field by field, so later clicks
        // change only the copy and not the player's own group.
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        afterSendBackSpice.yellow_num = playerData.spiceGroup.yellow_num;
        afterSendBackSpice.red_num = playerData.spiceGroup.red_num;
        afterSendBackSpice.green_num = playerData.spiceGroup.green_num;
        afterSendBackSpice.brown_num = playerData.spiceGroup.brown_num;

        this.objectArrowYellow.SetActive(true);
        this.objectArrowRed.SetActive(true);
        this.objectArrowGreen.SetActive(true);
        this.objectArrowBrown.SetActive(true);
        this.objectConfirm.SetActive(true);
        this.objectCancel.SetActive(true);
    }

    // ---------------------------------------------------------------
    // 隐藏面板
    // ---------------------------------------------------------------
    public void Dismiss() {
        this.objectArrowYellow.SetActive(false);
        this.objectArrowRed.SetActive(false);
        this.objectArrowGreen.SetActive(false);
        this.objectArrowBrown.SetActive(false);
        this.objectConfirm.SetActive(false);
        this.objectCancel.SetActive(false);
    }

    // ---------------------------------------------------------------
    // 点击宝石按钮
    // ---------------------------------------------------------------
    public void OnClickSpiceButton(int index) {
        // 修改按钮上显示的数量
        int totalNum = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        // Once the working total is exactly 10, further returns are refused. For example, with 13
        // spices three clicks bring the total to 10 and the fourth is refused.
        if (totalNum == 10) {
            CommonFunc.ShowMessage("满10啦");
            return;
        }

        // 黄色
        if (index == 0 && afterSendBackSpice.yellow_num <= 0) {
            CommonFunc.ShowMessage("抱歉，没有黄色宝石");
            return;
        }

        // 红色
        if (index == 1 && afterSendBackSpice.red_num <= 0) {
            CommonFunc.ShowMessage("抱歉，没有红色宝石");
            return;
        }

        // 绿色
        if (index == 2 && afterSendBackSpice.green_num <= 0) {
            CommonFunc.ShowMessage("抱歉，没有绿色宝石");
            return;
        }

        // 棕色
        if (index == 3 && afterSendBackSpice.brown_num <= 0) {
            CommonFunc.ShowMessage("抱歉，没有棕色色宝石");
            return;
        }

        switch (index) {
            case 0:
                afterSendBackSpice.yellow_num--;
                break;
            case 1:
                afterSendBackSpice.red_num--;
                break;
            case 2:
                afterSendBackSpice.green_num--;
                break;
            case 3:
                afterSendBackSpice.brown_num--;
                break;
        }

        // The labels now show the working copy, not the player's real counts.
        totalNum = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        this.textTotalNum.text = string.Format("<color=#FFFFFFFF>{0}</color>", totalNum.ToString() + "/10");
        this.textYellowNum.text = afterSendBackSpice.yellow_num.ToString();
        this.textRedNum.text = afterSendBackSpice.red_num.ToString();
        this.textGreenNum.text = afterSendBackSpice.green_num.ToString();
        this.textBrownNum.text = afterSendBackSpice.brown_num.ToString();
    }

    // ---------------------------------------------------------------
    // 点击确认按钮
    // ---------------------------------------------------------------
    public void OnClickOk(int index) {
        // OK is refused while the working total is above 10. At 10 or fewer the copy is sent and
        // the arrows and buttons are hidden.
        int totalNum = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        if (totalNum > 10) {
            CommonFunc.ShowMessage("宝石超过10个，请先退回宝石");
            return;
        }
        Spice_Game_SendMessage.Instance().SendPlayerSendbackSpiceComplete(afterSendBackSpice);

        // 设置隐藏
        this.Dismiss();
    }

    // ---------------------------------------------------------------
    // 点击重置按钮
    // ---------------------------------------------------------------
    public void OnClickReset() {
        // Reloads the copy from the master's current counts and redraws the labels, undoing every
        // return made since ShowOverflow. The arrows and buttons stay visible.
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        afterSendBackSpice.yellow_num = playerData.spiceGroup.yellow_num;
        afterSendBackSpice.red_num = playerData.spiceGroup.red_num;
        afterSendBackSpice.green_num = playerData.spiceGroup.green_num;
        afterSendBackSpice.brown_num = playerData.spiceGroup.brown_num;
        int totalNum = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        this.textTotalNum.text = string.Format("<color=#FFFFFFFF>{0}</color>", totalNum.ToString() + "/10");
        this.textYellowNum.text = afterSendBackSpice.yellow_num.ToString();
        this.textRedNum.text = afterSendBackSpice.red_num.ToString();
        this.textGreenNum.text = afterSendBackSpice.green_num.ToString();
        this.textBrownNum.text = afterSendBackSpice.brown_num.ToString();
    }
}
