// The LoveLetter scene: Canvas/GameRoot with the table (LLGame), its four seats named 0 to 3, the
// hand, pile, discard and guess panels, the eight card prefabs (named by card code) it deals from, the
// play-result prefab's guess sprites and the card preview prefab with its item slots.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static GameObject[] llCards;

        static void BuildLoveLetter()
        {
            var go = new GameObject("GameRoot");
            go.SetActive(false);
            go.transform.SetParent(Canvas(), false);
            var game = go.AddComponent<LLGame>();
            Transform t = go.transform;
            Set(game, "playerRoot", t.Find("PlayerRoot"));
            Set(game, "removeCardRoot", t.Find("RemoveCardRoot"));
            Set(game, "handCardRoot", t.Find("HandCardRoot"));
            Set(game, "toPlayer", null);
            Set(game.playerRoot.gameObject.AddComponent<LLPlayerRoot>(), "lightfire", Resources.Load<GameObject>("LoveLetter/lightfire"));
            for (int i = 0; i < 4; i++)
            {
                BlankArtLists(Make(game.playerRoot, i.ToString(), typeof(LLPlayer)), 4);
                for (int pip = 0; pip < 7; pip++) Make(game.playerRoot, i + "/Score/" + pip, typeof(Image));   // the score pips
            }
            game.handCardRoot.gameObject.AddComponent<LLHandCardRoot>();
            game.readyCardRoot.gameObject.AddComponent<LLReadyCardRootController>();
            game.abandonCardRoot.gameObject.AddComponent<LLAbandonCardController>();
            var guess = game.guardGuessRoot.gameObject.AddComponent<LLGuardGuessPanel>();
            // A button a card the Guard can name (2 to 8) and the cancel, wired as the editor does.
            for (int code = 2; code <= 8; code++)
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(Make(guess.transform, "Mask/BG/Card" + code, typeof(Button)).GetComponent<Button>().onClick, guess.CardClick, code);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Make(guess.transform, "Mask/BG/ButtonCancel", typeof(Button)).GetComponent<Button>().onClick, guess.CancelClick);
            // The panel stands as HideGuessPanel leaves it until a Guard opens it: BG up at 842, taking no taps, inactive.
            guess.transform.Find("Mask/BG").localPosition = Vector3.up * 842;
            guess.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
            guess.gameObject.SetActive(false);
            FieldPrefabOf(game, "MessageBoxPrefab").AddComponent<LLMessageBox>();
            FieldPrefabOf(game, "panelConfirmPrefab").AddComponent<LLConfirmController>();
            if (llCards == null)
            {
                llCards = new GameObject[8];
                for (int code = 1; code <= 8; code++)
                {
                    GameObject card = Resources.Load<GameObject>("LoveLetter/Cards/" + code);
                    card.name = code.ToString();
                    card.AddComponent<Image>().sprite = new Sprite { name = "card" + code };
                    card.AddComponent<LLCard>().cardCode = code;
                    card.transform.Find("ImageBack").gameObject.SetActive(false);   // shown by the code for cards seen from the back
                    llCards[code - 1] = card;
                }
            }
            game.cardsList = llCards;
            // The play-result prefab's guess sprites, one per card code (read by code - 1).
            FieldPrefabOf(game, "panelPlayResultPrefab").AddComponent<LLPlayResultController>().GuardGuseeCodes = System.Array.ConvertAll(llCards, c => new Sprite { name = "guess" + c.name });
            // The card preview prefab: its ShownCard row, as wide as its three slots are spread over (a cell
            // each), has two fixed children, then three item slots, each taking the drags that move the row.
            GameObject preview = Resources.Load<GameObject>("LoveLetter/ShowCardStack");
            if (preview.transform.childCount == 0)
            {
                preview.AddComponent<LLShowCardController>();
                var row = preview.transform.Find("ShownCard").gameObject.AddComponent<LLShowCard>();
                row.cards = new System.Collections.Generic.List<GameObject>(llCards);
                row.startCenterIndex = 1;   // the middle slot opens in the centre, the first card's slot on its left
                ((RectTransform)row.transform).sizeDelta = new Vector2(row.cellWidth * 3, 100);
                row.transform.Find("Fixed0"); row.transform.Find("Fixed1");
                for (int i = 0; i < 3; i++)
                {
                    GameObject slot = row.transform.Find("Item" + i).gameObject;
                    slot.AddComponent<LLShowCardItem>();
                    slot.AddComponent<LLDragEnhanceView>();
                }
            }
            Set(game, "ShowCardStackPrefab", preview);
            Set(game.abandonCardRoot.GetComponent<LLAbandonCardController>(), "showCardStackPrefab", preview);
            BlankArtLists(new GameObject("LLAudioManager").AddComponent<LLAudioManager>(), 20);
            go.SetActive(true);
        }

        /// <summary>The blank prefab the stand-in put in a component's field.</summary>
        static GameObject FieldPrefabOf(Component c, string field)
        {
            return (GameObject)c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(c);
        }
    }
}
