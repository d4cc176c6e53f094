/*
 * Two behaviours that move a transform back and forth along local y or x at 60 units per second.
 * Each reverses direction once the accumulated offset passes ±20, so the object swings about 40
 * units around its start position.
 */
using UnityEngine;

public class UpDownAnimation : MonoBehaviour
{
    private int speed = 60;
    private bool up = false;
    private float addition = 0;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 temp = transform.localPosition;
        if (up)
        {
            addition += Time.deltaTime * speed;
            temp.y += Time.deltaTime * speed;
        }
        else
        {
            addition -= Time.deltaTime * speed;
            temp.y -= Time.deltaTime * speed;
        }
        // Movement starts in the negative direction, so the first turn comes near -20. The offset
        // can pass ±20 by up to one frame's step before reversing.
        if (addition > 20)
            up = false;
        if (addition < -20)
            up = true;
        transform.localPosition = temp;
    }
}
public class LeftRightAnimation : MonoBehaviour
{
    private int speed = 60;
    private bool left = false;
    private float addition = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 temp = transform.localPosition;
        if (left)
        {
            addition += Time.deltaTime * speed;
            temp.x += Time.deltaTime * speed;
        }
        else
        {
            addition -= Time.deltaTime * speed;
            temp.x -= Time.deltaTime * speed;
        }
        if (addition > 20)
            left = false;
        if (addition < -20)
            left = true;
        transform.localPosition = temp;
    }
}
