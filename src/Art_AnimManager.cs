/*
 * Holds one pending follow-up action that the game runs once the current animation ends. A
 * NextAction method stores the action's arguments, sets its type and marks an animation as
 * playing. PlayAnimFinished then hands the stored data to Art_Game and clears or advances the
 * type. A bid-price or hand-out action advances to a hit-card action, so the next finish call asks
 * the same player to play. The lazily built singleton is dropped by Destroy, so the next access
 * starts from default state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Art_AnimManager
{
    private int price = 0;

    private int bidWay = 1;

    private int nextPlayerId = -1;

    private bool isPlaying;

    private int season = 0;

    private List<SeasonAddHandCard> listCards;

    private List<GameOverPlayerInfo> playerList;

    /// <summary>
    /// Only one pending action is kept; a later NextAction call overwrites the previous one and its
    /// data.
    /// </summary>
    private NextActoin_Type type = NextActoin_Type.NONE;

    private static Art_AnimManager instance = null;

    private static readonly object lockHeler = new object();

    public static Art_AnimManager Instance
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both passed the outer test from each creating
            // one.
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        instance = new Art_AnimManager();
                    }
                }
            }
            return instance;
        }
    }

    public void NextActionHitCard(int nextPlayerId)
    {
        // A negative id leaves the pending action and the playing flag untouched.
        if (nextPlayerId <= -1)
        {
            return;
        }
        this.nextPlayerId = nextPlayerId;
        type = NextActoin_Type.HIT_CARD;
        isPlaying = true;
    }

    public void NextActionBidPrice(int nextPlayerId, int bidWay, int price)
    {
        this.nextPlayerId = nextPlayerId;
        type = NextActoin_Type.BID_PRICE;
        this.bidWay = bidWay;
        this.price = price;
        isPlaying = true;
    }

    public void NextActionHandoutCard(int nextPlayerId, int season, List<SeasonAddHandCard> list)
    {
        this.nextPlayerId = nextPlayerId;
        type = NextActoin_Type.HANDOUT_CARD;
        this.season = season;
        listCards = list;
        isPlaying = true;
    }

    public void NextActionGameOver(List<GameOverPlayerInfo> playerList)
    {
        this.playerList = playerList;
        type = NextActoin_Type.GAMEOVER;
        isPlaying = true;
    }

    public void ResetAnimData()
    {
        type = NextActoin_Type.NONE;
        nextPlayerId = -1;
        isPlaying = false;
    }

    public bool isAnimPlaying()
    {
        return isPlaying;
    }

    public void SetPlayStatus(bool status)
    {
        isPlaying = status;
    }

    /// <summary>
    /// 动画播放完成，继续执行剩余动作
    /// </summary>
    public void PlayAnimFinished()
    {
        if (Art_Game.Instance() == null)
        {
            return;
        }

        // NONE or any unlisted type runs nothing here but still clears isPlaying below.
        switch (type)
        {
            case NextActoin_Type.HIT_CARD:
                //后端给过来问玩家是否出牌
                Art_Game.Instance().ActionHitCard(nextPlayerId);
                type = NextActoin_Type.NONE;
                nextPlayerId = -1;
                break;

            case NextActoin_Type.BID_PRICE:
                //叫地主、农民
                Art_Game.Instance().ShowPanelBidPriceDialog(nextPlayerId, bidWay, price);
                // Queues the hit-card step for the same player, so the dialog and the later
                // hit-card prompt happen on two separate finish calls.
                NextActionHitCard(nextPlayerId);
                break;

            case NextActoin_Type.HANDOUT_CARD:
                //新赛季开始，发牌
                Art_Game.Instance().OnRecvSeasonAddPlayerHandCard(nextPlayerId, season, listCards);
                // nextPlayerId is kept, so the next finish call prompts that same player to play.
                type = NextActoin_Type.HIT_CARD;
                break;

            case NextActoin_Type.GAMEOVER:
                //执行游戏结束动作
                Art_Game.Instance().OnRecvGameOver(playerList);
                type = NextActoin_Type.NONE;
                break;
        }
        isPlaying = false;
    }

    /// <summary>
    /// Game Scene will destroy
    /// </summary>
    public void Destroy()
    {
        instance = null;
    }
}
