/*
 * Drives a player's turn timer as a fill on the ImageHighLight child that drains linearly from
 * full to empty over the given seconds. The fill tween is kept in tweener and appended to a
 * sequence, which also carries timed warnings for the local player. Both are killed before a
 * restart or on stop, and setting Seq to null makes the getter build a fresh sequence. When the
 * fill empties, a local player's timeout flag is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class Dominion_PlayerController : MonoBehaviour {
    [SerializeField]
    Tweener tweener;
    private Sequence seq;
    /// <summary>
    /// Created lazily; assigning null gives a new, empty sequence on the next read.
    /// </summary>
    Sequence Seq
    {
        get
        {
            if (seq == null)
            {
                seq = DOTween.Sequence();
            }
            return seq;
        }
        set
        {
            seq = value;
        }
    }

    private void Start()
    {

    }

    /// <summary>
    /// 左侧玩家图标倒计时
    /// </summary>
    public void StartCountDown(int CountDownTime, int userid)
    {
        // A zero or negative time just stops any running timer.
        if (CountDownTime <= 0)
        {
            StopCountDown();
            return;
        }
        Transform lightImageTrans = this.transform.Find("ImageHighLight");
        Image lightImage = lightImageTrans.GetComponent<Image>();
        lightImageTrans.gameObject.SetActive(true);
        lightImage.fillAmount = 1;
        // Killing the old tween and sequence first keeps a previous countdown from completing and
        // setting the timeout flag.
        tweener.Kill();
        this.Seq.Kill();
        Seq = null;
        tweener = lightImage.DOFillAmount(0, CountDownTime).SetEase(Ease.Linear).SetId(2).OnComplete(() =>
        {
            lightImageTrans.gameObject.SetActive(false);
            lightImage.fillAmount = 1;
            // Only the local player's expiry is recorded as a timeout.
            if (NetManager.Instance().CheckIsSelf(userid))
            {
                Dominion_Data.Instance().TimeoutFlag = true;
            }
        });
        Seq.Append(tweener);
        // Warnings go only to the local player with at least 10 s. For 30 s they fire at 20 s,
        // then at 25, 26, 27, 28 and 29 s, one for each remaining second.
        if (NetManager.Instance().CheckIsSelf(userid) && CountDownTime >= 10)
        {

            Seq.InsertCallback(CountDownTime - 10, () =>
            {

                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown10);
                CommonFunc.ShowMessage("剩余10s", 0, null);
            });
            if (CountDownTime >= 5)
            {
                Seq.InsertCallback(CountDownTime - 5, () =>
                {
                    Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);
                    CommonFunc.ShowMessage("5s", 0, null);
                });
                Seq.InsertCallback(CountDownTime - 4, () =>
                   {
                       Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);
                       CommonFunc.ShowMessage("4s", 0, null);
                   }
               );
                Seq.InsertCallback(CountDownTime - 3, () =>
                   {
                       Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);
                       CommonFunc.ShowMessage("3s", 0, null);
                   }
               );
                Seq.InsertCallback(CountDownTime - 2, () =>
              {
                  Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);
                  CommonFunc.ShowMessage("2s", 0, null);
              }
           );
                Seq.InsertCallback(CountDownTime - 1, () =>
                {
                    Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);
                    CommonFunc.ShowMessage("1s", 0, null);
                }
            );
            }

        }
    }

    public void StopCountDown()
    {
        Transform lightImageTrans = this.transform.Find("ImageHighLight");
        Image lightImage = lightImageTrans.GetComponent<Image>();
        lightImageTrans.gameObject.SetActive(false);

        // The fill is reset to full so the next start begins from a complete fill.
        lightImage.fillAmount = 1;
        tweener.Kill();
        this.Seq.Kill();
        Seq = null;
    }
}
