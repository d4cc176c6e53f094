/*
 * Shows one trader card in a hand and handles taps on it. Init loads the card's data by ID,
 * collects the icon images under the "Region" child and draws icons according to the card type.
 * UpdateState must then be called to set whether the card can be clicked and whether its "Border"
 * highlight is shown. OnClickCard reads that same flag, the tutorial step and the master player's
 * spices, then opens the action panel or the upgrade panel. Init must run first, because every
 * other method reads cardData or imageIcons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_HandTraderCard : MonoBehaviour
{
    /// <summary>
    /// Rebuilt by Init from the children of "Region", in child order, so anything assigned to it
    /// beforehand is replaced.
    /// </summary>
    public Image[] imageIcons;

    private Spice_CardData cardData;
    /// <summary>
    /// Only UpdateState sets this, through UpdateEnableClicked, so a card stays unclickable until
    /// UpdateState(true) runs on the master player's turn.
    /// </summary>
    private bool enableClicked = false;
    /// <summary>
    /// Type 0 and type 2 parse both contents as spice groups, type 3 parses content2 as an integer
    /// and type 1 parses content1 as an integer; int.Parse throws on non-numeric text. Any other
    /// type leaves the icons as they are.
    /// </summary>
    public void Init(int traderCardid)
    {
        
        cardData = Spice_CardHelper.Instance().GetCardDataByID(traderCardid);
        Transform imageRegion = transform.Find("Region");
        imageIcons = new Image[imageRegion.childCount];
        for (int i = 0; i < imageRegion.childCount; i++)
        {
            imageIcons[i] = imageRegion.GetChild(i).GetComponent<Image>();
        }

        GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardDesignByID(cardData.ID);

        switch (cardData.type)
        {
            case 0:
                UpdateProduce(Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1));
                break;
            case 1:
                UpdateUpgrade(int.Parse(cardData.content1));
                break;
            case 2:
                UpdateTransform(Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1), Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2));
                break;
            case 3:
                UpdateScoreCard(Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1), int.Parse(cardData.content2));
                break;
        }
    }

    /// <summary>
    /// Ignored during watching and replay, and before the card is enabled. In tutorial mode only
    /// three card and step pairs get through, and any other tap is dropped.
    /// </summary>
    public void OnClickCard()
    {
        if (Spice_Game.Instance().IsRunMode(RunMode.Watch, 
                                            RunMode.Replay))
        {
            return;
        }

        if (enableClicked == false)
        {
            return;
        }

        // 如果是教学模式，判断当前状态是否可以点卡牌
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // At step 5 the step is also finished, while at steps 3 and 4 the step marker is only
            // dismissed.
            if (cardData.ID == 1 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_4))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_4);
            }
            else if (cardData.ID == 2 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_5))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_5);
                Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_5);
            }
            else if (cardData.ID == 18 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_3))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_3);
            }
            else
            {
                return;
            }
        }

        Spice_PlayerData masterPlayerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());

        // Parsed for every card type but only used for type 2, where content1 is the cost that is
        // paid.
        Spice_SpiceGroup spiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        // Type 3 cards and unknown types fall through and do nothing when tapped.
        switch (cardData.type)
        {
            case 0:
                Spice_Game.Instance().panelActionCard.Show(2, cardData.ID, -1);
                break;
            case 2:
                // Each colour is checked on its own, so one shortage blocks the exchange. For
                // example, owning 3 yellow and 0 red against a cost of 1 yellow and 1 red shows
                // the message.
                if (masterPlayerData.spiceGroup.yellow_num < spiceGroup.yellow_num || masterPlayerData.spiceGroup.red_num < spiceGroup.red_num ||
                    masterPlayerData.spiceGroup.green_num < spiceGroup.green_num || masterPlayerData.spiceGroup.brown_num < spiceGroup.brown_num)
                {
                    CommonFunc.ShowMessage("礼物不够哦！");
                    return;
                }
                Spice_Game.Instance().panelActionCard.Show(2, cardData.ID, -1);
                break;
            case 1:
                Spice_Game.Instance().panelSpiceUpgrade.Show(cardData.ID);
                break;
        }
    }

    /// <summary>
    /// Passing false disables the card whatever the turn. Otherwise only the master player, on
    /// their own turn, gets a clickable card. Type 2 cards light up only when the cost is
    /// affordable, and every other type lights up.
    /// </summary>
    public void UpdateState(bool enable)
    {
        if (enable == false)
        {
            UpdateEnableClicked(false);
            UpdateLightState(false);
            return;
        }
        int masterUserid = Spice_Game.Instance().GetMasterUserid();
        int currentUserid = Spice_Game.Instance().GetCurrentUserid();
        bool flag = (currentUserid == masterUserid);
        UpdateEnableClicked(flag);

        if (flag)
        {
            Spice_SpiceGroup masterSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(masterUserid).spiceGroup;
            if (cardData.type == 2)
            {
                Spice_SpiceGroup exchangeSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                // This is the same colour-by-colour test OnClickCard makes, so a lit exchange card
                // passes that check when tapped, as long as the spices have not changed since.
                if (masterSpiceGroup.yellow_num >= exchangeSpiceGroup.yellow_num && masterSpiceGroup.red_num >= exchangeSpiceGroup.red_num &&
                    masterSpiceGroup.green_num >= exchangeSpiceGroup.green_num && masterSpiceGroup.brown_num >= exchangeSpiceGroup.brown_num)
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
                UpdateLightState(true);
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

    /// <summary>
    /// Finds "Border" twice; the first lookup only guards against the child being missing.
    /// </summary>
    private void UpdateLightState(bool isHighLight)
    {
        // 用于在广场选贸易商的时候，不用高亮状态
        if (this.transform.Find("Border") == null)
        {
            return;
        }

        this.transform.Find("Border").GetComponent<Image>().gameObject.SetActive(isHighLight);
    }

    /// <summary>
    /// Fills slots from index 0 in yellow, red, green, brown order, then hides the rest up to slot
    /// 8. For example, 2 yellow and 1 green fill slots 0 and 1 with sprite 0 and slot 2 with sprite
    /// 2, and hide slots 3 to 8. At least nine slots are assumed, and the spice total must not
    /// exceed nine.
    /// </summary>
    public void UpdateProduce(Spice_SpiceGroup spiceGroup)
    {
        int index = -1;
        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        // Starts after the last filled slot; when no spice was drawn, index is -1 and every slot
        // from 0 to 8 is hidden.
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slot 0 always shows sprite 4, followed by num copies of sprite 6. For example, num 2 fills
    /// slots 0 to 2 and hides 3 to 8, so num may be at most 8.
    /// </summary>
    public void UpdateUpgrade(int num)
    {
        int index = -1;
        index++;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(4);
        imageIcons[index].gameObject.SetActive(true);
        for (int i = 0; i < num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(6);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the first group, then one sprite 5 slot, then the second group, all in the same colour
    /// order. For example, 1 yellow into 2 red uses slots 0, 1 and 2 to 3, then hides 4 to 8. Both
    /// totals plus the separator must fit in nine slots.
    /// </summary>
    public void UpdateTransform(Spice_SpiceGroup spiceGroup1, Spice_SpiceGroup spiceGroup2)
    {
        int index = -1;

        for (int i = 0; i < spiceGroup1.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }

        index++;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(5);
        imageIcons[index].gameObject.SetActive(true);

        for (int i = 0; i < spiceGroup2.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws only the spice group. The score argument is not drawn here, and hiding stops at slot
    /// 5, so slots 6 to 8 keep whatever state they had before.
    /// </summary>
    public void UpdateScoreCard(Spice_SpiceGroup spiceGroup, int score)
    {
        int index = -1;
        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 6; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns null if Init has not run yet.
    /// </summary>
    public Spice_CardData GetCardData()
    {
        return cardData;
    }

}
