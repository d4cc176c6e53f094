/*
 * Uses the same half-second long-press scheme to show one stage function of a tribe card, hiding
 * the panel again on release. After the hold fires, SetContent writes the stage label, condition
 * and effect into transFunction's Text child, and Update then activates the panel. The tribe card
 * comes from the player panel's player data when panelPlayer is set. Otherwise it comes from the
 * game's tribe-card selection panel at panelSelectTribeCardIndex. functionIndex picks both the
 * stage label and the entry read from the card's functionList.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Wonder_DescriptionFunction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 长按时间阈值
    /// </summary>
    const float durationTime = 0.5f;

    /// <summary>
    /// Tribecard描述面板
    /// </summary>
    public Transform transFunction;

    /// <summary>
    /// isSelectPanel中的Panelplayer
    /// </summary>
    public Wonder_PanelPlayer panelPlayer;

    /// <summary>
    /// 选卡面板中cards的序号
    /// </summary>
    public int panelSelectTribeCardIndex;

    /// <summary>
    /// 1阶 2阶 3阶 4阶
    /// </summary>
    public int functionIndex;

    #region 长按功能
    /// <summary>
    /// 是否按下
    /// </summary>
    bool isPointerDown;

    /// <summary>
    /// 是否已触发长按
    /// </summary>
    bool longPressTriggered;

    /// <summary>
    /// Time.time when the current press began; Update fires once the hold exceeds durationTime.
    /// </summary>
    float pressDownTime;
    void Update()
    {
        if (isPointerDown && !longPressTriggered)
        {
            if (Time.time - pressDownTime > durationTime)
            {
                //判定为长按
                longPressTriggered = true;
                if (longPressTriggered)
                {
                    //长按数据
                    SetContent();
                    //启动描述面板
                    transFunction.gameObject.SetActive(true);
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log(" ## Wonder_FunctionDescription OnPointerDown ##");
        pressDownTime = Time.time;
        // A press arriving while a long press is still flagged only restarts the timestamp and
        // does not arm a new hold.
        if (longPressTriggered)
        {
            return;
        }

        isPointerDown = true;
        longPressTriggered = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log(" ## Wonder_FunctionDescription OnPointerUp ##");
        isPointerDown = false;
        if (longPressTriggered)//长按关闭卡牌详细解释
        {
            transFunction.gameObject.SetActive(false);
            longPressTriggered = false;
        }
    }

    #endregion
    public void SetContent()
    {
        Wonder_TribeCard_Data cardData = null;
        // The player panel takes priority; the selection-panel index is used only when no player
        // panel is assigned.
        if (panelPlayer != null)
        {
            Wonder_PlayerData playerData = panelPlayer.GetPlayerData();
            cardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(playerData.tribeCardID);
        }
        else
        {
            // Requires Wonder_Game.Instance() to expose a panelSelectTribeCard that can resolve
            // panelSelectTribeCardIndex to a card id.
            int cardId = Wonder_Game.Instance().panelSelectTribeCard.GetTribeCardID(panelSelectTribeCardIndex);
            cardData = Wonder_TribeCardHelper.Instance().GetCardDataByID(cardId);
        }
        string des = "";

        des += GetFunctionNum();

        // functionIndex must be below the card's function count; card 101 parses to three
        // functions, so index 3 would throw there, while card 102 has four.
        des += "\n条件：" + cardData.functionList[functionIndex].functionNeed;

        des += "\n效果：" + cardData.functionList[functionIndex].functionEffect;

        transFunction.Find("Text").GetComponent<Text>().text = des;
    }

    public string GetFunctionNum()
    {
        // Indexes 0 to 3 map to the four stage labels; any other value yields an empty string, so
        // the text then starts directly with the condition line.
        switch (functionIndex)
        {
            case 0:
                return "一级部落";
            case 1:
                return "二级部落";
            case 2:
                return "三级部落";
            case 3:
                return "四级部落";
            default:
                return "";
        }
    }
}
