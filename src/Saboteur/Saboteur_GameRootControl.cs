/*
 * Mirrors game state from Saboteur_GameData and NetManager onto the board screen: player seats,
 * maze tiles, hand cards, counters and round badges. It also plays DOTween animations for every
 * move the server reports. RecvAction is the main path for a played card: it updates the data
 * model first, then runs one of the Anim* helpers, and each handled action ends by refreshing the
 * card-stack counter and, for the local player, AnimGetCard before the caller's callback runs.
 * Seat numbers, maze positions and hand-card indices are used directly as child indices under
 * playerRoot, mazeRoot and handCardRoot, so those hierarchies must follow the order of the data
 * lists. The turn countdown and the turn-frame animation run as coroutines, and each keeps one
 * handle so that starting it again first stops the previous run. A static flag records whether the
 * run mode has been set up; OnDestroy clears it so the next instance of the screen sets the mode
 * up again.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// 游戏按钮目录
    /// </summary>
    public class Saboteur_GameRootControl : MonoBehaviour
    {
        /// <summary>
        /// Cached component, filled lazily by Instance() from the scene.
        /// </summary>
        private static Saboteur_GameRootControl instance;
        /// <summary>
        /// Returns the cached component, or on first use finds it on "Canvas/GameRoot". If that
        /// object is not in the scene it returns null and searches again on the next call.
        /// </summary>
        public static Saboteur_GameRootControl Instance()
        {
            if (instance == null)
                if (GameObject.Find("Canvas/GameRoot"))
                    instance = GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GameRootControl>();

            return instance;
        }

        #region MODE

        /// <summary>
        /// Static, so it outlives a single instance. InitGameMode sets it true and OnDestroy clears
        /// it, and Awake skips mode setup while it is true.
        /// </summary>
        public static bool gameModeInited = false;

        #endregion

        #region UI

        /// <summary>
        /// Scene references set in the inspector. Methods look up named children under them (for
        /// example "ButtonReturn" under top and "ImageRoundBg" under bottom), so renaming those
        /// children breaks the lookups.
        /// </summary>
        public Transform top;
        public Transform bottom;
        public Transform textRoundTime;
        /// <summary>
        /// Tens digit of the card-stack counter; ImageCardCountOne holds the ones digit. Both are
        /// drawn from numbers by UpdateCardStackCount.
        /// </summary>
        public Transform ImageCardCountTen;
        public Transform ImageCardCountOne;
        /// <summary>
        /// Each child is one seat. Child i is paired with PlayerDataList[i] and, in most methods,
        /// with room member i.
        /// </summary>
        public Transform playerRoot;
        /// <summary>
        /// Each child is one board position. Its sibling index, as a string, is the key used in
        /// mapInfo, and as an int it is the posindex of action messages.
        /// </summary>
        public Transform mazeRoot;
        /// <summary>
        /// Children are the local hand cards in hand-list order; action messages pick the played
        /// card by its cardindex among these children.
        /// </summary>
        public Transform handCardRoot;
        public Transform mazeConfirm;
        public Transform repairConfirm;
        /// <summary>
        /// Parent for temporary objects that fly across the board during animations.
        /// </summary>
        public Transform animRoot;
        public Transform explainRoot;

        /// <summary>
        /// Awake replaces whatever the inspector set with the Saboteur_GVoiceControl found on this
        /// same object.
        /// </summary>
        public Saboteur_GVoiceControl gvoiceCtrl;
        public Saboteur_GameGuide gameGuide;

        #endregion

        #region SOURCES
        [Space]
        public Sprite[] imageNumBgs;
        public Sprite[] playerRoles;
        /// <summary>
        /// Indexed by broken tool type minus one, so type 1 uses sprite 0.
        /// </summary>
        public Sprite[] brokenTags;
        /// <summary>
        /// Indexed by the absolute card id; a negative id in map data means the tile is drawn
        /// turned 180 degrees.
        /// </summary>
        public Sprite[] tileCards;
        /// <summary>
        /// Index 0 is the blank tile sprite and index 1 the highlight for a position the player may
        /// choose.
        /// </summary>
        public Sprite[] tileUtils;
        /// <summary>
        /// Index 0 and 1 are the two role faces dealt at round start; UpdateRole shows index 2 on
        /// seats whose role is hidden.
        /// </summary>
        public Sprite[] roles;
        /// <summary>
        /// Digit sprites, indexed by a single decimal digit of the card-stack count.
        /// </summary>
        public Sprite[] numbers;
        /// <summary>
        /// Round number badges, indexed by bigRound; roundTitles uses the same index for the large
        /// round title.
        /// </summary>
        public Sprite[] roundNums;
        public Sprite[] roundTitles;
        /// <summary>
        /// Frames cycled by IPlayAnim on the current player's "ImageTurn" image.
        /// </summary>
        public Sprite[] TurnFrameAnimSprites;

        [Space]
        public List<GameObject> cardPrefabs;
        /// <summary>
        /// Effect shown on a maze position when another player peeks at it.
        /// </summary>
        public GameObject peekPrefab;
        /// <summary>
        /// Template for the role-deal animation. It needs at least one more child than the player
        /// count, and each child has "ImageFront" and "ImageBack".
        /// </summary>
        public GameObject chooseRoot;
        /// <summary>
        /// Template for the big-round title that AnimUpdateBigRound flies into the round badge.
        /// </summary>
        public GameObject roundTitle;

        [Space]
        public Material burnMat;
        #endregion

        #region DATASOURCES

        /// <summary>
        /// Handle to the running CountDown coroutine, kept so a restart or StopCountDown can end
        /// it.
        /// </summary>
        Coroutine iCountDown;
        /// <summary>
        /// Seconds left on the turn timer. CountDown reduces it each frame; StartCountDown can
        /// overwrite it directly for a running countdown.
        /// </summary>
        float lastTime = 0;

        #endregion

        void Awake()
        {
            // When CommonFunc.IsiPhoneX() is true, a sizeDelta of (0, -120) makes this rect 120
            // units shorter than its anchor span, with full width kept.
            if (CommonFunc.IsiPhoneX())
            {
                this.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -120);
            }
            if (!gameModeInited)
            {
                // If the local user is not among the room members, an Online run becomes Watch so
                // this client spectates; other run modes are left as they are.
                if (NetManager.Instance().userData.roomMemberDataList.FindIndex(p => p.userid == NetManager.Instance().userData.userid) == -1)
                {
                    if (Saboteur_GameData.Instance().runMode == RunMode.Online)
                    {
                        Saboteur_GameData.Instance().runMode = RunMode.Watch;
                    }
                }
                InitGameMode();
            }
            // The audio helper is fetched after mode setup; InitGameMode does not use it.
            gvoiceCtrl = transform.GetComponent<Saboteur_GVoiceControl>();
        }

        /// <summary>
        /// Watch mode shows the return button and every other mode hides it; both paths set
        /// gameModeInited.
        /// </summary>
        public void InitGameMode()
        {
            if (Saboteur_GameData.Instance().runMode == RunMode.Watch)
            {
                top.Find("ButtonReturn").gameObject.SetActive(true);
                gameModeInited = true;
            }
            else
            {
                top.Find("ButtonReturn").gameObject.SetActive(false);
                gameModeInited = true;
                // In non-watch modes, the "ModGuide" PlayerPrefs key is written as 1 on the first
                // run. Later runs return early, and since nothing follows, both branches end the
                // same apart from that write.
                if (PlayerPrefs.HasKey("ModGuide") && PlayerPrefs.GetInt("ModGuide") == 1)
                {
                    return;
                }
                else
                {
                    PlayerPrefs.SetInt("ModGuide", 1);
                }
            }
        }

        void Start()
        {

        }

        /// <summary>
        /// Clears the static flag so the next instance of this screen runs mode setup again in
        /// Awake.
        /// </summary>
        private void OnDestroy()
        {
            gameModeInited = false;
        }

        #region ANIMATION

        /// <summary>
        /// Flies a gift from the button the local user clicked in the "ImageGift" panel to the
        /// receiver's seat. Does nothing if that panel is missing.
        /// </summary>
        public void StartSendGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Transform transfomGiftInfo = transform.Find("ImageGift");
            if (transfomGiftInfo == null)
                return;
            GiftDlg giftDlgScript = transfomGiftInfo.GetComponent<GiftDlg>();
            // The button path is built from GiftDlg.btn_click_index; index 2 gives
            // "BoomGiftInfo/ImageGiftInfos/Gift2/Button2".
            Transform giftBtn = transfomGiftInfo.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftDlgScript.btn_click_index.ToString() + "/Button" + giftDlgScript.btn_click_index.ToString()).transform;
            // The room-member index of the receiver is used as the seat child index under
            // playerRoot.
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            GiftAnimUtil.Instance().PlaySendGiftAnim(giftBtn.position, this.playerRoot.GetChild(index).position, receiveGiftData.giftid);
        }

        /// <summary>
        /// Plays the receive animation between two seats looked up by room-member index.
        /// </summary>
        public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
        {
            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            int senderIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.userid);

            // A sender who is not a room member (index -1) starts from the top-right screen corner
            // (Screen.width, Screen.height) instead of a seat.
            Vector3 from = senderIndex == -1 ? new Vector3(Screen.width, Screen.height, 0) : this.playerRoot.GetChild(senderIndex).position;
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(from, this.playerRoot.GetChild(targetIndex).position, receiveGiftData.giftid);
        }

        #endregion

        /// <summary>
        /// Splits the stack count into two digit sprites: 27 shows numbers[2] and numbers[7], and 5
        /// shows numbers[0] and numbers[5].
        /// </summary>
        internal void UpdateCardStackCount()
        {
            int cardCount = Saboteur_GameData.Instance().cardStackCount;
            ImageCardCountTen.GetComponent<Image>().sprite = numbers[cardCount / 10];
            ImageCardCountOne.GetComponent<Image>().sprite = numbers[cardCount % 10];
        }

        /// <summary>
        /// Stops the timer, zeroes the remaining time and blanks the label, so a later
        /// StartCountDown with the sentinel id has nothing to adjust.
        /// </summary>
        public void StopCountDown()
        {
            if (iCountDown != null)
                StopCoroutine(iCountDown);
            lastTime = 0;
            textRoundTime.GetComponent<Text>().text = string.Empty;
        }

        /// <summary>
        /// Writes each total score into seat i's "TextScores". playerScoresList is read at the same
        /// index as PlayerDataList, so both must be in seat order and playerScoresList at least as
        /// long.
        /// </summary>
        internal void UpdatePlayerScores()
        {
            for (int i = 0; i < Saboteur_GameData.Instance().PlayerDataList.Count; i++)
            {
                int score = Saboteur_GameData.Instance().playerScoresList[i].score;
                playerRoot.GetChild(i).Find("TextScores").GetComponent<Text>().text = score.ToString();
            }
        }

        /// <summary>
        /// User id -1000 acts as a sentinel: only lastTime is overwritten, so a running countdown
        /// continues from the new value without a restart. With no countdown running, nothing
        /// visible changes.
        /// </summary>
        public void StartCountDown(int timenum, int userid)
        {
            if (userid == -1000)
            {
                lastTime = timenum;
                return;
            }
            if (iCountDown != null)
                StopCoroutine(iCountDown);
            // Any earlier countdown is stopped and its time cleared before the new value is shown.
            lastTime = 0f;
            Text txt = textRoundTime.GetComponent<Text>();
            if (timenum == 0)
            {
                // A zero duration clears the label and starts no coroutine.
                txt.text = null;
                return;
            }
            else
            {
                txt.text = timenum.ToString();
                // Whether the turn belongs to the local user is computed from the user id and
                // passed to the coroutine.
                bool self = userid == NetManager.Instance().userData.userid;
                iCountDown = StartCoroutine(CountDown(timenum, txt, self));
            }
        }

        /// <summary>
        /// Counts lastTime down by Time.deltaTime each frame and shows its ceiling, so 9.3 seconds
        /// left shows "10". The loop ends once lastTime reaches zero or below.
        /// </summary>
        IEnumerator CountDown(int timenum, Text text, bool self)
        {
            lastTime = timenum;
            while (lastTime > 0)
            {
                yield return null;
                // Fires on the one frame where the time is about to cross 10 seconds. With
                // lastTime 10.01 and a delta of 0.02, 10.01 >= 10 and 9.99 <= 10, so Left10S
                // plays; on the next frame lastTime is below 10 and the test fails. The 5-second
                // cue works the same way.
                if (lastTime >= 10 && lastTime - Time.deltaTime <= 10)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.Left10S, null);
                }
                if (lastTime >= 5 && lastTime - Time.deltaTime <= 5)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.Left5S, null);
                }
                lastTime -= Time.deltaTime;
                // On the last frame lastTime is a small negative number, and its ceiling shows
                // "0".
                text.text = Mathf.CeilToInt(lastTime).ToString();
            }
            yield break;
        }

        /// <summary>
        /// Turns clicks on or off for everything under this root through its CanvasGroup, writing
        /// only when the value changes.
        /// </summary>
        public void ActiveInput(bool v)
        {
            if (transform.GetComponent<CanvasGroup>().blocksRaycasts != v)
                transform.GetComponent<CanvasGroup>().blocksRaycasts = v;
        }

        /// <summary>
        /// Shows or hides each seat's speaking icon from room member i, matched by list position.
        /// Seats beyond the member count are left unchanged.
        /// </summary>
        internal void RefreshSpeakerStatus()
        {
            List<RoomMemberData> memberDataList = NetManager.Instance().userData.roomMemberDataList;
            Transform playerRoot = this.playerRoot;
            Transform speakTrans = null;
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                speakTrans = playerRoot.GetChild(i).Find("ImageSpeak");
                if (i < memberDataList.Count)
                {
                    if (memberDataList[i].speakStatus != speakTrans.gameObject.activeSelf)
                    {
                        speakTrans.gameObject.SetActive(memberDataList[i].speakStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Matches members to seats by seatNum rather than list position, but loops only up to the
        /// member count. With two members seated at 0 and 2, only seat 0 is updated, because no
        /// member has seatNum 1 and seat 2 is never reached.
        /// </summary>
        internal void RefreshOffline()
        {
            List<RoomMemberData> memberDataList = NetManager.Instance().userData.roomMemberDataList;
            if (memberDataList == null || memberDataList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < memberDataList.Count; i++)
            {
                Transform targetImage = this.playerRoot.GetChild(i).Find("OfflineImage");
                RoomMemberData memberData = memberDataList.Find(m => m.seatNum == i);
                if (memberData != null)
                {
                    bool offLine = memberData.offLine;
                    targetImage.gameObject.SetActive(offLine);
                }
            }
        }

        /// <summary>
        /// Shows one seat per player in PlayerDataList and hides the rest, then fills avatar,
        /// offline mark, VIP mark, name and broken-tool tags.
        /// </summary>
        internal void UpdatePlayerUI()
        {
            List<PlayerData> playerDataList = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                var playerTrans = playerRoot.GetChild(i);
                if (i >= playerDataList.Count)
                {
                    playerTrans.gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    playerTrans.gameObject.SetActive(true);
                }
                Debug.Log("playerindex : " + i.ToString());
                PlayerData playerData = playerDataList[i];
                // The avatar is loaded asynchronously by the seat's AsyncImageDownload into its
                // "ImageAvatar" image.
                playerTrans.GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.iconUrl, playerTrans.Find("ImageAvatar").GetComponent<Image>());
                playerTrans.Find("OfflineImage").gameObject.SetActive(playerData.offLine);
                playerTrans.Find("ImageVIP").gameObject.SetActive(playerData.isvip);
                playerTrans.Find("TextName").GetComponent<Text>().text = playerData.nickName;
                // UpdateBrokenTag reads PlayerDataList at the same index, which keeps seat and
                // player aligned.
                UpdateBrokenTag(i);
                // Only the local user's seat gets the highlighted number background; other seats
                // keep their current sprite.
                if (playerData.userid == NetManager.Instance().userData.userid)
                    playerTrans.Find("ImageNumBg").GetComponent<Image>().sprite = imageNumBgs[1];
            }
        }

        /// <summary>
        /// Makes every player's role image visible but shows the real role only on seat myIndex;
        /// all other seats get roles[2].
        /// </summary>
        public void UpdateRole()
        {
            Debug.Log("myIndex : " + Saboteur_GameData.Instance().myIndex.ToString());
            List<PlayerData> playerDataList = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < playerDataList.Count; i++)
            {
                playerRoot.GetChild(i).Find("ImageRole").gameObject.SetActive(true);
                if (i == Saboteur_GameData.Instance().myIndex)
                {
                    int role = playerDataList[i].role;
                    playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite = roles[role];
                }
                else
                    playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite = roles[2];
            }
        }

        /// <summary>
        /// Reveals every player's real role, stops the turn-frame animation, then plays the
        /// end-of-game score gains.
        /// </summary>
        public void UpdateAllRole(List<int> playerScore,Action callback)
        {
            List<PlayerData> playerDataList = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < playerDataList.Count; i++)
            {
                playerRoot.GetChild(i).Find("ImageRole").gameObject.SetActive(true);
                int role = playerDataList[i].role;
                playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite = roles[role];
            }
            StopAnim();
            StartCoroutine(IGameEnd(playerScore, callback));
        }

        /// <summary>
        /// Waits 1.5 s, then for each player shows "+gain" rising 40 units while fading out over 1
        /// s, one player every 1.5 s. The callback runs after 1.5 s times (players + 1), which is
        /// 7.5 s for four players.
        /// </summary>
        IEnumerator IGameEnd(List<int> playerScore,Action callback)
        {
            List<PlayerData> playerDataList = Saboteur_GameData.Instance().PlayerDataList;
            var wait = new WaitForSeconds(1.5f);
            yield return wait;
            for (int i = 0; i < Saboteur_GameData.Instance().PlayerDataList.Count; i++)
            {
                // playerScore holds one gain per player in seat order; a shorter list makes this
                // index fail.
                int score = playerScore[i];
                var scoreTrans = playerRoot.GetChild(i).Find("TextScore");
                scoreTrans.GetComponent<Text>().text = "+"+score.ToString();
                scoreTrans.gameObject.SetActive(true);
                // The original position and colour are saved so the floating label can be restored
                // and reused.
                Vector3 pos = scoreTrans.localPosition;
                Color col = scoreTrans.GetComponent<Text>().color;
                Sequence s = DOTween.Sequence();
                s.Append(scoreTrans.GetComponent<Text>().DOFade(0, 1));
                s.Join(scoreTrans.DOLocalMove(scoreTrans.localPosition + Vector3.up * 40, 1));
                // The 1 s tween ends inside the 1.5 s wait, before the loop advances i, and this
                // handler reads i to find the seat whose total it refreshes.
                s.OnComplete(() =>
                {
                    var totalScore = Saboteur_GameData.Instance().playerScoresList[i].score;
                    playerRoot.GetChild(i).Find("TextScores").GetComponent<Text>().text = totalScore.ToString();
                    scoreTrans.GetComponent<Text>().color = col;
                    scoreTrans.gameObject.SetActive(false);
                    scoreTrans.localPosition = pos;
                });
                yield return wait;
            }
            callback?.Invoke();
        }

        /// <summary>
        /// Shows "ImageTurn" only on the seat at playerIndex and starts its frame animation there;
        /// inactive seats are skipped.
        /// </summary>
        public void UpdataTurn(int playerIndex)
        {
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                var target = playerRoot.GetChild(i);
                if (target.gameObject.activeSelf)
                {
                    var turn = target.Find("ImageTurn");
                    if (i == playerIndex)
                    {
                        turn.gameObject.SetActive(true);
                        PlayAnim(turn);
                    }
                    else
                    {
                        turn.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Handle to the one running turn-frame coroutine. PlayAnim stops it before starting a new
        /// one, so only one seat animates at a time.
        /// </summary>
        Coroutine cor;
        public void PlayAnim(Transform animTrans)
        {
            if (cor != null) StopCoroutine(cor);
            cor = StartCoroutine(IPlayAnim(animTrans));
        }

        /// <summary>
        /// Stops the frame coroutine and hides the turn image on every seat, active or not.
        /// </summary>
        public void StopAnim()
        {
            if (cor != null)
                StopCoroutine(cor);
            for (int i = 0; i < playerRoot.childCount; i++)
                playerRoot.GetChild(i).Find("ImageTurn").gameObject.SetActive(false);
        }

        /// <summary>
        /// Swaps the sprite every 0.1 s until stopped. With 5 frames, count starts at 5 and the
        /// index is count % 4, so the indices run 1, 2, 3, 0, 1 and so on.
        /// </summary>
        IEnumerator IPlayAnim(Transform animTrans)
        {
            int count = TurnFrameAnimSprites.Length;
            Image image = animTrans.GetComponent<Image>();
            var wait = new WaitForSeconds(0.1f);
            while (true)
            {
                image.sprite = TurnFrameAnimSprites[count % (TurnFrameAnimSprites.Length - 1)];
                count++;
                yield return wait;
            }
        }

        /// <summary>
        /// Rebuilds every maze position from mapInfo. A present entry draws tileCards at its
        /// absolute value and is turned 180 degrees when negative; an absent position is reset to
        /// blank. For example, entry "12" with value -7 shows tileCards[7] upside down on child 12.
        /// </summary>
        internal void UpdateMaze()
        {
            Dictionary<string, int> mapInfoDict = Saboteur_GameData.Instance().mapInfo;
            foreach (Transform maze in mazeRoot)
            {
                var tileCardImg = maze.Find("ImageCard");
                string index = maze.GetSiblingIndex().ToString();
                if (mapInfoDict.ContainsKey(index))
                {
                    //如果地图上有该卡牌
                    tileCardImg.GetComponent<Image>().sprite = tileCards[Mathf.Abs(mapInfoDict[index])];
                    if (mapInfoDict[index] < 0)
                    {
                        tileCardImg.localRotation = Quaternion.Euler(0f, 0f, 180f);
                    }
                    tileCardImg.gameObject.SetActive(true);
                }
                else
                {
                    ResetTile(tileCardImg);
                }
            }
        }

        /// <summary>
        /// Draws one card on one position with the same sign rule as UpdateMaze. A non-negative id
        /// leaves the tile's current rotation as it is.
        /// </summary>
        internal void UpdataOneTile(int posIndex, int cardId)
        {
            var tileCardImg = mazeRoot.GetChild(posIndex).Find("ImageCard");
            tileCardImg.GetComponent<Image>().sprite = tileCards[Mathf.Abs(cardId)];
            if (cardId < 0)
            {
                tileCardImg.localRotation = Quaternion.Euler(0f, 0f, 180f);
            }
            tileCardImg.gameObject.SetActive(true);
        }

        /// <summary>
        /// Highlights a position the player may choose and stores the callback on its
        /// Saboteur_PosAchor, so clicking that position reports back. ResetAvaliableTile undoes
        /// both.
        /// </summary>
        internal void ShowAvaliableTile(int posIndex, Action<int> callback)
        {
            var tileCardImg = mazeRoot.GetChild(posIndex).Find("ImageAvaliable");
            tileCardImg.GetComponent<Image>().sprite = tileUtils[1];
            tileCardImg.gameObject.SetActive(true);
            mazeRoot.GetChild(posIndex).GetComponent<Saboteur_PosAchor>().OnClickCallback = callback;
        }

        /// <summary>
        /// For each active highlight, restores the blank sprite, hides it and clears the position's
        /// click callback.
        /// </summary>
        internal void ResetAvaliableTile()
        {
            foreach (Transform maze in mazeRoot)
            {
                var tileAvaliabeImg = maze.Find("ImageAvaliable");
                if (tileAvaliabeImg.gameObject.activeSelf)
                {
                    if (tileAvaliabeImg.GetComponent<Image>().sprite = tileUtils[1])
                    {
                        tileAvaliabeImg.GetComponent<Image>().sprite = tileUtils[0];
                        tileAvaliabeImg.gameObject.SetActive(false);
                        maze.GetComponent<Saboteur_PosAchor>().OnClickCallback = null;
                    }
                }
            }
        }

        /// <summary>
        /// Frames a seat as a valid target and stores the callback on its Saboteur_PlayerItem so a
        /// click reports the choice.
        /// </summary>
        internal void ShowAvaliablePlayer(int playerIndex, Action<int> callback)
        {
            playerRoot.GetChild(playerIndex).Find("ImageFrame").gameObject.SetActive(true);
            playerRoot.GetChild(playerIndex).GetComponent<Saboteur_PlayerItem>().OnClickCallback = callback;
        }

        /// <summary>
        /// Clears the target frame and click callback on every seat, hidden ones included.
        /// </summary>
        internal void ResetAvaliablePlayer()
        {
            foreach (Transform player in playerRoot)
            {
                player.Find("ImageFrame").gameObject.SetActive(false);
                player.GetComponent<Saboteur_PlayerItem>().OnClickCallback = null;
            }
        }

        /// <summary>
        /// Destroy only takes effect at the end of the frame, so the children are also detached to
        /// make childCount drop to zero at once for code running in the same frame.
        /// </summary>
        internal void ResetHandCard()
        {
            for (int i = 0; i < handCardRoot.childCount; i++)
            {
                Destroy(handCardRoot.GetChild(i).gameObject);
            }
            handCardRoot.DetachChildren();
        }

        /// <summary>
        /// Rebuilds the local hand from data. Watch mode has no hand and returns; Tutorial reads
        /// the player whose userid is -1, and other modes read the local user's player.
        /// </summary>
        internal void UpdateHandCard()
        {
            if (Saboteur_GameData.Instance().runMode == RunMode.Watch)
            {
                return;
            }
            List<int> handCardList = Saboteur_GameData.Instance().runMode == RunMode.Tutorial ? Saboteur_GameData.Instance().PlayerDataList.Find(d => d.userid == -1).handCardList : Saboteur_GameData.Instance().PlayerDataList.Find(d => d.userid == NetManager.Instance().userData.userid).handCardList;

            if (handCardList == null)
                return;
            //删除旧卡牌
            for (int i = 0; i < handCardRoot.childCount; i++)
            {
                Destroy(handCardRoot.GetChild(i).gameObject);
            }
            handCardRoot.DetachChildren();
            // Up to three cards use one row. Four or more start at the upper row, which holds the
            // first three cards.
            Vector3 FIRST_POSTION;
            if (handCardList.Count < 4)
                FIRST_POSTION = HandCardInfos.ONE_LINE_FIRST_POSTION;
            else
                FIRST_POSTION = HandCardInfos.TWO_LINE_UP_FIRST_POSTION;
            for (var i = 0; i < handCardList.Count; i++)
            {
                string prefabName = "card" + handCardList[i];
                // The prefab is found by name, so every card id in the hand needs a matching
                // "card" prefab.
                GameObject card = Instantiate(cardPrefabs.Find(pref => pref.name == prefabName));
                card.name = prefabName;
                card.transform.SetParent(handCardRoot);
                card.transform.localScale = Vector3.one;
                Vector3 pos;
                // Let S be card width plus spacing. One card sits at row start + S, the middle of
                // three slots; two cards sit at 0.5S and 1.5S; three or more fill 0, S and 2S, and
                // the rest continue from the lower row start. Five cards give upper slots 0, S, 2S
                // and lower slots 0, S.
                if (handCardList.Count == 1)
                {
                    pos = FIRST_POSTION + Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else if (handCardList.Count == 2)
                {
                    pos = FIRST_POSTION + (i + 0.5f) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else
                {
                    if (i < 3)
                        pos = FIRST_POSTION + i * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                    else
                        pos = HandCardInfos.TWO_LINE_DOWN_FIRST_POSTION + (i - 3) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                card.transform.localPosition = pos;
                // The id is stored on the card so playing it can report which card was used.
                card.GetComponent<Saboteur_Card>().cardId = handCardList[i];
            }
        }

        /// <summary>
        /// Returns a position to empty: blank sprite, hidden, and no rotation, so a later upright
        /// draw is not left upside down.
        /// </summary>
        public void ResetTile(Transform tileImageTrans)
        {
            tileImageTrans.GetComponent<Image>().sprite = tileUtils[0];
            tileImageTrans.gameObject.SetActive(false);
            tileImageTrans.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Each seat has four tag slots, "ImageTag0" to "ImageTag3". Slot i shows the i-th broken
        /// tool, so [2, 1] fills slots 0 and 1 with brokenTags[1] and brokenTags[0] and hides slots
        /// 2 and 3. Entries past the fourth are not shown.
        /// </summary>
        public void UpdateBrokenTag(int index)
        {
            Transform playerTrans = playerRoot.GetChild(index);
            PlayerData playerData = Saboteur_GameData.Instance().PlayerDataList[index];
            for (int i = 0; i < 4; i++)
            {
                var targetImage = playerTrans.Find(string.Format("ImageTag{0}", i));
                if (i < playerData.brokenToolList.Count)
                {
                    targetImage.gameObject.SetActive(true);
                    targetImage.GetComponent<Image>().sprite = brokenTags[playerData.brokenToolList[i] - 1];
                }
                else
                    targetImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the role image on one seat.
        /// </summary>
        public void ResetRole(int index)
        {
            playerRoot.GetChild(index).Find("ImageRole").gameObject.SetActive(false);
        }

        /// <summary>
        /// Spawns the round title over the board, fades it in over 1 s, holds 1 s, then flies it to
        /// the round badge while shrinking to 0.2 over 1 s. After those 3 s it removes the title,
        /// draws the badge and runs the callback.
        /// </summary>
        public void AnimUpdateBigRound(int bigRound, Action callback)
        {
            var title = Instantiate(this.roundTitle, this.animRoot, false);
            title.transform.localScale = Vector3.one;
            title.GetComponent<Image>().sprite = roundTitles[bigRound];
            var sequence = DOTween.Sequence();
            //计算出目标位置以后显示文字
            sequence.Append(title.transform.GetComponent<Image>().DOFade(1, 1f));
            sequence.AppendInterval(1);
            sequence.Append(title.transform.DOMove(this.bottom.Find("ImageRoundBg").position, 1));
            sequence.Join(title.transform.DOScale(Vector3.one * 0.2f, 1));
            sequence.OnComplete(() =>
            {
                Destroy(title);
                UpdateBigRound(bigRound);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Shows the round badge and its number sprite for bigRound without animation.
        /// </summary>
        public void UpdateBigRound(int bigRound)
        {
            bottom.Find("ImageRoundBg").gameObject.SetActive(true);
            bottom.Find("ImageRound").gameObject.SetActive(true);
            bottom.Find("ImageRound").GetComponent<Image>().sprite = roundNums[bigRound];
        }

        /// <summary>
        /// Plays the turn-start sound and makes every current hand card clickable; EndTurn turns
        /// them all off again.
        /// </summary>
        public void StartTurn()
        {
            gvoiceCtrl.PlayProcessAudio(processAudioType.StartTurn, null);
            foreach (Transform card in handCardRoot)
            {
                card.GetComponent<Button>().interactable = true;
            }
        }

        public void EndTurn()
        {
            foreach (Transform card in handCardRoot)
            {
                card.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Applies one move sent by the server. Model data changes first, then an animation plays,
        /// and each handled case ends in callback either directly or after AnimGetCard. getcardid
        /// is the card the acting player draws afterwards; for the local player, 0 means nothing is
        /// drawn.
        /// </summary>
        public void RecvAction(JsonData data, Action callback)
        {
            int playerIndex = (int)data["playerindex"];
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                // "handcardlist" arrives as a JSON string inside the message, so it is parsed a
                // second time into a list of ids.
                var cards = JsonMapper.ToObject<List<int>>((string)data["handcardlist"]);
                Saboteur_GameData.Instance().myHandCardList = cards;
                // The same list instance is stored as myHandCardList and as the player's
                // handCardList.
                Saboteur_GameData.Instance().PlayerDataList[playerIndex].handCardList = cards;
                // For the local player, selection marks, seat frames, tile highlights and the
                // confirm and discard buttons are cleared before the animation.
                foreach (Transform card in handCardRoot)
                {
                    card.Find("Front/ImageSelect").gameObject.SetActive(false);
                }
                foreach (Transform avatar in playerRoot)
                {
                    avatar.Find("ImageFrame").gameObject.SetActive(false);
                }
                ResetAvaliableTile();
                mazeConfirm.gameObject.SetActive(false);
                repairConfirm.gameObject.SetActive(false);
                bottom.Find("ButtonRemove").gameObject.SetActive(false);
            }
            // The card-played sound plays for every action, before the type is checked.
            gvoiceCtrl.PlayClickAudio(clickAudioType.CardPlayOut, null);
            int getCardId = (int)data["getcardid"];
            int action = (int)data["action"];
            switch (action)
            {
                case (int)ActionType.PUT://放置消息
                    {
                        int cardId = (int)data["cardid"];
                        int posIndex = (int)data["posindex"];
                        int cardIndex = (int)data["cardindex"];
                        int rotate = (int)data["rotate"];    //1正0反
                        // The model is updated before the animation. Dictionary.Add throws if this
                        // position already has an entry.
                        Saboteur_GameData.Instance().mapInfo.Add(posIndex.ToString(), cardId);
                        AnimTileCard(playerIndex, cardId, cardIndex, posIndex, rotate, () =>
                        {
                            // rotate 1 negates the id, so cardId 7 becomes -7 and is drawn turned
                            // 180 degrees; rotate 0 keeps 7 upright.
                            UpdataOneTile(posIndex, cardId * (rotate == 0 ? 1 : -1));
                            UpdateCardStackCount();
                            if (playerIndex == Saboteur_GameData.Instance().myIndex)
                                AnimGetCard(getCardId, callback);
                            else
                                callback.Invoke();
                        });
                        break;
                    }
                // Removes the tile from the model, copies its image under animRoot at the same
                // world position, and blanks the real tile at once. The burn effect then plays on
                // the copy.
                case (int)ActionType.DESTORY://毁坏消息
                    {
                        int posIndex = (int)data["posindex"];
                        int cardIndex = (int)data["cardindex"];
                        Saboteur_GameData.Instance().mapInfo.Remove(posIndex.ToString());
                        var imageCard = mazeRoot.GetChild(posIndex).Find("ImageCard");
                        GameObject copyTrans = Instantiate(imageCard.gameObject, animRoot, true);
                        ResetTile(imageCard);
                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            // The local player's played card is destroyed at once, without flying
                            // to the board.
                            Destroy(handCardRoot.GetChild(cardIndex).gameObject);
                        }
                        AnimDestroyTile(copyTrans, () =>
                        {
                            UpdateCardStackCount();
                            if (playerIndex == Saboteur_GameData.Instance().myIndex)
                                AnimGetCard(getCardId, callback);
                            else
                                callback.Invoke();
                        });
                        break;
                    }
                // Records the position in the actor's peekList. Only the local player sees the
                // hidden card flip; others see a short effect on the position.
                case (int)ActionType.PEEK://看牌消息
                    {
                        int posIndex = (int)data["posindex"];
                        int peekCardId = (int)data["peekcardid"];
                        int cardIndex = (int)data["cardindex"];
                        Saboteur_GameData.Instance().PlayerDataList[playerIndex].peekList.Add(posIndex);
                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            Debug.Log(string.Format("{0}号位置的底牌是{1}", posIndex, peekCardId));
                            Destroy(handCardRoot.GetChild(cardIndex).gameObject);
                            gvoiceCtrl.PlayProcessAudio(processAudioType.Peek, null);
                            ShowPeekCard(posIndex, peekCardId, () =>
                            {
                                UpdateCardStackCount();
                                if (playerIndex == Saboteur_GameData.Instance().myIndex)
                                    AnimGetCard(getCardId, callback);
                                else
                                    callback.Invoke();
                            });
                        }
                        else
                        {
                            UpdateCardStackCount();
                            PeekSecondPerson(posIndex, null); ;
                            Debug.Log(string.Format("{0}号玩家偷看了{1}号位置的底牌", playerIndex, posIndex));
                            // For another player's peek, the callback runs at once without waiting
                            // for the 2 s effect to finish.
                            callback.Invoke();
                        }
                        break;
                    }
                case (int)ActionType.BROKE://破坏工具消息
                    {
                        int playerToIndex = (int)data["playertoindex"];
                        int brokeType = (int)data["broketype"];
                        int cardId = (int)data["cardid"];
                        int cardIndex = (int)data["cardindex"];
                        Debug.Log(string.Format("{0}号玩家破坏了{1}号玩家的{2}", playerIndex, playerToIndex, brokeType));
                        // The tool type is appended before the animation, and UpdateBrokenTag
                        // redraws the tags when the card arrives.
                        Saboteur_GameData.Instance().PlayerDataList[playerToIndex].brokenToolList.Add(brokeType);
                        AnimBroke(playerIndex, playerToIndex, cardId, cardIndex, brokeType, () =>
                        {
                            gvoiceCtrl.PlayProcessAudio(processAudioType.Broke, null);
                            UpdateBrokenTag(playerToIndex);
                            UpdateCardStackCount();
                            if (playerIndex == Saboteur_GameData.Instance().myIndex)
                                AnimGetCard(getCardId, callback);
                            else
                                callback.Invoke();
                        });
                        break;
                    }
                case (int)ActionType.REPAIR://修复工具消息
                    {
                        int playerToIndex = (int)data["playertoindex"];
                        int repairType = (int)data["repairtype"];
                        int cardId = (int)data["cardid"];
                        int cardIndex = (int)data["cardindex"];
                        Debug.Log(string.Format("{0}号玩家修复了{1}号玩家的{2}", playerIndex, playerToIndex, repairType));
                        // List.Remove drops only the first matching type and does nothing if the
                        // player has no such broken tool.
                        Saboteur_GameData.Instance().PlayerDataList[playerToIndex].brokenToolList.Remove(repairType);
                        AnimRepair(playerIndex, playerToIndex, cardId, cardIndex, repairType, () =>
                        {
                            gvoiceCtrl.PlayProcessAudio(processAudioType.Repair, null);
                            UpdateBrokenTag(playerToIndex);
                            UpdateCardStackCount();
                            if (playerIndex == Saboteur_GameData.Instance().myIndex)
                                this.AnimGetCard(getCardId, callback);
                            else
                                callback.Invoke();
                        });
                        break;
                    }
                // A discard: the card flies to the remove icon, and no board or tool data changes
                // here.
                case (int)ActionType.REMOVE://移除手牌消息
                    {
                        int cardIndex = (int)data["cardindex"];
                        Debug.Log(string.Format("{0}号玩家移除了手牌", playerIndex));
                        AnimRemove(playerIndex, cardIndex, () =>
                        {
                            UpdateCardStackCount();
                            if (playerIndex == Saboteur_GameData.Instance().myIndex)
                                this.AnimGetCard(getCardId, callback);
                            else
                                callback.Invoke();
                        });
                        break;
                    }
                // An unknown action type does nothing, and the callback is not invoked.
                default:
                    break;
            }
        }

        /// <summary>
        /// Its first argument is a maze position, not a hand index. The effect grows to twice its
        /// size and fades out over 2 s, then is destroyed.
        /// </summary>
        private void PeekSecondPerson(int cardIndex, Action callback)
        {
            var cardGo = Instantiate(peekPrefab, animRoot, false);
            cardGo.transform.position = this.mazeRoot.GetChild(cardIndex).transform.position;
            cardGo.transform.localScale = Vector3.one;
            var sequence = DOTween.Sequence();
            sequence.Append(cardGo.transform.DOScale(Vector3.one * 2, 2));
            sequence.Join(cardGo.transform.GetComponent<Image>().DOFade(0, 2));
            sequence.OnComplete(() =>
            {
                Destroy(cardGo);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// The local player's card is the hand object itself; another player's card is a 0.3-scale
        /// copy spawned on their seat. In 1 s the card moves 50 units above the target, grows to
        /// 1.2 and turns 180 times rotate degrees, then pauses 0.5 s and drops into place at 0.779
        /// scale in 0.5 s. The card is destroyed after these 2 s.
        /// </summary>
        private void AnimTileCard(int playerIndex, int cardId, int cardIndex, int posIndex, int rotate, Action callback)
        {
            GameObject card;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                card = this.handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                // The absolute id is used because the prefab names carry no sign.
                string cardName = "card" + Mathf.Abs(cardId);
                card = Instantiate(this.cardPrefabs.Find(c => c.name == cardName), this.playerRoot.GetChild(playerIndex), false);
                card.transform.localScale = Vector3.one * 0.3f;
            }
            // worldPositionStays keeps the card where it was while moving it under animRoot, so it
            // starts its flight from the hand or seat.
            card.transform.SetParent(animRoot, true);
            var sequence = DOTween.Sequence();
            float animInterval = 1f;//最大动画时长
            sequence.Append(card.transform.DOMove(this.mazeRoot.GetChild(posIndex).position + Vector3.up * 50, animInterval));
            sequence.Join(card.transform.DOScale(Vector3.one * 1.2f, animInterval));
            sequence.Join(card.transform.DORotate(Vector3.forward * 180 * rotate, animInterval).SetEase(Ease.OutExpo));
            sequence.AppendInterval(0.5f);
            sequence.Append(card.transform.DOMove(this.mazeRoot.GetChild(posIndex).position, animInterval / 2));
            sequence.Join(card.transform.DOScale(Vector3.one * 0.779f, animInterval / 2));
            sequence.OnComplete(() =>
            {
                Destroy(card);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Re-lays out the local hand after a move and fades in the drawn card. myHandCardList
        /// already includes that card because RecvAction replaced the list first. The callback runs
        /// after the slide, the fade and, when three cards remain, a final row move.
        /// </summary>
        private void AnimGetCard(int getCardId, Action callback)
        {

            var HandCardList = Saboteur_GameData.Instance().myHandCardList;
            Vector3 FIRST_POSTITION;
            if (HandCardList.Count < 4)
            {
                FIRST_POSTITION = HandCardInfos.ONE_LINE_FIRST_POSTION;
            }
            else
                FIRST_POSTITION = HandCardInfos.TWO_LINE_UP_FIRST_POSTION;
            // With getCardId 0 no card is created, but the hand is still re-laid out.
            if (getCardId != 0)
            {
                string prefabName = "card" + getCardId;
                var newGo = Instantiate(cardPrefabs.Find(pref => pref.name == prefabName));
                newGo.name = prefabName;
                newGo.transform.SetParent(handCardRoot);
                newGo.transform.localScale = Vector3.one;
                newGo.GetComponent<Saboteur_Card>().cardId = getCardId;

                // The new card goes to the slot of the last list entry: a three-card list puts it
                // at row start + 2S, and a five-card list at lower row start + S. It starts
                // transparent.
                if (HandCardList.Count < 4)
                    newGo.transform.position = FIRST_POSTITION + (HandCardList.Count - 1) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                else
                    newGo.transform.position = HandCardInfos.TWO_LINE_DOWN_FIRST_POSTION + (HandCardList.Count - 4) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                newGo.GetComponent<CanvasGroup>().alpha = 0f;
            }
            gvoiceCtrl.PlayProcessAudio(processAudioType.GetCard, null);
            var sequence = DOTween.Sequence();
            // Every child slides over 0.5 s to its slot, using the same slot rules as
            // UpdateHandCard but counted from the children present now.
            for (int i = 0; i < handCardRoot.childCount; i++)
            {
                Vector3 localPos;
                if (handCardRoot.childCount == 1)
                {
                    localPos = FIRST_POSTITION + Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else if (handCardRoot.childCount == 2)
                {
                    localPos = FIRST_POSTITION + (i + 0.5f) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else
                {
                    if (i < 3)
                        localPos = FIRST_POSTITION + i * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                    else
                        localPos = HandCardInfos.TWO_LINE_DOWN_FIRST_POSTION + (i - 3) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                sequence.Join(this.handCardRoot.GetChild(i).DOLocalMove(localPos, 0.5f));
            }
            sequence.OnComplete(() =>
            {
                // An empty hand skips the fade and finishes at once.
                if (this.handCardRoot.childCount == 0)
                {
                    callback?.Invoke();
                    return;
                }
                Action cb = () =>
                {
                    //移动位置
                    if (this.handCardRoot.childCount == 3)
                    {
                        Sequence s = DOTween.Sequence();
                        for (int i = 0; i < this.handCardRoot.childCount; i++)
                        {
                            s.Join(this.handCardRoot.GetChild(i).DOLocalMoveY(HandCardInfos.ONE_LINE_FIRST_POSTION.y, 0.5f));
                        }
                        s.OnComplete(() =>
                        {
                            callback?.Invoke();
                        });
                    }
                    else
                    {
                        callback?.Invoke();
                    }
                };
                var lastCard = this.handCardRoot.GetChild(this.handCardRoot.childCount - 1);
                // If the last card is already visible, as when nothing was drawn, the fade is
                // skipped.
                if (lastCard.GetComponent<CanvasGroup>().alpha == 1)
                {
                    cb?.Invoke();
                    return;
                }
                lastCard.GetComponent<CanvasGroup>().DOFade(1, 1).OnComplete(() =>
                {
                    cb?.Invoke();
                });
            });
        }

        /// <summary>
        /// Adds Saboteur_Destroy if absent, gives the copy the burn material and initializes it.
        /// The copy then moves linearly to the animRoot origin while doubling in size over 2 s.
        /// </summary>
        private void AnimDestroyTile(GameObject imageGo, Action callback)
        {

            if (imageGo.GetComponent<Saboteur_Destroy>() == null)
            {
                imageGo.AddComponent<Saboteur_Destroy>();
            }

            imageGo.GetComponent<Image>().material = this.burnMat;
            imageGo.GetComponent<Saboteur_Destroy>().Init();
            var lastTime = 2f;
            //相对于Canvas的角度
            Vector3 localEuler = imageGo.transform.localRotation.eulerAngles;
            var sequence = DOTween.Sequence();

            sequence.Append(imageGo.transform.DOLocalMove(Vector3.zero, lastTime).SetEase(Ease.Linear));
            sequence.Join(imageGo.transform.DOScale(Vector3.one * 2, lastTime));
            // A wobble: the copy turns 5 degrees over the first 0.25 s and back over the next 1.75
            // s.
            sequence.Join(imageGo.transform.DORotate(localEuler + Vector3.forward * 5f, lastTime / 8).SetEase(Ease.OutCirc));
            sequence.Insert(lastTime / 8, imageGo.transform.DORotate(localEuler, lastTime / 8 * 7).SetEase(Ease.OutCirc));
            // After a 0.5 s pause the destroy sound plays, and Saboteur_Destroy receives the
            // callback and calls it when its effect ends.
            sequence.AppendInterval(0.5f);
            sequence.OnComplete(() =>
            {
                this.gvoiceCtrl.PlayProcessAudio(processAudioType.Destroy, null);
                imageGo.GetComponent<Saboteur_Destroy>().StartDestroy(1, callback);
            });
        }

        /// <summary>
        /// Hides the real tile and flips a copy of the hidden card in its place. In 0.5 s the copy
        /// flies to the animRoot centre at full scale while "Back" turns away and "Front" turns to
        /// face. It holds 2 s, then returns and flips back between 2.5 s and 3 s.
        /// </summary>
        private void ShowPeekCard(int posIndex, int peekCardId, Action callback)
        {
            var realCard = this.mazeRoot.GetChild(posIndex).Find("ImageCard");
            realCard.gameObject.SetActive(false);
            string prefabName = "card" + peekCardId;
            var cardGo = Instantiate(cardPrefabs.Find(c => c.name == prefabName), this.animRoot, false);
            // The tile's world position and the prefab's starting scale are kept for the return
            // flight.
            var pos = cardGo.transform.position = this.mazeRoot.GetChild(posIndex).transform.position;
            var scale = cardGo.transform.localScale;
            float animInterval = 0.5f;//单次动画时长
            float lastTime = 2f;
            var sequence = DOTween.Sequence();
            sequence.Append(cardGo.transform.DOLocalMove(Vector3.zero, animInterval));
            sequence.Join(cardGo.transform.DOScale(Vector3.one, animInterval));
            sequence.Join(cardGo.transform.Find("Back").DOLocalRotate(Vector3.right * 90, animInterval / 2));
            sequence.Join(cardGo.transform.DOLocalRotate(Vector3.forward * 30, animInterval / 2 / 2).SetEase(Ease.OutCirc));
            sequence.Insert(animInterval / 2, cardGo.transform.Find("Front").DOLocalRotate(Vector3.zero, animInterval / 2));
            sequence.Insert(animInterval / 2, cardGo.transform.DOLocalRotate(Vector3.zero, animInterval / 2).SetEase(Ease.OutCirc));

            sequence.AppendInterval(lastTime);

            sequence.Append(cardGo.transform.DOMove(pos, animInterval));
            sequence.Join(cardGo.transform.DOScale(scale, animInterval));
            sequence.Join(cardGo.transform.Find("Front").DOLocalRotate(Vector3.right * 90, animInterval / 2));
            sequence.Join(cardGo.transform.DOLocalRotate(Vector3.forward * 30, animInterval / 2 / 2).SetEase(Ease.OutCirc));
            // The insert time 2 + 0.5 + 0.25 = 2.75 s is the midpoint of the return move, so the
            // back turns to face in its second half.
            sequence.Insert(lastTime + animInterval + animInterval / 2, cardGo.transform.Find("Back").DOLocalRotate(Vector3.zero, animInterval / 2));
            sequence.Insert(lastTime + animInterval + animInterval / 2, cardGo.transform.DOLocalRotate(Vector3.zero, animInterval / 2).SetEase(Ease.OutCirc));
            sequence.OnComplete(() =>
            {
                // The real tile is shown again before the callback.
                this.mazeRoot.GetChild(posIndex).Find("ImageCard").gameObject.SetActive(true);
                Destroy(cardGo.gameObject);
                callback();
            });
        }

        /// <summary>
        /// The card flies to the animRoot centre at full scale in 1.2 s, waits 0.5 s, then flies to
        /// the target seat shrinking to 0.3 in 1.2 s. The card is destroyed after 2.9 s. AnimBroke
        /// uses the same motion.
        /// </summary>
        private void AnimRepair(int playerIndex, int playerToIndex, int cardId, int cardIndex, int repairType, Action callback)
        {
            GameObject goCard;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                goCard = this.handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                string cardName = "card" + cardId;
                goCard = Instantiate(cardPrefabs.Find(c => c.name == cardName), this.playerRoot.GetChild(playerIndex), false);
                goCard.transform.localScale = Vector3.one * 0.3f;
            }
            goCard.transform.SetParent(this.animRoot, true);
            float animInterval = 1.2f;//最大动画时长
            var sequence = DOTween.Sequence();
            sequence.Append(goCard.transform.DOLocalMove(Vector3.zero, animInterval));
            sequence.Join(goCard.transform.DOScale(Vector3.one, animInterval));
            sequence.AppendInterval(0.5f);
            sequence.Append(goCard.transform.DOMove(this.playerRoot.GetChild(playerToIndex).position, animInterval));
            sequence.Join(goCard.transform.DOScale(Vector3.one * 0.3f, animInterval));
            sequence.OnComplete(() =>
            {
                Destroy(goCard);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Same path and timing as AnimRepair: from the hand or the actor's seat to the centre,
        /// then on to the target seat.
        /// </summary>
        private void AnimBroke(int playerIndex, int playerToIndex, int cardId, int cardIndex, int brokeType, Action callback)
        {
            GameObject goCard;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                goCard = this.handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                string cardName = "card" + cardId;
                goCard = Instantiate(cardPrefabs.Find(c => c.name == cardName), this.playerRoot.GetChild(playerIndex), false);
                goCard.transform.localScale = Vector3.one * 0.3f;
            }
            goCard.transform.SetParent(animRoot, true);
            float animInterval = 1.2f;//最大动画时长
            var sequence = DOTween.Sequence();
            sequence.Append(goCard.transform.DOLocalMove(Vector3.zero, animInterval));
            sequence.Join(goCard.transform.DOScale(Vector3.one, animInterval));
            sequence.AppendInterval(0.5f);
            sequence.Append(goCard.transform.DOMove(this.playerRoot.GetChild(playerToIndex).position, animInterval));
            sequence.Join(goCard.transform.DOScale(Vector3.one * 0.3f, animInterval));
            sequence.OnComplete(() =>
            {
                Destroy(goCard);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Another player's discard is drawn with the "card0" prefab, since a REMOVE message
        /// carries no card id. The card moves to the remove icon while shrinking to 0.3 over 1 s.
        /// </summary>
        private void AnimRemove(int playerIndex, int cardIndex, Action callback)
        {
            GameObject goCard;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                goCard = this.handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                string cardName = "card" + 0;
                goCard = Instantiate(cardPrefabs.Find(c => c.name == cardName), this.playerRoot.GetChild(playerIndex), false);
                goCard.transform.localScale = Vector3.one * 0.3f;
            }
            goCard.transform.SetParent(this.animRoot, true);
            float animInterval = 1f;//最大动画时长
            var sequence = DOTween.Sequence();
            sequence.Append(goCard.transform.DOMove(this.top.Find("ImageRemove").position, animInterval));
            sequence.Join(goCard.transform.DOScale(Vector3.one * 0.3f, animInterval));
            sequence.OnComplete(() =>
            {
                Destroy(goCard.gameObject);
                callback();
            });
        }

        /// <summary>
        /// Deals the roles first. When that finishes it builds the hand, hides every card and fades
        /// them in one by one at 0.3 s each, playing a draw sound as each starts;
        /// messageEndCallback runs after the last fade.
        /// </summary>
        internal void AnimStart(Action messageEndCallback)
        {
            Debug.Log(string.Format("开始第{0}回合", Saboteur_GameData.Instance().bigRound));
            AnimChooseRole(Saboteur_GameData.Instance().PlayerDataList.Count, () =>
            {
                UpdateHandCard();
                foreach (Transform card in handCardRoot)
                {
                    card.GetComponent<CanvasGroup>().alpha = 0;
                }
                var sequence = DOTween.Sequence();
                foreach (Transform card in handCardRoot)
                {
                    sequence.Append(card.GetComponent<CanvasGroup>().DOFade(1, 0.3f).OnStart(() =>
                    {
                        gvoiceCtrl.PlayProcessAudio(processAudioType.GetCard, null);
                    }));
                }
                //所有玩家拿牌动画结束后
                sequence.OnComplete(() =>
                {
                    Debug.Log("OnComplete");
                    messageEndCallback?.Invoke();
                });
            },
            () =>
            {
                // Runs from the middle of the role deal, once all role cards are visible; in
                // Tutorial it pauses the guide there.
                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    gameGuide.PauseAnim();
                }
            });
        }

        private void AnimChooseRole(int playerCount, Action callback, Action middleCallback)
        {
            // Role counts by player count. Every row, and the default, comes to playerCount + 1
            // cards: five players get 4 of roles[0] and 2 of roles[1].
            int good = 0;
            int bad = 0;
            switch (playerCount)
            {
                case 3: good = 3; bad = 1; break;
                case 4: good = 4; bad = 1; break;
                case 5: good = 4; bad = 2; break;
                case 6: good = 5; bad = 2; break;
                case 7: good = 5; bad = 3; break;
                case 8: good = 6; bad = 3; break;
                case 9: good = 7; bad = 3; break;
                default: good = playerCount; bad = 1; break;
            }
            int nums = good + bad;
            var chooseRoleRoot = Instantiate(this.chooseRoot, this.transform, false).transform;
            // The deal layer is placed at sibling index 7, which sets where it draws among this
            // root's children.
            chooseRoleRoot.SetSiblingIndex(7);
            var sequence = DOTween.Sequence();
            var lastTime = 3f;
            for (int i = 0; i < nums; i++)
            {
                var target = chooseRoleRoot.GetChild(i).Find("ImageFront");
                if (i < good)
                {
                    target.GetComponent<Image>().sprite = roles[(0)];
                }
                else
                {
                    target.GetComponent<Image>().sprite = roles[(1)];
                }
                // The fades are chained, each taking 3 / nums s, so six cards fade in 0.5 s apart
                // and all are shown after 3 s.
                sequence.Append(target.GetComponent<Image>().DOFade(1, lastTime / nums));
            }
            sequence.AppendCallback(() =>
            {
                middleCallback();
            });
            sequence.AppendInterval(1);
            //播放角色卡牌翻牌
            for (int i = 0; i < nums; i++)
            {
                var roleItem = chooseRoleRoot.GetChild(i);
                // Each card turns its front edge-on, then its back turns to face, so all role
                // cards flip together.
                sequence.Join(roleItem.Find("ImageFront").DORotate(Vector3.up * 90, 0.5f).OnComplete(() =>
                {
                    roleItem.Find("ImageBack").DORotate(Vector3.zero, 0.5f);
                }));
            }

            sequence.AppendInterval(0.5f);
            sequence.OnComplete(() =>
            {
                var seq = DOTween.Sequence();
                // All playerCount + 1 cards gather at the centre, each starting at a random time
                // up to 1 s. At 1.5 s the first playerCount cards fly to the seats' role images
                // and shrink to 0.246, and the spare card stays until the layer is destroyed.
                for (int i = 0; i < playerCount + 1; i++)
                {
                    seq.Insert(UnityEngine.Random.Range(0, 1f), chooseRoleRoot.GetChild(i).DOLocalMove(Vector3.zero, 0.5f));
                }
                for (int i = 0; i < playerCount; i++)
                {
                    var target = this.playerRoot.GetChild(i).Find("ImageRole").position;
                    seq.Insert(1.5f, chooseRoleRoot.GetChild(i).DOMove(target, 1));
                    seq.Insert(1.5f, chooseRoleRoot.GetChild(i).DOScale(Vector3.one * 0.246f, 1));
                }
                seq.OnComplete(() =>
                {
                    // Which card lands on which seat follows child order only; UpdateRole then
                    // draws the local player's real role and the hidden marks.
                    UpdateRole();
                    Destroy(chooseRoleRoot.gameObject);
                    callback?.Invoke();
                });
            });
        }

        /// <summary>
        /// Reveals each entry of treasureDict (position key to card id) one after another. Each
        /// reveal flips a copy at that position in 0.5 s, plays the gold or stone sound as it
        /// starts, holds 1.5 s, then draws the real card there. Three positions take about 6 s
        /// before messageEndCallback runs.
        /// </summary>
        internal void ShowTreasure(Dictionary<string, Stack<int>> passWayDict, Dictionary<string, int> treasureDict, Action messageEndCallback)
        {
            float animInterval = 0.5f;//单次动画时长
            Sequence masterSequence = DOTween.Sequence();
            foreach (KeyValuePair<string, int> item in treasureDict)
            {
                Sequence sequence = DOTween.Sequence();

                // The key must be a decimal position index; int.Parse throws on anything else.
                int pos = int.Parse(item.Key);
                var cardId = item.Value;

                var realCard = mazeRoot.GetChild(pos).Find("ImageCard");
                realCard.gameObject.SetActive(false);
                string prefabName = "card" + item.Value;
                var cardGo = Instantiate(cardPrefabs.Find(c => c.name == prefabName), animRoot, false);
                cardGo.transform.position = mazeRoot.GetChild(pos).transform.position;
                sequence.Append(cardGo.transform.Find("Back").DOLocalRotate(Vector3.right * 90, animInterval / 2));
                sequence.Join(cardGo.transform.DOLocalRotate(Vector3.forward * 30, animInterval / 2 / 2).SetEase(Ease.OutCirc));
                sequence.Insert(animInterval / 2, cardGo.transform.Find("Front").DOLocalRotate(Vector3.zero, animInterval / 2));
                sequence.Insert(animInterval / 2, cardGo.transform.DOLocalRotate(Vector3.zero, animInterval / 2).SetEase(Ease.OutCirc));
                sequence.AppendInterval(1.5f);
                sequence.OnStart(() =>
                {
                    if (cardId == (int)CardCode.Treasure_Gold)
                        gvoiceCtrl.PlayProcessAudio(processAudioType.TreasureGold, null);
                    else
                        gvoiceCtrl.PlayProcessAudio(processAudioType.TreasureStone, null);
                });
                sequence.OnComplete(() =>
                {
                    Destroy(cardGo.gameObject);
                    UpdataOneTile(pos, cardId);
                });

                masterSequence.Append(sequence);
            }
            masterSequence.OnComplete(() =>
            {
                messageEndCallback?.Invoke();
            });
        }

        /// <summary>
        /// Scales both parts by screen width / 750, so on a 1080-wide screen (100, 50) becomes
        /// (144, 72).
        /// </summary>
        public Vector2 getRealSizeToFitterScreen(Vector2 size)
        {
            int width = Screen.width;
            int height = Screen.height;
            float toWidth = ((float)width / 750f) * size.x;
            float toHeight = ((float)width / 750f) * size.y;
            return new Vector2(toWidth, toHeight);
        }

        /// <summary>
        /// Maps a position on the 750 x 1334 layout to pixels, x by width and y by height, and
        /// drops z. On 1080 x 1920, (375, 667) becomes (540, 960).
        /// </summary>
        public Vector3 getRealPositionToFitterScreen(Vector3 position)
        {
            int width = Screen.width;
            int height = Screen.height;
            float toWidth = ((float)width / 750f) * position.x;
            float toHeight = ((float)height / 1334f) * position.y;
            return new Vector3(toWidth, toHeight, 0);
        }

        /// <summary>
        /// The inverse of getRealPositionToFitterScreen: on 1080 x 1920 the pixel point (540, 960)
        /// maps back to (375, 667).
        /// </summary>
        public Vector3 getAspectPositionToFitterScreen(Vector3 position)
        {
            int width = Screen.width;
            int height = Screen.height;
            float toWidth = 750f / width * position.x;
            float toHeight = 1334f / height * position.y;
            return new Vector3(toWidth, toHeight, 0);
        }

        #region BUTTON

        public void OnClick_Chat()
        {
            // Opens the chat dialog under the parent path CommonFunc reports for this scene.
            CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
        }

        /// <summary>
        /// Hides this screen and leaves the game. Only a spectator sends a leave-room request here.
        /// The run mode is checked before it is reset to Online for the next game.
        /// </summary>
        public void OnClick_Return()
        {
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnReturn, null);
            this.gameObject.SetActive(false);

            NetManager.Instance().userData.bIsPlaying = false; //退出房間之前不能暫停游戲
            if (Saboteur_GameData.Instance().runMode == RunMode.Watch)
            {
                NetManager.Instance().RequestLeaveRoom();
            }
            Saboteur_GameData.Instance().ResetData();
            Saboteur_GameData.Instance().runMode = RunMode.Online;
            CommonFunc.FinishGame();    //执行游戏结束后的操作，如修改界面、申请GC等

            // The screen returns to portrait after the game view closes.
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }

        /// <summary>
        /// Shows the rules panel. In Tutorial, the guide's actionFinishCallback is told a step
        /// finished; closing the panel does the same.
        /// </summary>
        public void OnClick_Explain()
        {
            explainRoot.gameObject.SetActive(true);
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                gameGuide.actionFinishCallback(null);
            }
        }

        public void OnClick_CloseExplain()
        {
            explainRoot.gameObject.SetActive(false);
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                gameGuide.actionFinishCallback(null);
            }
        }
        #endregion
    }
}
