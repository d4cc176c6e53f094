/*
 * Shows a steal marker flying between two players' hero spots and clears the robbed hero's
 * "nomoney" overlay. The coroutine places the marker over the owner of targetHeroId, fades it in,
 * holds, moves it to a second player's spot, then hides the overlay. The finish callback runs
 * before the marker is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cita_AnimHeroSteal2 {
    public delegate void EventOnAnimFinish ();

    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private GameObject objectStealedHero;
    private int targetHeroId;
    private Image imageFlag;

    private GameObject objectAnimHeroSteal;

    // constructor
    public Cita_AnimHeroSteal2 (MonoBehaviour monoBehaviour, GameObject objectStealedHero, int targetHeroId, EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;
        this.objectStealedHero =objectStealedHero;
        this.targetHeroId = targetHeroId;
        this.eventOnAnimFinish = eventOnAnimFinish;

        // Only the flag is cached; the overlay it sits in is looked up again by path when the run
        // ends.
        imageFlag = objectStealedHero.transform.Find("nomoney/Flag").gameObject.GetComponent<Image>();
    }

    // public method
    public void Play () {
        Debug.Log("Cita_AnimHeroSteal2 Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        Transform transCanvas = GameObject.Find("Canvas").transform;
        objectAnimHeroSteal = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimHeroSteal);
        objectAnimHeroSteal.transform.SetParent(transCanvas);
        Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByHeroid(targetHeroId);
        // The master user's panel shows its hero at "Content/Hero/Hero"; for any other player the
        // marker uses the "Content/Pos/Exchange" anchor instead. The same rule picks the end point
        // below.
        objectAnimHeroSteal.transform.position = playerData.userid == Cita_Game.Instance().GetMasterUserid() ?
            Cita_Game.Instance().GetPanelPlayerByUserid(playerData.userid).transform.Find("Content/Hero/Hero").position :
            Cita_Game.Instance().GetPanelPlayerByUserid(playerData.userid).transform.Find("Content/Pos/Exchange").position;
        // Multiplying by the canvas scale undoes the world-scale compensation SetParent applies.
        objectAnimHeroSteal.transform.localScale = new Vector3(objectAnimHeroSteal.transform.localScale.x * transCanvas.localScale.x,
                                                               objectAnimHeroSteal.transform.localScale.y * transCanvas.localScale.y,
                                                               objectAnimHeroSteal.transform.localScale.z * transCanvas.localScale.z);
        imageFlag.gameObject.SetActive(false);

        objectAnimHeroSteal.SetActive(true);
        objectAnimHeroSteal.GetComponent<Image>().color = new Color(255, 255, 255, 0);
        objectAnimHeroSteal.GetComponent<Image>().DOFade(1.0f, 1.0f);
        // Timing: one second of fade, half a second held at full opacity, 1.5 seconds of travel
        // and a further half second, about 3.5 seconds before the callback.
        yield return new WaitForSeconds(1.0f);

        objectAnimHeroSteal.GetComponent<Image>().color = new Color(255, 255, 255, 255);
        yield return new WaitForSeconds(0.5f);

        float costTime = 1.5f;
        Cita_PlayerData targetPlayerData = Cita_Game.Instance().GetPlayerDataByHeroid(2);
        Vector3 target = targetPlayerData.userid == Cita_Game.Instance().GetMasterUserid() ?
            Cita_Game.Instance().GetPanelPlayerByUserid(targetPlayerData.userid).transform.Find("Content/Hero/Hero").position :
            Cita_Game.Instance().GetPanelPlayerByUserid(targetPlayerData.userid).transform.Find("Content/Pos/Exchange").position;
        objectAnimHeroSteal.transform.DOMove(target, costTime);
        yield return new WaitForSeconds(costTime + 0.5f);

        objectStealedHero.transform.Find("nomoney").gameObject.SetActive(false);

        OnAnimFinish();
    }

    private void OnAnimFinish () {
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish();
        }
        // Because this call comes after the callback, the marker is still in the scene while the
        // listener runs.
        GameObject.DestroyImmediate(objectAnimHeroSteal);
    }
}
