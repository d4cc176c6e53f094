using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Carcassonne tutorial (/Canvas/Tutorial). It walks the player through one round: 4 put the
/// tile on a free cell, 5 turn it, 6 confirm it, 7 put a marker, 8 confirm the marker. Each step's
/// prompt is shown in the Hint text; an action for any other step than the expected one is refused.
/// The ask panel's skip, and the lesson once done, lead the player out.
/// </summary>
public class CCS_Tutorial : MonoBehaviour
{
    const int FirstStep = 4;
    const int LastStep = 8;

    static readonly string[] prompts =
    {
        "点击高亮的空位，放下这张地块",
        "点击地块可以旋转它，让边缘与相邻地块吻合",
        "点击确定，放好这张地块",
        "点击地块上的圆框，放下一个小人",
        "点击确定，结束这一回合",
    };

    int step = FirstStep;

    void Start()
    {
        ShowPrompt();
    }

    /// <summary>Offers the tutorial: the ask panel under this object is shown.</summary>
    public void ShowAskGuide()
    {
        gameObject.SetActive(true);
        transform.Find("AskGuide").gameObject.SetActive(true);
    }

    /// <summary>The ask panel's start button: the panel closes and the guided round is dealt, as a
    /// game against the computer starts once its scene has loaded.</summary>
    public void OnClick_StartGuide()
    {
        transform.Find("AskGuide").gameObject.SetActive(false);
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne msgCarcassonne)
        {
            msgCarcassonne.RootGameStart();
        }
    }

    /// <summary>The ask panel's skip button: the player leaves at once.</summary>
    public void OnClick_Skip()
    {
        Leave();
    }

    /// <summary>Out of the tutorial as the top bar's return leaves a game: the mode back to online,
    /// then Login during the first-run guide, else Hall.</summary>
    void Leave()
    {
        FindObjectOfType<CCS_GameTopDlg>().OnClick_Return();
    }

    /// <summary>
    /// Whether the action of step nStep may go on. The step the player is at may also be done
    /// again (turning the tile more than once); the next step moves the tutorial on.
    /// </summary>
    public bool GoNextStep(int nStep)
    {
        if (step > LastStep)
        {
            return true;
        }
        if (nStep == step - 1 && nStep == FirstStep + 1)
        {
            return true;
        }
        if (nStep != step)
        {
            return false;
        }
        step++;
        ShowPrompt();
        // The bottom buttons stay hidden in the lesson: its OK shows for the two steps that ask for it.
        GameObject.Find("/Canvas").transform.Find("GameBottom/ButtonOK").gameObject.SetActive(step == FirstStep + 2 || step == LastStep);
        return true;
    }

    /// <summary>The OK/Cancel buttons show once the tile has been turned to fit.</summary>
    public bool GetBtmBtnVisible()
    {
        return step > FirstStep + 1;
    }

    public int GetStep()
    {
        return step;
    }

    void ShowPrompt()
    {
        Text hint = transform.Find("Hint").GetComponentInChildren<Text>();
        if (step <= LastStep)
        {
            hint.text = prompts[step - FirstStep];
        }
        else
        {
            hint.text = "教学完成！";
            // The player reads it, then is led out.
            Invoke("Leave", 2f);
        }
    }
}
