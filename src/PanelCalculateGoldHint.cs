/*
 * Shows the hint panel with the given text; an empty string keeps the previous text. Dismiss hides
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCalculateGoldHint : MonoBehaviour
{
    public Text textHint;

    public void Show(string txtHint)
    {
        if (txtHint.Length > 0)
        {
            textHint.text = txtHint;
        }

        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
