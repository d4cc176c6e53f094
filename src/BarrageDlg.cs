/*
 * Keeps a pool of Text objects cloned from the item prefab and reuses them for comments that
 * scroll across the screen in horizontal lines. FlyOneComment picks the line whose occupied right
 * end is furthest left and takes a free pool entry, adding one if none is free. It places the text
 * just right of that end and tweens it toward destPos with DOTween. The tween's completion calls
 * FlyCompleteFunc with the entry's index, which hides the entry and frees it. Awake must run
 * first, because it creates flyCommentList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BarrageDlg : MonoBehaviour
{
    /// <summary>
    /// Pool entry; bUsed stays true from FlyOneComment until its tween completes, so
    /// GetFlyIndexAndPos can read the live x position and width of every comment in flight.
    /// </summary>
    class FlyComment
    {
        //是否已被使用
        public bool bUsed;
        //弹幕行
        public int nLineIndex;
        //弹幕宽
        public float fWidth;
        //飞入的Text
        public Text flyText;
        //text的rect
        public RectTransform rt;
    }

    //弹幕列表
    private List<FlyComment> flyCommentList;
    //弹幕预制体
    [SerializeField] private GameObject item;
    //目标位置
    [SerializeField] private GameObject destPos;

    void Awake()
    {
        flyCommentList = new List<FlyComment>();
        // Eight hidden entries are made up front; the pool grows when all are busy and is never
        // shrunk.
        InitFlyComment(8);
    }

    //预先生成固定数量的弹幕
    private void InitFlyComment(int count)
    {
        for (int i = 0; i < count; i++)
        {
            AddNewFlyComment();
        }
    }


    //创建一行新的弹幕列表项
    private void AddNewFlyComment()
    {
         // The clone is parented with worldPositionStays false and then put at the prefab's own
         // local position, so idle entries sit where the template sits; raycasts are turned off so
         // moving text never catches clicks.
         GameObject tempGo = GameObject.Instantiate(item);
        FlyComment fc = new FlyComment();
        fc.bUsed = false;
        fc.nLineIndex = 0;
        fc.fWidth = 0;
        fc.flyText = tempGo.GetComponent<Text>();
        fc.rt = tempGo.GetComponent<RectTransform>();
        fc.flyText.raycastTarget = false;
        tempGo.SetActive(false);
        tempGo.transform.SetParent(transform, false);
        tempGo.transform.localPosition = item.transform.localPosition;
        flyCommentList.Add(fc);
    }

    //获取最大弹幕行数
    private int GetMaxFlyLines()
    {
        return CommonFunc.IsScreenOrientPortrait() ? 10 : 6;
    }

    //计算某一行弹幕的Y位置
    private float GetFlyPosY(int nIndex)
    {
        if (CommonFunc.IsScreenOrientPortrait())
        {
            float y = item.transform.localPosition.y + 300 - (50) * nIndex;
            return (y);
        }
        else
        {
            float y = item.transform.localPosition.y + 150 - (50) * nIndex;
            return (y);
        }
    }

    //弹幕飞行的时间
    private float GetFlyTime()
    {
        return CommonFunc.IsScreenOrientPortrait() ? 8 : 12;
    }

    //寻找最小可用弹幕行数
    private void GetFlyIndexAndPos(out int nMinIndex, out float fMinX)
    {
        //获取当前设备最大行数
        int nMaxCount = GetMaxFlyLines();
        // Holds, per line, the largest right edge (x plus width) of the comments in use on it;
        // lines with nothing in flight stay 0.
        float[] arrLengthEnd = new float[nMaxCount];
        for (int i = 0; i < nMaxCount; i++)
        {
            arrLengthEnd[i] = 0;
        }

        for (int i = 0; i < flyCommentList.Count; i++)
        {
            if (flyCommentList[i].bUsed)
            {
                int lineIndex = flyCommentList[i].nLineIndex;
                if (lineIndex >= 0 && lineIndex < nMaxCount)
                {
                    float fLenRight = flyCommentList[i].flyText.transform.localPosition.x + flyCommentList[i].rt.sizeDelta.x;
                    if (arrLengthEnd[lineIndex] < fLenRight)
                    {
                        arrLengthEnd[lineIndex] = fLenRight;
                    }
                }
            }
        }

        fMinX = arrLengthEnd[0];
        nMinIndex = 0;
        for (int i = 1; i < nMaxCount; i++)
        {
            if (arrLengthEnd[i] < fMinX)
            {
                fMinX = arrLengthEnd[i];
                nMinIndex = i;
            }
        }

        //最靠右的最小可用行
        if (fMinX < item.transform.localPosition.x)
        {
            // An empty or nearly empty line starts at the prefab's x rather than at 0.
            fMinX = item.transform.localPosition.x;
        }
    }

    //寻找未使用的弹幕
    private int GetUnusedFlyCommentIndex()
    {
        for (int i = 0; i < flyCommentList.Count; i++)
        {
            if (!flyCommentList[i].bUsed)
            {
                return i;
            }
        }

        // No free entry: a new one is appended and its index is the last one.
        AddNewFlyComment();

        return flyCommentList.Count - 1;
    }

    //飞行某个弹幕
    public void FlyOneComment(string strText, bool bVIP, bool bFromChatDlg = false)
    {
        //优先确定是在哪一行弹幕
        int nLineIndex;
        float fPosX;
        GetFlyIndexAndPos(out nLineIndex, out fPosX);
        // If even the emptiest line ends past Screen.width + 20, the comment is dropped before any
        // pool entry is taken.
        float fMaxRight = Screen.width + 20;
        if (fPosX > fMaxRight)
        {
            //所有行都无法容纳弹幕时不显示
            return;
        }
        //取出可用的弹幕信息
        int nIndex = GetUnusedFlyCommentIndex();
        FlyComment fc = flyCommentList[nIndex];
        fc.bUsed = true;
        fc.nLineIndex = nLineIndex;
        fc.flyText.gameObject.SetActive(true);
        //设置文字颜色
        if (bFromChatDlg)
        {
            fc.flyText.color = Color.green;
        }
        else if (bVIP)
        {
            fc.flyText.color = Color.red;
        }
        else
        {
            fc.flyText.color = Color.white;
        }
        fc.flyText.text = strText;
        fc.fWidth = CommonFunc.CalculateLengthOfText(strText, fc.flyText);
        // The height of 50 matches the 50-unit line spacing.
        fc.rt.sizeDelta = new Vector2(fc.fWidth, 50);
        // The int overload of Random.Range gives 10..29, a small random gap behind the previous
        // comment.
        float startX = fPosX + UnityEngine.Random.Range(10, 30);
        fc.flyText.transform.localPosition = new Vector3(startX, GetFlyPosY(nLineIndex), 0);

        //从右侧飞入
        float fTime = GetFlyTime();
        // The right edge stops 10 units left of destPos.x; duration is random in [fTime, fTime +
        // 0.4] with linear speed, and the captured nIndex frees this exact entry when done.
        fc.flyText.transform.DOLocalMoveX(destPos.transform.localPosition.x - fc.fWidth - 10, UnityEngine.Random.Range(fTime, fTime + 0.4f)).SetEase(Ease.Linear).
            OnComplete(() =>
            {
                FlyCompleteFunc(nIndex);
            });
    }

    //弹幕播放动画结束
    private void FlyCompleteFunc(int nIndex)
    {
        flyCommentList[nIndex].bUsed = false;
        flyCommentList[nIndex].flyText.gameObject.SetActive(false);
    }



}
