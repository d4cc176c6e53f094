/*
 * Shows an enlarged copy of a character card while it is long-pressed. Awake adds a
 * long-press/click trigger to this object and registers two listeners that share _largeCard. The
 * long-press listener instantiates the large-card prefab for chessUnitKind under the popup-tip
 * panel and places it beside this card. The end listener destroys that copy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MrJack_CardLongPressScaleTool : MonoBehaviour
{
    /// <summary>
    /// Holds the enlarged copy from the latest long press and stays null until the first one.
    /// </summary>
    private GameObject _largeCard;
    public ChessUnitKind chessUnitKind;

    void Awake()
    {
        //注册长按与单击的事件
        MrJack_LongPressOrClickEventTrigger eventTrigger = this.gameObject.AddComponent<MrJack_LongPressOrClickEventTrigger>();
        //按下事件
        eventTrigger.onLongPress.AddListener(delegate ()
        {
            // Only these eight kinds get a large card, and a long press on any other kind does
            // nothing.
            if (chessUnitKind == ChessUnitKind.Inspector_Lestrade ||
            chessUnitKind == ChessUnitKind.Jeremy_Bert ||
            chessUnitKind == ChessUnitKind.John_H_Watson ||
            chessUnitKind == ChessUnitKind.John_Smith ||
            chessUnitKind == ChessUnitKind.Miss_Stealthy ||
            chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
            chessUnitKind == ChessUnitKind.Sherlock_Holmes ||
            chessUnitKind == ChessUnitKind.Sir_William_Gull)
            {
                GameObject obj = GameObject.Instantiate<GameObject>(MrJack_GameResourcesManager.Instance().GetLargeCardPrefab(chessUnitKind.ToString()));
                obj.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelPopupTip.transform, false);
                _largeCard = obj;
                // Matching world positions first makes the localPosition read next equal to the
                // small card's centre in the popup panel's space.
                _largeCard.transform.position = this.transform.position;
                //计算在场景中，卡牌缩小的图片应该放大的pos值
                Vector2 sizeC = _largeCard.GetComponent<RectTransform>().rect.size;
                Vector3 sizeG = this.transform.GetComponent<RectTransform>().rect.size;
                //如果大卡牌面板在小卡牌在右边
                if (_largeCard.transform.localPosition.x < Mathf.Epsilon)
                {
                    _largeCard.transform.localPosition = new Vector3(_largeCard.transform.localPosition.x +Mathf.Abs(sizeC.x/2)+Mathf.Abs(sizeG.x/2), _largeCard.transform.localPosition.y, 0);
                }
                else
                {
                    _largeCard.transform.localPosition = new Vector3(_largeCard.transform.localPosition.x - Mathf.Abs(sizeC.x / 2) - Mathf.Abs(sizeG.x / 2), _largeCard.transform.localPosition.y, 0);
                }
                //保证大图不超出屏幕边缘
                float limitY = 165f;
                // Y is clamped to ±165, so 300 becomes 165 and -200 becomes -165, and every
                // reposition here also resets Z to 0.
                if (Mathf.Abs(_largeCard.transform.localPosition.y) > limitY)
                {
                    if (_largeCard.transform.localPosition.y > 0)
                    {
                        _largeCard.transform.localPosition = new Vector3(_largeCard.transform.localPosition.x, limitY, 0);
                    }
                    else
                    {
                        _largeCard.transform.localPosition = new Vector3(_largeCard.transform.localPosition.x, -limitY, 0);
                    }
                }
            }
        });
        //抬起事件
        eventTrigger.onLongPressEnd.AddListener(delegate ()
        {
            if (_largeCard != null)
            {
                Destroy(_largeCard);
            }
        });
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
