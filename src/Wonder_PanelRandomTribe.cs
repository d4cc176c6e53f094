/*
 * Runs the tribe draw animation. Show fills one row per player, with players sorted by seat, and
 * starts a half-second timer. While time remains, each tick reshuffles which player and which
 * tribe name each row shows. When time runs out, the rows show the supplied resultSeatNums and
 * resultTribeIDs, and two seconds later RandomFinish passes those lists to
 * eventOnRandomTribeFinish. Ticks address rows through the text arrays that Show caches, so Show
 * must run before any tick.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class Wonder_PanelRandomTribe : MonoBehaviour
{
    public delegate void EventOnRandomTribeFinish(List<int> resultSeatNums, List<int> resultTribeIDs);
    public EventOnRandomTribeFinish eventOnRandomTribeFinish;
    public Transform transPlayers;
    public Transform[] transPlayer;
    public Text textCountDown;

    private Transform[] transVips;
    private Text[] textPlayerNames;
    private Text[] textOfficialNames;
    private Text[] textTribeNames;
    
    /// <summary>
    /// Number of seats taking part; before the first shuffle, gameSeatNums holds 0..maxnum-1 and
    /// gameTribeIDs holds 1..maxnum.
    /// </summary>
    private int maxnum;
    private float remainTime = 0;
    private List<int> gameSeatNums;// 抽签结果对应的座位号
    private List<int> gameTribeIDs; // 抽签结果对应的部落ID
    private List<int> resultSeatNums;
    private List<int> resultTribeIDs;

    public void Show(int maxnum, float remainTime, List<int> resultSeatNums, List<int> resultTribeIDs, EventOnRandomTribeFinish eventOnRandomTribeFinish)
    {
        this.maxnum = maxnum;
        this.remainTime = remainTime;
        this.resultSeatNums = resultSeatNums;
        this.resultTribeIDs = resultTribeIDs;
        this.eventOnRandomTribeFinish = eventOnRandomTribeFinish;
        
        // Component lookups are cached once per Show, so each tick only sets text.
        int playerCount = transPlayer.Length;
        textPlayerNames = new Text[playerCount];
        textOfficialNames = new Text[playerCount];
        textTribeNames = new Text[playerCount];
        transVips = new Transform[playerCount];
        for (int i = 0; i < playerCount; i++)
        {
            textPlayerNames[i] = transPlayer[i].Find("Player/Name").GetComponent<Text>();
            textOfficialNames[i] = transPlayer[i].Find("Player/OfficialName").GetComponent<Text>();
            textTribeNames[i] = transPlayer[i].Find("Tribe/Name").GetComponent<Text>();
            transVips[i] = transPlayer[i].Find("Player/Vip");
        }

        gameSeatNums = new List<int>();
        gameTribeIDs = new List<int>();
        for (int i = 0; i < maxnum; i++)
        {
            gameSeatNums.Add(i);
        }
        for (int i = 0; i < maxnum; i++)
        {
            gameTribeIDs.Add(i + 1);
        }

        List<Wonder_PlayerData> playerDataList = Wonder_Game.Instance().GetPlayerDataList();
        // Sorting by seatNum makes list index follow seat order; UpdateOrderUI sorts the same way,
        // so gameSeatNums values index this same order.
        playerDataList.Sort((Wonder_PlayerData x, Wonder_PlayerData y) =>
        {
            return x.seatNum.CompareTo(y.seatNum);
        });

        for (int i = 0; i < transPlayer.Length; i++)
        {
            if (i < playerDataList.Count)
            {
                textPlayerNames[i].text = playerDataList[i].nickName;
                textOfficialNames[i].text = playerDataList[i].official;
                // Row i first shows tribe ID i+1, which matches the initial gameTribeIDs.
                textTribeNames[i].text = Wonder_Tribe.GetNameByID(i + 1);
                transVips[i].gameObject.SetActive(playerDataList[i].isvip);
                transPlayer[i].gameObject.SetActive(true);
            }
            else
            {
                transPlayer[i].gameObject.SetActive(false);
            }
        }

        // Shows the raw float value, e.g. "5" for 5f.
        textCountDown.text = remainTime.ToString();
        transPlayers.gameObject.SetActive(true);
        textCountDown.transform.parent.gameObject.SetActive(true);

        gameObject.SetActive(true);

        // When remainTime is at or below 0, no tick is scheduled, so this timer produces neither
        // the fixed result nor the callback.
        StartCountDown(remainTime);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    // 倒数时刷新排序，最后一次结果固定
    private void UpdateOrderUI(bool isEnd)
    {
        if (!isEnd)
        {
            gameSeatNums.Clear();
            for (int i = 0; i < maxnum; i++)
            {
                gameSeatNums.Add(i);
            }
            RandomSort(gameSeatNums);
            // Tribe IDs are drawn without repeats from 1 to 7 into the existing gameTribeIDs
            // slots, one per seat.
            RandomAssign(gameTribeIDs, new List<int> { 1, 2, 3, 4, 5, 6, 7 });
        }
        else
        {
            // These are the stored result lists themselves, not copies.
            gameSeatNums = resultSeatNums;
            gameTribeIDs = resultTribeIDs;
        }

        List<Wonder_PlayerData> playerDataList = Wonder_Game.Instance().GetPlayerDataList();
        playerDataList.Sort((Wonder_PlayerData x, Wonder_PlayerData y) =>
        {
            return x.seatNum.CompareTo(y.seatNum);
        });

        for (int i = 0; i < playerDataList.Count; i++)
        {
            // Row i shows the player at sorted index gameSeatNums[i]; for example, gameSeatNums
            // [2,0,1] puts the third seat's player on row 0.
            textPlayerNames[i].text = playerDataList[gameSeatNums[i]].nickName;
            textOfficialNames[i].text = playerDataList[gameSeatNums[i]].official;
            transVips[i].gameObject.SetActive(playerDataList[gameSeatNums[i]].isvip);
        }
        for (int i = 0; i < gameTribeIDs.Count; i++)
        {
            textTribeNames[i].text = Wonder_Tribe.GetNameByID(gameTribeIDs[i]);
        }
    }

    public void StartCountDown(float time)
    {
        if (time <= 0)
        {
            return;
        }

        StopCountDown();

        remainTime = time;
        if (IsInvoking("UpdateDownTimeImage"))
        {
            CancelInvoke("UpdateDownTimeImage");
        }
        // Ticks come every 0.5s, starting at once. With remainTime 3, the ticks at 3, 2.5, ...,
        // 0.5 shuffle, and the tick at 0 fixes the result.
        InvokeRepeating("UpdateDownTimeImage", 0f, 0.5f);
    }

    public void StopCountDown()
    {
        remainTime = 0;
        CancelInvoke("UpdateDownTimeImage");
    }

    void UpdateDownTimeImage()
    {
        if (remainTime > 0)
        {
            UpdateOrderUI(false);
        }
        else
        {
            UpdateOrderUI(true);
            StopCountDown();
            // The final arrangement stays on screen for 2 seconds before the callback runs.
            Invoke("RandomFinish", 2f);
        }

        // Only whole values are written, so the countdown text changes once per second; on the
        // final tick StopCountDown has set remainTime to 0, so "0" is shown.
        if (remainTime % 1 == 0)
        {
            textCountDown.text = remainTime.ToString();
        }

        // After the final tick this leaves remainTime at -0.5, but no further tick is scheduled.
        remainTime -= 0.5f;
    }

    void RandomFinish()
    {
        // 抽签结束
        if (eventOnRandomTribeFinish != null)
        {
            // Passes the stored result lists, the same ones the final UI used.
            eventOnRandomTribeFinish(resultSeatNums, resultTribeIDs);
        }
    }


    // 将目标数组打乱，得到一个不重复数组
    public void RandomSort(List<int> targetList)
    {
        // Draws without replacement from a copy and writes each draw into targetList in order.
        // Example: [0,1,2] with draws at index 1, then 0, then 0 gives [1,0,2], with the pool
        // going to [0,2] after the first draw and [2] after the second.
        List<int> randomList = new List<int>(targetList);
        int targetIndex = 0;
        while (randomList.Count > 0)
        {
            int randomIndex = Spice_Tools.Random(0, randomList.Count);
            // Only a draw inside the remaining pool writes a value and shrinks the pool.
            if (randomIndex >= 0 && randomIndex < randomList.Count)
            {
                targetList[targetIndex] = randomList[randomIndex];

                randomList.RemoveAt(randomIndex);
            }
            targetIndex++;
        }
    }

    // 将值随机分配到目标数组中，fixedArray中的每个值对应targetArray中的一个下标
    public void RandomAssign(List<int> targetList, List<int> fixedList)
    {
        // Each slot of targetList gets a value removed from a copy of fixedList, so values stay
        // distinct as long as there are no more slots than fixedList has values; fixedList itself
        // is not changed.
        List<int> assignList = new List<int>(fixedList);

        for (int i = 0; i < targetList.Count; i++)
        {
            int randomIndex = Spice_Tools.Random(0, assignList.Count);
            if (randomIndex >= 0 && randomIndex < assignList.Count)
            {
                targetList[i] = assignList[randomIndex];

                assignList.RemoveAt(randomIndex);
            }
        }
    }
}
