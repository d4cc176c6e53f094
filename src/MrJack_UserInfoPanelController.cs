/*
 * Popup that shows a player's profile, along with play counts and win rates for each role, taken
 * from a UserModel. The first read of Instance adds the UserInfoPanel prefab to the popup layer,
 * shows that layer and caches the controller. The close button destroys the panel and hides the
 * layer. ShowUserInfoPanel fills every text field and does nothing for a null model.
 */
using UnityEngine;
using UnityEngine.UI;

public class MrJack_UserInfoPanelController : MonoBehaviour
{

    /// <summary>
    /// 单例锁
    /// </summary>
    public static readonly object _lockHelper = new object(); 

    /// <summary>
    /// 静态对象
    /// </summary>
    public static MrJack_UserInfoPanelController _instance;

    public Image _userHeadIconImage;
    public Text _userNameTxt;
    public Text _userLevelTxt;
    public Text _accountTxt;
    public Text _experienceTxt;

    public Text _totalPlayTxt;

    public Text _jackPlayTxt;
    public Text _jackRateTxt;

    public Text _detectivePlayTxt;
    public Text _detectiveRateTxt;

    public Button _closeBtn;

    /// <summary>
    /// 获取对象
    /// </summary>
    public static MrJack_UserInfoPanelController Instance
    {

        get
        {
            // Once the panel is destroyed, Unity's overloaded == makes _instance compare equal to
            // null, so the next read builds a new panel.
            if (_instance == null)
            {

                lock (_lockHelper)
                {

                    if (_instance == null)
                    {

                        GameObject match = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UserInfoPanel", 10);
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        _instance = match.GetComponent<MrJack_UserInfoPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

	void Start () {
        InitUI();
	}

    void InitUI()
    {


        // Close plays the click sound, destroys this panel, then hides the whole popup layer
        // without checking for other children in it.
        _closeBtn.onClick.AddListener(delegate () {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            Destroy(this.gameObject);
            MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        });
    }

    public void ShowUserInfoPanel(UserModel userModel)
    {
        if(userModel != null)
        {
            _userNameTxt.text = userModel.nickname;
            _userLevelTxt.text = "LV." + userModel.level;
            _accountTxt.text = userModel.userid + "";
            _experienceTxt.text = userModel.exp + "";

            _totalPlayTxt.text = (userModel.win_game_jack + userModel.lose_game_jack + userModel.win_game_police + userModel.lose_game_police) + "";

            _jackPlayTxt.text = (userModel.win_game_jack + userModel.lose_game_jack) + "";
            // The guard avoids dividing by zero for a role never played. The rate uses integer
            // division and truncates: 2 wins in 3 games gives 200 / 3 = 66%.
            if(userModel.win_game_jack != 0 || userModel.lose_game_jack != 0)
            {
                _jackRateTxt.text = ((userModel.win_game_jack * 100) / (userModel.win_game_jack + userModel.lose_game_jack)) + "%";
            }
            else
            {
                _jackRateTxt.text = "0%";
            }

            _detectivePlayTxt.text = (userModel.win_game_police + userModel.lose_game_police) + "";
            // Same truncating percentage and zero guard as the Jack rate, using the police win and
            // loss counts.
            if(userModel.win_game_police != 0 || userModel.lose_game_police != 0)
            {
                _detectiveRateTxt.text = ((userModel.win_game_police * 100) / (userModel.win_game_police + userModel.lose_game_police)) + "%";
            }
            else
            {
                _detectiveRateTxt.text = "0%";
            }
        }
    }

	void Update () {
		
	}
}
