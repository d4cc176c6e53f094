/*
 * A preview panel for picking which tool to repair. ShowRepairConfirm hides the button for the
 * tool named by the card (28 hoe, 29 car, 30 light), shows the other two, clears the highlights
 * and the confirm button, and stores the target player and the callback. A tool button lights its
 * own highlight and reveals confirm. Confirm calls callback(playerIndex, (int)repairType) and
 * closes the panel only when it returns true. The hard-coded sibling indexes assume the btns
 * children are ordered Light, Car, Hoe.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saboteur
{
    /// <summary>
    /// 某个修理工具预览面板;
    /// </summary>
    public class Saboteur_RepairConfirm : MonoBehaviour
    {
        //确认回调;
        public Func<int, int, bool> callback;
        //操作玩家index;
        public int playerIndex;
        /// <summary>
        /// Reset on each show; confirm stays hidden until a tool is clicked, so it is only sent
        /// after a choice.
        /// </summary>
        private Tool repairType;
		void Start()
		{
            // Index 0 must be ButtonLight's position under btns, or the wrong highlight lights.
            transform.Find("btns/ButtonLight").GetComponent<Button>().onClick.AddListener(() => {
                OnClick_repairTool(0, Tool.Light);
            });
            transform.Find("btns/ButtonCar").GetComponent<Button>().onClick.AddListener(() => {
                OnClick_repairTool(1, Tool.Car);

                // In tutorial mode, choosing Car also tells the guide that its step is finished.
                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback(null);
                }
            });
            transform.Find("btns/ButtonHoe").GetComponent<Button>().onClick.AddListener(() => {
                OnClick_repairTool(2, Tool.Hoe);
            });
            transform.Find("ButtonConfirm").GetComponent<Button>().onClick.AddListener(() => {
                Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnConfirm);
                // With no callback, or a false return, the panel stays open so another tool can be
                // chosen.
                if ((callback != null) && callback(playerIndex, (int)repairType))
                {
                    gameObject.SetActive(false);
                }
            });
        }
        /// <summary>
        /// 修理工具按钮点击
        /// </summary>
        /// <param name="siblingIndex">点击按钮的节点顺序</param>
        /// <param name="type">点击的卡牌类型</param>
        private void OnClick_repairTool(int siblingIndex, Tool type)
        {
            //武器卡按钮
            foreach (Transform temp in transform.Find("btns"))
            {
                // Clicking Car (1) lights child 1 and hides the highlights on children 0 and 2.
                if (temp.GetSiblingIndex() == siblingIndex)
                {
                    temp.Find("Image").gameObject.SetActive(true);
                }
                else
                {
                    temp.Find("Image").gameObject.SetActive(false);
                }
            }
            repairType = type;
            //确认按钮
            GameObject buttonConfirm = transform.Find("ButtonConfirm").gameObject;
            // Confirm appears on the first tool choice and stays shown for later ones.
            if (!buttonConfirm.activeSelf)
            {
                buttonConfirm.SetActive(true);
            }
        }
        /// <summary>
        /// 展示修理工具预览界面;
        /// </summary>
        /// <param name="cardId">操作的卡牌type（28-30）;</param>
        /// <param name="playerIndex">需要恢复修理工具的用户index;</param>
        /// <param name="callback">点击确认时的操作（return false（当前玩家无法恢复工具，本次点击无效）;return true（当前玩家可以恢复工具，本次点击有效））;</param>
        public void ShowRepairConfirm(int cardId, int playerIndex, Func<int, int, bool> callback)
        {
            string buttonName;
            // cardId 29 hides ButtonCar, leaving Light and Hoe; any other id gives null, which
            // matches no button, so all three show.
            switch (cardId)
            {
                case 28:
                    buttonName = "ButtonHoe";
                    break;
                case 29:
                    buttonName = "ButtonCar";
                    break;
                case 30:
                    buttonName = "ButtonLight";
                    break;
                default:
                    buttonName = null;
                    break;
            }
            foreach (Transform temp in transform.Find("btns"))
            {
                if (temp.name == buttonName)
                {
                    temp.gameObject.SetActive(false);
                }
                else
                {
                    temp.gameObject.SetActive(true);
                }
                // Every highlight is cleared, including on the hidden button.
                temp.Find("Image").gameObject.SetActive(false);
            }
            // Confirm stays hidden until a tool is picked.
            transform.Find("ButtonConfirm").gameObject.SetActive(false);
            this.playerIndex = playerIndex;
            this.callback = callback;
            //初始化修理工具类型;
            repairType = default(Tool);
        }
    }
}
