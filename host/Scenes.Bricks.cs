// The Bricks scene: Root (found by name by NetRecvMsgBricks) with its GameControl; the prefabs'
// scripts and slots (a home: 15 line slots, 25 wall cells, 8 floor slots; a plate: 4 tile slots;
// the centre plate: one tile container) and the position lists (a 4-player block then a
// 3-player block, as InitGame trims them); the guide's stages and tips.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildBricks()
        {
            // The GameControl's prefab and view fields are used straight after AddComponent, so
            // they must already be set when the component is added.
            var root = new GameObject("Root");
            var g = root.AddComponent<Bricks.GameControl>();
            // A home's three groups come in this order: the line slots, then the wall cells, then
            // the floor slots. BricksSlots only looks the slots up and adds nothing to them.
            BricksSlots(g.Prefab_home.transform, "Landing", 15);
            BricksSlots(g.Prefab_home.transform, "Collective", 25);
            BricksSlots(g.Prefab_home.transform, "Waste", 8);
            g.Prefab_home.AddComponent<Bricks.HomeControl>();
            BricksSlots(g.Prefab_dish.transform, "Tiles", 4);
            g.Prefab_dish.AddComponent<Bricks.DishControl>();
            g.Prefab_deskDish.transform.Find("Table/Tiles");
            g.Prefab_deskDish.AddComponent<Bricks.DishControl>();
            g.Prefab_player.AddComponent<Bricks.PlayerControl>();
            // Index i is the brick colour. The board prefab, the UI prefab and
            // UIBrakeControl.color all share it, so colour 3 is Brake3, UIBrake3 and color 3.
            g.Prefab_Brakes = new GameObject[5];
            g.Prefab_UIBrakes = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                g.Prefab_Brakes[i] = (GameObject)Resources.Load("Bricks/Brake" + i);
                g.Prefab_Brakes[i].GetComponent<Bricks.BrakeControl>();   // the engine stand-in adds it once (Resources.Load keeps the asset)
                g.Prefab_UIBrakes[i] = (GameObject)Resources.Load("Bricks/UIBrake" + i);
                g.Prefab_UIBrakes[i].GetComponent<UIBrakeControl>().color = i;
                g.Prefab_UIBrakes[i].transform.Find("Mark").gameObject.SetActive(false);
            }
            Transform t = root.transform;
            // There are seven of each so the 4-player block (indexes 0 to 3) and the 3-player
            // block (indexes 4 to 6) fit in one list.
            for (int i = 0; i < 7; i++)
            {
                g.homePositions.Add(t.Find("Positions/Home" + i).gameObject);
                g.homeWatchPoints.Add(t.Find("Positions/Watch" + i).gameObject);
                g.playerPositions.Add(t.Find("Positions/Player" + i).gameObject);
                g.aims.Add(t.Find("Positions/Aim" + i).gameObject);
            }
            for (int i = 0; i < 18; i++) g.dishPositions.Add(t.Find("Positions/Dish" + i).gameObject);
            Transform ui = t.Find("UILayer/Canvas");
            for (int i = 0; i < 4; i++)
            {
                var info = Make(ui, "HomeInfos/Info" + i, typeof(Bricks.InfoControl)) as Bricks.InfoControl;
                info.transform.Find("Turn/Fill").gameObject.AddComponent<Image>();
                info.transform.Find("Turn/Text").gameObject.AddComponent<Text>();
                // This fixes Turn at child index 3 of the info panel, wherever it sat in the
                // loaded panel.
                info.transform.Find("Turn").SetSiblingIndex(3);
                g.homeInfos.Add(info.gameObject);
                var name = Make(ui, "PlayersName/Name" + i, typeof(Bricks.InfoControl));
                // Offline is found through its Mark child, so the lookup throws if Mark is
                // missing. The three moves leave Offline, Text and Vip at child indexes 0, 1 and
                // 2, since each later move goes after the earlier ones.
                name.transform.Find("Offline/Mark").parent.SetSiblingIndex(0);
                name.transform.Find("Text").gameObject.AddComponent<Text>().transform.SetSiblingIndex(1);
                name.transform.Find("Vip").SetSiblingIndex(2);
                g.playersName.Add(name.gameObject);
            }
            for (int i = 0; i < 4; i++)
            {
                Transform info = g.panel_gameOver.transform.Find("Players/Player" + i);
                info.Find("Rank");
                info.Find("Head").gameObject.AddComponent<Image>();
                info.Find("Name").gameObject.AddComponent<Text>();
                info.Find("Score").gameObject.AddComponent<Text>();
                g.playerInfos.Add(info.gameObject);
            }
            for (int i = 0; i < 5; i++)
            {
                var line = Make(g.view_showBoard.transform, "Line" + i, typeof(UIPlaceControl)) as UIPlaceControl;
                line.line = i;
                for (int k = 0; k <= i; k++) line.transform.Find("Cell" + k).gameObject.AddComponent<Image>();
                g.view_showBoard_Lines.Add(line.gameObject);
            }
            for (int i = 0; i < 5; i++)
            {
                // Each colour's row has its place and two count parts, N1 and N2.
                g.view_showDish.transform.Find("Colors/Color" + i + "/Pos");
                g.view_showDish.transform.Find("Colors/Color" + i + "/Count/N1");
                g.view_showDish.transform.Find("Colors/Color" + i + "/Count/N2");
            }
            // A null group makes BricksSlots search the Choosed view itself.
            BricksSlots(g.view_showBoard_Choosed.transform, null, 5);
            g.choosedNum.transform.Find("N1").gameObject.AddComponent<Image>();
            g.choosedNum.transform.Find("N2").gameObject.AddComponent<Image>();
            // Index i in each list is the sprite named black+i or red+i, from 0 to 9.
            for (int i = 0; i < 10; i++) { g.blackNums.Add(new Sprite { name = "black" + i }); g.redNums.Add(new Sprite { name = "red" + i }); }
            g.audioPlayer.sounds = new AudioClip[20];
            for (int i = 0; i < 20; i++) g.audioPlayer.sounds[i] = new AudioClip();
            g.toast.transform.Find("Text").gameObject.AddComponent<Text>();
            var submit = g.btn_submit.AddComponent<Button>();
            submit.interactable = false;   // offered once a line is chosen
            // Btn_click_sure runs on each click, but only after the button is made interactable.
            submit.onClick.AddListener(g.Btn_click_sure);
            // The guide's two stages, read by index (GameControl.ShowNextGuide), each tip hidden until its step:
            // stage 0 has three tips (the third in three parts, its last hidden until its step), stage 1 two.
            int[][] tips = { new[] { 2, 0, 3 }, new[] { 2, 2 } };
            // Part k is shown only when k < 2. Stage 0's tip 0 shows both parts, tip 1 has none,
            // and tip 2 shows Part0 and Part1 and hides Part2. Stage 1's tips show both parts
            // each. Every tip and its stage start hidden; the stage is hidden once per tip, to the
            // same effect.
            for (int stage = 0; stage < 2; stage++)
                for (int tip = 0; tip < tips[stage].Length; tip++)
                {
                    Transform t2 = g.guideView.transform.Find("Stage" + stage + "/Tip" + tip);
                    for (int k = 0; k < tips[stage][tip]; k++) t2.Find("Part" + k).gameObject.SetActive(k < 2);
                    t2.gameObject.SetActive(false);
                    t2.parent.gameObject.SetActive(false);
                }
            // These are hidden last, after the lookups above have run on their children.
            foreach (GameObject hidden in new[] { g.panel_gameOver, g.view_SureExit, g.view_SureSurrender, g.btn_zlbh, g.btn_zsjl, g.guideView, g.btn_skipGuid, g.panel_choose, g.view_showDish, g.view_showBoard })
                hidden.SetActive(false);
        }

        static void BricksSlots(Transform parent, string group, int count)
        {
            // With a group name, the slots are looked up under that child. The found slots are not
            // kept, so a missing Slot only yields null, while a missing group throws on the first
            // Find.
            Transform p = group == null ? parent : parent.Find(group);
            for (int i = 0; i < count; i++) p.Find("Slot" + i);
        }
    }
}
