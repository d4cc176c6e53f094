/*
 * Drives a loading spinner that rotates an image and hides itself after 30 seconds without a
 * reset. It remembers which request type opened it, so only a close with the same type hides it
 * early.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LoadingDlg : MonoBehaviour
{
    public Image loadingImage;
    
    public enum ShowType
    {
        eJoinRoom = 1,
        eNone,
    }

    private ShowType curShowType = ShowType.eNone;
    private RectTransform rectTran;
    private float loadingWaitTime;
    private int i;
    private int rotateSpeed = 5;

    // Use this for initialization
    void Start ()
    {
        rectTran = loadingImage.GetComponent<RectTransform>(); ;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Counts seconds since the last reset in ShowLoadingDlg.
        loadingWaitTime += Time.deltaTime;
        if (loadingWaitTime > 30f)
        {
            CloseDlg();
            return;
        }
        
        // i counts frames; rotating 30 degrees every fifth frame gives 12 steps a second at 60
        // frames per second.
        i++;
        if (i % rotateSpeed == 0)
            rectTran.Rotate(Vector3.forward, 30);
    }

    public void ShowLoadingDlg(ShowType showType)
    {
        if (showType != ShowType.eNone)
        {
            curShowType = showType;
        }

        if (GameObject.Find("Canvas").transform.Find("LoadingDlg") != null)
        {
            loadingWaitTime = 0;
        }
    }

    public void CloseLoadingDlg(ShowType showType)
    {
        // A close for a different request type is ignored, so one caller cannot hide another's
        // spinner.
        if (curShowType != showType)
            return;

        CloseDlg();
    }

    private void CloseDlg()
    {
        curShowType = ShowType.eNone;
        gameObject.SetActive(false);
    }
}
