// The Manila scene: what it holds that nothing in the code creates. "Game" is the board: the
// channels, sea ports and wrecks the ships look up by path, three ships, four goods (each with the
// partner spots on its ship as children), the 24 red cost spots (ID = index), the pirates, the dice
// and five players; the panels sit under Canvas where the code finds them by path.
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
            int[] firstOfGoods = { 11, 14, 17, 20, 24 };
            var spots = new RedCostButton[24];
            var goods = new Goods[4];
            for (int g = 0; g < 4; g++)
            {
                Transform stock = game.Find("Goods/stock" + g);
                for (int i = firstOfGoods[g]; i < firstOfGoods[g + 1]; i++) spots[i] = Spot(stock, i);
                goods[g] = stock.gameObject.AddComponent<Goods>();
            }
            for (int i = 0; i < 11; i++) spots[i] = Spot(game.Find("RedCostButtons"), i);
            var ships = new Ship[3];
            for (int i = 0; i < 3; i++)
            {
                Transform ship = game.Find("Ships/ship" + i);
                ship.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "ship" + i };
                ships[i] = ship.gameObject.AddComponent<Ship>();
            }
            var pirates = game.Find("Pirates").gameObject.AddComponent<Pirates>();
            pirates.gameObject.AddComponent<BoxCollider2D>();
            var dice = game.Find("Dices").gameObject.AddComponent<DicesRock>();
            Fill(dice, "dices", 3);
            for (int i = 0; i < 5; i++)
            {
                var player = game.Find("Players/player" + i).gameObject.AddComponent<MNL_Player>();
                player.partnerPrefabs = new GameObject[6];
                for (int k = 0; k < 6; k++) player.partnerPrefabs[k] = ManilaPrefab("Partner" + k, typeof(Partner));
            }

            game.gameObject.SetActive(false);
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

            var guide = new GameObject("GameGuide");
            for (int i = 0; i < 30; i++) guide.transform.Find("Step" + i).gameObject.SetActive(false);
            guide.AddComponent<MNL_GameGuide>();
        }

        static RedCostButton Spot(Transform parent, int id)
        {
            var spot = parent.Find("spot" + id).gameObject.AddComponent<RedCostButton>();
            spot.ID = id;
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
