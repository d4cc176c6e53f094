/*
 * Animates the crown passing to a player. Every player's crown flag is cleared, and a crown image
 * fades in at screen centre. After one second the crown moves and scales to the target player's
 * crown slot, where that player's flag is set and the image destroyed. totalCostTime is the
 * one-second hold plus COST_TIME, which is 2 seconds by default. The finish delegate fires after
 * both waits.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皇冠动画
/// </summary>
public class Cita_AnimCrown
{
    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;

    public float COST_TIME = 1.0f;

    private MonoBehaviour monoBehaviour;
    private int userid;

    public Cita_AnimCrown(MonoBehaviour monoBehaviour, int userid, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        Debug.Log("Cita_AnimCrown Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        //清除全部玩家皇冠Flag
        Cita_Game.Instance().ClearAllPlayerCrownFlag();

        //总的动画消耗时间
        totalCostTime = 1.0f + COST_TIME;

        //UI
        Transform transCanvasRoot = GameObject.Find("Canvas").transform;
        GameObject objectCrown = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCrown);
        objectCrown.transform.SetParent(transCanvasRoot);
        objectCrown.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        objectCrown.transform.localScale = new Vector3(objectCrown.transform.localScale.x * transCanvasRoot.localScale.x, objectCrown.transform.localScale.y * transCanvasRoot.localScale.y, objectCrown.transform.localScale.z * transCanvasRoot.localScale.z);

        Image imageCrown = objectCrown.transform.GetComponent<Image>();
        //闪现颜色
        imageCrown.color = new Color32(255, 255, 255, 0);
        imageCrown.DOColor(new Color32(255, 255, 255, 255), 0.7f);

        yield return new WaitForSeconds(1.0f);

        //缩小
        objectCrown.transform.DOScale(1.0f, COST_TIME);
        // The target's flag is set in the completion callback, at the moment the flying crown is
        // removed.
        objectCrown.transform.DOMove(Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Crown").position, COST_TIME).OnComplete(() =>
        {
            //显示到皇冠上并删除动画控件
            Cita_Game.Instance().UpdatePlayerCrownFlagByUserid(userid);

            GameObject.DestroyImmediate(objectCrown);
        });

        yield return new WaitForSeconds(COST_TIME);

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
            eventOnAnimFinish();
    }

    public delegate void EventOnAnimFinish();
}
