/*
 * Handles one hand card in the Saboteur game UI: a click raises and highlights the card, then
 * marks where it can be used on the board or on players. The tile or player callbacks then open a
 * confirm or choice window and build a JSON action. In tutorial mode the action goes to the game
 * guide's callback; otherwise SendAction ends the turn and sends it as a room message. The card's
 * hand slot is its sibling index under the hand root, and it is read again each time a message is
 * built. All shared state lives in the Saboteur_GameData and Saboteur_GameRootControl singletons.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    public class Saboteur_Card : MonoBehaviour
    {
        /// <summary>
        /// Card id used for the repair and break messages and for choosing between the single and
        /// double repair flows; Card_OnClick and PutCard read the id from myHandCardList at this
        /// card's sibling index instead.
        /// </summary>
        public int cardId;

        //0 为正方形  1 旋转180
        private int rotate = 0;

        void Start()
        {
            // The card's own Button drives everything; each click re-runs the whole selection
            // flow.
            gameObject.GetComponent<Button>().onClick.AddListener(Card_OnClick);
        }

        private void Card_OnClick()
        {
            Debug.Log("Card_OnClick : " + transform.GetSiblingIndex());
            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseCard);

            // Clears highlights from any earlier selection so targets from another card don't stay
            // clickable.
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

            // The sibling index is the card's position in the hand, so it indexes myHandCardList
            // directly.
            var index = transform.GetSiblingIndex();
            var cardid = Saboteur_GameData.Instance().myHandCardList[index];

            //高亮选中的手牌
            foreach (Transform temp in Saboteur_GameRootControl.Instance().handCardRoot)
            {
                var img = temp.transform.Find("Front/ImageSelect");
                if (temp.GetSiblingIndex() == this.transform.GetSiblingIndex())
                {
                    // The activeSelf checks make the 15-unit lift happen once: clicking the
                    // selected card again does not raise it further, and only the card that was
                    // raised is lowered.
                    if (!img.gameObject.activeSelf)
                    {
                        img.gameObject.SetActive(true);
                        temp.localPosition += Vector3.up * 15;
                    }
                }
                else
                {
                    if (img.gameObject.activeSelf)
                    {
                        img.gameObject.SetActive(false);
                        temp.localPosition -= Vector3.up * 15;
                    }
                }
            }

            var btnRemove = Saboteur_GameRootControl.Instance().bottom.Find("ButtonRemove").GetComponent<Button>();
            // In Online mode the discard button is shown for any card; in tutorial mode only at
            // the guide's remove step.
            if (Saboteur_GameData.Instance().runMode == RunMode.Online)
            {
                btnRemove.gameObject.SetActive(true);
            }

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial && Saboteur_GameGuide.Instance().step == Saboteur_GameGuide.Step._15_01_Remove)
            {
                btnRemove.gameObject.SetActive(true);
            }

            // Listeners are cleared first so repeated clicks don't stack discard handlers that
            // would send several remove actions.
            btnRemove.onClick.RemoveAllListeners();
            btnRemove.onClick.AddListener(() =>
            {
                this.SendRemoveCard();
                Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayProcessAudio(processAudioType.Abandon);
            });

            //地图牌
            if (IsTileCard(cardid))
            {
                // availableDict is keyed by the card id as a string; each entry is a list whose
                // [0] is a board position. An empty list means the card cannot be placed anywhere.
                var dict = Saboteur_GameData.Instance().availableDict[cardid.ToString()];
                if (dict.Count == 0)
                {
                    Debug.Log("没有位置放置");
                    btnRemove.onClick.RemoveAllListeners();
                    btnRemove.onClick.AddListener(() =>
                    {
                        this.SendRemoveCard();
                        Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayProcessAudio(processAudioType.Abandon);
                    });
                    // Returning here also skips the tutorial completion callback at the end, so
                    // discarding is the only way to go on with this card.
                    return;
                }

                var tools = Saboteur_GameData.Instance().PlayerDataList[Saboteur_GameData.Instance().myIndex].brokenToolList;
                // Any broken tool blocks every tile card; a message is shown and no positions are
                // highlighted.
                if (tools == null || tools.Count == 0)
                {
                    foreach (var item in dict)
                    {
                        // Each legal position is highlighted with PutCard as its handler, so the
                        // chosen item[0] comes back as posIndex.
                        Saboteur_GameRootControl.Instance().ShowAvaliableTile(item[0], this.PutCard);
                    }
                }
                else
                {
                    CommonFunc.ShowMessage("工具被破坏不能打出地图卡");
                }
            }
            else
            {
                switch (cardid) //21-31为神秘牌
                {
                    //21
                    case 21:
                        var treasureShownList = Saboteur_GameData.Instance().treasureShownList;
                        // treasureShownList has three slots for the goal cards at board positions
                        // 0, 2 and 4; only slots still at 0 are offered to reveal.
                        if (treasureShownList[0] == 0)
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(0, this.ShowCard);
                        }

                        if (treasureShownList[1] == 0)
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(2, this.ShowCard);
                        }

                        if (treasureShownList[2] == 0)
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(4, this.ShowCard);
                        }

                        break;

                    //22
                    case 22:
                        // With isMatch false, FindPlayer highlights players whose broken list does
                        // not yet hold tool 1, so a tool cannot be broken twice.
                        FindPlayer(p => p == 1, false);

                        break;
                    //23
                    case 23:
                        FindPlayer(p => p == 2, false);

                        break;
                    //24
                    case 24:
                        FindPlayer(p => p == 3, false);

                        break;

                    //25
                    case 25:
                        // With the default isMatch, only players who already have tool 1 broken
                        // can be targeted for repair.
                        FindPlayer(p => p == 1);

                        break;
                    //26
                    case 26:
                        FindPlayer(p => p == 2);

                        break;
                    //27
                    case 27:
                        FindPlayer(p => p == 3);

                        break;
                    //28
                    case 28:
                        // Double repair cards target any player missing either of the two tools;
                        // which tool to repair is chosen later in ShowChooseRepair.
                        FindPlayer(p => p == 1 || p == 2);

                        break;
                    //29
                    case 29:
                        FindPlayer(p => p == 1 || p == 3);

                        break;
                    //30
                    case 30:
                        FindPlayer(p => p == 3 || p == 2);

                        break;

                    //31
                    case 31:
                        //销毁地图牌
                        foreach (var temp in Saboteur_GameData.Instance().mapInfo.Keys)
                        {
                            // Every placed tile except positions 0, 2, 4 and 42 can be destroyed;
                            // the keys are position strings, so each one is parsed.
                            if (int.Parse(temp) != 0 && int.Parse(temp) != 2 && int.Parse(temp) != 4 && int.Parse(temp) != 42)
                            {
                                Saboteur_GameRootControl.Instance().ShowAvaliableTile(int.Parse(temp), this.DestroyCard);
                            }
                        }

                        break;
                }
            }

            //使用卡牌完成任务
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                // Tells the guide that a card was selected; it runs after every branch that does
                // not return early.
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(null);
            }
        }

        /// <summary>
        /// Walks every player and highlights those whose brokenToolList has a match for the
        /// predicate (repair) or has none (break). For example, card 28 against a player with
        /// broken list [2]: p == 1 || p == 2 matches at index 0, so that player is offered with
        /// ShowChooseRepair.
        /// </summary>
        private void FindPlayer(Predicate<int> predicate, bool isMatch = true)
        {
            List<PlayerData> playerData = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < playerData.Count; i++)
            {
                if (isMatch)
                {
                    if (playerData[i].brokenToolList.FindIndex(predicate) != -1)
                    {
                        // Tests the cardId field, so the double repair popup depends on that field
                        // matching the clicked card.
                        if (cardId == 28 || cardId == 29 || cardId == 30)
                        {
                            //修复双工具
                            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayProcessAudio(processAudioType.PopWindow);
                            Saboteur_GameRootControl.Instance().ShowAvaliablePlayer(i, this.ShowChooseRepair);
                        }
                        else
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliablePlayer(i, this.SendRepairTool);
                        }
                    }
                }
                else
                {
                    if (playerData[i].brokenToolList.FindIndex(predicate) == -1)
                    {
                        Saboteur_GameRootControl.Instance().ShowAvaliablePlayer(i, this.SendBrokenTool);
                    }
                }
            }
        }

        //25 26 27
        private void SendRepairTool(int playerIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

            // Action 5 is repair; the field "playertoindex" is the target and "cardindex" the hand
            // slot to consume.
            JsonData data = new JsonData();
            data["action"] = 5;
            data["playerindex"] = Saboteur_GameData.Instance().myIndex;
            data["playertoindex"] = playerIndex;
            data["cardindex"] = transform.GetSiblingIndex();
            data["cardid"] = cardId;

            //修复单个工具，上面逻辑确保包含 不可能出现合并修理卡
            switch (cardId)
            {
                case 25:
                    data["repairtype"] = 1;
                    break;
                case 26:
                    data["repairtype"] = 2;
                    break;
                case 27:
                    data["repairtype"] = 3;
                    break;
            }

            // In tutorial mode the data goes to the guide instead of the network and the turn is
            // not ended here.
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
            }
            else
            {
                SendAction(data);
            }
        }

        //28 29 30
        private void ShowChooseRepair(int playerIndex)
        {
            Transform repairConfirm = Saboteur_GameRootControl.Instance().repairConfirm;
            repairConfirm.gameObject.SetActive(true);
            // The window gets SendChooseRepairTool as its callback and passes back the chosen tool
            // type.
            repairConfirm.GetComponent<Saboteur_RepairConfirm>().ShowRepairConfirm(cardId, playerIndex, SendChooseRepairTool);

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(null);
            }
        }

        //28 29 30
        private bool SendChooseRepairTool(int playerIndex, int repairType)
        {
            // Checks the choice against the target's current broken list; a tool that is not
            // broken gets a message and false, and nothing is sent.
            if (Saboteur_GameData.Instance().PlayerDataList[playerIndex].brokenToolList.Contains(repairType))
            {
                Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

                JsonData data = new JsonData();
                data["action"] = 5;
                data["playerindex"] = Saboteur_GameData.Instance().myIndex;
                data["playertoindex"] = playerIndex;
                data["cardindex"] = transform.GetSiblingIndex();
                data["cardid"] = cardId;
                data["repairtype"] = repairType;

                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
                }
                else
                {
                    this.SendAction(data);
                }

                // true reports to the window that the action was sent.
                return true;
            }
            else
            {
                CommonFunc.ShowMessage("选择工具未被破坏");
                return false;
            }
        }

        //22 23 24
        private void SendBrokenTool(int playerIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

            JsonData data = new JsonData();
            // Action 4 is break; broketype below is cardId minus 21: 22→1, 23→2, 24→3.
            data["action"] = 4;
            data["playerindex"] = Saboteur_GameData.Instance().myIndex;
            data["playertoindex"] = playerIndex;
            data["cardindex"] = transform.GetSiblingIndex();
            data["cardid"] = cardId;

            //破坏单个工具
            switch (cardId)
            {
                case 22:
                    data["broketype"] = 1;
                    break;
                case 23:
                    data["broketype"] = 2;
                    break;
                case 24:
                    data["broketype"] = 3;
                    break;
            }
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
            }
            else
            {
                SendAction(data);
            }
        }

        //21
        private void ShowCard(int posIndex)
        {
            // Board highlights are cleared before the window opens so no other goal can be picked
            // while it is open.
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();
            Saboteur_GameRootControl.Instance().mazeConfirm.GetComponent<Saboteur_MazeConfirm>().ShowMazeConfirmWindow(posIndex, false, () =>
            {
                //等服务器回复
                JsonData data = new JsonData();
                // Action 3 reveals the goal at posIndex; unlike the tool actions it carries no
                // "cardid" field.
                data["action"] = 3;
                data["playerindex"] = Saboteur_GameData.Instance().myIndex;
                data["posindex"] = posIndex;
                data["cardindex"] = this.transform.GetSiblingIndex();

                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
                }
                else
                {
                    SendAction(data);
                }
            }, () =>
            {
                // Cancelling re-runs the card click, which re-highlights the unrevealed goals.
                Card_OnClick();
            });

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(null);
            }
        }


        //地图卡  可旋转180度
        private void PutCard(int posIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();

            // Shows the ImageCard preview on the chosen cell before the player confirms.
            Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard").gameObject.SetActive(true);

            int cardIndex = this.transform.GetSiblingIndex();
            // This local cardId shadows the field; the placed card is read from the hand list.
            int cardId = Saboteur_GameData.Instance().myHandCardList[cardIndex];

            // posIndex came from an entry's [0] in Card_OnClick, so Find returns that entry. A
            // three-item entry carries two flags: [1] == 1 with [2] == 1 marks the magic case for
            // the confirm window, and [1] == 0 means the card fits only reversed.
            var list = Saboteur_GameData.Instance().availableDict[cardId.ToString()].Find(l => l[0] == posIndex);
            bool isMagic = (list.Count == 3 && list[1] == 1 && list[2] == 1 ? true : false);

            var cardid = cardId;
            //反转牌
            if (list.Count == 3 && list[1] == 0)
            {
                // A negative id tells UpdataOneTile to draw the reversed face. Example: entry [7,
                // 0, 1] for card 12 gives cardid -12 and rotate 1, with isMagic false.
                cardid = -cardid;
                rotate = 1;
            }
            else
            {
                rotate = 0;
            }

            //立即更换纹理
            Saboteur_GameRootControl.Instance().UpdataOneTile(posIndex, cardid);

            // Captured here so the rotate callback turns the same preview object.
            Transform putCard = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard");

            Saboteur_GameRootControl.Instance().mazeConfirm.GetComponent<Saboteur_MazeConfirm>().ShowMazeConfirmWindow(posIndex, isMagic, () =>
            {
                // The preview is hidden on confirm; the placed tile is then expected to come from
                // the server reply or the guide.
                Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard").gameObject.SetActive(false);

                JsonData data = new JsonData();
                data["action"] = 1;
                data["playerindex"] = Saboteur_GameData.Instance().myIndex;
                data["posindex"] = posIndex;
                data["cardindex"] = transform.GetSiblingIndex();
                // rotate holds the last state of the rotate button, not only the value set from
                // the entry above.
                data["rotate"] = rotate;
                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
                }
                else
                {
                    SendAction(data);
                }
            }, () =>
            {
                Transform obj = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard");
                // ResetTile restores the preview cell before the click flow starts over.
                Saboteur_GameRootControl.Instance().ResetTile(obj);
                Card_OnClick();
            }, () =>
            {
                // Each press flips the preview by 180 degrees and keeps rotate in step, so the
                // sent value matches what is shown.
                if (rotate == 0)
                {
                    putCard.localRotation = Quaternion.Euler(0, 0, 180);
                    rotate = 1;
                }
                else if (rotate == 1)
                {
                    putCard.localRotation = Quaternion.identity;
                    rotate = 0;
                }

                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(null);
                }
            }, true);

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(null);
            }
        }

        //销毁地图卡 31
        private void DestroyCard(int posIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();
            Saboteur_GameRootControl.Instance().mazeConfirm.GetComponent<Saboteur_MazeConfirm>().ShowMazeConfirmWindow(posIndex, false, () =>
            {
                JsonData data = new JsonData();
                // Action 2 destroys the tile at posIndex; cancelling re-runs the click so other
                // tiles can be picked.
                data["action"] = 2;
                data["playerindex"] = Saboteur_GameData.Instance().myIndex;
                data["posindex"] = posIndex;
                data["cardindex"] = this.transform.GetSiblingIndex();

                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
                }
                else
                {
                    SendAction(data);
                }
            }, () =>
            {
                Card_OnClick();
            });

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(null);
            }
        }

        //删除手牌
        private void SendRemoveCard()
        {
            // Both kinds of highlights are cleared because discarding can start from either a tile
            // or a player selection.
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();

            var index = this.transform.GetSiblingIndex();

            var data = new JsonData();
            // Action 6 discards the card at this hand slot; it needs no target.
            data["action"] = 6;
            data["playerindex"] = Saboteur_GameData.Instance().myIndex;
            data["cardindex"] = index;
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback.Invoke(data);
            }
            else
            {
                SendAction(data);
            }
        }

        private void SendAction(JsonData data)
        {
            // The turn is ended locally before the message is sent, for every non-tutorial action.
            Saboteur_GameRootControl.Instance().EndTurn();

            NetManager.Instance().netSendMsg.saboteur.SendRoomMessage(data, 1902);
        }

        //是否为地图牌
        private bool IsTileCard(int cardId)
        {
            //正反
            if (cardId >= 5 && cardId <= 20)
            {
                return true;
            }

            if (cardId >= 109 && cardId <= 134)
            {
                return true;
            }

            return false;
        }
    }
}
