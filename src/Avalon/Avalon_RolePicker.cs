/*
 * Animated role picker opened over a seat's role image. ShowRolePicker moves the candidate role
 * icons along short arcs from the centre to points on a circle, while the picker moves to the
 * world origin and doubles in size. HideRolePicker plays the reverse and then runs the callback
 * and destroys the picker. Role code r uses child r-1, and its path is stored in pathDic under
 * that index so hiding can replay it backwards. Clicking an icon hides the picker with that icon's
 * index and changes the seat's role; clicking the blocker hides it with -1 and changes nothing.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
    /// <summary>
    /// 角色选择器,需要在子角色物体上绑定按钮点击监听回调函数HideRolePicker
    /// </summary>
    public class Avalon_RolePicker : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of every show and hide tween.
        /// </summary>
        private float duringTime = 0.5f;
        private Vector2 startPosition = Vector2.zero;
        private GameObject blocker;
        private Transform clickedTransfrom;
        private Action callback = null;
        /// <summary>
        /// Keyed by child index. Dictionary.Add throws on a duplicate key, so ShowRolePicker can
        /// run only once per picker instance.
        /// </summary>
        private Dictionary<int, List<Vector3>> pathDic = new Dictionary<int, List<Vector3>>();

        void Start()
        {
            // //子角色物体监听
            foreach (Transform trans in transform)
            {
                Button button = trans.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(delegate ()
                    {
                        // The sibling index equals role code minus 1, matching the children that
                        // ShowRolePicker activates.
                        HideRolePicker(trans.GetSiblingIndex());
                    });
                }

            }

        }

        //角色选择器由小变大由对应角色移动到选择器对应位置
        public void ShowRolePicker(Transform clickedTransfrom, Action callback)
        {
            this.clickedTransfrom = clickedTransfrom;
            startPosition = Avalon_GameRootControl.Instance().GetPovitPosition(clickedTransfrom);
            this.callback = callback;
            // A click outside the picker hides it with -1, keeping the current role.
            blocker = Avalon_GameRootControl.Instance().CreateBlocker(true, null, () => HideRolePicker(-1));
            transform.SetAsLastSibling();
            Sequence sequence = DOTween.Sequence();
            // The candidate roles depend on the seat, which is the clicked role image's parent's
            // sibling index.
            List<int> roleType = Avalon_Data.Instance().GetRoleType(clickedTransfrom.parent.GetSiblingIndex());

            // //首先获得选择的角色的图片
            transform.Find("ImageTop").GetComponent<Image>().sprite = clickedTransfrom.GetComponent<Image>().sprite;

            // One circle position is computed per candidate role, in the same order as roleType.
            List<Vector2> fourPositions = GetPositions(roleType.Count);
            for (int i = 0; i < roleType.Count; i++)
            {
                Transform child = transform.GetChild(roleType[i] - 1);
                child.gameObject.SetActive(true);
                List<Vector3> path = GetPath(fourPositions[i]);
                pathDic.Add(roleType[i] - 1, path);
                // Joined tweens start together, so every icon, the move and the scale all finish
                // after duringTime.
                sequence.Join(child.transform.DOLocalPath(path.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
            }
            sequence.Join(transform.DOMove(Vector3.zero, duringTime));
            sequence.Join(transform.DOScale(Vector3.one * 2, duringTime));
            sequence.OnComplete(delegate ()
            {
                // Icons become clickable only once the opening animation completes.
                GetComponent<CanvasGroup>().interactable = true;
                Debug.Log("show OnComplete");
            });
        }

        public void HideRolePicker(int index)
        {
            Destroy(blocker);
            GetComponent<CanvasGroup>().interactable = false;
            if (index != -1)
            {
                // The chosen icon is turned off so it is not animated back. Its sprite goes to
                // ImageTop and to the seat.
                var tar = transform.GetChild(index);
                tar.gameObject.SetActive(false);
                Sprite sprite = tar.GetComponent<Image>().sprite;
                transform.Find("ImageTop").GetComponent<Image>().sprite = sprite;
                clickedTransfrom.parent.GetComponent<Avalon_PlayerItemControl>().ChangeRole(sprite);
            }

            Sequence sequence = DOTween.Sequence();
            sequence.Join(transform.DOMove(startPosition, duringTime));
            sequence.Join(transform.DOScale(Vector3.one, duringTime));
            //角色回到初始位置再消失
            for (int i = 0; i < transform.childCount - 1; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    // Only children activated during show have a path entry, and those are the
                    // ones still active here.
                    List<Vector3> path = pathDic[i];
                    // Reversing the stored list in place makes the icon travel from its circle
                    // point back to the centre.
                    path.Reverse();
                    sequence.Join(child.transform.DOLocalPath(path.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
                }
            }
            sequence.OnComplete(delegate ()
            {
                Debug.Log("hide OnComplete");
                if (callback != null)
                {
                    callback.Invoke();
                }
                // The picker is destroyed after the callback has run.
                Destroy(gameObject);
            });
        }

        /// <summary>
        /// 根据角色种类数均分角色选择器圆周上的角度
        /// </summary>
        public List<Vector2> GetPositions(int roleKindCount)
        {
            List<Vector2> positions = new List<Vector2>();
            // This is integer division. With 4 roles the step is 90, so the angles are 90, 180,
            // 270 and 360: top, left, bottom, right at radius 100. With 7 roles the step is 51,
            // leaving a 54-degree last gap. A count of 0 throws DivideByZeroException.
            int bias = 360 / roleKindCount;
            int start = 90;
            int radius = 100;
            for (int i = 0; i < roleKindCount; i++)
            {
                positions.Add
                (
                    Vector2.right * radius * Mathf.Cos(Mathf.Deg2Rad * start) +
                    Vector2.up * radius * Mathf.Sin(Mathf.Deg2Rad * start)
                );
                start += bias;
            }

            return positions;
        }

        //计算路径：在起点终点连线的垂直方向上取一点与两个起点构成的三角形垂线长度的一半，连接起终点和这个点构成一个圆心角，取一个弧度的百分之10。
        public List<Vector3> GetPath(Vector2 endPosition)
        {
            // The path runs from the local origin to the end point in the z=0 plane. normal is
            // (-y, x, 0) normalized; for an end point of (0, 100), normal is (-1, 0, 0).
            Vector3 B = Vector3.up * endPosition.y + Vector3.right * endPosition.x;
            Vector3 normal = Vector3.Cross(B, Vector3.back).normalized;
            int div = 10;
            // The arc centre sits 10 units from the midpoint, against the normal; for (0, 100) the
            // centre is (10, 50).
            Vector3 C = B / 2f - normal * div;
            // A and D are the start and end points relative to C, so they have equal length. For
            // (0, 100) they are (-10, -50) and (-10, 50).
            Vector3 A = Vector3.zero - C;
            Vector3 D = B - C;
            List<Vector3> path = new List<Vector3>();
            for (int i = 0; i <= 10; i++)
            {
                // Slerp between equal-length vectors stays on the circle around C. The 11 points
                // go from the origin to the end point, bowing to about (-41, 50) in the example.
                path.Add(Vector3.Slerp(A, D, 0.1f * i) + C);
            }

            return path;
        }
    }
}
