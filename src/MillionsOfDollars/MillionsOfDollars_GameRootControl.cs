/*
 * Drives the on-screen game table for a round-based role-bluffing card game. It reads shared state
 * from the MillionsOfDollars_Data singleton and from NetManager's room member list, then writes
 * that state into child transforms it finds by name: player seats, the table, the top and bottom
 * bars, and the pop-up panels. Server-driven code calls methods such as UpdateUI, KickPlayer and
 * RoundEnd, and passes completion callbacks that sequence the DOTween animations and coroutines
 * one step after another. Button handlers return early unless the game state is discussion, and
 * otherwise send actions through NetManager. The static gameModeInited flag is set by InitGameMode
 * and cleared in OnDestroy, so mode setup runs once for each GameRoot that is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.IO;
using UnityEngine.Purchasing;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_GameRootControl : MonoBehaviour
    {
        /// <summary>
        /// Cached component; Instance() fills it lazily from the scene hierarchy.
        /// </summary>
        static MillionsOfDollars_GameRootControl instance;
        /// <summary>
        /// Static, so it outlives this component; OnDestroy resets it, which makes the next
        /// GameRoot's Awake run InitGameMode again.
        /// </summary>
        public static bool gameModeInited = false;
        public Transform top;// 顶部菜单
        public Transform bottom;// 底部菜单
        public Transform table;// 桌面 保证金 牌堆
        public Transform playerRoot;// 六位玩家
        public Transform chooseRole;// 选角色面板
        public Transform deal;// 分赃
        public Transform dealDetail;// 倍数分赃选择
        public Transform dealRecv;// 收到分赃画布
        public Transform animRoot;// 动画根节点
        public Transform chooseKick;// 选踢出目标角色面板
        public Transform explain;//规则说明
        public Transform textRoundTime;//讨论倒计时
        /// <summary>
        /// Indexed by role number; index 0 is what ResetPlayerRoleTags and an unset buff role fall
        /// back to.
        /// </summary>
        public Sprite[] roleSprites;// 取牌精灵
        /// <summary>
        /// Indexed by the attitude code passed to UpdateDeclareAttitude.
        /// </summary>
        public Sprite[] attitudeprites;// 态度精灵
        /// <summary>
        /// Indexed by role number for revealed cards; UpdateRandomRoles also puts index 0 on the
        /// extra table slot after the drawn roles.
        /// </summary>
        public Sprite[] cardSprites;// 牌精灵
        [Space]
        public Sprite alpha0Image;

        [Space]
        public GameObject cardPrefab;// 牌的预制
        public GameObject moneyPrefab;// 钱的预制

        /// <summary>
        /// Overwritten in Awake with the component on this same GameObject.
        /// </summary>
        public MillionsOfDollars_GVoiceControl gvoiceCtrl;
        /// <summary>
        /// Handle of the running CountDown coroutine, kept so a new countdown or StopCountDown can
        /// stop it.
        /// </summary>
        Coroutine iCountDown;
        /// <summary>
        /// Seconds left on the discussion timer. CountDown decreases it every frame, and
        /// StartCountDown with userid -1000 overwrites it directly.
        /// </summary>
        float lastTime;
        /// <summary>
        /// Returns the cached instance, or looks up "Canvas/GameRoot" when none is cached. Returns
        /// null without caching when that object is absent, so a later call can still find it.
        /// </summary>
        public static MillionsOfDollars_GameRootControl Instance()
        {
            if (instance == null)
            {
                if (GameObject.Find("Canvas/GameRoot") == null) return null;
                instance = GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GameRootControl>();
            }
            return instance;
        }
		void Awake()
		{
            // With stretched anchors, a sizeDelta of (0, -120) makes this rect 120 units shorter
            // than its parent on that device.
            if (CommonFunc.IsiPhoneX())
            {
                GetComponent<RectTransform>().sizeDelta = new Vector2(0, -120);
            }

            // Watch mode must be chosen before InitGameMode, because InitGameMode branches on
            // runMode. A user whose id is not in the room member list can only spectate.
            if (!gameModeInited)
            {
                if (NetManager.Instance().userData.roomMemberDataList.
                    FindIndex(p => p.userid == NetManager.Instance().userData.userid) == -1)
                {
                    MillionsOfDollars_Data.Instance().runMode = RunMode.Watch;
                }
                InitGameMode();
            }
            gvoiceCtrl = transform.GetComponent<MillionsOfDollars_GVoiceControl>();
        }

        /// <summary>
        /// Redraws everything from the data singleton. Seat child i of playerRoot pairs with
        /// playerDataList[i], and only active seats are touched.
        /// </summary>
        internal void UpdateUI()
        {
            UpdateButtons();

            for (var i = 0; i < playerRoot.childCount; i++)
            {
                Transform p = playerRoot.GetChild(i);
                if (p.gameObject.activeSelf)
                {
                    PlayerData playerData = MillionsOfDollars_Data.Instance().playerDataList[i];
                    UpdateDeclareAttitude(i, playerData.declareAttitude);
                    UpdateDeclareRole(i, playerData.declareRole);
                    p.Find("TextDollars").GetComponent<Text>().text = playerData.dollars.ToString();

                    // The threat count text, icon and background appear together, and only while
                    // the count is above zero.
                    if (playerData.threatenCardCount > 0)
                    {
                        p.Find("TextThreaten").gameObject.SetActive(true);
                        p.Find("ImageThreaten").gameObject.SetActive(true);
                        p.Find("ImageThreatenBg").gameObject.SetActive(true);
                    }
                    else
                    {
                        p.Find("TextThreaten").gameObject.SetActive(false);
                        p.Find("ImageThreaten").gameObject.SetActive(false);
                        p.Find("ImageThreatenBg").gameObject.SetActive(false);
                    }
                    p.Find("TextThreaten").GetComponent<Text>().text = playerData.threatenCardCount.ToString();

                    UpdatePlayerState(i, playerData.playerState);

                    // Outside discussion every seat's real card is drawn. During online discussion
                    // only the cards handled in the block further down are drawn.
                    if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
                    {
                        UpdatePlayerRole(i, playerData.role);
                    }

                }
            }
            RoundTargetData roundTargetData = MillionsOfDollars_Data.Instance().roundTargetData;

            table.Find("TextDollars").GetComponent<Text>().text = string.Format("{0}<color=#000000ff>万两银票</color>",
                roundTargetData.dollars);

            // A buffRole of 0 means no bonus role this round. The sprite is still assigned below,
            // with roleSprites[0] in that case.
            if (roundTargetData.buffRole == 0)
            {
                table.Find("ImageBuffRole").gameObject.SetActive(false);
                table.Find("TextBuffRole").gameObject.SetActive(false);
            }
            else
            {
                table.Find("ImageBuffRole").gameObject.SetActive(true);
                table.Find("TextBuffRole").gameObject.SetActive(true);
            }
            table.Find("ImageBuffRole").GetComponent<Image>().sprite = roleSprites[roundTargetData.buffRole];
            table.Find("TextTicket").GetComponent<Text>().text = string.Format("<color=#000000ff>需付保证金：</color>{0}<color=#000000ff>万</color>", roundTargetData.ticket);

            // When a robbery starts, the table slots are blanked and every player's private tag is
            // reset. In any other state the slots are refilled from randomRoles.
            if (MillionsOfDollars_Data.Instance().gameState == MillionsOfDollars_Data.GAMESTATE_STARTROB)
            {
                ResetRandomRoles();
                ResetPlayerRoleTags();
            }
            else
            {
                UpdateRandomRoles();
            }
            // An online player in discussion sees their own card plus the cards of every seat in
            // their threatenList. For example, with myIndex 2 and threatenList {0, 4}, seats 2, 0
            // and 4 show real cards.
            if (MillionsOfDollars_Data.Instance().gameState == MillionsOfDollars_Data.GAMESTATE_DISCUSS &&
                MillionsOfDollars_Data.Instance().runMode == RunMode.Online)
            {
                int n = MillionsOfDollars_Data.Instance().myIndex;
                PlayerData playerData = MillionsOfDollars_Data.Instance().playerDataList[n];
                UpdatePlayerRole(n, playerData.role);
                if (playerData.threatenList.Count > 0)
                {
                    foreach (int index in playerData.threatenList)
                    {
                        UpdatePlayerRole(index, MillionsOfDollars_Data.Instance().playerDataList[index].role);
                    }
                }
            }
            Text textRound = top.Find("TextRound").GetComponent<Text>();
            // Labels rounds 1 to 8 with a fixed title each; any other round number clears the
            // label.
            switch (MillionsOfDollars_Data.Instance().gameRound)
            {
                case 1:
                    textRound.text = "第一回合";
                    break;
                case 2:
                    textRound.text = "第二回合";
                    break;
                case 3:
                    textRound.text = "第三回合";
                    break;
                case 4:
                    textRound.text = "第四回合";
                    break;
                case 5:
                    textRound.text = "第五回合";
                    break;
                case 6:
                    textRound.text = "第六回合";
                    break;
                case 7:
                    textRound.text = "第七回合";
                    break;
                case 8:
                    textRound.text = "第八回合";
                    break;
                default:
                    textRound.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Does nothing outside online play, so spectators' buttons are left as they are. Three
        /// gates are computed. The mic needs discussion plus a playing or insisting state. Insist
        /// and quit need discussion plus playing. Role, attitude and speaker need discussion only.
        /// After insisting, a player can still talk but cannot insist or quit again.
        /// </summary>
        public void UpdateButtons()
        {
            if (MillionsOfDollars_Data.Instance().runMode != RunMode.Online)
            {
                return;
            }

            int gameState = MillionsOfDollars_Data.Instance().gameState;
            int playerState = MillionsOfDollars_Data.Instance().playerDataList[MillionsOfDollars_Data.Instance().myIndex].playerState;
            bool interactable = gameState == MillionsOfDollars_Data.GAMESTATE_DISCUSS
                && (playerState == MillionsOfDollars_Data.PLAYERSTATE_PLAYING
                    || playerState == MillionsOfDollars_Data.PLAYERSTATE_INSIST);

            bool interactable2 = gameState == MillionsOfDollars_Data.GAMESTATE_DISCUSS
                && playerState == MillionsOfDollars_Data.PLAYERSTATE_PLAYING;

            bool interactable3 = gameState == MillionsOfDollars_Data.GAMESTATE_DISCUSS;

            bottom.Find("ButtonInsist").GetComponent<Button>().interactable = interactable2;
            bottom.Find("ButtonQuit").GetComponent<Button>().interactable = interactable2;
            bottom.Find("ButtonRole").GetComponent<Button>().interactable = interactable3;
            bottom.Find("ButtonAttitude").GetComponent<Button>().interactable = interactable3;
            bottom.Find("SpeakerBtn").GetComponent<Button>().interactable = interactable3;
            bottom.Find("MicBtn").GetComponent<Button>().interactable = interactable;

        }

        /// 初始化游戏状态
        public void InitGameMode()
        {
            // Spectators get the return button, and players have it hidden. For players the
            // "ModGuide" PlayerPrefs key is written before ShowGuide is called, so the guide is
            // requested only the first time on a device, until prefs are cleared.
            if (MillionsOfDollars_Data.Instance().runMode == RunMode.Watch)
            {
                top.Find("ButtonReturn").gameObject.SetActive(true);
                gameModeInited = true;
            }
            else
            {
                top.Find("ButtonReturn").gameObject.SetActive(false);
                gameModeInited = true;
                if (PlayerPrefs.HasKey("ModGuide") && PlayerPrefs.GetInt("ModGuide") == 1)
                {
                    return;
                }
                else
                {
                    PlayerPrefs.SetInt("ModGuide", 1);
                    ShowGuide();
                    return;
                }
            }
        }

        /// <summary>
        /// Closes every panel left from the previous round. In dealRecv only active children are
        /// destroyed, so the inactive ImageRecv template that ShowRecvDeal clones survives.
        /// </summary>
        internal void ResetUIForStartRob()
        {
            deal.gameObject.SetActive(false);
            dealDetail.gameObject.SetActive(false);
            chooseKick.gameObject.SetActive(false);
            explain.gameObject.SetActive(false);
            transform.Find("RoleGrid").gameObject.SetActive(false);
            transform.Find("AttitudeGrid").gameObject.SetActive(false);
            transform.Find("TagGrid").gameObject.SetActive(false);
            foreach (Transform trans in dealRecv)
            {
                if (trans.gameObject.activeSelf)
                {
                    GameObject.Destroy(trans.gameObject);
                }
            }
        }

        void ShowGuide()
        {
        }


        /// <summary>
        /// Matches seats by the member's seatNum rather than by list position. A seat with no
        /// matching member keeps whatever offline marker it already shows. Returns early when the
        /// member list is null or empty.
        /// </summary>
        public void RefreshOffline()
        {
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            if (roomMemberDataList == null || roomMemberDataList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < MillionsOfDollars_Data.Instance().playerCount; i++)
            {
                Transform trans = playerRoot.GetChild(i).Find("OfflineImage");
                RoomMemberData data = roomMemberDataList.Find(m => m.seatNum == i);
                if (data != null)
                {
                    bool offline = data.offLine;
                    trans.gameObject.SetActive(offline);
                }
            }
        }

        public void ChangeTitle(string title)
        {
            bottom.Find("TextProcessTip").GetComponent<Text>().text = title;
        }

        /// <summary>
        /// Stops the timer coroutine if one is running, zeroes the remaining time and clears the
        /// label.
        /// </summary>
        public void StopCountDown()
        {
            if (iCountDown != null)
            {
                StopCoroutine(iCountDown);
            }
            lastTime = 0;
            textRoundTime.GetComponent<Text>().text = string.Empty;
        }

        /// <summary>
        /// A userid of -1000 only overwrites lastTime, with no UI change and no new coroutine. A
        /// CountDown that is already running picks up the new value on its next frame, because it
        /// reads lastTime on every frame.
        /// </summary>
        public void StartCountDown(int timenum, int userid)
        {
            if (userid == -1000)
            {
                lastTime = timenum;
                return;
            }
            // Re-enables input first, since a previous countdown that belonged to this user may
            // have blocked it when it ran out.
            ActiveInput(true);
            if (iCountDown != null)
            {
                StopCoroutine(iCountDown);
            }
            lastTime = 0;
            Text text = textRoundTime.GetComponent<Text>();
            // A zero duration clears the label and starts no timer.
            if (timenum == 0)
            {
                text.text = null;
                return;
            }
            text.text = timenum.ToString();
            // Only a countdown that belongs to the local user blocks that user's input when it
            // expires.
            bool self = userid == NetManager.Instance().userData.userid;
            iCountDown = StartCoroutine(CountDown(timenum, text, self));

        }

        /// <summary>
        /// Runs one step per frame until lastTime reaches zero or below, then blocks input if the
        /// countdown is the local user's.
        /// </summary>
        IEnumerator CountDown(int timenum, Text text, bool self)
        {
            lastTime = timenum;
            while (lastTime > 0)
            {
                yield return null;
                // Each threshold check looks at the value before this frame's subtraction, so a
                // cue fires in the frame the timer crosses it. For example, with lastTime 10.02
                // and deltaTime 0.03, the test 10.02 >= 10 and 9.99 <= 10 passes and the
                // ten-second cue plays.
                if (lastTime >= 10 && lastTime - Time.deltaTime <= 10)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.CountDown10S);
                }
                if (lastTime >= 5 && lastTime - Time.deltaTime <= 5)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.CountDown);
                }
                lastTime -= Time.deltaTime;
                // Rounds up, so 9.99 seconds still reads 10 and the label shows 0 only when time
                // has run out.
                text.text = Mathf.CeilToInt(lastTime).ToString();
            }
            if (self)
            {
                ActiveInput(false);
            }
        }

        /// <summary>
        /// Toggles blocksRaycasts on this root's CanvasGroup, so false makes the whole game UI
        /// ignore pointer input. The property is written only when it changes.
        /// </summary>
        public void ActiveInput(bool v)
        {
            if (transform.GetComponent<CanvasGroup>().blocksRaycasts != v)
            {
                transform.GetComponent<CanvasGroup>().blocksRaycasts = v;
            }

        }

        internal void ShowDiscussButtons()
        {
            bottom.Find("ButtonInsist").GetComponent<Button>().interactable = true;
            bottom.Find("ButtonQuit").GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// The card is created under the seat, then reparented to animRoot while keeping its world
        /// position, and moves to animRoot's local origin in one second before the callback runs.
        /// It stays under animRoot, where AnimShowRandomRoles counts and reuses existing children.
        /// </summary>
        internal void ShowChooseRoleResult(int index, Action callback)
        {
            GameObject card = GameObject.Instantiate(cardPrefab, playerRoot.GetChild(index), false);
            card.transform.SetParent(animRoot, true);
            card.transform.DOLocalMove(Vector3.zero, 1f).OnComplete(delegate ()
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        internal void HideDiscussButtons()
        {
            bottom.Find("ButtonInsist").GetComponent<Button>().interactable = false;
            bottom.Find("ButtonQuit").GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Pairs seat child i with roomMemberDataList[i] by list position. Seats beyond the member
        /// count are left unchanged, and the speaking icon is written only when its state differs.
        /// </summary>
        internal void RefreshSpeakerStatus()
        {
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            Transform playerRoot = this.playerRoot;
            Transform tran = null;
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                tran = playerRoot.GetChild(i).Find("ImageSpeak");
                if (i < roomMemberDataList.Count)
                {
                    if (roomMemberDataList[i].speakStatus !=
                        tran.gameObject.activeSelf)
                    {
                        tran.gameObject.SetActive(roomMemberDataList[i].speakStatus);
                    }
                }             
            }
        }

        /// <summary>
        /// Only children named "Image" are role buttons. The button at sibling index k stands for
        /// role k + 1, so sibling 0 is enabled only when role 1 is in the list.
        /// </summary>
        internal void ShowChooseRolePanel(List<int> enableRoleList)
        {
            Debug.Log("--------");
            foreach (Transform item in transform.Find("ChooseRole/Roles"))
            {
                if (item.name == "Image")
                {
                    var index = item.GetSiblingIndex();
                    if (enableRoleList.FindIndex(i => i == index + 1) == -1)
                    {
                        item.GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        item.GetComponent<Button>().interactable = true;
                    }

                }
            }
            transform.Find("ChooseRole").gameObject.SetActive(true);
        }

        internal void HideChooseRolePanel()
        {
            transform.Find("ChooseRole").gameObject.SetActive(false);
        }

        /// <summary>
        /// Clones the hidden template and activates the clone. Keeping the name "ImageRecv" lets
        /// ResetUIForStartRob tell clones from the template by active state. The seat shown is
        /// 1-based, and the clone destroys itself when its button is clicked.
        /// </summary>
        internal void ShowRecvDeal(int index, int dealnum)
        {
            GameObject go = GameObject.Instantiate(dealRecv.Find("ImageRecv").gameObject, dealRecv, false);
            go.name = "ImageRecv";
            go.gameObject.SetActive(true);
            go.transform.Find("Text").GetComponent<Text>().text = string.Format("收到{0}号玩家给您的{1}万美金", index + 1, dealnum);
            go.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
                GameObject.Destroy(go);
            });
        }

        /// <summary>
        /// A money sprite starts at the giver's dollar text and travels to the receiver's dollar
        /// text in two seconds, then is destroyed before the callback runs.
        /// </summary>
        internal void DealAnim(int index, int toIndex, Action callback)
        {
            GameObject money = GameObject.Instantiate(moneyPrefab, animRoot, false);
            money.transform.position = playerRoot.GetChild(index).Find("TextDollars").position;
            money.transform.DOMove(playerRoot.GetChild(toIndex).Find("TextDollars").position, 2f).OnComplete(delegate ()
            {
                GameObject.Destroy(money);
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// Sets a title naming the revealed role for roles 1 to 5; other values leave the title as
        /// it is. The card flip runs in every case.
        /// </summary>
        internal void ShowThreatenResult(int index, int role)
        {
            switch (role)
            {
                case 1:
                    ChangeTitle(string.Format("{0}号玩家的身份是白日鼠", index + 1));
                    break;
                case 2:
                    ChangeTitle(string.Format("{0}号玩家的身份是赤发鬼", index + 1));
                    break;
                case 3:
                    ChangeTitle(string.Format("{0}号玩家的身份是入云龙", index + 1));
                    break;
                case 4:
                    ChangeTitle(string.Format("{0}号玩家的身份是托塔天王", index + 1));
                    break;
                case 5:
                    ChangeTitle(string.Format("{0}号玩家的身份是智多星", index + 1));
                    break;
            }
            AnimUpdatePlayerRole(index, role);
        }

        /// <summary>
        /// PLAYING restores full opacity. FLEE and CONFLICT dim the seat. INSIST leaves opacity
        /// unchanged, and unknown states change nothing.
        /// </summary>
        internal void UpdatePlayerState(int index, int playerState)
        {
            Transform playerTrans = playerRoot.GetChild(index);
            GameObject insist = playerTrans.Find("ImageInsist").gameObject;
            GameObject quit = playerTrans.Find("ImageQuit").gameObject;
            GameObject conflict = playerTrans.Find("ImageConflict").gameObject;
            switch (playerState)
            {
                case 1:// PLAYING
                    insist.SetActive(false);
                    quit.SetActive(false);
                    conflict.SetActive(false);
                    UpdataPlayerOut(playerTrans, false);
                    break;
                case 2:// FLEE
                    insist.SetActive(false);
                    quit.SetActive(true);
                    conflict.SetActive(false);
                    UpdataPlayerOut(playerTrans);
                    break;
                case 3:// INSIST
                    insist.SetActive(true);
                    quit.SetActive(false);
                    conflict.SetActive(false);
                    break;
                case 4:// CONFLICT
                    insist.SetActive(false);
                    quit.SetActive(false);
                    conflict.SetActive(true);
                    UpdataPlayerOut(playerTrans);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears every player's private tag back to roleSprites[0].
        /// </summary>
        private void ResetPlayerRoleTags()
        {
            foreach (Transform item in playerRoot)
            {
                item.Find("ImageRoleTag").GetComponent<Image>().sprite = roleSprites[0];
            }
        }

        /// <summary>
        /// Writes the real card on ImageRoleTagBg. ImageRoleTag is a separate image that holds the
        /// tag the local player chose in OnClick_Tag.
        /// </summary>
        void UpdatePlayerRole(int n, int role)
        {
            playerRoot.GetChild(n).Find("ImageRoleTagBg").GetComponent<Image>().sprite = cardSprites[role];
        }

        /// <summary>
        /// Turns the card edge-on about Y over 0.75 seconds, swaps the sprite while it cannot be
        /// seen, and turns it back over 0.75 seconds. Only at the end, after 1.5 seconds in all, is
        /// the seat's opacity set from playerDataList[n].isOut.
        /// </summary>
        public void AnimUpdatePlayerRole(int n, int role)
        {
            Transform roleBg = playerRoot.GetChild(n).Find("ImageRoleTagBg");
            roleBg.DORotate(Vector3.up * 90, 0.75f).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                roleBg.GetComponent<Image>().sprite = cardSprites[role];
                roleBg.DORotate(Vector3.zero, 0.75f).SetEase(Ease.Linear).OnComplete(delegate ()
                {
                    UpdataPlayerOut(playerRoot.GetChild(n), MillionsOfDollars_Data.Instance().playerDataList[n].isOut);
                });
            });

        }

        /// <summary>
        /// The default of true dims the seat to half opacity; false restores it.
        /// </summary>
        internal void UpdataPlayerOut(Transform playerTrans, bool isOut = true)
        {
            if (isOut)
            {
                playerTrans.GetComponent<CanvasGroup>().alpha = 0.5f;
                Debug.Log("canvas alpha 0.5");
            }
            else
            {
                playerTrans.GetComponent<CanvasGroup>().alpha = 1f;
                Debug.Log("canvas alpha 1");
            }
        }

        /// <summary>
        /// The old count is compared before it is overwritten, so the direction of the change is
        /// known. The label always animates by 1, whatever the real difference is.
        /// </summary>
        internal void UpdatePlayerThreatenCardCount(int index, int count)
        {
            bool isAdd = count > MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount;
            MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount = count;
            Text threatenCardText = playerRoot.GetChild(index).Find("TextThreaten").GetComponent<Text>();
            if (isAdd)
            {
                Transform cardImage = playerRoot.GetChild(index).Find("ImageThreaten");
                Transform dot = top.Find("ImageThread");
                Transform goImage = GameObject.Instantiate(cardImage, dot, false);

                // Offsetting by (0.5 - pivot) * size places the clone at the centre of
                // ImageThread. For example, with pivot (0, 1) and size (100, 40), the clone sits
                // at local (50, -20).
                goImage.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
                Vector2 cardPivot = dot.GetComponent<RectTransform>().pivot;
                Vector2 size = dot.GetComponent<RectTransform>().rect.size;
                goImage.localPosition = new Vector3((0.5f - cardPivot.x) * size.x, (0.5f - cardPivot.y) * size.y, 0);

                // Reparenting keeps the world position, so the flight starts from the top bar.
                goImage.SetParent(animRoot, true);
                goImage.gameObject.SetActive(true);
                goImage.DOMove(cardImage.position, 1.5f).SetEase(Ease.Linear).OnComplete(delegate ()
                {
                    // A count that reaches 1 means the seat's threat visuals were hidden at zero,
                    // so they are shown when the card lands.
                    if (count == 1)
                    {
                        cardImage.gameObject.SetActive(true);
                        cardImage.parent.Find("ImageThreatenBg").gameObject.SetActive(true);
                        cardImage.parent.Find("TextThreaten").gameObject.SetActive(true);
                    }
                    GameObject.Destroy(goImage.gameObject);
                    AnimUpdateText(isAdd, 1, count, threatenCardText);
                });
            }
            else
            {
                AnimUpdateText(isAdd, 1, count, threatenCardText);
            }
        }

        /// <summary>
        /// Blanks every table role slot with the transparent sprite.
        /// </summary>
        internal void ResetRandomRoles()
        {
            foreach (Transform role in table.Find("Roles"))
            {
                role.GetComponent<Image>().sprite = alpha0Image;
            }
        }

        /// <summary>
        /// Fills roles.Count + 1 slots. Slot i gets the card for roles[i], and the last slot gets
        /// cardSprites[0]. With roles {2, 5, 1}, slots 0 to 2 show those cards and slot 3 shows
        /// cardSprites[0]. The Roles transform needs at least that many children, and children
        /// without an Image are skipped.
        /// </summary>
        internal void UpdateRandomRoles()
        {
            List<int> roles = MillionsOfDollars_Data.Instance().randomRoles;
            Transform rolesTrans = table.Find("Roles");
            for (int i = 0; i <= roles.Count; i++)
            {
                Transform trans = rolesTrans.GetChild(i);
                if (trans.GetComponent<Image>() != null)
                {
                    if (i == roles.Count)
                    {
                        trans.GetComponent<Image>().sprite = cardSprites[0];
                    }
                    else
                    {
                        trans.GetComponent<Image>().sprite = cardSprites[roles[i]];
                    }
                    trans.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Makes sure animRoot holds roles.Count + 1 cards, reusing any cards already there, for
        /// example the one left by ShowChooseRoleResult.
        /// </summary>
        internal void AnimShowRandomRoles(Action callback)
        {
            List<int> roles = MillionsOfDollars_Data.Instance().randomRoles;
            if (animRoot.childCount < roles.Count + 1)
            {
                int missing = roles.Count - animRoot.childCount + 1;
                for (int i = 0; i < missing; i++)
                {
                    GameObject.Instantiate(cardPrefab, animRoot, false);
                }
            }
            int cur = 0;
            int count = animRoot.childCount - 1;
            // Walks children from last to first while cur counts up. Child i flies to slot
            // childCount - 1 - i, starting cur * 0.3 seconds late. With 3 roles and 4 cards, child
            // 3 goes to slot 0 at once, and child 0 goes to slot 3 after 0.9 seconds.
            for (int i = count; i >= 0; i--)
            {
                Transform card = animRoot.GetChild(i);
                Transform rolesTrans = table.Find("Roles");
                Transform endPos = rolesTrans.GetChild(cur);
                card.DOScale(Vector3.one, .75f).SetDelay(cur * .3f).SetEase(Ease.Linear);
                card.DOMove(endPos.position, .75f).SetDelay(cur * .3f).SetEase(Ease.Linear).OnComplete(delegate ()
                {
                    gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseRole);
                    // The sibling-0 card is the last to leave. When it lands, every other card
                    // starts its flip, and its own slot gets cardSprites[0].
                    if (card.GetSiblingIndex() == 0)
                    {
                        Vector3 angle = new Vector3(0, 90, 0);
                        for (int j = animRoot.childCount - 1; j > 0; j--)
                        {
                            int index = j;
                            Transform arriveCard = animRoot.GetChild(index);
                            arriveCard.DORotate(angle, .75f).SetEase(Ease.Linear)
                                .OnComplete(delegate ()
                                {
                                    // Child index sits in slot childCount - index - 1, so it shows
                                    // roles at that position. Child 1 shows roles[2] when there
                                    // are four cards.
                                    Sprite cardSprite = cardSprites[roles[animRoot.childCount - index - 1]];
                                    arriveCard.GetComponent<Image>().sprite = cardSprite;
                                    arriveCard.DORotate(Vector3.zero, .75f).SetEase(Ease.Linear).OnComplete(delegate ()
                                    {
                                        rolesTrans.GetChild(animRoot.childCount - index - 1).GetComponent<Image>().sprite = cardSprite;
                                        // When child 1 finishes its flip, all animation cards are
                                        // destroyed before the callback runs. DetachChildren is
                                        // needed because Destroy is deferred, and without it
                                        // childCount would still include the dying cards.
                                        if (arriveCard.GetSiblingIndex() == 1)
                                        {
                                            foreach (Transform item in animRoot)
                                            {
                                                GameObject.Destroy(item.gameObject);
                                            }
                                            animRoot.DetachChildren();
                                            if (callback != null)
                                            {
                                                callback();
                                            }
                                        }
                                    });
                                });
                        }
                        rolesTrans.GetChild(animRoot.childCount - 1).GetComponent<Image>().sprite = cardSprites[0];
                    }
                });
                cur++;
            }
        }
        /// <summary>
        /// Stores the declared attitude in the data first, then shows it. The unknown code hides
        /// the icon. A null sprite entry clears the image but leaves its visibility as it was. The
        /// attitude value must be a valid index into attitudeprites.
        /// </summary>
        internal void UpdateDeclareAttitude(int index, int attitude)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].declareAttitude = attitude;
            Image image = playerRoot.GetChild(index).Find("ImageAttitude").GetComponent<Image>();
            if (attitudeprites[attitude] != null)
            {
                if (attitude == MillionsOfDollars_Data.ATTITUDE_UNKOWN)
                {
                    image.gameObject.SetActive(false);
                }
                else
                {
                    image.gameObject.SetActive(true);
                }
                image.sprite = attitudeprites[attitude];
            }
            else
            {
                image.sprite = null;
            }
        }
        /// <summary>
        /// Same pattern as the attitude update, using roleSprites and ROLE_UNKNOWN. The role must
        /// be a valid index into roleSprites.
        /// </summary>
        internal void UpdateDeclareRole(int index, int role)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].declareRole = role;
            Image image = playerRoot.GetChild(index).Find("ImageRole").GetComponent<Image>();
            if (roleSprites[role] != null)
            {
                if (role == MillionsOfDollars_Data.ROLE_UNKNOWN)
                {
                    image.gameObject.SetActive(false);
                }
                else
                {
                    image.gameObject.SetActive(true);
                }
                image.sprite = roleSprites[role];
            }
            else
            {
                image.sprite = null;
            }
        }

        /// <summary>
        /// Only seats whose total changed are stored and animated. The direction comes from
        /// comparing the old and new totals, while the floating label shows ticket. For example,
        /// 500 becoming 450 with ticket 50 shows a green "-50".
        /// </summary>
        internal void UpdateAllPlayerDollars(List<int> playerdollars, int ticket)
        {
            for (int i = 0; i < playerdollars.Count; i++)
            {
                if (playerdollars[i] != MillionsOfDollars_Data.Instance().playerDataList[i].dollars)
                {
                    bool isadd = playerdollars[i] > MillionsOfDollars_Data.Instance().playerDataList[i].dollars;
                    MillionsOfDollars_Data.Instance().playerDataList[i].dollars = playerdollars[i];

                    Text text = playerRoot.GetChild(i).Find("TextDollars").GetComponent<Text>();
                    int num = MillionsOfDollars_Data.Instance().playerDataList[i].dollars;
                    AnimUpdateText(isadd, ticket, num, text);
                }
            }
        }

        /// <summary>
        /// With useDollars true, dollars is the new absolute total. With useDollars false, ticket
        /// is a signed amount added to the stored total and its sign picks the direction. For
        /// example, a stored 300 with ticket -100 and useDollars false becomes 200 and shows
        /// "-100". RoundEnd uses the second form and passes 0 for dollars.
        /// </summary>
        internal void UpdateOnePlayerDollars(int index, int ticket, int dollars, bool useDollars = true)
        {
            bool isAdd = false;
            if (useDollars)
            {
                isAdd = dollars > MillionsOfDollars_Data.Instance().playerDataList[index].dollars;
                MillionsOfDollars_Data.Instance().playerDataList[index].dollars = dollars;
            }
            else
            {
                isAdd = ticket > 0;
                MillionsOfDollars_Data.Instance().playerDataList[index].dollars += ticket;
            }

            Text text = playerRoot.GetChild(index).Find("TextDollars").GetComponent<Text>();
            int num = MillionsOfDollars_Data.Instance().playerDataList[index].dollars;
            AnimUpdateText(isAdd, ticket, num, text);
        }

        /// <summary>
        /// Plays the money sound and grows the text to 1.5 times its size over 0.5 seconds. It then
        /// writes the final number and floats a copy showing the sign and absolute delta: red for a
        /// gain, green for a loss. The copy starts 17 units up and drifts 30 more while fading over
        /// two seconds.
        /// </summary>
        void AnimUpdateText(bool isadd, int delta, int finalNum, Text text)
        {
            gvoiceCtrl.PlayProcessAudio(processAudioType.CostMoney);
            text.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), .5f).OnComplete(delegate ()
            {
                text.text = finalNum.ToString();
                GameObject goText = GameObject.Instantiate(text.gameObject, text.transform, false);
                goText.transform.localScale = Vector3.one;
                goText.transform.localPosition = new Vector3(0, 17, 0);
                // The copy is moved to the text's parent so that the original shrinking back does
                // not drag the copy with it.
                goText.transform.SetParent(text.transform.parent);
                Text anim = goText.GetComponent<Text>();
                anim.text = (isadd ? "+" : "-") + Mathf.Abs(delta).ToString();
                if (isadd)
                {
                    anim.color = Color.red;
                }
                else
                {
                    anim.color = Color.green;
                }
                goText.transform.DOLocalMove(goText.transform.localPosition + new Vector3(0, 30, 0), 2f);
                anim.DOFade(0, 2);
                text.transform.DOScale(Vector3.one, .5f).OnComplete(delegate ()
                {
                    // A threat counter that ends at zero hides its text, icon and background once
                    // the pulse finishes.
                    if (text.transform.name == "TextThreaten" && finalNum == 0)
                    {
                        text.gameObject.SetActive(false);
                        text.transform.parent.Find("ImageThreaten").gameObject.SetActive(false);
                        text.transform.parent.Find("ImageThreatenBg").gameObject.SetActive(false);

                    }
                });
            });
        }

        /// <summary>
        /// Sets the count and its label with no animation and no change to visibility.
        /// </summary>
        internal void UpdatePlayerThreatenCards(int index, int count)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount = count;
            playerRoot.GetChild(index).Find("TextThreaten").GetComponent<Text>().text = MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount.ToString();
        }

        /// <summary>
        /// The callback runs right after the panel is initialised, not when a kick is chosen.
        /// </summary>
        internal void ShowChooseKickPanel(List<int> randomroles, Action callback = null)
        {
            ChangeTitle("踢出一种角色");
            chooseKick.GetComponent<MillionsOfDollars_KickPanelControl>().Init(randomroles);
            if (callback != null)
            {
                callback();
            }
        }

        internal void HideChooseKickPanel()
        {
            if (chooseKick.gameObject.activeSelf)
            {
                chooseKick.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The entries of roleList are used as seat indices into playerDataList. Those seats are
        /// marked out and set to the conflict state, which dims them. Their cards are flipped to
        /// role for every seat except the local player's, and the title and voice line depend on
        /// isKick. With skip set, only the callback runs.
        /// </summary>
        internal void KickPlayer(List<int> roleList, int role, Action callback, bool skip = false, bool isKick = false)
        {
            if (skip)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            foreach (int i in roleList)
            {
                MillionsOfDollars_Data.Instance().playerDataList[i].isOut = true;
                int j = MillionsOfDollars_Data.Instance().playerDataList[i].playerState =
                    MillionsOfDollars_Data.PLAYERSTATE_CONFLICT;
                UpdatePlayerState(i, j);
            }

            for (int i = 0; i < roleList.Count; i++)
            {
                if (roleList[i] != MillionsOfDollars_Data.Instance().myIndex)
                {
                    AnimUpdatePlayerRole(roleList[i], role);
                }
            }
            if (isKick)
            {
                switch (role)
                {
                    case 1:
                        ChangeTitle(string.Format("白日鼠被出卖，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.GaomizheOut);
                        break;
                    case 2:
                        ChangeTitle(string.Format("赤发鬼被出卖，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.BaotuOut);
                        break;
                    case 3:
                        ChangeTitle(string.Format("入云龙被出卖，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.SijiOut);
                        break;
                    case 4:
                        ChangeTitle(string.Format("托塔天王被出卖，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.EgunOut);
                        break;
                    case 5:
                        ChangeTitle(string.Format("智多星被出卖，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.MoushiOut);
                        break;
                }
            }
            else
            {
                switch (role)
                {
                    case 1:
                        ChangeTitle(string.Format("白日鼠重复，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.GaomizheOut);
                        break;
                    case 2:
                        ChangeTitle(string.Format("赤发鬼重复，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.BaotuOut);
                        break;
                    case 3:
                        ChangeTitle(string.Format("入云龙重复，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.SijiOut);
                        break;
                    case 4:
                        ChangeTitle(string.Format("托塔天王重复，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.EgunOut);
                        break;
                    case 5:
                        ChangeTitle(string.Format("智多星重复，出局", role)); gvoiceCtrl.PlayProcessAudio(processAudioType.MoushiOut);
                        break;
                }
            }

                // The title appears at once, while the callback is held back until the coroutine
                // has waited four seconds in total.
                StartCoroutine(IkickPlayer(roleList, callback));
        }

        /// <summary>
        /// After 2.5 seconds, by which point the 1.5-second flips have finished, the kicked seats
        /// are dimmed again. After a further 1.5 seconds the callback runs.
        /// </summary>
        IEnumerator IkickPlayer(List<int> roleList, Action callback)
        {
            yield return new WaitForSeconds(2.5f);
            foreach (int i in roleList)
            {
                UpdataPlayerOut(playerRoot.GetChild(i));
            }
            yield return new WaitForSeconds(1.5f);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Stores the new game state at once so other code sees it while the payout animation is
        /// still running.
        /// </summary>
        internal void RoundEnd(JsonData data, Action callback)
        {
            MillionsOfDollars_Data.Instance().gameState = (int)data["state"];
            StartCoroutine(IRoundEnd(data, callback));
        }

        /// <summary>
        /// Plays each payout section whose entry is non-null, in a fixed order, and waits 3.5
        /// seconds after each one through the same WaitForSeconds object. The order is: pot bonus,
        /// refunds and shares, the transfer to one player from a list of players, a steal between
        /// two players, the bonus-role reward, and finally a threat card.
        /// </summary>
        IEnumerator IRoundEnd(JsonData data, Action callback)
        {
            gvoiceCtrl.PlayerBgAudio(bgAudioType.Fenzang);
            WaitForSeconds wait = new WaitForSeconds(3.5f);
            JsonData moushi = data["moushi"];

            if (moushi != null)
            {
                int add = (int)moushi["add"];
                ChangeTitle("因智多星存在，生辰纲增加200万");
                // Only the pot label is animated to the sum; roundTargetData.dollars keeps its
                // value.
                AnimUpdateText(true, add, MillionsOfDollars_Data.Instance().roundTargetData.dollars + add,
                    table.Find("TextDollars").GetComponent<Text>());
                yield return wait;

            }
            JsonData each = data["each"];
            if (each != null)
            {
                int add = (int)each["add"];
                int ticket = (int)each["ticket"];
                // The list arrives as a JSON string and is parsed into seat indices.
                List<int> list = JsonMapper.ToObject<List<int>>((string)each["list"]);
                ChangeTitle("取回保证金");
                // Every listed seat first gets its ticket back and then its share. For example,
                // with ticket 100 and add 250, a seat at 400 goes to 500 and then to 750.
                for (int i = 0; i < list.Count; i++)
                {
                    UpdateOnePlayerDollars(list[i], ticket, 0, false);
                }
                yield return wait;
                ChangeTitle("分配赃款");
                for (int i = 0; i < list.Count; i++)
                {
                    UpdateOnePlayerDollars(list[i], add, 0, false);
                }
                yield return wait;
            }
            JsonData siji = data["siji"];
            if (siji != null)
            {
                int add = (int)siji["add"];
                int addindex = (int)siji["addindex"];
                int reduce = (int)siji["reduce"];
                List<int> reducelist = JsonMapper.ToObject<List<int>>((string)siji["reducelist"]);
                ChangeTitle("因入云龙存在，所有人给其支付100万");
                // The seat at addindex gains add, and every seat in reducelist loses reduce.
                UpdateOnePlayerDollars(addindex, add, 0, false);
                for (int i = 0; i < reducelist.Count; i++)
                {
                    UpdateOnePlayerDollars(reducelist[i], -reduce, 0, false);
                }
                yield return wait;
            }
            JsonData egunandbaotu = data["egunandbaotu"];
            if (egunandbaotu != null)
            {
                int egunindex = (int)egunandbaotu["egunindex"];
                int baotuindex = (int)egunandbaotu["baotuindex"];
                int stealmoney = (int)egunandbaotu["stealmoney"];
                // stealmoney moves from the seat at baotuindex to the seat at egunindex.
                UpdateOnePlayerDollars(egunindex, stealmoney, 0, false);
                UpdateOnePlayerDollars(baotuindex, -stealmoney, 0, false);
                ChangeTitle("托塔天王从赤发鬼处偷取200万");
                yield return wait;
            }

            JsonData buffrole = data["buffrole"];
            if (buffrole != null)
            {
                int index = (int)buffrole["index"];
                // An index of -1 means no player held the bonus role. The title still changes and
                // the wait still happens.
                if (index != -1)
                {
                    int add = (int)buffrole["add"];
                    UpdateOnePlayerDollars(index, add, 0, false);
                    ChangeTitle("特殊人物在本次行动中额外获得100万");
                }
                else
                {
                    ChangeTitle("无特殊人物");
                }
                yield return wait;
            }
            // Unlike the sections above, this one is tested by whether the key exists.
            if (data.Keys.Contains("baotuindex"))
            {
                int baotuindex = (int)data["baotuindex"];
                int threatencardcount = (int)data["threatencardcount"];
                UpdatePlayerThreatenCardCount(baotuindex, threatencardcount);
                ChangeTitle(string.Format("{0}号玩家获得一张威胁卡", baotuindex + 1));
                yield return wait;
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Adds a half-transparent black image stretched over its parent, this root when parent is
        /// null, as the last sibling so it draws on top. A clickable blocker runs onClick and then
        /// destroys itself. A non-clickable one has to be destroyed by the caller.
        /// </summary>
        public GameObject CreateBlocker(bool isClickable, Transform parent = null, Action onClick = null)
        {
            GameObject blocker = new GameObject("Blocker");
            RectTransform rect = blocker.AddComponent<RectTransform>();
            if (parent == null)
            {
                blocker.transform.SetParent(transform, false);
            }
            else
            {
                blocker.transform.SetParent(parent, false);
            }
            blocker.transform.SetAsLastSibling();
            rect.anchorMin = Vector3.zero;
            rect.anchorMax = Vector3.one;
            rect.sizeDelta = Vector2.zero;
            blocker.AddComponent<GraphicRaycaster>();
            Image blockerImage = blocker.AddComponent<Image>();
            blockerImage.color = new Color(0, 0, 0, .5f);
            if (isClickable)
            {
                Button button = blocker.AddComponent<Button>();
                button.onClick.AddListener(delegate ()
                {
                    if (onClick != null)
                    {
                        onClick();
                    }
                    if (null != blocker)
                    {
                        GameObject.Destroy(blocker);
                    }
                });
            }
            return blocker;
        }

        /// <summary>
        /// Offsets the transform's position by (0.5 - pivot) times a size, the same centring as the
        /// threat card clone uses in local space. The rect size is shifted by half the screen and
        /// passed through Camera.main.ScreenToWorldPoint, so it is read as a distance from the
        /// screen centre.
        /// </summary>
        public Vector3 GetPovitPosition(Transform trans)
        {
            Vector2 pivot = trans.GetComponent<RectTransform>().pivot;
            Vector2 size = trans.GetComponent<RectTransform>().rect.size;
            size = (Vector2)Camera.main.ScreenToWorldPoint(size + new Vector2(Screen.width / 2, Screen.height / 2));
            float x = (.5f - pivot.x) * size.x + trans.position.x;
            float y = (.5f - pivot.y) * size.y + trans.position.y;
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// Reads the named .json file from persistentDataPath and strips tabs and "\n" characters.
        /// Returns null when the file does not exist, or after logging any exception.
        /// </summary>
        public string LoadJsonFile(string strFileName)
        {
            try
            {
                FileInfo file = new FileInfo(Application.persistentDataPath + "/" + strFileName + ".json");
                Debug.Log("file path : " + Application.persistentDataPath + "/" + strFileName + ".json");
                if (file.Exists)
                {
                    StreamReader r = file.OpenText();
                    string json = r.ReadToEnd();
                    r.Close();
                    r.Dispose();
                    json = json.Replace("\t", "");
                    json = json.Replace("\n", "");
                    Debug.Log(json);
                    return json;
                }
                else
                {
                    Debug.Log("文件不存在");
                    return null;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return null;
        }

        /// <summary>
        /// Runs the callback after two seconds on this component's coroutine runner.
        /// </summary>
        public void Delayfinish(Action callback)
        {
            StartCoroutine(IDelayfinish(callback));
        }
        private IEnumerator IDelayfinish(Action callback)
        {
            yield return new WaitForSeconds(2);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 礼物发送动画
        /// </summary>
        public void StartModSendGiftAnim(ReceiveGiftData receiveGiftData)
        {
            // Does nothing when no ImageGift child exists. The start point is the button matching
            // the dialog's btn_click_index, and the target's index in the member list is used as
            // its seat child.
            Transform giftModTrans = transform.Find("ImageGift");
            if (giftModTrans == null)
            {
                return;
            }
            GiftDlg dlg = giftModTrans.GetComponent<GiftDlg>();
            Transform FromTransform = giftModTrans.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + dlg.btn_click_index.ToString() + "/Button" + dlg.btn_click_index.ToString()).transform;
            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            GiftAnimUtil.Instance().PlaySendGiftAnim(FromTransform.position, playerRoot.GetChild(targetIndex).Find("ButtonSkin").position,
                receiveGiftData.giftid);
        }

        /// <summary>
        /// 播放回放礼物动画
        /// </summary>
        public void PlayModGiftAnim(ReceiveGiftData receiveGiftData)
        {
            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            int userIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.userid);
            // A sender missing from the member list returns -1, so the animation starts from the
            // top-right screen corner instead.
            Vector3 fromPosVector3 = -1 == userIndex ? new Vector3(Screen.width, Screen.height, 0) : playerRoot.GetChild(userIndex).Find("ButtonSkin").position;
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromPosVector3
                , playerRoot.GetChild(targetIndex).Find("ButtonSkin").position, receiveGiftData.giftid);
        }

        public void OnClick_Insist()
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            // The buttons are disabled before the action is sent, so one discussion turn cannot
            // send it twice.
            HideDiscussButtons();
            NetManager.Instance().netSendMsg.millionsOfDollars.ACTION_SEND(MillionsOfDollars_Data.ACTION_INSIST);
        }
        public void OnClick_ButtonQuit()
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            HideDiscussButtons();
            NetManager.Instance().netSendMsg.millionsOfDollars.ACTION_SEND(MillionsOfDollars_Data.ACTION_QUIT);
        }

        public void OnClick_Role()
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            // Sibling 0 is always shown, and sibling k is shown only when role k is enabled. Here
            // siblings map to roles one to one, whereas ShowChooseRolePanel maps sibling k to role
            // k + 1.
            List<int> roles = MillionsOfDollars_Data.Instance().enableRoleList;
            foreach (Transform item in transform.Find("RoleGrid/ImageBg"))
            {
                var index = item.GetSiblingIndex();
                if (index == 0)
                {
                    item.gameObject.SetActive(true);
                }
                else if (roles.FindIndex(i => i == index) == -1)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    item.gameObject.SetActive(true);
                }

            }

            transform.Find("RoleGrid").gameObject.SetActive(true);
        }

        public void OnClick_CloseRole()
        {
            transform.Find("RoleGrid").gameObject.SetActive(false);
        }

        public void OnClick_Attitude()
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            transform.Find("AttitudeGrid").gameObject.SetActive(true);
        }

        public void OnClick_CloseAttitude()
        {
            transform.Find("AttitudeGrid").gameObject.SetActive(false);
        }

        /// <summary>
        /// Lets the local player place a private guess tag on a seat; nothing is sent over the
        /// network. On their own seat only sibling 0 and their real role are offered, while other
        /// seats offer every tag. Listeners are replaced each time the grid opens, so a click tags
        /// only the seat opened last.
        /// </summary>
        public void OnClick_Tag(int index)
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            Transform tagGrid = transform.Find("TagGrid");
            if (index == MillionsOfDollars_Data.Instance().myIndex)
            {
                foreach (Transform item in tagGrid.Find("ImageBg"))
                {
                    // Declared inside the loop, so each listener captures its own sibling index.
                    var siblingIndex = item.GetSiblingIndex();
                    var role = MillionsOfDollars_Data.Instance().playerDataList[index].role;
                    if (siblingIndex == role || siblingIndex == 0)
                    {
                        item.gameObject.SetActive(true);
                        Button bt = item.GetComponent<Button>();
                        bt.onClick.RemoveAllListeners();
                        bt.onClick.AddListener(delegate ()
                        {
                            playerRoot.GetChild(index).Find("ImageRoleTag").GetComponent<Image>().sprite = roleSprites[siblingIndex];
                            tagGrid.gameObject.SetActive(false);
                        });
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (Transform item in tagGrid.Find("ImageBg"))
                {
                    var siblingIndex = item.GetSiblingIndex();
                    Button bt = item.GetComponent<Button>();
                    item.gameObject.SetActive(true);
                    bt.onClick.RemoveAllListeners();
                    bt.onClick.AddListener(delegate ()
                    {
                        playerRoot.GetChild(index).Find("ImageRoleTag").GetComponent<Image>().sprite = roleSprites[siblingIndex];
                        tagGrid.gameObject.SetActive(false);
                    });
                }

            }
            tagGrid.gameObject.SetActive(true);
        }

        public void OnClick_CloseTag()
        {
            transform.Find("TagGrid").gameObject.SetActive(false);
        }

        public void OnClick_RoleList(int index)
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            // Closes the grid and sends the chosen role index as this player's declaration.
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            transform.Find("RoleGrid").gameObject.SetActive(false);
            NetManager.Instance().netSendMsg.millionsOfDollars.DECLARE_ROLE_SEND(index);
        }

        public void OnClick_AttitudeList(int index)
        {
            if (MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GAMESTATE_DISCUSS)
            {
                return;
            }
            // Closes the grid and sends the chosen attitude index as this player's declaration.
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            transform.Find("AttitudeGrid").gameObject.SetActive(false);
            NetManager.Instance().netSendMsg.millionsOfDollars.DECLARE_ATTITUDE_SEND(index);
        }

        /// <summary>
        /// Hides the game root and clears the playing flag. Asks to leave the room only when
        /// spectating, then sets runMode back to Online before finishing the game, so the next game
        /// does not start in watch mode.
        /// </summary>
        public void OnClick_Return()
        {
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnReturn);
            Dominion_Data.Instance().ResetData();
            gameObject.SetActive(false);
            NetManager.Instance().userData.bIsPlaying = false;

            if (MillionsOfDollars_Data.Instance().runMode == RunMode.Watch)
            {
                NetManager.Instance().RequestLeaveRoom();
            }
            MillionsOfDollars_Data.Instance().runMode = RunMode.Online;
            CommonFunc.FinishGame();
        }
        public void OnClick_Explain()
        {
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnExplain);
            // Opens the rules panel after the explain sound.
            explain.gameObject.SetActive(true);
        }
        public void OnClick_CloseExplainPanel()
        {
            explain.gameObject.SetActive(false);
        }
        public void OnClick_Chat()
        {
            CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
        }

        public void OnClick_Test()
        {
            // Refreshes the speaking icons on demand.
            RefreshSpeakerStatus();
        }

        void OnDestroy()
        {
            // Lets the next GameRoot's Awake run InitGameMode again.
            gameModeInited = false;
        }

    }

}
