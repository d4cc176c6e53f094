/*
 * Lays out a row of hero cards around a selection. On a first pick, the chosen card grows to
 * expandScale and its neighbours slide sideways to make room. When the selection moves, the old
 * card shrinks back, the cards between shift by a full extra width, and the new card grows. All
 * tweens take 0.3 seconds; the coroutine then waits 0.5 seconds, stores the new index and calls
 * the callback. Offsets are added to each card's current position, so the currentSelectedIndex
 * given to the constructor must match how the row is already laid out.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Cita_AnimTableHeros
{
    /// <summary>
    /// Selected cards are drawn at twice their normal size. The extra width a selected card needs
    /// is cardWidth * (expandScale - 1).
    /// </summary>
    private const float expandScale = 2;
    private MonoBehaviour monoBehaviour;
    private GameObject[] objectHeroCards;
    private EventOnAnimFinish eventOnAnimFinish;
    public delegate void EventOnAnimFinish();
    private int currentSelectedIndex = -1;
    private int nextSelectedIndex = -1;

    public Cita_AnimTableHeros(MonoBehaviour monoBehaviour, GameObject[] objectHeroCards,int currentSelectedIndex,int nextSelectedIndex,
        EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.objectHeroCards = objectHeroCards;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.currentSelectedIndex = currentSelectedIndex;
        this.nextSelectedIndex = nextSelectedIndex;
    }
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        // With no cards or an unchanged selection, no tween starts, but the callback still fires
        // after the wait.
        if (objectHeroCards != null
            && currentSelectedIndex != nextSelectedIndex)
        {
            // This is the first selection in a row with nothing selected. With a card width of
            // 100, positionX1 = 100 * (2 - 1) / 2 = 50. Every card left of the new one moves 50
            // left and every card right of it moves 50 right. The selected card keeps its position
            // while it grows.
            if (
                currentSelectedIndex == -1)
            {
                for (int i = 0; i < objectHeroCards.Length; i++)
                {
                    float cardWidth = objectHeroCards[i].GetComponent<RectTransform>().rect.width;
                    float cardHeight = objectHeroCards[i].GetComponent<RectTransform>().rect.height;
                    float positionX1 = cardWidth * (expandScale - 1) / 2;
                    float positionX2 = cardWidth * (expandScale - 1) / 2;
                    if (nextSelectedIndex == i && nextSelectedIndex < objectHeroCards.Length)
                    {
                        objectHeroCards[i].transform.DOScale(expandScale, 0.3f).SetEase(Ease.Linear);
                    }

                    Vector3 target = objectHeroCards[i].transform.position;
                    if(i< nextSelectedIndex)
                    {
                        target = new Vector3(target.x - positionX1, target.y, target.z);
                    }else if(i> nextSelectedIndex)
                    {
                        target = new Vector3(target.x + positionX2, target.y, target.z);
                    }
                    objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);

                }
            }
            else
            {
                // This branch moves an existing selection; with a width of 100 the full offset is
                // 100. Moving right, the old card shrinks and moves 50 left, cards strictly
                // between the two move 100 left, and the new card grows and moves 50 left. Cards
                // outside that range keep their places. Moving left mirrors all of this with
                // rightward shifts.
                for (int i = 0; i < objectHeroCards.Length; i++)
                {
                    float cardWidth = objectHeroCards[i].GetComponent<RectTransform>().rect.width;
                    float cardHeight = objectHeroCards[i].GetComponent<RectTransform>().rect.height;
                    float positionX1 = cardWidth * (expandScale - 1);
                    float positionX2 = cardWidth * (expandScale - 1);

                    Vector3 target = objectHeroCards[i].transform.position;
                    if (currentSelectedIndex < nextSelectedIndex)
                    {
                        if (currentSelectedIndex == i)
                        {
                            objectHeroCards[i].transform.DOScale(1, 0.3f).SetEase(Ease.Linear);
                            target = new Vector3(target.x - positionX1 / 2, target.y, target.z);
                            objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);
                        }
                        else if (i > currentSelectedIndex && i < nextSelectedIndex)
                        {
                            target = new Vector3(target.x - positionX1, target.y, target.z);
                            objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);
                        }else if(nextSelectedIndex == i)
                        {
                            objectHeroCards[i].transform.DOScale(expandScale, 0.3f).SetEase(Ease.Linear);
                            target = new Vector3(target.x - positionX1 / 2, target.y, target.z);
                            objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);
                        }
                        
                    }
                    else
                    {
                        if (currentSelectedIndex == i)
                        {
                            objectHeroCards[i].transform.DOScale(1, 0.3f).SetEase(Ease.Linear);
                            target = new Vector3(target.x + positionX2 / 2, target.y, target.z);
                            objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);
                        }
                        else if (i>nextSelectedIndex && i < currentSelectedIndex)
                        {
                            target = new Vector3(target.x + positionX2, target.y, target.z);
                            objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);
                        }
                        else if (nextSelectedIndex == i)
                        {
                            objectHeroCards[i].transform.DOScale(expandScale, 0.3f).SetEase(Ease.Linear);
                            target = new Vector3(target.x + positionX2 / 2, target.y, target.z);
                            objectHeroCards[i].transform.DOMove(target, 0.3f).SetEase(Ease.Linear);
                        }
                    }

                }
            }
        }
           
        
       
        // The wait is longer than the 0.3 second tweens, so the cards have settled when the
        // callback runs.
        yield return new WaitForSeconds(0.5f);
        OnAnimFinish();
    }


    void OnAnimFinish()
    {
        // After this, calling Play again on the same instance animates nothing, because both
        // indices now match.
        currentSelectedIndex = nextSelectedIndex;
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }


}
