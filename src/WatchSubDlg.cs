/*
 * Shows up to five spectator name slots from giftObject, filled in list order by ShowLookerData;
 * closing hides every slot and the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WatchSubDlg : MonoBehaviour
{
    public GameObject[] giftObject;

    void InitView()
    {
        foreach(GameObject gameObject in giftObject)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        InitView();
        transform.gameObject.SetActive(false);
    }

    public void ShowLookerData(List<RoomLookerData> lookerList)
    {
        //更新观看者的访问足迹
        if(lookerList == null || lookerList.Count <= 0)
        {
            return;
        }

        // Stops at five entries or at the list's end, whichever comes first; a 7-entry list fills
        // slots 0 to 4 only.
        for(int i = 0;( i < lookerList.Count ) && ( i<5 ); i++)
        {
            giftObject[i].SetActive(true);
            giftObject[i].transform.Find("Text").GetComponent<Text>().text = lookerList[i].nickname;
        }
    }
    
}
