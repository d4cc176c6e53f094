/*
 * Shows a card's description panel while the pointer is held on it for more than half a second,
 * and hides it again on release. OnPointerDown records the press time and arms the hold. Update
 * checks each frame whether the hold has outlasted the threshold; if so it fills the panel text
 * with the card data and shows the panel. The card is the one whose id sits at toSelectCardIndex
 * in the selection panel's id list. OnPointerUp clears the press and hides the panel only if the
 * long press actually fired.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Wonder_DescriptionCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 长按时间阈值
    /// </summary>
    const float durationTime = 0.5f;

    /// <summary>
    /// eraCard描述面板
    /// </summary>
    public Transform transCardDescription;

    /// <summary>
    /// 选择界面的Eracard挂着的Panelselecteracard
    /// </summary>
    public Wonder_PanelSelectEraCard panelSelectEraCard;

    /// <summary>
    /// 要选的card序号
    /// </summary>
    public int toSelectCardIndex;

    /// <summary>
    /// 是否按下
    /// </summary>
    bool isPointerDown;

    /// <summary>
    /// 是否已触发长按
    /// </summary>
    bool longPressTriggered;

    /// <summary>
    /// Time.time at the start of the current press, compared against durationTime in Update.
    /// </summary>
    float pressDownTime;
    /// <summary>
    /// Fires the long press at most once per hold, because longPressTriggered stays set until
    /// OnPointerUp clears it.
    /// </summary>
    void Update()
    {
        if (isPointerDown && !longPressTriggered)
        {
            // The test is strictly greater-than, so a press at 10.0 fires on the first frame where
            // Time.time exceeds 10.5, and a hold of exactly 0.5 s does not count.
            if (Time.time - pressDownTime > durationTime)
            {
                //判定为长按
                longPressTriggered = true;
                if (longPressTriggered)
                {
                    //长按数据
                    SetContent();
                    //启动描述面板
                    SetCardDescriptionActive(true);
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log(" ## Wonder_DescriptionCard OnPointerDown ##");
        pressDownTime = Time.time;
        // While an earlier long press is still flagged, only the timestamp is refreshed; the press
        // is not re-armed until OnPointerUp resets the flag.
        if (longPressTriggered)
        {
            return;
        }

        isPointerDown = true;
        longPressTriggered = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log(" ## Wonder_DescriptionCard OnPointerUp ##");
        isPointerDown = false;
        if (longPressTriggered)//长按关闭卡牌详细解释
        {
            SetCardDescriptionActive(false);
            longPressTriggered = false;
        }
    }

    public void SetContent()
    {
        Wonder_EraCard_Data cardData = null;
        if (panelSelectEraCard != null)
        {
            // toSelectCardIndex must be a valid index into toSelectEraCardids, and the id found
            // there must be known to Wonder_EraCardHelper.
            cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(panelSelectEraCard.toSelectEraCardids[toSelectCardIndex]);
            // transCardDescription needs a direct child named "Text" carrying a Text component.
            transCardDescription.Find("Text").GetComponent<Text>().text = GetTextDescription(cardData);
        }
    }

    public string GetTextDescription(Wonder_EraCard_Data cardData)
    {
        // Builds three lines: the card name, then the condition after "条件：", then the effect after
        // "效果：".
        string des = "";
        des += cardData.name;

        des += "\n条件：" + cardData.cardNeed;

        des += "\n效果：" + cardData.cardEffect;

        return des;
    }

    public void SetCardDescriptionActive(bool active)
    {
        // Without a selection panel nothing is shown or hidden, which matches SetContent skipping
        // the text in that case.
        if (panelSelectEraCard != null)
        {
            //在可以选择时才可以进行
            transCardDescription.gameObject.SetActive(active);
        }
    }
}
