/*
 * Animates a player taking the trader card in table slot placeIndex and keeps that player's spice
 * counts in step with the animation. Play starts AnimPickStart and, when placeIndex is above zero,
 * AnimPaySpiceOnCardStart in parallel on the given MonoBehaviour. The first coroutine waits for
 * AnimPayToUpdatePlayerSpiceStart to take placeIndex spices from the player, then flies a copy of
 * the card to the player's panel, while the second fades one spice onto each earlier table card.
 * If the taken card carried spices, AnimGetSpice moves them into the player's heap or passes an
 * overflow to the game's sendback animation, using temporary tokens from AppearOldObjectSpices and
 * AppearNewObjectSpices that AdjustSpicePlace slides into position. eventOnAnimFinish2 fires once
 * the card lands and eventOnAnimFinish1 fires last.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimPickTraderCard
{
    /// <summary>
    /// Callbacks receive the same user id, action data and slot index that were given to the
    /// constructor.
    /// </summary>
    public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData, int placeIndex);
    /// <summary>
    /// Invoked at the very end of AnimPickStart, after any spices on the picked card have been
    /// collected; a null value is skipped.
    /// </summary>
    public EventOnAnimFinish eventOnAnimFinish1;
    /// <summary>
    /// Invoked as soon as the flying card copy is destroyed and the hand refreshed, before the
    /// spices on the card are collected; may be null.
    /// </summary>
    public EventOnAnimFinish eventOnAnimFinish2;
    public float costTime;

    MonoBehaviour monoBehaviour;
    int userid;
    Spice_ActionData actionData;
    /// <summary>
    /// Table slot of the picked card, which also sets the price: placeIndex spices are paid, one
    /// onto each card in the slots before it, so 0 means a free pick with no payment animation.
    /// </summary>
    int placeIndex;

    public Spice_AnimPickTraderCard(MonoBehaviour monoBehaviour, int userid, Spice_ActionData actionData, int placeIndex, EventOnAnimFinish eventOnAnimFinish1, EventOnAnimFinish eventOnAnimFinish2)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.actionData = actionData;
        this.placeIndex = placeIndex;
        this.eventOnAnimFinish1 = eventOnAnimFinish1;
        this.eventOnAnimFinish2 = eventOnAnimFinish2;
    }

    /// <summary>
    /// Both coroutines start in the same frame, so spices appear on the earlier table cards while
    /// the player's own heap shrinks.
    /// </summary>
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimPickStart());
        if (placeIndex > 0)
        {
            monoBehaviour.StartCoroutine(AnimPaySpiceOnCardStart());
        }
    }

    private IEnumerator AnimPickStart()
    {
        // Payment runs to completion before the card moves, so the player's spice counts are
        // already reduced when the later steps read them.
        if (placeIndex > 0)
        {
            yield return AnimPayToUpdatePlayerSpiceStart();
        }

        Spice_AudioManager.Instance.PlayGame1AudioSource("music_pick_trader_card");

        Transform canvsTransform = GameObject.Find("Canvas").transform;

        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
        Spice_TableTraderCard targetTableTraderCard = Spice_Game.Instance().panelTable.tableTraderCardList[placeIndex];
        // The real table card is hidden and a copy with the same card ID and the same spices on it
        // flies in its place.
        targetTableTraderCard.gameObject.SetActive(false);

        Transform transStart = targetTableTraderCard.transform;
        // For the master user the target is the Cards row, replaced below by the parent of the
        // newest hand card when the hand list is non-empty; for other players it is the panel's
        // Content.
        Transform transEnd = isMasterUser ? Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Center/Cards") : Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content");

        GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
        objectCard.transform.SetParent(canvsTransform);
        objectCard.transform.position = transStart.position;
        objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, canvsTransform.localScale);
        objectCard.transform.GetComponent<Spice_TableTraderCard>().InitCommonCard(new Spice_TableTraderCardData(cardData.ID, targetTableTraderCard.GetTableTraderCardData().paySpiceOnCardList));

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Spice_HandTraderCard handTraderCard = null;
        if (isMasterUser)
        {
            List<Spice_HandTraderCard> handTraderCardList = panelPlayer.GetHandTraderCardList();
            if (handTraderCardList != null && handTraderCardList.Count > 0)
            {
                // The last entry of the hand list is treated as the newly picked card, and it is
                // set active once the flying copy is destroyed.
                handTraderCard = handTraderCardList[handTraderCardList.Count - 1];
                transEnd = handTraderCard.transform.parent;
            }
        }

        // The copy pops to 110% and back over 0.6 seconds before it travels.
        objectCard.transform.DOScale(1.1f, 0.3f);
        yield return new WaitForSeconds(0.3f);

        objectCard.transform.DOScale(1f, 0.3f);
        yield return new WaitForSeconds(0.3f);

        if (isMasterUser)
        {
            // Master copies stop offset on x by Spice_Tools.TransformToDeviceX(50) from the target
            // and keep full size, taking 0.5 seconds.
            objectCard.transform.DOMove(transEnd.position + new Vector3(Spice_Tools.TransformToDeviceX(50), 0, 0), 0.5f);
            objectCard.transform.DOScale(1f, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            objectCard.transform.DOMove(transEnd.position, 0.7f);
            objectCard.transform.DOScale(0.6f, 0.7f);
            // Other players' copies shrink to 60% over 0.7 seconds, then the coroutine waits a
            // further 0.5 seconds before removing them.
            yield return new WaitForSeconds(0.7f + 0.5f);
        }

        GameObject.Destroy(objectCard);

        panelPlayer.UpdateHandTraderCards();
        if (isMasterUser && handTraderCard != null)
        {
            handTraderCard.gameObject.SetActive(true);
        }

        if (eventOnAnimFinish2 != null)
        {
            eventOnAnimFinish2(userid, actionData, placeIndex);
        }

        // Spice types are coded 0 yellow, 1 red, 2 green and 3 brown, and any other value is
        // ignored by the switch; for example the list [0, 0, 2] gives two yellow and one green.
        List<int> paySpiceOnCardList = targetTableTraderCard.GetTableTraderCardData().paySpiceOnCardList;
        if (paySpiceOnCardList.Count > 0)
        {
            Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
            foreach (int spiceType in paySpiceOnCardList)
            {
                switch (spiceType)
                {
                    case 0:
                        tempSpiceGroup.yellow_num++;
                        break;
                    case 1:
                        tempSpiceGroup.red_num++;
                        break;
                    case 2:
                        tempSpiceGroup.green_num++;
                        break;
                    case 3:
                        tempSpiceGroup.brown_num++;
                        break;
                }
            }
            // New tokens are created before the old ones; AppearNewObjectSpices reads the player's
            // current total, which does not yet include these spices because the counts are only
            // raised inside AnimGetSpice.
            List<Spice_AnimSpiceObject> newObjectSpiceList = AppearNewObjectSpices(tempSpiceGroup);
            List<Spice_AnimSpiceObject> oldObjectSpiceList = AppearOldObjectSpices();
            yield return AnimGetSpice(paySpiceOnCardList, newObjectSpiceList, oldObjectSpiceList);
        }

        if (eventOnAnimFinish1 != null)
        {
            eventOnAnimFinish1(userid, actionData, placeIndex);
        }
    }

    private IEnumerator AnimPaySpiceOnCardStart()
    {
        if (placeIndex <= 0)
        {
            yield break;
        }

        Spice_AudioManager.Instance.PlayGame2AudioSource("music_put_spice_on_card");

        Transform canvsTransform = GameObject.Find("Canvas").transform;

        Spice_PanelTable panelTable = Spice_Game.Instance().panelTable;

        List<GameObject> objectSpiceOnCardList = new List<GameObject>();
        // Each slot before the picked one gets one paid spice, and the sprite drawn is the last
        // entry of that card's list in actionData.tableData.
        for (int i = 0; i < placeIndex; i++)
        {
            List<int> paySpiceOnCardList = actionData.tableData.traderCards[i].paySpiceOnCardList;
            if (paySpiceOnCardList != null && paySpiceOnCardList.Count > 0)
            {
                Transform transHeapOnCard = panelTable.tableTraderCardList[i].transform.Find("SpiceHeapOnCard");

                GameObject objectSpiceOnCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().spiceOnCard);
                objectSpiceOnCard.transform.SetParent(transHeapOnCard);
                objectSpiceOnCard.transform.localScale = Vector3.Scale(objectSpiceOnCard.transform.localScale, canvsTransform.localScale);

                Image imageSpiceOnCard = objectSpiceOnCard.transform.GetComponent<Image>();
                imageSpiceOnCard.sprite = Spice_SpriteManager.Instance().GetSpiceSprite(false, paySpiceOnCardList[paySpiceOnCardList.Count - 1]);
                // Alpha starts at 0 and fades to 1 over 0.5 seconds, matching the wait below.
                imageSpiceOnCard.color = new Color32(255, 255, 255, 0);
                imageSpiceOnCard.DOFade(1, 0.5f);

                objectSpiceOnCardList.Add(objectSpiceOnCard);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // The temporary images are destroyed, and every card before the picked slot, including
        // those whose list was empty, redraws its spices from actionData's table data.
        foreach (GameObject obj in objectSpiceOnCardList)
        {
            GameObject.Destroy(obj);
        }

        for (int i = 0; i < placeIndex; i++)
        {
            Spice_Game.Instance().panelTable.tableTraderCardList[i].UpdateSpiceOnCard(actionData.tableData.traderCards[i].paySpiceOnCardList);
        }
    }

    /// <summary>
    /// Deducts placeIndex spices from the player's data and animates the heap shrinking to match.
    /// Spices are taken in the order yellow, red, green, brown, one per loop pass, and a pass
    /// changes nothing when every count is 0.
    /// </summary>
    private IEnumerator AnimPayToUpdatePlayerSpiceStart()
    {
        Spice_SpiceGroup spiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
        // The counts are copied field by field before the data changes, and the same deduction is
        // then replayed on the copy, leaving tempSpiceGroup with the counts after payment.
        Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
        tempSpiceGroup.yellow_num = spiceGroup.yellow_num;
        tempSpiceGroup.red_num = spiceGroup.red_num;
        tempSpiceGroup.green_num = spiceGroup.green_num;
        tempSpiceGroup.brown_num = spiceGroup.brown_num;

        List<Spice_AnimSpiceObject> allObjectSpiceList = AppearOldObjectSpices();
        List<Spice_AnimSpiceObject> removeObjectSpiceList = new List<Spice_AnimSpiceObject>();
        List<Spice_AnimSpiceObject> remainObjectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
        for (int i = 0; i < placeIndex; i++)
        {
            if (playerData.spiceGroup.yellow_num > 0)
            {
                playerData.spiceGroup.yellow_num--;
            }
            else if (playerData.spiceGroup.red_num > 0)
            {
                playerData.spiceGroup.red_num--;
            }
            else if (playerData.spiceGroup.green_num > 0)
            {
                playerData.spiceGroup.green_num--;
            }
            else if (playerData.spiceGroup.brown_num > 0)
            {
                playerData.spiceGroup.brown_num--;
            }
        }

        for (int i = 0; i < placeIndex; i++)
        {
            if (tempSpiceGroup.yellow_num > 0)
            {
                tempSpiceGroup.yellow_num--;
            }
            else if (tempSpiceGroup.red_num > 0)
            {
                tempSpiceGroup.red_num--;
            }
            else if (tempSpiceGroup.green_num > 0)
            {
                tempSpiceGroup.green_num--;
            }
            else if (tempSpiceGroup.brown_num > 0)
            {
                tempSpiceGroup.brown_num--;
            }
        }

        // Tokens are walked in heap order, grouped by type, so the first tokens of each type are
        // kept up to the new count and the rest fade out. For example, yellow 2 and red 1 with
        // placeIndex 2 leaves yellow 0 and red 1: both yellow tokens are removed and the red one
        // is kept.
        for (int i = 0; i < allObjectSpiceList.Count; i++)
        {
            Spice_AnimSpiceObject objectSpice = allObjectSpiceList[i];
            if (tempSpiceGroup.yellow_num > 0 && objectSpice.GetFromSpiceType() == 0)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.yellow_num--;
            }
            else if (tempSpiceGroup.red_num > 0 && objectSpice.GetFromSpiceType() == 1)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.red_num--;
            }
            else if (tempSpiceGroup.green_num > 0 && objectSpice.GetFromSpiceType() == 2)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.green_num--;
            }
            else if (tempSpiceGroup.brown_num > 0 && objectSpice.GetFromSpiceType() == 3)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.brown_num--;
            }
            else
            {
                removeObjectSpiceList.Add(objectSpice);
            }
        }

        // UI播放

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            objectSpice.GetComponent<Image>().DOFade(0, 0.2f);
        }
        yield return new WaitForSeconds(0.2f);

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            objectSpice.gameObject.SetActive(false);
        }
        if (remainObjectSpiceList != null && remainObjectSpiceList.Count > 0)
        {
            // The comparator doubles the type comparison, so type decides the order and toIndex
            // only breaks ties. Indices are then renumbered 0, 1, 2 and so on, so the kept tokens
            // close up; in the example above the red token moves from slot 2 to slot 0.
            remainObjectSpiceList.Sort((x, y) => x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2);
            for (int i = 0; i < remainObjectSpiceList.Count; i++)
            {
                remainObjectSpiceList[i].SetToIndex(i);
            }
            AdjustSpicePlace(remainObjectSpiceList);
            yield return new WaitForSeconds(0.5f);
        }

        // All tokens, including the hidden removed ones, are destroyed, and the panel redraws from
        // the reduced data.
        foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
        {
            GameObject.Destroy(objectSpice.gameObject);
        }
        Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateSpices(true);
    }
    
    /// <summary>
    /// Fades in the hidden new tokens over 0.5 seconds, then merges them with the old ones into a
    /// single heap order.
    /// </summary>
    private IEnumerator AnimGetSpice(List<int> paySpiceOnCardList, List<Spice_AnimSpiceObject> newObjectSpiceList, List<Spice_AnimSpiceObject> oldObjectSpiceList)
    {
        Spice_AudioManager.Instance.PlayGame2AudioSource("music_get_spice");

        foreach (Spice_AnimSpiceObject objectSpice in newObjectSpiceList)
        {
            Image imageObjectSpice = objectSpice.GetComponent<Image>();
            imageObjectSpice.color = new Color32(255, 255, 255, 0);
            imageObjectSpice.DOFade(1, 0.5f);
            imageObjectSpice.enabled = true;
        }
        yield return new WaitForSeconds(0.5f);

        List<Spice_AnimSpiceObject> allObjectSpiceList = new List<Spice_AnimSpiceObject>();
        allObjectSpiceList.AddRange(oldObjectSpiceList);
        allObjectSpiceList.AddRange(newObjectSpiceList);
        // New tokens carry toIndex -1, so within a type they sort ahead of the old tokens. For
        // example, old yellow at 0 and red at 1 plus one new yellow give yellow(-1), yellow(0),
        // red(1), renumbered 0, 1, 2.
        allObjectSpiceList.Sort((x, y) => x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2);
        for (int i = 0; i < allObjectSpiceList.Count; i++)
        {
            allObjectSpiceList[i].SetToIndex(i);
        }

        // With up to ten tokens, the merged tokens slide into place and the card's spices are
        // added to the player's data. With more than ten, the tokens are handed to the game's
        // sendback animation, and the counts are not raised here.
        if (allObjectSpiceList.Count <= 10)
        {
            AdjustSpicePlace(allObjectSpiceList);
            yield return new WaitForSeconds(0.5f);

            foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
            {
                GameObject.Destroy(objectSpice.gameObject);
            }

            Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
            foreach (int spiceType in paySpiceOnCardList)
            {
                switch (spiceType)
                {
                    case 0:
                        playerData.spiceGroup.yellow_num++;
                        break;
                    case 1:
                        playerData.spiceGroup.red_num++;
                        break;
                    case 2:
                        playerData.spiceGroup.green_num++;
                        break;
                    case 3:
                        playerData.spiceGroup.brown_num++;
                        break;
                }
            }
        }
        else
        {
            Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
        }
        // This redraw runs in both branches; in the overflow branch it comes straight after the
        // sendback animation is requested.
        Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateSpices(true);
    }

    /// <summary>
    /// Builds one token per spice the player holds, each on the heap slot it occupies, in yellow,
    /// red, green, brown order. The loop stops at index 15, so at most 15 tokens are made, and
    /// GetChild needs the heap to have a child for each one.
    /// </summary>
    private List<Spice_AnimSpiceObject> AppearOldObjectSpices()
    {
        List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_SpiceGroup spiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        panelPlayer.UpdateSpices(false);

        Transform canvsTransform = GameObject.Find("Canvas").transform;

        Transform transHeap = null;
        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            transHeap = panelPlayer.transform.Find("Content/Right/SpiceHeap");
        }
        else
        {
            transHeap = panelPlayer.transform.Find("Content/Center/SpiceHeap");
        }

        int spiceNum = spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num;
        bool animIsMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
        for (int i = 0; i < spiceNum; i++)
        {
            if (i >= 15)
            {
                break;
            }

            GameObject objectSpice = animIsMasterUser ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall) : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
            Spice_AnimSpiceObject objectScriptSpice = objectSpice.GetComponent<Spice_AnimSpiceObject>();
            objectSpice.transform.SetParent(canvsTransform);
            objectSpice.transform.position = transHeap.GetChild(i).position;
            objectSpice.transform.localScale = Vector3.Scale(objectSpice.transform.localScale, canvsTransform.localScale);
            // The type follows from index ranges: with yellow 2, red 1, green 0 and brown 1,
            // indices 0 and 1 are yellow, 2 is red and 3 is brown. The from and to index both
            // start as the token's current slot.
            if (i < spiceGroup.yellow_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 0);
                objectScriptSpice.Init(0, i, i);
            }
            else if (i < spiceGroup.yellow_num + spiceGroup.red_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 1);
                objectScriptSpice.Init(1, i, i);
            }
            else if (i < spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 2);
                objectScriptSpice.Init(2, i, i);
            }
            else
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 3);
                objectScriptSpice.Init(3, i, i);
            }
            objectSpiceList.Add(objectScriptSpice);
        }

        return objectSpiceList;
    }

    /// <summary>
    /// Creates hidden tokens for the spices about to be gained, one per spice in the given group,
    /// on the heap slots right after the player's current total. For example, a player holding 3
    /// spices who gains 2 gets tokens on slots 3 and 4, and any slot from 15 up is skipped.
    /// </summary>
    private List<Spice_AnimSpiceObject> AppearNewObjectSpices(Spice_SpiceGroup spiceGroup)
    {
        List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_SpiceGroup startSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

        Transform canvsTransform = GameObject.Find("Canvas").transform;

        Transform transHeap = userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap");

        int spiceNum = spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num;

        bool animIsMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
        for (int i = 0; i < spiceNum; i++)
        {
            int n = startSpiceGroup.GetTotalNum() + i;
            if (n >= 15)
            {
                break;
            }

            GameObject objectSpice = animIsMasterUser ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall) : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
            Spice_AnimSpiceObject objectScriptSpice = objectSpice.GetComponent<Spice_AnimSpiceObject>();
            objectSpice.transform.SetParent(canvsTransform);
            objectSpice.transform.position = transHeap.GetChild(n).position;
            objectSpice.transform.localScale = Vector3.Scale(objectSpice.transform.localScale, canvsTransform.localScale);
            if (i < spiceGroup.yellow_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 0);
                // A toIndex of -1 marks the token as new, so AnimGetSpice sorts it before the
                // existing tokens of its type.
                objectScriptSpice.Init(0, n, -1);
            }
            else if (i < spiceGroup.yellow_num + spiceGroup.red_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 1);
                objectScriptSpice.Init(1, n, -1);
            }
            else if (i < spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 2);
                objectScriptSpice.Init(2, n, -1);
            }
            else
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!animIsMasterUser, 3);
                objectScriptSpice.Init(3, n, -1);
            }

            // The token stays invisible until AnimGetSpice fades it in.
            objectSpice.GetComponent<Image>().enabled = false;
            objectSpiceList.Add(objectScriptSpice);
        }

        return objectSpiceList;
    }

    /// <summary>
    /// Moves each token over 0.5 seconds to the heap child at its toIndex, so every toIndex must be
    /// a valid child index.
    /// </summary>
    private void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
    {
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Transform transHeap = userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap");
        if (objectSpiceList != null)
        {
            foreach (Spice_AnimSpiceObject objectSpice in objectSpiceList)
            {
                objectSpice.transform.DOMove(transHeap.GetChild(objectSpice.GetToIndex()).position, 0.5f);
            }
        }
    }
}
