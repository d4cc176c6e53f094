/*
 * Shows a reusable confirmation dialog loaded from Resources. Its Type picks one of three label
 * and button layouts, and it can show an optional toggle. Confirm passes the stored locked flag to
 * the callback without closing the dialog; Cancel destroys it. The toggle saves or removes today's
 * day of the month under a PlayerPrefs key.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameOverConfirmDlg : MonoBehaviour
{
    [SerializeField] Button buttonCancel;
    [SerializeField] Button buttonConfirm;
    [SerializeField] Button buttonLook;
    [SerializeField] Button buttonGo;
    [SerializeField] Button buttonNotRecharge;
    [SerializeField] Button buttonRecharge;
    [SerializeField] Image imageDiamond;
    [SerializeField] Text contentFitter;
    [SerializeField] Text content;
    [SerializeField] Toggle toggle;

    public Action<bool> confirmAction;
    /// <summary>
    /// Passed unchanged to confirmAction when Confirm is pressed. It is set from the locked
    /// argument of CreatConfirmDlg.
    /// </summary>
    public bool llocked;

    public enum Type
    {
        confirm,
        Recommend,
        Recharge,
    }

    /// <summary>
    /// Does not close the dialog; the callback's owner can close it with DestroyObj.
    /// </summary>
    public void OnClick_Confirm()
    {
        if (confirmAction != null)
            confirmAction(llocked);
    }

    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    public void OnClick_Toggle()
    {
        if (toggle.isOn)
        {
            // Stores only the day of the month (1–31), not a full date.
            PlayerPrefs.SetInt("ReGameService", System.DateTime.Now.Day);
        }
        else if (PlayerPrefs.HasKey("ReGameService"))
            PlayerPrefs.DeleteKey("ReGameService");
    }

    /// <summary>
    /// type decides which label and which button pair are made active. showToggle shows the toggle
    /// in the off state.
    /// </summary>
    internal static GameObject CreatConfirmDlg(Transform parent, string label, Type type, Action<bool> callback, bool showToggle = false, bool locked = true)
    {
        GameObject confirmDlg = Instantiate(Resources.Load("Prefabs/UI/GameOverConfirmDlg") as GameObject);
        confirmDlg.name = "GameOverConfirmDlg";
        confirmDlg.transform.SetParent(parent, false);
        GameOverConfirmDlg GameOverConfirmDlg = confirmDlg.GetComponent<GameOverConfirmDlg>();
        GameOverConfirmDlg.confirmAction = callback;
        GameOverConfirmDlg.llocked = locked;
        switch (type)
        {
            case Type.confirm:
                GameOverConfirmDlg.contentFitter.text = label;
                GameOverConfirmDlg.contentFitter.gameObject.SetActive(true);
                GameOverConfirmDlg.buttonCancel.gameObject.SetActive(true);
                GameOverConfirmDlg.buttonConfirm.gameObject.SetActive(true);
                GameOverConfirmDlg.imageDiamond.gameObject.SetActive(true);
                break;
            case Type.Recommend:
                GameOverConfirmDlg.content.text = label;
                GameOverConfirmDlg.content.gameObject.SetActive(true);
                GameOverConfirmDlg.buttonLook.gameObject.SetActive(true);
                GameOverConfirmDlg.buttonGo.gameObject.SetActive(true);
                break;
            case Type.Recharge:
                GameOverConfirmDlg.contentFitter.text = label;
                GameOverConfirmDlg.contentFitter.gameObject.SetActive(true);
                GameOverConfirmDlg.buttonNotRecharge.gameObject.SetActive(true);
                GameOverConfirmDlg.buttonRecharge.gameObject.SetActive(true);
                break;
        }
       
        if (showToggle)
        {
            GameOverConfirmDlg.toggle.isOn = false;
            GameOverConfirmDlg.toggle.gameObject.SetActive(true);
        }
        confirmDlg.transform.SetParent(parent, false);

        return confirmDlg;
    }

    private void OnDestroy()
    {
        Debug.Log("destroy gameoverdlg");
    }

    internal void DestroyObj()
    {
        Destroy(gameObject);
    }
}
