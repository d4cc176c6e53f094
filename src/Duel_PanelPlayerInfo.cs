/*
 * Shows one duel player's status panel (gold, score, resources with buy prices, chain flags,
 * science symbols, card-color counts, wonder slots and a turn countdown) and plays floating gold
 * and score change texts. InitPanelInfo must run first: it caches three toggles and three pages,
 * resets the wonder, era and develop child panels, fills everything from the local player's data
 * and opens the resource page. Refresh_ResPanel stores the Duel_PlayerInfo in a field that the
 * private refresh methods and PlayAnim read, then redraws and forwards the data to the develop and
 * wonder child panels. Change animations take explicit deltas or compare new data with a snapshot
 * saved by SaveOldGoldAndScore.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Duel_PanelPlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Alternative-resource icons: UpdateOrResSprite uses element 0 for the China-plus-silk choice
    /// and element 1 for the stone-wood-clay choice.
    /// </summary>
    [SerializeField] private Sprite[] orResSprite;
    /// <summary>
    /// Indexed by science number minus one, so science number 1 uses element 0.
    /// </summary>
    [SerializeField] private Sprite[] scienceSprite;
    [SerializeField] private Image imageVip; 

    public Duel_PanelPlayerWondersCard panelPlayerWondersCard;
    public Duel_PanelPlayerEraCard panelPlayerEraCard;
    [SerializeField] private Duel_PanelPlayerDevelopCard panelPlayerDevelopCard;

    /// <summary>
    /// Last non-null data given to Refresh_ResPanel; Refresh_Resource, UpdateGold and UpdateScore
    /// read it without a null check, and PlayAnim exits while it is still null.
    /// </summary>
    private Duel_PlayerInfo playerInfoData;

    [SerializeField] private Duel_ImageWaterCountDown imageWaterCountDown;

    /// <summary>
    /// Indices match the PageNum constants: 0 wonders, 1 resource info, 2 hand cards; gamePanel
    /// uses the same indices, so toggle i controls page i.
    /// </summary>
    private Toggle[] toggle = new Toggle[3];
    private GameObject[] gamePanel = new GameObject[3];
    /// <summary>
    /// Must run before any Switch method or ShowPanelInfo, since those read the arrays filled here;
    /// the speaking and offline markers start hidden.
    /// </summary>
    public void InitPanelInfo()
    {
        toggle[0] = transform.Find("BtnMenu/ToggleButton/ToggleWonders").GetComponent<Toggle>();
        toggle[1] = transform.Find("BtnMenu/ToggleButton/ToggleResInfo").GetComponent<Toggle>();
        toggle[2] = transform.Find("BtnMenu/ToggleButton/ToggleHandCard").GetComponent<Toggle>();

        gamePanel[0] = transform.Find("PanelPage/Wonders").gameObject;
        gamePanel[1] = transform.Find("PanelPage/ResourceInfo").gameObject;
        gamePanel[2] = transform.Find("PanelPage/Card").gameObject;

        // Child panels are reset before the resource refresh, so the develop cards and wonder hints
        // it shows are kept.
        panelPlayerWondersCard.InitPanel();
        panelPlayerEraCard.InitPanel();
        panelPlayerDevelopCard.InitPanel();
        // The first fill uses the local player's data from Duel_Game, which also becomes
        // playerInfoData.
        Refresh_ResPanel(Duel_Game.Instance().GetSelfPlayerInfo());

        UpdateSpeakStatus(false);
        UpdateOfflineStatus(false);

        // Opens the resource page and sets all three toggles to match it.
        ShowPanelInfo(PageNum.Page_ResInfo);
    }

    /// <summary>
    /// Null input returns early and leaves the previous data on screen. The field is assigned first
    /// because the refresh steps after it read the field, not the parameter.
    /// </summary>
    public void Refresh_ResPanel(Duel_PlayerInfo playerInfoData)
    {
        if (playerInfoData == null) { return; }
        this.playerInfoData = playerInfoData;

        imageVip.gameObject.SetActive(playerInfoData.isVip);

        Refresh_Resource();

        UpdateGold();

        UpdateScore();

        UpdateDevelopCard(playerInfoData);

        // Build hints are recomputed from this data for every unbuilt wonder slot.
        panelPlayerWondersCard.UpdateWonderCardHight(playerInfoData);
    }

    public Duel_PlayerInfo GetPlayerInfoData()
    {
        return playerInfoData;
    }

    /// <summary>
    /// There are four wonder slots, so only 0 to 3 are forwarded; any other index returns the zero
    /// vector instead of a position.
    /// </summary>
    public Vector3 GetWonderCardPosition(int index)
    {
        if (index < 0 || index > 3)
        {
            return default(Vector3);
        }

        return panelPlayerWondersCard.GetWonderCardPosition(index);
    }

    private void UpdateDevelopCard(Duel_PlayerInfo playerInfoData)
    {
        if (playerInfoData == null) 
        {
            return;
        }

        panelPlayerDevelopCard.Refresh_Develop(playerInfoData);
    }

    /// <summary>
    /// Needs an AsyncImageDownload component on the same GameObject; it loads the url into the
    /// circular avatar image under the player info block.
    /// </summary>
    public void UpdateAvatarIcon(string url)
    {
        CircleImage circleImage = this.transform.Find("BtnMenu/PlayerInfo/ImageAvatar").GetComponent<CircleImage>();

        this.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(url, circleImage);
    }
    public void UpdateOfflineStatus(bool flag)
    {
        transform.Find("BtnMenu/PlayerInfo/ImageOffLine").GetComponent<Image>().gameObject.SetActive(flag);
    }

    public void UpdateSpeakStatus(bool flag)
    {
        transform.Find("BtnMenu/PlayerInfo/ImageTalking").GetComponent<Image>().gameObject.SetActive(flag);
    }

    /// <summary>
    /// Reads the active state of the talking marker, so it reflects the last UpdateSpeakStatus
    /// call.
    /// </summary>
    public bool IsSpeaking()
    {
        return transform.Find("BtnMenu/PlayerInfo/ImageTalking").GetComponent<Image>().gameObject.activeSelf;
    }

    /// <summary>
    /// Card numbers of zero or below are ignored.
    /// </summary>
    public void AddEraCard(int cardNo)
    {
        if (cardNo > 0)
        {
            panelPlayerEraCard.AddCard(cardNo);
        }
    }
    public void AbandonEraCard(int cardNo,int cardType)
    {
        panelPlayerEraCard.AbandonEraCard(cardNo, cardType);
    }

    /// <summary>
    /// Null or empty arrays are ignored. A number already held in a wonder slot is skipped,
    /// including a repeat later in the same array, because the earlier copy has been added by then.
    /// New cards start unbuilt with foundation -1.
    /// </summary>
    public void AddWondersCard(int[] cardNos)
    {
        if (cardNos == null || cardNos.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < cardNos.Length; i++)
        {
            bool finded = false;

            foreach (Duel_WonderCardBean duel_WonderCardBean in panelPlayerWondersCard.wonderCradBeans)
            {
                if (duel_WonderCardBean != null && duel_WonderCardBean.cardNo == cardNos[i])
                {
                    finded = true;
                    break;
                }
            }

            if (!finded)
            {

                Duel_WonderCardBean duel_WonderCardBean = new Duel_WonderCardBean();
                duel_WonderCardBean.cardNo = cardNos[i];
                duel_WonderCardBean.foundation = -1;
                duel_WonderCardBean.isBuilt = false;

                // AddCard places the card in the first empty slot of four; when all are taken the
                // card is not shown.
                panelPlayerWondersCard.AddCard(duel_WonderCardBean);
            }
            

        }
    }
    /// <summary>
    /// Null is ignored; the wonder panel finds the slot by card number.
    /// </summary>
    public void BuildWonderFinished(Duel_WonderCardBean wonderCradBean)
    {
        if (wonderCradBean != null)
        {
            panelPlayerWondersCard.BuildFinished(wonderCradBean);
        }
    }

    #region 玩家资源
    /// <summary>
    /// Rebuilds the resource page in place: chain flags, five base resources with buy prices,
    /// alternative-resource icons, science symbols and per-color card counts. Returns early if the
    /// page is absent.
    /// </summary>
    private void Refresh_Resource() 
    {
        Transform resPanel = transform.Find("PanelPage/ResourceInfo");
        
        if (resPanel == null)
        {
            return;
        }

        // All flag images are hidden first so flags from an earlier refresh do not stay visible;
        // then the i-th chain entry uses the i-th child.
        Transform chainFlag = resPanel.Find("ChainFlag/Flag");
        for (int i = 0; i < chainFlag.childCount; i++)
        {
            chainFlag.GetChild(i).gameObject.SetActive(false);
        }

        if (playerInfoData.chainFlag!=null && playerInfoData.chainFlag.Count > 0)
        {
            for (int i = 0; i < playerInfoData.chainFlag.Count; i++)
            {
                Image chainImage= chainFlag.GetChild(i).GetComponent<Image>();
                chainImage.gameObject.SetActive(true);
                chainImage.sprite = Duel_Game.Instance().GetSpriteManager().GetChainSprite(playerInfoData.chainFlag[i]);
            }
        }

        Transform res = resPanel.Find("Resource");
        Text textSilverSilk = res.Find("RsChina/TextNum").GetComponent<Text>();
        Text textSilverSilkBuy = res.Find("RsChina/TextBuyPrice").GetComponent<Text>();
        textSilverSilk.text = string.Format("{0}", playerInfoData.resource.rsChina.resourceNum);
        // When the fixed-cost entry for a resource has a positive price, the label shows 1 gold;
        // otherwise it shows the player's own price, e.g. price 3 gives "3金". Silk, clay, wood and
        // stone follow the same rule.
        if (playerInfoData.resFixedCost.rsChina.resourcePrice > 0)
        {
            textSilverSilkBuy.text = string.Format("{0}金", 1);
        }
        else
        {
            textSilverSilkBuy.text = string.Format("{0}金", playerInfoData.resource.rsChina.resourcePrice);
        }


        Text textSilk = res.Find("RsSilk/TextNum").GetComponent<Text>();
        Text textSilkBuy = res.Find("RsSilk/TextBuyPrice").GetComponent<Text>();
        textSilk.text = string.Format("{0}", playerInfoData.resource.rsSilk.resourceNum);
        if (playerInfoData.resFixedCost.rsSilk.resourcePrice > 0)
        {
            textSilkBuy.text = string.Format("{0}金", 1);
        }
        else
        {
            textSilkBuy.text = string.Format("{0}金", playerInfoData.resource.rsSilk.resourcePrice);
        }

        Text textClay = res.Find("RsClay/TextNum").GetComponent<Text>();
        Text textClayBuy = res.Find("RsClay/TextBuyPrice").GetComponent<Text>();
        textClay.text = string.Format("{0}", playerInfoData.resource.rsClay.resourceNum);
        if (playerInfoData.resFixedCost.rsClay.resourcePrice > 0)
        {
            textClayBuy.text = string.Format("{0}金", 1);
        }
        else
        {
            textClayBuy.text = string.Format("{0}金", playerInfoData.resource.rsClay.resourcePrice);
        }

        Text textWood = res.Find("RsWood/TextNum").GetComponent<Text>();
        Text textWoodBuy = res.Find("RsWood/TextBuyPrice").GetComponent<Text>();
        textWood.text = string.Format("{0}", playerInfoData.resource.rsWood.resourceNum);
        if (playerInfoData.resFixedCost.rsWood.resourcePrice > 0)
        {
            textWoodBuy.text = string.Format("{0}金", 1);
        }
        else
        {
            textWoodBuy.text = string.Format("{0}金", playerInfoData.resource.rsWood.resourcePrice);
        }

        Text textIron = res.Find("RsStone/TextNum").GetComponent<Text>();
        Text textIronBuy = res.Find("RsStone/TextBuyPrice").GetComponent<Text>();
        textIron.text = string.Format("{0}", playerInfoData.resource.rsStone.resourceNum);
        if (playerInfoData.resFixedCost.rsStone.resourcePrice > 0)
        {
            textIronBuy.text = string.Format("{0}金", 1);
        }
        else
        {
            textIronBuy.text = string.Format("{0}金", playerInfoData.resource.rsStone.resourcePrice);
        }

       
        // All children are hidden, then each alternative-resource entry uses the child at the same
        // index.
        Transform orRes = resPanel.Find("OrResource");
        for (int i = 0; i < orRes.childCount; i++)
        {
            orRes.GetChild(i).gameObject.SetActive(false);
        }
        if (playerInfoData.tempResource != null)
        {
            List<Duel_ResourceBean> resourceBeans = playerInfoData.tempResource;

            if (resourceBeans != null)
            {
                for (int i = 0; i < resourceBeans.Count; i++)
                {
                    orRes.GetChild(i).gameObject.SetActive(true);
                    // UpdateOrResSprite returns null for an unrecognised combination, leaving that
                    // child without a sprite.
                    orRes.GetChild(i).GetComponent<Image>().sprite = UpdateOrResSprite(resourceBeans[i]);
                }
            }
        }


        Transform scienceTf = resPanel.Find("Science");
        for (int i = 0; i < scienceTf.childCount; i++)
        {
            scienceTf.GetChild(i).gameObject.SetActive(false);
        }

        // Slots fill from Image0 upward in ownScience's enumeration order; the index advances only
        // for a positive count, so zero-count entries leave no gap. Example: {3:2, 5:0, 1:1} puts
        // science 3 in Image0 with ImageNum0 shown, then science 1 in Image1. Numbers of zero or
        // below are skipped.
        if (playerInfoData.ownScience != null)   
        {
            var ownScience = playerInfoData.ownScience;
            var e = ownScience.GetEnumerator();
            int imageIndex = 0;
            while (e.MoveNext())
            {
                Image image= scienceTf.Find("Image"+ imageIndex).GetComponent<Image>();
                Image imageNum= scienceTf.Find("ImageNum" + imageIndex).GetComponent<Image>();

                int scienceNo = e.Current.Key;
                int num = e.Current.Value;

                if (scienceNo > 0) 
                {
                    if(num > 0) 
                    {
                        image.gameObject.SetActive(true);
                        image.sprite = scienceSprite[scienceNo - 1];
                        imageIndex = imageIndex + 1;                    
                    }
                    // The count marker appears for two or more of one symbol and shares the
                    // symbol's index, since it was looked up before the index advanced.
                    if (num >= 2)
                    {
                        imageNum.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Keys 1 to 7 of earCards map in order to gray, brown, yellow, red, green, blue and purple
        // counts; a missing key shows "0".
        Transform cardNum = resPanel.Find("CardNum");
        Text textGray = cardNum.Find("GrayNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(1))
        {
            textGray.text = playerInfoData.earCards[1].Count.ToString();
        }
        else
        {
            textGray.text = "0";
        }
        Text textBrown = cardNum.Find("BrownNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(2))
        {
            textBrown.text = playerInfoData.earCards[2].Count.ToString();
        }
        else
        {
            textBrown.text = "0";
        }
        Text textYellow = cardNum.Find("YellowNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(3))
        {
            textYellow.text = playerInfoData.earCards[3].Count.ToString();
        }
        else
        {
            textYellow.text = "0";
        }
        Text textRed = cardNum.Find("RedNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(4))
        {
            textRed.text = playerInfoData.earCards[4].Count.ToString();
        }
        else
        {
            textRed.text = "0";
        }
        Text textGreen = cardNum.Find("GreenNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(5))
        {
            textGreen.text = playerInfoData.earCards[5].Count.ToString();
        }
        else
        {
            textGreen.text = "0";
        }
        Text textBlue = cardNum.Find("BlueNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(6))
        {
            textBlue.text = playerInfoData.earCards[6].Count.ToString();
        }
        else
        {
            textBlue.text = "0";
        }
        Text textPurple = cardNum.Find("PurpleNum/TextNum").GetComponent<Text>();
        if (playerInfoData.earCards.ContainsKey(7))
        {
            textPurple.text = playerInfoData.earCards[7].Count.ToString();
        }
        else
        {
            textPurple.text = "0";
        }
    }

    /// <summary>
    /// The China-and-silk pair is checked first: both at 1 selects element 0; otherwise stone, wood
    /// and clay all at 1 select element 1; anything else, or a null bean, gives null.
    /// </summary>
    private Sprite UpdateOrResSprite(Duel_ResourceBean resourceBean) 
    {
        Sprite sprite = null;

        if (resourceBean != null)
        {
            if (resourceBean.rsChina.resourceNum == 1 && resourceBean.rsSilk.resourceNum == 1)
            {
                sprite = orResSprite[0];
            }
            else if (resourceBean.rsStone.resourceNum == 1 && resourceBean.rsWood.resourceNum == 1 && resourceBean.rsClay.resourceNum == 1)
            {
                sprite = orResSprite[1];
            }
        }

        return sprite;
    }

    private void UpdateGold()
    {
        Text textGold = transform.Find("BtnMenu/PlayerInfo/Gold/TextGold").GetComponent<Text>();

        // Negative gold is shown as "0" rather than a minus value.
        if (playerInfoData.rGold >= 0)
        {
            textGold.text = string.Format("{0}", playerInfoData.rGold);
        }
        else
        {
            textGold.text = "0";
        }
    }

    private void UpdateScore()
    {
        Text textScore = transform.Find("BtnMenu/PlayerInfo/Score/TextScore").GetComponent<Text>();

        // Negative score is shown as "0" rather than a minus value.
        if (playerInfoData.score >= 0)
        {
            textScore.text = string.Format("{0}", playerInfoData.score);
        }
        else
        {
            textScore.text = "0";
        }
    }

    /// <summary>
    /// Snapshot taken by SaveOldGoldAndScore; the PlayGoldAndScoreAnim overload taking player data
    /// subtracts it from the new values.
    /// </summary>
    private int old_gold;
    private int old_score;

    /// <summary>
    /// Call before the player's data changes; a null argument keeps the previous snapshot.
    /// </summary>
    public void SaveOldGoldAndScore(Duel_PlayerInfo playerInfo)
    {
        if (playerInfo != null)
        {
            old_gold = playerInfo.rGold;
            old_score = playerInfo.score;
        }
    }

    /// <summary>
    /// Example: saved gold 5 and score 2, new gold 8 and score 2, give deltas 3 and 0, so only "+3"
    /// gold floats. The argument is read without a null check.
    /// </summary>
    public void PlayGoldAndScoreAnim(Duel_PlayerInfo newPlayerInfoData)
    {
        int gold_delta = newPlayerInfoData.rGold - old_gold;
        int score_delta = newPlayerInfoData.score - old_score;

        this.PlayGoldAndScoreAnim(gold_delta, score_delta);
    }

    /// <summary>
    /// Runs as a coroutine on this component, so the sequence stops if this GameObject is
    /// deactivated or destroyed.
    /// </summary>
    public void PlayGoldAndScoreAnim(int gold, int score)
    {
        this.StartCoroutine(PlayAnim(gold, score));
    }

    IEnumerator PlayAnim(int gold,int score)
    {
        if (playerInfoData == null)
        {
            yield break;
        }

        // Compares player ids to choose direction: texts rise for the local player and sink for
        // the opponent.
        bool isSelf = Duel_Game.Instance().GetSelfPlayerInfo().playerId == playerInfoData.playerId;

        // With no gold change the score shows at once; otherwise gold shows first and the score
        // follows 0.5 seconds later from the same start point.
        if (gold == 0)
        {
            PlayAddScoreAnim(score, isSelf);
        }
        else
        {
            PlayAddGoldAnim(gold, isSelf);

            yield return new WaitForSeconds(0.5f);

            PlayAddScoreAnim(score, isSelf);
        }

        yield return null;
    }
    /// <summary>
    /// A zero delta shows nothing; a positive one gets a plus sign and a negative one keeps its
    /// minus, e.g. 3 shows "+3" and -2 shows "-2".
    /// </summary>
    private void PlayAddGoldAnim(int gold,bool isself)
        {
        if (gold == 0)
        {
            return;
        }

        // Finds the active scene object named "Canvas" on every call.
        Transform canvasTf=GameObject.Find("Canvas").transform;
        Vector3 vector = transform.Find("BtnMenu/PlayerInfo/StartPosition").transform.position;

        GameObject animGold = GameObject.Instantiate<GameObject>(Duel_Game.Instance().resourceRoot.prefab_AnimGold);
        //处理一下缩放比例，所有场景设置的比例不一样
        animGold.transform.localScale = new Vector3(animGold.transform.localScale.x * canvasTf.localScale.x,
                                                    animGold.transform.localScale.y * canvasTf.localScale.y,
                                                    animGold.transform.localScale.z * canvasTf.localScale.z);

        animGold.transform.SetParent(canvasTf);
        Text textGold = animGold.transform.Find("AnimTextGold").GetComponent<Text>();

        if (gold > 0)
        {
           textGold.text = string.Format("<color={0}>+{1}</color>", "#FF0202FF", gold);
        }
        else
        {
            textGold.text = string.Format("<color={0}>{1}</color>", "#FF0202FF", gold);
        }

        animGold.transform.position = vector;

        Vector3 offset;
        if (isself)
        {
            // Moves 200 world units on y over one second: up for self, down for the opponent.
            offset = new Vector3(vector.x,vector.y + 200, vector.z);
        }
        else
        {
            offset = new Vector3(vector.x, vector.y - 200, vector.z);
        }

        // The floating text destroys itself when the tween completes.
        animGold.transform.DOMove(offset, 1f).OnComplete(() => { GameObject.Destroy(animGold); });
    }
    /// <summary>
    /// Unlike gold, zero and negative score deltas show nothing, so only gains appear.
    /// </summary>
    private void PlayAddScoreAnim(int score,bool isself)
    {
        if (score <= 0)
        {
            return;
        }

        Transform canvasTf = GameObject.Find("Canvas").transform;
        Vector3 vector = transform.Find("BtnMenu/PlayerInfo/StartPosition").transform.position;

        GameObject animScore = GameObject.Instantiate<GameObject>(Duel_Game.Instance().resourceRoot.prefab_AnimScore);
        //处理一下缩放比例，所有场景设置的比例不一样
        animScore.transform.localScale = new Vector3(animScore.transform.localScale.x * canvasTf.localScale.x,
                                                    animScore.transform.localScale.y * canvasTf.localScale.y,
                                                    animScore.transform.localScale.z * canvasTf.localScale.z);

        animScore.transform.SetParent(canvasTf);
        Text textScore = animScore.transform.Find("AnimTextScore").GetComponent<Text>();

        if (score > 0)
        {
            textScore.text = string.Format("<color={0}>+{1}</color>", "#FF0A0AFF", score);
        }

        animScore.transform.position = vector;

        Vector3 offset;
        if (isself)
        {
            offset = new Vector3(vector.x, vector.y + 200, vector.z);
        }
        else
        {
            offset = new Vector3(vector.x, vector.y - 200, vector.z);
        }

        animScore.transform.DOMove(offset, 1f).OnComplete(() => { GameObject.Destroy(animScore); });
    }
    #endregion

    #region 时间轮
    /// <summary>
    /// The countdown object is activated before Play so it is visible while running; StopCountDown
    /// stops it before hiding it.
    /// </summary>
    public void StartCountDown(int time)
    {
        imageWaterCountDown.gameObject.SetActive(true);
        this.imageWaterCountDown.Play(time);
    }
    public void StopCountDown()
    {
        this.imageWaterCountDown.Stop();
        this.imageWaterCountDown.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Mirrors toggle 0 onto the wonders page without touching the other pages; the resource and
    /// hand-card methods below do the same for indices 1 and 2, and each plays the click sound.
    /// </summary>
    public void SwitchWondersPage()
    {
        if (toggle[0].isOn)
        {
            gamePanel[0].SetActive(true);
        }
        else
        {
            gamePanel[0].SetActive(false);
        }

        //播放操作的音效
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void SwitchHandCardPage()
    {
        if (toggle[2].isOn)
        {
            gamePanel[2].SetActive(true);
        }
        else
        {
            gamePanel[2].SetActive(false);
        }

        //播放操作的音效
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void SwitchResourcePage()
    {
        if (toggle[1].isOn)
        {
            gamePanel[1].SetActive(true);
        }
        else
        {
            gamePanel[1].SetActive(false);
        }

        //播放操作的音效
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// Turns on only the page whose index equals pageNum and turns off the rest, setting each
    /// toggle to match; a value outside 0 to 2 hides all three pages.
    /// </summary>
    public void ShowPanelInfo(int pageNum)
    {
        for (int i = 0; i < toggle.Length; i++)
        {
            if (pageNum == i)
            {
                toggle[i].isOn = true;
                gamePanel[i].SetActive(true);
            }
            else
            {
                toggle[i].isOn = false;
                gamePanel[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the chat dialog under the parent path CommonFunc gives for the current scene.
    /// </summary>
    public void OnClick_Chat() {
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }
}
#region 页面数据
/// <summary>
/// Page indices used by ShowPanelInfo and by the toggle and page arrays.
/// </summary>
public class PageNum
{
    public const int Page_Wonder = 0;//显示奇迹牌号
    public const int Page_ResInfo = 1;//显示玩家的资源信息
    public const int Page_HandCard = 2;//玩家手牌信息
}
#endregion
