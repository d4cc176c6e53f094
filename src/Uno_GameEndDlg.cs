/*
 * Shows the game-end text and reloads the "Uno" scene when restart is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Uno_GameEndDlg : MonoBehaviour
{
    [SerializeField]
    Text content;

    public void OnClick_Restart()
    {
        SceneManager.LoadScene("Uno");
    }
    public void Refresh(string str)
    {
        content.text = str;
    }
}
