using UnityEngine;

/// <summary>
/// The light effect that joins two points on the table (a player's head icon and the ball box,
/// a score counter or itself). The game sets start and target; each frame the chain sits midway
/// between them, turned along the line and stretched to its length.
/// </summary>
public class LightChainControl : MonoBehaviour
{
    public Transform start;
    public Transform target;

    void Update()
    {
        if (start == null || target == null)
            return;
        Vector3 from = start.position, to = target.position;
        transform.position = (from + to) / 2;
        Vector3 line = to - from;
        transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(line.y, line.x) * Mathf.Rad2Deg);
        RectTransform rect = transform as RectTransform;
        if (rect != null)
            rect.sizeDelta = new Vector2(line.magnitude, rect.sizeDelta.y);
    }
}
