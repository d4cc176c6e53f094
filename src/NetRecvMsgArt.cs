/*
 * Turns server messages for the art auction game into calls on a callback, which the constructor
 * binds to the Art_Game component on the "Game" object. For a new season (202) or game over (208),
 * the message goes to Art_AnimManager instead while an animation is playing. A static reset and
 * GameSceneLoadComplete set a shared flag before and after the scene loads, and the message
 * handler drops most messages until it is set. For replays, it also gives a wait time in seconds
 * for each message, based on its code and body.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class NetRecvMsgArt : NetRecvMsgBase
{
    /// <summary>
    /// Set by the constructor or by setNetRecvMessageCallback; RecvMessageInGame needs it to be
    /// set, while RecvFlushRoomPlayers checks it first.
    /// </summary>
    public INetRecvMsgArtCallback recvMessageCallback;

    public void setNetRecvMessageCallback(INetRecvMsgArtCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Until the scene reports that loading is complete, only code 100 goes through; every
        // other message is dropped here, not queued.
        if (!Art_Game.gameScenceFine && msg.code != 100)
            return;

        // The body is parsed once, and each case reads its own fields; a missing field or one of
        // another type makes the cast throw.
        JsonData jo = JsonMapper.ToObject(msg.body);

        switch (msg.code)
        {
            case 201: //初始化
                // Nested values are turned back into JSON text with ToJson, then mapped to a typed
                // list, array or dictionary.
                recvMessageCallback.OnRecvInitPlayerInfo((int)jo["nextPlayerId"], JsonMapper.ToObject<List<Art_PlayerInfo>>(jo["initHand"].ToJson()),(int)jo["season"]);
                break;
            case 202:   //新市场开始
                // While an animation plays, the new-season deal goes to NextActionHandoutCard
                // rather than to the callback; code 208 does the same with NextActionGameOver.
                if (Art_AnimManager.Instance.isAnimPlaying())
                {
                    Art_AnimManager.Instance.NextActionHandoutCard((int)jo["nextPlayerId"], (int)jo["season"], JsonMapper.ToObject<List<SeasonAddHandCard>>(jo["supplement"].ToJson()));
                }
                else
                {
                    recvMessageCallback.OnRecvSeasonAddPlayerHandCard((int)jo["nextPlayerId"], (int)jo["season"], JsonMapper.ToObject<List<SeasonAddHandCard>>(jo["supplement"].ToJson()));
                }
                break;
            case 203:   //拍净价卡开始
                recvMessageCallback.OnRecvBidStart((int)jo["nextPlayerId"], (int)jo["playerId"],(int)jo["auctionWay"] ,(int)jo["auctionPrice"],JsonMapper.ToObject<int[]>(jo["auctionCard"].ToJson()));
                break;
            case 204:   //轮到玩家竞价
                recvMessageCallback.OnRecvTurnPlayerBidPriceStart((int)jo["nextPlayerId"], (bool)jo["isGiveUp"], (int)jo["lastPrice"], JsonMapper.ToObject<Dictionary<string, int>>(jo["biddingMap"].ToJson()),(int)jo["auctionWay"]);
                break;
            case 205:   //确认竞价
                recvMessageCallback.OnRecvConfirmBidPriceByPublic((int)jo["playerId"], (int)jo["price"], (bool)jo["isGiveUp"]);
                break;
            case 206:   //联合拍卖选择卡牌
                recvMessageCallback.OnRecvUnionSelectedAuctionCardStart((int)jo["nextPlayerId"],(int)jo["auctionCard"]);
                break;
            case 207:   //拍卖会结束
                recvMessageCallback.OnRecvBidLandComplete((int)jo["playerId"],(int)jo["auctionPlayerId"],(int)jo["unionPlayerId"],(int)jo["price"], JsonMapper.ToObject<int[]>(jo["auctionCard"].ToJson()), JsonMapper.ToObject<Dictionary<string, int>>(jo["biddingMap"].ToJson()), (int)jo["nextPlayerId"]);
                break;
            case 208:   //游戏结束
                if (Art_AnimManager.Instance.isAnimPlaying())
                {
                    Art_AnimManager.Instance.NextActionGameOver(JsonMapper.ToObject<List<GameOverPlayerInfo>>(jo["playerlist"].ToJson()));
                }
                else
                {
                    recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<List<GameOverPlayerInfo>>(jo["playerlist"].ToJson()));
                }
                break;
            case 209:   //市场结束
                recvMessageCallback.OnRecvSeasonEnd((int)jo["season"], JsonMapper.ToObject<int[]>(jo["currentArtRankingInfo"].ToJson()), JsonMapper.ToObject<Dictionary<string, int>>(jo["playerInfo"].ToJson()), JsonMapper.ToObject<Dictionary<string, int>>(jo["artRankingInfo"].ToJson())) ;
                break;
            case 500:
                recvMessageCallback.OnRecvError((int)jo["playerId"]);
                break;
            case 210:
                recvMessageCallback.OnRecvConfirmBidCard((int)jo["playerId"], JsonMapper.ToObject<int[]>(jo["card"].ToJson()));
                break;
            case 100:
                // Unlike the other cases, the whole body is mapped to GameRecoverData, not one
                // field of it.
                recvMessageCallback.OnRecvGameDataSyn(JsonMapper.ToObject<GameRecoverData>(jo.ToJson()));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 重新接受了成员信息
    /// </summary>
    public void RecvFlushRoomPlayers()
    {
        if (recvMessageCallback != null)
        {
            recvMessageCallback.OnRecvFlushRoomPlayers();
        }
    }


    /// <summary>
    /// 根据不同消息获取回放等待时间
    /// </summary>
    /// <returns></returns>
    public float GetReplayMessageDelayTime(string msg)
    {
        // The result is the number of seconds to wait before the next replayed message; null or
        // empty input, and codes with no case here such as 100 and 500, give 0.
        float delayTime = 0;

        if (msg == null || msg.Length <= 0)
        {
            return delayTime;
        }

        MessageBaseBean messageGet = JsonMapper.ToObject<MessageBaseBean>(msg);

        JsonData jo = JsonMapper.ToObject(messageGet.body);

        switch (messageGet.code)
        {
            case 201: //初始化
                {
                    int size = JsonMapper.ToObject<List<Art_PlayerInfo>>(jo["initHand"].ToJson()).Count;
                    // The delay grows with the number of entries in initHand: 3 gives 10, 4 gives
                    // 13, and any other count gives 15.
                    if (size == 3)
                    {
                        delayTime = 10;
                    }
                    else if (size == 4)
                    {
                        delayTime = 13;
                    }
                    else
                    {
                        delayTime = 15;
                    }
                    break;
                }
            case 202:   //新市场开始
                {
                    // Season 4 gives 3 seconds; every other season value gives 7.
                    if ((int)jo["season"] == 4)
                    {
                        delayTime = 3;
                    }
                    else
                    {
                        delayTime = 7;
                    }
                    break;
                }
            case 203:   //拍净价卡开始
                {
                    delayTime = 5;
                    break;
                }
            case 204:   //轮到玩家竞价
                {
                    delayTime = 3;
                    break;
                }
            case 205:   //确认竞价
                {
                    delayTime = 3;
                    break;
                }
            case 206:   //联合拍卖选择卡牌
                {
                    delayTime = 3;
                    break;
                }
            case 207:   //拍卖会结束
                {
                    int currentPlayerId = (int)jo["playerId"];
                    int auctionPlayerId = (int)jo["auctionPlayerId"];
                    int unionPlayerId = (int)jo["unionPlayerId"];
                    // For example, playerId 2, auctionPlayerId 2 and unionPlayerId -1 give 9; a
                    // unionPlayerId of 0 or more, or a playerId that differs from auctionPlayerId,
                    // gives 12.
                    if (currentPlayerId == auctionPlayerId && unionPlayerId <= -1)
                    {
                        delayTime = 9;
                    }
                    else
                    {
                        delayTime = 12;
                    }

                    break;
                }
            case 208:   //游戏结束
                {
                    delayTime = 3;
                    break;
                }
            case 209:   //市场结束
                {
                    // With no Art_Game instance the delay stays 0.
                    if (Art_Game.Instance() != null)
                    {
                        int size = JsonMapper.ToObject<int[]>(jo["currentArtRankingInfo"].ToJson()).Length;
                        // Season-end animation time plus 3 seconds for each entry in
                        // currentArtRankingInfo; for example, 4 entries add 12 seconds.
                        delayTime = Art_Game.Instance().SeasonEndGetAnimTime() + size * 3;
                    }
                    break;
                }
            case 210:   //联合拍卖确认购买牌
                {
                    delayTime = 4;
                    break;
                }
        }
        return delayTime;
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // Sync reuses the normal dispatch with an empty message string; the jsonData argument goes
        // unused, and msg.body is parsed again inside.
        RecvMessageInGame("",msg);
    }

    public override void RefreshMembersInRoom()
    {
        RecvFlushRoomPlayers();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || Art_Game.Instance() == null)
        {
            return;
        }

        // Gifts the local user sent play the sending animation; gifts from anyone else play the
        // receiving animation.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Art_Game.Instance().PlaySendGiftAnim(receiveGiftData);
        }
        else
        {
            Art_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
        }
    }

    public override void GameSceneLoadComplete()
    {
        // From here on, RecvMessageInGame handles every code, not only 100.
        Art_Game.gameScenceFine = true;
    }

    /// <summary>
    /// Called before the scene loads. It clears the flag so that messages wait for
    /// GameSceneLoadComplete, except in replay, where the flag is set at once. Other runs use
    /// Online mode when the local user is in the room member list, and Watch mode otherwise.
    /// </summary>
    public static void ResetBeforeLoadArt(RunMode mode)
    {
        Art_Game.gameScenceFine = false;
        if (mode == RunMode.Replay)
        {
            Art_Game.gameScenceFine = true;
            Art_Game.SetRunMode(RunMode.Replay);
        }
        else
        {
            UserData myUserData = NetManager.Instance().userData;
            //进行重连的场景
            if (myUserData.GetIndexOfRoomMemberDataByUserID(myUserData.userid) >= 0)
            {
                Art_Game.SetRunMode(RunMode.Online);
            }
            else
            {
                Art_Game.SetRunMode(RunMode.Watch);
            }
        }
    }

    /// <summary>
    /// The callback is bound only at construction; if the Game object or its Art_Game component
    /// isn't found, it stays unset until setNetRecvMessageCallback is called.
    /// </summary>
    public NetRecvMsgArt()
    {
        GameObject gameNode = GameObject.Find("Game");
        if (gameNode != null)
        {
            Art_Game art = gameNode.GetComponent<Art_Game>();
            if (art != null)
            {
                setNetRecvMessageCallback(art);
            }
        }
    }
}
