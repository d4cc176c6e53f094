/*
 * Animates the passing of era-card hands between seats. AnimStart first builds one face-down card
 * stack for each entry in playerCanSelectEraCards. Each stack is placed by the player's seat
 * relative to the centre, left and right seats held by Wonder_Game, and kept in a dictionary keyed
 * by userid. After half a second every stack is tweened toward the neighbour on one side, chosen
 * by era. It then waits two seconds, destroys the stacks and reports the stored timeout through
 * eventOnAnimFinish. The constructor only stores its arguments, so nothing happens until Play is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_AnimSelectEraCardRound 
{
    /// <summary>
    /// Matches the coroutine's two waits: 0.5 s before the tweens plus 2.0 s after them gives 2.5
    /// s.
    /// </summary>
    public float costTime;
    /// <summary>
    /// Receives back the timeout given to the constructor, unchanged.
    /// </summary>
    public delegate void EventOnAnimFinish(int timeout);
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private int eraAge;
    private int timeout;
    private List<Wonder_SelectEraCardData> playerCanSelectEraCards;
    private bool isClockWise;//顺时针

    public Wonder_AnimSelectEraCardRound(MonoBehaviour monoBehaviour, int eraAge, List<Wonder_SelectEraCardData> playerCanSelectEraCards, int timeout, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.eraAge = eraAge;
        this.timeout = timeout;
        this.playerCanSelectEraCards = playerCanSelectEraCards;
        this.eventOnAnimFinish = eventOnAnimFinish;
        // Only era 2 runs counter-clockwise; eras 1 and 3, and any other value, run clockwise. So
        // stacks go to the left neighbour, except in era 2, where they go to the right neighbour.
        this.isClockWise = eraAge == 2 ? false : true;
        this.costTime = 2.5f;
    }

    public void Play()
    {
        // The coroutine runs on the given MonoBehaviour, so destroying it or deactivating its
        // GameObject stops the animation, and the callback then never fires.
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        // Holds each created stack by userid. A userid listed twice would make Add throw, and
        // players without a stack are skipped in the second loop through ContainsKey.
        Dictionary<int, GameObject> objectCardDict = new Dictionary<int, GameObject>();

        foreach (var temp in playerCanSelectEraCards)
        {
            var playerData = Wonder_Game.Instance().GetPlayerDataByUserid(temp.userid);
            var playerLeftData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(temp.userid);
            var playerRightData = Wonder_Game.Instance().GetRightPlayerDataByUserid(temp.userid);
            var panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(temp.userid);
            var panelLeftPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(playerLeftData.userid);
            var panelRightPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(playerRightData.userid);
            Vector3 posStart = Vector3.one;
            GameObject objectCard = null;
            // Seat cases, checked in order: the centre player's stack starts 40 device units above
            // its own top era cards, and a left or right player's starts 60 above its own. A
            // player outside those seats starts at the transOtherPos of whichever neighbour is the
            // left or right seat, and a player matching none gets no stack.
            if (playerData.userid == Wonder_Game.Instance().centerUserid)
            {
                posStart = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(40), 0);
                objectCard = InstantiateObjectCard(temp, posStart);
            }
            else if (playerData.userid == Wonder_Game.Instance().leftUserid || playerData.userid == Wonder_Game.Instance().rightUserid)
            {
                posStart = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0);
                objectCard = InstantiateObjectCard(temp, posStart);
            }
            else if (playerRightData.userid == Wonder_Game.Instance().leftUserid)
            {
                // This player's right neighbour is the left seat, so the stack starts at the left
                // seat's panel.
                posStart = panelRightPlayer.transOtherPos.position;
                objectCard = InstantiateObjectCard(temp, posStart);
            }
            else if (playerLeftData.userid == Wonder_Game.Instance().rightUserid)
            {
                posStart = panelLeftPlayer.transOtherPos.position;
                objectCard = InstantiateObjectCard(temp, posStart);
            }

            // objectCard is still null only when no seat case matched.
            if (objectCard != null)
            {
                objectCardDict.Add(temp.userid, objectCard);
            }
            
        }
        
        // Lets the new stacks show in place before they move.
        yield return new WaitForSeconds(0.5f);

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_select_cards_round");
        
        for (int i = 0; i < playerCanSelectEraCards.Count; i++)
        {
            var temp = playerCanSelectEraCards[i];
            if (objectCardDict.ContainsKey(temp.userid))
            {
                var playerData = Wonder_Game.Instance().GetPlayerDataByUserid(temp.userid);
                var playerLeftData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(temp.userid);
                var playerRightData = Wonder_Game.Instance().GetRightPlayerDataByUserid(temp.userid);
                var panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(temp.userid);
                var panelLeftPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(playerLeftData.userid);
                var panelRightPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(playerRightData.userid);
                var objectCard = objectCardDict[temp.userid];
                Vector3 posEnd = Vector3.zero;
                float targetScale = 1.0f;
                // Each stack goes to the neighbour it is passed to. The four clockwise cases
                // mirror the four counter-clockwise ones, with left and right swapped.
                if (isClockWise)
                {
                    if (playerData.userid == Wonder_Game.Instance().centerUserid)
                    {
                        posEnd = panelLeftPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0);
                        // The centre stack shrinks to 0.73 as it lands on a side seat, and a side
                        // stack grows to 1.37 as it lands at the 40-unit offset; 0.73 × 1.37 is
                        // about 1.0.
                        targetScale = 0.73f;
                    }
                    else if(playerData.userid == Wonder_Game.Instance().leftUserid)
                    {
                        // If the left seat's own left neighbour has no panel, the stack moves
                        // instead to the left seat's transOtherPos.
                        posEnd = panelLeftPlayer != null ? panelLeftPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0)
                            : panelPlayer.transOtherPos.position;
                    }
                    else if (playerData.userid == Wonder_Game.Instance().rightUserid)
                    {
                        posEnd = panelLeftPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(40), 0);
                        targetScale = 1.37f;
                    }
                    else if(playerLeftData.userid == Wonder_Game.Instance().rightUserid)
                    {
                        // A player whose left neighbour is the right seat passes its stack onto
                        // that seat's spot at the 60-unit offset.
                        posEnd = panelLeftPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0);
                    }

                }
                else
                {
                    if (playerData.userid == Wonder_Game.Instance().centerUserid)
                    {
                        posEnd = panelRightPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0);
                        targetScale = 0.73f;
                    }
                    else if(playerData.userid == Wonder_Game.Instance().rightUserid)
                    {
                        posEnd = panelRightPlayer != null ? panelRightPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0)
                            : panelPlayer.transOtherPos.position;
                    }
                    else if (playerData.userid == Wonder_Game.Instance().leftUserid)
                    {
                        posEnd = panelRightPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(40), 0);
                        targetScale = 1.37f;
                    }
                    else if(playerRightData.userid == Wonder_Game.Instance().leftUserid)
                    {
                        posEnd = panelRightPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0);
                    }
                }

                // posEnd is still zero when no case matched, for example for a player whose right
                // neighbour is the left seat in a clockwise round. That stack is not tweened and
                // stays at its start until it is destroyed.
                if (posEnd != Vector3.zero)
                {
                    // DOScale with a float sets all three axes to that absolute value; both tweens
                    // last 1.0 s.
                    objectCard.transform.DOScale(targetScale, 1.0f);
                    objectCard.transform.DOMove(posEnd, 1.0f);
                }
            }
        }
        // Covers the 1.0 s tweens plus a pause before the stacks are removed.
        yield return new WaitForSeconds(2.0f);

        foreach (var temp in objectCardDict.Keys)
        {
            MonoBehaviour.Destroy(objectCardDict[temp]);
        }
        objectCardDict.Clear();
        
        // Called only after every stack has been destroyed.
        OnAnimFinish();
    }
    
    /// <summary>
    /// Builds one stack from the per-user prefab under the object named "Canvas", at posStart, with
    /// its scale multiplied by the canvas scale. Child i is shown only while i is below the number
    /// of card ids: with 5 ids, children 0 to 4 show and the rest hide.
    /// </summary>
    GameObject InstantiateObjectCard(Wonder_SelectEraCardData selectEraCardData, Vector3 posStart)
    {
        Transform transCanvas = GameObject.Find("Canvas").transform;
        GameObject cardStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetCardStack(selectEraCardData.userid));
        cardStack.transform.SetParent(transCanvas);
        cardStack.transform.position = posStart;
        cardStack.transform.localScale = Vector3.Scale(cardStack.transform.localScale, transCanvas.localScale);

        for (int i = 0; i < cardStack.transform.childCount; ++i)
        {
            cardStack.transform.GetChild(i).gameObject.SetActive(i < selectEraCardData.eraCardids.Count);
            // The spacing is the same for every child; it is recomputed and reassigned on each
            // pass of the loop. The centre player uses -15 for 6 cards and -30 for 7, others use
            // -10 and -20, and any other count uses 2.
            float spacing = -30;
            if (selectEraCardData.userid == Wonder_Game.Instance().GetCenterUserid())
            {
                switch (selectEraCardData.eraCardids.Count)
                {
                    case 6:
                        spacing = -15;
                        break;
                    case 7:
                        spacing = -30;
                        break;
                    default:
                        spacing = 2;
                        break;
                }
            }
            else
            {
                switch (selectEraCardData.eraCardids.Count)
                {
                    case 6:
                        spacing = -10;
                        break;
                    case 7:
                        spacing = -20;
                        break;
                    default:
                        spacing = 2;
                        break;
                }
            }
            
            cardStack.transform.GetComponent<HorizontalLayoutGroup>().spacing = spacing;

            // Back sprites are set for eras 1 to 3 only, indexed from zero, so era 2 uses
            // eraCard_back[1]; any other era keeps the prefab's sprite.
            if (eraAge >= 1 && eraAge <= 3)
            {
                cardStack.transform.GetChild(i).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().eraCard_back[eraAge-1];
            }
        }
        return cardStack;
    }

    void OnAnimFinish()
    {
        // A null delegate means the animation ends without notice.
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(timeout);
        }
    }
}
