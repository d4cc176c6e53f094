/*
 * Drives the discard-pile widget. It shows the last card code in LLData's chupaicards as the top
 * image, or a transparent sprite when the list is empty. It opens one ShowCardStack popup under
 * the Canvas listing either chupaicards or removecardfortwo. It also runs a per-second countdown:
 * StartCountDown arms it, Update ticks it through CountDown each frame, and at zero it sets
 * LLData's TimeoutFlag, which StartCountDown resets to false.
 */
using UnityEngine;
using UnityEngine.UI;

public class LLAbandonCardController : MonoBehaviour {
    public GameObject showCardStackPrefab;

    // 表示透明的图片
    public Sprite alpha0Img;

    // 倒计时总秒数
    private int timenum = 0;

    // 标记是否重新计时
    private bool reloadTimenum = false;

    // 倒计时用的计时器
    private float totalTime = 0;

    // 倒计时的文本显示
    private Text timerText;

    void Start () {

        // timerText is assigned only here, so StartCountDown and the countdown need Start to have
        // run first.
        timerText = transform.Find("Text").GetComponent<Text>();
    }
    // 选择牌变化后重新设置TopImage
    public void ChangeAbandonTopImageWithCardCode(int cardcode)
    {
        GameObject cardPrefab = LLGame.GetLLGameScript().GetCardPrefab(cardcode);

        transform.Find("TopImage").GetComponent<Image>().sprite = cardPrefab.GetComponent<Image>().sprite;
    }
    // 选择牌变化后重新设置TopImage
    public void ChangeAbandonTopImage()
    {
        if (LLData.Instance().chupaicards.Count > 0)
        {
            // The last entry of chupaicards is used, so the top image follows the most recently
            // added card code.
            GameObject cardPrefab = LLGame.GetLLGameScript().GetCardPrefab(LLData.Instance().chupaicards[LLData.Instance().chupaicards.Count-1]);

            transform.Find("TopImage").GetComponent<Image>().sprite = cardPrefab.GetComponent<Image>().sprite;
        }else
        {
            transform.Find("TopImage").GetComponent<Image>().sprite = alpha0Img;
        }
    }
    // 使放弃卡牌的顶部牌为空图片
    public void ClearAbandonTopImage()
    {
        transform.Find("TopImage").GetComponent<Image>().sprite = alpha0Img;
    }
    /// <summary>
    ///  Click on Abandon TopImage
    /// </summary>
    public void OnClickAbandonTopImage()
    {
        if (LLData.Instance().chupaicards.Count <= 0)
            return;

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
            return;

        // An earlier popup with this name is destroyed before the new one is created, so repeated
        // clicks replace the popup instead of stacking copies.
        Transform showcardstack = canvas.transform.Find("ShowCardStack");

        if (showcardstack != null)
        {
            Destroy(showcardstack.gameObject);
        }


        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.paiDui);
        GameObject go = Instantiate(showCardStackPrefab, canvas.transform);
        go.name = "ShowCardStack";
        go.GetComponent<LLShowCardController>().ShowCardStack(LLData.Instance().chupaicards);
    }
    /// <summary>
    ///  Click on the cards removed for two players
    /// </summary>
    public void OnClickRemoveForTwo()
    {
        // Same flow as OnClickAbandonTopImage but lists removecardfortwo; with an empty list or no
        // Canvas, no sound plays and nothing opens.
        if (LLData.Instance().removecardfortwo.Count <= 0)
            return;

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
            return;

        Transform showcardstack = canvas.transform.Find("ShowCardStack");

        if (showcardstack != null)
        {
            Destroy(showcardstack.gameObject);
        }

        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.paiDui);
        GameObject go = Instantiate(showCardStackPrefab, canvas.transform);
        go.name = "ShowCardStack";
        go.GetComponent<LLShowCardController>().ShowCardStack(LLData.Instance().removecardfortwo);
    }

	// Update is called once per frame
	void Update () {
        if (reloadTimenum == true)
        {
            if (timenum > 0)
            {
                CountDown();
            }
            else {
                // Clearing reloadTimenum here means TimeoutFlag is raised once per countdown, not
                // every frame afterwards.
                reloadTimenum = false;
                timerText.text = null;
                timenum = 0;
                LLData.Instance().TimeoutFlag = true;
            }
            
        }
    }
    // 倒计时
    private void CountDown()
    {
        // Frame time accumulates and one second is subtracted when it reaches 1; totalTime is
        // reset to 0, so the overshoot is dropped. With 0.4 s frames the sum goes 0.4, 0.8, 1.2,
        // then ticks and loses the extra 0.2 s.
        totalTime += Time.deltaTime;
        if (totalTime >= 1f)
        {
            timenum--;
            timerText.text = timenum + "";
            totalTime = 0;
        }
    }
    public void StartCountDown(int timeServer)
    {
        // Zero only blanks the text; reloadTimenum and TimeoutFlag are left alone, so a running
        // countdown keeps going. A negative value arms it and times out on the next frame.
        if (timeServer == 0) {
            timerText.text = null;
            return;
        }
            
        LLData.Instance().TimeoutFlag = false;
        reloadTimenum = true;
        // totalTime is not reset, so restarting mid-count carries the partial second already
        // accumulated into the first tick.
        timenum = timeServer;
        timerText.text = timenum + "";
    }
}
