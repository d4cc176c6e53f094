/*
 * Builds and runs the main UI root: a stack of named layer panels under a Canvas, onto which other
 * code instantiates UI prefabs by layer and sibling index. A lazily created static instance finds
 * or spawns the "UIMain" hierarchy, and the panel references it needs are filled in Awake before
 * Start adds the game panel for the "MrJack" scene. Start also wires the microphone and speaker
 * buttons to the voice controller, whose boolean results choose each button's sprite. Layer
 * helpers show, hide, fetch or empty panels, and the speaking icons on the map reflect each room
 * member's speak status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MrJack_PanelMainUIController : UIControllerBase
{
	#region  field
	/// <summary>
	/// Scene panels, each resolved by child name in Awake rather than relying on inspector
	/// assignment.
	/// </summary>
	public GameObject PanelBackground;
	public GameObject PanelBottom;
    public GameObject PanelPopupTip;
	public GameObject PanelMask;
    public GameObject PanelCanoperate;
    public GameObject PanelPopupWindow;
    public GameObject PanelTop;
    public GameObject PanelDebug;
    public GameObject PanelToast;

    [Space]
    public Button _speakBtn;
    public Button _louderBtn;
    public Sprite _sprSpeakOff;
    public Sprite _sprSpeakOn;
    public Sprite _sprLouderOn;
    public Sprite _sprLouderOff;

    /// <summary>
    /// Layer keys numbered 1 to 8; the switches below match on names only, and PanelDebug has no
    /// key, so it cannot be reached through these helpers.
    /// </summary>
    public enum UILayer
	{
		L_Background=1,
		L_Bottom=2,
        L_Top=3,
        L_Mask=4,
        L_Canoperate=5,
		L_PopupWindow=6,
        L_PopupTip=7,
        L_Toast=8,
	}

    private static readonly object lockHelper = new object();//创建一个实例的对象锁
    private static MrJack_PanelMainUIController instance;
    #endregion

    #region unity API
    /// <summary>
    /// Each lookup dereferences the Find result, so a missing child throws here; Awake runs before
    /// Start, so InitDefaultPanel can rely on these fields.
    /// </summary>
    void Awake()
    {
		PanelBackground = transform.Find("PanelBackground").gameObject;
		PanelBottom = transform.Find("PanelBottom").gameObject;
		PanelPopupTip = transform.Find("PanelPopupTip").gameObject;
		PanelMask = transform.Find("PanelMask").gameObject;
		PanelCanoperate = transform.Find("PanelCanoperate").gameObject;
        PanelPopupWindow = transform.Find("PanelPopupWindow").gameObject;
        PanelTop = transform.Find("PanelTop").gameObject;
        PanelDebug = transform.Find("PanelDebug").gameObject;
        PanelToast = transform.Find("PanelToast").gameObject;
    }

    /// <summary>
    /// Double-checked lazy singleton: the lock is taken only while no instance is cached, and the
    /// second null test stops two waiting threads from both resolving it.
    /// </summary>
    public static MrJack_PanelMainUIController Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHelper)//进来的时候就不能进来其他线程了。
                {
                    if (instance == null)
                    {
                        GameObject root = GameObject.Find("UIMain");
                        if (root == null)
                        {
                            // Unity appends "(Clone)" to instantiated objects, so this finds a
                            // root that was spawned earlier from the prefab rather than placed in
                            // the scene.
                            root = GameObject.Find("UIMain(Clone)");
                        }
                        if (root == null)
                        {
                            root = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetUIPrefab("UIMain"));
                        }
                        // Whichever root was found, the controller is taken from the fixed child
                        // path, so every variant of the prefab must keep Camera/Canvas/PanelMain.
                        instance = root.transform.Find("Camera/Canvas/PanelMain").GetComponent<MrJack_PanelMainUIController>();
                    }
                }
            }
            return instance;
        }
    }
    void Start()
    {
        // Runs first so the game panel and its reference on the game manager exist before the
        // voice setup below.
        InitDefaultPanel();//初始化各种UI

        //初始化UI相关的逻击
        _speakBtn.onClick.AddListener(OnClick_Speak);
        _louderBtn.onClick.AddListener(OnClick_Louder);

        //-如果是人机房间，则禁言功能不开。
        if (MrJack_GameDefaultManager.Instance.isRobotRoom == true)
        {
            _speakBtn.gameObject.SetActive(false);
            _louderBtn.gameObject.SetActive(false);
        }

        if (GVoiceController.Instance().GetMicStatus())
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOn;
        }
        else
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOff;
        }

        if (GVoiceController.Instance().GetSpeakerStatus())
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOn;
        }
        else
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOff;
        }

        // Registers RefreshSpeakerStatus with the voice controller so speaking icons can be
        // updated from its side.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    void InitDefaultPanel()
    {
        string curSceneName = SceneManager.GetActiveScene().name;
        // Only the "MrJack" scene receives the game panel; any other scene starts with empty
        // layers.
        if (curSceneName == "MrJack")
        {
            // AddChild renames the clone to the prefab name, which is what lets the Find on the
            // next line locate "UIGamePanel" instead of "UIGamePanel(Clone)".
            AddUI(MrJack_PanelMainUIController.UILayer.L_Bottom, "UIGamePanel", 1);//游戏界面
            MrJack_GameDefaultManager.Instance._UIGamePanel = PanelBottom.transform.Find("UIGamePanel").gameObject;
        }
    }

    void OnDestroy()
    {
        // Clearing the static cache makes the next Instance access look up or rebuild the root
        // instead of returning a destroyed object.
        instance = null;
    }
    #endregion

    #region public method
    //Message
    public void ShowUIMsgBox(string msg, float timeDelay)
    {
        CommonFunc.ShowMessage(msg, timeDelay);
    }

    //ShowUIConfirmWindow
    public void ShowUIConfirmWindow(string label, GameObject panel)
    {
        UIConfirmWindowController.Instance.ShowConfirmWindow(label, panel);
    }

    //user Info
    public void ShowUserInfoPanel(UserModel userModel)
    {
        MrJack_UserInfoPanelController.Instance.ShowUserInfoPanel(userModel);
    }

    //角色揭晓
    public void ShowIdentityMsg(string msg, float timeDelay)
    {
        MrJack_ShowIdentityPanelController.Instance.ShowMsg(msg, timeDelay);
    }

    //角色大战面板
    public void ShowVsPanel(JsonData data)
    {
        MrJack_VSPanelController.Instance.ShowVSPanel(data);
    }
    #endregion

    #region Util
    public void ShowGameOptionsPanel()
    {
        // Sibling index 10 orders this panel among existing popup children; later siblings draw on
        // top in a Canvas.
        AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "GameOptionsPanel", 10);
        // The layer may have been hidden by ShowOneUIContainer or HideLayer, so it is reactivated
        // after the panel is added.
        PanelPopupWindow.SetActive(true);
    }

    #region  UIEFFECT
    //只显示一层容器，其他容器关闭(游戏开始显示MrJack时用)
    public void ShowOneUIContainer(UILayer ul)
    {
        // Every layer except PanelDebug is turned off first, so exactly one of them remains
        // visible after the switch.
        PanelBackground.SetActive(false);
        PanelBottom.SetActive(false);
        PanelPopupWindow.SetActive(false);
        PanelPopupTip.SetActive(false);
        PanelTop.SetActive(false);
        PanelMask.SetActive(false);
        PanelCanoperate.SetActive(false);
        PanelToast.SetActive(false);
        switch (ul)
		{
            case UILayer.L_Background:
				PanelBackground.SetActive(true);
				break;
            case UILayer.L_Bottom:
				PanelBottom.SetActive(true);
				break;
            case UILayer.L_PopupWindow:
				PanelPopupWindow.SetActive(true);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(true);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(true);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(true);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(true);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(true);
                break;
        }
        #endregion
    }

    //显示一层容器
    public void ShowLayer(UILayer ul)
	{
		// Only activates the chosen layer; other layers keep their current state.
		switch (ul)
		{
            case UILayer.L_Background:
				PanelBackground.SetActive(true);
				break;
            case UILayer.L_Bottom:
				PanelBottom.SetActive(true);
				break;
            case UILayer.L_PopupWindow:
				PanelPopupWindow.SetActive(true);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(true);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(true);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(true);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(true);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(true);
                break;
        }
    }

    //隐藏一层容器
    public void HideLayer(UILayer ul)
	{
		switch (ul)
		{
            case UILayer.L_Background:
				PanelBackground.SetActive(false);
				break;
            case UILayer.L_Bottom:
				PanelBottom.SetActive(false);
				break;
            case UILayer.L_PopupWindow:
				PanelPopupWindow.SetActive(false);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(false);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(false);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(false);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(false);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(false);
                break;
        }
    }

    //显示所有的层
    public void ShowAllUIContainer()
    {
        // Mask and Canoperate are not touched here, so they keep whatever state they had before.
        PanelBackground.SetActive(true);
        PanelBottom.SetActive(true);
        PanelPopupWindow.SetActive(true);
        PanelPopupTip.SetActive(true);
        PanelTop.SetActive(true);
        PanelToast.SetActive(true);
    }


    //获得某一层容器
    public GameObject GetLayerContainer(UILayer ul)
    {
        // A value outside the named cases returns null, and AddChild then leaves the new object at
        // scene root.
        switch (ul)
        {
            case UILayer.L_Background:
                return PanelBackground;
            case UILayer.L_Bottom:
                return PanelBottom;
            case UILayer.L_PopupWindow:
                return PanelPopupWindow;
            case UILayer.L_PopupTip:
                return PanelPopupTip;
            case UILayer.L_Top:
                return PanelTop;
            case UILayer.L_Mask:
                return PanelMask;
            case UILayer.L_Toast:
                return PanelToast;
            case UILayer.L_Canoperate:
                return PanelCanoperate;
        }
        return null;
    }


    public GameObject AddUI(UILayer layer, string uiName, int siblingIndex)
    {
        // For example, AddUI(L_Bottom, "UIGamePanel", 1) loads the prefab, clones it under
        // PanelBottom and puts it at child index 1.
        GameObject prefab = MrJack_GameResourcesManager.Instance().GetUIPrefab(uiName);
        prefab = AddChild(GetLayerContainer(layer), prefab, siblingIndex);
        return prefab;
    }


    public GameObject AddChild(GameObject parent, GameObject prefab, int siblingIndex)
    {
        // The clone is returned even when parent is null, in which case none of the placement
        // below is applied.
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        if (null != go && null != parent)
        {
            Transform t = go.transform;
            // Passing false keeps the prefab's local layout values instead of preserving world
            // position, which RectTransforms under a Canvas need.
            t.SetParent(parent.transform, false);
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            // Copying the parent's render layer keeps the clone visible to the camera that draws
            // this Canvas.
            go.layer = parent.layer;
            t.SetSiblingIndex(siblingIndex);
            // Dropping the "(Clone)" suffix keeps children findable by their prefab name.
            t.name = prefab.name;
        }
        return go;
    }


    public void CleanAllUI()
    {
        // Unity defers Destroy to the end of the frame, so removing children while enumerating
        // them does not skip any; Mask, Canoperate and Debug children are kept.
        foreach (Transform t in PanelBackground.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
        foreach (Transform t in PanelBottom.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
        foreach (Transform t in PanelPopupWindow.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
        foreach (Transform t in PanelPopupTip.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
        foreach (Transform t in PanelTop.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
        foreach (Transform t in PanelToast.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
    }
    #endregion

    #region button event

    void OnClick_Speak()
    {
        // Repeats the robot room check because the button can be triggered even though Start hides
        // it.
        if (MrJack_GameDefaultManager.Instance.isRobotRoom == true)
        {
            CommonFunc.ShowMessage("人机对战不能发言");
            return;
        }

        // SwitchMic toggles the microphone and its returned bool picks the sprite, e.g. true shows
        // _sprSpeakOn.
        if (GVoiceController.Instance().SwitchMic())
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOn;
        }
        else
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOff;
        }
    }

    public void OnClick_Louder()
    {
        // Same pattern as the mic: the bool returned by SwitchSpeaker decides which speaker sprite
        // is shown.
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOn;
        }
        else
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOff;
        }
    }

    public void RefreshSpeakerStatus()
    {
        // Members other than the local user drive the left icon and the local user drives the
        // right; with several other members the last one in the list decides the left icon.
        // Example: [local speaking, other silent] gives right on, left off.
        List<RoomMemberData> tmpList = NetManager.Instance().userData.roomMemberDataList;
        Transform tmpLeft = MrJack_GameDefaultManager.Instance._mapScript._leftSpeak;
        Transform tmpRight = MrJack_GameDefaultManager.Instance._mapScript._rightSpeak;
        
        foreach (RoomMemberData oneData in tmpList)
        {
            if (oneData.userid != NetManager.Instance().userData.userid)
            {
                // Comparing with activeSelf first avoids calling SetActive when the icon already
                // matches.
                if (oneData.speakStatus != tmpLeft.gameObject.activeSelf)
                {
                    tmpLeft.gameObject.SetActive(oneData.speakStatus);
                }
            }
            else
            {
                if (oneData.speakStatus != tmpRight.gameObject.activeSelf)
                {
                    tmpRight.gameObject.SetActive(oneData.speakStatus);
                }
            }
        }
    }
    //改变话筒显隐状态
    void SetPlayIconVisible(int userid, bool status)
    {
        Transform tmpLeft = MrJack_GameDefaultManager.Instance._mapScript._leftSpeak;
        Transform tmpRight = MrJack_GameDefaultManager.Instance._mapScript._rightSpeak;
        //停止播放
        if (userid == -1 )
        {
            tmpLeft.gameObject.SetActive(false);
            tmpRight.gameObject.SetActive(false);
            return;
        }
        //播放状态转换
        if (userid == NetManager.Instance().userData.userid)
        {
            tmpRight.gameObject.SetActive(status);
            tmpLeft.gameObject.SetActive(false);
        }
        else
        {
            tmpLeft.gameObject.SetActive(status);
            tmpRight.gameObject.SetActive(false);
        }


    }

    public void OnClick_Chat()
    {
        // Opens the chat dialog under the parent path that CommonFunc reports for the current
        // scene.
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }

    #endregion
}
