/*
 * Hosts the competition list with its detail, schedule and sign-up confirmation panels. Enabling
 * it fetches the race list shortly afterwards and starts a loop that updates every CompetitionItem
 * countdown every 10 seconds. ShowAskSignUpDlg stores the chosen race that the confirm button
 * reads, so it must run first.
 */
using System.Collections;
using SG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompetitionDlg : MonoBehaviour
{
    [SerializeField] private GameObject detail;
    [SerializeField] private GameObject schedule;
    [SerializeField] private GameObject askSignUp;
    public Sprite[] sprItemBg;
    private CompetitionInfo curInfo;
    /// <summary>
    /// Cached so the countdown loop reuses one wait object on each cycle.
    /// </summary>
    private WaitForSeconds wait10sec = new WaitForSeconds(10f);

    private void OnEnable()
    {
        // Invoke finds the method by name, so renaming OnDragDownEnd stops the initial fetch.
        Invoke("OnDragDownEnd", 0.25f);
        StartCoroutine(RefreshTimeLeft());
    }

    private void OnDisable()
    {
        StopCoroutine(RefreshTimeLeft());
    }

    private void Start()
    {
        Canvas.ForceUpdateCanvases();
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        // Back closes an open sub-panel first, detail before schedule, and leaves the dialog only
        // when neither is open.
        if (detail.activeSelf)
        {
            detail.SetActive(false);
            return;
        }
        if (schedule.activeSelf)
        {
            schedule.SetActive(false);
            return;
        }
        // Competition data is reset before leaving. The Login scene returns to the main panel's PK
        // view, while other scenes return to the hall panels.
        NetManager.Instance().userData.ResetCompetitionData();
        if (SceneManager.GetActiveScene().name == "Login")
        {
            gameObject.SetActive(false);
            var canvas = UIRootManager.Instance.transMainPanel.Find("UpPanel");
            if (canvas != null)
            {
                var pk = canvas.Find("PK");
                if (pk != null)
                {
                    pk.gameObject.SetActive(true);
                }
            }
            var ts = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
            if (ts != null)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    ts.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            var canvas = GameObject.Find("/Canvas");
            var ts = canvas.transform.Find("Hall");
            var tsBottom = canvas.transform.Find("HallBottom");
            // The dialog hides only when both hall panels exist.
            if (ts != null && tsBottom != null)
            {
                ts.gameObject.SetActive(true);
                tsBottom.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }

    public void OnClick_AskSignUpDlgConfirm()
    {
        // The cost code is 2 for diamonds, 1 for gold and 0 when free. Diamonds are checked first,
        // so a race with both costs is paid in diamonds, matching the prompt.
        var cost = 0;
        if (curInfo.raceInfo.signcoststone > 0)
        {
            cost = 2;
        }
        else if (curInfo.raceInfo.signcostgold > 0)
        {
            cost = 1;
        }
        WebSendMessage.Instance().SendSignUpRaceService(curInfo.raceInfo.raceid, cost);
        AudioManager.Instance().PlayBtnClick();
        askSignUp.SetActive(false);
    }

    public void OnClick_AskSignUpDlgCancel()
    {
        AudioManager.Instance().PlayBtnClick();
        askSignUp.SetActive(false);
    }

    public void ShowAskSignUpDlg(CompetitionInfo c)
    {
        curInfo = c;
        askSignUp.SetActive(true);
        var ts = askSignUp.transform.Find("TextContent");
        if (curInfo.raceInfo.signcoststone > 0)
        {
            ts.GetComponent<Text>().text = string.Format("需要花费{0}钻石，确定报名？", curInfo.raceInfo.signcoststone);
        }
        else if (curInfo.raceInfo.signcostgold > 0)
        {
            ts.GetComponent<Text>().text = string.Format("需要花费{0}金币，确定报名？", curInfo.raceInfo.signcostgold);
        }
        else
        {
            ts.GetComponent<Text>().text = "不需要花费任何钻石、金币，确定报名？";
        }

    }

    public void Refresh()
    {
        var scrollDesc = transform.Find("Loop Vertical Scroll Rect");
        // The view is cleared before the count is set, so the refresh starts from an empty view.
        scrollDesc.GetComponent<InitOnStart>().ClearScrollView();
        scrollDesc.GetComponent<LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.competitionInfoList.Count;
        scrollDesc.GetComponent<InitOnStart>().Refresh();
    }

    private IEnumerator RefreshTimeLeft()
    {
        while (gameObject.activeSelf)
        {
            // The first countdown update comes 10 seconds after enabling, and the loop ends once
            // the object is inactive.
            yield return wait10sec;
            var goContent = transform.Find("Loop Vertical Scroll Rect/Content");
            for (var i = 0; i < goContent.childCount; i++)
            {
                var item = goContent.GetChild(i).GetComponent<CompetitionItem>();
                if (item != null)
                {
                    item.RefreshTime();
                }
            }
        }
    }

    public void OnDragDownEnd()
    {
        // Both drag directions reload the whole race list.
        WebSendMessage.Instance().SendGetRaceListService();
    }

    public void OnDragUpEnd()
    {
        WebSendMessage.Instance().SendGetRaceListService();
    }
}
