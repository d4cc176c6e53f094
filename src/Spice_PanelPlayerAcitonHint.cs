/*
 * Shows a one-line hint in this panel's Text child, then activates the panel. The hint is either a
 * raw string or a player's name in colored rich text followed by the action text, and Dismiss
 * hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;

// 玩家操作提示面板(例如:某玩家 使用了黄油)
public class Spice_PanelPlayerAcitonHint : MonoBehaviour {
    // ---------------------------------------------------------------
    // 显示提示
    // ---------------------------------------------------------------
    public void Show(string str) {
        Text text = this.transform.Find("Text").GetComponent<Text>();
        text.gameObject.SetActive(true);

        // A null string keeps the previous text but still shows the panel.
        if (str != null) {
            text.text = str;
        }

        this.gameObject.SetActive(true);
    }

    public void ShowAction(string player_name, string actionStr) {
        Text text = this.transform.Find("Text").GetComponent<Text>();
        text.gameObject.SetActive(true);

        if (player_name != null && actionStr != null) {
            text.text = string.Format("<color=#09FFFFFF>{0}</color> " + actionStr, player_name);
        }

        this.gameObject.SetActive(true);
    }

    // ---------------------------------------------------------------
    // 隐藏提示
    // ---------------------------------------------------------------
    public void Dismiss() {
        this.gameObject.SetActive(false);
    }
}
