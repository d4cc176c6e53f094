/*
 * Plays the end-of-game scoring sequence in four timed stages. Each stage shows a message and then
 * starts a score-change animation per player for one score category. The coroutine waits 3.5
 * seconds after every stage, so the run takes 14 seconds. After that, the delegate receives the
 * same result list the object was built with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏结束后的动画
/// </summary>
public class Cita_AnimCalculateSocre
{
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private List<Cita_GameOverPlayerResult> gameResult;

    public Cita_AnimCalculateSocre(MonoBehaviour monoBehaviour, List<Cita_GameOverPlayerResult> gameResult, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.gameResult = gameResult;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        //第一次完成7个建筑加分
        CommonFunc.ShowMessage("第一个完成七个建筑加分", 2f);
        foreach (Cita_GameOverPlayerResult item in gameResult)
        {
            // Only the first-finish stage skips players whose bonus is zero or below. The later
            // three stages start an animation for every player, including zero amounts.
            if (item.scoreSet.firstFinishScore > 0)
            {
                Cita_AnimScoreChange animScoreChange = new Cita_AnimScoreChange(this.monoBehaviour, item.playerId, item.scoreSet.firstFinishScore);
                animScoreChange.Play();
            }
        }

        // Each stage waits a fixed 3.5 seconds, however many players or animations it started.
        yield return new WaitForSeconds(3.5f);

        //非第一次完成7个建筑加分
        CommonFunc.ShowMessage("非第一个完成七个建筑加分", 2f);
        foreach (Cita_GameOverPlayerResult item in gameResult)
        {
            Cita_AnimScoreChange animScoreChange = new Cita_AnimScoreChange(this.monoBehaviour, item.playerId, item.scoreSet.otherFinishScore);
            animScoreChange.Play();
        }

        yield return new WaitForSeconds(3.5f);

        //集齐5种类型加分
        CommonFunc.ShowMessage("五种不同类型的建筑加分", 2f);
        foreach (Cita_GameOverPlayerResult item in gameResult)
        {
            Cita_AnimScoreChange animScoreChange = new Cita_AnimScoreChange(this.monoBehaviour, item.playerId, item.scoreSet.fiveTypeScore);
            animScoreChange.Play();
        }

        yield return new WaitForSeconds(3.5f);

        //特殊道具分数加分
        CommonFunc.ShowMessage("特殊建筑加分", 2f);
        foreach (Cita_GameOverPlayerResult item in gameResult)
        {
            Cita_AnimScoreChange animScoreChange = new Cita_AnimScoreChange(this.monoBehaviour, item.playerId, item.scoreSet.specialScore);
            animScoreChange.Play();
        }

        yield return new WaitForSeconds(3.5f);

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        // With a null delegate, nothing is notified when the four stages end.
        if (eventOnAnimFinish != null)
            eventOnAnimFinish(gameResult);
    }

    /// <summary>
    /// The handler receives the result list passed to the constructor, not a copy built here.
    /// </summary>
    public delegate void EventOnAnimFinish(List<Cita_GameOverPlayerResult> gameResult);
}
