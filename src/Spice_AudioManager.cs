/*
 * Plays the game's sound through five AudioSource components on one object, picking each by its
 * index in GetComponents order: 0 background music, 1 and 2 game effects, 3 clicks, 4 the cartoon
 * voice lines. Each play method checks a CommonFunc switch, stops its own source if it is busy,
 * looks the clip up by name in audioClips through GetAudioClip and starts it, so a source plays
 * one clip at a time. The string constants name those clips. The static instance is set by Awake
 * or by the Instance getter and cleared in OnDestroy.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Spice_AudioManager : MonoBehaviour
{
    /// <summary>
    /// Each constant must equal the name of a clip in audioClips, because GetAudioClip matches on
    /// AudioClip.name; a constant with no matching clip makes GetAudioClip return null.
    /// </summary>
    public const string music_background = "music_background";
    public const string music_cartoon_pick_1 = "music_cartoon_pick_1";
    public const string music_cartoon_pick_2 = "music_cartoon_pick_2";
    public const string music_cartoon_pick_3 = "music_cartoon_pick_3";
    public const string music_cartoon_pick_4 = "music_cartoon_pick_4";
    public const string music_cartoon_score_1 = "music_cartoon_score_1";
    public const string music_cartoon_score_2 = "music_cartoon_score_2";
    public const string music_click_common = "music_click_common";
    public const string music_click_dialog_button = "music_click_dialog_button";
    public const string music_click_dialog_button_confirm = "music_click_dialog_button_confirm";
    public const string music_click_dialog_button_upgrade = "music_click_dialog_button_upgrade";
    public const string music_click_dialog_purchase = "music_click_dialog_purchase";
    public const string music_click_gameover_goback = "music_click_gameover_goback";
    public const string music_click_goback = "music_click_goback";
    public const string music_click_select_card = "music_click_select_card";
    public const string music_countdown_5s = "music_countdown_5s";
    public const string music_countdown_10s = "music_countdown_10s";
    public const string music_discard_trader_card = "music_discard_trader_card";
    public const string music_discard_trader_produce = "music_discard_trader_produce";
    public const string music_discard_trader_transform = "music_discard_trader_transform";
    public const string music_discard_trader_upgrade = "music_discard_trader_upgrade";
    public const string music_game_start = "music_game_start";
    public const string music_get_spice = "music_get_spice";
    public const string music_lose = "music_lose";
    public const string music_pick_spice = "music_pick_spice";
    public const string music_pick_trader_card = "music_pick_trader_card";
    public const string music_put_spice = "music_put_spice";
    public const string music_put_spice_on_card = "music_put_spice_on_card";
    public const string music_score_gold_coin = "music_score_gold_coin";
    public const string music_score_sliver_coin = "music_score_sliver_coin";
    public const string music_spice_overflow_destroy = "music_spice_overflow_destroy";
    public const string music_trader_card_recycle = "music_trader_card_recycle";
    public const string music_win = "music_win";
    public const string music_your_turn = "music_your_turn";
    public const string music_get_score = "music_get_score";

    /// <summary>
    /// Shared handle to the live manager; Awake keeps the first one set, and OnDestroy on any
    /// manager sets it back to null.
    /// </summary>
    public static Spice_AudioManager instance = null;

    /// <summary>
    /// Clips are searched by name on every play call; their order matters only when two clips share
    /// a name, and then the first one wins.
    /// </summary>
    public AudioClip[] audioClips;

    AudioSource bgmAudioSource;           //背景音乐
    AudioSource game1AudioSource;          //游戏音频：卡牌，交易等一系列明确效果动作
    AudioSource game2AudioSource;          //游戏配音:结果配音
    AudioSource clickAudioSource;            //游戏交互音频：点击按钮
    AudioSource cartoonAudioSource;          //游戏交互音频：抽卡牌（单独播放）

    public float lowPitchRange = .95f;			//音调变化的最小值 1表示0度，可以变成负数也可以大于1
    public float highPitchRange = 1.05f;		//音调变化的最大值 1表示0度，可以变成负数也可以大于1

    //用来加锁的静态只读对象
    private static readonly object lockHeler = new object();

    /// <summary>
    /// Returns the shared manager, creating it on first use from the audioManager prefab held by
    /// Spice_PrefabsManager; the null check is repeated inside the lock so two callers that both
    /// saw null create one copy, not two.
    /// </summary>
    public static Spice_AudioManager Instance
    {
        get
        {
            if (instance == null)    //判断实例是否为空
            {
                lock (lockHeler)     //添加线程锁
                {
                    if (instance == null)  //判断实例是否为空
                    {
                        instance = GameObject.Instantiate (Spice_PrefabsManager.Instance().audioManager).GetComponent<Spice_AudioManager>();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Registers this object as the shared manager unless one is already set, so a later copy does
    /// not replace the first.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }



    //播放背景音乐
    public void PlayBackGroundSound()
    {
        if(!CommonFunc.EnablePlayBackgroundMusic ()){
            return;
        }
        // The source is fetched again on every call rather than cached, so the order of
        // AudioSource components on the object decides which one carries background music; if
        // index 0 does not exist, this line throws.
        bgmAudioSource = this.GetComponents<AudioSource>()[0];
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }
        bgmAudioSource.clip = GetAudioClip(Spice_AudioManager.music_background);
        bgmAudioSource.Play();
    }

    //停止播放背景音乐
    public void StopBackGroundSound()
    {
        // Stopping is not gated by the background music setting, so music can still be stopped
        // after it was switched off.
        bgmAudioSource = this.GetComponents<AudioSource>()[0];
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }
    }


    /// <summary>
    /// Used for card and trade effects; a new call cuts off whatever is still playing on source 1
    /// before it starts the named clip.
    /// </summary>
    public void PlayGame1AudioSource(string audioName){
        if(!CommonFunc.EnablePlayAudio()){
            return;
        }
        game1AudioSource = this.GetComponents<AudioSource>()[1];
        if(game1AudioSource.isPlaying){
            game1AudioSource.Stop();
        }
        game1AudioSource.clip = GetAudioClip(audioName);
        game1AudioSource.Play();
    }

    public void StopGame1AudioSource(){
        game1AudioSource = this.GetComponents<AudioSource>()[1];
        if(game1AudioSource.isPlaying){
            game1AudioSource.Stop();
        }
    }

    /// <summary>
    /// Same steps as PlayGame1AudioSource but on source 2, so result voice lines and effect sounds
    /// can overlap without cutting each other off.
    /// </summary>
    public void PlayGame2AudioSource(string audioName){
        if(!CommonFunc.EnablePlayAudio()){
            return;
        }
        game2AudioSource = this.GetComponents<AudioSource>()[2];
        if(game2AudioSource.isPlaying){
            game2AudioSource.Stop();
        }
        game2AudioSource.clip = GetAudioClip(audioName);
        game2AudioSource.Play();
    }
    public void StopGame2AudioSource(){
        game2AudioSource = this.GetComponents<AudioSource>()[2];
        if(game2AudioSource.isPlaying){
            game2AudioSource.Stop();
        }
    }

    /// <summary>
    /// Click sounds share source 3, so a quick second click restarts the sound instead of layering
    /// it.
    /// </summary>
    public void PlayClickAudioSource(string audioName){
        if(!CommonFunc.EnablePlayAudio()){
            return;
        }
        clickAudioSource = this.GetComponents<AudioSource>()[3];
        if(clickAudioSource.isPlaying){
            clickAudioSource.Stop();
        }
        clickAudioSource.clip = GetAudioClip(audioName);
        clickAudioSource.Play();
    }
    public void StopClickAudioSource(){
        clickAudioSource = this.GetComponents<AudioSource>()[3];
        if(clickAudioSource.isPlaying){
            clickAudioSource.Stop();
        }
    }


    //首页点击是拿卡牌的语音播报 随机播放4个中的1个
    public void PlayCartoonClickTraderCardAudio(){
        // Spice_Tools.Random excludes the upper bound, so Random(1, 5) returns 1 to 4 and each
        // case picks one of the four pick clips.
        int num = Spice_Tools.Random(1, 5);
        string audioName = null;
        switch(num){
            case 1:
                audioName = Spice_AudioManager.music_cartoon_pick_1;
                break;
            case 2:
                audioName = Spice_AudioManager.music_cartoon_pick_2;
                break;
            case 3:
                audioName = Spice_AudioManager.music_cartoon_pick_3;
                break;
            case 4:
                audioName = Spice_AudioManager.music_cartoon_pick_4;
                break;
        }
        PlayCartoonAudioSource(audioName);
    }

    //游戏结束配音 随机播放2个中的1个
    public void PlayCartoonGetScoreCardAudio(){
        // Random(1, 3) returns 1 or 2, choosing between the two score clips.
        int num = Spice_Tools.Random(1, 3);
        string audioName = null;
        switch(num){
            case 1:
                audioName = Spice_AudioManager.music_cartoon_score_1;
                break;
            case 2:
                audioName = Spice_AudioManager.music_cartoon_score_2;
                break;
        }
        PlayCartoonAudioSource(audioName);
    }

    /// <summary>
    /// Plays on source 4 alone, so a new cartoon line stops the previous one but leaves music,
    /// effects and clicks running.
    /// </summary>
    public void PlayCartoonAudioSource(string audioName){
        if(!CommonFunc.EnablePlayAudio()){
            return;
        }
        cartoonAudioSource = this.GetComponents<AudioSource>()[4];
        if(cartoonAudioSource.isPlaying){
            cartoonAudioSource.Stop();
        }
        cartoonAudioSource.clip = GetAudioClip(audioName);
        cartoonAudioSource.Play();
    }

    public void StopCartoonAudioSource(){
        cartoonAudioSource = this.GetComponents<AudioSource>()[4];
        if(cartoonAudioSource.isPlaying){
            cartoonAudioSource.Stop();
        }
    }

    /// <summary>
    /// Linear search that skips null slots in audioClips and returns the first clip whose name
    /// equals audioName exactly; a null name or no match gives null.
    /// </summary>
    public AudioClip GetAudioClip(string audioName){
        AudioClip audioClip = null;
        if(audioName != null){
            foreach(AudioClip tempAudioClip in audioClips){
                if(tempAudioClip != null && tempAudioClip.name.Equals(audioName)){
                    audioClip = tempAudioClip;
                    break;
                }
            }
        }
        return audioClip;
    }

    /// <summary>
    /// Stops all five sources in index order, from background music to the cartoon voice.
    /// </summary>
    public void StopAllSound(){
        StopBackGroundSound();
        StopGame1AudioSource();
        StopGame2AudioSource();
        StopClickAudioSource();
        StopCartoonAudioSource();
    }
}
