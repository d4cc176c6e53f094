/*
 * Drives the top bar: era and round images from the table data, a slide-in title animation that
 * passes its timeout to a callback when done, and a per-second countdown text. The timeout field
 * is shared by the animation and the countdown, so a StopCountDown during the animation makes the
 * callback receive 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wonder_PanelTop : MonoBehaviour
{
    public delegate void EventOnAnimFinish(int timeout);
    public EventOnAnimFinish eventOnAnimFinish;

    public Image imageEraAge;
    public Image imageRoundNum;
    public Text textCountDown;
    public Transform transAbandonPile;
    public Transform transTopTittle;

    private int timeout;
    public void UpdateUI()
    {
        Wonder_TableData tableData = Wonder_Game.Instance().GetTableData();
        // A zero era or round is shown as 1; the values index the sprite arrays from 0, so era 2
        // uses eraAge[1].
        int eraAge = tableData.eraAge == 0 ? 1 : tableData.eraAge;
        int roundNum = tableData.roundNum == 0 ? 1 : tableData.roundNum;
        imageEraAge.sprite = Wonder_SpriteManager.Instance().eraAge[eraAge - 1];
        imageRoundNum.sprite = Wonder_SpriteManager.Instance().roundNum[roundNum - 1];
        transTopTittle.gameObject.SetActive(true);
    }

    public void PlayAnimTopTittleMoveIn(int timeout, EventOnAnimFinish eventOnAnimFinish)
    {
        this.timeout = timeout;
        this.eventOnAnimFinish = eventOnAnimFinish;
        StartCoroutine(AnimTopTittleMoveIn());
    }

    /// <summary>
    /// Runs about 2 s in all: a 1 s wait, a 0.2 s slide from y 400 to y 300, a sound, then 0.8 s
    /// before the callback fires.
    /// </summary>
    public System.Collections.IEnumerator AnimTopTittleMoveIn()
    {
        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_game_start");
        yield return new WaitForSeconds(1f);
        transTopTittle.gameObject.SetActive(true);
        transTopTittle.GetComponent<RectTransform>().localPosition = new Vector3(0, 400f, 0);
        transTopTittle.DOLocalMove(new Vector3(0, 300f, 0), 0.2f, false);
        yield return new WaitForSeconds(0.2f);
        Wonder_AudioManager.Instance.PlayGame2AudioSource ("music_top_tittle_down");
        yield return new WaitForSeconds(0.8f);
        eventOnAnimFinish(timeout);
    }

    public void StartCountDown(int timeout)
    {
        if (timeout <= 0)
        {
            return;
        }
        StopCountDown();
        this.timeout = timeout;
        textCountDown.text = timeout.ToString();
        textCountDown.gameObject.SetActive(true);
        if (IsInvoking("UpdateCountDown"))
        {
            CancelInvoke("UpdateCountDown");
        }
        InvokeRepeating("UpdateCountDown", 0, 1);
    }

    public void StopCountDown()
    {
        timeout = 0;
        CancelInvoke("UpdateCountDown");
        textCountDown.gameObject.SetActive(false);
    }
    private void UpdateCountDown()
    {
        textCountDown.text = timeout.ToString();
        // Starting at 3 the text shows 3, 2, 1 and 0; the tick after 0 finds -1, so StopCountDown
        // hides the text and resets timeout to 0.
        if (timeout >= 0)
        {
            timeout = timeout - 1;
            return;
        }
        StopCountDown();
    }
}
