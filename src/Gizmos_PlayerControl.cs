/*
 * Shows one player's seat panel. It keeps that player's data object and draws its counters as text
 * and digit images, and it passes two button clicks on to outside code as callbacks that carry the
 * seat number. ResetPlayerControl swaps in a fresh data object, blanks the name, skin and head
 * images, hides the status flags, and then redraws. RefreshPlayerGameShowInfo reads playerBean on
 * every call, so callers update playerBean first and then call it. Outside code assigns the two
 * callbacks, and a click with no callback assigned does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Gizmos_PlayerControl : AlvaraBasePlayerControl
{
    [HideInInspector]
    public Gizmos_PlayerBean playerBean = new Gizmos_PlayerBean();

    #region 界面数据属性
    /// <summary>
    /// Both lists are indexed directly by a digit or a count. Each must hold a sprite at every
    /// index it is used with: 0–9 for values split into tens and ones, and the full value for the
    /// order counters.
    /// </summary>
    public List<Sprite> numSprites;
    public List<Sprite> bigNumSprites;

    public Image image_bg;

    public Text text_seatNum;
    public Text text_score;
    public Image image_cardScore_num1;
    public Image image_cardScore_num2;
    public Image image_order_num1;
    public Image image_order_num2;
    public Image image_search_num1;
    public Image image_search_num2;
    public Image image_card_num1;
    public Image image_card_num2;
    public Image image_black_num1;
    public Image image_black_num2;
    public Image image_blue_num1;
    public Image image_blue_num2;
    public Image image_yellow_num1;
    public Image image_yellow_num2;
    public Image image_red_num1;
    public Image image_red_num2;
    public Image image_ball_num1;
    public Image image_ball_num2;
    public Image image_ball_num3;
    public Image image_ball_num4;

    #endregion

    #region 内部回调方法

    /// <summary>
    /// Each callback receives this player's seatNum, read through GetPlayerBean at the moment of
    /// the click.
    /// </summary>
    public Action<int> callback_ShowCardBoard;
    public Action<int> callback_ShowOrderCards;

    #endregion

    #region 唯一确定玩家数据方法
    //必须定义该方法
    public override AlvaraBasePlayerBean GetPlayerBean()
    {
        // Returns the concrete bean typed as the base class. The click handlers read seatNum
        // through this call.
        return playerBean;
    }
    #endregion

    #region 展示积分墙玩家界面
    /// <summary>
    /// 重置控件
    /// </summary>
    public override void ResetPlayerControl()
    {
        // A new object replaces the old bean rather than clearing it, so any other reference to
        // the old bean keeps its old values.
        playerBean = new Gizmos_PlayerBean();

        label_nickname.text = null;
        //控件归位
        if (image_skin != null)
            image_skin.sprite = null;
        if (image_headIcon != null)
            image_headIcon.sprite = null;

        flag_vip.SetActive(false);
        flag_offLine.SetActive(false);

        flag_turn.SetActive(false);
        flag_speaking.SetActive(false);
        flag_cover.SetActive(false);

        // Redrawing right after the reset makes the digit images show the new bean's values
        // instead of the previous player's.
        RefreshPlayerGameShowInfo();
    }

    public override void RefreshPlayerGameShowInfo()
    {
        text_score.text = string.Format("得分：{0}", playerBean.score);
        
        // Left-aligned two-digit pattern: num1 holds the tens or the only digit, and num2 appears
        // only for values above 9. For example, 14 gives tens 1 and ones 4 with num2 shown, while
        // 7 hides num2 and puts 7 on num1. A value of 100 or more would need a sprite at index 10
        // or higher.
        if(playerBean.scoreCardsNum > 9)
        {
            image_cardScore_num2.gameObject.SetActive(true);
            int tens = playerBean.scoreCardsNum/ 10;
            int ones = playerBean.scoreCardsNum % 10;
            image_cardScore_num1.sprite = numSprites[tens];
            image_cardScore_num2.sprite = numSprites[ones];
        }
        else
        {
            image_cardScore_num2.gameObject.SetActive(false);
            image_cardScore_num1.sprite = numSprites[playerBean.scoreCardsNum];
        }

        // The order counter is drawn as "wanted cards / orderMaxNum". Each value is one big sprite
        // with no tens split, so bigNumSprites must reach both values.
        image_order_num1.sprite = bigNumSprites[playerBean.wantCards.Count];
        image_order_num2.sprite = bigNumSprites[playerBean.orderMaxNum];
        //if构建卡区上限大于9
        if(playerBean.searchMaxNum > 9)
        {
            image_search_num2.gameObject.SetActive(true);
            int tens = playerBean.searchMaxNum / 10;
            int ones = playerBean.searchMaxNum % 10;
            image_search_num1.sprite = bigNumSprites[tens];
            image_search_num2.sprite = bigNumSprites[ones];
        }
        else
        {
            image_search_num2.gameObject.SetActive(false);
            image_search_num1.sprite = bigNumSprites[playerBean.searchMaxNum];
        }

        // Card and ball counts use the reverse layout: num1 is the tens image and is hidden for a
        // single digit, and the ones digit always sits on num2. For example, 8 hides num1 and puts
        // 8 on num2, while 12 shows num1=1 and num2=2.
        if(playerBean.CardNum > 9)
        {
            image_card_num1.gameObject.SetActive(true);
            int tens = playerBean.CardNum / 10;
            int ones = playerBean.CardNum % 10;
            image_card_num1.sprite = bigNumSprites[tens];
            image_card_num2.sprite = bigNumSprites[ones];
        }
        else
        {
            image_card_num1.gameObject.SetActive(false);
            image_card_num2.sprite = bigNumSprites[playerBean.CardNum];
        }

        // Each of the four colour counts uses the small digit sprites in the left-aligned pattern,
        // with the second image shown only above 9.
        if(playerBean.black > 9)
        {
            image_black_num2.gameObject.SetActive(true);
            int tens = playerBean.black / 10;
            int ones = playerBean.black % 10;
            image_black_num1.sprite = numSprites[tens];
            image_black_num2.sprite = numSprites[ones];
        }
        else
        {
            image_black_num2.gameObject.SetActive(false);
            image_black_num1.sprite = numSprites[playerBean.black];
        }

        if(playerBean.blue > 9)
        {
            image_blue_num2.gameObject.SetActive(true);
            int tens = playerBean.blue / 10;
            int ones = playerBean.blue % 10;
            image_blue_num1.sprite = numSprites[tens];
            image_blue_num2.sprite = numSprites[ones];
        }
        else
        {
            image_blue_num2.gameObject.SetActive(false);
            image_blue_num1.sprite = numSprites[playerBean.blue];
        }

        if (playerBean.yellow > 9)
        {
            image_yellow_num2.gameObject.SetActive(true);
            int tens = playerBean.yellow / 10;
            int ones = playerBean.yellow % 10;
            image_yellow_num1.sprite = numSprites[tens];
            image_yellow_num2.sprite = numSprites[ones];
        }
        else
        {
            image_yellow_num2.gameObject.SetActive(false);
            image_yellow_num1.sprite = numSprites[playerBean.yellow];
        }

        if(playerBean.red > 9)
        {
            image_red_num2.gameObject.SetActive(true);
            int tens = playerBean.red / 10;
            int ones = playerBean.red % 10;
            image_red_num1.sprite = numSprites[tens];
            image_red_num2.sprite = numSprites[ones];
        }
        else
        {
            image_red_num2.gameObject.SetActive(false);
            image_red_num1.sprite = numSprites[playerBean.red];
        }


        if(playerBean.BallNum > 9)
        {
            image_ball_num1.gameObject.SetActive(true);
            int tens = playerBean.BallNum / 10;
            int ones = playerBean.BallNum % 10;
            image_ball_num1.sprite = numSprites[tens];
            image_ball_num2.sprite = numSprites[ones];
        }
        else
        {
            image_ball_num1.gameObject.SetActive(false);
            image_ball_num2.sprite = numSprites[playerBean.BallNum];
        }

        // The ball limit uses num3 and num4 in the left-aligned pattern, so it sits beside the
        // current ball count drawn on num1 and num2.
        if(playerBean.ballMaxNum > 9)
        {
            image_ball_num4.gameObject.SetActive(true);
            int tens = playerBean.ballMaxNum / 10;
            int ones = playerBean.ballMaxNum % 10;
            image_ball_num3.sprite = numSprites[tens];
            image_ball_num4.sprite = numSprites[ones];
        }
        else
        {
            image_ball_num4.gameObject.SetActive(false);
            image_ball_num3.sprite = numSprites[playerBean.ballMaxNum];
        }
    }


    /// <summary>
    /// 刷新行动倒计时(必须定义)
    /// </summary>
    /// <param name="persent">圆环百分比</param>
    /// <param name="hasChanged">行动倒计时是否发生了变化？只有在变化之后才时才会刷新图片和抛事件，以减少SetActive和event抛出的数据量（建议定义）</param>
    /// <param name="second">如果发生了变化把倒计时剩余时间(秒)传出来，作备用（不是必须）</param>
    public override void RefreshPlayerActionTime(float persent, bool hasChanged, int second)
    {
        // Only persent is used: it sets the fill of the Image on flag_turn, which must carry an
        // Image component. hasChanged and second have no effect here.
        flag_turn.GetComponent<Image>().fillAmount = persent;
    }
    #endregion

    #region 按钮方法
    /// <summary>
    /// 展示玩家拍单的牌区界面
    /// </summary>
    public void Btn_ShowOrderCards_Click()
    {
        // Passes the seat of whichever bean is current, so after ResetPlayerControl it is the seat
        // stored in the new bean.
        if (callback_ShowOrderCards != null)
            callback_ShowOrderCards(GetPlayerBean().seatNum);
    }

    /// <summary>
    /// 展示玩家构建牌区界面
    /// </summary>
    public void Btn_ShowCardsBoard_Click()
    {
        if (callback_ShowCardBoard != null)
            callback_ShowCardBoard(GetPlayerBean().seatNum);
    }
    #endregion
}
