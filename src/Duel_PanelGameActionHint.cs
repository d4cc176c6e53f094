/*
 * Shows a text hint in its "Text" child; a null or empty message leaves the panel as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelGameActionHint : MonoBehaviour {
    public void Show(string msg) {
        if (msg == null || msg.Length <= 0) {
            return;
        }
        transform.Find("Text").GetComponent<Text>().text = msg;
        gameObject.SetActive(true);
    }

    public void Dismiss() {
        gameObject.SetActive(false);
    }
}
