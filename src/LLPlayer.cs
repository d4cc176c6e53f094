/*
 * Drives one seat in the player area. It builds card objects under PlayerCard and fills in the
 * name, VIP mark, score pips, out and guarded state and avatar from player and room data.
 * RefreshPlayer does the full refresh, taking room member data from NetManager, or building an
 * entry locally for userid 0. The smaller Refresh methods redo single parts of that work from the
 * stored llPlayerData, and OverTurnRefreshPlayer runs three of them. PlayAnim and StopAnim pair a
 * light-cycling coroutine, lantern fire objects and the SeatBg flash from LLNumFlash. Trigger
 * callbacks mark this seat as LLGame's target while a collider overlaps it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LLPlayer : MonoBehaviour
{
    public LLPlayerData llPlayerData;
    public Sprite scoreEmpty, scoreFull;
    public Sprite seatBg, seatBgOut;
    public Sprite[] playerLights;

    /// <summary>
    /// Handle of the running IPlayAnim coroutine, kept so that PlayAnim and StopAnim can stop it
    /// before restarting or resetting the light.
    /// </summary>
    Coroutine cor;

    private void Start()
    {
    }

    /// <summary>
    /// 玩家牌对象的初始化
    /// </summary>
    public void InitPlayerCard(System.Collections.Generic.List<int> cardcodes)
    {
        LLGame _game = LLGame.GetLLGameScript();
        if (_game == null)
            return;

        for (int i = 0; i < cardcodes.Count; i++)
        {
            int cardCode = cardcodes[i];
            string cardName = LL_Static_Data.GetCardPrefabName(cardCode);

            GameObject cardPrfb = _game.GetCardPrefab(cardCode);
            if (cardPrfb == null)
            {
                Debug.LogWarning("+++++ " + cardCode);
            }

            GameObject cardObj = GameObject.Instantiate(cardPrfb);

            cardObj.name = cardName;

            // Cards are rotated 90 degrees about the world Y axis before parenting. InitPlayerCard
            // also turns on ImageBack, while AddPlayerCard does not.
            cardObj.transform.Rotate(0, 90, 0, Space.World);

            cardObj.transform.Find("ImageBack").gameObject.SetActive(true);

            // worldPositionStays false keeps the prefab's local layout relative to PlayerCard.
            cardObj.transform.SetParent(this.transform.Find("PlayerCard"), false);
        }
    }

    /// <summary>
    /// 添加玩家牌
    /// </summary>
    /// <param name="cardCode"></param>
    public void AddPlayerCard(int cardCode)
    {
        LLGame _game = LLGame.GetLLGameScript();
        if (_game == null)
            return;

        string cardName = LL_Static_Data.GetCardPrefabName(cardCode);
        GameObject prefab = _game.GetCardPrefab(cardCode);
        GameObject cardObj = GameObject.Instantiate(prefab);

        cardObj.name = cardName;

        cardObj.transform.Rotate(0, 90, 0, Space.World);
        cardObj.transform.SetParent(this.transform.Find("PlayerCard"), false);
    }

    /// <summary>
    /// 丢弃玩家牌
    /// </summary>
    /// <param name="cardcode"></param>
    public void AbandonPlayerCard(int cardcode)
    {
        if (LLGame.GetLLGameScript() == null)
            return;

        Transform cardRoot = transform.Find("PlayerCard");
        for (int i = 0; i < cardRoot.childCount; i++)
        {
            LLCard card = cardRoot.GetChild(i).GetComponent<LLCard>();
            int code = card.cardCode;
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="playerData"></param>
    public void RefreshPlayer(LLPlayerData playerData)
    {
        llPlayerData = playerData;
        RoomMemberData roomMemberData;
        // For userid 0 a room member entry with a fixed nickname, skin and seat 1 is built here
        // instead of being looked up.
        if (llPlayerData.userid == 0) //0为机器人id
        {
            roomMemberData = new RoomMemberData()
            {
                skinUrlList = new System.Collections.Generic.List<string>()
                {
                   "http://assets.example/wao/skin/base.png"
                },
                nickName = "机器人",
                isvip = false,
                userid = 0,
                seatNum = 1,
            };
        }
        else
            roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(llPlayerData.userid);
        playerData.seatnum = roomMemberData.seatNum;
        llPlayerData.seatnum = roomMemberData.seatNum;

        gameObject.SetActive(true);

        //玩家昵称
        transform.Find("TextName").GetComponent<Text>().text = roomMemberData.nickName;

        //是否为VIP
        transform.Find("IsVip").gameObject.SetActive(roomMemberData.isvip);

        //分数
        LLGame llGame = LLGame.GetLLGameScript();
        foreach (Transform child in transform.Find("Score"))
        {
            // The number of visible score pips depends on the player count: 2 players show 7, 3
            // show 5, and any other count shows 4. Children whose 1-based sibling index is above
            // that number are hidden.
            int playerSum = 0;
            if (LLData.Instance().allPlayerData.Count == 2)
            {
                playerSum = 7;
            }
            else if (LLData.Instance().allPlayerData.Count == 3)
            {
                playerSum = 5;
            }
            else
            {
                playerSum = 4;
            }

            int childIndex = child.GetSiblingIndex() + 1;
            if (childIndex > playerSum)
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.SetActive(false);
            }
            else if (!child.gameObject.activeSelf)
                child.gameObject.SetActive(true);

            // Pips up to playerscore get the full sprite. Example: with 3 players and a score of
            // 2, pips 1–2 are full, pips 3–5 are empty and any beyond 5 are hidden.
            if (childIndex <= llPlayerData.playerscore)
            {
                child.GetComponent<Image>().sprite = scoreFull;
            }
            else
            {
                child.GetComponent<Image>().sprite = scoreEmpty;
            }
        }

        //出局状态
        transform.Find("SeatBg").GetComponent<Image>().sprite = llPlayerData.playerisout == 1 ? seatBgOut : seatBg;
        // An out player has its active Images grayed with LLGame's shared material. Otherwise
        // materials are reset to default, which also removes any flash material on SeatBg.
        if (llPlayerData.playerisout == 1)
        {
            SetPlayerAllImageToGray();
        }
        else
        {
            ResetPlayerAllImageToNormal();
        }

        //是否受保护
        transform.Find("IsGuard").gameObject.SetActive(llPlayerData.playeriswudi == 1);

        //是否显示座位号背景
        int curUseId = NetManager.Instance().userData.userid;
        // In watch and replay modes the watched user counts as self, so the "me" seat badge
        // follows the player being viewed.
        if (LLData.runMode == LLRunMode.Watch || LLData.runMode == LLRunMode.PlayVideo)
        {
            curUseId = LLData.Instance().watchUserid;
        }
        GameObject selfObj = transform.Find("SelfFlag").gameObject;
        selfObj.SetActive(true);
        Image selfImage = selfObj.GetComponent<Image>();
        if (roomMemberData.userid == curUseId)
        {
            selfImage.sprite = llGame.sprSeatNumImgMe;
        }
        else
        {
            selfImage.sprite = llGame.sprSeatNumImgOther;
        }

        //头像
        Transform image = transform.Find("Skin");
        AsyncImageDownload asyncImageDownload = llGame.GetComponent<AsyncImageDownload>();
        // Only the first skin URL is used. With an empty list the Skin image keeps whatever sprite
        // it had.
        if (roomMemberData.skinUrlList.Count > 0)
        {
            asyncImageDownload.SetAsyncImage(roomMemberData.skinUrlList[0], image.GetComponent<Image>());
        }
    }

    /// <summary>
    /// 刷新分数
    /// </summary>
    public void RefreshPlayerScore()
    {
        // Unlike RefreshPlayer, this does not show or hide pips by player count; it only swaps
        // sprites on the existing children.
        foreach (Transform child in transform.Find("Score"))
        {
            int childIndex = child.GetSiblingIndex() + 1;
            if (childIndex <= llPlayerData.playerscore)
            {
                child.GetComponent<Image>().sprite = scoreFull;
            }
            else
            {
                child.GetComponent<Image>().sprite = scoreEmpty;
            }
        }
    }

    /// <summary>
    /// 刷新是否出局状态
    /// </summary>
    public void RefreshPlayerIsout()
    {
        //出局状态
        transform.Find("SeatBg").GetComponent<Image>().sprite = llPlayerData.playerisout == 1 ? seatBgOut : seatBg;
        if (llPlayerData.playerisout == 1)
        {
            SetPlayerAllImageToGray();
        }
        else
        {
            ResetPlayerAllImageToNormal();
        }
    }

    /// <summary>
    /// Marks the seat as out without reading llPlayerData.playerisout.
    /// </summary>
    public void ChangePlayerToOut()
    {
        //出局状态
        transform.Find("SeatBg").GetComponent<Image>().sprite = seatBgOut;
        SetPlayerAllImageToGray();
    }

    /// <summary>
    /// 刷新是否受保护
    /// </summary>
    public void RefreshPlayerIsGuarded()
    {
        //是否受保护
        transform.Find("IsGuard").gameObject.SetActive(llPlayerData.playeriswudi == 1);
    }

    /// <summary>
    /// 回合结束时刷新玩家
    /// </summary>
    public void OverTurnRefreshPlayer()
    {
        RefreshPlayerScore();

        RefreshPlayerIsout();

        RefreshPlayerIsGuarded();
    }

    /// <summary>
    /// 获得积分弹出加分
    /// </summary>
    public void PlayGetScoreExf()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.redHeart);
    }

    /// <summary>
    /// 玩家进入选择框中
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        this.transform.Find("ImageSelect").gameObject.SetActive(true);
        // The last seat that a collider enters becomes LLGame.toPlayer.
        LLGame.GetLLGameScript().toPlayer = this.gameObject;
    }

    /// <summary>
    /// 玩家离开选择框时触发
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerExit2D(Collider2D collision)
    {
        this.transform.Find("ImageSelect").gameObject.SetActive(false);
        LLGame llGame = LLGame.GetLLGameScript();
        // The target is cleared only if it still names this seat, so leaving one seat after
        // entering another keeps the newer target. Seats are matched by object name, so each seat
        // needs a distinct name.
        if (llGame.toPlayer != null && llGame.toPlayer.name == this.name)
            llGame.toPlayer = null;
    }

    public void PlayAnim()
    {
        // Inactive seats are skipped. A running coroutine is stopped first, so repeated calls
        // never leave two light cyclers running.
        if (this.gameObject.activeSelf)
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            cor = StartCoroutine(IPlayAnim());

            ShowLightFire();
            transform.Find("SeatBg").GetComponent<LLNumFlash>().StartFlash();
        }
    }

    public void StopAnim()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        // The light is left on playerLights[1], a fixed frame, while the cycle itself starts at
        // index 2.
        transform.Find("Light").GetComponent<Image>().sprite = playerLights[1];
        DestroyFire();
        transform.Find("SeatBg").GetComponent<LLNumFlash>().StopFlash();
    }

    private System.Collections.IEnumerator IPlayAnim()
    {
        int i = 2;
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        Image Light = transform.Find("Light").GetComponent<Image>();
        while (true)
        {
            // Frames advance every 0.5 s through indices 2, 3, 0, 1, 2 and so on, so playerLights
            // needs at least four sprites.
            Light.sprite = playerLights[i % 4];
            i++;
            yield return wait;
        }
    }

    private void ShowLightFire()
    {
        GameObject fire = LLGame.GetLLGameScript().playerRoot.GetComponent<LLPlayerRoot>().lightfire;

        Transform fireparent = this.transform.Find("ImageDenglong1");
        Transform fireparent2 = this.transform.Find("ImageDenglong2");
        // Fire is added only when the lantern has no children, so repeated PlayAnim calls do not
        // stack copies.
        if (fireparent.childCount == 0)
        {
            GameObject fireitem = GameObject.Instantiate(fire, this.transform.Find("ImageDenglong1"), false);
            Vector2 rectsize = fireparent.GetComponent<RectTransform>().rect.size;
            Vector2 pivot = fireparent.GetComponent<RectTransform>().pivot;
            // The offset puts the fire at the rect's centre whatever the pivot, then lowers it by
            // 4 units. Example: pivot (0,0) with a 40x60 rect gives (20, 26).
            fireitem.transform.localPosition = new Vector3((0.5f - pivot.x) * rectsize.x, (0.5f - pivot.y) * rectsize.y - 4f, 0f);
        }

        if (fireparent2.childCount == 0)
        {
            GameObject fireitem2 = GameObject.Instantiate(fire, this.transform.Find("ImageDenglong2"), false);
            Vector2 rectsize2 = fireparent2.GetComponent<RectTransform>().rect.size;
            Vector2 pivot2 = fireparent2.GetComponent<RectTransform>().pivot;
            fireitem2.transform.localPosition = new Vector3((0.5f - pivot2.x) * rectsize2.x, (0.5f - pivot2.y) * rectsize2.y - 4f, 0f);
        }
    }

    private void DestroyFire()
    {
        Transform fireparent = this.transform.Find("ImageDenglong1");
        Transform fireparent2 = this.transform.Find("ImageDenglong2");
        foreach (Transform fireitem in fireparent)
        {
            // Destroy is deferred to the end of the frame, so the children still exist while this
            // loop walks them.
            GameObject.Destroy(fireitem.gameObject);
        }
        foreach (Transform fireitem in fireparent2)
        {
            GameObject.Destroy(fireitem.gameObject);
        }
    }

    public void SetPlayerAllImageToGray()
    {
        LLGame llGame = LLGame.GetLLGameScript();
        Image mainImg = this.transform.GetComponent<Image>();
        if (mainImg != null)
        {
            mainImg.material = llGame.mat;
        }
        // By default only active objects are returned, so Images under inactive objects, such as
        // hidden pips or a hidden IsGuard, keep their old material.
        Image[] allImgs = this.transform.GetComponentsInChildren<Image>();
        for (int i = 0; i < allImgs.Length; i++)
        {
            allImgs[i].material = llGame.mat;
        }
    }

    public void ResetPlayerAllImageToNormal()
    {
        Image mainImg = this.transform.GetComponent<Image>();
        if (mainImg != null)
        {
            mainImg.material = null;
        }
        Image[] allImgs = this.transform.GetComponentsInChildren<Image>();
        for (int i = 0; i < allImgs.Length; i++)
        {
            allImgs[i].material = null;
        }
    }
}
