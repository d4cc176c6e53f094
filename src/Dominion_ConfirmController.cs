using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The confirm panel: made from its prefab under the scene's Canvas, it shows the question for its
/// ConfirmType (LoveLetter's: Surrender or Exit); "ButtonConfirm" runs the action and closes it, "ButtonCancel" only closes it.
/// </summary>
public class Dominion_ConfirmController : MonoBehaviour
{
    private Action confirmAction;

    public static Dominion_ConfirmController CreateWithContentAndAction(ConfirmType type, GameObject prefab, Action action)
    {
        GameObject panel = Instantiate(prefab);
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            panel.transform.SetParent(canvas.transform, false);
        }
        Dominion_ConfirmController controller = panel.GetComponent<Dominion_ConfirmController>();
        controller.confirmAction = action;
        controller.transform.Find("Text").GetComponent<Text>().text =
            type == ConfirmType.Surrender ? "确定要认输吗？" : "确定要退出吗？";
        controller.transform.Find("ButtonConfirm").GetComponent<Button>().onClick.AddListener(controller.OnClick_Confirm);
        controller.transform.Find("ButtonCancel").GetComponent<Button>().onClick.AddListener(controller.OnClick_Cancel);
        return controller;
    }

    public void OnClick_Confirm()
    {
        Action action = confirmAction;
        confirmAction = null;
        Destroy(gameObject);
        if (action != null)
        {
            action();
        }
    }

    public void OnClick_Cancel()
    {
        confirmAction = null;
        Destroy(gameObject);
    }
}
