/*
 * Builds a modal confirm dialog. CreateWithContentAndAction replaces any existing PanelConfirm
 * under the Canvas with a new instance of the given prefab, sets its text from the ConfirmType and
 * stores the callbacks. Either button runs its callback, if there is one, and then destroys the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ConfirmType {
    Surrender,
    Exit,
}
public class LLConfirmController : MonoBehaviour {

    public delegate void ConfirmAction();
    public event ConfirmAction ConfirmCallback;
    public delegate void CancelAction();
    public event CancelAction CancelCallback;

    [SerializeField()]
    private Text textLabel;

    public void OnClick_Confirm()
    {
        if (ConfirmCallback != null) {
            ConfirmCallback();
        }
        Destroy(this.gameObject);
    }
    
    public void OnClick_Cancel()
    {
        if (CancelCallback != null)
        {
            CancelCallback();
        }
        Destroy(this.gameObject);
    }
    /// <summary>
    /// 显示确认框
    /// </summary>
    /// <param name="type"></param>
    public static void CreateWithContentAndAction(ConfirmType type, GameObject prefab, ConfirmAction confirmCallBack, CancelAction cancelCallback = null)
    {
        GameObject canvas = GameObject.Find("Canvas");
        // With no Canvas, no dialog appears and neither callback runs.
        if (canvas == null)
        {
            return;
        }
        Transform confirmPanel = canvas.transform.Find("PanelConfirm");
        if (confirmPanel != null)
        {
            GameObject.Destroy(confirmPanel.gameObject);
        }

        GameObject confimPanel = Instantiate(prefab);
        confimPanel.name = "PanelConfirm";
        // Any type other than Surrender, including Exit, gets the exit text.
        string content = "";
        //根据类型设置文本
        if (type == ConfirmType.Surrender)
        {
            content = "确定要认输吗？";
        }
        else {

            content = "确定要退出吗？";
        }

        confimPanel.GetComponent<LLConfirmController>().textLabel.text = content;
        // Plain assignment on the fresh instance means only the given callbacks run.
        confimPanel.GetComponent<LLConfirmController>().ConfirmCallback = confirmCallBack;
        confimPanel.GetComponent<LLConfirmController>().CancelCallback = cancelCallback;
        // Passing false keeps the prefab's local layout under the Canvas. Sorting order 23 and the
        // added raycaster let the dialog draw above the compare panel's order 20 and receive
        // clicks.
        confimPanel.transform.SetParent(canvas.transform, false);
        Canvas c = LLGame.GetLLGameScript().AddLayer(confimPanel.transform);
        LLGame.GetLLGameScript().AddGraphicRaycaster(confimPanel.transform);
        c.sortingOrder = 23;

        
    }

}
