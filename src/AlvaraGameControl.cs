/*
 * Game-scene controller that plays incoming messages one at a time and shows toasts. HoldAMessage
 * queues messages, and the CompleteAMessage coroutine passes each to the ReceiveAMessage override,
 * then waits until the subclass signals it is done before taking the next. A backlog of more than
 * two messages calls AsyDataForPause, which in online mode asks the network layer to recover the
 * game. ShowToast sizes a toast panel to its text and slides it in and out with a DOTween
 * sequence.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using DG.Tweening;
using Debug = UnityEngine.Debug;

public class AlvaraGameControl : AlvaraBaseControl
{
    [HideInInspector]
    public GameMode mode;

    public StoneGameVersion stoneVersion;

    /// <summary>
    /// FIFO of messages not yet passed to ReceiveAMessage.
    /// </summary>
    private List<string> messagesHolder = new List<string>();
    /// <summary>
    /// False while a message is being handled; set true again by CompleteMessage or
    /// ResetMessagesHolder.
    /// </summary>
    private bool currentMessageComplete = true;

    [HideInInspector]
    public bool isReady = false;

    //active显示层
    public Transform layer_activeShow;

    public GameObject toast;
    private Sequence toastSequence;


    public GameObject guideView;
    [HideInInspector]
    public string[] guideDatas;
    [HideInInspector]
    public int guideIndex;
    [HideInInspector]
    public GameObject ParentGameObjec;
    [HideInInspector]
    public int guideStep;
    [HideInInspector]
    public GameObject ChildGameObjec;


    public void HoldAMessage(string message)
    {
        messagesHolder.Add(message);
        // Starts the coroutine only when idle and this is the only queued message; otherwise the
        // running coroutine will take it.
        if (currentMessageComplete && messagesHolder.Count == 1)
        {
            StartCoroutine(CompleteAMessage());
        }
        else if (messagesHolder.Count > 2)
        {
            // A third waiting message means playback is behind, so state is resynced instead.
            AsyDataForPause();
        }
    }

    public IEnumerator CompleteAMessage()
    {

        if (messagesHolder.Count > 0)
        {
            currentMessageComplete = false;
            string message = messagesHolder[0];
            messagesHolder.RemoveAt(0);
            ReceiveAMessage(message);
        }
        // ReceiveAMessage must lead to InvokeCompleteMessage or ResetMessagesHolder, or this wait
        // never ends and the queue stalls.
        yield return new WaitUntil(() =>
        {
            return currentMessageComplete;
        });
        // Each message is handled by a fresh coroutine started from the previous one.
        if (messagesHolder.Count > 0)
        {
            StartCoroutine(CompleteAMessage());
        }
        else if (mode == GameMode.History)
        {
            // Once the queue drains in history mode, the next replay message is requested, paced
            // by GetHistoryDuration.
            CommonFunc.RunReplayMsg(GetHistoryDuration());
        }
    }


    public virtual void ReceiveAMessage(string message)
    {

    }
    public void InvokeCompleteMessage(float afterTime = 0f)
    {
        // Invoked by method name, so renaming CompleteMessage would stop completion without a
        // compile error.
        Invoke("CompleteMessage", afterTime);
    }

    private void CompleteMessage()
    {
        currentMessageComplete = true;
    }

    public void ResetMessagesHolder()
    {
        // Marking complete lets a waiting coroutine resume; it then finds the new empty list and
        // stops.
        currentMessageComplete = true;
        messagesHolder = new List<string>();
    }

    public virtual void AsyDataForPause()
    {
        //服务器真实数据消息队列大于2，不打印队列
        if (mode == GameMode.Online)
        {
            // Online only; other modes keep playing the backlog in order.
            NetManager.Instance().RecoverGame();
        }
    }

    public virtual float GetHistoryDuration()
    {
        return 1;
    }

    #region 一些通用方法

    public void ShowToast(string msg)
    {
        ShowToast(msg, 1f);
    }

    public void ShowToast(string msg, float showTime)
    {

        toast.transform.SetAsLastSibling();
        // The toast must have a child named "Text" with a Text component.
        Text text = toast.transform.Find("Text").gameObject.GetComponent<Text>();
        float width = 500, height = 80;
        // Makes the font render these glyphs so GetCharacterInfo below returns their advances.
        text.font.RequestCharactersInTexture(msg, text.fontSize, FontStyle.Normal);
        float strWidth = 0;
        for (int i = 0; i < msg.Length; i++)
        {
            CharacterInfo ch;
            text.font.GetCharacterInfo(msg[i], out ch, text.fontSize);
            strWidth += ch.advance;
        }
        // Short text keeps an 80-high panel and widens it to fit. For example, strWidth 200 gives
        // width 320.
        if (strWidth < 380)
        {
            width = strWidth + 120;
        }
        else
        {
            // Long text keeps width 500 and adds 40 per 380-pixel line plus 40. For example,
            // strWidth 900 gives ceil(2.37) = 3, so height is 160.
            height = 40 * Mathf.Ceil((float)strWidth / 380) + 40;
        }
        toast.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // Starts the panel just above the top edge, hidden, so it can slide down.
        toast.transform.localPosition = new Vector3(0, Screen.height / 2 + height / 2, 0);
        if (toastSequence != null)
        {
            // Completing the previous sequence runs its onComplete and hides the old toast before
            // this one is shown.
            toastSequence.Complete();
        }
        toast.SetActive(true);
        text.text = msg;
        toastSequence = DOTween.Sequence();
        // Slides down to y = 200 in 0.3 s, waits showTime, then slides back up in 0.2 s.
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0, 200, 0), 0.3f, false).SetEase(Ease.OutBack));
        toastSequence.AppendInterval(showTime);
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0, Screen.height / 2 + height / 2, 0), 0.2f, false));
        // The panel is hidden only after the slide-out ends.
        toastSequence.onComplete = delegate
        {
            toast.SetActive(false);
        };

    }
    #endregion



    public void FitMainCarmeraSizeToScreen()
    {
    }

    public void FitMainCameraFieldViewToScreen(int aimWidth, int aimHeight, float aimField)
    {
    }

    public void FitSpecialPhonesOfTransform(Transform aimTransform)
    {
    }

    public void FitSpecialPhoneForTransform(Transform aimTransform)
    {
    }

    public void FitCanvasScaler(CanvasScaler scaler, bool isLandscape)
    {
        int screenWidth = 0;
        int screenHeight = 0;
        if (Screen.width > Screen.height)
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
        else
        {
            // The long side always goes into screenWidth, so the ratio below is independent of
            // orientation.
            screenHeight = Screen.width;
            screenWidth = Screen.height;
        }
        // Short side over long side. For example, 1536×2048 gives 0.75 and changes the match,
        // while 1080×2400 gives 0.45 and leaves the scaler as set.
        if ((float)screenHeight / (float)screenWidth > 0.5622189f)
        {
            scaler.matchWidthOrHeight = isLandscape ? 0 : 1;
        }
    }


}
