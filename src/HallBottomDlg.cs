/*
 * Switches the hall's pages from the bottom bar. Each page is a Transform in pages, indexed by the
 * HallPageEnum value. Setting ShowingPage hides the old page, shows the new one and hides the bar
 * itself on the rank and personal pages. Some buttons also trigger data refreshes. Achievement and
 * Shop leave the page system: Achievement toggles Canvas children, and Shop loads a separate
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HallBottomDlg : MonoBehaviour
{
    [SerializeField]
    HallPageEnum showingPage;
    [SerializeField]
    Transform[] pages;
    public HallPageEnum ShowingPage
    {
        get
        {
            return showingPage;
        }
        // SwitchNewPage runs before the field changes, so it still sees the old page and can hide
        // it.
        set
        {
            SwitchNewPage(value);
            showingPage = value;
        }
    }
    // Use this for initialization
    void Start () {
        // If the serialized showingPage is already main, SwitchNewPage returns at once and no page
        // is toggled.
        ShowingPage = HallPageEnum.main;
    }

    public void OnClick_Main()
    {
        AudioManager.Instance().PlayBtnClick();
        if (ShowingPage == HallPageEnum.main)
        {
            return;
        }

        // Without an assigned main page the switch is skipped, and so is the room-list refresh.
        if (pages[0] == null)
        {
            return;
        }

        ShowingPage = HallPageEnum.main;

        // The main page's room list is refreshed each time the player comes back to it.
        GameObject obj = GameObject.Find("Canvas/Hall");
        if(obj != null)
        {
            obj.GetComponent<HallDlg>().SendFreshRoomList(true);
        }
    }

    /// <summary>
    /// Shows the Achievement panel and hides Hall and HallBottom directly, without changing
    /// ShowingPage.
    /// </summary>
    public void OnClick_Achievement()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform trans = GameObject.Find("Canvas").transform;
        trans.Find("Achievement").gameObject.SetActive(true);
        trans.Find("Hall").gameObject.SetActive(false);
        trans.Find("HallBottom").gameObject.SetActive(false);
	}


    public void OnClick_Rank()
    {
        AudioManager.Instance().PlayBtnClick();
        if (ShowingPage == HallPageEnum.rank)
        {
            return;
        }        

        if (pages[2] == null)
        {
            return;
        }

        ShowingPage = HallPageEnum.rank;

        GameObject obj = GameObject.Find("Canvas/Rank");
        if (obj != null)
        {
            obj.GetComponent<RankDlg>().SendFreshRankList(RankType.Power);
        }

    }

    public void OnClick_Shop()
    {
        AudioManager.Instance().PlayBtnClick();
        // Records that the shop was opened from the hall before that scene loads.
        ShopDlg.callScene = CallScene.Hall;
        SceneManager.LoadScene("Shop");
    }

    public void OnClick_Personal()
    {
        AudioManager.Instance().PlayBtnClick();
        if (ShowingPage == HallPageEnum.personal)
        {
            return;
        }
        if (pages[4] == null)
        {
            return;
        }

        ShowingPage = HallPageEnum.personal;
	}

    /// <summary>
    /// Hides the page at the old ShowingPage index and shows the one for newPage, skipping null
    /// slots. Switching to the page already shown does nothing.
    /// </summary>
    void SwitchNewPage(HallPageEnum newPage)
    {
        if (newPage == ShowingPage)
        {
            return;
        }
        var curPageTransform = pages[(int)ShowingPage];
        if (curPageTransform)
        {
            curPageTransform.gameObject.SetActive(false);
        }

        var newPageTransform = pages[(int)newPage];
        if (newPageTransform)
        {
            newPageTransform.gameObject.SetActive(true);
        }

        // The bottom bar stays visible on every page except personal and rank.
        GameObject.Find("Canvas").transform.Find("HallBottom").gameObject.SetActive(!(newPage == HallPageEnum.personal) && !(newPage == HallPageEnum.rank));

    }

    /// <summary>
    /// Shows or hides the reminder dot on the achievement button.
    /// </summary>
    public void ShowAchivementRedDot(bool bVisible)
    {
        transform.Find("ButtonAchievement/IconRemind").gameObject.SetActive(bVisible);
    }
}
