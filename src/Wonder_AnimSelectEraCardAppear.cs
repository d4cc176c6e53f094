/*
 * Shows the stacks of card backs each player is offered for the given eraAge. After a sound and a
 * 2-second pause, AnimStart builds one card-stack prefab per player whose panel is shown: a big
 * stack for the center player and small ones for the others. It hides children beyond that
 * player's card count, sets the age's card back and makes each card transparent. It then fades all
 * cards in, waits 2 seconds, destroys the stacks and passes the stored timeout to
 * eventOnAnimFinish.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Wonder_AnimSelectEraCardAppear
{
    /// <summary>
    /// The timeout is only carried through to this callback; the animation itself does not use it.
    /// </summary>
    public delegate void EventOnAnimFinish(int timeout);
    public EventOnAnimFinish eventOnAnimFinish;
    public float costTime;

    private MonoBehaviour monoBehaviour;
    private int eraAge;
    private int timeout;
    private List<Wonder_SelectEraCardData> playerCanSelectEraCards;

    public Wonder_AnimSelectEraCardAppear(MonoBehaviour monoBehaviour, int eraAge, List<Wonder_SelectEraCardData> playerCanSelectEraCards, int timeout, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.eraAge = eraAge;
        this.timeout = timeout;
        this.playerCanSelectEraCards = playerCanSelectEraCards;
        this.eventOnAnimFinish = eventOnAnimFinish;
        costTime = 2;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_eratime_start");
        // The wait runs before any stack exists, so the cards appear only 2 seconds after the
        // start sound.
        yield return new WaitForSeconds(2);
        Transform transCanvasRoot = GameObject.Find("Canvas").transform;

        List<GameObject> objectCardList = new List<GameObject>();
        foreach (Wonder_SelectEraCardData selectEraCardData in playerCanSelectEraCards)
        {
            Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(selectEraCardData.userid);
            // Players without a shown panel get no stack and are left out of the fade.
            if (panelPlayer == null) continue;

            GameObject objectCurrentCardStack = null;
            // The center player's big stack is raised by TransformToDeviceY(40) above
            // transTopEraCards; every other player's small stack is raised by
            // TransformToDeviceY(60).
            if (selectEraCardData.userid == Wonder_Game.Instance().GetCenterUserid())
            {
                objectCurrentCardStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().cardStackBig);
                objectCurrentCardStack.transform.SetParent(transCanvasRoot);
                objectCurrentCardStack.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(40), 0);
                objectCurrentCardStack.transform.localScale = Vector3.Scale(objectCurrentCardStack.transform.localScale, transCanvasRoot.localScale);
            }
            else
            {
                objectCurrentCardStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().cardStackSmall);
                objectCurrentCardStack.transform.SetParent(transCanvasRoot);
                objectCurrentCardStack.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(60), 0);
                objectCurrentCardStack.transform.localScale = Vector3.Scale(objectCurrentCardStack.transform.localScale, transCanvasRoot.localScale);
            }

            for (int i = 0; i < objectCurrentCardStack.transform.childCount; i++)
            {
                // Children beyond the card count are deactivated. E.g. 5 cards on a stack with 7
                // children leaves children 5 and 6 hidden.
                objectCurrentCardStack.transform.GetChild(i).gameObject.SetActive(i < selectEraCardData.eraCardids.Count);

                // Spacing depends only on the card count and on whether this is the center player:
                // 6 cards give -15 (center) or -10, 7 cards give -30 or -20, and any other count
                // gives 2. The starting -30 is always replaced. The value is the same on every
                // pass, so setting it again on each child does not change it.
                float space = -30;
                if (selectEraCardData.userid == Wonder_Game.Instance().GetCenterUserid())
                {
                    if (selectEraCardData.eraCardids.Count == 6)
                    {
                        space = -15;
                    }
                    else if(selectEraCardData.eraCardids.Count == 7)
                    {
                        space = -30;
                    }
                    else
                    {
                        space = 2;
                    }
                }
                else
                {
                    if (selectEraCardData.eraCardids.Count == 6)
                    {
                        space = -10;
                    }
                    else if (selectEraCardData.eraCardids.Count == 7)
                    {
                        space = -20;
                    }
                    else
                    {
                        space = 2;
                    }
                }
                objectCurrentCardStack.transform.GetComponent<HorizontalLayoutGroup>().spacing = space;

                // An eraAge outside 1 to 3 keeps the prefab's own sprite.
                if (eraAge >= 1 && eraAge <= 3)
                {
                    objectCurrentCardStack.transform.GetChild(i).GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().eraCard_back[eraAge - 1];
                }
                // Alpha starts at 0 so the fade below begins from invisible.
                objectCurrentCardStack.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            }
            objectCardList.Add(objectCurrentCardStack);
        }

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_select_cards_appear");
        // Fades every child of each created stack.
        foreach (GameObject objectCardStack in objectCardList)
        {
            for (int i = 0; i < objectCardStack.transform.childCount; i++)
            {
                // Inactive children are tweened too, but they stay hidden because inactive objects
                // are not drawn.
                objectCardStack.transform.GetChild(i).GetComponent<Image>().DOColor(new Color32(255, 255, 255, 255), 3);
            }
        }
        // The stacks are destroyed after 2 seconds, before the 3-second fade has finished.
        yield return new WaitForSeconds(2);

        foreach (GameObject objectCard in objectCardList)
        {
            GameObject.Destroy(objectCard);
        }

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            // Hands back the timeout given to the constructor unchanged.
            eventOnAnimFinish(timeout);
        }
    }
}
