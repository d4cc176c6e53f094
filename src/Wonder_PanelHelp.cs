/*
 * Help menu that opens the rules or all-cards panel and hides itself; Close just hides it.
 */
using UnityEngine;

public class Wonder_PanelHelp : MonoBehaviour
{
    /// <summary>
    /// The target panel is shown before this one hides.
    /// </summary>
    public void OnClickedGameRule()
    {
        Wonder_Game.Instance().panelGameRule.Show();
        Dismiss();
    }

    public void OnClickedAllCards()
    {
        Wonder_Game.Instance().panelSeeAllCards.Show();
        Dismiss();
    }

    public void OnClickedClose()
    {
        Dismiss();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
