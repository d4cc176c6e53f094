/*
 * Scrolls a text notice across its parent from right to left. When the scroll ends, it flags the
 * loudspeaker channel matching this object's name as ready and destroys the clone. The system
 * notification is shown by Start only while no notice has yet been shown in the process.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class NotificationAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject goText;

    [HideInInspector]
    public static bool isShowLoudspeaker = false;

    void Start()
    {
        if (!isShowLoudspeaker && !string.IsNullOrEmpty(NetManager.Instance().systemConfigData.notification))
            ShowMsg(NetManager.Instance().systemConfigData.notification, 1f);
    }

    /// <summary>
    /// Returns the tween so callers can control it; timeScale scales its playback speed.
    /// </summary>
    public Tweener ShowMsg(string msg, float timeScale)
    {
        isShowLoudspeaker = true;
        GameObject go = Instantiate(goText, goText.transform.position, goText.transform.rotation, goText.transform.parent) as GameObject;
        go.GetComponent<Text>().text = msg;
        go.SetActive(true);

        float screenWidth = GetComponent<RectTransform>().rect.width;
        float textLength = go.GetComponent<Text>().preferredWidth;

        // The clone moves left by the mask width plus the text width at 60 units a second.
        // Example: width 1000 and text 200 give 1200 units in 20 seconds, or 10 at timeScale 2.
        Tweener tween = go.transform.DOLocalMoveX(goText.transform.localPosition.x - screenWidth - textLength, (textLength + screenWidth) / 60f).SetEase(Ease.Linear).OnComplete(() =>
        {
            NetLoudspeaker netLoudspeaker = NetManager.Instance().netLoudspeaker;
            // Names other than these four set no ready flag.
            switch (transform.name)
            {
                case "MaskEn":
                    netLoudspeaker.EnLouderReady = true;
                    break;

                case "MaskFi":
                    netLoudspeaker.FiLouderReady = true;
                    break;

                case "NotificationHall":
                    netLoudspeaker.HallLouderReady = true;
                    break;

                case "NotificationRoom":
                    netLoudspeaker.RoomLouderReady = true;
                    break;
            }

            Destroy(go);
        });
        tween.timeScale = timeScale;

        return tween;
    }
}
