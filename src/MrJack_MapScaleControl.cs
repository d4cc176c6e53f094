/*
 * Pans and pinch-zooms a map with touch input, doing nothing while the main UI's mask panel is
 * active. One finger moves this transform by the touch's frame delta times speed. The local
 * position is then clamped to a box that grows with map_root's scale. Two fingers change
 * map_root's scale by the change in finger spread, kept between 1 and 2. UpdateEditorControl gives
 * the same pan and zoom on the arrow keys and on W and S.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MrJack_MapScaleControl : MonoBehaviour {

    public float speed = 1f;
    // 两个手指的位置。
    Vector2 firstTouch = Vector3.zero;
    Vector2 secondTouch = Vector3.zero;
    float lastDistance;
    float twoTouchDistance;
    public RectTransform map_root;

    bool isTwoTouch;

    void Start()
    {
        Input.multiTouchEnabled = true;
    }

    void Update()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }
        MapControl();
    }

    private void MapControl()
    {
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }
        if (Input.touchCount == 1)
        {          
            Vector2 toucLocation = Input.GetTouch(0).deltaPosition;
            transform.Translate(toucLocation.x * speed, toucLocation.y * speed, 0);

            // 设置禁止移动的范围。
            transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -447 * Mathf.Abs((1 - map_root.localScale.x)), 447 * Mathf.Abs((1 - map_root.localScale.x))),
                                        Mathf.Clamp(transform.localPosition.y, -375 * Mathf.Abs((1 - map_root.localScale.y)), 375 * Mathf.Abs((1 - map_root.localScale.y))),
                                        transform.localPosition.z);
        }

        // 双指放大和缩小
        else if (Input.touchCount > 1)
        {
            // The baseline spread is taken when the second finger lands, so the first pinch frame
            // compares against the starting spread rather than an old value.
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                isTwoTouch = true;

                firstTouch = Input.touches[0].position;
                secondTouch = Input.touches[1].position;
                lastDistance = Vector2.Distance(firstTouch, secondTouch);
            }

            if (isTwoTouch)
            {
                firstTouch = Input.touches[0].position;
                secondTouch = Input.touches[1].position;
                twoTouchDistance = Vector2.Distance(firstTouch, secondTouch);

                Vector3 scale3 = new Vector3(map_root.localScale.x, map_root.localScale.y, 1);
                // Each 100 pixels of change in spread adds 1 to scale; e.g. fingers going from 200
                // to 230 apart add 0.3, and the result is then clamped to the range 1 to 2.
                float scale = (twoTouchDistance - lastDistance) / 100;
                Vector3 add = new Vector3(scale, scale, 0);
                map_root.localScale = scale3 + add;
                map_root.localScale = new Vector3(Mathf.Clamp(map_root.localScale.x, 1, 2),
                                                                Mathf.Clamp(map_root.localScale.y, 1, 2),
                                                                1);
                lastDistance = twoTouchDistance;
            }

            // Lifting the second finger ends the pinch; a fresh Began on that touch is needed to
            // resume zooming.
            if (Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                isTwoTouch = false;
                firstTouch = Vector3.zero;
                secondTouch = Vector3.zero;
            }          
        }
    }

    void UpdateEditorControl()
    {
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // Each held arrow key moves by speed per frame and re-applies the same pan limits as
            // touch panning.
            transform.Translate(Vector3.right * speed);
            LimitToRectangle();
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.Translate(Vector3.right * -speed);
            LimitToRectangle();
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            transform.Translate(Vector3.up * speed);
            LimitToRectangle();
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            transform.Translate(Vector3.up * -speed);
            LimitToRectangle();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            Vector3 scale3 = new Vector3(map_root.localScale.x, map_root.localScale.y, 1);
            // Each W press grows both axes by 0.2 up to 2; S shrinks them by 0.2 down to 1.
            map_root.localScale = scale3 + new Vector3(0.2f, 0.2f, 1);
            map_root.localScale = new Vector3(Mathf.Clamp(map_root.localScale.x, 1, 2), Mathf.Clamp(map_root.localScale.y, 1, 2), 1);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            Vector3 scale3 = new Vector3(map_root.localScale.x, map_root.localScale.y, 1);
            map_root.localScale = scale3 + new Vector3(-0.2f, -0.2f, 1);
            map_root.localScale = new Vector3(Mathf.Clamp(map_root.localScale.x, 1, 2), Mathf.Clamp(map_root.localScale.y, 1, 2), 1);
        }
    }

    // 将地图限制为矩形。
    private void LimitToRectangle()
    {
        transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -447 * Mathf.Abs((1 - map_root.localScale.x)), 447 * Mathf.Abs((1 - map_root.localScale.x))),
                        Mathf.Clamp(transform.localPosition.y, -375 * Mathf.Abs((1 - map_root.localScale.y)), 375 * Mathf.Abs((1 - map_root.localScale.y))),
                        transform.localPosition.z);
    }


    public void ResetMap()
    {
        // This resets map_root, not the transform that the pan code moves, unless the two are the
        // same object.
        map_root.localScale = Vector3.one;
        map_root.localPosition = Vector3.zero;
    }



}
