// The Santorini scene: Root (found by name by NetRecvMsgSantorini) with its GameControl, and the
// lists the scene fills in the editor: 25 board squares (each with its four level anchors), 5
// builders, 10 god cards in their group, 2 player panels; and the block prefabs' script.
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildSantorini()
        {
            var root = new GameObject("Root");
            var game = root.AddComponent<Santorini.GameControl>();
            for (int i = 0; i < 25; i++)
            {
                Transform square = root.transform.Find("DeskLayer/Desk" + i);
                for (int level = 0; level < 4; level++) square.Find("Level" + level);
                var d = square.gameObject.AddComponent<Santorini.DeskControl>();
                d.deskIndex = i;
                game.desk.Add(d.gameObject);
            }
            for (int i = 0; i < 5; i++)
            {
                var p = Make(root.transform, "PlayerLayer/Builder" + i, typeof(Santorini.PlayerControl)) as Santorini.PlayerControl;
                p.playerIndex = i;
                p.transform.Find("Model"); p.transform.Find("Mark");
                game.players.Add(p.gameObject);
            }
            // The god cards' group (hidden until the draft): the pool of the ten cards, the info bar with its text, the two
            // slots the dealt pair goes to; each card knows its place and has its confirm button (hidden) as child 1.
            Transform group = root.transform.Find("UILayer/Canvas/CardGroup");
            Set(game, "cardGroup", group.gameObject);
            for (int i = 0; i < 10; i++)
            {
                var card = (Santorini.CardControl)Make(group, "Pool/Card" + i, typeof(Santorini.CardControl));
                card.index = i;
                card.transform.Find("Frame");
                var confirm = (Button)Make(card.transform, "Confirm", typeof(Button));
                UnityEventTools.AddPersistentListener(confirm.onClick, game.clickConfirmButton);
                confirm.gameObject.SetActive(false);
                game.godCards.Add(card.gameObject);
            }
            group.Find("Info/Text").gameObject.AddComponent<Text>();
            group.Find("Slots/Slot0"); group.Find("Slots/Slot1");
            group.gameObject.SetActive(false);
            for (int i = 0; i < 2; i++)
            {
                Transform info = root.transform.Find("UILayer/Canvas/PlayersInfo/Player" + i);
                for (int k = 0; k < 13; k++)
                    if (k != 5) { info.Find("Item" + k + "/A"); info.Find("Item" + k + "/B"); }
                    else info.Find("Item5");   // holds only the god card the player is given
                game.playerInfos.Add(info.gameObject);
            }
            foreach (GameObject block in new[] { game.Prefab_firstFloors, game.Prefab_secondFloors, game.Prefab_thirdFloors, game.Prefab_housetops })
                if (block.GetComponents<Santorini.BuildingControl>().Length == 0) block.AddComponent<Santorini.BuildingControl>();
            game.gameHint.transform.Find("Text").gameObject.AddComponent<Text>();
            game.arrCardSprite = new Sprite[10];
            for (int i = 0; i < 10; i++) game.arrCardSprite[i] = new Sprite { name = "card" + (46 + i) };
            game.audioPlayer.sounds = new AudioClip[20];
            for (int i = 0; i < 20; i++) game.audioPlayer.sounds[i] = new AudioClip();
            game.toast.transform.Find("Text").gameObject.AddComponent<Text>();
        }
    }
}
