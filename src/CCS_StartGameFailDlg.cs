/*
 * Loads the Hall scene when the confirm button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CCS_StartGameFailDlg : MonoBehaviour
{

    public void Onclick_Confirm()
    {
        SceneManager.LoadScene("Hall");
    }
}
