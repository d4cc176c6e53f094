/*
 * Confirmation dialog that on start hands its confirm handler to the network status check; confirm
 * and cancel both end by destroying the dialog.
 */
using UnityEngine;

public class EnsureDlg : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
       GetComponent<CheckNetStatus>().Check(EnsureDlgConfirmClick);
    }

    public void EnsureDlgCancelClick()
    {
        GameObject.Destroy(gameObject);
    }

    void EnsureDlgConfirmClick()
    {
       NetManager.Instance().CheckLoudspeakerClient();
       NetManager.Instance().CheckClient();
       GameObject.Destroy(gameObject);
    }
}
