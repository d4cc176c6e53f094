/*
 * Deals out the hero cards, then sends the unused roles to the table's discard rows. Each hero
 * object is shown with a staggered color fade, and a counter of finished fades starts the second
 * coroutine once every fade is done. That coroutine moves hidden roles face down and shown roles
 * face up, one by one, before the finish callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cita_AnimPlaceHero {
    public delegate void EventAnimFinish ();

    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;

    private GameObject[] objectHeros;
    private int heroAnimCount;

    // constructor
    public Cita_AnimPlaceHero (MonoBehaviour monoBehaviour, GameObject[] objectHeros, EventAnimFinish eventAnimFinish) {
        this.monoBehaviour = monoBehaviour;

        this.objectHeros = objectHeros;

        this.eventAnimFinish = eventAnimFinish;
    }

    // public method
    public void Play () {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        heroAnimCount = 0;

        for (int i = 0; i < objectHeros.Length; ++i) {
            objectHeros[i].SetActive(true);

            Image image = objectHeros[i].transform.Find("Image").GetComponent<Image>();
            image.sprite = Cita_SpriteManager.Instance().GetHeroSprite(0);
            // Each fade reports back through OnOneCardAnimFinish; with the 0.2 second stagger, the
            // last fade ends about 1.5 + 0.2 × (n - 1) seconds after the start.
            image.DOColor(new Color32(255, 255, 255, 255), 1.5f).OnComplete(OnOneCardAnimFinish);
            Cita_AudioManager.Instance.PlaySpecialSound("music_place_herocard");

            yield return new WaitForSeconds(0.2f);
        }
    }

    public void OnOneCardAnimFinish () {
        // The last completion finds the count already at Length - 1 and starts the abandon step
        // instead of counting. With three heroes the count goes 0, 1, 2, and the third fade starts
        // it. An empty array runs no fades, so neither the abandon step nor the callback runs.
        if (heroAnimCount == objectHeros.Length - 1) {
            monoBehaviour.StartCoroutine(AnimAbandonHero());
        }
        else {
            heroAnimCount++;
        }
    }

    public void OnAnimFinish () {
        if (eventAnimFinish != null) {
            eventAnimFinish();
        }
    }

    private IEnumerator AnimAbandonHero () {
        yield return new WaitForSeconds(0.2f);

        Cita_TableData tableData = Cita_Game.Instance().GetTableData();
        Transform transCanvas = GameObject.Find("Canvas").transform;
        Cita_PanelTable panelTable = transCanvas.Find("PanelTable").GetComponent<Cita_PanelTable>();
        // The grid layout is turned off so that hiding heroes one by one does not shift the ones
        // still showing, whose positions are read as start points.
        transCanvas.Find("PanelSelectedHero/Content/Heros").GetComponent<GridLayoutGroup>().enabled = false;

        if (panelTable != null) {
            // select hide heros
            foreach (int heroRole in tableData.hideHeroRoles) {
                Vector3 currentPos = new Vector3();
                Vector3 endPos = new Vector3();
                Image imageEnd = null;

                // The first hero still active becomes the start point and is hidden. The first
                // inactive slot in the row is the destination; if none is free, imageEnd stays
                // null and endPos stays at the origin.
                foreach (GameObject hero in objectHeros) {
                    if (hero.activeInHierarchy) {
                        currentPos = hero.transform.position;
                        hero.SetActive(false);
                        break;
                    }
                }

                foreach (Image image in panelTable.abandonHeroDown) {
                    if (!image.gameObject.activeInHierarchy) {
                        imageEnd = image;
                        endPos = image.transform.position;
                        break;
                    }
                }

                // Hidden roles pass 0 rather than heroRole, while shown roles below pass their
                // real role.
                new Cita_AnimAbandonHero(Cita_Game.Instance(), 0, currentPos, endPos, imageEnd).Play();

                yield return new WaitForSeconds(0.5f);
            }

            // With two hidden and three shown roles, the waits add up to 0.2 + 1.0 + 1.0 + 1.5 +
            // 0.5 = 4.2 seconds before the callback.
            yield return new WaitForSeconds(0.5f * tableData.hideHeroRoles.Count);

            // select show heros
            foreach (int heroRole in tableData.showHeroRoles) {
                Vector3 currentPos = new Vector3();
                Vector3 endPos = new Vector3();
                Image imageEnd = null;

                foreach (GameObject hero in objectHeros) {
                    if (hero.activeInHierarchy) {
                        currentPos = hero.transform.position;
                        hero.SetActive(false);
                        break;
                    }
                }

                foreach (Image image in panelTable.abandonHeroUp) {
                    if (!image.gameObject.activeInHierarchy) {
                        imageEnd = image;
                        endPos = image.transform.position;
                        break;
                    }
                }

                new Cita_AnimAbandonHero(Cita_Game.Instance(), heroRole, currentPos, endPos, imageEnd).Play();

                yield return new WaitForSeconds(0.5f);
            }
        }

        yield return new WaitForSeconds(0.5f);

        OnAnimFinish();
    }
}
