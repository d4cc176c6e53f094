/*
 * Shows the achievement list. Enabling it asks the server for all of the user's achievements.
 * Refresh writes the finished-of-total count and sizes the looping scroll view to the achievement
 * list. Its sprite fields are read by each achievement cell, and the return button swaps back to
 * the hall panels.
 */
using SG;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDlg : MonoBehaviour
{
    [SerializeField] private Text total;
    public Sprite undraw;
    public Sprite drawn;
    public Sprite undone;

    public Sprite gold;
    public Sprite diamond;
    public Sprite meili;
    public Sprite honor;

    private void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserAchievementService();
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        gameObject.SetActive(false);

        var canvas = GameObject.Find("Canvas").transform;
        var ts = canvas.Find("Hall");
        ts.gameObject.SetActive(true);
        var tsBottom = canvas.Find("HallBottom");
        tsBottom.gameObject.SetActive(true);
    }

    public void Refresh()
    {
        var list = NetManager.Instance().userData.achievementItemDataList;
        var doneCount = 0;
        // Counts finished entries, so with 7 of 12 finished the header shows 7/12, and an empty
        // list shows 0/0.
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].isfinished)
            {
                doneCount++;
            }
        }

        total.text = string.Format("达成的成就：<color=#00FF2AFF>{0}/{1}</color>", doneCount, list.Count);

        var loopSrc = transform.Find("ImageBg/Loop Vertical Scroll Rect");
        loopSrc.GetComponent<LoopVerticalScrollRect>().totalCount = list.Count;
        loopSrc.GetComponent<InitOnStart>().Refresh();
    }
}
