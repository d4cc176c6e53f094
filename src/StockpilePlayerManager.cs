/*
 * Binds one player's seat UI to a Stockpile_PlayerBean: the score text shows playerBean.money, and
 * the turn flag's Image fill shows the remaining action time. ResetPlayerControl swaps in a fresh
 * bean, blanks texts and sprites, hides the flags, then calls RefreshPlayerGameShowInfo so the
 * score shows the new bean's money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class StockpilePlayerManager : AlvaraBasePlayerControl
{
	public Stockpile_PlayerBean playerBean = new Stockpile_PlayerBean();

    //玩家的动作卡牌
    public List<GameObject> actionCards_player = new List<GameObject> ();

    //速度计
    public GameObject leftTime;
    //积分
    public Text text_score;

    public Image seatNum;

    public int index = 0;

    public Text text_addMoney;

    public Text text_leftTime;
    public override AlvaraBasePlayerBean GetPlayerBean ()
    {
        return playerBean;
    }

    //玩家信息复原
    public override void ResetPlayerControl()
    {
        playerBean = new Stockpile_PlayerBean();

        label_nickname.text = null;
        text_score.text = null;

        text_leftTime.text = null;

        // Only seatNum and image_skin are null-checked; the other referenced fields are used
        // directly and must be assigned.
        if(seatNum!=null)
            seatNum.sprite = null; 

        if(image_skin!=null)
            image_skin.sprite = null;

        flag_turn.SetActive(false);

        //vip标志
        flag_vip.SetActive(false);

        flag_turn.SetActive(false);
       
        flag_speaking.SetActive(false);
        //降分标志
        flag_cover.SetActive(false);
        RefreshPlayerGameShowInfo();
    }

    //修改游戏中显示的预约玩家信息
    public override void RefreshPlayerGameShowInfo()
    {
        text_score.text = playerBean.money.ToString();
    }

    //刷新玩家的倒计时
    public override void RefreshPlayerActionTime(float persent,bool hasChanged, int second)
    {
        // persent goes straight to fillAmount, which Image clamps to 0–1, so 0.5 fills half the
        // turn flag.
        flag_turn.GetComponent<Image>().fillAmount = persent;
        // The seconds text is rewritten only when hasChanged is set, so it keeps its last value
        // between updates.
        if (hasChanged) {
            text_leftTime.text = second.ToString ();
        }
    }
}
