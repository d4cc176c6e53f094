/*
 * Zooms and pans an orthographic camera from touch and mouse input each frame. Two fingers
 * pinch-zoom, and one finger pans only while zoomed in below the starting size. The mouse wheel, a
 * held Fire1 drag and the Space key give desktop zoom, pan and reset. Touch panning is clamped to
 * xRange/yRange and all zoom to minSize/maxSize; mouse panning is not bounded.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public Camera theCamera;
    public float maxSize;
    public float minSize;

    public float[] xRange;
    public float[] yRange;
    float defaultSize;
    float oldDistance;

    void Start()
    {

        if (theCamera == null)
            theCamera = GetComponent<Camera>();
        defaultSize = theCamera.orthographicSize;

        Input.multiTouchEnabled = true;
    }

    void Update()
    {

        if (Input.touchCount > 1)
        {
            ZoomCamera(Input.touches[0].position, Input.touches[1].position);
        }
        else
        {
            // Resetting the stored distance on every non-pinch frame makes the next pinch start
            // fresh instead of jumping by the gap between gestures.
            oldDistance = 0;
            //移动操作的条件：1、只有一根手指在操作；2、放大状态时可以移动
            if (Input.touchCount == 1
                && theCamera.orthographicSize < defaultSize
                && Input.touches[0].phase == TouchPhase.Moved)
            {//Began，Moved，Stationary，Ended，Canceled
                MoveCamera(Input.touches[0].deltaPosition);
            }
        }

        MouseControl();
    }

    void MoveCamera(Vector2 dp)
    {
        Vector3 p = transform.position;
        // The finger delta in pixels is scaled by frame time, then each axis is clamped between
        // index 0 and index 1 of its range array.
        p += (Vector3)(dp * Time.deltaTime);
        transform.position = p;
        if (transform.position.x < xRange[0])
        {
            Vector3 tempPos = transform.position;
            tempPos.x = xRange[0];
            transform.position = tempPos;
        }
        else if (transform.position.x > xRange[1])
        {
            Vector3 tempPos = transform.position;
            tempPos.x = xRange[1];
            transform.position = tempPos;
        }

        if (transform.position.y < yRange[0])
        {
            Vector3 tempPos = transform.position;
            tempPos.y = yRange[0];
            transform.position = tempPos;
        }
        else if (transform.position.y > yRange[1])
        {
            Vector3 tempPos = transform.position;
            tempPos.y = yRange[1];
            transform.position = tempPos;
        }
    }

    void ZoomCamera(Vector2 a, Vector2 b)
    {
        float distance = Vector2.Distance(a, b);
        // The first pinch frame only records the distance, so zooming starts from the second
        // frame.
        if (oldDistance == 0f)
        {
            oldDistance = distance;
        }
        else
        {

            float deltaSize;
            deltaSize = distance - oldDistance;
            // Spreading the fingers grows the size, showing more of the scene; e.g. a 100-pixel
            // spread at 0.02 s per frame adds 2.
            theCamera.orthographicSize += deltaSize * Time.deltaTime;

            if (theCamera.orthographicSize < minSize)
            {
                theCamera.orthographicSize = minSize;
            }
            else if (theCamera.orthographicSize > maxSize)
            {
                theCamera.orthographicSize = maxSize;
            }

            oldDistance = distance;
        }
    }

    void MouseControl()
    {
        float deltaSize = Input.GetAxis("Mouse ScrollWheel");
        // Wheel movement of 0.05 or less is ignored.
        if (Mathf.Abs(deltaSize) > 0.05f)
        {
            theCamera.orthographicSize += deltaSize;

            if (theCamera.orthographicSize < minSize)
            {
                theCamera.orthographicSize = minSize;
            }
            if (theCamera.orthographicSize > maxSize)
            {
                theCamera.orthographicSize = maxSize;
            }

        }

        if (Input.GetAxis("Fire1") > 0.0f)
        {
            //移动时放大倍率倍率越大移动速度越慢
            float deltaMove = -1f / theCamera.orthographicSize;
            // The negative factor moves the camera opposite to the mouse, so the scene follows the
            // drag.
            transform.Translate(Vector3.right * Input.GetAxis("Mouse X") * deltaMove);
            transform.Translate(Vector3.up * Input.GetAxis("Mouse Y") * deltaMove);
        }

        //重置相机位置
        if (Input.GetKeyUp(KeyCode.Space))
        {
            transform.localPosition = new Vector3(0, 0, -10);
        }

    }

}
