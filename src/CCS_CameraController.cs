/*
 * Drives an orthographic camera over the tile map. Update runs a small state machine: MoveToTile,
 * ZoomInTile and ZoomOutTile switch it into smoothed move or zoom states, which hand control back
 * to touch input once they reach their target. Touch input pans with one finger and pinch-zooms
 * with two, and panning is kept inside the map range reported by the tiles manager. Each frame the
 * canvas scaler switches between width and height matching when the device orientation changes.
 * None of this runs in the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_CameraController : MonoBehaviour {
	
    [HideInInspector]
	public float speed = 5f;
    Vector3 m_moveVelocity = Vector3.zero;
    private Vector2 oposition1;
    private Vector2 oposition2;
    /// <summary>
    /// Last two pinch directions, 1 for spreading and -1 for closing; zoom is applied only when
    /// both agree.
    /// </summary>
    private int[] inputDir;
       
    /// <summary>
    /// Size change per pinch frame. Touch and wheel zoom both keep the orthographic size between
    /// 6.67 and 20.01.
    /// </summary>
    const float orthographicSizeSpeed = 0.3f;
    enum CameraStatus
    {
        cs_move,
        cs_zoom,
        cs_fingerTouch
    }

    Camera m_camera;
    CCS_TilesMgr m_tilesMgr;

    CameraStatus m_eCameraStatus;
    /// <summary>
    /// When false, touch panning and pinching stop, while programmed moves and zooms still run.
    /// </summary>
    internal static bool bCameraIsON = true;

    void Awake()
    {
        m_camera = GetComponent<Camera>();
        GameObject go = GameObject.Find("TileRoot");
        m_tilesMgr = go.GetComponent<CCS_TilesMgr>();

        m_eCameraStatus = CameraStatus.cs_fingerTouch;
        m_destPostion = new Vector3();
        m_originPosition = new Vector3();
        //优先采用多点触屏
        Input.multiTouchEnabled = true;
        inputDir = new int[2];

        //轴向
        canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        deviceOrientation = Input.deviceOrientation;
    }

	void Update()
    {
        // Returning here also skips running animations and the orientation check.
        if(CCS_Data.runMode == RunMode.Tutorial)
        {
            //教程中不支持镜头拖动
            return;
        }

        switch (m_eCameraStatus)
        {
            case CameraStatus.cs_move:
                Move();     
                break;
            case CameraStatus.cs_zoom:
                Zoom();       
                break;
            case CameraStatus.cs_fingerTouch:
                if(bCameraIsON)
                touchControl();
                break;
            default:
                break;
        }

        CheckScreenOrientation();
	}

    void touchControl()
    {
        if (Input.touchCount > 0)
        {
            if (1 == Input.touchCount) //单指改变位置
            {
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Pan speed scales with zoom: size 6.67 gives factor 1, and size 13.34 gives
                    // 2. The finger delta is divided by frame time, scaled by 0.0002 and this
                    // factor, and applied opposite to the finger's direction.
                    float factor = m_camera.orthographicSize / 6.67f;
                    transform.Translate(new Vector3(-Input.touches[0].deltaPosition.x / Time.deltaTime * 0.0002f * factor, -Input.touches[0].deltaPosition.y / Time.deltaTime * 0.0002f * factor, 0));
                    LimitToRectangle();
                }
            }
            else if (Input.touchCount > 1) //多点触控
            {
                Vector2 _nposition1 = new Vector2();
                Vector2 _nposition2 = new Vector2();

                for (int i = 0; i < 2; ++i)
                {
                    Touch touch = Input.touches[i];
                    // If either finger ends, the frame is dropped without updating the stored
                    // positions.
                    if (touch.phase == TouchPhase.Ended)
                        return;

                    if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
                    {
                        if (i == 0)
                            _nposition1 = touch.position;
                        else
                            _nposition2 = touch.position;
                    }
                }

                Touch finger = Input.GetTouch(0);
                // Passes when either finger moved; finger 1 is only read when finger 0 did not
                // move.
                if (finger.phase == TouchPhase.Moved || (finger = Input.GetTouch(1)).phase == TouchPhase.Moved)
                {
                    // 手指距离
                    int oDistance = (int)Vector2.Distance(oposition1, oposition2);
                    int nDistance = (int)Vector2.Distance(_nposition1, _nposition2);
                    inputDir[0] = inputDir[1];
                    if (nDistance > oDistance)
                        inputDir[1] = 1;
                    else
                        inputDir[1] = -1;

                    // The size only changes when this frame's direction matches the previous one.
                    // Example: spreading fingers twice gives 1 and 1, subtracting 0.3 and
                    // shrinking the view.
                    if (inputDir[0] == inputDir[1])
                    {
                        float nOrthographicSize = orthographicSizeSpeed;
                        if (nDistance < oDistance)
                        {
                            nOrthographicSize = -orthographicSizeSpeed;
                        }

                        m_camera.orthographicSize -= nOrthographicSize;  //数字是调整缩放速度
                        m_camera.orthographicSize = Mathf.Clamp(m_camera.orthographicSize, 6.67f, 20.01f);  //设置摄像机视野范围
                    }
                }

                // Kept for the next frame's distance comparison.
                oposition1 = _nposition1;
                oposition2 = _nposition2;
            }
        }
    }

	public void MoveToTile(CCS_TileController tc)
	{
        // Moves under 0.34 units are skipped, and the target keeps the camera's own z.
        if (Vector3.Distance(transform.position, tc.transform.position) < 0.34f)
            return;
        m_eCameraStatus = CameraStatus.cs_move;            
        m_moveVelocity = Vector3.zero;
        m_originPosition = transform.position;
        m_destPostion = tc.transform.position;
        m_destPostion.z = transform.position.z;
        m_moveDampTime = 0.15f;
    }

    public void ZoomInTile(CCS_TileController tc)
    {
        // Nothing happens at size 3 already. The origin position and size are saved so ZoomOutTile
        // can return to them.
        if (Mathf.Abs(m_camera.orthographicSize - 3.0f) < 0.1f)
            return;
        m_eCameraStatus = CameraStatus.cs_zoom;
        m_moveVelocity = Vector3.zero;
        m_originPosition = transform.position;
        m_originSize = m_camera.orthographicSize;
		m_destPostion = tc.transform.position;
		m_destPostion.z = transform.position.z;
        m_destSize = 3.0f;
        m_moveDampTime = 0.1f;
        m_zoomDampTime = 0.1f;
    }

    /// <summary>
    /// Heads back to the last saved origin. MoveToTile also overwrites m_originPosition, so a move
    /// after zooming in changes where zoom-out returns, while the size still comes from ZoomInTile.
    /// </summary>
    public void ZoomOutTile()
    {
        m_eCameraStatus = CameraStatus.cs_zoom;
        m_moveVelocity = Vector3.zero;
        m_destPostion = m_originPosition;
        m_destSize = m_originSize;
        m_moveDampTime = 0.1f;
        m_zoomDampTime = 0.1f;
    }

	float m_zoomSpeed;
	float m_moveDampTime;
	float m_zoomDampTime;
	Vector3 m_originPosition;
	Vector3 m_destPostion;
    float m_originSize;
    float m_destSize;

    void Move()
    {
        transform.position = Vector3.SmoothDamp(transform.position, m_destPostion, ref m_moveVelocity, m_moveDampTime);
        // Within 0.1 the camera snaps to the target and touch control resumes.
        if (Vector3.Distance(transform.position, m_destPostion) < 0.1f)
        {
            m_eCameraStatus = CameraStatus.cs_fingerTouch;
            transform.position = m_destPostion;
        }
    }

	void Zoom()
	{
		transform.position = Vector3.SmoothDamp(transform.position, m_destPostion, ref m_moveVelocity, m_moveDampTime);
		m_camera.orthographicSize = Mathf.SmoothDamp(m_camera.orthographicSize, m_destSize, ref m_zoomSpeed, m_zoomDampTime);
        // Only the size decides when the zoom ends; the position stays wherever SmoothDamp has
        // reached.
        if (Mathf.Abs(m_camera.orthographicSize - m_destSize) < 0.01f)
        {
            m_eCameraStatus = CameraStatus.cs_fingerTouch;
			m_camera.orthographicSize = m_destSize;
        }
	}

    //台式机可使用如下操作
    void MouseControl()
    {
        //边线滚轮缩放
        float scrollWheel = Input.GetAxis("Mouse ScrollWheel");
        // Wheel values under 0.05 are ignored, and a positive value reduces the size.
        if (Mathf.Abs(scrollWheel) > 0.05f)
        {
            m_camera.orthographicSize -= scrollWheel * 1.0f;
            m_camera.orthographicSize = Mathf.Clamp(m_camera.orthographicSize, 6.67f, 20.01f);
        }
        
        //左键移动
        if (Input.GetAxis("Fire1") > 0)
        {
            //由于根据摄像机size除了LimitToRectangle最大范围为不限制，必须乘与一定的比例系数，否则会出现超大速度
            //LimitToRectangle最大范围，size与移动速度成反比
            float factor = -m_camera.orthographicSize / 6.67f * 0.15f;
            transform.Translate(Vector3.right * Input.GetAxis("Mouse X") * factor);
            transform.Translate(Vector3.up * Input.GetAxis("Mouse Y") * factor);
            LimitToRectangle();
        }
        // Space returns the camera to local position (0, 0, -10).
        if (Input.GetKeyUp(KeyCode.Space))
            transform.localPosition = new Vector3(0, 0, -10);
    }

	void LimitToRectangle()
	{
        Vector2 minPos = m_tilesMgr.GetMapRangeMin();
        Vector2 maxPos = m_tilesMgr.GetMapRangeMax();
        
        // The map bounds are shrunk by the view's half-extents, 3.75 and 5.67 at size 6.67, scaled
        // by zoom.
        float factor = m_camera.orthographicSize / 6.67f;
        //Aspect目前为16：9
        float widthRange = 3.75f * factor;
        float heightRange = 5.67f * factor;
        minPos.x = widthRange + minPos.x;
        minPos.y = heightRange + minPos.y;
        maxPos.x = maxPos.x - widthRange;
        maxPos.y = maxPos.y - heightRange;

        // Min and Max keep each range valid when the map is smaller than the view, and half of
        // each extent is allowed past the bounds. Example: at factor 1 with map x from -2 to 10,
        // the limits are 1.75 and 6.25, so x is clamped to -0.125..8.125.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, Mathf.Min(minPos.x,maxPos.x) - widthRange * 0.5f, Mathf.Max(minPos.x, maxPos.x) + widthRange * 0.5f),
                                                        Mathf.Clamp(transform.position.y, Mathf.Min(minPos.y, maxPos.y) - heightRange * 0.5f, Mathf.Max(minPos.y, maxPos.y) + heightRange * 0.5f),
                                                        transform.position.z);
    }

    private CanvasScaler canvasScaler;
    private DeviceOrientation deviceOrientation;

    private void CheckScreenOrientation()
    {
        // Work is done only when the orientation changes. Portrait matches width (0) and landscape
        // matches height (1); flat or unknown orientations leave the scaler as it was but are
        // still remembered.
        if (Input.deviceOrientation == deviceOrientation)
        {
            return;
        }
        deviceOrientation = Input.deviceOrientation;

        switch (Input.deviceOrientation)
        {
            case DeviceOrientation.Portrait:
            case DeviceOrientation.PortraitUpsideDown:
                canvasScaler.matchWidthOrHeight = 0;
                break;
            case DeviceOrientation.LandscapeLeft:
            case DeviceOrientation.LandscapeRight:
                canvasScaler.matchWidthOrHeight = 1;
                break;
            case DeviceOrientation.Unknown:
            case DeviceOrientation.FaceUp:
            case DeviceOrientation.FaceDown:
            default:
                break;
        }
    }
}
