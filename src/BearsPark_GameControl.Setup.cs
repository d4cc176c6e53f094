/*
 * Builds the board game's scene and data for three modes: a guided tutorial, a single-player game
 * against robot seats run by a local BearsPark_Master, and online rooms refreshed from
 * NetManager's member list. StartSingleGame picks a random seat, trims surplus player objects on
 * first start, rotates the players and map lists, and hands generated player beans to the master,
 * whose messages return through ReceiveMessage. SetUpGameData copies card and map collections into
 * fields and builds score and gold card objects, while the Create* factories turn bean types and
 * scores into sprites through 1-based array indexes. ResetSingleGame clears that state and
 * reverses the seat rotation with ResetSelfSeat. The click handlers spawn a held card, wire its
 * touch events and, in guide mode, let input through only at certain guideIndex and guideStep
 * values.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 游戏总体控制
/// </summary>
public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
    /// <summary>
    /// Loads tutorial page pageIndex. It clears any earlier game, fills seats 0 and 1 with guide
    /// players, and swaps the active page under guideView, hiding the previous one first so only
    /// one page shows. It then parses guideDatas[pageIndex] as JSON into a recover bean, restores
    /// the board from it and opens step 0. pageIndex must be valid both as a child index of
    /// guideView and as an index into guideDatas.
    /// </summary>
    public void ShowGuidePage(int pageIndex)
    {
        ResetSingleGame();
        ChangeWatcher(meSeat);
        SetUpGuidePlayers();
        if (ParentGameObjec != null)
        {
            ParentGameObjec.SetActive(false);
        }
        ParentGameObjec = guideView.transform.GetChild(pageIndex).gameObject;
        ParentGameObjec.SetActive(true);
        guideIndex = pageIndex;

        var guideBean = JsonMapper.ToObject<BearsPark_RecoverBean>(guideDatas[pageIndex]);
        RecoverDatas(guideBean);
        ShowGuideStep(0);
    }

    /// <summary>
    /// Shows one step, a child of the current page, after hiding the previous one. Passing -1 only
    /// hides the current step and returns, leaving guideStep at its old value, so later guide
    /// checks still see the last real step. Any other value must be a valid child index of
    /// ParentGameObjec, so ShowGuidePage has to run first.
    /// </summary>
    public void ShowGuideStep(int stepIndex)
    {
        if (ChildGameObjec != null)
        {
            ChildGameObjec.SetActive(false);
        }
        if (stepIndex == -1)
        {
            return;
        }
        ChildGameObjec = ParentGameObjec.transform.GetChild(stepIndex).gameObject;
        ChildGameObjec.SetActive(true);
        guideStep = stepIndex;

    }

    /// <summary>
    /// Builds the tutorial's end screen from the two guide seats. The loop runs j = 1 then j = 0,
    /// so the local user in seat 1 comes first in the list with 86 points and the robot in seat 0
    /// follows with 62.
    /// </summary>
    void ShowGuideGameOver()
    {
        var playerBeans = new List<BearsPark_GameOverPlayerBean>();

        for (int j = 1; j > -1; j--)
        {
            var playerBean = players[j].bean;
            var theBasePlayer = new BearsPark_GameOverPlayerBean
            {
                playerId = playerBean.playerId,
                nickname = playerBean.nickname,
                iconUrl = playerBean.iconUrl,
                isVip = playerBean.isVip,
                skinUrlList = playerBean.skinUrlList
            };
            if (j == 0)
            {
                theBasePlayer.score = 62;
            }
            else
            {
                theBasePlayer.score = 86;
            }
            playerBeans.Add(theBasePlayer);
        }

        var bean = new BearsPark_GameOverBean
        {
            useTime = "0秒",
            useStep = 0,
            players = playerBeans
        };
        ShowGameOver(bean);
    }

    #region 单机游戏
    private void StartSingleGame(bool isRestart)
    {
        // The int overload of Random.Range leaves out its upper bound, so with playerNum 4 the
        // seat is 0 to 3.
        meSeat = UnityEngine.Random.Range(0, BearsPark_GameSettingControl.Instance().playerNum);
        watchSeat = meSeat;
        // InitGameScene destroys surplus player objects and moves the maps for good, so a restart
        // skips it and reuses the trimmed scene.
        if (!isRestart)
        {
            InitGameScene();
        }
        // The rotation depends on meSeat, so it must come after the seat is chosen.
        // ResetSingleGame later undoes it with the same meSeat.
        MoveSelfSeat();
        ChangeWatcher(meSeat);
        // Mode 1 is passed straight to the master. Every message it sends back comes through
        // ReceiveMessage.
        singleMaster = new BearsPark_Master
        {
            callback_SendMsg = ReceiveMessage,
            mode = 1
        };
        // This also fills each seat's view bean and labels, so the master and the views start from
        // the same players.
        var playerBeans = CreateSingleGamePlayers();
        singleMaster.StartMaster(playerBeans);
    }

    /// <summary>
    /// Returns the scene to an empty board so another game or guide page can be loaded. It drops
    /// the board beans, destroys every card and map object placed under each player's map, resets
    /// each player to the position and scale stored by InitGameScene, and finally reverses the seat
    /// rotation.
    /// </summary>
    private void ResetSingleGame()
    {
        hasGameOver = false;
        
        wcCardBeans = null;
        playgroundBeans = null;
        foodStreetBeans = null;
        riverBeans = null;
        houses_bjxBeans = null;
        houses_xmBeans = null;
        houses_gbxBeans = null;
        houses_wwxBeans = null;
        fenceBeans = null;
        
        coverPices = null;
        
        for (int j = 0; j < players.Count; j++)
        {
            var playerMap = transform_playersMaps[j];

            //删除角色的标牌(地图和放置的牌)
            int childCount = playerMap.GetChild(0).childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(playerMap.GetChild(0).GetChild(i).gameObject);
            }

            childCount = playerMap.GetChild(1).childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(playerMap.GetChild(1).GetChild(i).gameObject);
            }

            var playerControl = players[j];
            playerControl.ResetPlayer();

            // position_init and scale_init are set in InitGameScene. Without this step a map left
            // moved or zoomed would keep that pose in the next game.
            playerMap.position = playerControl.position_init;
            playerMap.localScale = playerControl.scale_init;
        }

        foreach (var t in scoreCards)
        {
            GameObject.Destroy(t);
        }

        foreach (var goldCardsList in goldCards)
        {
            foreach (var t in goldCardsList)
            {
                GameObject.Destroy(t);
            }
        }

        // Runs after every bean list is set to null, so the card views show the empty state.
        RefreshCardsView();
        // Must run after the per-seat loop above. That loop matches players[j] with
        // transform_playersMaps[j], and both lists move together, so the pairing holds either way.
        ResetSelfSeat();
        ResetMessagesHolder();
    }

    /// <summary>
    /// Cuts the prefab's player slots down to playerNum and places each remaining map in world
    /// space. seatCount is 2 unless meSeat is -1. In single play StartSingleGame has already set
    /// meSeat, so it is 2 there.
    /// </summary>
    private void InitGameScene()
    {
        var seatCount = 2;
        if (meSeat == -1)
        {
            seatCount = 1;
        }
        var playerCount = BearsPark_GameSettingControl.Instance().playerNum;
        // Each removal takes index Count - seatCount from both lists. Traced with four slots A B C
        // D and seatCount 2, a two-player game removes C (index 2) and then B (index 1), leaving A
        // D. A three-player game removes only C. Any other count removes nothing.
        switch (playerCount)
        {
            case 2:
                var playerInstance = players[players.Count - seatCount];
                players.Remove(playerInstance);
                GameObject.Destroy(playerInstance.gameObject);
                var playerMapInstance = transform_playersMaps[transform_playersMaps.Count - seatCount];
                transform_playersMaps.Remove(playerMapInstance);
                GameObject.Destroy(playerMapInstance.gameObject);

                playerInstance = players[players.Count - seatCount];
                players.Remove(playerInstance);
                GameObject.Destroy(playerInstance.gameObject);
                playerMapInstance = transform_playersMaps[transform_playersMaps.Count - seatCount];
                transform_playersMaps.Remove(playerMapInstance);
                GameObject.Destroy(playerMapInstance.gameObject);
                break;
            case 3:
                playerInstance = players[players.Count - seatCount];
                players.Remove(playerInstance);
                GameObject.Destroy(playerInstance.gameObject);
                playerMapInstance = transform_playersMaps[transform_playersMaps.Count - seatCount];
                transform_playersMaps.Remove(playerMapInstance);
                GameObject.Destroy(playerMapInstance.gameObject);
                break;
        }

        for (var j = 0; j < players.Count; j++)
        {
            var playerMap = transform_playersMaps[j];
            var playerControl = players[j];
            playerControl.clickCallBack = ClickPlayer;
            playerControl.clickMapCallBack = Btn_ClickMap;
            // transform_map is read as a screen-space point and turned into a world point for the
            // map object. The z is set 2 below the map's own z before the map is moved.
            var position = MainCamera.ScreenToWorldPoint(playerControl.transform_map.position);
            position.z = playerMap.position.z - 2;
            playerMap.position = position;
            playerControl.position_init = position;
            playerControl.scale_init = playerMap.localScale;

            // The hold pose starts out equal to the initial pose.
            playerControl.position_hold = position;
            playerControl.scale_hold = playerMap.localScale;
        }
    }

    /// <summary>
    /// Rotates players and transform_playersMaps left by Count - 1 - meSeat steps and keeps the two
    /// lists aligned. Traced with four seats A B C D and meSeat 1, there are two steps, giving C D
    /// A B. With meSeat 3 there are no steps.
    /// </summary>
    private void MoveSelfSeat()
    {
        //把自己的座位放到第1位
        for (var j = 0; j < players.Count - 1 - meSeat; j++)
        {
            var playerControl = players[0];
            players.Remove(playerControl);
            players.Add(playerControl);

            var playerMap = transform_playersMaps[0];
            transform_playersMaps.Remove(playerMap);
            transform_playersMaps.Add(playerMap);
        }
    }

    /// <summary>
    /// Reverses MoveSelfSeat by moving the last entry to the front Count - 1 - meSeat times. meSeat
    /// must be the same value used for the forward rotation, or the lists end up in a different
    /// order.
    /// </summary>
    private void ResetSelfSeat()
    {
        for (var j = players.Count - 1; j > meSeat; j--)
        {
            var playerControl = players[players.Count - 1];
            players.Remove(playerControl);
            players.Insert(0, playerControl);

            // players.Count is unchanged by the Remove and Insert just above, so this index still
            // points at the last map.
            var playerMap = transform_playersMaps[players.Count - 1];
            transform_playersMaps.Remove(playerMap);
            transform_playersMaps.Insert(0, playerMap);
        }
    }

    /// <summary>
    /// 创建游戏数据
    /// </summary>
    /// <param name="gameBean"></param>
    private void SetUpGameData(BearsPark_GameBean gameBean)
    {
        //1.设置中心牌、场景
        wcCardBeans = gameBean.wcCards;
        // Stores each board pile by card group so CreateACard and the views can read it later.
        playgroundBeans = gameBean.playgrounds;
        foodStreetBeans = gameBean.foodStreets;
        riverBeans = gameBean.rivers;
        houses_bjxBeans = gameBean.houses_bjx;
        houses_xmBeans = gameBean.houses_xm;
        houses_gbxBeans = gameBean.houses_gbx;
        houses_wwxBeans = gameBean.houses_wwx;
        fenceBeans = gameBean.fences;
        //2.设置标谱盒
        maps1Beans = gameBean.maps1;
        maps2Beans = gameBean.maps2;

        scoreCardBeans = gameBean.scoreCards;
        goldCardBeansList = gameBean.goldCardBeansList;

        #region 创建游戏物体

        // Must run after scoreCardBeans and goldCardBeansList are set, because SetUpGameObjects
        // reads only those fields.
        SetUpGameObjects();
        #endregion
    }

    /// <summary>
    /// 创建游戏物体
    /// </summary>
    private void SetUpGameObjects()
    {
        //计分牌
        foreach (var t in scoreCardBeans)
        {
            // Every score card is stacked at transform_socre. The touch-up handler is the same one
            // the gold cards use.
            var scoreCard = CreateAUIScoreCard(t);
            var scoreCardControl = scoreCard.GetComponent<BearsPark_ScoreCardControl>();
            scoreCardControl.downTouchCallback = LongTouchScoreCard;
            scoreCardControl.touchUpCallback = UpFromGoldCard;
            scoreCard.transform.SetParent(layer_activeShow, false);
            scoreCard.transform.position = transform_socre.position;
            scoreCards.Add(scoreCard);
        }

        //金牌
        for (var i = 0; i < goldCardBeansList.Count; i++)
        {
            var goldCardBeans = goldCardBeansList[i];
            for (var j = 0; j < goldCardBeans.Count; j++)
            {
                var goldCardBean = goldCardBeans[j];

                var goldCard = CreateAGoldCard(goldCardBean);
                var goldCardControl = goldCard.GetComponent<BearsPark_GoldCardControl>();
                // index lets the card's control report which gold group it belongs to.
                goldCardControl.index = i;
                goldCardControl.downTouchCallback = LongTouchGoldCard;
                goldCardControl.touchUpCallback = UpFromGoldCard;
                // The false argument keeps the prefab's local values under the new parent, and the
                // next line then sets the world position directly.
                goldCard.transform.SetParent(layer_activeShow, false);
                goldCard.transform.position = transform_golds[i].position;
                goldCards[i].Add(goldCard);
            }
        }
    }

    /// <summary>
    /// 创建地图
    /// </summary>
    /// <returns></returns>
    private GameObject CreateAMap(BearsPark_MapBean theMapBean)
    {
        var theMap = GameObject.Instantiate(Prefab_Map);
        var theMapControl = theMap.GetComponent<BearsPark_MapControl>();

        // A piece whose actionType is 0 gets no resource sprite. Any other type uses
        // resourceSprites[actionType - 1].
        foreach (var pice in theMapBean.pices)
        {
            if (pice.actionType != 0)
            {
                // The slot is x - 4y. For example, xy (2, -1) gives slot 2 + 4 = 6, which must be
                // within theResoucesSpriteRender.
                theMapControl.theResoucesSpriteRender[pice.xy[0] - pice.xy[1] * 4].sprite = resourceSprites[pice.actionType - 1];
            }
        }
        theMapControl.bean = theMapBean;
        return theMap;
    }

    /// <summary>
    /// 创建牌板
    /// </summary>
    /// <returns></returns>
    private GameObject CreateAUIMap(BearsPark_MapBean theMapBean)
    {
        // UI version of CreateAMap. It uses the same slot formula but turns on the matching child
        // Image of the prefab, so pieces with actionType 0 stay hidden as the prefab has them.
        var theMap = GameObject.Instantiate(Prefab_Map_UI);
        foreach (var pice in theMapBean.pices)
        {
            if (pice.actionType != 0)
            {
               var pice_child = theMap.transform.GetChild(pice.xy[0] - pice.xy[1] * 4);
               pice_child.gameObject.SetActive(true);
               pice_child.GetComponent<Image>().sprite = resourceSprites[pice.actionType - 1];
            }
        }
        return theMap;
    }

    /// <summary>
    /// 创建标牌
    /// </summary>
    /// <param name="cardBean"></param>
    /// <returns></returns>
    private GameObject CreateAUICard(BearsPark_CardBean cardBean)
    {
        var theUICard = GameObject.Instantiate(Prefab_Card_UI);
        var theUICardControl = theUICard.GetComponent<BearsPark_CardUIControl>();

        // Types 5 to 8 with a score above 1 take their art from that type's house sprite array at
        // index score - 2, so score 2 gives element 0. All other cards use cardSprites_UI[type -
        // 1], so type must be 1 or more.
        switch (cardBean.type)
        {
            case 5:
                if (cardBean.score > 1)
                {
                    theUICardControl.theImage.sprite = bjxHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    theUICardControl.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            case 6:
                if (cardBean.score > 1)
                {
                    theUICardControl.theImage.sprite = xmHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    theUICardControl.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            case 7:
                if (cardBean.score > 1)
                {
                    theUICardControl.theImage.sprite = gbxHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    theUICardControl.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            case 8:
                if (cardBean.score > 1)
                {
                    theUICardControl.theImage.sprite = wwxHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    theUICardControl.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            default:
                theUICardControl.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                break;
        }

        theUICardControl.bean = cardBean;
        return theUICard;
    }
    /// <summary>
    /// 创建标牌
    /// </summary>
    /// <param name="cardBean"></param>
    /// <returns></returns>
    private GameObject CreateACard(int seatNum,BearsPark_CardBean cardBean,int type)
    {
        // With a null cardBean, the card is the first one in the seat's pile for that type, so
        // that pile must not be empty. Types outside 1 to 8 search cards_fence for the first card
        // with a matching type, and if none matches cardBean stays null.
        var playerBean = players[seatNum].bean;
        if (cardBean == null)
        {
            switch (type)
            {
                case 1:
                    cardBean = playerBean.cards_wc[0];
                    break;
                case 2:
                    cardBean = playerBean.cards_playerground[0];
                    break;
                case 3:
                    cardBean = playerBean.cards_foodStreet[0];
                    break;
                case 4:
                    cardBean = playerBean.cards_river[0];
                    break;
                case 5:
                    cardBean = playerBean.cards_bjx[0];
                    break;
                case 6:
                    cardBean = playerBean.cards_xm[0];
                    break;
                case 7:
                    cardBean = playerBean.cards_gbx[0];
                    break;
                case 8:
                    cardBean = playerBean.cards_wwx[0];
                    break;
                default:
                    foreach (var OneCardBean in playerBean.cards_fence)
                    {
                        if (OneCardBean.type == type)
                        {
                            cardBean = OneCardBean;
                            break;
                        }
                    }
                    break;
            }
        }

        // Prefab_Cards is indexed by type - 1. Score badges appear only for scores above 0, using
        // numSprites[score - 1].
        var theCard = GameObject.Instantiate(Prefab_Cards[cardBean.type - 1]);
        var theCardControl = theCard.GetComponent<BearsPark_CardControl>();

        if (cardBean.score>0)
        {
            theCardControl.theScoreSpriteRender.sprite = numSprites[cardBean.score - 1];
        }

        theCardControl.bean = cardBean;
        return theCard;
    }

    /// <summary>
    /// 创建标谱牌
    /// </summary>
    /// <returns></returns>
    private GameObject CreateAScoreCard(BearsPark_ScoreCardBean theScoreCardBean)
    {
        // Shows the score digit on child 0. The score must be 1 or more to index numSprites.
        var theScoreCard = GameObject.Instantiate(Prefab_ScoreCard);
        var scoreSprite = theScoreCard.transform.GetChild(0).GetComponent<SpriteRenderer>();
        scoreSprite.sprite = numSprites[theScoreCardBean.score - 1];

        return theScoreCard;
    }

    /// <summary>
    /// 创建标谱牌
    /// </summary>
    /// <returns></returns>
    private GameObject CreateAUIScoreCard(BearsPark_ScoreCardBean theScoreCardBean)
    {
        // Canvas version of the score card. It uses the same numSprites lookup but sets it on an
        // Image.
        var theScoreCard = GameObject.Instantiate(Prefab_ScoreCard_UI);
        var scoreSprite = theScoreCard.transform.GetChild(0).GetComponent<Image>();
        scoreSprite.sprite = numSprites[theScoreCardBean.score - 1];
        return theScoreCard;
    }

    /// <summary>
    /// 创建荣誉牌
    /// </summary>
    /// <param name="theGoldCardBean"></param>
    /// <returns></returns>
    private GameObject CreateAGoldCard(BearsPark_GoldCardBean theGoldCardBean)
    {
        // The medal art comes from goldSprites_UI[type - 1], and the score is written as plain
        // text on child 0.
        var theGoldCard = GameObject.Instantiate(Prefab_GoldCard_UI);

        var theImage = theGoldCard.GetComponent<Image>();
        theImage.sprite = goldSprites_UI[theGoldCardBean.type-1];
        var scoreText = theGoldCard.transform.GetChild(0).GetComponent<Text>();
        scoreText.text = theGoldCardBean.score.ToString();
        return theGoldCard;
    }

    /// <summary>
    /// 创建一个选取卡牌
    /// </summary>
    /// <param name="theCardBean"></param>
    /// <returns></returns>
    private GameObject CreateAChooseCard(BearsPark_CardBean theCardBean,int countNum)
    {
        var theChooseCard = GameObject.Instantiate(Prefab_ChooseCard);
        var theChooseCardControl = theChooseCard.GetComponent<BearsPark_CardChooseControl>();
        theChooseCardControl.clickCallBack = ClickAChoosedCard;

        // Uses the same sprite rule as CreateAUICard.
        switch (theCardBean.type)
        {
            case 5:
                if (theCardBean.score > 1)
                {
                    theChooseCardControl.theImage.sprite = bjxHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    theChooseCardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            case 6:
                if (theCardBean.score > 1)
                {
                    theChooseCardControl.theImage.sprite = xmHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    theChooseCardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            case 7:
                if (theCardBean.score > 1)
                {
                    theChooseCardControl.theImage.sprite = gbxHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    theChooseCardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            case 8:
                if (theCardBean.score > 1)
                {
                    theChooseCardControl.theImage.sprite = wwxHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    theChooseCardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            default:
                theChooseCardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                break;
        }
        // The count badge appears only for stacks of two or more. Otherwise bg_num is left as the
        // prefab has it.
        if (countNum > 1)
        {
            theChooseCardControl.bg_num.SetActive(true);
            theChooseCardControl.text_num.text = countNum.ToString();
        }
        theChooseCardControl.bean = theCardBean;
        
        return theChooseCard;
    }
    /// <summary>
    /// 创建一个选取牌板
    /// </summary>
    /// <param name="theMapBean"></param>
    /// <returns></returns>
    private GameObject CreateAChooseMap(BearsPark_MapBean theMapBean,int mapIndex)
    {
        // mapIndex goes to the control, so the click on it can tell which offered map was picked.
        var theChooseMap = GameObject.Instantiate(Prefab_ChooseMap);
        var theChooseMapControl = theChooseMap.GetComponent<BearsPark_MapChooseControl>();
        theChooseMapControl.clickCallBack = ClickTheMap;
        theChooseMapControl.bean = theMapBean;
        theChooseMapControl.mapIndex = mapIndex;
        
        foreach (var pice in theMapBean.pices)
        {
            if (pice.actionType != 0)
            {
                // Uses the same x - 4y slot as CreateAMap, turning on the resource image before
                // setting its sprite.
                theChooseMapControl.theResourcesImage[pice.xy[0] - pice.xy[1]*4].gameObject.SetActive(true);
                theChooseMapControl.theResourcesImage[pice.xy[0] - pice.xy[1] * 4].sprite = resourceSprites[pice.actionType - 1];
            }
        }
        return theChooseMap;
    }


    #region 引导页面

    /// <summary>
    /// Fills the two guide seats. Seat 1 gets the logged-in user's profile with playerId -1000, and
    /// seat 0 gets a robot with playerId 0. Only these two entries of players are touched.
    /// </summary>
    private void SetUpGuidePlayers()
    {
        var player1 = players[1];
        var player1Bean = new BearsPark_PlayerBean
        {
            playerId = -1000,
            nickname = NetManager.Instance().userData.nickname,
            seatNum = 1,
            isVip = NetManager.Instance().userData.isvip,
            skinUrlList = NetManager.Instance().userData.wearedUrlList,
            iconUrl = NetManager.Instance().userData.iconurl
        };

        player1.bean = player1Bean;

        player1.nicknameLabel.text = player1Bean.nickname;
        // The head image loads from the first skin URL, so the user's wearedUrlList must hold at
        // least one entry.
        player1.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(player1Bean.skinUrlList[0], player1.headIconImage);
        player1.vip.SetActive(player1Bean.isVip);
        player1.seatNum.sprite = seatNumSprites[1];

        var player0 = players[0];
        var player0Bean = new BearsPark_PlayerBean
        {
            isrobot = true,
            playerId = 0,
            nickname = "机器人1号",
            seatNum = 0,
            skinUrlList = new List<string>() {"http://skins.example/skin/base.png"}
        };
        player0.bean = player0Bean;
        player0.nicknameLabel.text = player0Bean.nickname;
        player0.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(player0Bean.skinUrlList[0], player0.headIconImage);
        player0.vip.SetActive(player0Bean.isVip);
        player0.seatNum.sprite = seatNumSprites[0];
    }
    #endregion

    /// <summary>
    /// Builds two matching beans per seat. The AlvaraBasePlayerBean list goes to the master, and
    /// the BearsPark_PlayerBean is stored on the seat's view. Seat meSeat takes the logged-in
    /// user's data, and every other seat becomes a robot whose playerId is its seat index and whose
    /// name counts from i + 1.
    /// </summary>
    private List<AlvaraBasePlayerBean> CreateSingleGamePlayers()
    {
        var playerBeans = new List<AlvaraBasePlayerBean>();

        for (int i = 0; i < players.Count; i++)
        {
            var player = players[i];
            if (i == meSeat)
            {
                var basePlayerBean = new AlvaraBasePlayerBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    nickname = NetManager.Instance().userData.nickname,
                    seatNum = i,
                    isVip = NetManager.Instance().userData.isvip,
                    skinUrlList = NetManager.Instance().userData.wearedUrlList,
                    iconUrl = NetManager.Instance().userData.iconurl
                };
                playerBeans.Add(basePlayerBean);
                var beans = new BearsPark_PlayerBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    nickname = NetManager.Instance().userData.nickname,
                    seatNum = i,
                    isVip = NetManager.Instance().userData.isvip,
                    skinUrlList = NetManager.Instance().userData.wearedUrlList,
                    iconUrl = NetManager.Instance().userData.iconurl
                };
                player.bean = beans;
                player.nicknameLabel.text = beans.nickname;
                player.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(beans.skinUrlList[0], player.headIconImage);
                player.vip.SetActive(beans.isVip);
            }
            else
            {
                var basePlayerBean = new AlvaraBasePlayerBean
                {
                    isrobot = true,
                    playerId = i,
                    nickname = "机器人" + (i + 1) + "号",
                    seatNum = i,
                    skinUrlList = new List<string>() { "http://skins.example/skin/base.png" }
                };
                playerBeans.Add(basePlayerBean);

                var beans = new BearsPark_PlayerBean
                {
                    isrobot = true,
                    playerId = i,
                    nickname = "机器人" + (i + 1) + "号",
                    seatNum = i,
                    skinUrlList = new List<string>() { "http://skins.example/skin/base.png" }
                };
                player.bean = beans;
                player.nicknameLabel.text = beans.nickname;
                player.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(beans.skinUrlList[0], player.headIconImage);
                player.vip.SetActive(beans.isVip);
            }
            // Set after both branches, so each seat shows the badge for its list index i.
            player.seatNum.sprite = seatNumSprites[i];
        }
        return playerBeans;
    }
    #endregion

    #region Online游戏

    /// <summary>
    /// Pushes every room member's data from NetManager into the seat matching its seatNum. Members
    /// are matched by seat, not by player id.
    /// </summary>
    public void RefreshOnlineGamePlayers()
    {
        foreach (var theMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            var bean = new BearsPark_PlayerBean()
            {
                playerId = theMemberData.userid,
                nickname = theMemberData.nickName,
                iconUrl = theMemberData.iconUrl,
                seatNum = theMemberData.seatNum,
                offLine = theMemberData.offLine,
                skinUrlList = theMemberData.skinUrlList,
                isVip = theMemberData.isvip
            };
            RefreshplayerState(bean);
        }
    }

    /// <summary>
    /// Copies the fields into the seat's existing bean instead of replacing it, so player.bean must
    /// already be set and any fields not copied here keep their values. seatNum must be a valid
    /// index into players, and skinUrlList must hold at least one URL for the head image.
    /// </summary>
    private void RefreshplayerState(BearsPark_PlayerBean playerBean)
    {
        var player = players[playerBean.seatNum];
        player.bean.playerId = playerBean.playerId;
        player.bean.nickname = playerBean.nickname;
        player.bean.iconUrl = playerBean.iconUrl;
        player.bean.seatNum = playerBean.seatNum;
        player.bean.offLine = playerBean.offLine;
        player.bean.skinUrlList = playerBean.skinUrlList;
        player.bean.isVip = playerBean.isVip;

        player.seatNum.sprite = seatNumSprites[playerBean.seatNum];
        player.nicknameLabel.text = playerBean.nickname;
        player.vip.SetActive(playerBean.isVip);
        player.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.skinUrlList[0], player.headIconImage);
        player.offLineFlag.SetActive(playerBean.offLine);
    }
    #endregion


    #region 点击相关
    private void ClickCardUI(BearsPark_CardBean cardBean)
    {
        // In guide mode only pages 1 and 2 accept this click. There, step 0 moves on to step 1 and
        // the click goes through, while any later step ignores it. All other pages ignore it.
        if( BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            if( guideIndex == 1)
            {
                if( guideStep == 0)
                {
                    ShowGuideStep(1);
                }
                else
                {
                    return;
                }
            }
            else if( guideIndex == 2)
            {
                if (guideStep == 0)
                {
                    ShowGuideStep(1);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        // A new held card replaces any earlier one, which is removed first, so at most one card is
        // held at a time.
        if (actionType == BearsPark_PlayerActionState.CanAction)
        {
            soundPlayer.playSound(sound_sendResource);
            if (createCard_hold != null)
            {
                DeleteCardHold();
            }
            // With a null bean, CreateACard takes the first card of this type from the local
            // seat's pile.
            var theCardGameObject = CreateACard(meSeat,null,cardBean.type);

            createCard_hold = theCardGameObject.GetComponent<BearsPark_CardControl>();
            createCard_hold.ShowHelpLight(true);
            createCard_hold.theCollider.enabled = true;
            theCardGameObject.transform.SetParent(transform.GetChild(0),false);
            var positionTemp = theCardGameObject.transform.position;
            // Places the card 0.2 below the z of transform_center's child 1.
            positionTemp.z = transform_center.GetChild(1).position.z - 0.2f;
            theCardGameObject.transform.position = positionTemp;
            createCard_hold.clickCallBack = ClickCard;
            createCard_hold.dragCallBack = DragCard;
            createCard_hold.sureCallBack = PutCardSureClick;
            createCard_hold.cancelCallBack = CancelCardClick;

            // Records the pending placement with actionType 4 and the card type, for the later
            // sure or cancel step.
            actionBean_hold = new BearsPark_ActionBean
            {
                seatNum = meSeat,
                playerId = NetManager.Instance().userData.userid,
                actionType = 4,
                cardType = cardBean.type
            };
            createCard_hold.btn_Cancel.SetActive(true);
            // The lambdas read the createCard_hold field when an event fires, not the card made
            // here. A touch or button press on this card is handled by whatever card is held at
            // that moment.
            var eventTrigger = createCard_hold.transform.GetChild(0).GetComponent<EventTrigger>();
            var entry1 = new EventTrigger.Entry
            {
                eventID = EventTriggerType.PointerDown, callback = new EventTrigger.TriggerEvent()
            };
            entry1.callback.AddListener((arg0) => createCard_hold.Touch_Down_Bind(arg0));
            eventTrigger.triggers.Add(entry1);
            var entry2 = new EventTrigger.Entry
            {
                eventID = EventTriggerType.Drag, callback = new EventTrigger.TriggerEvent()
            };
            entry2.callback.AddListener((arg0) => createCard_hold.Touch_Drag_Bind(arg0));
            eventTrigger.triggers.Add(entry2);
            var entry3 = new EventTrigger.Entry
            {
                eventID = EventTriggerType.PointerUp, callback = new EventTrigger.TriggerEvent()
            };
            entry3.callback.AddListener((arg0) => createCard_hold.Touch_Up_Bind(arg0));
            eventTrigger.triggers.Add(entry3);
            var eventTrigger1 = createCard_hold.btn_Sure.GetComponent<EventTrigger>();
            var entry4 = new EventTrigger.Entry
            {
                eventID = EventTriggerType.PointerClick, callback = new EventTrigger.TriggerEvent()
            };
            entry4.callback.AddListener((arg0) => createCard_hold.Btn_Sure_Click());
            eventTrigger1.triggers.Add(entry4);

            var eventTrigger2 = createCard_hold.btn_Cancel.GetComponent<EventTrigger>();
            var entry5 = new EventTrigger.Entry
            {
                eventID = EventTriggerType.PointerClick, callback = new EventTrigger.TriggerEvent()
            };
            entry5.callback.AddListener((arg0) => createCard_hold.Btn_Cancel_Click());
            eventTrigger2.triggers.Add(entry5);
        }
    }

    /// <summary>
    /// 玩家拿取放在指定的位置
    /// </summary>
    /// <param name="theCard"></param>
    private void ClickCard(BearsPark_CardControl theCard)
    {
        // Turns the held card one step. rotateIndex cycles through 0 to 11, and 12 wraps to 0.
        // After the turn animation, the card snaps to the nearest map piece and the sure button
        // shows only if the placement is legal there.
        soundPlayer.playSound(sound_rotateCard);
        int index = theCard.bean.rotateIndex;
        // Guide gating. On page 1, index 6 moves on to step 2 and index 7 blocks the turn. On page
        // 2, the same happens for index 0 and index 1. Any other index turns normally.
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            if(guideIndex == 1)
            {
                if(index == 6)
                {
                    ShowGuideStep(2);
                }
                else if(index == 7)
                {
                    return;
                }
            }
            else if(guideIndex == 2)
            {
                if (index == 0)
                {
                    ShowGuideStep(2);
                }
                else if (index == 1)
                {
                    return;
                }
            }
        }

        index++;
        if (index == 12)
        {
            index = 0;
        }

        // Hides the sure button and highlights while the shape changes, so a placement checked for
        // the old rotation cannot be confirmed.
        createCard_hold.btn_Sure.SetActive(false);
        ShowHighlightMapPices(false);
        ChangeCardShape(createCard_hold,index,true,() =>
        {
            createCard_hold.btn_Sure.SetActive(false);
            ShowHighlightMapPices(false);
            var mapPieceControls = players[meSeat].mapPiceControls;
            // Picks the map piece nearest the card's anchor, child 0 of child 0. Vector2.Distance
            // drops z, and a tie keeps the earlier piece, starting from piece 0.
            var firstPice = mapPieceControls[0];
            for (int i = 0; i < mapPieceControls.Count; i++)
            {
                if (i != 0)
                {
                    var theControl = mapPieceControls[i];
                    if (Vector2.Distance(theControl.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position) < Vector2.Distance(firstPice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position))
                    {
                        firstPice = theControl;
                    }
                }
            }

            coverFirstPice = firstPice;

            // A null result means the rotated card cannot be placed at that piece. coverPices
            // keeps the result for the sure step.
            coverPices = JudgeCanPutCard(createCard_hold,firstPice);

            if (coverPices != null)
            {
                createCard_hold.btn_Sure.SetActive(true);
                // The sure button grows from scale 0 to 1 over 0.2 seconds through DOTween.
                createCard_hold.btn_Sure.transform.localScale = Vector3.zero;
                createCard_hold.btn_Sure.transform.DOScale(1f, 0.2f);
                ShowHighlightMapPices(true);
            }
        });
    }

    #endregion
}
