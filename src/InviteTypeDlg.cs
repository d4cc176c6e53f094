using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component with no state or runtime behaviour.
/// </summary>
public class InviteTypeDlg : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
