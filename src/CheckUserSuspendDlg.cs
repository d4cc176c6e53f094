/*
 * Counts down on an inactivity warning, showing the seconds left, and after 10 seconds resets
 * competition data, leaves the room and loads the Login scene; cancelling reports activity and
 * destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CheckUserSuspendDlg : MonoBehaviour
{
    [SerializeField]
    private Text content;

    private const int totalTime = 10;
    private float fTime = 0f;
    private int curTime = 0;

    private void Update()
    {
        fTime = fTime + Time.deltaTime;
        // The text changes once per whole second: at fTime 3.2, curTime becomes 3 and 7 seconds
        // are shown.
        if (curTime < (int)fTime)
        {
            curTime = (int)fTime;
            if (curTime >= totalTime)
            {
                NetManager.Instance().userData.ResetCompetitionData();
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Login");
                return;
            }
            content.text = string.Format("监测到你在3分钟内没有任何操作，{0}秒后将退出游戏及房间", totalTime - curTime);
        }
    }

    public void OnClick_CancelQuit()
    {
        WebSendMessage.Instance().CheckUserSuspended();
        Destroy(this.gameObject);
    }
}
