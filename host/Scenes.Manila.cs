// The Manila scene: what it holds that nothing in the code creates. "Game" is the board: the
// channels, sea ports and wrecks the ships look up by path, three ships, four goods (each with the
// partner spots on its ship as children), the 24 red cost spots (ID = index, with cost and earnings), the
// pirates, the dice and five players; the panels sit under Canvas where the code finds them by path.
using System;
using System.Reflection;
using Manila;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildManila()
        {
            new GameObject("Main Camera", typeof(Camera));
            Transform canvas = Canvas();
            canvas.gameObject.SetActive(false);
            Button back = canvas.Find("RoomTop/Content/BtnGameBack").gameObject.AddComponent<Button>();
            canvas.Find("WatchPosition");
            Make(canvas, "PanelGuideNotice", typeof(MNL_PanelGameGuideNotice)).gameObject.SetActive(false);
            var market = (PanelMarketStockPrice)Make(canvas, "MarketStockPrice", typeof(PanelMarketStockPrice));
            for (int i = 1; i <= 4; i++)
            {
                market.transform.Find("StocksPrice/Price" + i + "/mask/layout");
                market.transform.Find("StocksPrice/Price" + i + "/TextPriceStock" + i).gameObject.AddComponent<Text>();
            }
            var panels = new PanelPlayer[5];
            for (int i = 0; i < 5; i++)
            {
                panels[i] = (PanelPlayer)Make(canvas, "PlayerInfo/player" + i, typeof(PanelPlayer));
                panels[i].gameObject.AddComponent<AsyncImageDownload>();
                panels[i].transform.Find("IconOffline");
                FillArrays(panels[i], 6);
            }
            canvas.gameObject.SetActive(true);

            Transform game = new GameObject("Game").transform;
            for (int i = 0; i < 17; i++) game.Find("Channel/channel" + i);
            var ports = new Port[6];
            string[] portPaths = { "SeaPort/portA", "SeaPort/portB", "SeaPort/portC", "Wreck/wreckA", "Wreck/wreckB", "Wreck/wreckC" };
            for (int i = 0; i < 6; i++) ports[i] = game.Find(portPaths[i]).gameObject.AddComponent<Port>();
            // Red cost spots: 0-10 on the board, 11-13 nutmeg, 14-16 silk, 17-19 ginseng, 20-23 jade (on the goods).
            // Chosen, the board game's printed values (the code fixes only the pirate captain's 5, in the tutorial, and
            // the insurance's 10 on placing): a spot's cost (navigators 2/5, pirates 5/5, ports and wrecks A-C 4/3/2,
            // insurance 0, nutmeg 2/3/4, silk 3/4/5, ginseng 1/2/3, jade 3/4/5/5), what a port's or wreck's spot earns
            // when a ship lies there (A-C 6/8/15; the insurance pays the wrecks' sums), what a docked good's seats share.
            int[] costs = { 2, 5, 5, 5, 4, 3, 2, 4, 3, 2, 0, 2, 3, 4, 3, 4, 5, 1, 2, 3, 3, 4, 5, 5 };
            int[] earns = { 0, 0, 0, 0, 6, 8, 15, 6, 8, 15, 10 };
            int[] goodsEarn = { 24, 30, 18, 36 };
            int[] firstOfGoods = { 11, 14, 17, 20, 24 };
            var spots = new RedCostButton[24];
            var goods = new Goods[4];
            for (int g = 0; g < 4; g++)
            {
                Transform stock = game.Find("Goods/stock" + g);
                for (int i = firstOfGoods[g]; i < firstOfGoods[g + 1]; i++) spots[i] = Spot(stock, i, costs[i], 0);
                goods[g] = stock.gameObject.AddComponent<Goods>();
                goods[g].id = g;
                goods[g].coinnum = goodsEarn[g];
            }
            for (int i = 0; i < 11; i++) spots[i] = Spot(game.Find("RedCostButtons"), i, costs[i], earns[i]);
            var ships = new Ship[3];
            for (int i = 0; i < 3; i++)
            {
                Transform ship = game.Find("Ships/ship" + i);
                ship.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "ship" + i };
                ships[i] = ship.gameObject.AddComponent<Ship>();
            }
            var pirates = game.Find("Pirates").gameObject.AddComponent<Pirates>();
            pirates.redCostButton_Pirate1 = spots[2];
            pirates.redCostButton_Pirate2 = spots[3];
            pirates.gameObject.AddComponent<BoxCollider2D>();
            var dice = game.Find("Dices").gameObject.AddComponent<DicesRock>();
            Fill(dice, "dices", 4);   // one die a good, by its id
            for (int i = 0; i < 5; i++)
            {
                var player = game.Find("Players/player" + i).gameObject.AddComponent<MNL_Player>();
                player.partnerPrefabs = new GameObject[6];
                for (int k = 0; k < 6; k++) player.partnerPrefabs[k] = ManilaPrefab("Partner" + k, typeof(Partner));
            }

            game.gameObject.SetActive(false);
            // The not-enough-gold dialogs stand beside panelPayCoinHint, one of each: the game's, the red spots', the bid's and the
            // share panel's fields and the mortgage question's point at these (each such field finds the one under Game).
            FillArrays(Make(game, "panelMortgageStock", typeof(PanelMortgageStock)), 4);   // a row a share
            Make(game, "panelMortgageHintMessage", typeof(PanelMortgageHintMessage));
            Make(game, "panelUnableActionHintMessage", typeof(PanelUnableActionHintMessage));
            var main = game.gameObject.AddComponent<MNL_MainGame>();
            main.panelPlayers = panels;
            main.ships = ships;
            main.goods = goods;
            main.ports = ports;
            main.redCostButtons = spots;
            Set(main, "pirates", pirates);
            Set(main, "dicesRock", dice);
            Set(main, "panelMarketStockPrice", market);
            foreach (FieldInfo f in typeof(MNL_MainGame).GetFields())
                if (f.GetValue(main) is Component panel && panel.GetType().Name.StartsWith("Panel")) FillArrays(panel, 6);
            game.gameObject.SetActive(true);
            // The dialogs and hints start hidden.
            foreach (Type t in new[] { typeof(PanelMortgageHintMessage), typeof(PanelUnableActionHintMessage), typeof(PanelPayCoinHint), typeof(PanelGameOver),
                typeof(PanelBidDirector), typeof(PanelBuyStock), typeof(PanelSelectStock), typeof(PanelShipSetPoint), typeof(PanelNavigatorMoveShip), typeof(PanelMortgageStock),
                typeof(PanelPirateBoardAction), typeof(PanelPirateRobberyAction), typeof(PanelPutPartnerToShip), typeof(PanelSkipPutPartner), typeof(PanelGameActionHint) })
                foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(t)) ((Component)o).gameObject.SetActive(false);
            main.panelGameOver.btn_zlbh.SetActive(false);   // Show turns on the one that fits an online seat's standings
            main.panelGameOver.btn_zsjl.SetActive(false);

            var guide = new GameObject("GameGuide");
            for (int i = 0; i < 30; i++) guide.transform.Find("Step" + i).gameObject.SetActive(false);
            guide.AddComponent<MNL_GameGuide>();
        }

        static RedCostButton Spot(Transform parent, int id, int cost, int coinnum)
        {
            var spot = parent.Find("spot" + id).gameObject.AddComponent<RedCostButton>();
            spot.ID = id;
            spot.cost = cost;
            spot.coinnum = coinnum;
            return spot;
        }

        static GameObject ManilaPrefab(string name, Type component)
        {
            var prefab = Resources.Load("Prefabs/Manila/" + name) as GameObject;
            if (prefab.GetComponents<Component>().Length < 2) prefab.AddComponent(component);
            return prefab;
        }

        /// <summary>Fills every empty array field of a component with n elements (see Fill).</summary>
        static void FillArrays(Component c, int n)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType())
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && ((Array)f.GetValue(c)).Length == 0)
                        Fill(c, f.Name, n);
        }
    }
}
