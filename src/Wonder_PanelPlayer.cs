/*
 * Renders one player's status panel from a Wonder_PlayerData: name, avatar, VIP badge, coins,
 * score, war results, era cards stacked in columns, the tribe card with its function icons, and
 * speaking, offline and acting indicators. Init stores the data and UpdatePlayerInfo redraws every
 * section from it. The PlayAnimChange coroutines float a +/- label and then add the delta to the
 * number already on screen. UpdateEraCards computes and caches the column layout that the
 * highlight coroutines and GetColumnEraCardsDict reuse, so it must run before them. The highlight
 * methods tween images between white and a dim grey over 0.5 s to mark which cards, functions and
 * war results matter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Linq.Expressions;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 8个玩家状态信息面板,显示玩家积分、绿币数等信息
/// </summary>
public class Wonder_PanelPlayer : MonoBehaviour
{
    /// <summary>
    /// Labels for name, coins and score. The parent of textCoin holds the AnimPos and AnimPos2
    /// Start/End markers, and that parent is shown only on the local master user's panel. The
    /// parent of textScore holds AnimPos markers.
    /// </summary>
    public Text textNickName;
    public Text textCoin;
    public Text textScore;
    public Image imageSkin;

    /// <summary>
    /// transTribe carries the tribe card Image and a child named "Function" whose children are the
    /// function icon slots. transUnTribe is shown only while tribeCardID is 0.
    /// </summary>
    public Transform transTribe;
    public Transform transUnTribe;
    /// <summary>
    /// transTopEraCards has one child per column, and each column has card Image slots. The war
    /// score transforms have one Image slot per war result.
    /// </summary>
    public Transform transTopEraCards;
    public Transform transLeftWarScore;
    public Transform transRightWarScore;
    public Transform transOtherInfo;
    public Transform transOtherRes;
    public Transform transOtherPos;

    public Image imageSpeakStatus;

    public GameObject offLine;
    public GameObject objectVip;
    public Text textCountDown;
    /// <summary>
    /// Frame animation shown while the player is acting; driven by UpdateActioning.
    /// </summary>
    public Transform transAnimSandyClock;

    /// <summary>
    /// Source of every value shown. It is null until Init. UpdatePlayerInfo and UpdateActioning
    /// tolerate that, but the other update methods read it directly, so they need Init first.
    /// </summary>
    private Wonder_PlayerData playerData;

    //<columned, <type, eraCard>>
    private Dictionary<int, List<int>> columnEraCardsDict;

    public void Init(Wonder_PlayerData playerData)
    {
        // Store the data before refreshing, since UpdatePlayerInfo reads only this field.
        this.playerData = playerData;
        UpdatePlayerInfo();
    }

    /// <summary>
    /// 准备界面显示房间玩家信息
    /// </summary>
    public void InitPreforeGame(RoomMemberData memberData)
    {
        // Used before the game starts, when only room member data exists. It fills the name,
        // avatar and VIP badge and leaves the rest of the panel untouched.
        if (memberData == null)
        {
            return;
        }

        if (textNickName != null)
            textNickName.text = memberData.nickName;
        if (memberData.skinUrlList != null && memberData.skinUrlList.Count > 0)
        {
            // The AsyncImageDownload component on this object loads the first skin URL into
            // imageSkin; later URLs are not used.
            GetComponent<AsyncImageDownload>().SetAsyncImage(memberData.skinUrlList[0], imageSkin);

        }
        if (objectVip != null)
            objectVip.SetActive(memberData.isvip);
    }

    public void UpdatePanelToStartAction(int userid, int timeout)
    {
        // Redraws only the sand clock, from playerData.isActioning.
        UpdateActioning();
    }

    public void UpdateCoin()
    {
        // Sets the label to the absolute coin value held in playerData.
        if (textCoin != null)
            textCoin.text = System.Convert.ToString(playerData.coin);
    }

    public void UpdateCoin(int changeCoin)
    {
        // Adds the delta to the number currently displayed, not to playerData.coin, so the label
        // text must parse as an integer. For example, "5" with changeCoin -2 becomes "3".
        if (textCoin != null)
            textCoin.text = System.Convert.ToString(int.Parse(textCoin.text.ToString()) + changeCoin);
    }

    public void UpdateScore()
    {
        // Shows the total from the score set and pushes the same total to the rank panel for this
        // userid, so both show the same figure.
        if (textScore != null)
            textScore.text = System.Convert.ToString(playerData.scoreSet.GetTotalScore());
        Wonder_Game.Instance().panelRank.UpdateTotalScore(playerData.userid, playerData.scoreSet.GetTotalScore());
    }

    public void UpdateScore(int changeScore)
    {
        // Like UpdateCoin(int), this works from the displayed text: "12" plus 3 gives 15, which is
        // shown and also sent to the rank panel.
        int currentScore = int.Parse(textScore.text.ToString()) + changeScore;
        if (textScore != null)
            textScore.text = System.Convert.ToString(currentScore);
        Wonder_Game.Instance().panelRank.UpdateTotalScore(playerData.userid, currentScore);
    }

    public void UpdateWarScore()
    {
        //left
        for (int i = 0; i < transLeftWarScore.childCount; i++)
        {
            // Slot i shows leftWarScore[i]. Slots past the end of the list, or whose value has no
            // sprite, are hidden, so 2 results over 6 slots show slots 0 and 1 only.
            Transform child = transLeftWarScore.GetChild(i);
            if (i < playerData.leftWarScore.Count)
            {
                Sprite sprite = Wonder_SpriteManager.Instance().GetWarResultSprite(playerData.leftWarScore[i]);
                if (sprite != null)
                {
                    child.GetComponent<Image>().sprite = sprite;
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        //right
        for (int i = 0; i < transRightWarScore.childCount; i++)
        {
            // Same rule for the right-hand results.
            Transform child = transRightWarScore.GetChild(i);
            if (i < playerData.rightWarScore.Count)
            {
                Sprite sprite = Wonder_SpriteManager.Instance().GetWarResultSprite(playerData.rightWarScore[i]);
                if (sprite != null)
                {
                    child.GetComponent<Image>().sprite = sprite;
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

    }

    //按纵向排序填充card，从下往上！
    public void UpdateEraCards()
    {
        // Rebuilds and caches the column layout. The highlight coroutine and GetColumnEraCardsDict
        // read this cache.
        columnEraCardsDict = GetColumnEraCards();
        for (int i = 0; i < transTopEraCards.childCount; i++) //Column
        {
            // j walks the slots from the last child upwards, and index = childCount - 1 - j. With
            // 4 slots, the last child gets card 0 and the first child gets card 3, so each column
            // fills from the bottom.
            for (int j = transTopEraCards.GetChild(i).childCount - 1; j >= 0; j--) //Image:Card
            {
                Image card = transTopEraCards.GetChild(i).GetChild(j).GetComponent<Image>();
                // Column i uses the i-th key. Slots past that column's card count are hidden, and
                // so are whole UI columns beyond the number of layout columns; a layout column
                // that merging has emptied hides all its slots.
                if (i < columnEraCardsDict.Keys.Count && transTopEraCards.GetChild(i).childCount - 1 - j < columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(i)].Count)
                {
                    int index = transTopEraCards.GetChild(i).childCount - 1 - j;
                    int card_id = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(i)][index];
                    card.sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(card_id);
                    card.gameObject.SetActive(true);
                }
                else
                {
                    card.gameObject.SetActive(false);
                }
            }
        }
    }

    //按需高亮art,功能
    public void PlayAnimUpdateAllImagesLight(bool isLight)
    {
        // Resets every group at once. Cards and functions all go white or all grey according to
        // isLight, war results do the same through warScore 0, and the extra element badge is
        // hidden.
        PlayAnimUpdateCardsLight(isLight, null);
        PlayAnimUpdateFunctionsLightStart(isLight, null);
        PlayAnimUpdateWarScoreLightStart(isLight, 0);
        ShowOtherInfo(0, 0);
    }

    //按需高亮art,功能
    public void PlayAnimUpdateAllImagesLight(bool isLight, List<int> cardids, List<int> functions, int warScore = 0,
        int otherElementType = 0, int otherElementNum = 0)
    {
        // Selective highlight: cardids and functions pick what turns white. War results light only
        // when warScore is -1, and then only the results equal to -1 turn white. With warScore 0
        // they all go grey, and any other value leaves them unchanged. The element badge appears
        // only while isLight is true.
        PlayAnimUpdateCardsLight(isLight, cardids);
        PlayAnimUpdateFunctionsLightStart(isLight, functions);
        PlayAnimUpdateWarScoreLightStart(warScore == -1, warScore);
        ShowOtherInfo(isLight ? otherElementType : 0, isLight ? otherElementNum : 0);

    }

    public void PlayAnimUpdateCardsLight(bool isLight, List<int> cardids)
    {
        // Each group runs as its own coroutine, so the groups' tweens start together rather than
        // one after another.
        StartCoroutine(AnimUpdateCardsLightStart(isLight, cardids));
    }

    public void PlayAnimUpdateFunctionsLightStart(bool isLight, List<int> functions)
    {
        StartCoroutine(AnimUpdateFunctionsLightStart(isLight, functions));
    }

    public void PlayAnimUpdateWarScoreLightStart(bool isLight, int warScore)
    {
        StartCoroutine(AnimUpdateWarScoreLightStart(isLight, warScore));
    }

    public IEnumerator AnimUpdateCardsLightStart(bool isLight, List<int> cardids)
    {
        for (int i = 0; i < transTopEraCards.childCount; i++) //Column
        {
            for (int j = transTopEraCards.GetChild(i).childCount - 1; j >= 0; j--) //Image:Card
            {
                Image card = transTopEraCards.GetChild(i).GetChild(j).GetComponent<Image>();
                // Every slot is first tweened towards grey (108,108,108); the branches below then
                // set its target colour.
                card.DOColor(new Color32(108, 108, 108, 255), 0.5f);

                // Cases: a non-empty list with isLight lights the matching cards, and an empty
                // list dims everything. A null list lights or dims every slot according to
                // isLight. A non-empty list with isLight false matches no branch and keeps only
                // the grey tween above.
                if ((cardids != null && cardids.Count > 0) && isLight)
                {
                    // Needs columnEraCardsDict from UpdateEraCards and maps slots to cards with
                    // the same bottom-up index, so a slot without a card keeps the grey tween.
                    if (i < columnEraCardsDict.Keys.Count && transTopEraCards.GetChild(i).childCount - 1 - j < columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(i)].Count)
                    {
                        int index = transTopEraCards.GetChild(i).childCount - 1 - j;
                        int cardid = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(i)][index];
                        bool has = false;
                        foreach (var id in cardids)
                        {
                            if (id == cardid)
                            {
                                has = true;
                                break;
                            }
                        }
                        if (has)
                            card.DOColor(new Color32(255, 255, 255, 255), 0.5f);
                        else
                            card.DOColor(new Color32(108, 108, 108, 255), 0.5f);
                    }
                }
                else if (cardids != null && cardids.Count == 0)
                {
                    card.DOColor(new Color32(108, 108, 108, 255), 0.5f);
                }
                else if (cardids == null)
                {
                    if (isLight)
                        card.DOColor(new Color32(255, 255, 255, 255), 0.5f);
                    else
                        card.DOColor(new Color32(108, 108, 108, 255), 0.5f);
                }
            }
        }

        // Keeps the coroutine alive for the 0.5 s tween length; the Play wrappers do not wait on
        // it.
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator AnimUpdateFunctionsLightStart(bool isLight, List<int> functions)
    {
        // Needs a child named "Function" under transTribe. Slot i stands for function number i+1,
        // so functions [2] lights only the second slot.
        Transform transFunctions = transTribe.Find("Function");
        for (int i = 0; i < transFunctions.childCount; i++)
        {
            Image imageFunction = transFunctions.GetChild(i).GetComponent<Image>();

            // Only slots below playerData.functionList.Count can be lit. With a non-empty list,
            // the other slots match no branch and keep their current colour, and so does every
            // slot when isLight is false.
            if (functions != null && functions.Count > 0 && i < playerData.functionList.Count && isLight)
            {
                bool has = false;
                foreach (var functionIndex in functions)
                {
                    if (functionIndex == (i + 1))
                    {
                        has = true;
                        break;
                    }
                }
                if (has)
                {
                    imageFunction.DOColor(new Color32(255, 255, 255, 255), 0.5f);
                }
                else
                {
                    imageFunction.DOColor(new Color32(108, 108, 108, 255), 0.5f);
                }
            }
            else if (functions != null && functions.Count == 0)
            {
                imageFunction.DOColor(new Color32(108, 108, 108, 255), 0.5f);
            }
            else if (functions == null)
            {
                if (isLight)
                    imageFunction.DOColor(new Color32(255, 255, 255, 255), 0.5f);
                else
                    imageFunction.DOColor(new Color32(108, 108, 108, 255), 0.5f);
            }
        }

        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator AnimUpdateWarScoreLightStart(bool isLight, int warScore)
    {
        //left wars
        for (int i = 0; i < transLeftWarScore.childCount; i++)
        {
            Image imageWarResult = transLeftWarScore.GetChild(i).GetComponent<Image>();
            // With warScore -1, each listed result is compared to -1 and only the equal ones turn
            // white. With 0, every slot follows isLight. Slots beyond the list, and other warScore
            // values, are left unchanged.
            if (warScore == -1 && i < playerData.leftWarScore.Count && isLight)
            {
                Color32 color = (playerData.leftWarScore[i] == warScore ? new Color32(255, 255, 255, 255) : new Color32(108, 108, 108, 255));
                imageWarResult.DOColor(color, 0.5f);
            }
            else if (warScore == 0)
            {
                Color32 color = isLight ? new Color32(255, 255, 255, 255) : new Color32(108, 108, 108, 255);
                imageWarResult.DOColor(color, 0.5f);
            }
        }
        //right wars
        for (int i = 0; i < transRightWarScore.childCount; i++)
        {
            // Same rule for the right-hand results.
            Image imageWarResult = transRightWarScore.GetChild(i).GetComponent<Image>();
            if (warScore == -1 && i < playerData.rightWarScore.Count && isLight)
            {
                Color32 color = (playerData.rightWarScore[i] == warScore ? new Color32(255, 255, 255, 255) : new Color32(108, 108, 108, 255));
                imageWarResult.DOColor(color, 0.5f);
            }
            else if (warScore == 0)
            {
                Color32 color = isLight ? new Color32(255, 255, 255, 255) : new Color32(108, 108, 108, 255);
                imageWarResult.DOColor(color, 0.5f);
            }
        }

        yield return new WaitForSeconds(0.5f);
    }

    public void ShowOtherInfo(int elementType, int elementNum)
    {
        if (transOtherInfo != null)
        {
            // Both type and count must be non-zero to show the badge; type 5 with count 3 shows
            // that element's sprite and the Text child reads "x3". Any zero hides it.
            if (elementType != 0 && elementNum != 0)
            {
                transOtherInfo.Find("Image").GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetElement(elementType);
                transOtherInfo.Find("Text").GetComponent<Text>().text = "x" + elementNum.ToString();
                transOtherInfo.gameObject.SetActive(true);
            }
            else
            {
                transOtherInfo.gameObject.SetActive(false);
            }
        }
    }

    public void DismissOtherInfo()
    {
        if (transOtherInfo != null)
            transOtherInfo.gameObject.SetActive(false);
    }

    public Dictionary<int, List<int>> GetTypeEraCardsDict()
    {
        // Groups the player's era cards by card type, keeping each list in the order
        // GetEraCardList returns them. Cards of types A, B, A give A:[first, third] and
        // B:[second].
        Dictionary<int, List<int>> typeEraCardsDict = new Dictionary<int, List<int>>();
        List<int> cardList = playerData.GetEraCardList();
        for (int i = 0; i < cardList.Count; i++)
        {
            Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardList[i]);
            if (typeEraCardsDict.ContainsKey(cardData.type) == false)
            {
                typeEraCardsDict.Add(cardData.type, new List<int> { cardData.ID });
            }
            else
            {
                typeEraCardsDict[cardData.type].Add(cardData.ID);
            }
        }

        return typeEraCardsDict;
    }

    //按纵向排序，每纵列占一个字典（List）；纵向带有direction，比如右下方向为结束
    public Dictionary<int, List<int>> GetColumnEraCards()
    {
        // Builds the era card layout: columns of at most 4 cards, then merges columns while more
        // than 6 are occupied.
        Dictionary<int, List<int>> typeEraCardsDict = GetTypeEraCardsDict();
        //递归整理,最终形成从左向右，每个列最多只有4个元素，不能有空的字典
        Dictionary<int, List<int>> columnEraCardsDict = new Dictionary<int, List<int>>();

        // Step one gives every type its own column and splits a type into columns of at most 4.
        // Keys are consecutive integers from 0.
        int i = 0;
        foreach (int type in typeEraCardsDict.Keys)
        {
            columnEraCardsDict.Add(i, new List<int>());
            foreach (var card in typeEraCardsDict[type])
            {
                // A full column opens the next key before the card is added, so the 5th card of a
                // type lands in a new column.
                if (columnEraCardsDict[i].Count == 4)
                {
                    i++;
                    columnEraCardsDict.Add(i, new List<int>());
                }
                columnEraCardsDict[i].Add(card);
            }
            // Move past the type's last column so the next type never shares it. With 5 cards of
            // one type in columns 0 and 1, the next type starts at column 2.
            i++;
        }

        //两两合并，先填满每纵列
        int columnEraCardCount = columnEraCardsDict.Keys.Count;
        // columnEraCardCount counts occupied columns. Both merge passes act only while it exceeds
        // 6, and every merge lowers it by one.
        if (columnEraCardCount > 6)
        {
            for (int column = 0; column < columnEraCardsDict.Keys.Count - 1; column++)
            {
                List<int> packLeft = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(column)];
                List<int> packRight = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(column + 1)];
                if (columnEraCardCount > 6)
                {
                    // Merges adjacent columns whose sizes sum to 4 or less: right moves into left,
                    // and the loop below shifts every later column one key to the left, leaving
                    // the last key as an empty list. Example: sizes [2,2,4,4,4,4,4] become
                    // [4,4,4,4,4,4,0], and the count drops from 7 to 6.
                    if (packLeft.Count + packRight.Count <= 4)
                    {
                        packLeft.AddRange(packRight);
                        packRight.Clear();
                        columnEraCardCount--;
                        for (int col = column + 1; col < columnEraCardsDict.Keys.Count - 1; col++)
                        {
                            List<int> packLeft2 = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(col)];
                            List<int> packRight2 = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(col + 1)];
                            packLeft2.AddRange(packRight2);
                            packRight2.Clear();
                        }
                    }
                }
                else
                {
                    // Once the count is 6 or less, an empty column pulls in its right neighbour,
                    // so gaps do not stay in the middle.
                    if (packLeft.Count == 0)
                    {
                        packLeft.AddRange(packRight);
                        packRight.Clear();
                    }
                }
            }
        }

        //再按满计划填充，如果最后一个大于2，则以3、3、2的规则递归重新排列，扩展更多列
        if (columnEraCardCount > 6)
        {
            // Second pass, run only if pair merging could not reach 6. A middle column with at
            // most 2 cards is spread over its neighbours, left first, while each neighbour has
            // fewer than 4.
            for (int column = 1; column < columnEraCardsDict.Keys.Count - 1; column++)
            {
                List<int> packLeft = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(column - 1)];
                List<int> packCenter = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(column)];
                List<int> packRight = columnEraCardsDict[columnEraCardsDict.Keys.ElementAt(column + 1)];

                // tips: 如果前一个拥有3个，当前还没拥有2个，则填满，减少一行的空间
                if (columnEraCardCount > 6 && packCenter.Count <= 2)
                {
                    // For [3,1,3], the single card joins the left column, giving [4,0,3]. If both
                    // neighbours fill up, the remaining cards stay in the centre. The count is
                    // lowered by one in either case.
                    if (packLeft.Count < 4 && packCenter.Count <= 2 && packRight.Count < 4)
                    {
                        // Iterates over a copy because cards are removed from packCenter inside
                        // the loop.
                        foreach (int cardid in packCenter.ToList())
                        {
                            if (packLeft.Count < 4)
                            {
                                packLeft.Add(cardid);
                                packCenter.Remove(cardid);
                            }
                            else if (packRight.Count < 4)
                            {
                                packRight.Add(cardid);
                                packCenter.Remove(cardid);
                            }
                        }
                        columnEraCardCount--;
                    }
                }
                else
                {
                    // An empty middle column pulls in its right neighbour.
                    if (packCenter.Count == 0)
                    {
                        packCenter.AddRange(packRight);
                        packRight.Clear();
                    }
                }
            }
        }

        return columnEraCardsDict;
    }

    public void UpdateTribeCard()
    {
        // Nothing is drawn until a tribe card is held, meaning an ID above 0.
        if (playerData.tribeCardID > 0)
        {
            Image imageTribe = transTribe.GetComponent<Image>();
            Transform transFunctions = transTribe.Find("Function");
            imageTribe.sprite = Wonder_SpriteManager.Instance().GetTribeCardSprite(playerData.tribeCardID);
            Wonder_TribeCard_Data tribeCardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);
            for (int i = 0; i < transFunctions.childCount; i++)
            {
                // Slots beyond the card's own function count are hidden. The others show the
                // card's function sprite with the false flag, which UpdateFunctions later replaces
                // for slots below playerData.functionList.Count.
                if (i < tribeCardData.functionList.Count)
                {
                    Image imageFunction = transFunctions.GetChild(i).GetComponent<Image>();
                    imageFunction.sprite = Wonder_SpriteManager.Instance().GetTribeCardElementSprite(playerData.tribeCardID, i, false);
                    imageFunction.gameObject.SetActive(true);
                }
                else
                {
                    transFunctions.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    public void UpdateFunctions()
    {
        if (playerData.tribeCardID > 0)
        {
            Wonder_TribeCard_Data tribeCardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);
            Transform transFunctions = transTribe.Find("Function");
            for (int i = 0; i < transFunctions.childCount; i++)
            {
                if (i < tribeCardData.functionList.Count)
                {
                    Image imageFunction = transFunctions.GetChild(i).GetComponent<Image>();
                    // Changes sprites only. Slot i gets the true flag when i is below
                    // playerData.functionList.Count, so with a count of 2 the first two slots use
                    // the true variant. Visibility comes from UpdateTribeCard, which must run
                    // first.
                    imageFunction.sprite = Wonder_SpriteManager.Instance().GetTribeCardElementSprite(playerData.tribeCardID, i, i < playerData.functionList.Count ? true : false);
                }
            }
        }
    }

    public void UpdateSkillButton()
    {
        //自已
        if (playerData.userid == Wonder_Game.Instance().GetMasterUserid())
        {
            // Only the local master user's panel checks this. Skill data is keyed by string, so
            // skill 4 is looked up as "4" and shows the skill button in PurpleEraCard mode.
            if (playerData.skillDataDict.ContainsKey((4).ToString())) //TimeMachine
            {
                Wonder_Game.Instance().panelButtons.ShowBtnSkill(Wonder_SeeAndSelectType.PurpleEraCard);
            }
        }
    }

    //配置玩家状态界面信息
    public void UpdatePlayerInfo()
    {
        // Lets a panel be refreshed before Init without failing.
        if (playerData == null)
        {
            return;
        }

        if (textNickName != null)
            textNickName.text = playerData.nickName;
        if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
        {
            GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.skinUrlList[0], imageSkin);

        }
        if (objectVip != null)
            objectVip.SetActive(playerData.isvip);

        if (transUnTribe != null)
            transUnTribe.gameObject.SetActive((playerData.tribeCardID == 0));

        // The coin panel is visible only on the local master user's own panel.
        textCoin.transform.parent.gameObject.SetActive(playerData.userid == Wonder_Game.Instance().GetMasterUserid());

        // Order matters: UpdateEraCards fills the cache the highlight coroutines read, and
        // UpdateTribeCard sets slot visibility before UpdateFunctions swaps sprites.
        UpdateCoin();
        UpdateScore();
        UpdateWarScore();
        UpdateEraCards();
        UpdateTribeCard();
        UpdateFunctions();
        UpdateActioning();
    }

    public void PlayAnimChangeCoin(int changeCoin)
    {
        StartCoroutine(AnimChangeCoinStart(changeCoin));
    }

    public void PlayAnimChangeScore(int changeScore)
    {
        StartCoroutine(AnimChangeScoreStart(changeScore));
    }
    public void PlayAnimCalculateCoinScore()
    {
        StartCoroutine(AnimCalculateCoinScoreStart());
    }

    public IEnumerator AnimCalculateCoinScoreStart()
    {
        // Integer division turns coins into score: 8 coins give 2 points, and 2 coins give 0,
        // which plays no animation.
        PlayAnimChangeScore(playerData.coin / 3);
        // Waits while the score animation runs in its own coroutine; PlayAnimCalculateCoinScore
        // does not wait on this one.
        yield return new WaitForSeconds(1.5f);
    }

    public IEnumerator AnimChangeCoinStart(int changeCoin)
    {
        // Zero changes are skipped. Timeline: a label spawns at Start and moves to End over 1.5 s.
        // At 0.5 s the coin number updates, then the label fades over 1 s and is destroyed at 1.5
        // s.
        if (changeCoin != 0)
        {
            Wonder_AudioManager.Instance.PlayGame2AudioSource("music_add_coin");
            Transform transCanvas = GameObject.Find("Canvas").transform;
            Vector3 posStart = Vector3.zero;
            Vector3 posEnd = Vector3.zero;
            // The master user's panel uses the AnimPos markers and the large prefab; other players
            // use AnimPos2 and the small prefab.
            if (playerData.userid == Wonder_Game.Instance().GetMasterUserid())
            {
                posStart = textCoin.transform.parent.Find("AnimPos/Start").position;
                posEnd = textCoin.transform.parent.Find("AnimPos/End").position;
            }
            else
            {
                posStart = textCoin.transform.parent.Find("AnimPos2/Start").position;
                posEnd = textCoin.transform.parent.Find("AnimPos2/End").position;
            }
            GameObject objectChangeCoin = playerData.userid == Wonder_Game.Instance().GetMasterUserid() ?
                GameObject.Instantiate(Wonder_PrefabsManager.Instance().animChangeCoin) : GameObject.Instantiate(Wonder_PrefabsManager.Instance().animChangeCoinLittle);
            objectChangeCoin.transform.SetParent(transCanvas);
            objectChangeCoin.transform.position = posStart;
            // After parenting to the canvas, the label's local scale is multiplied by the canvas
            // scale.
            objectChangeCoin.transform.localScale = Vector3.Scale(objectChangeCoin.transform.localScale, transCanvas.localScale);
            // Positive values get a leading "+", so 3 shows "+3" and -2 shows "-2".
            objectChangeCoin.GetComponent<Text>().text = changeCoin >= 0 ? ("+" + changeCoin.ToString()) : (changeCoin.ToString());
            objectChangeCoin.transform.DOMove(posEnd, 1.5f);
            yield return new WaitForSeconds(0.5f);
            // Adjusts the displayed number, not playerData.coin.
            UpdateCoin(changeCoin);
            objectChangeCoin.GetComponent<Text>().DOFade(0, 1f);
            yield return new WaitForSeconds(1f);
            GameObject.Destroy(objectChangeCoin);
        }

        yield return null;
    }

    public IEnumerator AnimChangeScoreStart(int changeScore)
    {
        // Same timeline as the coin animation. Both player kinds use the AnimPos markers, and the
        // text sits on a child named "Text".
        if (changeScore != 0)
        {
            Wonder_AudioManager.Instance.PlayGame2AudioSource("music_add_score");
            Transform transCanvas = GameObject.Find("Canvas").transform;
            Vector3 posStart = textScore.transform.parent.Find("AnimPos/Start").position;
            Vector3 posEnd = textScore.transform.parent.Find("AnimPos/End").position;
            GameObject objectChangeScore = playerData.userid == Wonder_Game.Instance().GetMasterUserid() ?
                GameObject.Instantiate(Wonder_PrefabsManager.Instance().animChangeScore) : GameObject.Instantiate(Wonder_PrefabsManager.Instance().animChangeScoreLittle);
            objectChangeScore.transform.SetParent(transCanvas);
            objectChangeScore.transform.position = posStart;
            objectChangeScore.transform.localScale = Vector3.Scale(objectChangeScore.transform.localScale, transCanvas.localScale);
            objectChangeScore.transform.Find("Text").GetComponent<Text>().text = changeScore >= 0 ? ("+" + changeScore.ToString()) : (changeScore.ToString());
            objectChangeScore.transform.DOMove(posEnd, 1.5f);
            yield return new WaitForSeconds(0.5f);
            // Also pushes the new displayed total to the rank panel.
            UpdateScore(changeScore);
            objectChangeScore.transform.Find("Text").GetComponent<Text>().DOFade(0, 1f);
            yield return new WaitForSeconds(1f);
            GameObject.Destroy(objectChangeScore);
        }

        yield return null;
    }

    public Spice_HandTraderCard AddHandTraderCard(int traderCardid)
    {
        // Spawns a hand card prefab under Content/Center/Cards, scaled by the canvas scale. It
        // returns the HandTraderCard child after Init so the caller can keep driving it.
        Transform transCanvas = GameObject.Find("Canvas").transform;
        Transform transParent = transform.Find("Content/Center/Cards");
        GameObject objectHandCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().handCardPos);
        objectHandCard.transform.SetParent(transParent);
        objectHandCard.transform.localScale = Vector3.Scale(objectHandCard.transform.localScale, transCanvas.localScale);
        Spice_HandTraderCard cita_HandCard = objectHandCard.transform.Find("HandTraderCard").GetComponent<Spice_HandTraderCard>();
        cita_HandCard.Init(traderCardid);
        return cita_HandCard;
    }

    /// <summary>
    /// 3D点击界面EnaraCard回调
    /// </summary>
    public void OnClickedEraCard()
    {
        Debug.Log(" %%% OnClickedEraCard %%% ");
        // Opens the card view for this player, keyed by userid.
        Wonder_Game.Instance().panelSeePlayerCards.InitToShow(playerData.userid);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public Wonder_PlayerData GetPlayerData()
    {
        return playerData;
    }

    public void SetHandCardSelectedType(Cita_HandCardSelectedType selectedType)
    {
        Transform transParent = transform.Find("Content/Cards").transform;
        if (transParent != null)
        {
            // Forwards the selection state to the component on Content/Cards.
            transParent.GetComponent<Cita_UpdateSelfHandCard>().SetSelectedStatus(selectedType);
        }
    }

    public Dictionary<int, List<int>> GetColumnEraCardsDict()
    {
        // Returns the layout cached by the last UpdateEraCards call; it is null before the first
        // call.
        return columnEraCardsDict;
    }

    //说话状态
    public void UpdateSpeakStatus(bool status)
    {
        if (imageSpeakStatus != null)
        {
            imageSpeakStatus.gameObject.SetActive(status);
        }
    }

    //获取说话状态
    public bool IsSpeaking()
    {
        if (imageSpeakStatus != null)
        {
            // The icon's own active flag is the speaking state; without an icon the answer is
            // false.
            return imageSpeakStatus.gameObject.activeSelf;
        }
        return false;
    }

    public void UpdatePlayerOfflineStatus(bool isOffline)
    {
        if (offLine != null)
        {
            offLine.SetActive(isOffline);
        }
    }

    //玩家已完成游戏 (如算分，那么玩家算分提前算完了，算分界面在等待其他玩家)
    public void UpdateFinishedState()
    {
    }

    public void Clicked_Skin()
    {
        //3D点击头像送礼物功能
        if (Wonder_Game.Instance().IsRunMode(RunMode.Online, RunMode.Watch))
        {
            // Only in Online or Watch mode; negative user ids get no gift dialog.
            if (playerData.userid < 0) return;
            CommonFunc.ShowGiftDlg("/Canvas", playerData.userid);
        }
    }

    //更新玩家状态
    public void UpdateActioning()
    {
        if (transAnimSandyClock != null)
        {
            // The clock plays and shows only while playerData exists and isActioning is true.
            // Otherwise it is stopped and hidden, so a panel before Init shows no clock.
            if (playerData != null && playerData.isActioning)
            {
                transAnimSandyClock.GetComponent<Wonder_Anim_Frame>().play_loop();
                transAnimSandyClock.gameObject.SetActive(true);
            }
            else
            {
                transAnimSandyClock.GetComponent<Wonder_Anim_Frame>().stop_anim();
                transAnimSandyClock.gameObject.SetActive(false);
            }
        }
    }

}
