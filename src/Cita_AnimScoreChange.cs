/*
 * Applies a score change to one player and shows it as a floating number. The player's score is
 * updated and their panel refreshed at once. Then a text prefab is placed over the panel's score
 * marker, drifts upward for COST_TIME seconds, is destroyed, and the optional callback runs. The
 * MonoBehaviour passed in only hosts the coroutine, so the animation stops if that behaviour's
 * coroutines are stopped or it is destroyed before the wait ends.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_AnimScoreChange
{
    /// <summary>
    /// Seconds used both for the upward tween and for the wait before cleanup, so changing it keeps
    /// the two in step.
    /// </summary>
    public float COST_TIME = 3;

    public EventOnAnimFinish eventOnAnimFinish;
    public delegate void EventOnAnimFinish();

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int changeScore;
    
    public Cita_AnimScoreChange(MonoBehaviour monoBehaviour,int userid,int changeScore,EventOnAnimFinish eventOnAnimFinish = null)
{
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.changeScore = changeScore;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        // The score data changes before any animation starts, so the panel already shows the new
        // total while the number is still rising.
        Cita_Game.Instance().GetPlayerDataByUserid(userid).score += changeScore;
        Cita_Game.Instance().GetPanelPlayerByUserid(userid).UpdatePlayerInfo();

        Transform canvasTransform = GameObject.Find("Canvas").transform;
        GameObject objectScoreRise = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimScoreRise);
        objectScoreRise.transform.SetParent(canvasTransform);
        // Positive and zero changes get an explicit plus: 5 shows "+5" and 0 shows "+0". Negatives
        // carry their own minus, so -3 shows "-3".
        objectScoreRise.transform.Find("Text").GetComponent<Text>().text = changeScore >= 0 ? "+" + changeScore : "" + changeScore;

        Vector3 posScore = Vector3.one;
        // The master user's panel has a different layout, so its ScoreRise anchor is found under a
        // different child path.
        if (userid == Cita_Game.Instance().GetMasterUserid())
        {
            posScore = Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/CoinAndScore/Scores/Pos/ScoreRise").position;
        }
        else
        {
            posScore = Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Info/Scores/Pos/ScoreRise").position;
        }
        objectScoreRise.transform.position = posScore;
        // SetParent keeps the world scale by default, which divides the local scale by the canvas
        // scale. Multiplying back by the canvas scale restores the prefab's own local scale under
        // the canvas.
        objectScoreRise.transform.localScale = new Vector3(objectScoreRise.transform.localScale.x * canvasTransform.localScale.x,
               objectScoreRise.transform.localScale.y * canvasTransform.localScale.y,
                objectScoreRise.transform.localScale.z * canvasTransform.localScale.z);
        Vector3 target = new Vector3(posScore.x, posScore.y + DeviceTools.TransformToDeviceY(17), posScore.z);
        objectScoreRise.transform.DOMove(target, COST_TIME);

        yield return new WaitForSeconds(COST_TIME);
        GameObject.DestroyImmediate(objectScoreRise);
        OnAnimFinish();
    }
    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
    
}
