/*
 * Plays the animated sequence for one player's era card build as a Unity coroutine, then hands
 * that player's action data to a finish callback. The constructor only stores the action, the host
 * MonoBehaviour and the dictionary of every action keyed by userid string; Play starts AnimStart
 * on the host. AnimStart runs in stages: the card flies to its slot, coin changes for cost and
 * bought resources play, the card's worth effects are highlighted and scored by card type, and
 * same-type rewards for other players follow. OnAnimFinish runs at both exit points and reads the
 * builder's entry from the shared dictionary.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_AnimBuildEraCard
{
    /// <summary>
    /// The callback receives the dictionary entry stored under the builder's userid string, not the
    /// actionData field directly, so the dictionary must hold that key.
    /// </summary>
    public delegate void EventOnAnimFinish(Wonder_ActionData actionData);
    public EventOnAnimFinish eventOnAnimFinish;

    /// <summary>
    /// Set to 4 by the constructor; the waits in AnimStart are literal values and are not derived
    /// from it, so changing one does not change the other.
    /// </summary>
    public float costTime;

    /// <summary>
    /// Hosts the coroutine and is passed to the skill and sales animations; Unity stops these
    /// coroutines if this MonoBehaviour is destroyed, and the finish callback would then not fire.
    /// </summary>
    private MonoBehaviour monoBehaviour;
    private int userid;
    private int eraCardid;
    private Wonder_ActionData actionData;
    /// <summary>
    /// Keys are userids as strings; the final reward loop walks every entry, the builder's own
    /// included, and OnAnimFinish indexes it by userid.ToString().
    /// </summary>
    private Dictionary<string, Wonder_ActionData> allActionDataDict;
    public Wonder_AnimBuildEraCard(MonoBehaviour monoBehaviour, Wonder_ActionData actionData,
        Dictionary<string, Wonder_ActionData> allActionDataDict, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.eventOnAnimFinish = eventOnAnimFinish;

        // userid and eraCardid are copied out once, so later changes to the action object do not
        // affect which card or player is animated.
        this.userid = actionData.userid;
        this.eraCardid = actionData.eraCardid;
        this.actionData = actionData;
        this.allActionDataDict = allActionDataDict;

        costTime = 4;
    }
    /// <summary>
    /// Returns at once; callers learn of completion only through eventOnAnimFinish. AnimStart stays
    /// public so another coroutine can yield it directly and wait for it instead.
    /// </summary>
    public void Play()
    {
        this.monoBehaviour.StartCoroutine(AnimStart());
    }
    public IEnumerator AnimStart()
    {
        Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(eraCardid);
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        Wonder_PlayerData playerData_Left = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        Wonder_PlayerData playerData_Right = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);
        Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        // Neighbour player data is dereferenced here, before the panel null check, so both
        // neighbours must exist even when the builder's panel is missing.
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance().GetPanelPlayerByUserid(playerData_Left.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance().GetPanelPlayerByUserid(playerData_Right.userid);
        // Without the builder's panel the coroutine raises the finish callback and ends here.
        if (panelPlayer == null)
        {
            OnAnimFinish();
            yield break;
        }
        // The temporary flying cards are parented to the object named "Canvas", so one with that
        // exact name must exist in the scene.
        Transform transParent = GameObject.Find("Canvas").transform;
        // The panel is refreshed before the target slot image is looked up, so the lookup sees the
        // new card; the slot is then hidden until the flying copy lands and is re-shown further
        // down.
        panelPlayer.UpdateEraCards();
        Image imageTargetEraCard = Wonder_Game.Instance().GetTargetEraCardImage(userid, eraCardid);
        imageTargetEraCard.enabled = false;

        int centerUserid = Wonder_Game.Instance().GetCenterUserid();

        // Non-chain builds pick one of three skill animations by skillid (3, 1 or 4) or the plain
        // fly-in; chain builds use the two-card chain prefab.
        if (!actionData.isChain)
        {
            if (actionData.skillid == 3)
            {
                // Yielding an IEnumerator inside a Unity coroutine runs it as a nested coroutine,
                // so the sequence resumes only after the skill animation ends.
                yield return new Wonder_AnimSkillBuildAbandon(monoBehaviour, userid, eraCardid).AnimStart();
            }
            else if (actionData.skillid == 1)
            {
                yield return new Wonder_AnimSkillBuildFree(monoBehaviour, actionData).AnimStart();
            }
            else if (actionData.skillid == 4)
            {
                yield return new Wonder_AnimSkillCopyPurple(monoBehaviour, actionData).AnimStart();
            }
            else
            {
                GameObject objectAnimEraCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetEraCard(userid));
                objectAnimEraCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardid);
                objectAnimEraCard.transform.Find("Text").GetComponent<Text>().text = eraCardData.name;
                // The centre player's card is 115 by 189 at scale 1; other players' cards are 127
                // by 189 at scale 0.82.
                objectAnimEraCard.transform.GetComponent<RectTransform>().sizeDelta = userid == centerUserid ? new Vector2(115, 189) : new Vector2(127, 189);
                objectAnimEraCard.transform.SetParent(transParent);
                objectAnimEraCard.transform.localScale = userid == centerUserid ? Vector3.one : new Vector3(0.82f, 0.82f, 0.82f);
                // Starts 40 device units above the panel's top era card row for the centre player
                // and 60 for others, converted by TransformToDeviceY.
                objectAnimEraCard.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(userid == centerUserid ? 40 : 60));
                objectAnimEraCard.transform.Find("SkillFree").gameObject.SetActive(false);

                // 展示时刷新所有板块
                foreach (var itemPanelPlayer in Wonder_Game.Instance().panelPlayerList)
                {
                    if (itemPanelPlayer != null)
                    {
                        // Every present panel plays its light update with false before the card
                        // moves; the builder's panel later replays it with true for only the new
                        // card.
                        itemPanelPlayer.PlayAnimUpdateAllImagesLight(false);
                    }
                }

                // 动画开始
                yield return new WaitForSeconds(1f);
                Wonder_AudioManager.Instance.PlayGame1AudioSource("music_card_build_fly");
                // Non-centre cards shrink from 0.82 to 0.719 while moving; the 0.7 second wait
                // below matches the tween length so the copy is destroyed only once it reaches the
                // slot.
                objectAnimEraCard.transform.DOScale(userid == centerUserid ? 1f : 0.719f, 0.7f);
                objectAnimEraCard.transform.DOMove(imageTargetEraCard.transform.position, 0.7f);
                yield return new WaitForSeconds(0.7f);
                GameObject.Destroy(objectAnimEraCard);
            }
        }
        else
        {
            Wonder_AudioManager.Instance.PlayGame1AudioSource("music_chain_cards");

            // The card it chains from goes on AnimEraCard_1 and the built card on AnimEraCard_2;
            // only the second one flies to the slot.
            int chainedEraCardid = playerData.GetChainCard(eraCardData.ID);
            Wonder_EraCard_Data chainedEraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(chainedEraCardid);
            GameObject objectAnimEraCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetChainCards(userid));
            Transform transAnimChainCards_1 = objectAnimEraCard.transform.Find("AnimEraCard_1");
            Transform transAnimChainCards_2 = objectAnimEraCard.transform.Find("AnimEraCard_2");
            Transform transAnimImageChain = objectAnimEraCard.transform.Find("ImageChain");
            transAnimChainCards_1.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(chainedEraCardData.ID);
            transAnimChainCards_1.Find("Text").GetComponent<Text>().text = chainedEraCardData.name;
            transAnimChainCards_2.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardData.ID);
            transAnimChainCards_2.Find("Text").GetComponent<Text>().text = eraCardData.name;
            objectAnimEraCard.transform.SetParent(transParent);
            // Unlike the plain branch, scale is not fixed here: the prefab's local scale is
            // multiplied by the Canvas's local scale.
            objectAnimEraCard.transform.localScale = Vector3.Scale(objectAnimEraCard.transform.localScale, transParent.localScale);
            objectAnimEraCard.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(userid == centerUserid ? 40 : 60));

            // 展示时刷新所有板块
            foreach (var itemPanelPlayer in Wonder_Game.Instance().panelPlayerList)
            {
                if (itemPanelPlayer != null)
                {
                    itemPanelPlayer.PlayAnimUpdateAllImagesLight(false);
                }
            }

            // Both cards and the chain image stay on screen for 2 seconds; then the first card and
            // the chain image are hidden and the built card flies alone.
            yield return new WaitForSeconds(2f);
            transAnimChainCards_1.gameObject.SetActive(false);
            transAnimImageChain.gameObject.SetActive(false);
            transAnimChainCards_2.transform.DOScale(userid == centerUserid ? 1f : 0.719f, 0.7f);
            transAnimChainCards_2.transform.DOMove(imageTargetEraCard.transform.position, 0.7f);
            yield return new WaitForSeconds(0.7f);
            GameObject.Destroy(objectAnimEraCard);
        }

        // Lights only the built card, with an empty function index list, and re-shows the slot
        // image hidden at the start.
        panelPlayer.PlayAnimUpdateAllImagesLight(true, new List<int> { eraCardid }, new List<int>());
        imageTargetEraCard.enabled = true;
        yield return new WaitForSeconds(0.5f);

        // 帝国资源变化动画
        int changeCoin = -eraCardData.need.coin;
        int changeCoin_Left = 0;
        int changeCoin_Right = 0;

        if (actionData.buyResPlan != null)
        {
            changeCoin_Left += actionData.buyResPlan.GetNeedResCostLeft();
            changeCoin_Right += actionData.buyResPlan.GetNeedResCostRight();
            changeCoin += -(changeCoin_Left + changeCoin_Right);
        }
        // A net change of zero skips this whole block, neighbours' sale animations included, and
        // also skips the 1.5 second pause.
        if (changeCoin != 0)
        {
            if (panelPlayer != null)
            {
                panelPlayer.PlayAnimChangeCoin(changeCoin);
            }
            if (actionData.buyResPlan != null)
            {
                // Sales animations are started without yielding, so left and right play together;
                // the neighbours' coin gains follow after a 1 second wait.
                if (changeCoin_Left > 0)
                {
                    new Wonder_AnimSales(monoBehaviour, userid, playerData_Left.userid, changeCoin_Left, actionData.buyResPlan.GetNeedResLeft()).Play();
                }

                if (changeCoin_Right > 0)
                {
                    new Wonder_AnimSales(monoBehaviour, userid, playerData_Right.userid, changeCoin_Right, actionData.buyResPlan.GetNeedResRight()).Play();
                }
                yield return new WaitForSeconds(1f);
                if (panelPlayer_Left != null)
                {
                    panelPlayer_Left.PlayAnimChangeCoin(changeCoin_Left);
                }
                if (panelPlayer_Right != null)
                {
                    panelPlayer_Right.PlayAnimChangeCoin(changeCoin_Right);
                }
            }
            yield return new WaitForSeconds(1.5f);
        }

        // 时代卡效果动画
        bool hasWorthAnim1 = false;
        // Flat coin and score worth play immediately on the builder's panel, and either sets the
        // flag that adds a 1.5 second pause later.
        if (eraCardData.worth.coin != 0)
        {
            panelPlayer.PlayAnimChangeCoin(eraCardData.worth.coin);
            hasWorthAnim1 = true;
        }
        if (eraCardData.worth.realScore != 0)
        {
            panelPlayer.PlayAnimChangeScore(eraCardData.worth.realScore);
            hasWorthAnim1 = true;
        }
        // For type 3, direction 0 means the builder, -1 the left neighbour and 1 the right
        // neighbour; only the first element type is highlighted.
        if (eraCardData.type == 3 && eraCardData.worth.reward.elementTypes != null)
        {
            int[] elementDirections = eraCardData.worth.reward.elementDirections;
            int[] elementTypes = eraCardData.worth.reward.elementTypes;
            if (elementDirections != null && elementTypes != null && elementTypes.Length > 0)
            {
                if (elementDirections != null && elementDirections.Contains(0))
                {
                    panelPlayer.PlayAnimUpdateCardsLight(true, playerData.GetSameTypeEraCardList(elementTypes[0]));
                    hasWorthAnim1 = true;
                }
                if (elementDirections != null && elementDirections.Contains(-1))
                {
                    if (panelPlayer_Left != null)
                    {
                        panelPlayer_Left.PlayAnimUpdateCardsLight(true, playerData_Left.GetSameTypeEraCardList(elementTypes[0]));
                        hasWorthAnim1 = true;
                    }
                    else if (userid == Wonder_Game.Instance().leftUserid)
                    {
                        panelPlayer.ShowOtherInfo(elementTypes[0], playerData_Left.GetSameElementTypeTotalNum(elementTypes[0]));
                        hasWorthAnim1 = true;
                    }
                }
                if (elementDirections != null && elementDirections.Contains(1))
                {
                    if (panelPlayer_Right != null)
                    {
                        panelPlayer_Right.PlayAnimUpdateCardsLight(true, playerData_Right.GetSameTypeEraCardList(elementTypes[0]));
                        hasWorthAnim1 = true;
                    }
                    else if (userid == Wonder_Game.Instance().rightUserid)
                    {
                        panelPlayer.ShowOtherInfo(elementTypes[0], playerData_Right.GetSameElementTypeTotalNum(elementTypes[0]));
                        hasWorthAnim1 = true;
                    }
                }
            }
            else if (elementTypes[0] == 8)
            {
                int functionsNum = playerData.functionList.Count;
                if (functionsNum > 0)
                {
                    List<int> functionIndexes = new List<int>();
                    for (int i = 0; i < functionsNum; i++)
                    {
                        // Function indexes are 1-based: three functions give 1, 2 and 3.
                        functionIndexes.Add(i + 1);
                    }
                    panelPlayer.PlayAnimUpdateFunctionsLightStart(true, functionIndexes);
                    hasWorthAnim1 = true;
                }
            }
            else
            {
                panelPlayer.PlayAnimUpdateCardsLight(true, playerData.GetSameTypeEraCardList(elementTypes[0]));
                hasWorthAnim1 = true;
            }

            yield return new WaitForSeconds(0.5f);

            // The coin and score gains are computed by the helper rather than from the worth
            // fields, and are shown half a second after the highlights start.
            int changeCoin1 = Wonder_CalculateHelper.CalculateRewardCoin_YellowCard(userid, eraCardid);
            int changeScore1 = Wonder_CalculateHelper.CalculateRewardScore_YellowCard(userid, eraCardid);
            panelPlayer.PlayAnimChangeCoin(changeCoin1);
            panelPlayer.PlayAnimChangeScore(changeScore1);
        }
        else if (eraCardData.type == 4 || eraCardData.ID == 347)
        {
            // Card 347 counts as science: it is added to the lit cards when it is in the player's
            // type 7 list, and building it also takes this branch.
            List<int> eraCardids = playerData.GetSameTypeEraCardList(4);
            if (playerData.GetSameTypeEraCardList(7).Contains(347))
            {
                eraCardids.Add(347);
            }

            List<int> functionIndexes = new List<int>();
            for (int i = 0; i < playerData.functionList.Count; i++)
            {
                // GetFunctionData takes the 0-based index, but the lit index pushed is 1-based;
                // only functions whose skill id is 5 are lit.
                if (Wonder_TribeCardHelper.Instance().GetFunctionData(playerData.tribeCardID, i).worth.skillData.skillid == 5)
                {
                    functionIndexes.Add(i + 1);
                }
            }
            panelPlayer.PlayAnimUpdateAllImagesLight(true, eraCardids, functionIndexes);

            yield return new WaitForSeconds(0.5f);

            // The shown score is the science score gained by adding this card; see
            // GetScienceChangedScore.
            int scoreChanged = GetScienceChangedScore(playerData);
            panelPlayer.PlayAnimChangeScore(scoreChanged);
            hasWorthAnim1 = true;
        }
        else if (eraCardData.type == 7 && eraCardData.worth.reward.elementTypes != null)
        {
            int[] elementDirections = eraCardData.worth.reward.elementDirections;
            int[] elementTypes = eraCardData.worth.reward.elementTypes;
            // For type 7, a null direction list is treated as the builder's own panel.
            if (elementDirections == null || elementDirections.Contains(0))
            {
                if (elementTypes != null)
                {
                    // With several element types, cards of types 1 to 7 are lit together and any
                    // other value is ignored; types 8 and 11 are handled only when there is a
                    // single type.
                    if (elementTypes.Length > 1)
                    {
                        List<int> eraCardIDs = new List<int>();
                        foreach (var eachElementType in elementTypes)
                        {
                            if (eachElementType >= 1 && eachElementType <= 7)
                            {
                                eraCardIDs.AddRange(playerData.GetSameTypeEraCardList(eachElementType));
                            }
                        }
                        panelPlayer.PlayAnimUpdateCardsLight(true, eraCardIDs);
                    }
                    else if (elementTypes.Length == 1)
                    {
                        switch (elementTypes[0])
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                panelPlayer.PlayAnimUpdateCardsLight(true, playerData.GetSameTypeEraCardList(elementTypes[0]));
                                break;
                            case 11:
                                // Element type 11 lights the war score area; the -1 is passed
                                // through unchanged.
                                panelPlayer.PlayAnimUpdateWarScoreLightStart(true, -1);
                                break;
                            case 8:
                                int functionsNum = playerData.functionList.Count;
                                if (functionsNum > 0)
                                {
                                    List<int> functionIndexes = new List<int>();
                                    for (int i = 0; i < functionsNum; i++)
                                    {
                                        functionIndexes.Add(i + 1);
                                    }
                                    panelPlayer.PlayAnimUpdateFunctionsLightStart(true, functionIndexes);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Neighbour highlights use only the first element type; if the neighbour has no panel,
            // the builder's panel shows the count instead, but only when the builder is the
            // matching side's userid.
            if (elementDirections != null && elementDirections.Contains(-1) && elementTypes.Length > 0)
            {
                switch (elementTypes[0])
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        {
                            if (panelPlayer_Left != null)
                            {
                                panelPlayer_Left.PlayAnimUpdateCardsLight(true, playerData_Left.GetSameTypeEraCardList(elementTypes[0]));
                            }
                            else if (userid == Wonder_Game.Instance().leftUserid)
                            {
                                panelPlayer.ShowOtherInfo(elementTypes[0], playerData_Left.GetSameElementTypeTotalNum(elementTypes[0]));
                            }
                        }
                        break;
                    case 11:
                        if (panelPlayer_Left != null)
                        {
                            panelPlayer_Left.PlayAnimUpdateWarScoreLightStart(true, -1);
                        }
                        else if (userid == Wonder_Game.Instance().leftUserid)
                        {
                            panelPlayer.ShowOtherInfo(elementTypes[0], playerData_Left.GetSameElementTypeTotalNum(elementTypes[0]));
                        }
                        break;
                    case 8:
                        {
                            // For functions, the count comes from the neighbour's function list,
                            // and nothing is shown when that list is empty.
                            int functionsNum = playerData_Left.functionList.Count;
                            if (functionsNum > 0)
                            {
                                if (panelPlayer_Left != null)
                                {
                                    List<int> functionIndexes = new List<int>();
                                    for (int i = 0; i < functionsNum; i++)
                                    {
                                        functionIndexes.Add(i + 1);
                                    }
                                    panelPlayer_Left.PlayAnimUpdateFunctionsLightStart(true, functionIndexes);
                                }
                                else if (userid == Wonder_Game.Instance().leftUserid)
                                {
                                    // For type 8 the value shown is the neighbour's function
                                    // count, not an element total.
                                    panelPlayer.ShowOtherInfo(elementTypes[0], functionsNum);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            if (elementDirections != null && elementDirections.Contains(1) && elementTypes.Length > 0)
            {
                switch (elementTypes[0])
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        {
                            if (panelPlayer_Right != null)
                            {
                                panelPlayer_Right.PlayAnimUpdateCardsLight(true, playerData_Right.GetSameTypeEraCardList(elementTypes[0]));
                            }
                            else if (userid == Wonder_Game.Instance().rightUserid)
                            {
                                panelPlayer.ShowOtherInfo(elementTypes[0], playerData_Right.GetSameElementTypeTotalNum(elementTypes[0]));
                            }
                        }
                        break;
                    case 11:
                        if (panelPlayer_Right != null)
                        {
                            panelPlayer_Right.PlayAnimUpdateWarScoreLightStart(true, -1);
                        }
                        else if (userid == Wonder_Game.Instance().rightUserid)
                        {
                            panelPlayer.ShowOtherInfo(elementTypes[0], playerData_Right.GetSameElementTypeTotalNum(elementTypes[0]));
                        }
                        break;
                    case 8:
                        {
                            int functionsNum = playerData_Right.functionList.Count;
                            if (functionsNum > 0)
                            {
                                if (panelPlayer_Right != null)
                                {
                                    List<int> functionIndexes = new List<int>();
                                    for (int i = 0; i < functionsNum; i++)
                                    {
                                        functionIndexes.Add(i + 1);
                                    }
                                    panelPlayer_Right.PlayAnimUpdateFunctionsLightStart(true, functionIndexes);
                                }
                                else if (userid == Wonder_Game.Instance().rightUserid)
                                {
                                    panelPlayer.ShowOtherInfo(elementTypes[0], functionsNum);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            yield return new WaitForSeconds(0.5f);

            // Purple cards show only a score change from the helper, after the half second
            // highlight delay.
            int changeScore1 = Wonder_CalculateHelper.CalculateRewardScore_PurpleCard(userid, eraCardid);
            panelPlayer.PlayAnimChangeScore(changeScore1);
            hasWorthAnim1 = true;
        }
        // The 1.5 second pause runs only if some worth animation started, so cards with no effect
        // move straight on.
        if (hasWorthAnim1)
        {
            yield return new WaitForSeconds(1.5f);
        }

        if (panelPlayer != null)
        {
            // Clears any neighbour count shown through ShowOtherInfo above.
            panelPlayer.DismissOtherInfo();
        }

        // 其他玩家的特殊资源动画
        if (eraCardData.type >= 1 && eraCardData.type <= 7)
        {
            // Only card types 1 to 7 can trigger rewards for other players; each player's reward
            // is looked up for the builder's userid and this card's type.
            bool hasWorthAnim2 = false;
            foreach (string key in allActionDataDict.Keys)
            {
                Wonder_ActionData otherActionData = allActionDataDict[key];
                Wonder_PlayerData otherPlayerData = Wonder_Game.Instance().GetPlayerDataByUserid(otherActionData.userid);
                Wonder_PanelPlayer otherPanelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(otherActionData.userid);

                Wonder_EraCard_Data otherEraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(otherActionData.eraCardid);
                Wonder_EraCard_Data.SameTypeReward sameTypeReward = otherPlayerData.GetRewardByElementType(userid, eraCardData.type);
                if (sameTypeReward != null)
                {
                    // A coin reward plays only when the reward card is the one that player is
                    // building in the same round; both reward kinds are skipped when the reward
                    // card is the card just built.
                    if (sameTypeReward.eachWinCoin > 0 && sameTypeReward.eraCardid == otherEraCardData.ID && otherPanelPlayer != null && sameTypeReward.eraCardid != eraCardData.ID)
                    {
                        // Yielding the highlight makes players' reward animations run one after
                        // another in dictionary order rather than together.
                        yield return otherPanelPlayer.AnimUpdateCardsLightStart(true, new List<int> { eraCardData.ID, sameTypeReward.eraCardid });
                        otherPanelPlayer.PlayAnimChangeCoin(sameTypeReward.eachWinCoin);
                        hasWorthAnim2 = true;
                    }
                    if (sameTypeReward.eachWinScore > 0 && otherPanelPlayer != null && sameTypeReward.eraCardid != eraCardData.ID)
                    {
                        yield return otherPanelPlayer.AnimUpdateCardsLightStart(true, new List<int> { eraCardData.ID, sameTypeReward.eraCardid });
                        otherPanelPlayer.PlayAnimChangeScore(sameTypeReward.eachWinScore);
                        hasWorthAnim2 = true;
                    }
                }
            }
            if (hasWorthAnim2)
            {
                yield return new WaitForSeconds(1.5f);
            }
        }

        OnAnimFinish();
        yield break;
    }
    /// <summary>
    /// Returns the science score with the card minus the score without it. Type 4 cards go in the
    /// list; owning card 347 and holding skill "5" each add 1 to extraNum. Example: with type 4
    /// cards A, B and new C, the result is score(A, B, C) minus score(A, B); for card 347 the list
    /// stays the same and extraNum drops by one. If the new card is not yet in the player's list,
    /// Remove changes nothing and the result is 0.
    /// </summary>
    private int GetScienceChangedScore(Wonder_PlayerData playerData)
    {
        int extraNum = 0;
        List<int> list = new List<int>();
        // 学识板块当前有的卡片和功能
        list.AddRange(playerData.GetSameTypeEraCardList(4));
        if (playerData.GetSameTypeEraCardList(7).Contains(347))
        {
            extraNum += 1;
        }
        // Skill keys are strings, so the id 5 is looked up as "5".
        if (playerData.skillDataDict.ContainsKey(5.ToString()))
        {
            extraNum += 1;
        }
        int scoreBefore = Wonder_CalculateHelper.CalculateScore_Science(list, extraNum);
        if (eraCardid != 347)
        {
            list.Remove(eraCardid);
        }
        else
        {
            extraNum -= 1;
        }
        int scoreAfter = Wonder_CalculateHelper.CalculateScore_Science(list, extraNum);
        return scoreBefore - scoreAfter;
    }
    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            // Indexing throws KeyNotFoundException if the builder's userid string is missing; a
            // null callback is skipped.
            eventOnAnimFinish(allActionDataDict[userid.ToString()]);
        }
    }
}
