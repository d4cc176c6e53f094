/*
 * Orbits this object around a target when a single finger drags, ignoring drags over the UI.
 * Horizontal movement spins it around the world up axis. Vertical movement tilts it around its own
 * right axis, with the tilt clamped between yMinAngle and yMaxAngle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/*
 * 相机控制，可用于让相机围绕某个模型旋转等功能
 */

public class CameraController : MonoBehaviour {
    public Transform targetTf;          // 需要以哪个物体为中心点来旋转
    public float rotateSpeed;           // 旋转的速度
    public float yMaxAngle;             // 相机和水平面的最大角度
    public float yMinAngle;             // 相机和水平面的最小角度

	// 手机是否点击在UI上
    public bool IsPointerOverUI(){
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> list = new List<RaycastResult>();
        // Only the GraphicRaycaster on the object named Canvas is tested, so UI on any other
        // canvas does not block rotation.
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().Raycast(data, list);  // UGUI 画布
        return list.Count > 0;
    }


	/*
	 * x和y代表旋转需要旋转的角度大小
	 */
    private void RotateAround(float x, float y){
        if (IsPointerOverUI()){
            return;
        }

        transform.RotateAround(targetTf.position, Vector3.up, x * rotateSpeed);    // 左右旋转

        // Tilt is the angle between local up and world up. Subtracting y and clamping gives the
        // target angle, and only the difference is applied; for example, angle 30, y 50 and min 10
        // clamp -20 to 10, so the rotation is -20.
        float angleValue = Vector3.Angle(transform.up, Vector3.up);
        float tmpAngle = angleValue - y;
        tmpAngle = Mathf.Max(tmpAngle, yMinAngle);
        tmpAngle = Mathf.Min(tmpAngle, yMaxAngle);
        transform.RotateAround(targetTf.position, transform.right, tmpAngle - angleValue); // 上下旋转
    }

    private void Start(){
        Input.multiTouchEnabled = true;
        // Without a target, the object orbits its own position.
        if (targetTf==null){
            targetTf = transform;
        }
    }

    private void Update(){
        if (Input.touchCount > 0){
            float x = Input.GetTouch(0).deltaPosition.x;	// 返回上一帧手指滑过的一段距离
            float y = Input.GetTouch(0).deltaPosition.y;	// 返回上一帧手指滑过的一段距离

            TouchPhase touchPhase = Input.GetTouch(0).phase;
            if (touchPhase == TouchPhase.Moved) {
                if (x != 0 || y != 0) {
                    RotateAround(x, y);
                }
            }
        }
    }
}
