/*
 * Runs the payment panel for building a card. It works out how many balls of which color the card
 * costs after the player's discounts, lets the player spend exchange cards to convert or double
 * balls, and turns the result into a list of balls to pay. ShowPayView must be called first: it
 * sets the cost, the player and the card, and then ResetChanges rebuilds the per-color counts and
 * exchange-card queues from the player's current state. Each convert or double click spends the
 * front card of a queue, updates the counts, logs the step in payBallsList.useCardActions and
 * calls RefreshActions. Building fills payBallsList.payBalls, hands payBallsList to the build
 * callback and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
public class Gizmos_PayBallsControl : AlvaraBaseControl
{
    public Image image_ToColor;
    public Image image_toNum;
    /// <summary>
    /// The four-element button and text lists are indexed by color minus one: 0 black, 1 blue, 2
    /// yellow, 3 red. This matches the literal color numbers 1 to 4 that CreatePayBalls uses.
    /// </summary>
    public List<Button> btn_changes;
    /// <summary>
    /// Each color's text pair shows element 0 and element 1 of the matching ball array.
    /// </summary>
    public List<Text> text_blackNums;
    public List<Text> text_blueNums;
    public List<Text> text_yellowNums;
    public List<Text> text_redNums;
    public List<Button> btn_doubles;
    public Button Btn_Build;
    public GameObject view_choose;
    /// <summary>
    /// Three target-color buttons for a conversion; each convert click sets their sprites from
    /// chooseBalls.
    /// </summary>
    public List<Button> btn_chooseBalls;
    public GameObject view_chooseBalls;
    /// <summary>
    /// Buttons for picking which color pays an any-color cost; only as many as chooseViewBalls
    /// holds are shown.
    /// </summary>
    public List<Button> btn_chooseViewBalls;
    /// <summary>
    /// Ball sprites, indexed by color value minus one.
    /// </summary>
    public List<Sprite> sprite_balls;

    private System.Action<Gizmos_PayBallActionBean> buildAction;
    private System.Action cancelAction;
    /// <summary>
    /// Collects the logged exchange steps and, at build time, the balls to pay. ResetChanges
    /// replaces it.
    /// </summary>
    private Gizmos_PayBallActionBean payBallsList;
    private Gizmos_GameControl theMaster;
    private Gizmos_PlayerBean thePlayerBean;
    private Gizmos_CardBean theCardBean;
    /// <summary>
    /// Per-color queues of exchange cards. The _change lists hold cards that turn this color into
    /// any color; the _double lists hold cards whose target is a fixed color. UseBallExchange
    /// always takes element 0, so the insertion order set in ResetChanges decides which card is
    /// spent first.
    /// </summary>
    private List<Gizmos_CardBean> black_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> black_double = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> blue_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> blue_double = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> yellow_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> yellow_double = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> red_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> red_double = new List<Gizmos_CardBean>();
    /// <summary>
    /// Element 1 counts the player's own balls of this color not yet spent on an exchange. Element
    /// 0 counts balls produced in this panel by converting or doubling. Their sum is what the color
    /// can pay.
    /// </summary>
    int[] blackBalls = new int[2];
    int[] blueBalls = new int[2];
    int[] yellowBalls = new int[2];
    int[] redBalls = new int[2];
    /// <summary>
    /// Cost after discounts, set in ShowPayView; it is also used as an index into
    /// theMaster.numSprites.
    /// </summary>
    int needBallNum;
    /// <summary>
    /// Cost color as a Gizmos_BallColor value. When it is anyColor, the player chooses which single
    /// color pays.
    /// </summary>
    int needBallColor;
    /// <summary>
    /// Source color of the last convert click, kept between Btn_Change_Click and
    /// Btn_ChooseBall_Click.
    /// </summary>
    int changeBall;
    /// <summary>
    /// The three colors other than changeBall, in ascending order, matching target buttons 0 to 2.
    /// </summary>
    List<int> chooseBalls;
    /// <summary>
    /// Colors whose total covers an any-color cost, filled in Btn_Build_Click.
    /// </summary>
    List<int> chooseViewBalls;
    /// <summary>
    /// Stores the context and callbacks, then lowers the card's payNum by each discount that
    /// applies, in order, never going below zero. Example: payNum 3 on a level 2 card that is in
    /// wantCards, opened with isSearch and every discount at 1, goes 3 to 2 to 1 to 0.
    /// </summary>
    public void ShowPayView(Gizmos_GameControl master, Gizmos_CardBean cardBean, bool isSearch, System.Action<Gizmos_PayBallActionBean> build, System.Action cancel)
    {
        theMaster = master;
        thePlayerBean = master.playerControls[master.meSeat].playerBean;
        theCardBean = cardBean;
        buildAction = build;
        cancelAction = cancel;
        needBallNum = cardBean.payNum;
        needBallColor = cardBean.payColor;
        // A level 1 card costs nothing while the player has any free-build count left; this method
        // does not change that count.
        if (cardBean.level == 1)
        {
            if (thePlayerBean.enableFreeBuildCard1Num > 0)
            {
                needBallNum = 0;
            }
        }
        if (needBallNum > 0)
        {
            // Each discount is clamped. If it exceeds the remaining cost the cost becomes 0;
            // otherwise it is subtracted, so an equal discount also gives 0.
            if (isSearch)
            {
                if (thePlayerBean.enableBuildSearchCardMinus1BallNum > needBallNum)
                {
                    needBallNum = 0;
                }
                else
                {
                    needBallNum -= thePlayerBean.enableBuildSearchCardMinus1BallNum;
                }
            }
        }
        // The order discount applies only when the card is in the player's wantCards.
        if (needBallNum > 0 && thePlayerBean.wantCards.Contains(cardBean))
        {
            if (thePlayerBean.enableBuildOrderCardMinus1BallNum > needBallNum)
            {
                needBallNum = 0;
            }
            else
            {
                needBallNum -= thePlayerBean.enableBuildOrderCardMinus1BallNum;
            }
        }
        // This discount applies only to level 2 cards.
        if (needBallNum > 0 && cardBean.level == 2)
        {
            if (thePlayerBean.enableBuildCard2Minus1BallNum > needBallNum)
            {
                needBallNum = 0;
            }
            else
            {
                needBallNum -= thePlayerBean.enableBuildCard2Minus1BallNum;
            }
        }

        // Both sprites are looked up by value, so needBallColor - 1 must index sprite_balls and
        // needBallNum must index numSprites.
        image_ToColor.sprite = sprite_balls[needBallColor - 1];
        image_toNum.sprite = theMaster.numSprites[needBallNum];
        // Rebuilds the counts and queues so each opening starts from the player's current balls
        // and exchange cards.
        ResetChanges();
    }
    /// <summary>
    /// 重置图纸支付
    /// </summary>
    public void Btn_Reset_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }
        ResetChanges();
    }
    public void ResetChanges()
    {
        // A new payment object is created, so actions logged before the reset are dropped. Any
        // holder of the old object keeps its contents.
        payBallsList = new Gizmos_PayBallActionBean { payBalls = new List<int> { }, useCardActions = new List<Gizmos_PayBallCardActionBean> { } };
        changeBall = 0;
        chooseBalls = null;
        chooseViewBalls = null;
        // Originals come from the player's counts; produced balls start at zero.
        blackBalls[1] = thePlayerBean.black;
        blueBalls[1] = thePlayerBean.blue;
        yellowBalls[1] = thePlayerBean.yellow;
        redBalls[1] = thePlayerBean.red;
        blackBalls[0] = 0;
        blueBalls[0] = 0;
        yellowBalls[0] = 0;
        redBalls[0] = 0;

        black_change.Clear();
        black_double.Clear();
        blue_change.Clear();
        blue_double.Clear();
        yellow_change.Clear();
        yellow_double.Clear();
        red_change.Clear();
        red_double.Clear();
        // Sorts each exchange entry of each card into a queue by its source color. A card with two
        // entries can land in two queues; UseBallExchange later removes it from every queue, so it
        // is spent once.
        foreach (Gizmos_CardBean card in thePlayerBean.exchangeCards)
        {
            foreach (Gizmos_ExchangeBallBean one in card.exchangeCardSkillBean.exchangeList)
            {
                switch (one.fromColor)
                {
                    case (int)Gizmos_BallColor.black:
                        // An entry that turns black into any color goes to black_change; an entry
                        // with a fixed target goes to black_double.
                        if (one.toColor == (int)Gizmos_BallColor.anyColor)
                        {
                            // The first card for an empty queue is simply added.
                            if (black_change.Count == 0)
                            {
                                black_change.Add(card);
                            }
                            else
                            {
                                // A card producing two balls is placed by scanning from the back
                                // for a card whose first entry does not produce two, or until
                                // index 0, and inserting at that index, which puts it in front of
                                // that card. Example: queue [A producing 1, B producing 2] skips
                                // B, stops at A and becomes [new, A, B].
                                if (one.toNum == 2)
                                {
                                    for (int i = black_change.Count - 1; i > -1; i--)
                                    {
                                        if (black_change[i].exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            black_change.Insert(i, card);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A two-entry card goes in front of the last card whose first
                                    // entry neither produces two nor takes any color, or at index
                                    // 0 if none qualifies.
                                    if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        for (int i = black_change.Count - 1; i > -1; i--)
                                        {
                                            Gizmos_CardBean cardBean = black_change[i];
                                            if ((cardBean.exchangeCardSkillBean.exchangeList[0].toNum != 2 && cardBean.exchangeCardSkillBean.exchangeList[0].fromColor != (int)Gizmos_BallColor.anyColor) || i == 0)
                                            {
                                                black_change.Insert(i, card);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A one-entry card goes to the front, so it is spent
                                        // before any queued card.
                                        black_change.Insert(0, card);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Two-entry cards go to the back and one-entry cards to the front, so
                            // single-entry cards are spent before cards that also have an entry
                            // for another color.
                            if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                black_double.Add(card);
                            }
                            else
                            {
                                black_double.Insert(0, card);
                            }
                        }
                        break;
                    case (int)Gizmos_BallColor.blue:
                        // Same ordering rules as black, applied to the blue queues.
                        if (one.toColor == (int)Gizmos_BallColor.anyColor)
                        {
                            if (blue_change.Count == 0)
                            {
                                blue_change.Add(card);
                            }
                            else
                            {
                                if (one.toNum == 2)
                                {
                                    for (int i = blue_change.Count - 1; i > -1; i--)
                                    {
                                        if (blue_change[i].exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            blue_change.Insert(i, card);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        for (int i = blue_change.Count - 1; i > -1; i--)
                                        {
                                            Gizmos_CardBean cardBean = blue_change[i];
                                            if ((cardBean.exchangeCardSkillBean.exchangeList[0].toNum != 2 && cardBean.exchangeCardSkillBean.exchangeList[0].fromColor != (int)Gizmos_BallColor.anyColor) || i == 0)
                                            {
                                                blue_change.Insert(i, card);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        blue_change.Insert(0, card);
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                blue_double.Add(card);
                            }
                            else
                            {
                                blue_double.Insert(0, card);
                            }
                        }
                        break;
                    case (int)Gizmos_BallColor.yellow:
                        // Same ordering rules as black, applied to the yellow queues.
                        if (one.toColor == (int)Gizmos_BallColor.anyColor)
                        {
                            if (yellow_change.Count == 0)
                            {
                                yellow_change.Add(card);
                            }
                            else
                            {
                                if (one.toNum == 2)
                                {
                                    for (int i = yellow_change.Count - 1; i > -1; i--)
                                    {
                                        if (yellow_change[i].exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            yellow_change.Insert(i, card);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        for (int i = yellow_change.Count - 1; i > -1; i--)
                                        {
                                            Gizmos_CardBean cardBean = yellow_change[i];
                                            if ((cardBean.exchangeCardSkillBean.exchangeList[0].toNum != 2 && cardBean.exchangeCardSkillBean.exchangeList[0].fromColor != (int)Gizmos_BallColor.anyColor) || i == 0)
                                            {
                                                yellow_change.Insert(i, card);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        yellow_change.Insert(0, card);
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                yellow_double.Add(card);
                            }
                            else
                            {
                                yellow_double.Insert(0, card);
                            }
                        }
                        break;
                    case (int)Gizmos_BallColor.red:
                        // Same ordering rules as black, applied to the red queues.
                        if (one.toColor == (int)Gizmos_BallColor.anyColor)
                        {
                            if (red_change.Count == 0)
                            {
                                red_change.Add(card);
                            }
                            else
                            {
                                if (one.toNum == 2)
                                {
                                    for (int i = red_change.Count - 1; i > -1; i--)
                                    {
                                        if (red_change[i].exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            red_change.Insert(i, card);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        for (int i = red_change.Count - 1; i > -1; i--)
                                        {
                                            Gizmos_CardBean cardBean = red_change[i];
                                            if ((cardBean.exchangeCardSkillBean.exchangeList[0].toNum != 2 && cardBean.exchangeCardSkillBean.exchangeList[0].fromColor != (int)Gizmos_BallColor.anyColor) || i == 0)
                                            {
                                                red_change.Insert(i, card);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        red_change.Insert(0, card);
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (card.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                red_double.Add(card);
                            }
                            else
                            {
                                red_double.Insert(0, card);
                            }
                        }
                        break;
                    // An entry whose source is any color can convert from every color. The card is
                    // appended to all four change queues and to no double queue.
                    case (int)Gizmos_BallColor.anyColor:
                        black_change.Add(card);
                        blue_change.Add(card);
                        yellow_change.Add(card);
                        red_change.Add(card);
                        break;
                }
            }
        }
        // Redraws once, after all queues are built.
        RefreshActions();
    }
    /// <summary>
    /// 刷新支付面板
    /// </summary>
    void RefreshActions()
    {
        btn_changes[0].transform.GetChild(0).GetComponent<Text>().text = "转换(" + black_change.Count.ToString() + ")";
        btn_changes[1].transform.GetChild(0).GetComponent<Text>().text = "转换(" + blue_change.Count.ToString() + ")";
        btn_changes[2].transform.GetChild(0).GetComponent<Text>().text = "转换(" + yellow_change.Count.ToString() + ")";
        btn_changes[3].transform.GetChild(0).GetComponent<Text>().text = "转换(" + red_change.Count.ToString() + ")";
        // A convert button is enabled only while its queue holds a card and the color has at least
        // one ball, original or produced, to give up.
        btn_changes[0].interactable = black_change.Count > 0 && blackBalls[0] + blackBalls[1] > 0;
        btn_changes[1].interactable = blue_change.Count > 0 && blueBalls[0] + blueBalls[1] > 0;
        btn_changes[2].interactable = yellow_change.Count > 0 && yellowBalls[0] + yellowBalls[1] > 0;
        btn_changes[3].interactable = red_change.Count > 0 && redBalls[0] + redBalls[1] > 0;

        text_blackNums[0].text = blackBalls[0].ToString();
        text_blackNums[1].text = blackBalls[1].ToString();
        text_blueNums[0].text = blueBalls[0].ToString();
        text_blueNums[1].text = blueBalls[1].ToString();
        text_yellowNums[0].text = yellowBalls[0].ToString();
        text_yellowNums[1].text = yellowBalls[1].ToString();
        text_redNums[0].text = redBalls[0].ToString();
        text_redNums[1].text = redBalls[1].ToString();

        // Double-button labels show the size of each color's double queue.
        btn_doubles[0].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + black_double.Count.ToString() + ")";
        btn_doubles[1].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + blue_double.Count.ToString() + ")";
        btn_doubles[2].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + yellow_double.Count.ToString() + ")";
        btn_doubles[3].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + red_double.Count.ToString() + ")";
        // Doubling needs a card in the color's double queue and at least one ball of that color.
        btn_doubles[0].interactable = black_double.Count > 0 && blackBalls[0] + blackBalls[1] > 0;
        btn_doubles[1].interactable = blue_double.Count > 0 && blueBalls[0] + blueBalls[1] > 0;
        btn_doubles[2].interactable = yellow_double.Count > 0 && yellowBalls[0] + yellowBalls[1] > 0;
        btn_doubles[3].interactable = red_double.Count > 0 && redBalls[0] + redBalls[1] > 0;

        // The build button is re-checked last, against the counts just displayed.
        JudgeCanBuild();
    }
    /// <summary>
    /// 点击转换
    /// </summary>
    /// <param name="index"></param>
    public void Btn_Change_Click(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (index == 1)
            {
                theMaster.ShowGuideStep();
            }
            else
            {
                return;
            }
        }
        view_choose.SetActive(true);
        // Moves the picker's second child onto the clicked button by converting the button's world
        // position into the picker's local space.
        view_choose.transform.GetChild(1).localPosition = view_choose.transform.InverseTransformPoint(btn_changes[index].transform.position);
        changeBall = index + 1;
        // Removing the source color leaves three targets. Example: index 1 (blue) leaves 1, 3, 4,
        // which map to target buttons 0, 1, 2.
        chooseBalls = new List<int> { 1, 2, 3, 4 };
        chooseBalls.Remove(index + 1);
        for (int i = 0; i < chooseBalls.Count; i++)
        {
            btn_chooseBalls[i].image.sprite = sprite_balls[chooseBalls[i] - 1];
        }
    }
    /// <summary>
    /// Spends the front card of the color's double queue to add one ball of that color. In tutorial
    /// mode only index 2 is accepted.
    /// </summary>
    public void Btn_Double_Click(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (index == 2)
            {
                theMaster.ShowGuideStep();
            }
            else
            {
                return;
            }
        }
        // The enable rule in RefreshActions requires this queue to be non-empty before the click.
        Gizmos_CardBean cardBean = UseBallExchange(index + 1, false);
        switch (index + 1)
        {
            case (int)Gizmos_BallColor.black:
                // If produced balls exist, one more is added; otherwise one original becomes two
                // produced balls. Either way the total rises by one. Example: black with 0
                // produced and 2 originals becomes 2 produced and 1 original, total 3.
                if (blackBalls[0] > 0)
                {
                    blackBalls[0] += 1;
                }
                else
                {
                    blackBalls[1] -= 1;
                    blackBalls[0] += 2;
                }
                break;
            case (int)Gizmos_BallColor.blue:
                if (blueBalls[0] > 0)
                {
                    blueBalls[0] += 1;
                }
                else
                {
                    blueBalls[1] -= 1;
                    blueBalls[0] += 2;
                }
                break;
            case (int)Gizmos_BallColor.yellow:
                if (yellowBalls[0] > 0)
                {
                    yellowBalls[0] += 1;
                }
                else
                {
                    yellowBalls[1] -= 1;
                    yellowBalls[0] += 2;
                }
                break;
            case (int)Gizmos_BallColor.red:
                if (redBalls[0] > 0)
                {
                    redBalls[0] += 1;
                }
                else
                {
                    redBalls[1] -= 1;
                    redBalls[0] += 2;
                }
                break;
        }
        // Logs the card by its position in the player's exchangeCards list, together with the
        // doubled color, for the build callback.
        payBallsList.useCardActions.Add(new Gizmos_PayBallCardActionBean { cardIndex = thePlayerBean.exchangeCards.IndexOf(cardBean), useBall = index + 1 });
        RefreshActions();
    }
    /// <summary>
    /// 点击底部收起
    /// </summary>
    public void View_ChooseBalls_Click()
    {
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }
        view_choose.SetActive(false);
    }
    /// <summary>
    /// 选择转换的球
    /// </summary>
    /// <param name="index"></param>
    public void Btn_ChooseBall_Click(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (index == 1)
            {
                theMaster.ShowGuideStep();
            }
            else
            {
                return;
            }
        }
        view_choose.SetActive(false);
        // The card taken here supplies fromNum, which decides how many balls move.
        Gizmos_CardBean cardBean = UseBallExchange(changeBall, true);
        int ballNum = 1;
        switch (changeBall)
        {
            case (int)Gizmos_BallColor.black:
                // Two balls move only when the card's first entry has fromNum 2 and the color
                // holds more than one ball. Otherwise one ball moves, even with a two-ball card.
                if (cardBean.exchangeCardSkillBean.exchangeList[0].fromNum == 2 && (blackBalls[0] + blackBalls[1]) > 1)
                {
                    ballNum = 2;
                }
                for (int i = 0; i < ballNum; i++)
                {
                    // Produced balls are given up before originals, which keeps originals unspent
                    // and lowers what CreatePayBalls charges. Example: blue with 1 produced and 2
                    // originals, converting two, ends with 0 produced and 1 original.
                    if (blackBalls[0] > 0)
                    {
                        blackBalls[0] -= 1;
                    }
                    else
                    {
                        blackBalls[1] -= 1;
                    }
                }
                break;
            case (int)Gizmos_BallColor.blue:
                if (cardBean.exchangeCardSkillBean.exchangeList[0].fromNum == 2 && (blueBalls[0] + blueBalls[1]) > 1)
                {
                    ballNum = 2;
                }
                for (int i = 0; i < ballNum; i++)
                {
                    if (blueBalls[0] > 0)
                    {
                        blueBalls[0] -= 1;
                    }
                    else
                    {
                        blueBalls[1] -= 1;
                    }
                }
                break;
            case (int)Gizmos_BallColor.yellow:
                if (cardBean.exchangeCardSkillBean.exchangeList[0].fromNum == 2 && (yellowBalls[0] + yellowBalls[1]) > 1)
                {
                    ballNum = 2;
                }
                for (int i = 0; i < ballNum; i++)
                {
                    if (yellowBalls[0] > 0)
                    {
                        yellowBalls[0] -= 1;
                    }
                    else
                    {
                        yellowBalls[1] -= 1;
                    }
                }
                break;
            case (int)Gizmos_BallColor.red:
                if (cardBean.exchangeCardSkillBean.exchangeList[0].fromNum == 2 && (redBalls[0] + redBalls[1]) > 1)
                {
                    ballNum = 2;
                }
                for (int i = 0; i < ballNum; i++)
                {
                    if (redBalls[0] > 0)
                    {
                        redBalls[0] -= 1;
                    }
                    else
                    {
                        redBalls[1] -= 1;
                    }
                }
                break;
        }
        // The button index maps through chooseBalls to a color; the converted balls become
        // produced balls of that color.
        switch (chooseBalls[index])
        {
            case (int)Gizmos_BallColor.black:
                blackBalls[0] += ballNum;
                break;
            case (int)Gizmos_BallColor.blue:
                blueBalls[0] += ballNum;
                break;
            case (int)Gizmos_BallColor.yellow:
                yellowBalls[0] += ballNum;
                break;
            case (int)Gizmos_BallColor.red:
                redBalls[0] += ballNum;
                break;
        }
        // Logs the source color, target color and count along with the card's position in
        // exchangeCards.
        payBallsList.useCardActions.Add(new Gizmos_PayBallCardActionBean { cardIndex = thePlayerBean.exchangeCards.IndexOf(cardBean), useBall = changeBall, toBall = chooseBalls[index], num = ballNum });
        RefreshActions();
    }
    /// <summary>
    /// 选择一张卡进行转换，此卡片需要从分裂和转换中移除
    /// </summary>
    /// <param name="ball"></param>
    /// <param name="isChange"></param>
    /// <returns></returns>
    Gizmos_CardBean UseBallExchange(int ball, bool isChange)
    {
        Gizmos_CardBean selectCard = null;
        switch (ball)
        {
            case (int)Gizmos_BallColor.black:
                if (isChange)
                {
                    selectCard = black_change[0];
                }
                else
                {
                    selectCard = black_double[0];
                }
                break;
            case (int)Gizmos_BallColor.blue:
                if (isChange)
                {
                    selectCard = blue_change[0];
                }
                else
                {
                    selectCard = blue_double[0];
                }
                break;
            case (int)Gizmos_BallColor.yellow:
                if (isChange)
                {
                    selectCard = yellow_change[0];
                }
                else
                {
                    selectCard = yellow_double[0];
                }
                break;
            case (int)Gizmos_BallColor.red:
                if (isChange)
                {
                    selectCard = red_change[0];
                }
                else
                {
                    selectCard = red_double[0];
                }
                break;
        }
        // A color value outside 1 to 4 leaves selectCard null, and these removals then find
        // nothing.
        black_change.Remove(selectCard);
        black_double.Remove(selectCard);
        blue_change.Remove(selectCard);
        blue_double.Remove(selectCard);
        yellow_change.Remove(selectCard);
        yellow_double.Remove(selectCard);
        red_change.Remove(selectCard);
        red_double.Remove(selectCard);
        return selectCard;
    }
    /// <summary>
    /// 刷新是否可以建造
    /// </summary>
    void JudgeCanBuild()
    {
        bool enable = false;
        switch (needBallColor)
        {
            case (int)Gizmos_BallColor.black:
                enable = blackBalls[0] + blackBalls[1] >= needBallNum;
                break;
            case (int)Gizmos_BallColor.blue:
                enable = blueBalls[0] + blueBalls[1] >= needBallNum;
                break;
            case (int)Gizmos_BallColor.yellow:
                enable = yellowBalls[0] + yellowBalls[1] >= needBallNum;
                break;
            case (int)Gizmos_BallColor.red:
                enable = redBalls[0] + redBalls[1] >= needBallNum;
                break;
            case (int)Gizmos_BallColor.anyColor:
                enable = blackBalls[0] + blackBalls[1] >= needBallNum || blueBalls[0] + blueBalls[1] >= needBallNum
                    || yellowBalls[0] + yellowBalls[1] >= needBallNum || redBalls[0] + redBalls[1] >= needBallNum;
                break;
        }
        if (enable)
        {
            Btn_Build.interactable = true;
        }
        else
        {
            Btn_Build.interactable = false;
        }
    }
    /// <summary>
    /// 点击建造
    /// </summary>
    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            theMaster.ShowGuideStep();
        }
        if (needBallColor == (int)Gizmos_BallColor.anyColor)
        {
            chooseViewBalls = new List<int>();
            if (blackBalls[0] + blackBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(1);
            }
            if (blueBalls[0] + blueBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(2);
            }
            if (yellowBalls[0] + yellowBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(3);
            }
            if (redBalls[0] + redBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(4);
            }
            // With several qualifying colors the player must pick one; payment, callback and
            // closing then happen in ChooseView_ItemClick.
            if (chooseViewBalls.Count > 1)
            {
                ShowChooseView();
                return;
            }
            else
            {
                // This branch expects exactly one qualifying color, which the enabled build button
                // implies.
                CreatePayBalls(chooseViewBalls[0]);
            }
        }
        else
        {
            CreatePayBalls(needBallColor);
        }
        // The callback receives the object that holds both the logged actions and the balls just
        // added.
        if (buildAction != null)
        {
            buildAction(payBallsList);
        }
        // Closing clears buildAction, so no later click can trigger a second build from this
        // opening.
        CloseView();
    }
    /// <summary>
    /// Shows one button per qualifying color, in ascending color order, and hides the rest; button
    /// i stands for chooseViewBalls[i].
    /// </summary>
    void ShowChooseView()
    {
        view_chooseBalls.SetActive(true);
        for (int i = 0; i < btn_chooseViewBalls.Count; i++)
        {
            if (i < chooseViewBalls.Count)
            {
                btn_chooseViewBalls[i].gameObject.SetActive(true);
                btn_chooseViewBalls[i].image.sprite = sprite_balls[chooseViewBalls[i] - 1];
            }
            else
            {
                btn_chooseViewBalls[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Pays with the picked color and builds only while buildAction is still set. Once CloseView
    /// has cleared it, a click only hides the picker.
    /// </summary>
    public void ChooseView_ItemClick(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        if (buildAction != null)
        {
            CreatePayBalls(chooseViewBalls[index]);
            buildAction(payBallsList);
            CloseView();
        }
        view_chooseBalls.SetActive(false);
    }
    /// <summary>
    /// Hides the picker; payment and callback wait until a color is picked or the panel is closed.
    /// </summary>
    public void Btn_CloseChooseView()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        view_chooseBalls.SetActive(false);
    }
    /// <summary>
    /// 返回
    /// </summary>
    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }
        if (cancelAction != null)
        {
            cancelAction();
        }
        CloseView();
    }
    /// <summary>
    /// Hides the panel and the target picker, drops the build callback and disables the build
    /// button. cancelAction is kept, and callers hide the color picker themselves.
    /// </summary>
    public void CloseView()
    {
        gameObject.SetActive(false);
        view_choose.SetActive(false);
        buildAction = null;
        Btn_Build.interactable = false;
    }

    /// <summary>
    /// 获取图纸建造需要使用的球列表
    /// </summary>
    void CreatePayBalls(int useBall)
    {
        List<int> otherBalls = new List<int> { 1, 2, 3, 4 };
        otherBalls.Remove(useBall);
        // Non-paying colors are charged only for originals used up by conversions or doubling;
        // their produced balls add nothing to the list.
        foreach (int one in otherBalls)
        {
            switch (one)
            {
                case 1:
                    for (int i = 0; i < thePlayerBean.black - blackBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(1);
                    }
                    break;
                case 2:
                    for (int i = 0; i < thePlayerBean.blue - blueBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(2);
                    }
                    break;
                case 3:
                    for (int i = 0; i < thePlayerBean.yellow - yellowBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(3);
                    }
                    break;
                case 4:
                    for (int i = 0; i < thePlayerBean.red - redBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(4);
                    }
                    break;
            }
        }
        // Produced balls pay first, and only the shortfall is taken from originals, never below
        // zero.
        int payNum;
        switch (useBall)
        {
            case 1:
                // Example: cost 3 black, player has 2 black and 1 blue, and the blue was converted
                // to black. Blue adds one 2; black adds 0 spent plus 3 - 1 = 2, so payBalls
                // becomes [2, 1, 1].
                payNum = needBallNum - blackBalls[0];
                if (payNum < 0)
                {
                    payNum = 0;
                }
                // Example with doubling: 1 black original doubled leaves 0 originals and 2
                // produced. With cost 2 the loop runs 1 - 0 + 0 = 1 time, so the single original
                // is paid.
                for (int i = 0; i < thePlayerBean.black - blackBalls[1] + payNum; i++)
                {
                    payBallsList.payBalls.Add(1);
                }
                break;
            case 2:
                payNum = needBallNum - blueBalls[0];
                if (payNum < 0)
                {
                    payNum = 0;
                }
                for (int i = 0; i < thePlayerBean.blue - blueBalls[1] + payNum; i++)
                {
                    payBallsList.payBalls.Add(2);
                }
                break;
            case 3:
                payNum = needBallNum - yellowBalls[0];
                if (payNum < 0)
                {
                    payNum = 0;
                }
                for (int i = 0; i < thePlayerBean.yellow - yellowBalls[1] + payNum; i++)
                {
                    payBallsList.payBalls.Add(3);
                }
                break;
            case 4:
                payNum = needBallNum - redBalls[0];
                if (payNum < 0)
                {
                    payNum = 0;
                }
                for (int i = 0; i < thePlayerBean.red - redBalls[1] + payNum; i++)
                {
                    payBallsList.payBalls.Add(4);
                }
                break;
        }

    }
}
