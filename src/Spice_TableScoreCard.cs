/*
 * Shows a score card on the table and lets the local player claim it. UpdateCardUI builds the icon
 * slots from the "Region" children and, for card type 3, draws the spice cost from content1 and
 * the score from content2. UpdateState and UpdateLightState decide whether the card reacts to
 * clicks and whether its "Border" highlight shows. OnClickCard repeats the cost check against the
 * master player's current spice, then opens the shared action panel in mode 3 with the card id and
 * place index. InitCommonCard leaves placeIndex at its default and disables the card.
 */
using UnityEngine;
using UnityEngine.UI;
public class Spice_TableScoreCard : MonoBehaviour
{
    private Image[] imageIcons;
    private Text textScore;
    private Spice_CardData cardData;
    /// <summary>
    /// Table position passed on to the action panel; it stays 0 for cards set up with
    /// InitCommonCard.
    /// </summary>
    private int placeIndex;
    /// <summary>
    /// False until UpdateState(true) runs on the master player's turn, so a newly created card
    /// ignores clicks.
    /// </summary>
    private bool enableClicked;
    /// <summary>
    /// 创胜利牌
    /// </summary>
    /// <param name="scoreCardid">Score card identifier.</param>
    /// <param name="placeIndex">Place index.</param>
    public void InitTableCard(int scoreCardid, int placeIndex)
    {
        this.placeIndex = placeIndex;
        cardData = Spice_CardHelper.Instance().GetCardDataByID(scoreCardid);
        UpdateCardUI(scoreCardid);
    }
    public void InitCommonCard(int scoreCardid)
    {
        cardData = Spice_CardHelper.Instance().GetCardDataByID(scoreCardid);
        UpdateCardUI(scoreCardid);
        UpdateState(false);
    }
    public void OnClickCard()
    {
        // Guards run in order: watch and replay never act, then a disabled card stops, then the
        // tutorial filter applies.
        if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        if (!enableClicked)
        {
            return;
        }
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // In the tutorial only card 47 at step 10 or card 51 at step 7 may be clicked; a match
            // first dismisses that step's guide object. Any other combination returns before the
            // cost check.
            if (cardData.ID == 47 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_10))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_10);
            }
            else if (cardData.ID == 51 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_7))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_7);
            }
            else
            {
                return;
            }
        }
        //进行判定，礼物需要的数目足够时才进行操作，否则出现消息提示礼物不够。
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        // Checked again from the player's spice at click time instead of relying on the highlight.
        // Each colour must be covered on its own, so owning 3 red does not make up for 1 missing
        // yellow.
        Spice_SpiceGroup spiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        if (playerData.spiceGroup.yellow_num < spiceGroup.yellow_num
            || playerData.spiceGroup.red_num < spiceGroup.red_num
            || playerData.spiceGroup.green_num < spiceGroup.green_num
            || playerData.spiceGroup.brown_num < spiceGroup.brown_num)
        {
            CommonFunc.ShowMessage("礼物不够哦!", 0.0f, null);
            return;
        }
        Spice_Game.Instance().panelActionCard.Show(3, cardData.ID, placeIndex);
    }

    /// <summary>
    /// 刷新设计图片、板块图片
    /// </summary>
    /// <param name="scoreCardid">Score card identifier.</param>
    public void UpdateCardUI(int scoreCardid)
    {
        // Reloads cardData so this method also works when called alone, and rebuilds the slot
        // array each time from the current children of "Region".
        cardData = Spice_CardHelper.Instance().GetCardDataByID(scoreCardid);
        Transform transformRegion = transform.Find("Region");
        imageIcons = new Image[transformRegion.childCount];
        for (int i = 0; i < transformRegion.childCount; i++)
        {
            imageIcons[i] = transformRegion.GetChild(i).GetComponent<Image>();
        }
        textScore = transform.Find("Text").GetComponent<Text>();
        //刷新设计图片
        transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetScoreCardDesignByID(cardData.ID);
        // Only type 3 cards draw icons and a score; other types keep the design image, with the
        // slots and text as the prefab had them.
        if (cardData.type == 3)
        {
            Spice_SpiceGroup spiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
            int score = int.Parse(cardData.content2);
            UpdateScoreCard(spiceGroup, score);
        }
    }
    /// <summary>
    /// 刷新状态，主要是高亮
    /// </summary>
    public void UpdateState(bool enable)
    {
        if (!enable)
        {
            UpdateEnableClicked(false);
            UpdateLightState(false);
            return;
        }
        int masterUserid = Spice_Game.Instance().GetMasterUserid();
        int currentUserid = Spice_Game.Instance().GetCurrentUserid();
        // Clickable only while the master player is the current player. The highlight also needs
        // every colour in content1 to be covered by the player's spice.
        UpdateEnableClicked(currentUserid == masterUserid);
        if (currentUserid == masterUserid)
        {
            Spice_SpiceGroup spiceGroupOwned = Spice_Game.Instance().GetPlayerDataByUserid(masterUserid).spiceGroup;
            Spice_SpiceGroup spiceGroupNeeded = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
            if (spiceGroupOwned.yellow_num >= spiceGroupNeeded.yellow_num
                && spiceGroupOwned.red_num >= spiceGroupNeeded.red_num
                && spiceGroupOwned.green_num >= spiceGroupNeeded.green_num
                && spiceGroupOwned.brown_num >= spiceGroupNeeded.brown_num)
            {
                UpdateLightState(true);
            }
            else
            {
                UpdateLightState(false);
            }
        }
        else
        {
            UpdateLightState(false);
        }
    }
    private void UpdateEnableClicked(bool enableClicked)
    {
        this.enableClicked = enableClicked;

    }
    private void UpdateLightState(bool isHighLight)
    {
        // A card without a "Border" child has no highlight, and the call does nothing.
        if (transform.Find("Border") == null)
        {
            return;
        }
        transform.Find("Border").GetComponent<Image>().gameObject.SetActive(isHighLight);
    }
    /// <summary>
    /// 胜利点卡牌
    /// </summary>
    /// <param name="spiceGroup">Spice group.</param>
    /// <param name="score">Score.</param>
    public void UpdateScoreCard(Spice_SpiceGroup spiceGroup, int score)
    {
        // Same slot walk as the trader cards, but over six slots. For 1 green and 2 brown, slots 0
        // to 2 show and 3 to 5 are hidden, so Region needs at least six children.
        int index = -1;
        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 6; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
        textScore.text = score.ToString();
    }

    public Spice_CardData GetTableScoreCardData()
    {
        return cardData;
    }

    public void Show()
    {
        transform.gameObject.SetActive(true);
    }
    public void Dismiss()
    {
        transform.gameObject.SetActive(false);
    }
}
