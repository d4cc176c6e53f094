/*
 * Animates one player's use of a trader card and its effect on that player's spice heap. Play
 * starts AnimStart on the supplied MonoBehaviour. AnimStart flies the card out of the hand, then
 * runs one of three effect coroutines by card type: produce (0), transform (2) or upgrade (1).
 * Each effect lays temporary spice objects over the heap slots, plays a frame animation, then
 * tweens them to new slots. If more than 10 spices result, the objects go to
 * Spice_Game.CreateAnimSendbackSpice instead. Finally the card flips onto the used pile and the
 * finish callback fires; allObjectSpiceList and objectDiscardCard carry state between these steps,
 * so the steps must run in this order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_AnimActionSpice
{
    /// <summary>
    /// Callback signature that receives the acting user id and the action data that was animated,
    /// so the caller can apply or continue from that action.
    /// </summary>
    public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData);
    public EventOnAnimFinish eventOnAnimFinish;

    public float costTime;

    /// <summary>
    /// Every coroutine here runs on this host. Unity stops them if the host is disabled or
    /// destroyed, and then the finish callback never fires.
    /// </summary>
    private MonoBehaviour monoBehaviour;
    private int userid;
    private Spice_ActionData actionData;

    /// <summary>
    /// Filled by whichever effect coroutine ran, then read by AnimStart to choose between
    /// destroying the objects and handing them to the send-back animation.
    /// </summary>
    private List<Spice_AnimSpiceObject> allObjectSpiceList;

    private Spice_SpiceGroup afterSendbackSpiceGroup;

    /// <summary>
    /// Card object created in AnimDiscardTraderCardStart, then tweened, faded and destroyed in
    /// DiscardTraderCardComplete, which sets it back to null.
    /// </summary>
    private GameObject objectDiscardCard;

    /// <summary>
    /// Only stores its inputs and sets costTime to 0.3; nothing animates until Play is called.
    /// </summary>
    public Spice_AnimActionSpice(MonoBehaviour monoBehaviour, int userid, 
        Spice_ActionData actionData, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.actionData = actionData;
        this.eventOnAnimFinish = eventOnAnimFinish;

        costTime = 0.3f;
    }

    /// <summary>
    /// Returns at once. Completion is reported only through eventOnAnimFinish, after the whole
    /// coroutine chain has finished.
    /// </summary>
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    /// <summary>
    /// Runs the whole sequence: the card leaves the hand, the effect plays on the spices, the card
    /// goes to the used pile, temporary objects are cleaned up or handed off, and the callback
    /// fires.
    /// </summary>
    private IEnumerator AnimStart()
    {
        // Besides the card tween, this step moves the card id from traderCards to usedTraderCards
        // in the player data. DiscardTraderCardComplete later relies on that count.
        yield return AnimDiscardTraderCardStart();

        Transform transformCanvas = GameObject.Find("Canvas").transform;

        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        List<Spice_AnimSpiceObject> oldObjectSpiceList = new List<Spice_AnimSpiceObject>();
        List<Spice_AnimSpiceObject> newObjectSpiceList = new List<Spice_AnimSpiceObject>();

        switch (cardData.type)
        {
            // New objects are created first, over the slots after the current heap total. The old
            // ones then replace the panel's drawn spices at their own slots.
            case 0: // produce
                Spice_SpiceGroup fromSpiceGroup0 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                newObjectSpiceList = AppearNewObjectSpices(fromSpiceGroup0);
                oldObjectSpiceList = AppearOldObjectSpices();
                yield return AnimSpiceProduce(newObjectSpiceList, oldObjectSpiceList);
                break;
            // For transform, only the net gain in spice count needs new objects. Old objects are
            // reused for the spices being converted.
            case 2: // transform
                Spice_SpiceGroup fromSpiceGroup1 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                Spice_SpiceGroup toSpiceGroup1 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);

                int difference_num = 0;
                if(actionData.transformTimes > 0)
                {
                    // Example: the from group totals 2, the to group totals 3, and transformTimes
                    // is 2, so (3 - 2) * 2 = 2 new objects. A transformTimes of zero or less
                    // counts as one application.
                    difference_num = (toSpiceGroup1.GetTotalNum() - fromSpiceGroup1.GetTotalNum()) * actionData.transformTimes;
                }                  
                else
                {
                    difference_num = toSpiceGroup1.GetTotalNum() - fromSpiceGroup1.GetTotalNum();
                }
                // If the result has no more spices than before, no new objects are made. The
                // surplus old objects are hidden and dropped in AnimSpiceTransform.
                if (difference_num > 0)
                {
                    Spice_SpiceGroup differenceSpiceGroup = new Spice_SpiceGroup();
                    // All new objects start as type 0. AnimSpiceTransform assigns their real types
                    // through SetToSpiceType and swaps their sprites.
                    differenceSpiceGroup.yellow_num = difference_num;
                    newObjectSpiceList = AppearNewObjectSpices(differenceSpiceGroup);
                }
                    
                oldObjectSpiceList = AppearOldObjectSpices();
                yield return AnimSpiceTransform(newObjectSpiceList, oldObjectSpiceList);
                break;
            case 1: // upgrade
                // Upgrade only changes existing spices, so no new objects are created.
                oldObjectSpiceList = AppearOldObjectSpices();
                yield return AnimSpiceUpgrade(oldObjectSpiceList);
                break;
        }

       
        yield return DiscardTraderCardComplete();

        // Up to 10 spices: the temporary objects have already tweened into place and are destroyed
        // here.
        if (allObjectSpiceList.Count <= 10)
        {
            foreach (Spice_AnimSpiceObject animSpiceObject in allObjectSpiceList)
            {
                GameObject.Destroy(animSpiceObject.gameObject);
            }
        }
        else if (cardData.type == 1)
        {
            Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
        }

        // Fires only after the card has reached the used pile and its object has been destroyed.
        OnAnimFinish();
    }

    /// <summary>
    /// Reveals the new spices with a smoke frame animation. It then computes each object's target
    /// slot so the heap stays grouped yellow, red, green, brown, with the new spices of each type
    /// after the existing ones.
    /// </summary>
    private IEnumerator AnimSpiceProduce(List<Spice_AnimSpiceObject> newObjectSpiceList, 
        List<Spice_AnimSpiceObject> oldObjectSpiceList)
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_produce");

        // New objects were created with their Image disabled, so only the smoke shows at first.
        for (int i = 0; i < newObjectSpiceList.Count; i++)
        {
            Transform animYanwu = newObjectSpiceList[i].transform.Find("AnimYanwu");
            animYanwu.gameObject.SetActive(true);
            animYanwu.GetComponent<Spice_Anim_Frame>().play_once(null);
        }

        // Waits for the smoke frames before hiding the smoke and showing the spice images.
        yield return new WaitForSeconds(0.7f);

        foreach (Spice_AnimSpiceObject animSpiceObject in newObjectSpiceList)
        {
            Transform animYanwu = animSpiceObject.transform.Find("AnimYanwu");
            animYanwu.gameObject.SetActive(false);
            animSpiceObject.GetComponent<Image>().enabled = true;
        }

        yield return new WaitForSeconds(0.5f);

        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_SpiceGroup fromSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        // These counts are treated as the heap before production: old objects' from-indexes and
        // the new objects' offsets are both built on them.
        Spice_SpiceGroup originalSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

        Spice_SpiceGroup tmpSpiceGroup = new Spice_SpiceGroup();

        foreach (Spice_AnimSpiceObject animSpiceObject in newObjectSpiceList)
        {
            // Stays -1 for any type outside 0..3.
            int toIndex = -1;
            switch (animSpiceObject.GetFromSpiceType())
            {
                case 0:
                    // Worked example: original yellow 2, red 1, produced yellow 1, red 1. The new
                    // yellow goes to 2 + 0 = 2, and the new red goes to 2 + 1 + 1 + 0 = 4.
                    // tmpSpiceGroup counts new spices already placed, so a second new spice of the
                    // same type lands one slot further.
                    toIndex = originalSpiceGroup.yellow_num + tmpSpiceGroup.yellow_num;
                    tmpSpiceGroup.yellow_num++;
                    break;
                case 1:
                    toIndex = originalSpiceGroup.yellow_num + fromSpiceGroup.yellow_num 
                        + originalSpiceGroup.red_num + tmpSpiceGroup.red_num;
                    tmpSpiceGroup.red_num++;
                    break;
                case 2:
                    toIndex = originalSpiceGroup.yellow_num + fromSpiceGroup.yellow_num 
                        + originalSpiceGroup.red_num + fromSpiceGroup.red_num 
                        + originalSpiceGroup.green_num + tmpSpiceGroup.green_num;
                    tmpSpiceGroup.green_num++;
                    break;
                case 3:
                    toIndex = originalSpiceGroup.yellow_num + fromSpiceGroup.yellow_num 
                        + originalSpiceGroup.red_num + fromSpiceGroup.red_num 
                        + originalSpiceGroup.green_num + fromSpiceGroup.green_num 
                        + originalSpiceGroup.brown_num + tmpSpiceGroup.brown_num;
                    tmpSpiceGroup.brown_num++;
                    break;
            }
            animSpiceObject.SetToIndex(toIndex);
        }

        // Each old spice shifts right by the number of produced spices of lighter types. In the
        // example above, the old red at slot 2 moves to 2 + 1 = 3, and the old yellows keep slots
        // 0 and 1.
        foreach (Spice_AnimSpiceObject animSpiceObject in oldObjectSpiceList)
        {
            int toIndex = -1;
            switch (animSpiceObject.GetFromSpiceType())
            {
                case 0:
                    toIndex = animSpiceObject.GetFromIndex();
                    break;
                case 1:
                    toIndex = animSpiceObject.GetFromIndex() + fromSpiceGroup.yellow_num;
                    break;
                case 2:
                    toIndex = animSpiceObject.GetFromIndex() + fromSpiceGroup.yellow_num + fromSpiceGroup.red_num;
                    break;
                case 3:
                    toIndex = animSpiceObject.GetFromIndex() + fromSpiceGroup.yellow_num
                        + fromSpiceGroup.red_num + fromSpiceGroup.green_num;
                    break;
            }
            animSpiceObject.SetToIndex(toIndex);
        }

        // Old objects come before new ones here; in the transform path the order is reversed.
        allObjectSpiceList = new List<Spice_AnimSpiceObject>();
        allObjectSpiceList.AddRange(oldObjectSpiceList);
        allObjectSpiceList.AddRange(newObjectSpiceList);

        // AdjustSpicePlace indexes heap children by toIndex, so placement is only attempted while
        // every slot fits within 10.
        if (allObjectSpiceList.Count <= 10)
        {
            AdjustSpicePlace(allObjectSpiceList);
            // Matches the 0.7 s tween duration used in AdjustSpicePlace.
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
        }
    }

    // 新生成的需要从新的位置重新排列
    private IEnumerator AnimSpiceTransform(List<Spice_AnimSpiceObject> newObjectSpiceList,
        List<Spice_AnimSpiceObject> oldObjectSpiceList)
    {
        // Picks which old spices are converted, gives each converted or new object its target type
        // (-2 means it disappears), plays the transform frames, swaps sprites, then compacts and
        // re-sorts the heap.
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_transform");

        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_SpiceGroup fromSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        Spice_SpiceGroup toSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);

        // Scales both groups by the number of applications, so one pass below handles all of them.
        int moduleDifferenceTimes = actionData.transformTimes > 0 ? actionData.transformTimes : 1;

        fromSpiceGroup.yellow_num *= moduleDifferenceTimes;
        fromSpiceGroup.red_num *= moduleDifferenceTimes;
        fromSpiceGroup.green_num *= moduleDifferenceTimes;
        fromSpiceGroup.brown_num *= moduleDifferenceTimes;

        toSpiceGroup.yellow_num *= moduleDifferenceTimes;
        toSpiceGroup.red_num *= moduleDifferenceTimes;
        toSpiceGroup.green_num *= moduleDifferenceTimes;
        toSpiceGroup.brown_num *= moduleDifferenceTimes;

        // The full list keeps the dropped objects until the ≤10 branch filters them out.
        allObjectSpiceList = new List<Spice_AnimSpiceObject>();
        allObjectSpiceList.AddRange(newObjectSpiceList);
        allObjectSpiceList.AddRange(oldObjectSpiceList);

        List<Spice_AnimSpiceObject> transformObjectSpiceList = new List<Spice_AnimSpiceObject>();
        transformObjectSpiceList.AddRange(newObjectSpiceList);
        int setIndex = 0;
        // Walks the old spices from the last slot backwards, taking one spice per remaining
        // from-count of its type. Each taken spice gets the next to-group type, or -2 once the
        // to-group is used up. Example: from yellow 2 to red 1. The last two yellows are taken;
        // the first gets GetSpiceTypeByIndex(0), the second gets -2.
        for (int i = oldObjectSpiceList.Count - 1; i >= 0; i--)
        {
            Spice_AnimSpiceObject animSpiceObject = oldObjectSpiceList[i];
            if (fromSpiceGroup.yellow_num > 0 && animSpiceObject.GetFromSpiceType() == 0)
            {
                transformObjectSpiceList.Add(animSpiceObject);
                fromSpiceGroup.yellow_num--;
                if (setIndex < toSpiceGroup.GetTotalNum())
                {
                    animSpiceObject.SetToSpiceType(toSpiceGroup.GetSpiceTypeByIndex(setIndex));
                }
                else
                {
                    animSpiceObject.SetToSpiceType(-2);
                }
                setIndex++;
                continue;
            }
            if (fromSpiceGroup.red_num > 0 && animSpiceObject.GetFromSpiceType() == 1)
            {
                transformObjectSpiceList.Add(animSpiceObject);
                fromSpiceGroup.red_num--;
                if (setIndex < toSpiceGroup.GetTotalNum())
                {
                    animSpiceObject.SetToSpiceType(toSpiceGroup.GetSpiceTypeByIndex(setIndex));
                }
                else
                {
                    animSpiceObject.SetToSpiceType(-2);
                }
                setIndex++;
                continue;
            }
            if (fromSpiceGroup.green_num > 0 && animSpiceObject.GetFromSpiceType() == 2)
            {
                transformObjectSpiceList.Add(animSpiceObject);
                fromSpiceGroup.green_num--;
                if (setIndex < toSpiceGroup.GetTotalNum())
                {
                    animSpiceObject.SetToSpiceType(toSpiceGroup.GetSpiceTypeByIndex(setIndex));
                }
                else
                {
                    animSpiceObject.SetToSpiceType(-2);
                }
                setIndex++;
                continue;
            }
            if (fromSpiceGroup.brown_num > 0 && animSpiceObject.GetFromSpiceType() == 3)
            {
                transformObjectSpiceList.Add(animSpiceObject);
                fromSpiceGroup.brown_num--;
                if (setIndex < toSpiceGroup.GetTotalNum())
                {
                    animSpiceObject.SetToSpiceType(toSpiceGroup.GetSpiceTypeByIndex(setIndex));
                }
                else
                {
                    animSpiceObject.SetToSpiceType(-2);
                }
                setIndex++;
                continue;
            }
        }

        // 设置新生火心的目标
        for(int i = 0; i < newObjectSpiceList.Count; i++)
        {
            // New objects continue from where the old ones stopped, so they take the remaining
            // to-group types. Example: from yellow 1 to red 2. The old yellow takes index 0, and
            // the single new object takes index 1, red.
            newObjectSpiceList[i].SetToSpiceType(toSpiceGroup.GetSpiceTypeByIndex(setIndex));
            setIndex++;
        }

        

        // The transform frames also play over the still-hidden new objects, since they are in this
        // list.
        foreach (Spice_AnimSpiceObject animSpiceObject in transformObjectSpiceList)
        {
            Transform animTransform = animSpiceObject.transform.Find("AnimTransform");
            animTransform.gameObject.SetActive(true);
            animTransform.GetComponent<Spice_Anim_Frame>().play_once(null);
        }

        yield return new WaitForSeconds(0.7f);

        foreach (Spice_AnimSpiceObject animSpiceObject in transformObjectSpiceList)
        {
            bool isControlByMe = userid == Spice_Game.Instance().GetMasterUserid();

            Transform animTransform = animSpiceObject.transform.Find("AnimTransform");
            animTransform.gameObject.SetActive(false);

            int toSpiceType = animSpiceObject.GetToSpiceType();
            // A valid target type updates both the sprite and the from type, so the sort below
            // groups the object under its new type. A target of -2 leaves the object invisible.
            if (toSpiceType >= 0)
            {
                animSpiceObject.transform.GetComponent<Image>().sprite
                    = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, toSpiceType);
                animSpiceObject.SetFromSpiceType(toSpiceType);
                animSpiceObject.GetComponent<Image>().enabled = true;
            }
            else
            {
                animSpiceObject.GetComponent<Image>().enabled = false;
            }
        }

        yield return new WaitForSeconds(0.5f);

        // The 10-spice check counts the objects about to be dropped as well.
        if (allObjectSpiceList.Count <= 10)
        {
            // 先排除已经转换为空的火心
            List<Spice_AnimSpiceObject> stayObjectSpiceList = new List<Spice_AnimSpiceObject>();
            foreach (Spice_AnimSpiceObject animSpiceObject in allObjectSpiceList)
            {
                // Objects marked -2 are left out of the list, so they are not tweened or
                // re-indexed.
                if (animSpiceObject.GetToSpiceType() != -2)
                {
                    stayObjectSpiceList.Add(animSpiceObject);
                }
            }
            allObjectSpiceList = stayObjectSpiceList;
            // 排序
            allObjectSpiceList.Sort(delegate (Spice_AnimSpiceObject x, Spice_AnimSpiceObject y) 
            {
                // A type difference contributes ±2 and a slot difference only ±1, so the list
                // sorts by type first and by previous slot within a type. Example: x is yellow at
                // slot 5, y is red at slot 2; 1 + (-1 * 2) = -1, so x comes first.
                return x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2;
            });

            // 重设目标索引
            for (int i = 0; i < allObjectSpiceList.Count; i++)
            {
                // Renumbers the slots 0..n-1, closing the gaps left by dropped spices, before
                // tweening.
                allObjectSpiceList[i].SetToIndex(i);
            }

            AdjustSpicePlace(allObjectSpiceList);
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
        }
    }

    private IEnumerator AnimSpiceUpgrade(List<Spice_AnimSpiceObject> oldObjectSpiceList)
    {
        // Applies each upgrade entry to one matching spice, flashes the upgrade frames on those
        // spices, swaps their sprites to the new type, then re-sorts and re-slots the heap.
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_upgrade");

        List<Spice_UpgradeSpice> upgradeSpiceGroup = new List<Spice_UpgradeSpice>();
        // Works on a copy so that removing used entries leaves actionData.upgradeSpiceGroup
        // intact.
        upgradeSpiceGroup.AddRange(actionData.upgradeSpiceGroup);

        // Old spices are scanned from the last slot backwards, and each spice consumes at most one
        // entry, because of the break. Two entries for the same type therefore upgrade the two
        // highest-slotted spices of that type.
        for (int i = oldObjectSpiceList.Count-1; i >= 0; i--)
        {
            Spice_AnimSpiceObject oldObjectSpice = oldObjectSpiceList[i];
            for (int j = upgradeSpiceGroup.Count-1; j >= 0; j--)
            {
                Spice_UpgradeSpice upgradeSpice = upgradeSpiceGroup[j];
                if (oldObjectSpice.GetFromSpiceType() == upgradeSpice.fromSpiceType)
                {
                    // A from-index of -1 flags the spice as upgraded for the two loops below. Old
                    // spices otherwise keep their slot there.
                    oldObjectSpice.SetFromIndex(-1);
                    // Adding 100 puts upgraded spices after the spices already of that type when
                    // sorted. Example: a red at slot 3 becomes green with key 103, and an existing
                    // green at slot 4 keeps key 4, so the existing green comes first.
                    oldObjectSpice.SetToIndex(i + 100);
                    oldObjectSpice.SetToSpiceType(upgradeSpice.toSpiceType);

                    upgradeSpiceGroup.Remove(upgradeSpice);

                    break;
                }
            }
        }


        foreach (Spice_AnimSpiceObject animSpiceObject in oldObjectSpiceList)
        {
            if (animSpiceObject.GetFromIndex() == -1)
            {
                Transform animUpgrade = animSpiceObject.transform.Find("AnimUpgrade");
                animUpgrade.gameObject.SetActive(true);
                animUpgrade.GetComponent<Spice_Anim_Frame>().play_once(null);
            }
        }

        yield return new WaitForSeconds(0.7f);

        foreach (Spice_AnimSpiceObject animSpiceObject in oldObjectSpiceList)
        {
            bool isControlByMe = userid == Spice_Game.Instance().GetMasterUserid();

            if (animSpiceObject.GetFromIndex() == -1)
            {
                Transform animUpgrade = animSpiceObject.transform.Find("AnimUpgrade");
                animUpgrade.gameObject.SetActive(false);
                animSpiceObject.GetComponent<Image>().enabled = true;
                animSpiceObject.transform.GetComponent<Image>().sprite
                    = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, animSpiceObject.GetToSpiceType());
                // Updating the from type makes the sort below place the spice by its new type.
                animSpiceObject.SetFromSpiceType(animSpiceObject.GetToSpiceType());
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Same comparator as in the transform path: type first, then key.
        oldObjectSpiceList.Sort(delegate (Spice_AnimSpiceObject x, Spice_AnimSpiceObject y) 
        {
            return x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2;
        });

        for (int i = 0; i < oldObjectSpiceList.Count; i++)
        {
            oldObjectSpiceList[i].SetToIndex(i);
        }

        // 显示新火心
        allObjectSpiceList = new List<Spice_AnimSpiceObject>();
        // Upgrade never adds spices, so the heap keeps the same count and only the order changes.
        allObjectSpiceList.AddRange(oldObjectSpiceList);

        AdjustSpicePlace(allObjectSpiceList);
        yield return new WaitForSeconds(0.7f);
    }

    /// <summary>
    /// Takes the card out of the player's hand data, refreshes the hand, and tweens a new table
    /// card from the hand to a display point over 0.5 s. The local player's card goes to the
    /// discard panel at scale 1.5; another player's card goes to that player's panel at scale 1.0
    /// and then shows the transform count.
    /// </summary>
    private IEnumerator AnimDiscardTraderCardStart()
    {
        Spice_Game.Instance().panelDiscardCard.ShowBackground();
        Spice_Game.Instance().panelDiscardCard.DismissTraderCard();

        Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_card");

        Transform transformCanvas = GameObject.Find("Canvas").transform;

        bool isControlByMe = userid == Spice_Game.Instance().GetMasterUserid();
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
        // The card data changes before UpdateHandTraderCards, so the refreshed hand no longer
        // contains the card.
        playerData.traderCards.Remove(actionData.cardid);
        playerData.usedTraderCards.Add(actionData.cardid);

        Spice_HandTraderCard handCard = Spice_Game.Instance().GetPanelPlayerByUserid(userid).GetHandTraderCard(actionData.cardid);
        if (isControlByMe)
        {
            Transform trans_from = handCard.transform.parent;
            Transform trans_to = Spice_Game.Instance().panelDiscardCard.transform.Find("Pos");

            panelPlayer.UpdateHandTraderCards();

            objectDiscardCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard) as GameObject;
            objectDiscardCard.transform.GetComponent<Spice_TableTraderCard>().InitCommonCard(new Spice_TableTraderCardData(actionData.cardid));

            objectDiscardCard.transform.SetParent(transformCanvas);
            objectDiscardCard.transform.position = trans_from.position;
            // Starts at 30% of the prefab scale, multiplied component-wise by the canvas scale,
            // then DOScale grows it to a uniform local scale.
            objectDiscardCard.transform.localScale = Vector3.Scale(objectDiscardCard.transform.localScale * 0.3f, transformCanvas.localScale);

            objectDiscardCard.transform.DOMove(trans_to.position, 0.5f);
            objectDiscardCard.transform.DOScale(1.5f, 0.5f);
            

            // Matches the 0.5 s move and scale tweens.
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            Transform trans_from = handCard.transform;
            Transform trans_to = Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("AnimDiscardCard");

            panelPlayer.UpdateHandTraderCards();

            objectDiscardCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard) as GameObject;
            Spice_TableTraderCard tableTraderCard = objectDiscardCard.transform.GetComponent<Spice_TableTraderCard>();
            tableTraderCard.InitCommonCard(new Spice_TableTraderCardData(actionData.cardid));

            objectDiscardCard.transform.SetParent(transformCanvas);
            objectDiscardCard.transform.position = trans_from.position;
            objectDiscardCard.transform.localScale = Vector3.Scale(objectDiscardCard.transform.localScale * 0.3f, transformCanvas.localScale);

            objectDiscardCard.transform.DOMove(trans_to.position, 0.5f);
            objectDiscardCard.transform.DOScale(1.0f, 0.5f);
            

            yield return new WaitForSeconds(0.5f);

            // Only other players' cards show transformTimes. DiscardTraderCardComplete hides it
            // again for them.
            tableTraderCard.ShowTransformTimes(actionData.transformTimes);
        }
    }

    /// <summary>
    /// Sends the displayed card to the used pile while flipping it. It rotates edge-on in 0.4 s,
    /// swaps to the card back with Region hidden, then rotates back. After that it fades the card
    /// if needed and destroys it once the used pile is redrawn.
    /// </summary>
    private IEnumerator DiscardTraderCardComplete()
    {
        Spice_Game.Instance().panelDiscardCard.DismissBackground();

        Transform transformCanvas = GameObject.Find("Canvas").transform;

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);

        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            Transform usedTraderCard = panelPlayer.transform.Find("Content/Right/UsedCardHeap/UsedTraderCard");

            objectDiscardCard.transform.DOMove(usedTraderCard.position, 0.8f);
            // The local player's used pile is drawn larger than other players' piles (0.46 against
            // 0.2).
            objectDiscardCard.transform.DOScale(0.46f, 0.8f);
        }
        else
        {
            objectDiscardCard.transform.GetComponent<Spice_TableTraderCard>().DismissTransformTimes();

            Transform usedTraderCard = Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Center/UsedCardHeap");

            objectDiscardCard.transform.DOMove(usedTraderCard.position, 0.8f);
            objectDiscardCard.transform.DOScale(0.2f, 0.8f);
        }

        objectDiscardCard.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.4f);

        // At this point the card is edge-on at 90 degrees, so the sprite swap below is not seen.
        yield return new WaitForSeconds(0.4f);

        objectDiscardCard.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardBg();
        objectDiscardCard.transform.Find("Region").gameObject.SetActive(false);
        objectDiscardCard.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.4f);

        yield return new WaitForSeconds(0.2f);

        // The count already includes this card, added at the start. When this is the first used
        // card, the card is not faded before it is destroyed.
        if (playerData.usedTraderCards.Count > 1)
        {
            objectDiscardCard.GetComponent<Image>().DOFade(0, 0.2f);

            Transform region = objectDiscardCard.transform.Find("Region");
            for (int i = 0; i < region.childCount; i++)
            {
                region.GetChild(i).GetComponent<Image>().DOFade(0, 0.2f);
            }
        }

        yield return new WaitForSeconds(0.2f);

        // The used pile is redrawn just before the moving card is destroyed.
        panelPlayer.UpdateUsedTraderCards();
        if (objectDiscardCard != null)
        {
            GameObject.Destroy(objectDiscardCard);
            objectDiscardCard = null;
        }
    }

    /// <summary>
    /// Tweens each object to the heap child at its toIndex over 0.7 s; callers wait 0.7 s
    /// afterwards. Every toIndex must be a valid child index of the heap.
    /// </summary>
    void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
    {
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Transform spiceHeapTrans;
        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            spiceHeapTrans = panelPlayer.transform.Find("Content/Right/SpiceHeap");
        }
        else
        {
            spiceHeapTrans = panelPlayer.transform.Find("Content/Center/SpiceHeap");
        }

        // A null list does nothing.
        if (objectSpiceList != null)
        {
            foreach (Spice_AnimSpiceObject animSpiceObject in objectSpiceList)
            {
                animSpiceObject.transform.DOMove(spiceHeapTrans.GetChild(animSpiceObject.GetToIndex()).position, 0.7f);
            }
        }
    }

    /// <summary>
    /// Creates one hidden object per spice in the group, typed in order yellow, red, green, brown.
    /// Each is placed over the heap slot after the player's current total.
    /// </summary>
    List<Spice_AnimSpiceObject> AppearNewObjectSpices(Spice_SpiceGroup spiceGroup)
    {
        List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_SpiceGroup originalSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

        Transform transformCanvas = GameObject.Find("Canvas").transform;

        Transform spiceHeapTrans;
        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            spiceHeapTrans = panelPlayer.transform.Find("Content/Right/SpiceHeap");
        }
        else
        {
            spiceHeapTrans = panelPlayer.transform.Find("Content/Center/SpiceHeap");
        }

        int totalNum = spiceGroup.yellow_num + spiceGroup.red_num
            + spiceGroup.green_num + spiceGroup.brown_num;

        bool isControlByMe = userid == Spice_Game.Instance().GetMasterUserid();
        for (int i = 0; i < totalNum; i++)
        {
            // Slots past the heap's child count are skipped, so the returned list can be shorter
            // than the group. Example: 10 slots, 8 spices held, 3 produced: i = 0 and 1 use slots
            // 8 and 9, and i = 2 (slot 10) creates nothing.
            int toIndex = originalSpiceGroup.GetTotalNum() + i;
            if(toIndex < spiceHeapTrans.childCount)
            {
                // The local player's heap uses the small prefab; other players' heaps use the
                // little one.
                GameObject objectSpice = isControlByMe ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall)
                    as GameObject : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle) as GameObject;

                Spice_AnimSpiceObject animSpiceObject = objectSpice.GetComponent<Spice_AnimSpiceObject>();

                objectSpice.transform.SetParent(transformCanvas);
                objectSpice.transform.position = spiceHeapTrans.GetChild(toIndex).position;
                objectSpice.transform.localScale = Vector3.Scale(objectSpice.transform.localScale, transformCanvas.localScale);

                // The type depends on i, not on toIndex, so any skipped spices are always the
                // brown end of the group first.
                if (i < spiceGroup.yellow_num)
                {
                    objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 0);
                    animSpiceObject.Init(0, toIndex, -1);
                }
                else if (i < (spiceGroup.yellow_num + spiceGroup.red_num))
                {
                    objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 1);
                    animSpiceObject.Init(1, toIndex, -1);
                }
                else if (i < (spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num))
                {
                    objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 2);
                    animSpiceObject.Init(2, toIndex, -1);
                }
                else
                {
                    objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 3);
                    animSpiceObject.Init(3, toIndex, -1);
                }

                // Kept hidden until the effect animation reveals it.
                objectSpice.GetComponent<Image>().enabled = false;

                objectSpiceList.Add(animSpiceObject);
            }
        }

        return objectSpiceList;
    }

    /// <summary>
    /// Calls UpdateSpices(false) on the panel, then creates one visible object over each current
    /// heap slot, typed by the player's current counts in order yellow, red, green, brown.
    /// </summary>
    List<Spice_AnimSpiceObject> AppearOldObjectSpices()
    {
        List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_SpiceGroup originalSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

        panelPlayer.UpdateSpices(false);

        Transform transformCanvas = GameObject.Find("Canvas").transform;

        Transform spiceHeapTrans = null;
        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            spiceHeapTrans = panelPlayer.transform.Find("Content/Right/SpiceHeap");
        }
        else
        {
            spiceHeapTrans = panelPlayer.transform.Find("Content/Center/SpiceHeap");
        }

        int totalNum = originalSpiceGroup.yellow_num + originalSpiceGroup.red_num
            + originalSpiceGroup.green_num + originalSpiceGroup.brown_num;
        bool isControlByMe = userid == Spice_Game.Instance().GetMasterUserid();
        // GetChild(i) needs the heap to have at least as many children as the player holds spices.
        for (int i = 0; i < totalNum; i++)
        {
            GameObject objectSpice = isControlByMe ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall)
                as GameObject : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle) as GameObject;
            Spice_AnimSpiceObject animSpiceObject = objectSpice.GetComponent<Spice_AnimSpiceObject>();

            objectSpice.transform.SetParent(transformCanvas);
            objectSpice.transform.position = spiceHeapTrans.GetChild(i).position;
            objectSpice.transform.localScale = Vector3.Scale(objectSpice.transform.localScale, transformCanvas.localScale);

            if (i < originalSpiceGroup.yellow_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 0);
                // Both slot indexes are i. A from-index of zero or more marks an old spice, while
                // new spices are created with -1.
                animSpiceObject.Init(0, i, i);
            }
            else if (i < (originalSpiceGroup.yellow_num + originalSpiceGroup.red_num))
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 1);
                animSpiceObject.Init(1, i, i);
            }
            else if (i < (originalSpiceGroup.yellow_num + originalSpiceGroup.red_num + originalSpiceGroup.green_num))
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 2);
                animSpiceObject.Init(2, i, i);
            }
            else
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isControlByMe, 3);
                animSpiceObject.Init(3, i, i);
            }

            objectSpiceList.Add(animSpiceObject);
        }

        return objectSpiceList;
    }

    void OnAnimFinish()
    {
        // The callback is optional; when it is null the animation ends silently.
        if (eventOnAnimFinish != null)
            eventOnAnimFinish(userid, actionData);
    }
}
