/*
 * Confirmation dialog for changing the avatar. It shows the diamond cost, which is zero for VIP
 * users, and on confirm uploads the stored texture. The upload reply supplies a URL, which is kept
 * in `newIconurl` and sent in an icon-change request. On success the URL is written to user data
 * and the open panels are refreshed. The main-panel handlers destroy the dialog and the hall
 * handlers only hide it; either way `UpLoadTextureSuccess` must have stored the URL before a
 * success handler runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AvatarChangeDlg : MonoBehaviour
{
	#region 私有变量

	[SerializeField]
	private Button buttonClose;
	[SerializeField]
	private Button buttonGo;
	[SerializeField]
	private Button buttonCancel;

	public Transform diamondCost;
    [HideInInspector]
    public int cost;
    [HideInInspector]
    public Texture2D texture2D;
    private string newIconurl;

    #endregion

    #region MonoBehaviour回调

    /// <summary>
    /// The close and cancel buttons destroy the dialog; the null checks let a prefab leave any of
    /// the buttons out.
    /// </summary>
    void Awake()
	{
		if (buttonClose != null)
		{
			buttonClose.onClick.AddListener(delegate
			{
				Destroy(gameObject);
			});
		}

		if (buttonCancel != null)
		{
			buttonCancel.onClick.AddListener(delegate
			{
				Destroy(gameObject);
			});
		}

		if (buttonGo != null)
		{
			buttonGo.onClick.AddListener(Go_Onclick);
		}
	}

	/// <summary>
	/// Does nothing without a texture. The loading dialog opened here stays up until an upload or
	/// icon-change response handler closes it.
	/// </summary>
	private void Go_Onclick()
	{
		if (texture2D != null)
		{
			byte[] bytes = texture2D.EncodeToPNG();

			// Falls back to JPG if PNG encoding returns null.
			if(bytes == null)
			{
				bytes = texture2D.EncodeToJPG();
			}

			CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
			WWWForm form = new WWWForm();
			form.AddBinaryData("file", bytes);
			WebSendMessage.Instance().SendUpLoadTextureRequest(form, "FileUpload");
		}
    }

    /// <summary>
    /// Upload reply. A null reply, or a missing or empty `url`, closes the loading dialog and asks
    /// the user to retry. Otherwise the loading dialog stays open for the icon-change request.
    /// </summary>
    public void UpLoadTextureSuccess(JsonData data)
    {
        if(data == null)
        {
            CommonFunc.ShowMessage("头像上传失败，请重试", 2, null);
            CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
            return;
        }
        JsonData json = data as JsonData;
        // The key is checked before it is read, so a reply without `url` takes the failure branch.
        if (((IDictionary)json).Contains("url") && !string.IsNullOrEmpty((string)json["url"]))
        {
            newIconurl = (string)json["url"];
            WebSendMessage.Instance().SendModifyIconService((string)json["url"]);
        }
        else
        {
            CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
            CommonFunc.ShowMessage("头像上传失败，请重试", 2, null);
        }
       
    }

    public void UpLoadTextureFailure()
    {

    }

    /// <summary>
    /// Main-panel success: each panel is found by its path under the main panel and refreshed only
    /// if it is present.
    /// </summary>
    public void UpdateAvatarSuccess()
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CommonFunc.ShowMessage("头像设置成功", 2, null);
        NetManager.Instance().userData.iconurl = newIconurl;
        Transform personT = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (personT != null)
        {
            personT.GetComponent<MainUI_PersonalDlg>().RefreshAvatar(newIconurl);
        }
        Transform pkT = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
        if (pkT != null)
        {
            pkT.GetComponent<PKGameDlg>().RefreshPlayerInfo();
        }
        Destroy(gameObject);
    }

    public void UpdateAvatarFailure()
    {

    }

    /// <summary>
    /// Creates the dialog under `transParent` and shows 0 for VIP users or `cost` otherwise; only
    /// the displayed text is set from `cost`.
    /// </summary>
    public static void CreatAvatarChangeDlg(Transform transParent, GameObject prefab, int cost,Texture2D texture2D)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.name = "ConfirmChangeAvatar";
        go.transform.SetParent(transParent, false);
        AvatarChangeDlg avatarChangeDlg = go.GetComponent<AvatarChangeDlg>();
        if (NetManager.Instance().userData.isvip)
        {
            avatarChangeDlg.diamondCost.GetComponent<Text>().text = 0.ToString();
        }
        else
        {
            avatarChangeDlg.diamondCost.GetComponent<Text>().text = cost.ToString();
        }
        avatarChangeDlg.texture2D = texture2D;
    }

    #endregion

    #region 公有方法

    /// <summary>
    /// Hall variants hide the dialog instead of destroying it.
    /// </summary>
    public void OnClick_HallGo()
    {
        Go_Onclick();
    }

    public void OnClick_HallCancel()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_HallClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hall success: refreshes the `Personal` panel under the object named `Canvas`, if both are
    /// found, and then hides the dialog.
    /// </summary>
    public void HallUpdateAvatarSuccess()
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CommonFunc.ShowMessage("头像设置成功", 2, null);
        NetManager.Instance().userData.iconurl = newIconurl;
        GameObject canvas = GameObject.Find("Canvas");
        if(canvas != null)
        {
            Transform personT = canvas.transform.Find("Personal");
            if (personT != null)
            {
                personT.GetComponent<PersonalDlg>().RefreshAvatar(newIconurl);
            }
        }
        gameObject.SetActive(false);
    }

    #endregion
}
