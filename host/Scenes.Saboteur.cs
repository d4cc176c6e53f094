// The Saboteur scene: Canvas/GameRoot (found by path by NetRecvMsgSaboteur and by name by the guide)
// with the guide, the root control and its voice control (three audio sources, the clip and button
// tables); the 10 seats (tapped to pick a player, framed when pickable); the 45 maze cells (5 rows
// of 9; mapinfo keys are their sibling indexes); the 11 role cards dealt at a round's start; the
// sprite tables; the maze confirm window (hidden; its buttons under Root); the repair window
// (hidden; its tool buttons under btns and its confirm); the guide's six lesson buttons; and the
// card prefabs "card<id>", each with its Saboteur_Card (and the Button it listens to).
using UnityEngine;
using UnityEngine.UI;
using Saboteur;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildSaboteur()
        {
            Transform gameRoot = Canvas().Find("GameRoot");
            for (int i = 0; i < 3; i++) gameRoot.gameObject.AddComponent<AudioSource>();
            var voice = gameRoot.gameObject.AddComponent<Saboteur_GVoiceControl>();
            voice.processAudio = Blanks<AudioClip>(20, "clip"); voice.clickAudio = Blanks<AudioClip>(20, "clip"); voice.bgAudio = Blanks<AudioClip>(1, "clip");
            voice.micBtnBgs = Blanks<Sprite>(2, "mic"); voice.speakerBtnBgs = Blanks<Sprite>(2, "speaker");
            // The guide sits on GameRoot (its Instance() finds it there) and is the control's gameGuide.
            gameRoot.gameObject.AddComponent<Saboteur_GameGuide>();
            var root = gameRoot.gameObject.AddComponent<Saboteur_GameRootControl>();
            for (int i = 0; i < 10; i++)
            {
                Transform seat = root.playerRoot.Find("Player" + i);
                seat.gameObject.AddComponent<Saboteur_PlayerItem>();
                seat.Find("ImageFrame").gameObject.SetActive(false);
            }
            for (int i = 0; i < 45; i++) root.mazeRoot.Find("Maze" + i).gameObject.AddComponent<Saboteur_PosAchor>();
            for (int i = 0; i < 11; i++) { root.chooseRoot.transform.Find("Role" + i + "/ImageFront"); root.chooseRoot.transform.Find("Role" + i + "/ImageBack"); }
            root.imageNumBgs = Blanks<Sprite>(2, "numbg");
            root.playerRoles = Blanks<Sprite>(3, "playerrole");
            root.brokenTags = Blanks<Sprite>(3, "broken");
            root.tileCards = Blanks<Sprite>(45, "tile");
            root.tileUtils = Blanks<Sprite>(2, "tileutil");
            root.roles = Blanks<Sprite>(3, "role");
            root.numbers = Blanks<Sprite>(10, "number");
            root.roundNums = Blanks<Sprite>(4, "roundnum");
            root.roundTitles = Blanks<Sprite>(4, "roundtitle");
            root.TurnFrameAnimSprites = Blanks<Sprite>(8, "turnframe");
            for (int id = 0; id <= 40; id++)
            {
                GameObject card = Resources.Load<GameObject>("Saboteur/card" + id);
                card.name = "card" + id;
                if (card.GetComponents<Saboteur_Card>().Length == 0) card.AddComponent<Saboteur_Card>().cardId = id;
                root.cardPrefabs.Add(card);
            }
            root.bottom.Find("ButtonRemove").gameObject.SetActive(false);
            var confirm = root.mazeConfirm.gameObject.AddComponent<Saboteur_MazeConfirm>();
            foreach (string b in new[] { "Confirm", "Cancel", "Rotate" })
                Set(confirm, "button" + b, root.mazeConfirm.Find("Root/Button" + b).gameObject.AddComponent<Button>());
            root.mazeConfirm.gameObject.SetActive(false);
            // The repair window's tool buttons (Light, Car, Hoe: their order is the tool's), each with its hidden
            // picked mark, and its confirm.
            foreach (string b in new[] { "Light", "Car", "Hoe" })
            {
                Make(root.repairConfirm, "btns/Button" + b, typeof(Button));
                Make(root.repairConfirm, "btns/Button" + b + "/Image", typeof(Image)).gameObject.SetActive(false);
            }
            Make(root.repairConfirm, "ButtonConfirm", typeof(Button));
            root.repairConfirm.gameObject.AddComponent<Saboteur_RepairConfirm>();
            root.repairConfirm.gameObject.SetActive(false);
            var guide = gameRoot.GetComponent<Saboteur_GameGuide>();
            for (int i = 0; i < 6; i++) guide.switchRoot.Find("Lesson" + i).gameObject.AddComponent<Image>();
            guide.switchRoot.gameObject.SetActive(false);
            guide.enterBtnBgs = Blanks<Sprite>(2, "enter");
        }
    }
}
