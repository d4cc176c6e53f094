/*
 * Turns a mouse release on a flag border into a flag placed on the parent tile, after click and
 * tutorial checks, then shows the bottom dialog's buttons outside tutorial mode.
 */
using UnityEngine;
using UnityEngine.UI;


public class CCS_FlagBorderController : MonoBehaviour {
    public CCS_FlagData flagData;

    private void OnMouseUp()
    {
        if (! (CCS_Data.Instance().netControllClickable))
        {
            return;
        }

        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            GameObject Tutorial = GameObject.Find("/Canvas/Tutorial");
            // In tutorial mode the click goes on only if GoNextStep(7) returns true; a missing
            // Tutorial object lets it through.
            if (Tutorial != null && !Tutorial.GetComponent<CCS_Tutorial>().GoNextStep(7))
            {
                return;
            }
        }

        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_flag);
        gameObject.GetComponentInParent<CCS_TileController>().PlaceFlag(transform);

        if (GameObject.Find("Canvas"))
        {
            CCS_GameBottomDlg gameBottomDlg = GameObject.Find("Canvas/GameBottom").GetComponent<CCS_GameBottomDlg>();
            if (CCS_Data.runMode != RunMode.Tutorial)
                gameBottomDlg.SetBtnsVisible(true,1);
        }
    }
}
