/*
 * Builds and drives a weekly sign-in dialog from a SignInInfo snapshot: Refresh rebuilds one row
 * of day items (at most seven) and a list of weekly reward items, shows the total sign-in count as
 * digit sprites, and wires the day buttons and the main sign-in button to send sign-in requests.
 * The day of the week is read once per Refresh and shared with every click handler through the
 * dayOfWeek field. RecvSignIn then shows reward popups for the signed day and, when given a week
 * index, for the weekly reward. Refresh must run before RecvSignIn, because both read the stored
 * signInfo.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SignInDlg : MonoBehaviour
{
    [SerializeField] private GameObject signInDayPrefab;
    [SerializeField] private GameObject signInWeekPrefab;
    [SerializeField] private GameObject signInComfirmPrefab;
    [SerializeField] private GameObject signInRewardPrefab;

    [Space]
    [SerializeField] private Transform days;
    [SerializeField] private Transform weeks;

    [SerializeField] private Text textTotalSignIn;

    [SerializeField] private Button buttonSignIn;
    [SerializeField] private Button buttonReturn;
    [SerializeField] private Button buttonVIP;

    [Space]
    [SerializeField] private Sprite[] signNums;
    /// <summary>
    /// For golds, jukas and meilis, index 0 is shown when an item's status is 1 and index 1 for any
    /// other status; see SetIcon.
    /// </summary>
    [SerializeField] private Sprite[] golds;
    [SerializeField] private Sprite[] jukas;
    [SerializeField] private Sprite[] meilis;
    /// <summary>
    /// Popup sprites chosen by item class: index 0 for class 1, index 1 for class 3, index 2 for
    /// class 4.
    /// </summary>
    [SerializeField] private Sprite[] rewards;

    /// <summary>
    /// Last snapshot passed to Refresh; the click handlers and RecvSignIn read it later instead of
    /// taking their own copy.
    /// </summary>
    SignInInfo signInfo;

    /// <summary>
    /// Captured in Refresh, so the handlers compare against the day the dialog was built, not the
    /// day of the click.
    /// </summary>
    System.DayOfWeek dayOfWeek;

    void Start()
    {
        // Only the VIP button is wired here; the sign-in button is rewired on every Refresh, and
        // the day buttons come fresh from the prefab each time.
        buttonVIP.onClick.AddListener(OnClick_VIP);
    }

    /// <summary>
    /// Rebuilds the whole dialog; calling it again replaces all day and week items and the sign-in
    /// button listener, so it can be called repeatedly with new data.
    /// </summary>
    internal void Refresh(SignInInfo signInfo)
    {
        this.signInfo = signInfo;

        dayOfWeek = DateTime.Now.DayOfWeek;

        foreach (Transform d in days)
        {
            Destroy(d.gameObject);
        }

        // Destroy only takes effect at the end of the frame, so the old children are detached at
        // once; otherwise they would still count in GetSiblingIndex and the new items would not
        // start at index 0.
        days.DetachChildren();

        // Shows at most seven day entries; any dayConfig entries beyond the seventh are ignored,
        // and a shorter list gives fewer items.
        for (int i = 0; i < (signInfo.dayConfig.Count < 7 ? signInfo.dayConfig.Count : 7); i++)
        {
            SignInInfo.DayInfo info = signInfo.dayConfig[i];
            GameObject item = Instantiate(signInDayPrefab, days, false);
            item.name = string.Format("dayItem{0}", i);

            SetIcon(item.transform.Find("Image"), info.itemClass, info.status, info.lightIcon, info.darkIcon);

            //第几天，只显示道具个数
            item.transform.Find("TextNum").GetComponent<Text>().text = info.num > 0 ? info.num.ToString() : "?";

            // Maps today to a 1..7 day number with Monday as 1 and Sunday as 7, because DayOfWeek
            // numbers Sunday as 0. For example, on Wednesday dayIndex is 3.
            int dayIndex = 7;
            if (dayOfWeek != DayOfWeek.Sunday)
            {
                dayIndex = (int)dayOfWeek;
            }

            Button button = item.transform.Find("Button").GetComponent<Button>();

            // Days after today show their weekday label and cannot be pressed. On Wednesday (3),
            // entries with day 4 to 7 take this branch whatever their status.
            if (info.day > dayIndex)
            {
                switch (info.day)
                {
                    case 1:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周一</color>";
                        break;
                    case 2:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周二</color>";
                        break;
                    case 3:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周三</color>";
                        break;
                    case 4:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周四</color>";
                        break;
                    case 5:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周五</color>";
                        break;
                    case 6:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周六</color>";
                        break;
                    case 7:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>周日</color>";
                        break;
                    default:
                        break;
                }
                button.interactable = false;
            }
            else
            {
                // For today and earlier days the status picks the label: 0 and 3 share the sign-in
                // label, 1 is signed and disabled, 2 is the make-up sign-in label; other values
                // leave the prefab text.
                switch (info.status)
                {
                    case 0:
                    case 3:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#f87e9aff>签到</color>";
                        break;
                    case 1:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#cbcbcaff>已签到</color>";
                        button.interactable = false;
                        break;
                    case 2:
                        button.transform.Find("Text").GetComponent<Text>().text = "<color=#fa0a4eff>补签</color>";
                        break;
                    default:
                        break;
                }
            }
            
            // The handler finds its entry by the item's sibling index at click time, which matches
            // the dayConfig index only because the old children were detached and items were added
            // in list order.
            item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => 
            {
                int index = item.transform.GetSiblingIndex();
                SignInInfo.DayInfo dayInfo = signInfo.dayConfig[index];

                // Acts on the entry's status at click time; disabled buttons for future or already
                // signed days never reach here.
                switch (dayInfo.status)
                {
                    case 0:
                        Debug.Log("签到");
                        WebSendMessage.Instance().SendSignInService(dayInfo.day);

                        break;
                    case 1:
                        break;
                    case 2:
                        Debug.Log("补签");

                        // A make-up sign-in costs signstone diamonds, so a confirmation dialog is
                        // created under this dialog before anything is sent.
                        string content = string.Format("补签需要花费{0}钻石\n是否确认签到", this.signInfo.signstone);

                        GameObject dlg = Instantiate(signInComfirmPrefab);
                        dlg.name = "signInComfirm";
                        dlg.transform.SetParent(this.transform, false);
                        dlg.transform.Find("ImageBG/ButtonClose").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Destroy(dlg);
                        });

                        dlg.transform.Find("ImageBG/ButtonReturn").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Destroy(dlg);
                        });

                        dlg.transform.Find("ImageBG/ButtonOK").GetComponent<Button>().onClick.AddListener(() => 
                        {
                            // When diamonds are short the message is shown and the dialog stays
                            // open; it is destroyed and the request sent only when the balance
                            // covers the cost.
                            if(NetManager.Instance().userData.diamond < this.signInfo.signstone)
                            {
                                CommonFunc.ShowMessage("钻石不足");
                                return;
                            }

                            Destroy(dlg);
                            WebSendMessage.Instance().SendSignInService(dayInfo.day);
                        });

                        dlg.transform.Find("ImageBG/Content").GetComponent<Text>().text = content;

                        break;
                    case 3:
                        // Status 3 sends a sign-in only when the dialog was built on a Monday; on
                        // other days only the message is shown.
                        if (dayOfWeek == DayOfWeek.Monday)
                        {
                            WebSendMessage.Instance().SendSignInService(dayInfo.day);
                        }
                        else
                        {
                            CommonFunc.ShowMessage("每天至少玩一局游戏才能签到哦");
                        }

                        break;
                    default:
                        break;
                }
            });
        }

        foreach (Transform w in weeks)
        {
            Destroy(w.gameObject);
        }

        // Detached right away for the same reason as the day items, so the new week items replace
        // the old ones immediately.
        weeks.DetachChildren();

        // Unlike the day row, every weekConfig entry gets an item, with no upper limit.
        for (int i = 0; i < this.signInfo.weekConfig.Count; i++)
        {
            SignInInfo.WeekInfo info = this.signInfo.weekConfig[i];

            GameObject item = Instantiate(signInWeekPrefab, weeks, false);
            item.name = string.Format("weekItem{0}", i);

            //icon图片
            SetIcon(item.transform.Find("ImageIcon"), info.itemClass, info.status, info.lightIcon, info.darkIcon);
            // Status 1 marks a week reward as reached: the frame is shown and the week count takes
            // the first color; other statuses keep the prefab frame state and use the second
            // color.
            if(info.status == 1)
            {
                item.transform.Find("ImageFrame").gameObject.SetActive(true);
            }

            //道具描述
            item.transform.Find("TextDiscribe").GetComponent<Text>().text = info.description;

            //道具个数
            item.transform.Find("TextNum").GetComponent<Text>().text = info.num > 0 ? info.num.ToString() : "?";

            //满足签到周数
            if(info.status == 1)
            {
                item.transform.Find("TextWeekNum").GetComponent<Text>().text = string.Format("<color=#f87e9aff>{0}周</color>", info.weeks);
            }
            else
            {
                //未满足签到周数
                item.transform.Find("TextWeekNum").GetComponent<Text>().text = string.Format("<color=#d7d7d7ff>{0}周</color>", info.weeks);
            }
        }

        // Total signed days is full weeks times seven plus the days in the current week; for
        // example week 2 and day 3 give 17.
        int totalDays = this.signInfo.week * 7 + this.signInfo.day;
        // The display has four digit slots, children 0 to 3 from thousands down to units; leading
        // slots are hidden so the number is right-aligned in slot 3.
        Transform transNums = base.transform.Find("ImageBg/TotalTime");
        if (totalDays / 1000 > 0)
        {
            transNums.GetChild(0).gameObject.SetActive(true);
            transNums.GetChild(0).GetComponent<Image>().sprite = signNums[totalDays / 1000];
            transNums.GetChild(1).gameObject.SetActive(true);
            transNums.GetChild(1).GetComponent<Image>().sprite = signNums[(totalDays%1000)/100];
            transNums.GetChild(2).gameObject.SetActive(true);
            transNums.GetChild(2).GetComponent<Image>().sprite = signNums[(totalDays % 100) / 10];
            transNums.GetChild(3).gameObject.SetActive(true);
            transNums.GetChild(3).GetComponent<Image>().sprite = signNums[(totalDays % 10)];
        }
        else if (totalDays / 100 > 0)
        {
            transNums.GetChild(0).gameObject.SetActive(false);
            transNums.GetChild(1).gameObject.SetActive(true);
            transNums.GetChild(1).GetComponent<Image>().sprite = signNums[totalDays / 100];
            transNums.GetChild(2).gameObject.SetActive(true);
            transNums.GetChild(2).GetComponent<Image>().sprite = signNums[(totalDays % 100) / 10];
            transNums.GetChild(3).gameObject.SetActive(true);
            transNums.GetChild(3).GetComponent<Image>().sprite = signNums[(totalDays % 10)];
        }
        else if (totalDays / 10 > 0)
        {
            transNums.GetChild(0).gameObject.SetActive(false);
            transNums.GetChild(1).gameObject.SetActive(false);
            transNums.GetChild(2).gameObject.SetActive(true);
            transNums.GetChild(2).GetComponent<Image>().sprite = signNums[totalDays / 10];
            transNums.GetChild(3).gameObject.SetActive(true);
            transNums.GetChild(3).GetComponent<Image>().sprite = signNums[(totalDays % 10)];
        }
        else
        {
            transNums.GetChild(0).gameObject.SetActive(false);
            transNums.GetChild(1).gameObject.SetActive(false);
            transNums.GetChild(2).gameObject.SetActive(false);
            transNums.GetChild(3).gameObject.SetActive(true);
            transNums.GetChild(3).GetComponent<Image>().sprite = signNums[totalDays];
        }

        // Same Sunday-as-7 mapping as in the day loop, used to find today's entry in dayConfig.
        int nowDayIndex = 7;

        if(dayOfWeek != DayOfWeek.Sunday)
        {
            nowDayIndex = (int)dayOfWeek;
        }

        SignInInfo.DayInfo nowDayInfo = signInfo.dayConfig.Find(s => s.day == nowDayIndex);
        // The status is copied now, so the main button reacts to the status at Refresh time until
        // the next Refresh.
        int nowStatus = nowDayInfo.status;

        {
            buttonSignIn.gameObject.SetActive(true);
            // Clears listeners from earlier Refresh calls so that one press sends at most one
            // request.
            buttonSignIn.onClick.RemoveAllListeners();
            buttonSignIn.onClick.AddListener(() =>
            {
                switch (nowStatus)
                {
                    case 0:
                        WebSendMessage.Instance().SendSignInService(nowDayInfo.day);

                        break;
                    case 1:
                        CommonFunc.ShowMessage("今天已经签到过了");

                        break;
                    // Status 2 on the main button does nothing here; make-up sign-ins go through
                    // the day item's confirmation dialog.
                    case 2:
                        break;
                    case 3:
                        if (dayOfWeek == DayOfWeek.Monday)
                        {
                            WebSendMessage.Instance().SendSignInService(nowDayInfo.day);
                        }
                        else
                        {
                            CommonFunc.ShowMessage("每天至少玩一局游戏才能签到哦");
                        }
                        break;
                    default:
                        break;
                }
            });
        }
    }

    /// <summary>
    /// Only hides the dialog; its items stay in place until the next Refresh rebuilds them.
    /// </summary>
    public void OnClick_Return()
    {
        gameObject.SetActive(false);
    }

    void OnClick_VIP()
    {
        // Stops when the login check fails; what that check shows is up to UIRootManager.
        if (!UIRootManager.CheckLogin(this.gameObject))
        {
            return;
        }

        // Looks up the shared UI root by absolute path; this dialog is hidden only when both that
        // object and its Support child are found, otherwise nothing changes.
        GameObject reUse = GameObject.Find("/Canvas/UIRoot/ReUseUI");

        if (reUse != null)
        {
            Transform trVIP = reUse.transform.Find("Support");
            if (trVIP != null)
            {
                trVIP.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Shows reward popups after a sign-in result: a week popup first when weekIndex is not -1,
    /// then the day popup. Both are children of this dialog, so the later day popup is drawn above
    /// the week popup.
    /// </summary>
    internal void RecvSignIn(int dayInWeek, int weekIndex)
    {
        if (weekIndex != -1)
        {
            GameObject weekSignGo = Instantiate(signInRewardPrefab, base.transform, false);
            weekSignGo.name = "weekConfirm";

            // weekIndex is used directly as a position in weekConfig, and the entry's itemClass
            // picks the label and sprite.
            SignInInfo.WeekInfo info = signInfo.weekConfig[weekIndex];
            switch (info.itemClass)
            {
                case 1:
                    weekSignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("金币：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    weekSignGo.transform.Find("ImageReward").GetComponent<Image>().sprite = rewards[0];

                    break;
                case 3:
                    weekSignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("局卡：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    weekSignGo.transform.Find("ImageReward").GetComponent<Image>().sprite = rewards[1];

                    break;
                case 4:
                    weekSignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("魅力：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2": "");
                    weekSignGo.transform.Find("ImageReward").GetComponent<Image>().sprite = rewards[2];

                    break;
                // Item classes other than 1, 3 and 4 use a generic label and load the lit icon
                // from the entry's URL through AsyncImageDownload on the popup root.
                default:
                    weekSignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("奖励：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    weekSignGo.GetComponent<AsyncImageDownload>().SetAsyncImage(info.lightIcon,
                        weekSignGo.transform.Find("ImageReward").GetComponent<Image>());

                    break;
            }

            weekSignGo.transform.Find("ImageVIP").gameObject.SetActive(NetManager.Instance().userData.isvip);

            // Closing the week popup only destroys it; the refresh requests come from the day
            // popup's button.
            weekSignGo.transform.Find("Button").GetComponent<Button>().onClick.AddListener(()=>
            {
                Destroy(weekSignGo.gameObject);
            });
        }

        GameObject daySignGo = Instantiate(signInRewardPrefab, base.transform, false);
        daySignGo.name = "dayConfirm";

        {
            // The day entry is found by its day number, not its position, so dayInWeek is expected
            // to be 1..7 like the day field.
            SignInInfo.DayInfo info = signInfo.dayConfig.Find(s => s.day == dayInWeek);
            switch (info.itemClass)
            {
                case 1:
                    daySignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("金币：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    daySignGo.transform.Find("ImageReward").GetComponent<Image>().sprite = rewards[0];

                    break;
                case 3:
                    daySignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("局卡：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    daySignGo.transform.Find("ImageReward").GetComponent<Image>().sprite = rewards[1];

                    break;
                case 4:
                    daySignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("魅力：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    daySignGo.transform.Find("ImageReward").GetComponent<Image>().sprite = rewards[2];

                    break;
                default:
                    daySignGo.transform.Find("Text").GetComponent<Text>().text = string.Format("奖励：+{0}{1}",
                        info.num,
                        NetManager.Instance().userData.isvip ? " X2" : "");
                    daySignGo.GetComponent<AsyncImageDownload>().SetAsyncImage(info.lightIcon,
                        daySignGo.transform.Find("ImageReward").GetComponent<Image>());

                    break;
            }

            daySignGo.transform.Find("ImageVIP").gameObject.SetActive(NetManager.Instance().userData.isvip);

            // Closing the day popup asks for the user's data and the sign-in state again before
            // destroying the popup.
            daySignGo.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                WebSendMessage.Instance().SendQuerySignInService();

                Destroy(daySignGo.gameObject);
            });
        }
    }

    /// <summary>
    /// Chooses an item icon: classes 1, 3 and 4 use local sprite pairs, with the first sprite for
    /// status 1 and the second otherwise. Other classes load the light URL for status 1 and the
    /// dark URL for any other status through the AsyncImageDownload component on the same object.
    /// </summary>
    void SetIcon(Transform imageTrans, int itemClass, int status, string lightIconUrl, string darkIconUrl)
    {
        Image image = imageTrans.GetComponent<Image>();
        switch (itemClass)
        {
            case 1:
                if (status == 1)
                {
                    image.sprite = golds[0];
                }
                else
                {
                    image.sprite = golds[1];
                }

                break;
            case 3:
                if (status == 1)
                {
                    image.sprite = jukas[0];
                }
                else
                {
                    image.sprite = jukas[1];
                }

                break;
            case 4:
                if (status == 1)
                {
                    image.sprite = meilis[0];
                }
                else
                {
                    image.sprite = meilis[1];
                }

                break;
            default:
                if (status == 1)
                {
                    imageTrans.GetComponent<AsyncImageDownload>().SetAsyncImage(lightIconUrl, image);
                }
                else
                {
                    imageTrans.GetComponent<AsyncImageDownload>().SetAsyncImage(darkIconUrl, image);
                }

                break;
        }
    }
}
