using System.Collections.Generic;
using LitJson;

namespace Stockpile
{
    public partial class StockpileGame : AlvaraBaseGameControl
    {
        /// <summary>
        /// The tutorial's three pages, each a snapshot in the form RecoverGame reads (a message
        /// whose body is a Stockpile_RecoverDataBean): page 0 the tender step (6), where the local
        /// seat 0 drags its two start cards onto the bidding areas; page 1 the bidding step (7),
        /// where the first pile's "no bid" button is taken; page 2 the selling step (9), where the
        /// stock card id 36 is the one card that can be sold. The cards come from Stockpile_Datas
        /// in their listed order, so every page is the same each time.
        /// </summary>
        public override void InitGuideData()
        {
            guideDatas = new string[]
            {
                GuidePage(6, 1),
                GuidePage(7, 1),
                GuidePage(9, 1),
            };
        }

        private string GuidePage(int step, int round)
        {
            Stockpile_Datas datas = new Stockpile_Datas();
            int playerCount = AlvaraBaseGameControl.playerNum;

            Stockpile_RecoverDataBean bean = new Stockpile_RecoverDataBean();
            bean.playerId = -1000;
            bean.currentSeatNum = 0;
            bean.startSeat = 0;
            bean.leftTime = 0;
            bean.nowGameRound = round;
            bean.nowGameStep = step;
            bean.companyValue = new List<int>();
            for (int i = 0; i < datas.cardsCompany.Count; i++)
            {
                bean.companyValue.Add(5);
            }
            bean.showCompanyCards = new List<Stockpile_CardBean>();
            bean.showForecastCards = new List<Stockpile_CardBean>();
            bean.showActionCards = new List<Stockpile_CardBean>();
            for (int i = 0; i < playerCount; i++)
            {
                bean.showCompanyCards.Add(datas.cardsCompany[i]);
                bean.showForecastCards.Add(datas.cardsForecast[i]);
            }

            bean.playersData = new List<Stockpile_PlayerBean>();
            for (int seat = 0; seat < playerCount; seat++)
            {
                Stockpile_PlayerBean player = new Stockpile_PlayerBean();
                player.seatNum = seat;
                player.playerId = seat == 0 ? -1000 : -1000 - seat;
                player.nickname = seat == 0 ? NetManager.Instance().userData.nickname : "机器人" + (seat + 1) + "号";
                player.money = 20;
                // Skins as the base control seats the tutorial: the player's worn ones, the computer's base skin.
                player.skinUrlList = seat == 0 ? NetManager.Instance().userData.wearedUrlList : new List<string> { "http://assets.example/game/skin/base.png" };
                // Seat 0 holds card 36 (company 4) so the selling page has it to drag.
                if (seat == 0)
                {
                    player.playerStockCards.Add(FindCard(datas.cardsStockpile, 36));
                }
                if (step == 6)
                {
                    player.playerStartActionCards.Add(datas.cardsStockpile[seat * 2]);
                    player.playerStartActionCards.Add(datas.cardsAction[seat]);
                }
                bean.playersData.Add(player);
            }
            if (bean.biddingBeans.Count > playerCount)
            {
                bean.biddingBeans.RemoveRange(playerCount, bean.biddingBeans.Count - playerCount);
            }

            AlvaraBaseMessageBean message = new AlvaraBaseMessageBean();
            message.fromserver = true;
            message.body = JsonMapper.ToJson(bean);
            return JsonMapper.ToJson(message);
        }

        private static Stockpile_CardBean FindCard(List<Stockpile_CardBean> cards, int id)
        {
            foreach (var card in cards)
            {
                if (card.id == id)
                {
                    return card;
                }
            }
            return cards[0];
        }
    }
}
