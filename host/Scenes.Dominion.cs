// The Dominion scene: the Canvas holds the game's audio, procedure and animation scripts and its
// card areas (found by name and wired to the animation's area fields), UIRoot with its controller,
// action buttons (each wired to its handler), return and give-up buttons and four seats; the confirm
// panel's prefab; one card prefab per CardKind name (back, and front with the card script, image,
// count and highlight). The audio manager, procedure and animation go first: the area controllers look them
// up when they wake.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildDominion()
        {
            Transform canvas = Canvas();
            var areas = new Dictionary<string, string>
            {
                { "transPlayerShowRoot", "PlayerShowRoot" }, { "transCashRoot", "CashCardRoot" }, { "transScoreRoot", "ScoreCardRoot" },
                { "transPurchaseRoot", "PurchaseCardRoot" }, { "transAbandonRoot", "AbandonRoot" }, { "transReadyRoot", "ReadyRoot" },
                { "transShownRoot", "ShownRoot" }, { "transHandRoot", "HandCardRoot" }, { "transUIRoot", "UIRoot" },
                { "transHarbingerRoot", "HarbingerRoot" }, { "transTempRoot", "TempRoot" }, { "transDestroyRoot", "DestroyRoot" },
                { "transTopAnimationRoot", "TopAnimationRoot" }, { "transBg", "Bg" },
            };
            Transform ui = canvas.Find("UIRoot");
            foreach (string info in new[] { "actionnum", "buynum", "goldnum" }) ui.Find("Infos/" + info).gameObject.AddComponent<Text>();
            foreach (string name in Enum.GetNames(typeof(Buttons)))
                ui.Find("Actions/" + name).gameObject.AddComponent<Button>().gameObject.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                foreach (string seat in new[] { "Players/ImagePlayer" + i, "Players/TextPlayer" + i, "Players/Avatar" + i, "Players/ImagePlayer" + i + "/ImageHighLight" })
                    ui.Find(seat).gameObject.SetActive(false);
                canvas.Find("PlayerShowRoot/ImagePlayer" + i).gameObject.SetActive(false);
            }
            var audio = canvas.gameObject.AddComponent<Dominion_AudioManager>();
            audio.actionAudio = Blanks<AudioClip>(13, "clip"); audio.cardAudio = new AudioClip[33];
            for (int i = 0; i < 33; i++) audio.cardAudio[i] = new AudioClip { name = "card" + (101 + i) }; audio.bgAudio = Blanks<AudioClip>(6, "clip");
            var procedure = canvas.gameObject.AddComponent<Dominion_GameProcedure>();
            var cards = new List<GameObject>();
            foreach (string name in Enum.GetNames(typeof(CardKind)))
            {
                var prefab = (GameObject)Resources.Load("Dominion/" + name);
                prefab.name = name;
                Transform front = prefab.transform.Find("front");   // child 0 the face, child 1 the back shown while a card turns
                prefab.transform.Find("back").gameObject.SetActive(false);
                front.Find("CardImage").GetComponent<Image>();   // GetComponent adds once: Resources.Load keeps the asset
                front.Find("ImageHighLight").gameObject.SetActive(false);
                front.Find("ImageBg");
                foreach (string effect in new[] { "destroyEffect", "removeEffect" }) front.Find(effect).gameObject.SetActive(false);
                // The corner count, the face's last two children (a pile's count; hidden on a single card).
                front.Find("NumImage");
                front.Find("TextNum").GetComponent<Text>();
                front.GetComponent<Dominion_Card>();
                cards.Add(prefab);
            }
            procedure.cardPrefabs = cards.ToArray();
            procedure.NumberSprites = Blanks<Sprite>(60, "num");   // read by a pile's card count
            // The animation goes before the area controllers, which look it up on the root when they wake.
            foreach (string area in areas.Values) canvas.Find(area);
            // The hand and temp areas hold cards; a loose face there is only one a drag or an enlarge left behind.
            foreach (string area in new[] { "HandCardRoot", "TempRoot" }) SceneData.Lacks(canvas.Find(area), "front");
            var anim = canvas.gameObject.AddComponent<Dominion_Animation>();
            foreach (var area in areas) Set(anim, area.Key, canvas.Find(area.Value));
            Set(anim, "handCtrl", canvas.Find("HandCardRoot").gameObject.AddComponent<Dominion_HandCardController>());
            canvas.Find("AbandonRoot").gameObject.AddComponent<Dominion_AbandonController>();
            canvas.Find("ReadyRoot").gameObject.AddComponent<Dominion_ReadyController>();
            canvas.Find("HarbingerRoot").gameObject.AddComponent<Dominion_HarbingerController>();
            canvas.Find("TempRoot").gameObject.AddComponent<Dominion_TempController>();
            var uiController = ui.gameObject.AddComponent<Dominion_UIRootController>();
            Set(uiController, "childTransforms", new[] { ui.Find("Players"), ui.Find("Infos"), ui.Find("Actions") });
            // Each action button runs its handler (ahead of the controller's own click guard, added when it starts).
            var handlers = new Dictionary<Buttons, UnityEngine.Events.UnityAction>
            {
                { Buttons.JieShuXingDong, uiController.Send_JIESHUXINGDONG }, { Buttons.JieShuGouMai, uiController.Send_JIESHUGOUMAI },
                { Buttons.ZiDongDaChuQianBi, uiController.Send_DAJIN }, { Buttons.QueRenXuanZe, uiController.Send_QUERENXUANZE },
                { Buttons.QueRenQiDiao, uiController.Send_QUERENQIDIAO }, { Buttons.QueRenShunXu, uiController.Send_QueRenShunXu },
                { Buttons.TiaoGuo, uiController.Send_TIAOGUO }, { Buttons.BaoLiu, uiController.Send_BAOLIU },
                { Buttons.DaChuXingDongKa, uiController.Send_DACHUXINGDONGKA }, { Buttons.BuDaChu, uiController.Send_BUDACHU },
                { Buttons.QueRenYiChu, uiController.Send_QUERENYICHU }, { Buttons.BuYiChu, uiController.Send_BUYICHU },
                { Buttons.FaDongJiNeng, uiController.Send_FADONGJINENG }, { Buttons.BuFaDongJiNeng, uiController.Send_BUFADONGJINENG },
            };
            foreach (var h in handlers) ui.Find("Actions/" + h.Key).GetComponent<Button>().onClick.AddListener(h.Value);
            // The return and give-up buttons ask through the confirm panel (its prefab: question text, confirm and cancel buttons).
            ui.Find("ButtonReturn").gameObject.AddComponent<Button>().onClick.AddListener(procedure.ReturnBtnClick);
            ui.Find("ButtonGiveUp").gameObject.AddComponent<Button>().onClick.AddListener(procedure.GiveUp);
            GameObject confirm = FieldPrefabOf(procedure, "panelConfirmPrefab");
            confirm.AddComponent<Dominion_ConfirmController>();
            confirm.transform.Find("Text").gameObject.AddComponent<Text>();
            foreach (string button in new[] { "ButtonConfirm", "ButtonCancel" }) confirm.transform.Find(button).gameObject.AddComponent<Button>();
        }
    }
}
