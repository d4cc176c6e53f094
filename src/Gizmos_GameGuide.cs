using System.Collections.Generic;
using LitJson;

/// <summary>
/// The tutorial's tables, each a message in the form RecoverGame reads (body a
/// Gizmos_RecoverDataBean), for the steps the table checks: page 0, the local seat 0 searches the
/// level-2 deck and takes a ball; page 1, it builds the level-3 card in row 3 slot 0 (id 95, four
/// yellow) by turning its blue ball into yellow with card 9 and splitting a yellow with card 46.
/// The cards come from Gizmos_Datas in their listed order, so each page is the same every time.
/// </summary>
public static class Gizmos_GameGuide
{
    public static string[] Pages(int num)
    {
        return new string[] { Page(num, 0), Page(num, 1) };
    }

    private static string Page(int num, int page)
    {
        Gizmos_Datas datas = new Gizmos_Datas();
        Gizmos_RecoverDataBean bean = new Gizmos_RecoverDataBean
        {
            playerId = -1000,
            currentSeatNum = 0,
            currentActionState = 1,
            startSeat = 0,
            isFirstAct = false,
            playersData = new List<Gizmos_PlayerBean>(),
            showBalls = new List<int> { 1, 2, 3, 4, 2, 3 },
            boxBalls = new List<int>()
        };
        // Page 1's exchange cards are in the player's hands, not on the table.
        Gizmos_CardBean card9 = datas.cards1.Find(c => c.id == 9), card46 = datas.cards2.Find(c => c.id == 46);
        if (page == 1)
        {
            datas.cards1.Remove(card9);
            datas.cards2.Remove(card46);
        }
        List<Gizmos_CardBean> level3 = new List<Gizmos_CardBean>(datas.cards3);
        Gizmos_CardBean card95 = level3.Find(c => c.id == 95);
        level3.Remove(card95);
        level3.Insert(0, card95);
        bean.cards1_show = datas.cards1.GetRange(0, 4);
        bean.cards1 = datas.cards1.GetRange(4, datas.cards1.Count - 4);
        bean.cards2_show = datas.cards2.GetRange(0, 3);
        bean.cards2 = datas.cards2.GetRange(3, datas.cards2.Count - 3);
        bean.cards3_show = level3.GetRange(0, 2);
        bean.cards3 = level3.GetRange(2, level3.Count - 2);
        for (int color = 1; color <= 4; color++)
            for (int i = 0; i < 11; i++)
                bean.boxBalls.Add(color);

        for (int seat = 0; seat < num; seat++)
        {
            Gizmos_PlayerBean player = new Gizmos_PlayerBean();
            player.seatNum = seat;
            player.playerId = seat == 0 ? -1000 : -1000 - seat;
            player.nickname = seat == 0 ? NetManager.Instance().userData.nickname : "机器人" + (seat + 1) + "号";
            // Skins as the base control seats the tutorial: the player's worn ones, the computer's base skin.
            player.skinUrlList = seat == 0 ? NetManager.Instance().userData.wearedUrlList : new List<string> { "http://assets.example/game/skin/base.png" };
            player.BuildACard(datas.cardsStart[seat % datas.cardsStart.Count]);
            if (seat == 0)
            {
                if (page == 0)
                {
                    player.enableSearchNum = 1;
                    player.enableChooseBallNum = 1;
                }
                else
                {
                    player.BuildACard(card9);
                    player.BuildACard(card46);
                    player.black = 1;
                    player.blue = 1;
                    player.yellow = 2;
                    player.enableBuildCardNum = 1;
                }
            }
            bean.playersData.Add(player);
        }

        return JsonMapper.ToJson(new AlvaraBaseMessageBean { fromserver = true, body = JsonMapper.ToJson(bean) });
    }
}
