/*
 * Drives one seat's player display. It holds the seat's user id and card id list and mirrors them
 * into the fanned card backs, name, avatar, status badges and a per-turn countdown. RefreshData or
 * RefreshDataInSingleMode binds the seat. RefreshTurn then loads fTotalTime, and Update lowers it
 * every frame and redraws the two digit images while it stays above zero. The countdown sounds are
 * gated by bPlaySound. AI_HandleTurn, CouldCastAnyCard and ExistSameColorCard test the hand
 * against the shared game data held by Uno_GameController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Uno_Player : MonoBehaviour
{
    // Unity界面组件.
    [SerializeField]
    Transform                       cardsRoot;
    [SerializeField]
    Sprite[]                        sprCountDown;
    [SerializeField]
    Image                           imgCountDownTen;
    [SerializeField]
    Image                           imgCountDownOne;
    [SerializeField]
    Transform                       offLine;
    [SerializeField]
    Transform                       selectGlow;
    [SerializeField]
    Transform                       vip;

    // 出牌需要临时用到的变量.
    List<int>                       castCardIndex = new List<int>();

    // 倒计时相关的变量.
    float                           fTotalTime = 45.0f;
    /// <summary>
    /// These flags make the ten- and five-second sounds play once per countdown. Only RefreshTurn
    /// sets them back to true, so SetCountdown alone does not rearm them.
    /// </summary>
    bool                            bSoundTen = true;
    bool                            bSoundFive = true;

    // 其它.
    public bool                     bUno;
    public int                      userid;
    /// <summary>
    /// Card ids currently in this seat's hand. The list is created in Awake and read by the hand
    /// queries and by RefreshCardCount.
    /// </summary>
    public List<int>                cardIDList;
    // 用户名称.
    Text                            txtName;

    GameObject goSound;
    Image   imgSeatNum;
    Image   imgSeatBorder;
    Image   imgTip;
    Image   imgHead;
    Image   imgAvatar;
    // 下载的图片.
    AsyncImageDownload              asyncHead;
    AsyncImageDownload              asyncAvatar;
    // Bool值变量.
    bool                            bPlaySound;

    void    Awake()
    {
        cardIDList = new List<int>();
        // Each child must exist under this transform, because GetComponent is called on the result
        // of Find with no null check.
        txtName = transform.Find("TextName").GetComponent<Text>();
        imgSeatNum = transform.Find("ImageNum").GetComponent<Image>();
        imgSeatBorder = transform.Find("ImageHeadBorder").GetComponent<Image>();
        imgTip = transform.Find("ImageTip").GetComponent<Image>();
        imgHead = transform.Find("ImageHeader").GetComponent<Image>();
        imgAvatar = transform.Find("ImageAvatar").GetComponent<Image>();
        asyncHead = transform.Find("ImageHeader").GetComponent<AsyncImageDownload>();
        asyncAvatar = transform.Find("ImageAvatar").GetComponent<AsyncImageDownload>();
        goSound = transform.Find("ImageSound").gameObject;

        // In online and watch modes the name starts blank until RefreshData supplies the nickname.
        if (Uno_GameController.runMode == RunMode.Online||Uno_GameController.runMode==RunMode.Watch)          
        {
            txtName.text = "";
        }
    }

    void    Update()
    {
        // This runs every frame, whoever's turn it is. Once the time reaches zero or below,
        // RefreshTime is no longer called, so the digits keep their last drawn value.
        fTotalTime -= Time.deltaTime;
        if(fTotalTime>0)
        {
            RefreshTime();
        }
    }

    void    RefreshTime()
    {
        // The time is truncated to whole seconds and split into tens and ones digits; for example,
        // 23.7 gives 23, which picks sprites [2] and [3]. sprCountDown needs ten digit sprites,
        // and the time must stay below 100 for the tens index to stay in range.
        int nTemp = (int)fTotalTime;
        imgCountDownTen.sprite = sprCountDown[nTemp / 10];
        imgCountDownOne.sprite = sprCountDown[nTemp % 10];

        // 播放倒计时音效.
        if(bPlaySound)
        {            
            // Each sound fires the first time the whole-second value equals 10 or 5, and only on a
            // seat whose bPlaySound is set.
            if (nTemp == 10&&bSoundTen)
            {
                bSoundTen = false;
                Uno_GameController.Instance().PlaySoundCountdown(true);
            }
            else if (nTemp == 5&&bSoundFive)
            {
                bSoundFive = false;
                Uno_GameController.Instance().PlaySoundCountdown(false);
            }
        }
    }

    public  void    RefreshData(RoomMemberData data,Sprite sprNum,Sprite sprBorder)
    {
        userid = data.userid;
        vip.gameObject.SetActive(data.isvip);
        offLine.gameObject.SetActive(data.offLine);
        imgSeatNum.sprite = sprNum;
        imgSeatBorder.sprite = sprBorder;

        // Only the seat of the logged-in user plays countdown sounds. skinUrlList needs at least
        // one entry, because its first element is used as the avatar URL.
        bPlaySound = userid == NetManager.Instance().userData.userid;
        RefreshNameAndAvatar(data.nickName,data.iconUrl,data.skinUrlList[0]);
    }

    public  void    RefreshDataInSingleMode(int userID,Sprite sprNum,Sprite sprBorder)
    {
        userid = userID;
        imgSeatNum.sprite = sprNum;
        imgSeatBorder.sprite = sprBorder;
        // In single mode, user id 1 is the seat that plays countdown sounds.
        bPlaySound = userid == 1;
    }

    public  void    RefreshNameAndAvatar(string strName,string headUrl,string avatarUrl)
    {
        txtName.text = strName;

        asyncHead.SetAsyncImage(headUrl, imgHead);
        asyncAvatar.SetAsyncImage(avatarUrl,imgAvatar);
    }

    public  void    RefreshSpeakerStatus(bool bStatus)
    {
        // SetActive is called only when the requested state differs from the current one.
        if(bStatus != goSound.gameObject.activeSelf)
        {
            goSound.SetActive(bStatus);
        }
    }

    public  string  GetPlayerName()
    {
        return txtName.text;
    }

    public  void    RefreshTurn(bool bIsMyTurn,float fCountdown)
    {
        selectGlow.gameObject.SetActive(bIsMyTurn);
        imgCountDownTen.gameObject.SetActive(bIsMyTurn);
        imgCountDownOne.gameObject.SetActive(bIsMyTurn);

        // This starts a fresh countdown and rearms both sound flags. RefreshTime runs right away
        // so the digits are correct before the next Update.
        fTotalTime = fCountdown;
        bSoundTen = true;
        bSoundFive = true;

        // 刷新时隐藏上一回合的动作提示.
        imgTip.gameObject.SetActive(false);
        RefreshTime();
    }

    /// <summary>
    /// 所代表的AI玩家进行出牌操作.
    /// </summary>
    public  void    AI_HandleTurn()
    {
        // castCardIndex is reused across calls, so it is cleared first. It collects hand
        // positions, not card ids.
        castCardIndex.Clear();

        for (int i = 0; i < cardIDList.Count; i++)
        {
            if (Uno_GameController.Instance().gameData.CouldCastCard(cardIDList[i]))
            {
                castCardIndex.Add(i);
            }
        }

        if (castCardIndex.Count > 0)
        {
            // The pick is uniform among playable cards. For example, with playable positions
            // {1,4,6}, Random.Range(0,3) returns 0 to 2, and a result of 1 plays cardIDList[4]. If
            // no card is playable, the seat requests a draw instead.
            int nTemp = Random.Range(0, castCardIndex.Count);
            int temp = castCardIndex[nTemp];
            int cardID = cardIDList[temp];

            Uno_GameController.Instance().CastFromOtherPlayer(userid, cardID);
        }
        else
        {
            Uno_GameController.Instance().RequestDrawCard(userid);
        }
    }

    /// <summary>
    /// 是否手上卡牌对于当前状态是可打出的.
    /// </summary>
    public  bool    CouldCastAnyCard()
    {
        // Returns at the first playable card; an empty hand returns false.
        for(int i=0;i<cardIDList.Count;i++)
        {
            if(Uno_GameController.Instance().gameData.CouldCastCard(cardIDList[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 手上是否存在指定颜色.
    /// </summary>
    public  bool    ExistSameColorCard(int color)
    {
        for(int i=0;i<cardIDList.Count;i++)
        {
            // Returns true at the first card whose color value equals the argument. Only color
            // values below 4 are compared, and an empty hand returns false.
            int temp = Uno_Data.GetCardColor(cardIDList[i]);

            // 排除王牌.
            if (temp < 4)
            {
                if (temp == color)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public  void    RefreshCardCount()
    {
        // 临时限制卡牌个数不超过30个.
        int nMaxCardCount = 30;

        // The shown count is clamped to the range 0 to 30. For example, 12 cards with 8 children
        // clones child 0 four times, then shows children 0 to 11, while 35 cards shows 30.
        // cardsRoot must already hold one child to clone, and surplus children are hidden rather
        // than destroyed.
        int nCount = cardIDList.Count;
        nCount = Mathf.Min(nCount, nMaxCardCount);
        nCount = Mathf.Max(nCount, 0);

        for (int i = cardsRoot .childCount; i < nCount; i++)
        {
            Transform trans = Instantiate(cardsRoot.GetChild(0));
            trans.localScale = Vector3.one;
            // Passing false keeps the clone's local values, so it lays out like the template under
            // cardsRoot.
            trans.SetParent(cardsRoot,false);
        }

        for (int i = 0; i < cardsRoot.childCount; i++)
        {
            cardsRoot.GetChild(i).gameObject.SetActive(i < nCount);
        }
    }

    public  void    RemoveCardID(int cardID)
    {
        // Only the first matching id is removed, so duplicates go one per call; an id that is not
        // present leaves the list unchanged.
        for(int i=0;i<cardIDList.Count;i++)
        {
            if(cardIDList[i]==cardID)
            {
                cardIDList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Removes from the passed list one occurrence of each id held in this hand, searching from its
    /// end; the hand itself is unchanged. For example, hand [5,5] with list [5,7,5] leaves [7].
    /// </summary>
    public  void    ClearCardInHeap(List<int> list)
    {
        for(int i=0;i<cardIDList.Count;i++)
        {
            for(int j=list.Count-1;j>=0;j--)
            {
                if(list[j]==cardIDList[i])
                {
                    list.RemoveAt(j);
                    break;
                }
            }
        }
    }

    public  void    RefreshTip(Sprite spr)
    {
        if (imgTip != null)
        {
            imgTip.gameObject.SetActive(true);
            imgTip.sprite = spr;
        }
    }

    public  void    HideTip()
    {
        if (imgTip != null)
        {
            imgTip.gameObject.SetActive(false);
        }
    }

    public  void    RefreshOffline(bool bOffline)
    {
        offLine.gameObject.SetActive(bOffline);
    }

    public  void    ResetCountdown()
    {
        // A zero time stops Update from redrawing the digits, which are also hidden here.
        fTotalTime = 0f;

        imgCountDownOne.gameObject.SetActive(false);
        imgCountDownTen.gameObject.SetActive(false);
    }

    public  void    SetCountdown(float fTime)
    {
        // Unlike RefreshTurn, this neither rearms the sound flags nor redraws immediately; Update
        // redraws on the next frame.
        fTotalTime = fTime;

        imgCountDownOne.gameObject.SetActive(true);
        imgCountDownTen.gameObject.SetActive(true);
    }

    public  void    OnClick_PlayerInfo()
    {
        // In single, replay and tutorial modes, the method returns without opening the gift dialog
        // for userid.
        if(Uno_GameController.runMode==RunMode.Single||Uno_GameController.runMode==RunMode.Replay||Uno_GameController.runMode==RunMode.Tutorial)
        {
            return;
        }

        CommonFunc.ShowGiftDlg("/Canvas",userid);
    }
}
