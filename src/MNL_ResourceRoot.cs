/*
 * Holds prefabs and audio clips assigned in the inspector, gathered on one component so scripts
 * need a single reference to reach them. In the shown code, button handlers play clip_Btn_Click
 * through MNL_MainGame.Instance().resourceRoot.
 */
using UnityEngine;

public class MNL_ResourceRoot : MonoBehaviour {
    //游戏预置体
    public GameObject prefab_AudioManager;
    public GameObject prefab_coin;
    public GameObject prefab_PanelPlayerAnimScore;

    //声音
    public AudioClip clip_Btn_Back;
    public AudioClip clip_Btn_Click;
    public AudioClip clip_Coin_Get;
    public AudioClip clip_Coin_Spend;
    public AudioClip clip_Game_Start;
    public AudioClip clip_Game_Win;
    public AudioClip clip_Get_Stock;
    public AudioClip clip_Lay_Insurance;
    public AudioClip clip_Lay_Navigator;
    public AudioClip clip_Lay_Pirate;
    public AudioClip clip_Lay_Port;
    public AudioClip clip_Lay_Ship;
    public AudioClip clip_Lay_Wreck;
    public AudioClip clip_Pirate_Board_Ship;
    public AudioClip clip_Pirate_Rob_Ship;
    public AudioClip clip_Rock_Dice;
    public AudioClip clip_Ship_Arrive;
    public AudioClip clip_Ship_Moving;
    public AudioClip clip_Calculate_Result;
    public AudioClip clip_Start_For_You;
    public AudioClip clip_Win_Director;
}
