/*
 * Drives the in-game screen of an Avalon match: it fills in the role summary and mission sizes,
 * shows turn markers, runs the turn countdown, and pops up the vote, mission, assassination and
 * end-of-game panels. Game state is read from the Avalon_Data and NetManager singletons, and
 * player choices go back out through NetManager's avalon message sender. Player seats map to
 * children of playerRoot by sibling index, and most panels are prefab copies placed under this
 * object. Team picking and the assassin's target both share the ButtonConfirm button, which is
 * rewired with a new listener each time. The static gameModeInited flag links Awake, InitGameMode
 * and OnDestroy, so the mode setup runs once for each live instance.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Avalon
{
    /// <summary>
    /// Root component of the game canvas, found through Instance() by its scene path and kept on
    /// the same object as the CanvasGroup and Avalon_GVoiceControl it uses.
    /// </summary>
    public class Avalon_GameRootControl : MonoBehaviour
    {
        /// <summary>
        /// Cached result of the scene lookup in Instance(); it stays null until an object at
        /// Canvas/GameRoot exists.
        /// </summary>
        private static Avalon_GameRootControl instance = null;
        /// <summary>
        /// Header area that holds ButtonReturn and TextRoles.
        /// </summary>
        public Transform top;
        /// <summary>
        /// Object whose Text component shows the remaining seconds of the current turn.
        /// </summary>
        public Transform textRoundTime;
        /// <summary>
        /// Footer area that holds ButtonConfirm, TextProcessTip, MissionCountGrid and MissionGrid.
        /// </summary>
        public Transform bottom;
        /// <summary>
        /// Parent of one child for each seat. A child's sibling index is used as the seat index in
        /// every lookup here.
        /// </summary>
        public Transform playerRoot;
        /// <summary>
        /// End-of-game screen that ShowGameResult activates and fills in.
        /// </summary>
        public Transform gameEnd;
        /// <summary>
        /// Rules panel toggled by OnClick_Explain and OnClick_CloseExplain.
        /// </summary>
        public Transform explain;
        [Space]
        public GameObject panelVote;
        /// <summary>
        /// Prefab copied by ShowPanelVoteResult.
        /// </summary>
        public GameObject panelVoteResult;
        /// <summary>
        /// Prefab copied by ShowPanelActionVote; ShowActionVoteResult finds the copy by this
        /// prefab's name and destroys it.
        /// </summary>
        public GameObject panelActionVote;
        public GameObject panelSpeakTurn;
        public GameObject panelActionVoteResult;
        /// <summary>
        /// Prefab copied by ShowAssassinResult and destroyed three seconds later.
        /// </summary>
        public GameObject panelAssassinResult;
        [Space]
        public GameObject panelActionVoteResultGray;
        [Space]
        public Sprite[] endBgs;
        [Space]
        public Sprite[] missionSprites;
        /// <summary>
        /// Static, so it is shared across scene loads. OnDestroy clears it so that the next root
        /// object runs InitGameMode again.
        /// </summary>
        public static bool gameModeInited = false;
        /// <summary>
        /// Handle to the running CountDown coroutine, kept so a new turn can stop the old timer
        /// before starting its own.
        /// </summary>
        private Coroutine iCountDown = null;
        /// <summary>
        /// Shape that JsonMapper fills from the "players" array in the game result. The field names
        /// must match the JSON keys for seatnum and nickname to be set.
        /// </summary>
        public class Players
        {
            public int seatnum;
            public string nickname;
        }
        /// <summary>
        /// Lazy lookup. If no Canvas/GameRoot object exists yet, it returns null and tries the
        /// search again on the next call.
        /// </summary>
        public static Avalon_GameRootControl Instance()
        {
            if (instance == null)
            {
                if (GameObject.Find("Canvas/GameRoot"))
                {
                    instance = GameObject.Find("Canvas/GameRoot").GetComponent<Avalon_GameRootControl>();
                }
            }
            return instance;
        }

        private void Awake()
        {
            // On a stretched RectTransform, a sizeDelta of (0, -120) makes the root 120 units
            // shorter than its parent.
            if (CommonFunc.IsiPhoneX())
            {
                this.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, -120);
            }

            // Skipped when the static flag is already set, so a second Awake does not reshow the
            // guide or reset the return button.
            if (!gameModeInited)
            {
                InitGameMode();
            }
        }

        void ShowGuide()
        {
            transform.Find("Guide").gameObject.SetActive(true);
        }

        void Start()
        {
            // Listener is added once in Start. Later code rewires only the confirm and end-screen
            // buttons.
            top.Find("ButtonReturn").GetComponent<Button>().onClick.AddListener(OnClick_Return);
        }

        public void InitGameMode()
        {
            // Spectators keep the return button visible, because OnClick_Return is also how they
            // leave the room.
            if (Avalon_Data.Instance().runMode == RunMode.Watch)
            {
                top.Find("ButtonReturn").gameObject.SetActive(true);
                gameModeInited = true;
                return;
            }
            else
            {
                top.Find("ButtonReturn").gameObject.SetActive(false);
                gameModeInited = true;
                // The guide shows only the first time on a device. The PlayerPrefs key is set to 1
                // before ShowGuide, so later runs take the early return.
                if (PlayerPrefs.HasKey("AvalonGuide") && PlayerPrefs.GetInt("AvalonGuide") == 1)
                {
                    return;
                }
                PlayerPrefs.SetInt("AvalonGuide", 1);
                ShowGuide();
            }
        }

        /// <summary>
        /// Selects the role summary text and the per-round team sizes from the player count. Counts
        /// other than 5 to 9 leave both unchanged.
        /// </summary>
        public void InitMainUI(int count)
        {
            switch (count)
            {
                case 5:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *1\n坏人：莫甘娜，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_5);
                    break;
                case 6:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_6);
                    break;
                case 7:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，内奸，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_7);
                    break;
                case 8:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *3\n坏人：莫甘娜，刺客，爪牙";
                    InitMission(Avalon_Data.Instance().MemberRequire_8);
                    break;
                case 9:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *3\n坏人：黑老大，莫甘娜，内奸，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_8);
                    break;
            }
        }

        /// <summary>
        /// Writes one required team size into each child of MissionCountGrid, in order.
        /// MemberRequire must have at least as many entries as the grid has children, or the
        /// indexer throws.
        /// </summary>
        void InitMission(int[] MemberRequire)
        {
            Transform gridmission = bottom.Find("MissionCountGrid");
            for (int i = 0; i < gridmission.childCount; i++)
            {
                gridmission.GetChild(i).GetComponent<Text>().text = MemberRequire[i].ToString();
            }
        }
        public void ChangeTitle(string title)
        {
            bottom.Find("TextProcessTip").GetComponent<Text>().text = title;
        }

        /// <summary>
        /// Shows the speak icon only on the seat whose sibling index equals index. An index of -1
        /// or one past the last seat hides every icon.
        /// </summary>
        public void ShowPlayerSpeakIcon(int index)
        {
            foreach (Transform item in playerRoot)
            {
                if (item.GetSiblingIndex() == index)
                {
                    item.Find("ImageSpeak").gameObject.SetActive(true);
                }
                else
                {
                    item.Find("ImageSpeak").gameObject.SetActive(false);
                }
            }
        }

        public void ShowMakerIcon()
        {
            // The maker's user id is turned into a seat index through the room member list. An id
            // that is not found gives -1, which hides the leader icon on every seat.
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(Avalon_Data.Instance().makerId);
            foreach (Transform item in playerRoot)
            {
                if (item.GetSiblingIndex() == index)
                {
                    item.Find("ImageLeader").gameObject.SetActive(true);
                }
                else
                {
                    item.Find("ImageLeader").gameObject.SetActive(false);
                }
            }
        }


        public void RefreshOffline()
        {
            // Nothing is drawn until room member data exists, so existing offline markers stay as
            // they were.
            List<RoomMemberData> roomMemberData = NetManager.Instance().userData.roomMemberDataList;
            if (roomMemberData == null || roomMemberData.Count == 0)
            {
                return;
            }
            // Loops over seat numbers, not list positions, and matches each seat to a member by
            // seatNum. Seats with no member keep their current offline image state.
            for (int i = 0; i < Avalon_Data.Instance().playerCount; i++)
            {
                Transform offlineImage = playerRoot.GetChild(i).Find("OfflineImage");
                RoomMemberData member = roomMemberData.Find(m => m.seatNum == i);
                if (member != null)
                {
                    bool offLine = member.offLine;
                    offlineImage.gameObject.SetActive(offLine);
                }
            }
        }

        public void ClearConfirmUI()
        {
            foreach (Transform item in playerRoot)
            {
                // ClearChoose returns an id here, but this method only needs the reset side
                // effect.
                item.GetComponent<Avalon_PlayerItemControl>().ClearChoose();
            }
            bottom.Find("ButtonConfirm").gameObject.SetActive(false);
        }

        void StopCountDown()
        {
            // Stops the timer but leaves the handle set. StartCountDown checks and replaces it on
            // the next turn.
            if (iCountDown != null)
            {
                StopCoroutine(iCountDown);
            }
        }

        /// <summary>
        /// Input is turned back on before anything else, so even a timenum of 0, which only blanks
        /// the label, leaves the screen clickable.
        /// </summary>
        public void StartCountDown(int timenum, int userid)
        {
            ActiveInput(true);
            // Stops any earlier timer first. Otherwise two coroutines would both write to the same
            // label.
            if (iCountDown != null)
            {
                StopCoroutine(iCountDown);
            }
            Text countDown = textRoundTime.GetComponent<Text>();
            if (timenum == 0)
            {
                countDown.text = null;
                return;
            }
            countDown.text = timenum.ToString();
            // self is true when the turn belongs to the local user, and only then does the
            // countdown play the warning sound and lock input at the end.
            bool self = userid == NetManager.Instance().userData.userid;
            iCountDown = StartCoroutine(CountDown(timenum, countDown,self));
        }

        /// <summary>
        /// Counts down once each time more than one second has passed since the last tick, checking
        /// every frame. For timenum 10 the label goes 10, 9 ... 0, with the sound at 5 if self is
        /// set.
        /// </summary>
        IEnumerator CountDown(int timenum, Text text,bool self)
        {
            float startTime = Time.time;
            int lastTime = timenum;
            while (lastTime > 0)
            {
                yield return null;
                if (Time.time - startTime > 1)
                {
                    // The base time is reset to the frame that crossed the one-second mark, not
                    // advanced by exactly one second, so each tick lands on the first frame after
                    // a full second.
                    startTime = Time.time;
                    lastTime--;
                    if (lastTime == 5 && self)
                    {
                        GetComponent<Avalon_GVoiceControl>().PlayCountDownMusic();
                    }
                    text.text = lastTime.ToString();
                }
            }
            // When the local player's time runs out, raycasts are blocked so no late click gets
            // through. StartCountDown or ShowGameResult turn input back on.
            if (self)
            {
                ActiveInput(false);
            }
        }

        public void ActiveInput(bool v)
        {
            // Changes the shared CanvasGroup flag only when it differs. All input gating in this
            // class goes through this method.
            if (transform.GetComponent<CanvasGroup>().blocksRaycasts != v)
            {
                transform.GetComponent<CanvasGroup>().blocksRaycasts = v;
            }
        }

        /// <summary>
        /// Builds the role list that this player is allowed to see, starting from a copy so the
        /// caller's identities list is left as it is. The player's own entry keeps its real value,
        /// except in the default case. Other seats are either masked to 9 or shown as a group code
        /// (2 or 10), according to myIdentitiy.
        /// </summary>
        public void ConfirmRoles(List<int> identities, int myIdentitiy, int myIndex)
        {
            List<int> identitiesConfirm = new List<int>(identities);
            switch (myIdentitiy)
            {
                // For identity 3, the stored codes 5, 7, 6 and 2 are all shown as 2 and everything
                // else as 9. With identities [3,5,1,6] and myIndex 0, the result is [3,2,9,2].
                case 3:
                    for (int j = 0; j < identitiesConfirm.Count; j++)
                    {
                        if (j != myIndex)
                        {
                            if (identitiesConfirm[j] == 5 || identitiesConfirm[j] == 7 || identitiesConfirm[j] == 6 || identitiesConfirm[j] == 2)
                            {
                                identitiesConfirm[j] = 2;
                            }
                            else
                            {
                                identitiesConfirm[j] = 9;
                            }
                        }
                    }
                    break;
                // For identity 4, seats holding 3 or 5 both show as 10, so the two cannot be told
                // apart; all others show as 9.
                case 4:
                    for (int j = 0; j < identitiesConfirm.Count; j++)
                    {
                        if (j != myIndex)
                        {
                            if (identitiesConfirm[j] == 3 || identities[j] == 5)
                            {
                                identitiesConfirm[j] = 10;
                            }
                            else
                            {
                                identitiesConfirm[j] = 9;
                            }
                        }
                    }
                    break;
                // Identities 1 and 7 see every other seat masked as 9.
                case 1:
                    for (int j = 0; j < identitiesConfirm.Count; j++)
                    {
                        if (j != myIndex)
                        {
                            identitiesConfirm[j] = 9;
                        }
                    }
                    break;
                // For identities 2, 5, 6 and 8, seats holding 5, 8, 6 or 2 show as 2. Unlike case
                // 3, code 7 is masked here.
                case 2:
                case 5:
                case 6:
                case 8:
                    for (int j = 0; j < identitiesConfirm.Count; j++)
                    {
                        if (j != myIndex)
                        {
                            if (identitiesConfirm[j] == 5 || identitiesConfirm[j] == 8 || identitiesConfirm[j] == 6 || identitiesConfirm[j] == 2)
                            {
                                identitiesConfirm[j] = 2;
                            }
                            else
                            {
                                identitiesConfirm[j] = 9;
                            }
                        }
                    }
                    break;

                case 7:
                    for (int j = 0; j < identitiesConfirm.Count; j++)
                    {
                        if (j != myIndex)
                        {
                            identitiesConfirm[j] = 9;
                        }
                    }
                    break;
                // An identity not listed above masks every seat, including the player's own.
                default:
                    for (int j = 0; j < identitiesConfirm.Count; j++)
                    {
                        identitiesConfirm[j] = 9;
                    }
                    break;
            }
            playerRoot.GetComponent<Avalon_PlayerRootControl>().InitRoles(identitiesConfirm);
        }

        /// <summary>
        /// 车长选队员
        /// </summary>
        public void LeaderChooseMember()
        {
            // Listeners are cleared first because ShowAssassin uses the same button with a
            // different confirm type.
            Button confirmButton = bottom.Find("ButtonConfirm").GetComponent<Button>();
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() => { OnClick_Confirm(1); });
            // Required team size for the current round, taken from Avalon_Data.
            int count = Avalon_Data.Instance().GetMemberCount();
            Debug.Log("count : " + count);
            ChangeTitle("正在选择执行队伍的队员");
            // One counter is captured by every seat's callback, so the selections from all seats
            // add up to a single total.
            int chooseCount = 0;
            foreach (Transform item in playerRoot)
            {
                // The callback is told whether the seat is already chosen and returns whether the
                // toggle is allowed. Deselecting is always allowed, while selecting is refused
                // once the count is reached. With count 3, the third pick shows Confirm, a fourth
                // pick returns false, and removing one hides Confirm again.
                item.GetComponent<Avalon_PlayerItemControl>().ChooseMemBerCallback = (bool active) =>
                {
                    if (active)
                    {
                        chooseCount--;
                        if (chooseCount < count)
                        {
                            confirmButton.gameObject.SetActive(false);
                        }
                        return true;
                    }
                    else
                    {
                        if (chooseCount < count)
                        {
                            chooseCount++;
                            if (chooseCount == count)
                            {
                                confirmButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                confirmButton.gameObject.SetActive(false);
                            }
                            return true;
                        }
                    }
                    return false;
                };
            }
        }

        public void ShowPanelVote(int teammakerId, List<int> memberList)
        {
            // Passing false keeps the prefab's local layout when it is placed under this
            // transform.
            GameObject panelVote = Instantiate(this.panelVote, transform,false);
            // Instantiate names the copy with a "(Clone)" suffix. Renaming it to the prefab's name
            // lets ShowPanelVoteResult find it with transform.Find.
            panelVote.name = this.panelVote.name;
            // The seat index comes from the room member list, and one is added so the text shows
            // seat numbers starting at 1.
            int teammakerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(teammakerId);
            // The caller's list is changed in place to numbering from 1. For [0,2,3] the text
            // lists "1,3,4", and the caller's list now holds those values.
            for (int i = 0; i < memberList.Count; i++)
            {
                memberList[i] += 1;
            }
            string[] numbers_str = Array.ConvertAll(memberList.ToArray(), i => i.ToString());
            string content = string.Format("{0}号玩家提议由:\n{1}号玩家组成队伍\n超过半数同意则组队成功", teammakerIndex + 1, string.Join(",", numbers_str));
            panelVote.GetComponent<Avalon_PanelVote>().ShowPanel(content);
        }

        public void ShowPanelVoteResult(int result, int makerIndex, List<int> memberList, List<int> agreeList, List<int> disagreeList, Action callback)
        {
            // Removes the open vote prompt before the result panel is shown. If it is already
            // gone, the result panel still opens.
            Transform previous = transform.Find(panelVote.name);
            if (previous != null)
            {
                Destroy(previous.gameObject);
            }
            GameObject panelVoteResult = Instantiate(this.panelVoteResult, transform, false);
            panelVoteResult.name = this.panelVoteResult.name;
            string content1 = string.Format("{0}号玩家提议由:", makerIndex + 1);
            // Same in-place shift to numbering from 1 as in ShowPanelVote. agreeList and
            // disagreeList below are changed the same way.
            for (int i = 0; i < memberList.Count; i++)
            {
                memberList[i] += 1;
            }
            string[] numbers_str = Array.ConvertAll(memberList.ToArray(), i => i.ToString());
            string content2 = string.Format("{0}号玩家组成队伍", string.Join(",", numbers_str));
            string content = string.Format("{0}\n{1}", content1, content2);
            // An empty agree or disagree list leaves out its line entirely, instead of printing a
            // blank list of names.
            if (agreeList.Count > 0)
            {
                for (int i = 0; i < agreeList.Count; i++)
                {
                    agreeList[i] += 1;
                }
                string[] number_agree_str = Array.ConvertAll(agreeList.ToArray(), i => i.ToString());
                content += string.Format("\n{0}号玩家赞成", string.Join(",", number_agree_str));
            }
            if (disagreeList.Count > 0)
            {
                for (int i = 0; i < disagreeList.Count; i++)
                {
                    disagreeList[i] += 1;
                }
                string[] number_disagree_str = Array.ConvertAll(disagreeList.ToArray(), i => i.ToString());
                content += string.Format("\n{0}号玩家反对", string.Join(",", number_disagree_str));
            }
             
            panelVoteResult.GetComponent<Avalon_PanelVoteResult>().ShowPanel(result, content, callback);
        }

        public void ShowPanelActionVote()
        {
            GameObject panelActionVote = Instantiate(this.panelActionVote, transform,false);
            panelActionVote.name = this.panelActionVote.name;
            // Round number, required team size and fail threshold all come from Avalon_Data at the
            // moment the panel opens.
            string title = string.Format("第{0}轮", Avalon_Data.Instance().round);
            string content1 = string.Format("{0}人任务", Avalon_Data.Instance().GetMemberCount());
            string content2 = string.Format("{0}张反对票则任务失败", Avalon_Data.Instance().GetFailCount());
            string content = string.Format("{0}\n{1}\n{2}", title, content1, content2);
            panelActionVote.GetComponent<Avalon_PanelActionVote>().ShowPanel(content );
        }

        public void ShowPanelSpeakTurn()
        {
            GameObject panelSpeakTurn = Instantiate(this.panelSpeakTurn, transform,false);
            panelSpeakTurn.name = this.panelSpeakTurn.name;
        }

        public void ShowActionVoteResult(int result, int makerIndex, List<int> memberList, int agreeCount, int disagreeCount, Action callback)
        {
            // Found by the name ShowPanelActionVote gave the copy. If it is missing, the result
            // panel is still created.
            Transform previous = transform.Find(panelActionVote.name);
            if (previous != null)
            {
                Destroy(previous.gameObject);
            }
            GameObject panelActionVoteResult = Instantiate(this.panelActionVoteResult, transform,false);
            panelActionVoteResult.name = this.panelActionVoteResult.name;
            string title = string.Format("第{0}局", Avalon_Data.Instance().round);
            // memberList is changed in place to numbering from 1, so a caller that reuses it after
            // this call sees values shifted up by one.
            for (int i = 0; i < memberList.Count; i++)
            {
                memberList[i] += 1;
            }
            string[] numbers_str = Array.ConvertAll(memberList.ToArray(), i => i.ToString());
            string content1 = string.Format("{0}号玩家提议由\n{1}号玩家组成队伍",makerIndex + 1, string.Join(",", numbers_str));
            string content2 = string.Format("赞成：{0}， 反对：{1}", agreeCount, disagreeCount);
            string content = string.Format("{0}\n{1}\n{2}", title, content1, content2);
            // The last argument, true, is passed through to the panel as it stands.
            panelActionVoteResult.GetComponent<Avalon_PanelActionVoteResult>().ShowPanel(result,  content, callback, true);
        }

        public void ShowAssassinResult(bool isSuccess,int fromIndex, int toIndex, Action callback)
        {
            // The text uses seat numbers starting at 1: fromIndex 0 and toIndex 4 read as players
            // 1 and 5. Only one of ImageSuccess or ImageFail is turned on.
            GameObject AssassinResult = Instantiate(panelAssassinResult, transform, false);
            AssassinResult.name = panelAssassinResult.name;
            AssassinResult.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}号玩家刺杀{1}号玩家", fromIndex + 1, toIndex + 1);
            if (isSuccess)
            {
                AssassinResult.transform.Find("ImageSuccess").gameObject.SetActive(true);
            }
            else
            {
                AssassinResult.transform.Find("ImageFail").gameObject.SetActive(true);
            }
            StartCoroutine(DestroyAssassinResult(AssassinResult,callback ));
        }

        /// <summary>
        /// Keeps the result on screen for three seconds and destroys it before the callback runs,
        /// so the next step does not start with the panel still up.
        /// </summary>
        private IEnumerator DestroyAssassinResult(GameObject AssassinResult, Action callback)
        {
            yield return new WaitForSeconds(3f);
            Destroy(AssassinResult);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Stops the timer and turns input back on first, because the turn may have ended with
        /// input blocked.
        /// </summary>
        public void ShowGameResult(JsonData data, Action callback)
        {
            StopCountDown();
            ActiveInput(true);
            int wintype = (int)data["wintype"];
            List<int> roles = JsonMapper.ToObject<List<int>>(data["playerroles"].ToJson());
            gameEnd.gameObject.SetActive(true);
            Transform imageBg = gameEnd.Find("ImageBg");
            // A wintype of 1 picks the first background and title image, and any other value picks
            // the second, along with a different sound.
            if (wintype == 1)
            {
                GetComponent<Avalon_GVoiceControl>().PlayAudio(audioType.LoyalWin, null);
                imageBg.GetComponent<Image>().sprite = endBgs[0];
                imageBg.Find("TiTle/ImageLoyalWin").gameObject.SetActive(true);
            }
            else
            {
                GetComponent<Avalon_GVoiceControl>().PlayAudio(audioType.LackeyWin, null);
                imageBg.GetComponent<Image>().sprite = endBgs[1];
                imageBg.Find("TiTle/ImageLoyalLose").gameObject.SetActive(true);
            }
            // Listeners are added without clearing earlier ones, so this method assumes the end
            // screen is filled once for each root object.
            imageBg.Find("Buttons/ButtonReturn").GetComponent<Button>().onClick.AddListener(()=> {
                gameObject.SetActive(false);
                NetManager.Instance().userData.bIsPlaying = false;
                CommonFunc.FinishGame();
            });
            imageBg.Find("Buttons/ButtonShare").GetComponent<Button>().onClick.AddListener(()=> {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
                GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
            });
            // Reward lines are filled only in online mode. A key missing for this user leaves its
            // slot null, which shows as empty text.
            if (Avalon_Data.Instance().runMode == RunMode.Online)
            {
                string userid = NetManager.Instance().userData.userid.ToString();
                string[] item_messages = new string[3];
                // The result JSON keys rewards by user id. For userid 1001 the keys are
                // "exp_1001", "gold_1001" and "stand_1001".
                if (data.Keys.Contains("exp_" + userid))
                {
                    int exp = (int)data["exp_" + userid];
                    item_messages[0] = "+" + exp;
                }
                if (data.Keys.Contains("gold_" + userid))
                {
                    int gold = (int)data["gold_" + userid];
                    // Mathf.Abs(gold) == gold holds for zero and positive values, so 20 shows
                    // "+20", 0 shows "+0", and -30 shows "-30" from its own minus sign.
                    item_messages[1] = (Mathf.Abs(gold) == gold ? "+" : "") + gold;
                }
                if (data.Keys.Contains("stand_" + userid))
                {
                    int stand = (int)data["stand_" + userid];
                    item_messages[2] = (Mathf.Abs(stand) == stand ? "+" : "") + stand;

                    // Positive stand shows the diamond button and negative shows the protect
                    // button; zero shows neither. Each button turns non-interactable once its
                    // CommonFunc action calls back.
                    if (stand > 0)
                    {
                        Button buttonDiamond = imageBg.Find("Buttons/ButtonDiamond").GetComponent<Button>();
                        buttonDiamond.gameObject.SetActive(true);
                        buttonDiamond.onClick.AddListener(()=> {
                            CommonFunc.OnClickDiamond(stand, ()=> { buttonDiamond.interactable = false; });
                        }); 
                    }
                    else if (stand < 0)
                    {
                        Button buttonProtect = imageBg.Find("Buttons/ButtonProtect").GetComponent<Button>();
                        buttonProtect.gameObject.SetActive(true);
                        buttonProtect.onClick.AddListener(()=> {
                            CommonFunc.OnClickProtected(stand, ()=> { buttonProtect.interactable = false; });
                        }); 
                    }
                }
                imageBg.Find("Goods/TextExp").GetComponent<Text>().text = item_messages[0];
                imageBg.Find("Goods/TextGold").GetComponent<Text>().text = item_messages[1];
                imageBg.Find("Goods/TextStand").GetComponent<Text>().text = item_messages[2];
            }

            // Each role slot is matched to a nickname by seat number. Finding a role index with no
            // player at that seat would make Find return null and throw on .nickname.
            List<Players> players = JsonMapper.ToObject<List<Players>>(data["players"].ToJson());
            // The role codes come from the variable names used below: 3 is stored as merlin and 4
            // as percivale, filling LoyalItem0 and LoyalItem1.
            int merlin = roles.IndexOf(3);
            if (merlin != -1)
            {
                imageBg.Find("LoyalItem0/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == merlin).nickname;
                // The index is prefixed with a literal 0, so seat index 2 shows as "03".
                imageBg.Find("LoyalItem0/TextIndex").GetComponent<Text>().text = string.Format("0{0}", merlin + 1);
            }
            int percivale = roles.IndexOf(4);
            if (percivale != -1)
            {
                imageBg.Find("LoyalItem1/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == percivale).nickname;
                imageBg.Find("LoyalItem1/TextIndex").GetComponent<Text>().text = string.Format("0{0}", percivale + 1);
            }
            // Seats with role code 1 fill LoyalItem2, LoyalItem3 and so on, in seat order. With 1
            // at seats 2 and 4, LoyalItem2 shows "03" and LoyalItem3 shows "05". Each used slot is
            // activated here.
            List<int> loyalList = new List<int>();
            for (int i = 0; i < roles.Count; i++)
            {
                if (roles[i] == 1) loyalList.Add(i);
            }
            for (int i = 0; i < loyalList.Count; i++)
            {
                Transform tfItem = imageBg.Find(string.Format("LoyalItem{0}", i + 2));
                tfItem.gameObject.SetActive(true);
                tfItem.Find("TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == loyalList[i]).nickname;
                tfItem.Find("TextIndex").GetComponent<Text>().text = string.Format("0{0}", loyalList[i] + 1);
            }

            // Codes 5, 8, 6, 7 and 2 go to LackeyItem0 to LackeyItem4. Items 1, 3 and 4 are
            // activated only when their role appears, while items 0 and 2 are used as they are.
            int morgana = roles.IndexOf(5);
            if (morgana != -1)
            {
                imageBg.Find("LackeyItem0/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == morgana).nickname;
                imageBg.Find("LackeyItem0/TextIndex").GetComponent<Text>().text = string.Format("0{0}", morgana + 1);
            }
            int modred = roles.IndexOf(8);
            if (modred != -1)
            {
                imageBg.Find("LackeyItem1").gameObject.SetActive(true);
                imageBg.Find("LackeyItem1/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == modred).nickname;
                imageBg.Find("LackeyItem1/TextIndex").GetComponent<Text>().text = string.Format("0{0}", modred + 1);
            }
            int assassin = roles.IndexOf(6);
            if (assassin != -1)
            {
                imageBg.Find("LackeyItem2/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == assassin).nickname;
                imageBg.Find("LackeyItem2/TextIndex").GetComponent<Text>().text = string.Format("0{0}", assassin + 1);
            }
            int oberyn = roles.IndexOf(7);
            if (oberyn != -1)
            {
                imageBg.Find("LackeyItem3").gameObject.SetActive(true);
                imageBg.Find("LackeyItem3/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == oberyn).nickname;
                imageBg.Find("LackeyItem3/TextIndex").GetComponent<Text>().text = string.Format("0{0}", oberyn + 1);
            }
            int lackey = roles.IndexOf(2);
            if (lackey != -1)
            {
                imageBg.Find("LackeyItem4").gameObject.SetActive(true);
                imageBg.Find("LackeyItem4/TextNickName").GetComponent<Text>().text = players.Find(p => p.seatnum == lackey).nickname;
                imageBg.Find("LackeyItem4/TextIndex").GetComponent<Text>().text = string.Format("0{0}", lackey + 1);
            }
        }
        /// <summary>
        /// 行刺梅林
        /// </summary>
        public void KillMeiLin()
        {
            // Every player on the side of codes 5, 8, 6, 2 and 7 gets microphone and speaker
            // opened for the assassination phase, if the voice component is present.
            if (Avalon_Data.Instance().myRole == 5 || Avalon_Data.Instance().myRole == 8 
                || Avalon_Data.Instance().myRole == 6 || Avalon_Data.Instance().myRole == 2
                || Avalon_Data.Instance().myRole == 7 )
            {
                Avalon_GVoiceControl gvc = GetComponent<Avalon_GVoiceControl>();
                if (gvc)
                {
                    gvc.OpenMic();
                    gvc.OpenSpeaker();
                }
            }
            // Only code 6 gets the target selection UI. Everyone else just waits.
            if (Avalon_Data.Instance().myRole == 6)
            {
                ShowAssassin();
            }
        }
        /// <summary>
        /// 刺杀玩家界面
        /// </summary>
        void ShowAssassin()
        {
            // Takes over the shared confirm button so that confirming sends type 2, the
            // assassination result, instead of a team proposal.
            Button confirmButton = bottom.Find("ButtonConfirm").GetComponent<Button>();
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() => { OnClick_Confirm(2); });
            ChangeTitle("选择刺杀的目标" );
            foreach (Transform item in playerRoot)
            {
                // No pick limit here: each toggle is accepted. Choosing shows Confirm and
                // unchoosing hides it, with no running count.
                item.GetComponent<Avalon_PlayerItemControl>().ChooseMemBerCallback = (bool active) =>
                {
                    if (active)
                    {
                        confirmButton.gameObject.SetActive(false);
                        return true;
                    }
                    confirmButton.gameObject.SetActive(true);
                    return true;
                };
            }
        }

        /// <summary>
        /// 展示成功失败
        /// </summary>
        public void ShowActionResult()
        {
            // Paints one MissionGrid child for each recorded result, in order. issucess must be a
            // valid index into missionSprites.
            for (int i = 0; i < Avalon_Data.Instance().actionresults.Count; i++)
            {
                bottom.Find("MissionGrid").GetChild(i).GetComponent<Image>().sprite = missionSprites[Avalon_Data.Instance().actionresults[i].issucess];
            }
        }

        /// <summary>
        /// Adds a half-transparent black overlay stretched over its parent. It defaults to this
        /// root when parent is null. The GraphicRaycaster lets it catch clicks even when placed
        /// under a different canvas.
        /// </summary>
        public GameObject CreateBlocker(bool isClickable, Transform parent = null, Action onClick = null)
        {
            GameObject blocker = new GameObject("Blocker");
            RectTransform blockerRect = blocker.AddComponent<RectTransform>();

            if (parent == null)
            {
                parent = this.transform;
            }
            blockerRect.SetParent(parent, false);

            // Made the last sibling so it draws over everything else under its parent and takes the
            // raycasts.
            blocker.transform.SetAsLastSibling();

            // Anchors 0 to 1 with a zero sizeDelta make the overlay fill its parent exactly.
            blockerRect.anchorMin = Vector3.zero;
            blockerRect.anchorMax = Vector3.one;
            blockerRect.sizeDelta = Vector2.zero;
            blocker.AddComponent<GraphicRaycaster>();
            blocker.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            // A clickable blocker runs onClick and then destroys itself. A blocker that is not
            // clickable is returned for the caller to destroy.
            if (isClickable)
            {
                blocker.AddComponent<Button>().onClick.AddListener(() =>
                {
                    if (onClick != null)
                        onClick();

                    if (null != blocker)
                        Destroy(blocker);
                });
            }
            return blocker;
        }

        /// <summary>
        /// Finds a point by shifting the transform's world position by (0.5 - pivot) times a size.
        /// That size is the rect size offset by half the screen and put through
        /// Camera.main.ScreenToWorldPoint. With pivot (0, 1), x moves by +0.5 of that size and y by
        /// -0.5.
        /// </summary>
        public Vector3 GetPovitPosition(Transform trans)
        {
            Vector2 vector2 = trans.GetComponent<RectTransform>().pivot;
            Vector2 vector = trans.GetComponent<RectTransform>().rect.size;
            vector = Camera.main.ScreenToWorldPoint(vector + new Vector2(Screen.width / 2, Screen.height / 2));
            float x = (0.5f - vector2.x) * vector.x + trans.position.x;
            float y = (0.5f - vector2.y) * vector.y + trans.position.y;
            return new Vector3(x, y, 0);
        }

        public string LoadJsonFile(string strFileName)
        {
            try
            {
                // Reads <persistentDataPath>/<strFileName>.json. For "config", that is
                // persistentDataPath + "/config.json".
                System.IO.FileInfo t = new System.IO.FileInfo("" + Application.persistentDataPath + "/" + strFileName + ".json");
                Debug.Log("file path : " + Application.persistentDataPath + "/" + strFileName + ".json");
                if (t.Exists)
                {
                    System.IO.StreamReader str = t.OpenText();
                    string content = str.ReadToEnd();
                    str.Close();
                    str.Dispose();
                    // Tabs and line feeds are stripped, but carriage returns are kept. A missing
                    // file or any read error returns null.
                    content = content.Replace("\t", "");
                    content = content.Replace("\n", "");
                    Debug.Log(content);
                    return content;
                }
                else
                {
                    Debug.Log("文件不存在");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return null;
        }

        /// <summary>
        /// 确认按钮点击事件
        /// </summary>
        public void OnClick_Confirm(int type)
        {
            // Collects the chosen seats and clears each seat's selection in the same pass. The id
            // returned by ClearChoose is matched against userid in the room member list, and its
            // position in that list is what gets sent.
            Transform confirm = bottom.Find("ButtonConfirm");
            List<int> chullist = new List<int>();
            foreach (Transform item in playerRoot)
            {
                int id = item.GetComponent<Avalon_PlayerItemControl>().ClearChoose();
                int index = NetManager.Instance().userData.roomMemberDataList.FindIndex(p => p.userid == id);
                if (index != -1)
                {
                    chullist.Add(index);
                }
            }
            // Hidden before sending, so a second click cannot send the same choice twice.
            confirm.gameObject.SetActive(false);
            Debug.Log("选人确认");
            // Type 1 comes from LeaderChooseMember and sends the team. Any other value, which
            // ShowAssassin passes as 2, sends the assassination choice.
            if (type == 1)
            {
                NetManager.Instance().netSendMsg.avalon.SendTEAMMAKE(chullist);
            }
            else
            {
                NetManager.Instance().netSendMsg.avalon.SendKILLMEILINRESULT(chullist);
            }
        }

        /// <summary>
        /// 发送下一通知
        /// </summary>
        public void OnClick_Test()
        {
            // Sends the speak-over message with no checks on whose turn it is.
            NetManager.Instance().netSendMsg.avalon.SendOVERSPEAK();
        }

        private void OnClick_Return()
        {
            // Resets Dominion_Data and hides this root before leaving. Only spectators send a
            // leave-room request, and runMode is then put back to Online for the next game.
            Dominion_Data.Instance().ResetData();
            gameObject.SetActive(false);
            NetManager.Instance().userData.bIsPlaying = false;
            if (Avalon_Data.Instance().runMode == RunMode.Watch)
            {
                NetManager.Instance().RequestLeaveRoom();
            }
            Avalon_Data.Instance().runMode = RunMode.Online;
            CommonFunc.FinishGame();
        }

        public void OnClick_HideGuide()
        {
            // Destroys the guide instead of hiding it. A second call would fail, because the Find
            // would return null.
            Destroy(transform.Find("Guide").gameObject);
        }

        public void OnClick_Chat()
        {
            CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
        }

        public void OnClick_Explain()
        {
            explain.gameObject.SetActive(true);
        }

        public void OnClick_CloseExplain()
        {
            explain.gameObject.SetActive(false);
        }

        #region 游戏内赠送礼物
        /// <summary>
        /// 赠送礼物
        /// </summary>
        public void StartAvalonSendGiftAnim(ReceiveGiftData receiveGiftData)
        {
            // Does nothing if the gift dialog is not in this screen. Otherwise the animation
            // starts from the button the user last clicked in that dialog.
            Transform tranGiftDlg = this.transform.Find("ImageGift");
            if (tranGiftDlg == null)
            {
                return;
            }
            GiftDlg giftDlg = tranGiftDlg.GetComponent<GiftDlg>();
            // The path is built from btn_click_index. For index 2, it is
            // "BoomGiftInfo/ImageGiftInfos/Gift2/Button2". The local variable named transform
            // hides the component's own transform inside this method.
            Transform transform = tranGiftDlg.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift"+ giftDlg.btn_click_index + "/Button"+ giftDlg.btn_click_index).transform;
            // The target's index in the room member list is used directly as a playerRoot child
            // index, so the list order must match the seat order.
            int userIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            GiftAnimUtil.Instance().PlaySendGiftAnim(transform.position, playerRoot.GetChild(userIndex).Find("ButtonSkin").position, receiveGiftData.giftid);
        }

        /// <summary>
        /// 获得礼物
        /// </summary>
        public void PlayAvalonGiftAnim(ReceiveGiftData receiveGiftData)
        {
            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            int dataIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.userid);
            // A sender who is not in the room list, such as a spectator, animates in from the
            // screen's top-right corner instead of from a seat.
            Vector3 v3 = dataIndex == -1 ? new Vector3(Screen.width, Screen.height, 0) : playerRoot.GetChild(dataIndex).Find("ButtonSkin").position;
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(v3, playerRoot.GetChild(targetIndex).Find("ButtonSkin").position, receiveGiftData.giftid);       
        }
        #endregion

        private void OnDestroy()
        {
            // Clears the static flag so the next instance of this screen runs InitGameMode again.
            gameModeInited = false;
        }
    }
}
