/*
 * Abstract in-game controller that adds exit and surrender dialogs to AlvaraGameControl. Each
 * button handler plays the shared button sound, then shows or hides its dialog. Confirming
 * surrender sends a code-126 message through the room connection, and subclasses decide what
 * confirming exit does.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public abstract class AlvaraNormalGameControl : AlvaraGameControl
{
    public GameObject btn_mic;
    public GameObject btn_voice;

    public Sprite sprite_micOn;
    public Sprite sprite_micOff;
    public Sprite sprite_voiceOn;
    public Sprite sprite_voiceOff;

    //观众按钮
    public GameObject watcherPoint;

    public GameObject btn_showChat;

    //退出界面
    public GameObject alert_exit;
    public GameObject btn_eixtGame;

    //发出投降界面
    public GameObject alert_surrender;
    public GameObject btn_surrenderGame;
    public GameObject btn_jumpGuid;

    //控制器声音播放器
    public AlvaraAudioPlayer soundPlayer;

    //普通界面声音
    public AudioClip sound_normalBtn;

    /** 请求确认退出界面符合要求*/
    public abstract void Btn_AlertExit_Sure_Click();

    // Use this for initialization
    void Start()
    {
    }

    /** 游戏内部退出*/
    public void Btn_ExitGame_Click()
    {
        // soundPlayer and sound_normalBtn must be assigned, or every button handler here fails
        // before its dialog changes.
        soundPlayer.playSound(sound_normalBtn);

        alert_exit.SetActive(true);
    }
    public void Btn_AlertExit_Cancel_Click()
    {
        soundPlayer.playSound(sound_normalBtn);

        alert_exit.SetActive(false);
    }

    public void Btn_SurrenderGame_Click()
    {
        soundPlayer.playSound(sound_normalBtn);

        alert_surrender.SetActive(true);
    }
    public void Btn_AlertSurrender_Cancel_Click()
    {
        soundPlayer.playSound(sound_normalBtn);

        alert_surrender.SetActive(false);
    }
    public void Btn_AlertSurrender_Sure_Click()
    {
        soundPlayer.playSound(sound_normalBtn);

        // The dialog is closed before the request is sent, and no local state changes here.
        alert_surrender.SetActive(false);

        //投降
        Dictionary<string, object> send_data = new Dictionary<string, object>();
        //throw_into_a_surrender passed to server
        send_data.Add("code", 126);
        //user id for decision surrender
        send_data.Add("body", NetManager.Instance().userData.userid.ToString());
        // Sends a {code, body} JSON map with the local user id as a string body, the same envelope
        // shape the master uses.
        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(send_data));
    }
}
