/*
 * Drives one player's seat panel on the main auction screen. InitPanelInfo fills the panel from an
 * Art_PlayerInfo and resets the price hint, countdown, auctioneer flag and highlight. After that,
 * callers push updates: bids through ShowBidPrice or ShowFixedPrice, card counts through
 * UpdateBuyedCardNum, and turns through StartCountDown and StopCountDown. The countdown is a
 * repeating Invoke that redraws sprite digits once per second from the shared actionTimeTotal
 * field. CalculatePlayerGold runs a coroutine that plays each collected card, shows the floating
 * gold gain and adds it to the player's money.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 主界面玩家信息面板
/// 包含：头像、昵称、VIP、拍卖师标识
/// 包含：玩家出价、结果显示
/// 包含：角色倒数时间显示
/// </summary>

public class Art_PanelPlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Filled asynchronously from the player's avatar URL by the AsyncImageDownload component on
    /// this same GameObject.
    /// </summary>
    public Image imageAvatar;  //头像图片

    [SerializeField]
    private Image imageBuyerFlag;  //家族标识    
    [SerializeField]
    private Text textNickName;  //昵称
    [SerializeField]
    private Text textMoney;  //资产金额
    [SerializeField]
    private GameObject gameObjectMoney;  //资产金额
    [SerializeField]
    private Image imageVip;  //Vip图标
    [SerializeField]
    private GameObject rootPrice;  //竞价显示根目录
    /// <summary>
    /// Indexed by seller type; UpdateBuyedCardNum ignores any index outside this array.
    /// </summary>
    [SerializeField]
    private Image[] imageCardNum;  //买到的卡牌数量图片
    /// <summary>
    /// Parallel to imageCardNum: entry i is the transform that is scaled when card type i is
    /// collected.
    /// </summary>
    [SerializeField]
    private Transform[] rootCrardNum;
    [SerializeField]
    private GameObject imageOffline;  //玩家掉线
    [SerializeField]
    private GameObject rootDownTime;  //倒计时显示
    [SerializeField]
    private Image imageHundred;  //倒计时区分出价时间和抢答倒计时的显示规则
    [SerializeField]
    private Image imageTenBit;
    [SerializeField]
    private Image imageUnit;
    [SerializeField]
    private Image imageBorder;
    [SerializeField]
    private Transform transformFlagAuctor; // 拍卖师标识
    [SerializeField]
    private Image imageSpeakStatus;//语音状态指示

    /// <summary>
    /// Seconds still to show; each tick draws this value and then decrements it.
    /// </summary>
    private int actionTimeTotal; //用于时间动画的倒计时
    /// <summary>
    /// Stays -1 until InitPanelInfo runs, so avatar clicks before that are ignored.
    /// </summary>
    private int userid = -1;
    private Art_PlayerInfo playerInfo;
    /// <summary>
    /// 初始化图片
    /// </summary>
    /// <param name="playerInfo"></param>
    public void InitPanelInfo(Art_PlayerInfo playerInfo)
    {
        // A null info leaves the panel exactly as it was, including its active state.
        if (playerInfo == null)
        {
            return;
        }
        rootPrice.SetActive(false);
        this.playerInfo = playerInfo;

        this.userid = playerInfo.playerId;
        //初始化昵称
        if (textNickName != null)
        {
            textNickName.text = string.Format("{0}", playerInfo.nickname);
        }

        //初始化头像
        if (imageAvatar != null)
        {
            // Throws if the GameObject has no AsyncImageDownload component; the skin image below
            // uses the same component.
            gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(playerInfo.avatarUrl, imageAvatar);
        }

        //初始化家族标识
        if (imageBuyerFlag != null)
        {
            imageBuyerFlag.sprite = Art_SpriteManager.Instance().GetBuyerFlag(playerInfo.symbol);
        }

        //初始化拥有资金
        if (textMoney != null && gameObjectMoney != null)
        {
            //时间轴模式不显示拥有资金
            if (Art_Game.Instance().IsRunMode(RunMode.Watch))
            {
                // In Watch mode the numeric money text is hidden and the gameObjectMoney
                // placeholder is shown instead; other modes show "{money}W".
                textMoney.gameObject.SetActive(false);
                gameObjectMoney.SetActive(true);
            }
            else
            {
                textMoney.gameObject.SetActive(true);
                textMoney.text = string.Format("{0}W", playerInfo.money);
                gameObjectMoney.SetActive(false);
            }
        }

        //玩家购买卡牌数量显示
        if (playerInfo.buyCardNum != null)
        {
            // Each key is passed as a seller type, so keys outside the imageCardNum range are
            // skipped silently.
            var keySet = playerInfo.buyCardNum.Keys;
            foreach (int key in keySet)
            {
                UpdateBuyedCardNum(key, playerInfo.buyCardNum[key]);
            }
        }
        //玩家金字塔皮肤显示
        if (playerInfo.skinUrl !=null)
        {
            // The skin is applied only when both the "Skin" and "SkinSeat" children exist under
            // this transform.
            Transform SkinTransform = transform.Find("Skin");
            Transform SkinSeat = transform.Find("SkinSeat");
            if (SkinTransform != null && SkinSeat != null)
            {
                Image imageSkin = SkinTransform.GetComponent<Image>();
                gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(playerInfo.skinUrl, imageSkin);
                SkinSeat.gameObject.SetActive(true);
            }
        }


        //进入房间也要先根据自己的vip等级刷新玩家的vip标识
        imageVip.gameObject.SetActive(playerInfo.isVip);

        //初始化价格显示
        ClosedBidPriceHint();

        // Resets any leftover countdown display and then makes the whole panel visible.
        rootDownTime.SetActive(false);
        gameObject.SetActive(true);

        //游戏开始默认没发有拍卖师标识的玩家
        DismissFlagAuctor();
        DismissPanelHighLight();
    }

    public void ShowBidPrice(int price, bool isHighestPrice)
    {
        // A zero price is ignored and the previous hint stays on screen; -1 or below shows the
        // give-up text, so 35 shows "35W".
        if (price == 0)
        {
            return;
        }

        rootPrice.SetActive(true);
        // The label is looked up by the child name "Text" on every call, here and in the other
        // price methods.
        Text textPrice = rootPrice.transform.Find("Text").GetComponent<Text>();
        textPrice.text = (price <= -1 ? "放弃" : string.Format("{0}W", price));
        this.UpdateBidPriceColor(isHighestPrice, false);
    }

    public void ShowFixedPrice(int price)
    {
        rootPrice.SetActive(true);
        Text textPrice = rootPrice.transform.Find("Text").GetComponent<Text>();
        textPrice.text = string.Format("{0}W", price);
        this.UpdateBidPriceColor(true, true);
    }

    /// <summary>
    /// A fixed price takes priority over the highest flag. Fixed uses sprite 2 with cyan text,
    /// highest uses sprite 0 with green text, and any other bid uses sprite 1 with red text.
    /// </summary>
    public void UpdateBidPriceColor(bool isHighestPrice, bool isFixedPrice)
    {
        Image highImage = rootPrice.GetComponent<Image>();
        Text textPrice = rootPrice.transform.Find("Text").GetComponent<Text>();
        if (isFixedPrice)
        {
            highImage.sprite = Art_SpriteManager.Instance().bidPriceIcon[2];
            textPrice.color = new Color32(0, 221, 255, 255);
            return;
        }

        if (isHighestPrice)
        {
            highImage.sprite = Art_SpriteManager.Instance().bidPriceIcon[0];
            textPrice.color = new Color32(84, 246, 74, 255);
        }
        else
        {
            highImage.sprite = Art_SpriteManager.Instance().bidPriceIcon[1];
            textPrice.color = new Color32(232, 0, 0, 255);
        }
    }

    public void ClosedBidPriceHint()
    {
        rootPrice.SetActive(false);
    }


    /// <summary>
    /// /更新金字塔卡牌数量状态图标
    /// </summary>
    /// <param name="sellerType"></param>
    /// <param name="num"></param>
    public void UpdateBuyedCardNum(int sellerType, int num)
    {
        // Valid range is 0 to Length-1; with three images, only types 0, 1 and 2 are drawn.
        if (sellerType < 0 || sellerType > imageCardNum.Length - 1)
        {
            return;
        }

        imageCardNum[sellerType].sprite = Art_SpriteManager.Instance().GetCardNumIcon(num);
    }

    /// <summary>
    /// 退出界面
    /// </summary>
    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 玩家掉线
    /// </summary>
    /// <param name="isOffline"></param>
    public void UpdatePlayerOfflineStatus(bool isOffline)
    {
        imageOffline.SetActive(isOffline);
    }

    public bool IsPlayerOffline()
    {
        // Uses activeInHierarchy, so this reports false while the whole panel is hidden, even if
        // the offline marker itself is set.
        return imageOffline.activeInHierarchy;
    }

    /// <summary>
    /// //展示礼物赠送界面
    /// </summary>
    public void Clicked_Avatar()
    {
        bool isOpenGame = NetManager.Instance().systemConfigData.isOpenGame;
        //回放或者教程模式下禁止赠送礼物
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }

        if (userid <0)
        {
            return;
        }

        // Opens the gift dialog under the "/Canvas" object for this seat's player id.
        CommonFunc.ShowGiftDlg("/Canvas",userid);
    }
   

    /// <summary>
    /// 开始计时
    /// </summary>
    /// <param name="time">总共的时间</param>
    public void StartCountDown(int time)
    {
        // A zero or negative time is ignored, and any countdown already running keeps going.
        if (time <= 0)
        {
            return;
        }

        // StopCountDown clears the previous timer and the highlight first; the following lines
        // then show the root and highlight again.
        StopCountDown();
        rootDownTime.SetActive(true);
        ShowPanelHighLight();
        actionTimeTotal = time;
        if (IsInvoking("UpdateDownTimeImage"))
        {
            CancelInvoke("UpdateDownTimeImage");
        }

        // A zero delay draws the full time at once, then every second after. A start of 3 draws 3,
        // 2, 1, 0, and the fifth tick hides the digits and stops.
        InvokeRepeating("UpdateDownTimeImage", 0, 1f);
    }

    /// <summary>
    /// 停止计时！注意startcountdown重复调用了updatedowntime
    /// </summary>
    public void StopCountDown()
    {
        // Zeroing the counter and cancelling the invoke together ensure no further tick redraws
        // the digits.
        actionTimeTotal = 0;
        CancelInvoke("UpdateDownTimeImage");
        rootDownTime.SetActive(false);

        //动画高亮仅在持续倒计时时显示
        DismissPanelHighLight();
    }

    /// <summary>
    /// 动画更新时间显示
    /// </summary>
    void UpdateDownTimeImage()
    {
        // The cell width shrinks to 20 for three digits and grows to 30 for two. For 125, the
        // digits are 125/100=1, (125%100)/10=2 and 125%10=5.
        if (actionTimeTotal >= 100)	//显示三位数字
        {
            rootDownTime.GetComponent<GridLayoutGroup>().cellSize = new Vector2(20, 60);
            imageHundred.gameObject.SetActive(true);
            imageHundred.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal / 100);

            imageTenBit.gameObject.SetActive(true);
            imageTenBit.sprite = Art_SpriteManager.Instance().GetNumberIcon((actionTimeTotal % 100) / 10);

            imageUnit.gameObject.SetActive(true);
            imageUnit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal % 10);
        }
        else if (actionTimeTotal >= 10)  //显示两位数字
        {
            rootDownTime.GetComponent<GridLayoutGroup>().cellSize = new Vector2(30, 60);
            // The ten-second sound plays only on the local player's own panel.
            if (actionTimeTotal == 10 && GetPlayerID() == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_CountDown_Time10");
            }
            imageHundred.gameObject.SetActive(false);

            imageTenBit.gameObject.SetActive(true);
            imageTenBit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal / 10);

            imageUnit.gameObject.SetActive(true);
            imageUnit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal % 10);
        }
        else if (actionTimeTotal >= 0)
        {
            // For the local player, this sound replays on every tick from 5 down to 0.
            if (actionTimeTotal <= 5 && GetPlayerID() == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_CountDown_Time5");
            }
            imageHundred.gameObject.SetActive(false);
            imageTenBit.gameObject.SetActive(false);
            imageUnit.gameObject.SetActive(true);
            imageUnit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal);
        }
        else
        {
            imageHundred.gameObject.SetActive(false);
            imageTenBit.gameObject.SetActive(false);
            imageUnit.gameObject.SetActive(false);
            // Reached on the tick after 0 is drawn; the decrement below then runs once more, but
            // no tick is scheduled any more.
            StopCountDown();
        }

        actionTimeTotal--;
    }
    public int GetPlayerID()
    {
        return this.userid;
    }
    public Art_PlayerInfo GetPlayerInfo()
    {
        return this.playerInfo;
    }

    //展示friendlist界面是根据此判断所在位置
    public bool IsLocateLeft()
    {
        // Returns true when the anchored x position is positive; callers use this to place the
        // friend list beside the panel.
        return transform.GetComponent<RectTransform>().anchoredPosition.x > 0 ? true : false;
    }

    /// <summary>
    /// 统计玩家金币
    /// </summary>
    /// <param name="playerInfo"></param>
    public void CalculatePlayerGold(Art_PlayerInfo playerInfo,Dictionary<string,int> artRankInfo,int[] artRank)
    {
        if (playerInfo == null || artRankInfo == null)
        {
            return;
        }

        // The animation runs as a coroutine on this MonoBehaviour, so Unity halts it if this
        // GameObject is deactivated.
        StartCoroutine(PlayAnimCalculateGold(playerInfo, artRankInfo, artRank));
    }

    /// <summary>
    /// 播放动画 计算玩家金币
    /// </summary>
    /// <param name="playerInfo"></param>
    /// <returns></returns>
    private IEnumerator PlayAnimCalculateGold(Art_PlayerInfo playerInfo, Dictionary<string, int> artRankInfo, int[] artRank)
    {
        if (playerInfo == null || artRankInfo == null)
        {
            yield return null;
        }

        //播放金字塔卡牌收集动画
        if (playerInfo.buyCardNum != null)
        {
            // The dictionary is read by the loop index, so its keys are expected to be 0 to
            // Count-1; a missing index throws KeyNotFoundException.
            for (int i = 0; i < playerInfo.buyCardNum.Keys.Count; i++)
            {
                // Adds a 0.3 s gap before every collected card except index 0, so the cards play
                // one after another.
                if (i != 0 &&playerInfo.buyCardNum[i] > 0)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                //某张卡牌的数量
                if (playerInfo.buyCardNum[i] > 0)
                {
                    Vector3 ScaleVector40To50 = new Vector3(1.5f, 1.5f, 1.5f);
                    Vector3 ScaleVector50To40 = new Vector3(1, 1, 1);
                    //放大某张卡牌数量 
                    Vector3 endPosition = imageCardNum[i].transform.position;
                    // Scales the card counter to 1.5 over 0.5 s, waits for that, then starts
                    // scaling it back to 1 while the gold label appears.
                    rootCrardNum[i].DOScale(ScaleVector40To50, 0.5f);
                    yield return new WaitForSeconds(0.5f);
                    rootCrardNum[i].DOScale(ScaleVector50To40, 0.5f);

                    //gold
                    GameObject goldnum = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_GoldNum) as GameObject;
                    Transform tranCanvas = GameObject.Find("Canvas").transform;
                    // The prefab's scale is multiplied by the Canvas scale because it is placed by
                    // world position before being parented to the Canvas.
                    goldnum.transform.localScale = new Vector3(goldnum.transform.localScale.x * tranCanvas.localScale.x, goldnum.transform.localScale.y * tranCanvas.localScale.y, goldnum.transform.localScale.z * tranCanvas.localScale.z);
                    goldnum.transform.position = endPosition;   //节省数次复杂计算，肯定  位置一致
                    goldnum.transform.SetParent(tranCanvas);
                    Text textGoldNum = goldnum.transform.Find("TextGoldNum").GetComponent<Text>();
                    //增加相应的金币
                    if (isUpRank(i, artRank))
                    {
                        // The gain is the rank reward for this card type times the count. For
                        // example, a reward of 20 with 3 cards shows "+60W"; types not listed in
                        // artRank show "+0W".
                        textGoldNum.text = string.Format("+{0}W", artRankInfo[i.ToString()] * playerInfo.buyCardNum[i]);
                    }
                    else
                    {
                        textGoldNum.text = string.Format("+{0}W", 0);
                    }
                    //移动的位置
                    goldnum.transform.DOMove(new Vector3(endPosition.x, endPosition.y + 100 * tranCanvas.localScale.y, endPosition.z), 0.7f).OnComplete(() =>
                    {
                        GameObject.Destroy(goldnum);
                    });
                    yield return new WaitForSeconds(0.7f);
                    Art_AudioManager.Instance.PlayAnimSound("Sound_Gold_Get");
                    //增加金额
                    if (playerInfo.playerId == NetManager.Instance().userData.userid
                        || Art_Game.Instance().IsRunMode(RunMode.Replay))
                    {
                        if (isUpRank(i, artRank))
                        {
                            playerInfo.money += artRankInfo[i.ToString()] * playerInfo.buyCardNum[i];
                        }
                        if(textMoney != null)
                        {
                            textMoney.text = string.Format("{0}W", playerInfo.money);
                        }
                    }
                    // After the gain is shown, the card's counter icon is reset to the zero-count
                    // sprite.
                    UpdateBuyedCardNum(i, 0);
                }
            }
        }
    }
    /// <summary>
    /// Linear search of artRank for the card type; an empty array gives false.
    /// </summary>
    private bool isUpRank(int type ,int[] artRank)
    {
        bool isUp = false;  
        for (int i = 0; i < artRank.Length; i++)
        { 
            if (type == artRank[i])
            {
                isUp = true;
                break;
            }
        }
        return isUp; 
    }
    /// <summary>
    /// 显示拍卖师标识
    /// </summary>
    /// <param name="flag"></param>
    public void ShowFlagAuctor(int flag)
    {

        Image masterImage = transformFlagAuctor.Find("Master").GetComponent<Image>();
        Image assistantImage = transformFlagAuctor.Find("Assistant").GetComponent<Image>();
        // Flag 1 shows only the master icon and flag 2 shows only the assistant icon; any other
        // value leaves both icons unchanged.
        if (flag == 1)//主拍卖师
        {
            masterImage.gameObject.SetActive(true);
            assistantImage.gameObject.SetActive(false);
        }
        else if (flag == 2)//副拍卖师
        {
            masterImage.gameObject.SetActive(false);
            assistantImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 隐藏拍卖师标识
    /// </summary>
    public void DismissFlagAuctor()
    {
        // Both child icons are found by name on each call, so the "Master" and "Assistant"
        // children must exist.
        Image masterImage = transformFlagAuctor.Find("Master").GetComponent<Image>();
        Image assistantImage = transformFlagAuctor.Find("Assistant").GetComponent<Image>();
        masterImage.gameObject.SetActive(false);
        assistantImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// The border marks the player whose countdown is running; StartCountDown shows it and
    /// StopCountDown hides it.
    /// </summary>
    public void ShowPanelHighLight()
    {
        if (imageBorder != null)
        {
            imageBorder.gameObject.SetActive(true);
        }
    }

    public void DismissPanelHighLight()
    {
        if (imageBorder != null)
        {
            imageBorder.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A panel without a speak indicator ignores these updates and always reports not speaking.
    /// </summary>
    public void UpdateSpeakStatus(bool status)
    {
        if (imageSpeakStatus != null)
        {
            imageSpeakStatus.gameObject.SetActive(status);
        }
    }

    public bool IsSpeaking()
    {
        if (imageSpeakStatus == null)
        {
            return false;
        }

        // Unlike IsPlayerOffline, this uses activeSelf, so it still reports true while the whole
        // panel is hidden.
        return imageSpeakStatus.gameObject.activeSelf;
    }
}
