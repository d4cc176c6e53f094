/*
 * Bottom button bar of the game screen. UpdateUI shows the quit button only in Single, Watch,
 * Tutorial and Replay modes, and OnClickedQuit repeats that mode check. ShowBtnSkill sets the
 * skill button's sprite according to the see-and-select type and remembers that type, so a later
 * click opens the selection panel in the same mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Wonder_PanelButtons : MonoBehaviour
{
    public Button btnSkill;
    public Transform transQuit;

    /// <summary>
    /// Written by ShowBtnSkill and read by OnClickButtonSkill.
    /// </summary>
    private Wonder_SeeAndSelectType seeAndSelectType;

    public void UpdateUI()
    {
        bool show = Wonder_Game.Instance().IsRunMode(RunMode.Single, RunMode.Watch, RunMode.Tutorial, RunMode.Replay);
        transQuit.gameObject.SetActive(show);
    }


    public void ShowBtnSkill(Wonder_SeeAndSelectType seeAndSelectType)
    {
        this.seeAndSelectType = seeAndSelectType;
        // Any other type keeps the button's current sprite but still shows it.
        switch (seeAndSelectType)
        {
            case Wonder_SeeAndSelectType.PurpleEraCard:
                btnSkill.transform.GetComponent <Image>().sprite = Wonder_SpriteManager.Instance().btnSkill[2];
                break;
            case Wonder_SeeAndSelectType.AbandonCard:
                btnSkill.transform.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().btnSkill[1];
                break;
        }
        btnSkill.gameObject.SetActive(true);
    }

    public void DismissBtnSkill()
    {
        btnSkill.gameObject.SetActive(false);
    }

    public void OnClickButtonSkill()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        // Both handled types open the selection panel and hide the button. Any other type does
        // nothing and leaves the button visible.
        switch (seeAndSelectType)
        {
            case Wonder_SeeAndSelectType.PurpleEraCard:
                Wonder_Game.Instance().panelSeeAndSelectEraCards.InitToShow(seeAndSelectType);
                DismissBtnSkill();
                break;
            case Wonder_SeeAndSelectType.AbandonCard:
                Wonder_Game.Instance().panelSeeAndSelectEraCards.InitToShow(seeAndSelectType);
                DismissBtnSkill();
                break;
        }
    }

    public void OnClickBtnHelp()
    {
        Wonder_Game.Instance().panelHelp.Show();
    }

    public void OnClickedQuit()
    {
        if (Wonder_Game.Instance().IsRunMode(RunMode.Single, RunMode.Watch, RunMode.Tutorial, RunMode.Replay))
        {
            // The room is left before the Hall scene loads, and the screen is then set back to
            // portrait.
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");

            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }
    }
}
