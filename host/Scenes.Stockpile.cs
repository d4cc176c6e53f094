// The Stockpile scene: Canvas/Root (found by path by NetRecvMsgStockpile) with its StockpileGame;
// the five seats and the bidding layer's five areas the game trims to the player count, each with
// the child slots the code reaches by index, the card prefab's script and the company chooser's buttons
// with their touch handlers, the drag area's corners, the camera, and the sprite lists it indexes.
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Makes children "0".."n-1" below t (the slots the code reaches by GetChild).</summary>
        static Transform StockpileKids(Transform t, int n)
        {
            for (int i = 0; i < n; i++) t.Find(i.ToString());
            return t;
        }

        /// <summary>The touches reach a card's or a company button's script through an event trigger wired in the prefab
        /// and the scene (down, drag, up; a tap is an up where the down was).</summary>
        static void StockpileTouches(AlvaraBaseControl c)
        {
            var touch = c.gameObject.AddComponent<EventTrigger>();
            foreach (var (id, call) in new (EventTriggerType, UnityEngine.Events.UnityAction<BaseEventData>)[] {
                (EventTriggerType.PointerDown, c.Touch_Down_Bind), (EventTriggerType.Drag, c.Touch_Drag_Bind), (EventTriggerType.PointerUp, c.Touch_Up_Bind) })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                UnityEventTools.AddPersistentListener(entry.callback, call);
                touch.triggers.Add(entry);
            }
        }

        static void BuildStockpile()
        {
            var g = (Stockpile.StockpileGame)Make(Canvas(), "Root", typeof(Stockpile.StockpileGame));
            Transform root = g.transform;
            for (int i = 0; i < 5; i++)
            {
                Transform seat = StockpileKids(root.Find("Players/Player" + i), 8);
                StockpileKids(seat.Find("5"), 5);
                seat.Find("7").gameObject.AddComponent<Text>();
                var p = seat.gameObject.AddComponent<StockpilePlayerManager>();
                p.flag_turn.AddComponent<Image>();
                g.playerControls.Add(p);
                // The bidding areas are the bidding layer's first children; the start cards lie after them.
                Transform area = StockpileKids(g.view_biddingLayer.transform.Find("Area" + i), 2);
                StockpileKids(area.Find("1"), 8);
                foreach (Transform price in area.Find("1")) price.gameObject.AddComponent<Image>();
                var b = area.gameObject.AddComponent<StockpileBiddingManager>();
                b.biddingIndex = i;
                for (int k = 0; k < 8; k++) b.priceButton.Add(area.Find("1/" + k).gameObject);
                g.biddingArea.Add(area.gameObject);
            }
            StockpileKids(g.prefab_card.transform, 3);
            var card = g.prefab_card.AddComponent<StockpileCardManager>();
            Set(card, "mFront", g.prefab_card.transform.Find("0").gameObject);
            Set(card, "mBack", g.prefab_card.transform.Find("1").gameObject);
            StockpileTouches(card);
            // The canvas is drawn by the scene's camera, one world unit a pixel, so a card dragged (moved by the
            // pointer's world delta) follows the pointer; it moves only inside the drag area's corners (right-top, left-bottom).
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographicSize = Screen.height / 2f;
            camera.transform.position = new Vector3(0, 0, -10f);
            // The drag area (chosen): the whole screen around the canvas's centre.
            g.view_touchMarker.Find("0").position = new Vector3(Screen.width / 2f, Screen.height / 2f);
            g.view_touchMarker.Find("1").position = new Vector3(-Screen.width / 2f, -Screen.height / 2f);
            foreach (List<Sprite> list in new[] { g.playerSeatSprites, g.companyCardsSprites, g.forecastCardsSprite, g.actionCardsUpOrDown,
                g.actionCardsPay, g.stockpileCardsSprite, g.roundNumSprite, g.companyValueSprite, g.playerBtnBgSprite, g.doubleCompanySprite })
                for (int i = 0; i < 40; i++) list.Add(new Sprite { name = "s" + i });
            StockpileKids(g.view_nowRound.transform, 2).Find("1").gameObject.AddComponent<Image>();
            for (int i = 0; i < 6; i++)
            {
                Transform company = StockpileKids(g.comPanyValueLayer.transform.Find("Company" + i), 4);
                StockpileKids(company.Find("0"), 1).Find("0").gameObject.AddComponent<Text>();
                Transform button = StockpileKids(g.view_chooseCompany.transform.Find("0").parent, 3).Find("2/Company" + i);
                StockpileKids(StockpileKids(button, 3).Find("2"), 1);
                // The company's rise and fall marks and the button's selected mark start hidden; choosing the company shows them.
                foreach (Transform mark in new[] { company.Find("2"), company.Find("3"), button.Find("2/0") }) mark.gameObject.SetActive(false);
                var pick = button.gameObject.AddComponent<StockpileCompanyButtonManager>();
                pick.index = i;
                StockpileTouches(pick);
            }
            StockpileKids(g.view_sendMoney.transform, 3);
            StockpileKids(g.view_showMyCardsLayer.transform, 3);
            StockpileKids(StockpileKids(g.view_playCards.transform, 2).Find("1"), 2);     // the sold cards' holder and their anchor
            StockpileKids(g.cardsLayer.transform, 3);
            StockpileKids(g.img_cardBack.transform, 1);                              // where the final count's stock cards fly
            g.toast.transform.Find("Text").gameObject.AddComponent<Text>();
            // The guide's three pages, read by index (ShowGuidePage, ShowGuideStep), each step hidden until shown:
            // page 0 three steps (the tender's third holds its hints by index: the bidding areas, the finish
            // button, hidden until both cards lie, and the hand), page 1 two (the "no bid" button, the finish),
            // page 2 two (the stock card to sell, the finish).
            AlvaraGuidePages(g.guideView.transform, 3, 2, 2);
            Transform hints = StockpileKids(g.guideView.transform.Find("Page0/Step2/Hints"), 3);
            hints.Find("1").gameObject.SetActive(false);
            foreach (GameObject hidden in new[] { g.view_SureExit, g.alertView_exit, g.alertView_surrender, g.view_playCards, g.view_chooseCompany,
                g.checkCardView, g.view_showMyCardsLayer, g.guideView, g.otherViews, g.Btn_FinishAction, g.btn_comfirm })
                hidden.SetActive(false);
        }
    }
}
