/*
 * Acts as the raycast filter for a guide mask Image. Raycasts inside the rectangle of a chosen
 * target pass through the mask. Everywhere else the mask blocks them, and on mouse release it
 * briefly shakes the target. SetGuideMask must run before filtering, since it sets the target, its
 * centre and its size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// 遮罩射线检测
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class Saboteur_RaycastPosControl : MonoBehaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// World-space centre of the target's rect. IsRaycastLocationValid compares it directly
        /// with the screen point.
        /// </summary>
        private Vector2 maskPos;
        private Vector2 size;
        private Transform clickPos;

        /// <summary>
        /// 设置遮罩层可以点的位置
        /// </summary>
        /// <param name="clickPos"></param>
        public void SetGuideMask(Transform clickPos)
        {
            this.clickPos = clickPos;
            // Local rect size, not scaled by the transform.
            size = clickPos.GetComponent<RectTransform>().rect.size;
            Vector2 pivot = clickPos.GetComponent<RectTransform>().pivot;//item中心点偏移
            // The offset is half of size per half unit of pivot: pivot (0,0) with size 100×60
            // adds (50, 30).
            maskPos = new Vector2(clickPos.position.x + (0.5f - pivot.x) * size.x, clickPos.position.y + (0.5f - pivot.y) * size.y);
            gameObject.SetActive(true);
        }


        public void ResetGuideMask()
        {
            gameObject.SetActive(false);
        }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // Returning false makes the mask ignore the hit, so the target underneath gets the
            // click. Example: centre (200,300) and size 100×60 pass x 150–250 and y 270–330.
            if (Mathf.Abs(sp.x - maskPos.x) <= size.x / 2 && Mathf.Abs(sp.y - maskPos.y) <= size.y / 2)
            {
                return false;
            }
            else
            {
                // True only on the frame the left button is released. The shake lasts 0.5 s at
                // strength 0.2 and resets the target's scale to one when it ends.
                if (Input.GetMouseButtonUp(0))
                {
                    clickPos.DOShakeScale(0.5f, Vector3.one * 0.2f, 10, 90, true).OnComplete(() => clickPos.localScale = Vector3.one);
                }
                return true;
            }
        }
    }
}
