using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One seat: its head, name, score and countdown, and the objects of its park (maps, map cells,
/// placed cards). The game control keeps the park's resting and start layout here.
/// </summary>
public class BearsPark_PlayerControl : MonoBehaviour
{
    [HideInInspector]
    public BearsPark_PlayerBean bean = new BearsPark_PlayerBean();

    public Image headIconImage;
    public Text nicknameLabel;
    public Text scoreLabel;
    public Text timeLabel;
    public Image seatNum;
    public GameObject vip;
    public GameObject offLineFlag;
    public GameObject speakIcon;
    public GameObject turnFlag;
    public GameObject flag_cover;
    /// <summary>Where the seat's park sits on the screen when it is not the one watched.</summary>
    public Transform transform_map;

    [HideInInspector]
    public List<BearsPark_MapControl> maps = new List<BearsPark_MapControl>();
    [HideInInspector]
    public List<BearsPark_MapPiceControl> mapPiceControls = new List<BearsPark_MapPiceControl>();
    [HideInInspector]
    public List<BearsPark_CardControl> cardControls = new List<BearsPark_CardControl>();

    [HideInInspector]
    public Vector3 position_init, scale_init, position_hold, scale_hold;

    public Action<BearsPark_PlayerControl> clickCallBack;
    public Action<int> clickMapCallBack;

    public void Btn_Head_Click()
    {
        if (clickCallBack != null)
        {
            clickCallBack(this);
        }
    }

    /// <summary>Asks to watch this seat's park.</summary>
    public void Btn_Map_Click()
    {
        if (clickMapCallBack != null)
        {
            clickMapCallBack(bean.seatNum);
        }
    }

    public void ChangePlayerTurnState(bool isTurn)
    {
        turnFlag.SetActive(isTurn);
        timeLabel.gameObject.SetActive(isTurn);
    }

    public void ChangeTimeNum(int second)
    {
        timeLabel.text = second.ToString();
    }

    /// <summary>
    /// Clears the park and the game data for a new game; the player's own data (id, name, seat) is
    /// kept. The park's objects are destroyed by the game control.
    /// </summary>
    public void ResetPlayer()
    {
        var newBean = new BearsPark_PlayerBean();
        newBean.RefreshBaseInfo(bean);
        bean = newBean;
        maps.Clear();
        mapPiceControls.Clear();
        cardControls.Clear();
        scoreLabel.text = "0";
        turnFlag.SetActive(false);
        flag_cover.SetActive(false);
    }
}
