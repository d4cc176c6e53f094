/*
 * Shows a countdown hint while players' shared skill choices are pending, or while the game is
 * recovering. ShowPlayerSkill and ShowGameRecovering set hintType, write the first text and call
 * StartCountDown, which schedules UpdateDownTimeImage once per second. Each tick goes through
 * UpdateTime, which picks the text format from hintType, rewrites textHint with the remaining
 * seconds and keeps the panel active only while timeout is above zero. UpdateSkillHintNames
 * shortens the list of named players as their results arrive, and Close or a count reaching zero
 * stops the timer and hides the panel.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 尚未确认玩家操作时的提示入口，一般用于共享技能卡牌
/// </summary>
public class Wonder_PanelPlayerAcitonHint : MonoBehaviour
{
    public Text textHint;   // 提示

    /// <summary>
    /// Chooses which text format UpdateTime rebuilds; Show(string) leaves it unchanged.
    /// </summary>
    private HintType hintType = HintType.PLAYER_SKILL;
    /// <summary>
    /// Remaining seconds shown in the text; it is 0 whenever no countdown is running.
    /// </summary>
    private int timeout = 0;
    /// <summary>
    /// Keys are user ids as strings, parsed with int.Parse to look up nicknames.
    /// </summary>
    private Dictionary<string, Wonder_SkillData> allPlayerOptions;

    public enum HintType
    {
        PLAYER_SKILL = 0,
        GAME_RECOVERING,
    }

    // 只显示文本，不做任何状态变更，文本为空时仅使用默认文本
    public void Show(string str)
    {
        // Looks up the child named "Text" on each call rather than using textHint.
        Text textView = transform.Find("Text").GetComponent<Text>();
        textView.gameObject.SetActive(true);
        if (str != null)
        {
            textView.text = str;
        }
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    // 显示玩家技能信息
    private string player_name = "";
    /// <summary>
    /// Names are joined with "、" in key order, so players A and B give "A、B". The dictionary is
    /// kept by reference, so later UpdateSkillHintNames calls remove entries from the caller's own
    /// dictionary. The text first shows the timeout argument, and StartCountDown then rewrites it
    /// with the same value.
    /// </summary>
    public void ShowPlayerSkill(Dictionary<string, Wonder_SkillData> allPlayerOptions, int timeout)
    {
        hintType = HintType.PLAYER_SKILL;

        string userNames = "";
        this.allPlayerOptions = allPlayerOptions;
        foreach (string key in allPlayerOptions.Keys)
        {
            Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(int.Parse(key));
            if (userNames.Equals(""))
            {
                userNames = playerData.nickName;
            }
            else
            {
                userNames += "、" + playerData.nickName;
            }
        }

        player_name = userNames;

        textHint.gameObject.SetActive(true);
        if (player_name != null)
        {
            textHint.text = string.Format("玩家 <color=#09FFFFFF>{0}</color> 触发技能 ({1}) ", player_name, timeout);
        }
        StartCountDown(timeout);
        gameObject.SetActive(true);
    }

    // 游戏恢复中
    public void ShowGameRecovering(int timeout)
    {
        hintType = HintType.GAME_RECOVERING;

        textHint.gameObject.SetActive(true);
        textHint.text = string.Format("游戏恢复中，请稍侯......({0})", timeout);
        StartCountDown(timeout);
        gameObject.SetActive(true);
    }

    // 关闭所有定时器
    public void Close()
    {
        StopCountDown();
    }

    // 当确认玩家是否拿破仑卡牌时调用
    public void UpdateSkillHintNames(Dictionary<string, Wonder_ActionData> result)
    {
        // This is the same dictionary that ShowPlayerSkill stored, so removing a key here also
        // removes it there. For example, if the options hold users 101 and 102 and a result
        // arrives for 101, only 102's nickname stays in the text.
        Dictionary<string, Wonder_SkillData> toProcessPlayerOptions = allPlayerOptions;
        
        foreach (var key in result.Keys)
        {
            if (toProcessPlayerOptions.ContainsKey(key))
            {
                toProcessPlayerOptions.Remove(key);
            }
        }
        
        // When every pending player has a result, the count is 0 and the text and visibility are
        // left as they were.
        if (toProcessPlayerOptions != null && toProcessPlayerOptions.Count > 0)
        {
            string userNames = "";
            foreach (string key in toProcessPlayerOptions.Keys)
            {
                Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(int.Parse(key));
                if (userNames.Equals(""))
                {
                    userNames = playerData.nickName;
                }
                else
                {
                    userNames += "、" + playerData.nickName;
                }
            }
            
            player_name = userNames;
            // Uses the field timeout, which holds the seconds left in the running countdown rather
            // than the value first shown.
            textHint.text = string.Format("玩家 <color=#09FFFFFF>{0}</color> 触发技能 ({1}) ", player_name, timeout);
            gameObject.SetActive(timeout > 0);
        }
    }

    public void UpdateGameRecoveringTime()
    {
        textHint.text = string.Format("游戏恢复中，请稍侯......({0})", timeout);
        gameObject.SetActive(timeout > 0);
    }
    
    public void UpdateSkillHintTime()
    {
        textHint.text = string.Format("玩家 <color=#09FFFFFF>{0}</color> 触发技能 ({1}) ", player_name, timeout);
        gameObject.SetActive(timeout > 0);
    }

    public void UpdateTime()
    {
        switch (hintType)
        {
            case HintType.PLAYER_SKILL:
                UpdateSkillHintTime();
                break;
            case HintType.GAME_RECOVERING:
                UpdateGameRecoveringTime();
                break;
        }
    }

    public void StartCountDown(int timeout)
    {
        // A non-positive timeout leaves any running countdown and the current text untouched.
        if (timeout <= 0)
        {
            return;
        }

        // StopCountDown zeroes timeout and refreshes, which deactivates the panel; the UpdateTime
        // call below reactivates it with the new value.
        StopCountDown();

        this.timeout = timeout;
        UpdateTime();
        if (IsInvoking("UpdateDownTimeImage"))
        {
            CancelInvoke("UpdateDownTimeImage");
        }
        // The first tick runs at once, so the starting value is displayed again before it starts
        // to decrease.
        InvokeRepeating("UpdateDownTimeImage", 0f, 1f);
    }

    public void StopCountDown()
    {
        timeout = 0;
        UpdateTime();
        CancelInvoke("UpdateDownTimeImage");
    }

    /// <summary>
    /// Trace for timeout 3: the ticks at 0s, 1s and 2s show 3, 2 and 1 and bring the count down to
    /// 0. The tick at 3s shows 0, which deactivates the panel, and StopCountDown cancels the
    /// repetition.
    /// </summary>
    void UpdateDownTimeImage()
    {
        UpdateTime();

        if (timeout > 0)
        {
            timeout--;
        }
        else
        {
            StopCountDown();
        }
    }
}
