using UnityEngine;

/// <summary>
/// The players' list with two tabs: friends and recently online players. The tab numbers are
/// those of InviteSubDlg's userType (1 friends, 2 recent players), read by InvitePlayerItemUI.
/// </summary>
public class LookInfoDlg : MonoBehaviour
{
    public enum tabEnum
    {
        friend = 1,
        recentUser = 2,
    }
}
