/*
 * Shows a trader card on the table and lets the local player pick it. UpdateCardUI draws the
 * design and the card's icons in the same slot layout as Spice_PlayerTraderCard. UpdateSpiceOnCard
 * rebuilds the spice pieces lying on the card from a list of spice indexes, creating one
 * spiceOnCard prefab per entry and tracking them so the next rebuild can destroy them. UpdateState
 * and OnClickCard both price the card by its place: the player's total spice of all colours must
 * reach placeIndex. A click that passes opens the shared action panel in mode 1 with the card data
 * and place index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Spice_TableTraderCard : MonoBehaviour
{
    private Image[] imageIcons;
    /// <summary>
    /// Held by reference, not copied; the no-argument UpdateSpiceOnCard reads its
    /// paySpiceOnCardList.
    /// </summary>
    private Spice_TableTraderCardData tableTraderCardData;
    /// <summary>
    /// Also serves as the card's cost, meaning a total of at least this many spices of any colours.
    /// For cards set up with InitCommonCard it stays 0, so the cost check always passes.
    /// </summary>
    private int placeIndex;
    private bool enableClicked;

    /// <summary>
    /// 创造经商者牌
    /// </summary>
    /// <param name="tableTraderCardData">Table trader card data.</param>
    /// <param name="placeIndex">Place index.</param>
    public void InitTableCard(Spice_TableTraderCardData tableTraderCardData, int placeIndex)
    {
        this.tableTraderCardData = tableTraderCardData;
        this.placeIndex = placeIndex;
        // InitTableCard does not call UpdateState, so the card ignores clicks until
        // UpdateState(true) is called.
        UpdateCardUI(tableTraderCardData);
        UpdateSpiceOnCard();
    }
    public void InitCommonCard(Spice_TableTraderCardData tableTraderCardData)
    {
        this.tableTraderCardData = tableTraderCardData;
        UpdateCardUI(tableTraderCardData);
        UpdateState(false);
        UpdateSpiceOnCard();
    }

    public void OnClickCard()
    {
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
            // During the tutorial only card 18 at guide step 2 may be clicked. That click
            // dismisses the step's guide object and then goes on to the normal checks.
            if (tableTraderCardData.ID == 18 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_2))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_2);
            }
            else
            {
                return;
            }
        }

        Spice_SpiceGroup spiceGroupOwned = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid()).spiceGroup;
        // Colours are pooled. For placeIndex 2, owning 1 yellow and 1 green is enough, while
        // owning 1 spice in total shows the message and stops.
        if (spiceGroupOwned.yellow_num + spiceGroupOwned.red_num + spiceGroupOwned.green_num + spiceGroupOwned.brown_num < placeIndex)
        {
            CommonFunc.ShowMessage("需要花费的礼物不够哦!", 0.0f, null);
            return;
        }
        // The click sound plays only after every check has passed.
        Spice_AudioManager.Instance.PlayCartoonClickTraderCardAudio();
        Spice_Game.Instance().panelActionCard.Show(1, tableTraderCardData, placeIndex);
    }
    /// <summary>
    /// 刷新设计图片、板块图片
    /// </summary>
    /// <param name="tableTraderCardData">Table trader card data.</param>
    public void UpdateCardUI(Spice_TableTraderCardData tableTraderCardData)
    {
        // Stores the data as well, so the card can be redrawn for new data without calling an Init
        // method.
        this.tableTraderCardData = tableTraderCardData;
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(tableTraderCardData.ID);
        Transform transformRegion = transform.Find("Region");
        // The slot array is rebuilt from the children of "Region" on every call.
        imageIcons = new Image[transformRegion.childCount];
        for (int i = 0; i < transformRegion.childCount; i++)
        {
            imageIcons[i] = transformRegion.GetChild(i).GetComponent<Image>();
        }
        //刷新设计图片
        transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardDesignByID(tableTraderCardData.ID);
        //设置板块里的礼物
        switch (cardData.type)
        {
            case 0: //生产
                Spice_SpiceGroup spiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                UpdateProduce(spiceGroup);
                break;
            case 1: //升级
                // int.Parse throws a FormatException if content1 is not a whole number. Types
                // other than 0 to 2 leave the slots untouched.
                int num = int.Parse(cardData.content1);
                UpdateUpgrade(num);
                break;
            case 2: //变形
                Spice_SpiceGroup spiceGroup1 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                Spice_SpiceGroup spiceGroup2 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);
                UpdateTransform(spiceGroup1, spiceGroup2);
                break;
            default:
                break;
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
        // Only the master player can click, and only on their own turn. The highlight further
        // needs the pooled spice count to reach placeIndex.
        UpdateEnableClicked(currentUserid == masterUserid);
        if (currentUserid == masterUserid)
        {
            Spice_SpiceGroup spiceGroupOwned = Spice_Game.Instance().GetPlayerDataByUserid(masterUserid).spiceGroup;
            if (spiceGroupOwned.yellow_num + spiceGroupOwned.red_num + spiceGroupOwned.green_num + spiceGroupOwned.brown_num >= placeIndex) //如果总的礼物数刚好大于等于这个位置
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
        // Cards without a "Border" child show no highlight.
        if (transform.Find("Border") == null)
        {
            return;
        }
        transform.Find("Border").GetComponent<Image>().gameObject.SetActive(isHighLight);
    }
    /// <summary>
    /// 生产卡牌
    /// </summary>
    /// <param name="spiceGroup">Spice group.</param>
    public void UpdateProduce(Spice_SpiceGroup spiceGroup)
    {
        // index always names the last filled slot, and colours go yellow, red, green, brown as
        // card spice sprites 0 to 3. For 1 yellow and 2 green, slots 0 to 2 show and 3 to 8 are
        // hidden, so Region must have at least nine children.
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
        //切割剩余的部分
        for (int i = index + 1; i < 9; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 升级卡牌
    /// </summary>
    public void UpdateUpgrade(int num)
    {
        // Slot 0 always shows card spice sprite 4, followed by num copies of sprite 6. With num 2,
        // slots 0 to 2 are filled and 3 to 8 hidden.
        int index = -1;
        index = index + 1;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(4);
        imageIcons[index].gameObject.SetActive(true);
        for (int i = 0; i < num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(6);
            imageIcons[index].gameObject.SetActive(true);
        }
        //切割剩余的部分
        for (int i = index + 1; i < 9; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 变形卡牌
    /// </summary>
    /// <param name="spiceGroup1">Spice group1.</param>
    /// <param name="spiceGroup2">Spice group2.</param>
    public void UpdateTransform(Spice_SpiceGroup spiceGroup1, Spice_SpiceGroup spiceGroup2)
    {
        // Draws the first group, then card spice sprite 5 in the next slot, then the second group.
        // For 1 red into 2 brown, slot 0 is red, slot 1 is sprite 5, slots 2 and 3 are brown, and
        // 4 to 8 are hidden. Both groups plus sprite 5 must fit in the Region children, or the
        // array index throws.
        int index = -1;
        for (int i = 0; i < spiceGroup1.yellow_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.red_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.green_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.brown_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        index = index + 1;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(5);
        imageIcons[index].gameObject.SetActive(true);
        for (int i = 0; i < spiceGroup2.yellow_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.red_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.green_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.brown_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        //切割剩余的部分
        for (int i = index + 1; i < 9; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 更新卡上的礼物
    /// </summary>
    public void UpdateSpiceOnCard()
    {
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform transformSpiceOnCard = transform.Find("SpiceHeapOnCard");
        // Detaching takes the old pieces out of the container at once, because Destroy below only
        // removes them at the end of the frame.
        if (transformSpiceOnCard != null)
        {
            transformSpiceOnCard.DetachChildren();//清除
        }
        if (objectSpiceOnCardList != null && objectSpiceOnCardList.Count > 0)
        {
            for (int i = 0; i < objectSpiceOnCardList.Count; i++)
            {
                // Only pieces this component created and listed are destroyed here.
                Destroy(objectSpiceOnCardList[i]);
            }
            objectSpiceOnCardList.Clear();//清除
        }
        // Creates one piece per entry, using the non-little spice sprite bank (index plus 5); an
        // empty list leaves the card bare.
        for (int i = 0; i < tableTraderCardData.paySpiceOnCardList.Count; i++)
        {
            // Needs Spice_PrefabsManager.Instance() to find its scene object, since it returns
            // null otherwise.
            GameObject objectSpiceOnCard = Instantiate(Spice_PrefabsManager.Instance().spiceOnCard);
            objectSpiceOnCard.transform.SetParent(transformSpiceOnCard);
            // The prefab's scale is multiplied component by component by the canvas scale. With a
            // canvas scale of 0.5, a piece of scale 1 ends up at 0.5.
            objectSpiceOnCard.transform.localScale = Vector3.Scale(objectSpiceOnCard.transform.localScale, canvasTransform.localScale);
            objectSpiceOnCard.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(false, tableTraderCardData.paySpiceOnCardList[i]);
            objectSpiceOnCardList.Add(objectSpiceOnCard);
        }
    }
    /// <summary>
    /// 更新卡上的礼物
    /// </summary>
    public void UpdateSpiceOnCard(List<int> paySpiceOnCardList)
    {
        // A null list leaves the current pieces as they are, while an empty list clears them all.
        // The list is drawn but not stored in tableTraderCardData, so a later call without
        // arguments redraws the stored list.
        if (paySpiceOnCardList == null)
        {
            return;
        }
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform transformSpiceOnCard = transform.Find("SpiceHeapOnCard");
        if (transformSpiceOnCard != null)
        {
            transformSpiceOnCard.DetachChildren();//清除
        }
        if (objectSpiceOnCardList != null && objectSpiceOnCardList.Count > 0)
        {
            for (int i = 0; i < objectSpiceOnCardList.Count; i++)
            {
                Destroy(objectSpiceOnCardList[i]);
            }
            objectSpiceOnCardList.Clear();//清除
        }
        for (int i = 0; i < paySpiceOnCardList.Count; i++)
        {
            GameObject objectSpiceOnCard = Instantiate(Spice_PrefabsManager.Instance().spiceOnCard);
            objectSpiceOnCard.transform.SetParent(transformSpiceOnCard);
            objectSpiceOnCard.transform.localScale = Vector3.Scale(objectSpiceOnCard.transform.localScale, canvasTransform.localScale);
            objectSpiceOnCard.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(false, paySpiceOnCardList[i]);
            objectSpiceOnCardList.Add(objectSpiceOnCard);
        }
    }
    /// <summary>
    /// Pieces made by the last rebuild. It is initialised here so both rebuild methods can add to
    /// it from the first call.
    /// </summary>
    private List<GameObject> objectSpiceOnCardList = new List<GameObject>();
    public Spice_TableTraderCardData GetTableTraderCardData()
    {
        return tableTraderCardData;
    }

    public void Show()
    {
        transform.gameObject.SetActive(true);
    }
    public void Dismiss()
    {
        transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示转化次数
    /// </summary>
    /// <param name="times">转化次数</param>
    public void ShowTransformTimes(int times)
    {
        // A count of 1 or less hides the "Repeat" child, so a single use shows no number.
        if (times > 1)
        {
            UpdateUITransformTimes(times);
            transform.Find("Repeat").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Repeat").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 隐藏转化次数
    /// </summary>
    public void DismissTransformTimes()
    {
        transform.Find("Repeat").gameObject.SetActive(false);
    }
    /// <summary>
    /// 更新转化次数UI
    /// </summary>
    private void UpdateUITransformTimes(int times)
    {
        // The "Repeat" child needs Image_x, Image_10 and Image_1 children; Image_x is shown
        // whenever a count of 2 or more is drawn.
        Image image_x = transform.Find("Repeat/Image_x").GetComponent<Image>();
        Image image_10 = transform.Find("Repeat/Image_10").GetComponent<Image>();
        Image image_1 = transform.Find("Repeat/Image_1").GetComponent<Image>();
        image_x.gameObject.SetActive(true);
        if (times >= 10)
        {
            // The tens digit is capped at 9, while the units digit is times % 10. So 23 shows 2
            // and 3, but 125 shows 9 and 5.
            image_10.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times / 10 > 9 ? 9 : times / 10);
            image_1.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);
            image_10.gameObject.SetActive(true);
            image_1.gameObject.SetActive(true);
        }
        else if (times > 1)
        {
            // From 2 to 9 only the units digit shows, and the tens image is hidden.
            image_1.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);
            image_1.gameObject.SetActive(true);
            image_10.gameObject.SetActive(false);
        }
        else
        {
            // Hides the x sign and both digits.
            image_x.gameObject.SetActive(false);
            image_1.gameObject.SetActive(false);
            image_10.gameObject.SetActive(false);
        }
    }
}
