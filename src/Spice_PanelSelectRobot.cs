/*
 * Shows the robot difficulty picker. Show stores the list of selectable robot entries, sets each
 * difficulty's VIP icon and activates the panel, and a click sends the chosen robot number to the
 * game only if that entry allows it. Show must run before any click, since clicks look up entries
 * in the stored list.
 */
using UnityEngine;
using System.Collections.Generic;

// ---------------------------------------------------------------
// 智能模式界面
// ---------------------------------------------------------------
public class Spice_PanelSelectRobot : MonoBehaviour {
    /// <summary>
    /// Buttons for the three difficulties; each one needs a child named IconVip.
    /// </summary>
    public Transform transRobotEasy;
    public Transform transRobotMedium;
    public Transform transRobotHard;

    private List<Spice_SelectRobotItem> selectRobotItemlist = null;

    /// <summary>
    /// Values match Spice_SelectRobotItem.robotNum. Numbers outside 0 to 2 get no VIP icon update
    /// in Show.
    /// </summary>
    public enum Robot {
        ROBOT_EASY = 0,
        ROBOT_MEDIUM = 1,
        ROBOT_HARD = 2
    }

    // 点击了机器人难度
    public void OnClickRobotEasy(int robotNum) {
        // A robotNum that is not in the list does nothing. A non-selectable entry shows its own
        // clickedMessage. A VIP-only entry is sent only when the local room member exists and is a
        // VIP.
        Spice_SelectRobotItem selectRobotItem = GetSelectRobotItem(robotNum);
        if (selectRobotItem != null) {
            if (selectRobotItem.canSelect) {
                if (selectRobotItem.needVip) {
                    RoomMemberData localRoomMemberData = NetManager.Instance().userData.GetCurRoomMemberData();
                    if (localRoomMemberData != null && localRoomMemberData.isvip) {
                        Spice_Game_SendMessage.Instance().SendSelectRobotComplete(robotNum);
                    } else {
                        CommonFunc.ShowMessage("需要成为Vip才能玩哦");
                    }
                }
                else {
                    Spice_Game_SendMessage.Instance().SendSelectRobotComplete(robotNum);
                }
            } else {
                CommonFunc.ShowMessage(selectRobotItem.clickedMessage);
            }
        }
    }

    // ---------------------------------------------------------------
    // 显示节点
    // ---------------------------------------------------------------
    public void Show(List<Spice_SelectRobotItem> selectRobotItemlist) {
        this.selectRobotItemlist = selectRobotItemlist;

        if (selectRobotItemlist != null) {
            foreach (Spice_SelectRobotItem item in selectRobotItemlist) {
                switch ((Robot)item.robotNum) {
                    case Robot.ROBOT_EASY:
                        this.transRobotEasy.Find("IconVip").gameObject.SetActive(item.needVip);
                        break;
                    case Robot.ROBOT_MEDIUM:
                        this.transRobotMedium.Find("IconVip").gameObject.SetActive(item.needVip);
                        break;
                    case Robot.ROBOT_HARD:
                        this.transRobotHard.Find("IconVip").gameObject.SetActive(item.needVip);
                        break;
                }
            }


            this.gameObject.SetActive(true);
        } else {
            // A null list keeps the panel hidden and shows an error message instead.
            CommonFunc.ShowMessage("对不起，单机版参数不正确，请与管理员联系。");
        }

    }

    // ---------------------------------------------------------------
    // 隐藏节点
    // ---------------------------------------------------------------
    public void Dismiss() {
        this.gameObject.SetActive(false);
    }

    public Spice_SelectRobotItem GetSelectRobotItem(int robotNum) {
        Spice_SelectRobotItem selectRobotItem = null;
        // The first entry with a matching robotNum wins; the result is null when none matches.
        foreach (Spice_SelectRobotItem item in this.selectRobotItemlist) {
            if (robotNum == item.robotNum) {
                selectRobotItem = item;
                break;
            }
        }

        return selectRobotItem;
    }
}
