/*
 * Handles one of the direction buttons around the John_H_Waston piece. A click sends the button's
 * sibling index to the room. The receive handlers turn the arrow to this button's angle, store
 * that angle and rebuild which board tiles it exposes. GetJohn_H_WastonExposeList reads the shared
 * map list and fills the shared _John_H_WastonExposeList, which the handlers tint at half alpha
 * after clearing the previous set. Listeners of the static _johnChangeAngle event are notified
 * after a received click but not after a reset.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// JOHN,H.WASTON旋转角度按钮
/// </summary>
public class MrJack_JohnRotateAngle : MonoBehaviour
{
    public delegate void JohnChangeAngle();

    
    /// <summary>
    /// Static, so it is shared by all button instances; it is raised only at the end of
    /// ReceiveBtnClickMessage.
    /// </summary>
    public static event JohnChangeAngle _johnChangeAngle;
    //按钮角度
    public int angle;

    /// <summary>
    /// Rotated around the z axis by this button's angle when a message is received.
    /// </summary>
    public GameObject John_H_WastonArrow;


    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(AngleBtnClick);
    }

    public void AngleBtnClick()
    {
        // While PanelMask is active the click does nothing, so the repeated PanelMask test below
        // always passes.
        if(MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }
        // While _gullExchangeRole or GoodlayCallRole is set, no rotation is sent, yet
        // CancelBtnUnable still runs. The arrow is not turned here; ReceiveBtnClickMessage does
        // that.
        if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf && !MrJack_GameDefaultManager.Instance._gullExchangeRole && !MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            JsonData sendData = new JsonData();
            sendData["action"] = "john_H_Waston_rotate";
            // The sibling index, not the angle, identifies the button, so every client needs the
            // same button order under the shared parent.
            sendData["john_H_Waston_angle_index"] = this.transform.GetSiblingIndex();
            NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(sendData);
        }
        MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
    }
    public void ReceiveBtnClickMessage()
    {
        // The old tint is removed first with alpha 0, so tiles that drop out of line lose their
        // highlight.
        foreach (Transform transform in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            Transform tempTransform = transform.Find("highlight_img");
            if (tempTransform != null)
            {
                tempTransform.GetComponent<Image>().color = new Color(255f, 182f, 182f, 0);
            }
        }
        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
        //箭头
        John_H_WastonArrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        //关闭旋转按钮
        transform.parent.gameObject.SetActive(false);
        //将箭头调到最上一层
        John_H_WastonArrow.transform.parent.SetSiblingIndex(8);

        // The angle is stored and the list rebuilt before the event is raised, so both already
        // hold the new values when listeners run.
        MrJack_GameDefaultManager.Instance._John_H_WastonAngle = angle;
        GetJohn_H_WastonExposeList();
        foreach (Transform transform in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            MrJack_MapUnit mapUnit = transform.GetComponent<MrJack_MapUnit>();
            // Only Street and Well tiles in the list are tinted.
            if (mapUnit.mapUnitKind == MapUnitKind.Street || mapUnit.mapUnitKind == MapUnitKind.Well)
            {
                Transform tempTransform = transform.Find("highlight_img");
                if (tempTransform != null)
                {
                    tempTransform.GetComponent<Image>().color = new Color(255f, 182f, 182f, 0.5f);
                }
            }

        }
        // Raised only when a listener is attached.
        if (_johnChangeAngle != null)
        {
            _johnChangeAngle();
        }
    }
    public void ReceiveResetGameMessage()
    {
        // Unlike the click handler, this expects every listed tile to have a highlight_img child,
        // tints every kind in the list and raises no event.
        foreach (Transform transform in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            Transform tempTransform = transform.Find("highlight_img");
            tempTransform.GetComponent<Image>().color = new Color(255f, 182f, 182f, 0);
        }
        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
        //箭头
        John_H_WastonArrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        //关闭旋转按钮
        transform.parent.gameObject.SetActive(false);
        //将箭头调到最上一层
        John_H_WastonArrow.transform.parent.SetSiblingIndex(8);

        MrJack_GameDefaultManager.Instance._John_H_WastonAngle = angle;
        GetJohn_H_WastonExposeList();
        foreach (Transform transform in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            transform.Find("highlight_img").GetComponent<Image>().color = new Color(255f, 182f, 182f, 0.5f);
        }
    }
    /// <summary>
    /// 获取被曝光的房间
    /// </summary>
    private void GetJohn_H_WastonExposeList()
    {
        //获取John_H_Waston的坐标
        MrJack_ChessUnit John_H_Waston = this.transform.parent.parent.GetComponent<MrJack_ChessUnit>();
        // The John piece is the button's grandparent, and its coordinates are truncated to int
        // like the tiles'.
        int x0 = (int)John_H_Waston.chessUnitXYZ.x;
        int y0 = (int)John_H_Waston.chessUnitXYZ.y;
        int z0 = (int)John_H_Waston.chessUnitXYZ.z;
        foreach (Transform transform in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit mapUnit = transform.GetComponent<MrJack_MapUnit>();
            int x1 = (int)mapUnit.mapUnitXYZ.x;
            int y1 = (int)mapUnit.mapUnitXYZ.y;
            int z1 = (int)mapUnit.mapUnitXYZ.z;
            // Each angle picks a straight line from the piece: two coordinates move in opposite
            // directions while the third stays equal. For 330, a tile at (x0+2, y0-2, z0)
            // qualifies. PoliceBoardHolder tiles are passed over, and an angle other than these
            // six adds nothing.
            if (angle == 330)//y轴方向
            {
                if (x1 > x0 && y1 < y0 && z1 == z0 && mapUnit.mapUnitKind != MapUnitKind.PoliceBoardHolder)
                {
                    if (mapUnit.mapUnitKind == MapUnitKind.LightHolder || mapUnit.mapUnitKind == MapUnitKind.Architecture)
                    {
                        // For 330, 30 and 90, the first LightHolder or Architecture met in
                        // _mapTrans order stops the scan, and an EscapeRoute ends the method.
                        // Either way the tiles collected so far are kept.
                        break;
                    }
                    else if (mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        //不曝光
                        return;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(transform);
                }
            }
            else if (angle == 30)
            {
                if (x1 > x0 && y1 == y0 && z1 < z0 && mapUnit.mapUnitKind != MapUnitKind.PoliceBoardHolder)
                {
                    if (mapUnit.mapUnitKind == MapUnitKind.LightHolder || mapUnit.mapUnitKind == MapUnitKind.Architecture)
                    {
                        break;
                    }
                    else if (mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        //不曝光
                        return;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(transform);
                }
            }
            else if (angle == 90)
            {
                if (x1 == x0 && y1 > y0 && z1 < z0 && mapUnit.mapUnitKind != MapUnitKind.PoliceBoardHolder)
                {
                    if (mapUnit.mapUnitKind == MapUnitKind.LightHolder || mapUnit.mapUnitKind == MapUnitKind.Architecture)
                    {
                        break;
                    }
                    else if (mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        //不曝光
                        return;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(transform);
                }
            }
            else if (angle == 150)
            {
                if (x1 < x0 && y1 > y0 && z1 == z0 && mapUnit.mapUnitKind != MapUnitKind.PoliceBoardHolder)
                {
                    if (mapUnit.mapUnitKind == MapUnitKind.LightHolder || mapUnit.mapUnitKind == MapUnitKind.Architecture || mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        // For 150, 210 and 270, a blocker or EscapeRoute instead empties the list
                        // and the scan goes on, so only matching tiles met after the last blocker
                        // in _mapTrans order remain.
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                    }
                    else
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(transform);
                    }
                }
            }
            else if (angle == 210)
            {
                if (x1 < x0 && y1 == y0 && z1 > z0 && mapUnit.mapUnitKind != MapUnitKind.PoliceBoardHolder)
                {
                    if (mapUnit.mapUnitKind == MapUnitKind.LightHolder || mapUnit.mapUnitKind == MapUnitKind.Architecture || mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                    }
                    else
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(transform);
                    }
                }
            }
            else if (angle == 270)
            {
                if (x1 == x0 && y1 < y0 && z1 > z0 && mapUnit.mapUnitKind != MapUnitKind.PoliceBoardHolder)
                {
                    if (mapUnit.mapUnitKind == MapUnitKind.LightHolder || mapUnit.mapUnitKind == MapUnitKind.Architecture || mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                    }
                    else
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(transform);
                    }
                }
            }
        }

    }

    /// <summary>
    /// 快速排序
    /// </summary>
    /// <param name="array">排序数组</param>
    /// <param name="start">起点坐标</param>
    /// <param name="end">终点坐标</param>
    private void QuickSortArray(int[] array, int start, int end)
    {
        // A range of zero or one element is already sorted and ends the recursion.
        if (start >= end)
        {
            return;
        }
        // The pivot is lifted out of array[start], leaving a hole that the two inner loops fill in
        // turn from the right and from the left. For example, one pass over [3,1,2] gives [2,1,3]
        // with the pivot at index 2.
        int value = array[start];
        int i = start;
        int j = end;
        while (i < j)
        {

            //1.从后往前找到第一个小于value的值
            while (i < j && array[j] >= value)
            {
                j--;
            }
            // Both scans skip values equal to the pivot, so duplicates may end up on either side
            // of it.
            array[i] = array[j];

            //2.从前往后找到第一个大于value的值
            while (i < j && array[i] <= value)
            {
                i++;
            }
            array[j] = array[i];
        }
        //一次循环结束
        array[i] = value;

        //对左右序列递归排列
        QuickSortArray(array, start, i - 1);//左序列
        // Recursion depth grows with the range length when the pivot is always the smallest or
        // largest value, as with already sorted input.
        QuickSortArray(array, i + 1, end);//右序列
    }
}
