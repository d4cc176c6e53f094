/*
 * Runs the Stones table on top of the fields and handlers declared elsewhere in StonesGame: decks,
 * stones, nobles and cities are built as GameObjects from the bean lists. Each seat's choice for a
 * turn is gathered in its Player.actionBean (card_click, index_click, stones_click, stone_gold)
 * and shown in that seat's choose box. Btn_Submit_Click commits the local player's choice: it
 * sends the choice online and then calls playerChoosed. AfterPlayerChoosed refills an emptied
 * face-up slot and resets the choice; on the device, SingleAfterTurn and NextTurn then pass play
 * to the next seat through an invoked startTurn. me is the seat that RefreshplayerState matched to
 * the logged-in user, and most local actions do nothing while it is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Stones
{
    /// <summary>
    /// The table's own moves: building decks, stones, nobles and cities, the choose box, the local
    /// player's taps and buttons, the rules for taking stones, paying and nobles, the turn order of
    /// a game on the device, game over, voice and gifts.
    /// Layout read by index: stone indexes 15..20 are white, blue, green, red, brown and gold (21..26
    /// for the same piles in the east layout). cardGroup children: 0-11 face-up slots, 12/13/14 the
    /// level 3/2/1 draw piles, 21.. noble (or city) slots, 26.. reserve slots. cardGroup_east: 0-17
    /// face-up, 18/19/20 the draw piles, 21/22/23 the east draw piles, 24.. noble slots, 32..
    /// reserve slots. A player panel: child 0 turn ring, child 1 choose box (child 0 card slot,
    /// 1..3 stone slots), child 7 fortress count; texts live under its "Info" child.
    /// Messages the client sends: {"code":9,"body":ChooseResult} with the action numbers that
    /// ReceiveAMessage replays (1 buy, 2 take stones, 3 reserve, 4 buy reserved, 5 noble or city,
    /// 6 return a stone, 7/18 reserve from a pile, 8/9/10 fortress, 11 award round, 13 skill
    /// stone, 14 free card, 15 reserve noble).
    /// </summary>
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// The seat that played the first turn on the device. It is -1 until NextTurn first runs
        /// and records index_turn, and game over is checked each time play comes back to this seat.
        /// </summary>
        private int firstSeat = -1;
        /// <summary>
        /// The face-up slot that AfterPlayerChoosed last refilled; it is also the only entry of
        /// unableCardIndex, which keeps the award round off that new card.
        /// </summary>
        private int newCardIndex = -1;
        private List<int> unableCardIndex = new List<int>();
        /// <summary>
        /// Card objects the local player has reserved; a reserved card's number in an action 4
        /// message is its position in this list.
        /// </summary>
        private List<GameObject> cards_order = new List<GameObject>();
        /// <summary>
        /// Noble objects the local player has reserved, in the order of the check view's slots;
        /// PlayerMatchedNobles looks at them only for the local seat.
        /// </summary>
        private List<GameObject> myOrderNoble = new List<GameObject>();
        /// <summary>
        /// The level the local player may take during a free pick; 0 when there is no free pick.
        /// </summary>
        private int canClickCardLevel = 0;

        #region helpers
        private Player P(GameObject go) { return go.GetComponent<Player>(); }
        private GameMode Mode { get { return GameRuleSetting.instance().mode; } }
        /// <summary>
        /// History (replays) counts as net mode: choose boxes open at once and moves come from the
        /// server's data, but SendAction still sends only when the game is Online.
        /// </summary>
        private bool IsNetMode { get { return Mode == GameMode.Online || Mode == GameMode.History; } }

        private List<GameObject> StoneList(int index)
        {
            // Indexes 21..26 are the east layout's labels for the same piles, so 6 is taken off
            // first: 22 gives 16, the blue pile. Any other value gives null.
            switch (index >= 21 ? index - 6 : index)
            {
                case 15: return whiteStones;
                case 16: return blueStones;
                case 17: return greenStones;
                case 18: return redStones;
                case 19: return brownStones;
                case 20: return goldStones;
            }
            return null;
        }

        private GameObject StoneBoxOf(int index)
        {
            GameObject[] boxes = needShowEastCard
                ? new[] { stoneBox_whiteEast, stoneBox_blueEast, stoneBox_greenEast, stoneBox_redEast, stoneBox_brownEast, stoneBox_goldEast }
                : new[] { stoneBox_white, stoneBox_blue, stoneBox_green, stoneBox_red, stoneBox_brown, stoneBox_gold };
            // The table's east flag picks the set of boxes, not the index; the index only gives
            // the colour, so 21 and 15 both give the white box.
            return boxes[(index >= 21 ? index - 6 : index) - 15];
        }

        private int[] StoneCounts(StonesBean s) { return new[] { s.white, s.blue, s.green, s.red, s.brown, s.gold }; }
        private int[] CardCounts(PlayerBean b) { return new[] { b.whiteCards.Count, b.blueCards.Count, b.greenCards.Count, b.redCards.Count, b.brownCards.Count }; }

        /// <summary>
        /// Only the plain indexes 15..20 change the bean; any other value leaves it as it is.
        /// </summary>
        private void AddStone(StonesBean s, int index, int n)
        {
            switch (index)
            {
                case 15: s.white += n; break;
                case 16: s.blue += n; break;
                case 17: s.green += n; break;
                case 18: s.red += n; break;
                case 19: s.brown += n; break;
                case 20: s.gold += n; break;
            }
        }

        private List<CardBean> ColorList(PlayerBean b, int color)
        {
            switch (color)
            {
                case 1: return b.whiteCards;
                case 2: return b.blueCards;
                case 3: return b.greenCards;
                case 4: return b.redCards;
                // Any colour value outside 1..4 gives the brown list.
                default: return b.brownCards;
            }
        }

        private void SetText(Transform parent, string path, string text) { parent.Find(path).GetComponent<Text>().text = text; }

        private void DestroyObjects(IEnumerable<GameObject> objs)
        {
            if (objs == null) return;
            foreach (GameObject go in objs) if (go != null) Destroy(go);
        }

        /// <summary>
        /// The draw-pile child for a level. On the plain table it is 12 + (3 - level), so level 3
        /// is 12 and level 1 is 14; the east table starts at 18, or at 21 for the east piles.
        /// </summary>
        private int DeckSlot(int level, bool eastDeck) { return (needShowEastCard ? (eastDeck ? 21 : 18) : 12) + (3 - level); }
        private Transform SlotOf(int child) { return (needShowEastCard ? cardGroup_east : cardGroup).transform.GetChild(child); }
        private Transform NobleSlot(int i) { return SlotOf((needShowEastCard ? 24 : 21) + i); }

        private List<GameObject> DeckBySlot(int slot)
        {
            // Reverses DeckSlot: slot 13 on the plain table gives 3 - (13 - 12) = 2, and slot 22
            // on the east table gives level 2 of the east piles.
            int level = 3 - (slot - (needShowEastCard ? (slot >= 21 ? 21 : 18) : 12));
            bool east = needShowEastCard && slot >= 21;
            if (level == 3) return east ? level3Cards_east : level3Cards;
            if (level == 2) return east ? level2Cards_east : level2Cards;
            return east ? level1Cards_east : level1Cards;
        }

        /// <summary>Shows the score badge (child 0) and the cost slots (children 1..) of a card-like prefab.</summary>
        private void FillCostView(GameObject go, int score, int[] nums)
        {
            Sprite[] numSprites = { num1_stone, num2_stone, num3_stone, num4_stone, num5_stone, num6_stone, num7_stone };
            // The sixth background is for a city's "any" count, the sixth entry that initShowCitys
            // passes in.
            Sprite[] colorSprites = { bg_whiteCardNum, bg_blueCardNum, bg_greenCardNum, bg_redCardNum, bg_brownCardNum, bg_anyCardNum };
            if (score > 0 && go.transform.childCount > 0)
            {
                go.transform.GetChild(0).gameObject.SetActive(true);
                if (score <= 7) go.transform.GetChild(0).GetComponent<Image>().sprite = numSprites[score - 1];
            }
            // Cost slots are filled in order and only for colours that have a price, so a card
            // costing only blue and red uses slots 1 and 2; a colour past the last child is
            // dropped.
            int slot = 1;
            for (int k = 0; k < nums.Length; k++)
            {
                if (nums[k] <= 0 || slot >= go.transform.childCount) continue;
                Transform child = go.transform.GetChild(slot++);
                child.gameObject.SetActive(true);
                if (child.childCount > 1)
                {
                    child.GetChild(0).GetComponent<Image>().sprite = colorSprites[k];
                    child.GetChild(1).GetComponent<Text>().text = nums[k].ToString();
                }
            }
        }
        #endregion

        #region building the table
        /// <summary>
        /// Every card of a pile sits face down at that pile's slot, with its index set to the slot
        /// number, which DeckBySlot and Btn_Submit_Click later turn back into a level.
        /// </summary>
        private List<GameObject> BuildDeck(List<CardBean> beans, int level, bool east)
        {
            List<GameObject> list = new List<GameObject>();
            if (beans == null) return list;
            Transform slot = SlotOf(DeckSlot(level, east));
            Sprite[] backs = east ? new[] { eastCards1, eastCards2, eastCards3 } : new[] { cards1, cards2, cards3 };
            // The last bean is the top of the pile: addCard draws from the end of the list.
            foreach (CardBean bean in beans)
            {
                GameObject go = Instantiate(Prefab_cards);
                go.SetActive(true);
                go.transform.SetParent(showCardsLayer.transform, false);
                go.transform.position = slot.position;
                go.GetComponent<Image>().sprite = backs[level - 1];
                Card card = go.GetComponent<Card>();
                card.bean = bean;
                card.state = CardState.IsInCards;
                card.index = DeckSlot(level, east);
                card.clickCallBack = clickCard;
                list.Add(go);
            }
            return list;
        }

        /// <summary>
        /// The old face-up cards and piles are destroyed before the piles are rebuilt from
        /// cardBeans1..3; showCards is not filled again here.
        /// </summary>
        private void initStoneCards()
        {
            DestroyObjects(showCards);
            DestroyObjects(level1Cards); DestroyObjects(level2Cards); DestroyObjects(level3Cards);
            level3Cards = BuildDeck(cardBeans3, 3, false);
            level2Cards = BuildDeck(cardBeans2, 2, false);
            level1Cards = BuildDeck(cardBeans1, 1, false);
        }

        private void initEastCards()
        {
            DestroyObjects(level1Cards_east); DestroyObjects(level2Cards_east); DestroyObjects(level3Cards_east);
            level3Cards_east = BuildDeck(cardBeans3_east, 3, true);
            level2Cards_east = BuildDeck(cardBeans2_east, 2, true);
            level1Cards_east = BuildDeck(cardBeans1_east, 1, true);
        }

        /// <summary>
        /// Creates one stone of a plain index (15..20) at its pile box and adds it to that pile's
        /// list, so PayStone gives a stone back to the table simply by creating a new one.
        /// </summary>
        private GameObject NewStone(int index)
        {
            GameObject go = Instantiate(Prefab_stone);
            go.SetActive(true);
            go.transform.SetParent(stonesLayer.transform, false);
            go.transform.position = StoneBoxOf(index).transform.position;
            Sprite[] sprites = { whiteStone, blueStone, greenStone, redStone, brownStone, yellowStone };
            // sprites[index - 15] needs a plain index, which every caller here passes.
            go.GetComponent<Image>().sprite = sprites[index - 15];
            Stone stone = go.GetComponent<Stone>();
            stone.index = index;
            stone.choosed = false;
            stone.clickCallBack = clickStone;
            // Child 0 is the chosen mark; tapping it returns the stone.
            Transform mark = go.transform.childCount > 0 ? go.transform.GetChild(0) : go.transform.Find("Choosed");
            mark.gameObject.SetActive(false);
            DeleteStone delete = mark.GetComponent<DeleteStone>();
            delete.stone = go;
            delete.clickCallBack = clickDeleteStone;
            StoneList(index).Add(go);
            return go;
        }

        private void initStones()
        {
            foreach (List<GameObject> l in new[] { whiteStones, blueStones, greenStones, redStones, brownStones, goldStones }) DestroyObjects(l);
            whiteStones = new List<GameObject>(); blueStones = new List<GameObject>(); greenStones = new List<GameObject>();
            redStones = new List<GameObject>(); brownStones = new List<GameObject>(); goldStones = new List<GameObject>();
            // With no stone beans the six piles are left empty and their labels are not touched.
            if (stoneBeans == null) return;
            int[] counts = StoneCounts(stoneBeans);
            for (int i = 0; i < 6; i++)
            {
                for (int n = 0; n < counts[i]; n++) NewStone(15 + i);
                // On the east table the label index has 6 added, and showStonesNum takes it off
                // again.
                showStonesNum(15 + i + (needShowEastCard ? 6 : 0));
            }
        }

        private void initShowNobles()
        {
            DestroyObjects(showNobles);
            // The array has the same length as nobleBeans, so slot i matches bean i; skipped
            // entries stay null.
            showNobles = new GameObject[nobleBeans == null ? 0 : nobleBeans.Count];
            Sprite[] sprites = { bg_noble1, bg_noble2, bg_noble3, bg_noble4, bg_noble5, bg_noble6, bg_noble7, bg_noble8, bg_noble9, bg_noble10 };
            for (int i = 0; i < showNobles.Length; i++)
            {
                NobleCardBean bean = nobleBeans[i];
                // A noble someone already claimed is not shown; 0 from the server means unclaimed.
                if (bean == null || bean.userid > 0) continue;
                // Set to -1, the value that PlayerMatchedNobles treats as unclaimed.
                bean.userid = -1;
                GameObject go = Instantiate(Prefab_noble);
                go.SetActive(true);
                go.transform.SetParent(stonesLayer.transform, false);
                go.transform.position = NobleSlot(i).position;
                if (bean.id >= 1 && bean.id <= 10) go.GetComponent<Image>().sprite = sprites[bean.id - 1];
                FillCostView(go, bean.score, new[] { bean.white, bean.blue, bean.green, bean.red, bean.brown });
                Noble noble = go.GetComponent<Noble>();
                noble.bean = bean;
                noble.index = i;
                noble.clickable = false;
                noble.clickCallBack = ClickNoble;
                showNobles[i] = go;
            }
        }

        private void initShowCitys()
        {
            DestroyObjects(showCitys);
            // Cities use the same table slots as nobles (NobleSlot).
            showCitys = new GameObject[cityBeans == null ? 0 : cityBeans.Count];
            for (int i = 0; i < showCitys.Length; i++)
            {
                CityCardBean bean = cityBeans[i];
                if (bean == null) continue;
                GameObject go = Instantiate(Prefab_city);
                go.SetActive(true);
                go.transform.SetParent(stonesLayer.transform, false);
                go.transform.position = NobleSlot(i).position;
                FillCostView(go, bean.score, new[] { bean.white, bean.blue, bean.green, bean.red, bean.brown, bean.any });
                CityCard city = go.GetComponent<CityCard>();
                city.bean = bean;
                city.index = i;
                city.clickable = false;
                city.clickCallBack = ClickCity;
                showCitys[i] = go;
            }
        }

        /// <summary>Clears the table and every seat's holdings, keeping who sits where.</summary>
        private void ResetGame()
        {
            DestroyObjects(showCards); DestroyObjects(showNobles); DestroyObjects(showCitys); DestroyObjects(showSkills);
            foreach (List<GameObject> l in new[] { level1Cards, level2Cards, level3Cards, level1Cards_east, level2Cards_east, level3Cards_east,
                whiteStones, blueStones, greenStones, redStones, brownStones, goldStones, cards_order, myOrderNoble }) DestroyObjects(l);
            showCards = null; showNobles = null; showCitys = null; showSkills = null;
            cards_order = new List<GameObject>(); myOrderNoble = new List<GameObject>();
            if (players != null)
            {
                foreach (GameObject go in players)
                {
                    PlayerBean b = P(go).bean;
                    // Every seat starts again with no stones, cards, nobles or cities, a score of
                    // 0 and three fortresses.
                    b.stones = new StonesBean(); b.score = 0; b.fortressNum = 3;
                    b.whiteCards = new List<CardBean>(); b.blueCards = new List<CardBean>(); b.greenCards = new List<CardBean>();
                    b.redCards = new List<CardBean>(); b.brownCards = new List<CardBean>(); b.goldCards = new List<CardBean>();
                    b.wanteds = new List<CardBean>(); b.nobles = new List<NobleCardBean>(); b.orderNoble = new List<NobleCardBean>();
                    b.citys = new List<CityCardBean>(); b.isGetCityCard = false;
                    P(go).actionBean = new UserActionBean();
                    coverPlayer(false, go);
                    RefreshPlayerView(go);
                }
            }
            state = GameState.Wait;
            // index_turn goes back to seat 0 and firstSeat to -1, so the next NextTurn records a
            // new first seat.
            firstSeat = -1; index_turn = 0; timeNow = 0; newCardIndex = -1; canClickCardLevel = 0;
            isAwardRound = false; isFreePickCard = false; isOrderNoble = false;
            unableCardIndex.Clear();
            nobles_choose = null; citys_choose = null;
            btn_submit.SetActive(false);
            view_gameOver.SetActive(false);
        }
        #endregion

        #region views
        private void showStonesNum(int index)
        {
            // Takes either index form: 21..26 are turned into 15..20 before the pile and label are
            // looked up.
            int i = index >= 21 ? index - 6 : index;
            List<GameObject> list = StoneList(i);
            if (list == null) return;
            GameObject[] labels = { gameObject_whiteNum, gameObject_blueNum, gameObject_greenNum, gameObject_redNum, gameObject_brownNum, gameObject_goldNum };
            labels[i - 15].GetComponentInChildren<Text>().text = list.Count.ToString();
        }

        /// <summary>The local player's stone count out of the 10 allowed; choosing adds the stones in the box.</summary>
        private void ShowSelfStonesNum(bool choosing)
        {
            if (me == null) return;
            UserActionBean ab = P(me).actionBean;
            int n = P(me).bean.stones.allStoneNum();
            // The gold stone in the box counts as one, so a player holding 8 stones who reserves
            // with a gold sees 9/10.
            if (choosing) n += ab.stones_click.Count + (ab.stone_gold != null ? 1 : 0);
            label_stonesNum.GetComponentInChildren<Text>().text = n + "/10";
        }

        private void ShowPlayerFortressNum(GameObject thePlayer)
        {
            if (thePlayer == null) return;
            Transform t = thePlayer.transform.childCount > 7 ? thePlayer.transform.GetChild(7) : thePlayer.transform.Find("Info/Fortress");
            t.GetComponentInChildren<Text>().text = P(thePlayer).bean.fortressNum.ToString();
        }

        /// <summary>Score, cards and stones of a seat on its panel.</summary>
        private void RefreshPlayerView(GameObject thePlayer)
        {
            PlayerBean b = P(thePlayer).bean;
            // A seat whose bean has not been filled yet is skipped, not shown with empty values.
            if (b == null || b.stones == null || b.whiteCards == null) return;
            Transform info = thePlayer.transform.Find("Info");
            SetText(info, "Score", b.score.ToString());
            int[] cards = CardCounts(b);
            int[] stones = StoneCounts(b.stones);
            for (int c = 0; c < 5; c++) SetText(info, "Card" + c, cards[c].ToString());
            for (int c = 0; c < 6; c++) SetText(info, "Stone" + c, stones[c].ToString());
            SetText(info, "Wanted", (b.wanteds == null ? 0 : b.wanteds.Count).ToString());
            SetText(info, "Noble", (b.nobles == null ? 0 : b.nobles.Count).ToString());
        }

        /// <summary>Seats a player (who, not what they hold) and marks the local seat as me.</summary>
        private void RefreshplayerState(PlayerBean playerBean)
        {
            // A seat number outside the panel array is ignored.
            if (players == null || playerBean.seatnum < 0 || playerBean.seatnum >= players.Length) return;
            GameObject go = players[playerBean.seatnum];
            PlayerBean b = P(go).bean;
            b.userid = playerBean.userid; b.nickname = playerBean.nickname; b.iconurl = playerBean.iconurl; b.isvip = playerBean.isvip;
            b.isonline = playerBean.isonline; b.isready = playerBean.isready; b.seatnum = playerBean.seatnum;
            Transform info = go.transform.Find("Info");
            SetText(info, "Name", playerBean.nickname);
            Image head = info.Find("Head").GetComponent<Image>();
            if (string.IsNullOrEmpty(playerBean.iconurl)) head.sprite = robort;
            else head.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, head);
            info.Find("Offline").gameObject.SetActive(!playerBean.isonline);
            info.Find("Vip").gameObject.SetActive(playerBean.isvip);
            // The local seat is found by comparing with the logged-in user id; on a match it gets
            // the own-seat sprites and becomes me.
            bool mine = playerBean.userid == NetManager.Instance().userData.userid;
            Sprite[] seats = mine ? new[] { ownSeat1, ownSeat2, ownSeat3, ownSeat4 } : new[] { seat1, seat2, seat3, seat4 };
            // seatnum % 4 keeps the sprite index within the four seat sprites.
            info.Find("Seat").GetComponent<Image>().sprite = seats[playerBean.seatnum % 4];
            if (mine)
            {
                me = go;
                meSeat = playerBean.seatnum;
            }
            RefreshPlayerView(go);
        }

        private void coverPlayer(bool cover, GameObject thePlayer)
        {
            thePlayer.transform.Find("Cover").gameObject.SetActive(cover);
        }

        private void SetCardHighlight(GameObject card, bool on)
        {
            if (card != null) card.transform.Find("Highlight").gameObject.SetActive(on);
        }

        /// <summary>Marks the cards the local player can buy now (face up and reserved).</summary>
        private void HandleCardHighlight(bool highlight)
        {
            // Affordability comes from judgeCard, so face-up and reserved cards follow the same
            // rule as paying; with highlight false, every mark is cleared.
            if (showCards != null)
                foreach (GameObject go in showCards)
                    if (go != null) SetCardHighlight(go, highlight && me != null && judgeCard(me, go.GetComponent<Card>().bean));
            foreach (GameObject go in cards_order)
                if (go != null) SetCardHighlight(go, highlight && me != null && judgeCard(me, go.GetComponent<Card>().bean));
        }

        /// <summary>The award round's cards: affordable face-up cards except the one just dealt.</summary>
        private void HandleAwardCardsHighlight(bool highlight)
        {
            if (showCards == null) return;
            foreach (GameObject go in showCards)
            {
                if (go == null) continue;
                Card card = go.GetComponent<Card>();
                // unableCardIndex holds the slot that was just refilled, so that card is never
                // marked in the award round.
                SetCardHighlight(go, highlight && me != null && !unableCardIndex.Contains(card.index) && judgeCard(me, card.bean));
            }
        }

        private void HighlightLevel(int level, bool highlight)
        {
            if (showCards == null) return;
            foreach (GameObject go in showCards)
                if (go != null) SetCardHighlight(go, highlight && go.GetComponent<Card>().bean.level == level);
        }

        private void HandleLevelOneCardsHighlight(bool highlight) { HighlightLevel(1, highlight); }
        private void HandleLevelTwoCardsHighlight(bool highlight) { HighlightLevel(2, highlight); }

        private void ShowSubmitBtn()
        {
            btn_submit.SetActive(true);
            btn_submit.transform.SetAsLastSibling();
        }

        private void ShowBackArrows(GameObject layer)
        {
            if (me == null) return;
            StonesBean s = P(me).bean.stones;
            // Arrows show only while the player holds more than ten stones, and only for the
            // colours (gold included) that they hold.
            bool over = s.allStoneNum() > 10;
            layer.SetActive(over);
            int[] counts = StoneCounts(s);
            for (int c = 0; c < 6; c++) layer.transform.Find("Arrow" + c).gameObject.SetActive(over && counts[c] > 0);
        }

        private void showBackStoneArrow() { ShowBackArrows(BackArrowLayer); }
        private void showBackStoneArrowEast() { ShowBackArrows(EastBackArrowLayer); }

        private void RefreshFortressMarks(GameObject card)
        {
            if (card == null || card.transform.childCount <= 6) return;
            List<int> f = card.GetComponent<Card>().bean.fortresses;
            Transform row = card.transform.GetChild(6);
            // A mark's colour follows its owner's seat number mod 4; a mark whose user id matches
            // no seat keeps its old sprite.
            Sprite[] seatSprites = { fort_yellow, fort_green, fort_blue, fort_red };
            for (int j = 0; j < row.childCount; j++)
            {
                row.GetChild(j).gameObject.SetActive(j < f.Count);
                if (j >= f.Count) continue;
                foreach (GameObject go in players)
                    if (P(go).bean.userid == f[j]) row.GetChild(j).GetComponent<Image>().sprite = seatSprites[P(go).bean.seatnum % 4];
            }
        }

        private GameObject FortressCard(GameObject thePlayer, int cardIndex)
        {
            GameObject card = showCards != null && cardIndex >= 0 && cardIndex < showCards.Length ? showCards[cardIndex] : null;
            // A card index outside showCards, or an empty slot, falls back to the card in the
            // seat's box.
            return card ?? P(thePlayer).actionBean.card_click;
        }

        private void playerPutFortress(GameObject thePlayer, int cardIndex)
        {
            GameObject card = FortressCard(thePlayer, cardIndex);
            if (card == null) return;
            card.GetComponent<Card>().bean.fortresses.Add(P(thePlayer).bean.userid);
            RefreshFortressMarks(card);
        }

        /// <summary>Takes one fortress off a card: the player's own if there is one, else the first.</summary>
        private void PlayerRemoveFortress(GameObject thePlayer, int cardIndex)
        {
            GameObject card = FortressCard(thePlayer, cardIndex);
            if (card == null) return;
            List<int> f = card.GetComponent<Card>().bean.fortresses;
            // Remove returns false when none of the player's own fortresses is on the card, and
            // only then is the first one taken.
            if (!f.Remove(P(thePlayer).bean.userid) && f.Count > 0) f.RemoveAt(0);
            RefreshFortressMarks(card);
        }
        #endregion

        #region choose box and the choices in it
        /// <summary>
        /// Opens a seat's choose box. On the device (single, guide) the opening is animated and its
        /// tween returned, and the caller acts when it ends; null means the box was already open.
        /// Online and in replays the box opens at once (null), so the server's action plays in the
        /// same pass, and a move replayed for a seat is applied once its flight has ended.
        /// </summary>
        private Tweener OpenChooseBox(GameObject thePlayer)
        {
            UserActionBean ab = P(thePlayer).actionBean;
            // Opening twice does no harm: an open box returns null at once, and ChooseWithBox
            // treats that like a net-mode open and acts straight away.
            if (ab.boxOpened) return null;
            ab.boxOpened = true;
            Transform box = thePlayer.transform.GetChild(1);
            box.gameObject.SetActive(true);
            thePlayer.transform.SetAsLastSibling();
            if (IsNetMode)
            {
                box.localScale = Vector3.one;
                // Online, the local player's own choice is committed by Btn_Submit_Click, so a
                // delayed commit is scheduled only for other seats, or for the local seat while
                // the state is Wait, as in a replay.
                if (thePlayer != me || state == GameState.Wait) StartCoroutine(CommitReplayedChoice(thePlayer));
                return null;
            }
            box.localScale = new Vector3(0.8f, 0.8f, 1f);
            return box.DOScale(Vector3.one, AnimationTime_openChooseBox);
        }

        private IEnumerator CommitReplayedChoice(GameObject thePlayer)
        {
            // Waits five animation steps so the replayed move's cards and stones finish their
            // flight; a box that was closed or reset in the meantime (boxOpened false) is not
            // committed.
            yield return new WaitForSeconds(AnimationTime * 5);
            if (P(thePlayer).actionBean.boxOpened) playerChoosed(thePlayer);
        }

        private Tweener CloseChooseBox(GameObject thePlayer)
        {
            P(thePlayer).actionBean.boxOpened = false;
            // Clears boxOpened, which also stops a pending CommitReplayedChoice for that seat.
            return thePlayer.transform.GetChild(1).DOScale(Vector3.one, AnimationTime_openChooseBox);
        }

        /// <summary>White is the stone taken when no colour is named.</summary>
        private Tweener playerChooseStone(GameObject thePlayer)
        {
            return playerChooseStone(thePlayer, 15);
        }

        /// <summary>Moves a card object (a reserved one) into the seat's box as the card to buy.</summary>
        private Tweener ChooseOrderCard(GameObject thePlayer, GameObject cardObj)
        {
            UserActionBean ab = P(thePlayer).actionBean;
            Card card = cardObj.GetComponent<Card>();
            ab.card_click = cardObj;
            ab.index_click = card.index;
            ab.position_click = cardObj.transform.position;
            ab.isWanted = false;
            Transform box = thePlayer.transform.GetChild(1);
            cardObj.SetActive(true);
            cardObj.transform.SetParent(box, true);
            cardObj.transform.SetAsLastSibling();
            cardObj.transform.localScale = new Vector3(0.8857143f, 0.8888889f, 1);
            return cardObj.transform.DOMove(box.GetChild(0).position, AnimationTime);
        }

        /// <summary>Reserves the top card of a draw pile; cardid is the pile's level (1..3).</summary>
        private Sequence PlayerOrderInCards(GameObject thePlayer, int cardid)
        {
            // cardid is a level here, not a card id: 3 or 2 picks that pile, and any other value
            // picks level 1.
            List<GameObject> deck = cardid == 3 ? level3Cards : cardid == 2 ? level2Cards : level1Cards;
            return OrderFromDeck(thePlayer, deck, DeckSlot(cardid, false));
        }

        private Sequence PlayerOrderInEastCards(GameObject thePlayer, int cardid)
        {
            List<GameObject> deck = cardid == 3 ? level3Cards_east : cardid == 2 ? level2Cards_east : level1Cards_east;
            return OrderFromDeck(thePlayer, deck, DeckSlot(cardid, true));
        }

        private Sequence OrderFromDeck(GameObject thePlayer, List<GameObject> deck, int slot)
        {
            Sequence s = DOTween.Sequence();
            // An empty pile gives an empty sequence and leaves the choice untouched.
            if (deck == null || deck.Count == 0) return s;
            GameObject go = deck[deck.Count - 1];
            // The top card is the last one in the list, as BuildDeck orders them; it leaves the
            // pile now, and SendBackOrderInCards puts it back if the choice is dropped.
            deck.RemoveAt(deck.Count - 1);
            UserActionBean ab = P(thePlayer).actionBean;
            // isWanted marks the choice as a reserve, and index_click holds the pile's slot, which
            // Btn_Submit_Click turns back into a level.
            ab.isWanted = true;
            ab.card_click = go;
            ab.index_click = slot;
            ab.position_click = go.transform.position;
            Transform box = thePlayer.transform.GetChild(1);
            go.transform.SetParent(box, true);
            go.transform.SetAsLastSibling();
            s.Append(go.transform.DOMove(box.GetChild(0).position, AnimationTime));
            return s;
        }

        /// <summary>Puts a chosen, not yet taken, stone back on its pile.</summary>
        private void sendBackStone(GameObject stone)
        {
            if (stone == null) return;
            GameObject owner = null;
            // The owner is found by searching every seat's box, because a stone does not record
            // who chose it.
            foreach (GameObject go in players)
            {
                UserActionBean a = P(go).actionBean;
                if (a.stones_click.Contains(stone) || a.stone_gold == stone) owner = go;
            }
            Stone s = stone.GetComponent<Stone>();
            s.choosed = false;
            if (owner != null)
            {
                UserActionBean ab = P(owner).actionBean;
                if (ab.stone_gold == stone) ab.stone_gold = null;
                else ab.stones_click.Remove(stone);
                Transform box = owner.transform.GetChild(1);
                // The remaining stones close up: when the first is sent back, the second moves to
                // box child 1, because child 0 holds the card.
                for (int i = 0; i < ab.stones_click.Count; i++)
                {
                    ab.stones_click[i].GetComponent<Stone>().index_choose = i + 1;
                    ab.stones_click[i].transform.DOMove(box.GetChild(i + 1).position, AnimationTime);
                }
                if (owner == me && ab.stones_click.Count == 0 && ab.card_click == null) btn_submit.SetActive(false);
            }
            if (stone.transform.childCount > 0) stone.transform.GetChild(0).gameObject.SetActive(false);
            stone.transform.SetParent(stonesLayer.transform, true);
            // The stone rejoins its pile list before its count is shown, so the label is right at
            // once.
            StoneList(s.index).Add(stone);
            stone.transform.DOMove(StoneBoxOf(s.index).transform.position, AnimationTime);
            showStonesNum(s.index + (needShowEastCard ? 6 : 0));
            if (owner == me) ShowSelfStonesNum(true);
        }

        /// <summary>Puts the local player's chosen face-up card back in its slot.</summary>
        private void sendBackCard()
        {
            UserActionBean ab = P(me).actionBean;
            if (ab.card_click == null) return;
            GameObject go = ab.card_click;
            Card card = go.GetComponent<Card>();
            // The card fills its face-up slot again from card.index and flies back to where it was
            // tapped.
            showCards[card.index] = go;
            go.transform.SetParent(showCardsLayer.transform, true);
            // East tables show face-up cards at 0.93 scale, so that scale is restored.
            go.transform.localScale = needShowEastCard ? new Vector3(0.93f, 0.93f, 1f) : Vector3.one;
            go.transform.DOMove(ab.position_click, AnimationTime);
            ClearCardChoice(ab);
        }

        /// <summary>Puts the local player's chosen reserved card back in the reserve row.</summary>
        private void SendBackOrderCard()
        {
            UserActionBean ab = P(me).actionBean;
            if (ab.card_click == null) return;
            GameObject go = ab.card_click;
            go.transform.SetParent(playersLayer.transform, true);
            go.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1);
            go.transform.DOMove(ab.position_click, AnimationTime);
            ClearCardChoice(ab);
        }

        /// <summary>Puts a card taken from a draw pile back on top of it.</summary>
        private void SendBackOrderInCards()
        {
            UserActionBean ab = P(me).actionBean;
            if (ab.card_click == null) return;
            GameObject go = ab.card_click;
            // The card goes back on top of the pile that its index names.
            DeckBySlot(go.GetComponent<Card>().index).Add(go);
            go.transform.SetParent(showCardsLayer.transform, true);
            go.transform.DOMove(ab.position_click, AnimationTime);
            ClearCardChoice(ab);
        }

        private void ClearCardChoice(UserActionBean ab)
        {
            ab.card_click = null;
            ab.index_click = -1;
            ab.isWanted = false;
            view_choosePasteCard.SetActive(false);
            // The submit button stays while stones are still chosen.
            if (ab.stones_click.Count == 0) btn_submit.SetActive(false);
        }

        /// <summary>Returns everything the local player has chosen this turn.</summary>
        private void ClearChoice()
        {
            if (me == null) return;
            UserActionBean ab = P(me).actionBean;
            if (ab.card_click != null)
            {
                // The card's state tells where it came from: the reserve row, a face-up slot, or
                // otherwise a draw pile.
                CardState cs = ab.card_click.GetComponent<Card>().state;
                if (cs == CardState.IsOrder) SendBackOrderCard();
                else if (cs == CardState.IsShowing) sendBackCard();
                else SendBackOrderInCards();
            }
            if (ab.stone_gold != null) sendBackStone(ab.stone_gold);
            // ToArray copies the list, because sendBackStone removes from stones_click while it is
            // being looped over.
            foreach (GameObject s in ab.stones_click.ToArray()) sendBackStone(s);
            ab.isWanted = false;
        }

        /// <summary>Drops the local player's open choice (time out, robot takeover) and closes its box.</summary>
        private void CancelChoose()
        {
            if (me == null) return;
            ClearChoice();
            CloseChooseBox(me);
            btn_submit.SetActive(false);
            view_choosePasteCard.SetActive(false);
            view_chooseFortress.SetActive(false);
            HandleCardHighlight(false);
            // Any open noble or city picker is closed too, and its cards become unclickable.
            if (nobles_choose != null) FinishChooseNoble();
            if (citys_choose != null) FinishChooseCity();
            BackArrowLayer.SetActive(false);
            EastBackArrowLayer.SetActive(false);
        }

        /// <summary>A seat gives a stone back to the table (returning extra stones, paying a card).</summary>
        private void PayStone(GameObject thePlayer, int index = 15)
        {
            StonesBean s = P(thePlayer).bean.stones;
            // Paying a colour the seat holds none of does nothing, so a caller may ask for more
            // stones than there are.
            if (StoneCounts(s)[index - 15] <= 0) return;
            AddStone(s, index, -1);
            // The paid stone appears again on the table's pile as a new object.
            NewStone(index);
            showStonesNum(index + (needShowEastCard ? 6 : 0));
            if (thePlayer == me) ShowSelfStonesNum(false);
            RefreshPlayerView(thePlayer);
        }

        /// <summary>
        /// Pays a bought card: each colour costs its price less the cards of that colour owned,
        /// from stones of that colour, the rest from gold (gold cards count 2 each; with skill 3 one
        /// gold covers two), the same reckoning as judgeCard.
        /// </summary>
        private void PlayerPayBackStones(GameObject thePlayer, GameObject cardObj)
        {
            PlayerBean b = P(thePlayer).bean;
            CardBean c = cardObj.GetComponent<Card>().bean;
            int[] cost = { c.white, c.blue, c.green, c.red, c.brown };
            int[] cards = CardCounts(b);
            // Gold cards form one pool across all colours of this payment, and each gold card
            // counts for two gold.
            int goldCardPool = b.goldCards.Count * 2;
            bool skill3 = b.playerSkillList.Contains(3);
            for (int k = 0; k < 5; k++)
            {
                int need = Math.Max(0, cost[k] - cards[k]);
                int pay = Math.Min(need, StoneCounts(b.stones)[k]);
                for (int i = 0; i < pay; i++) PayStone(thePlayer, 15 + k);
                int gold = need - pay;
                // With skill 3, the gold still owed is halved and rounded up: 3 costs 2 and 1
                // costs 1. Example: red costs 4 and the seat owns 1 red card and 2 red stones, so
                // need is 3, 2 red stones are paid, and 1 gold is owed unless a gold card covers
                // it.
                if (skill3) gold = (gold + 1) / 2;
                int fromCards = Math.Min(gold, goldCardPool);
                goldCardPool -= fromCards;
                for (int i = 0; i < gold - fromCards; i++) PayStone(thePlayer, 20);
            }
        }

        /// <summary>A card that goes on any colour (special 1/3) joins the colour chosen for it.</summary>
        private void pasteCard(GameObject thePlayer, int pasteColor, GameObject cardObj)
        {
            PlayerBean b = P(thePlayer).bean;
            CardBean bean = cardObj.GetComponent<Card>().bean;
            // A colour out of range (none chosen, -1) picks the colour the seat has most cards of,
            // with ties going to the lower colour, so counts 2,3,3,1,0 give blue (2).
            if (pasteColor < 1 || pasteColor > 5)
            {
                int[] counts = CardCounts(b);
                pasteColor = 1;
                for (int k = 1; k < 5; k++) if (counts[k] > counts[pasteColor - 1]) pasteColor = k + 1;
            }
            List<CardBean> list = ColorList(b, pasteColor);
            // The card is not added again if it is already in that colour, so a second call does
            // not count it twice.
            if (!list.Contains(bean)) list.Add(bean);
        }

        /// <summary>
        /// After a seat's choice is applied: the taken face-up slot is dealt again, the seat's
        /// choice is cleared, and on the device the turn goes on.
        /// </summary>
        private void AfterPlayerChoosed(GameObject thePlayer)
        {
            UserActionBean ab = P(thePlayer).actionBean;
            int faceUp = needShowEastCard ? 18 : 12;
            // Only a face-up slot (below 12, or below 18 on the east table) that the choice
            // emptied is dealt again; a reserve from a pile has a higher index and deals nothing.
            if (ab.card_click != null && ab.index_click >= 0 && ab.index_click < faceUp && showCards != null && showCards[ab.index_click] == null)
            {
                newCardIndex = ab.index_click;
                unableCardIndex.Clear();
                // unableCardIndex is reset to hold only the new slot, so the award round cannot
                // take the card that just appeared.
                unableCardIndex.Add(newCardIndex);
                addCard(ab.index_click);
            }
            // Every field of the seat's choice is reset, boxOpened included, ready for the seat's
            // next turn.
            ab.card_click = null; ab.index_click = -1; ab.isWanted = false; ab.stone_gold = null;
            ab.stones_click = new List<GameObject>(); ab.stones_pull = new List<GameObject>();
            ab.pasteColor = -1; ab.handleFortressAction = -1; ab.removefortressid = -1; ab.boxOpened = false;
            if (thePlayer == me)
            {
                isFreePickCard = false; isAwardRound = false; canClickCardLevel = 0;
                btn_submit.SetActive(false);
                view_choosePasteCard.SetActive(false);
                ShowSelfStonesNum(false);
            }
            RefreshPlayerView(thePlayer);
            // Only a game on the device moves on by itself; in the guide the local player gets the
            // turn back, and in other modes nothing more happens here.
            if (Mode == GameMode.Single) SingleAfterTurn(thePlayer);
            else if (Mode == GameMode.Guide && thePlayer == me) state = GameState.PlayerTurn;
        }

        /// <summary>Device game: extra stones go back, a noble may visit, then the next seat plays.</summary>
        private void SingleAfterTurn(GameObject thePlayer)
        {
            PlayerBean b = P(thePlayer).bean;
            if (b.stones.allStoneNum() > 10)
            {
                // The local player returns extra stones by hand through Btn_click_backStone, which
                // comes back here once they hold ten or fewer.
                if (thePlayer == me)
                {
                    state = GameState.PullStones;
                    ShowToast("请退还多余的宝石");
                    showBackStoneArrow();
                    return;
                }
                // The computer gives back from the coloured stone it holds most of, the lower
                // colour on ties, and gold only once it has no coloured stones left; for example 5
                // white, 5 red and 1 gold returns one white.
                while (b.stones.allStoneNum() > 10)
                {
                    int[] counts = StoneCounts(b.stones);
                    int most = 0;
                    for (int k = 1; k < 5; k++) if (counts[k] > counts[most]) most = k;
                    PayStone(thePlayer, counts[most] > 0 ? 15 + most : 20);
                }
            }
            List<GameObject> matched = PlayerMatchedNobles(thePlayer);
            if (matched.Count > 0)
            {
                // Only the local player picks among several nobles; a computer, or a local player
                // with a single match, takes the first one at once.
                if (thePlayer == me && matched.Count > 1)
                {
                    ChooseNoble(matched);
                    return;
                }
                ReceiveNoble(thePlayer, matched[0], false);
            }
            NextTurn();
        }

        /// <summary>Device game: the next seat, or game over once someone has 15 points and the round is complete.</summary>
        private void NextTurn()
        {
            // The seat that ends the first turn becomes firstSeat. With two seats and firstSeat 0,
            // the check runs each time seat 1 finishes, so both seats have had the same number of
            // turns when the game ends.
            if (firstSeat < 0) firstSeat = index_turn;
            int next = (index_turn + 1) % players.Length;
            if (next == firstSeat)
            {
                foreach (GameObject go in players)
                {
                    if (P(go).bean.score >= 15)
                    {
                        GameOver(null);
                        return;
                    }
                }
            }
            index_turn = next;
            state = GameState.Wait;
            // startTurn runs one second later, after the state has gone to Wait.
            Invoke("startTurn", 1f);
        }
        #endregion

        #region the computer's moves
        /// <summary>The computer ends its turn with what is in its box.</summary>
        private void EndTurn()
        {
            playerChoosed(players[index_turn]);
        }

        /// <summary>The computer passes on the card and keeps its choice (stones, or a reserved card to buy).</summary>
        private void clickRejectCard()
        {
            EndTurn();
        }

        /// <summary>The computer buys one of its reserved cards.</summary>
        private void AddWanted(Player computer, CardBean bean)
        {
            computer.actionBean.isWanted = false;
            // isWanted is cleared before otherPlayerChooseOrder, so the choice is not marked as a
            // reserve.
            otherPlayerChooseOrder(computer.gameObject, bean);
        }

        /// <summary>
        /// The stones the computer wants, best first: colours its cheapest face-up card still lacks,
        /// then any colour on the table. Always three entries; 0 stands for "nothing to take".
        /// </summary>
        private ArrayList judgeStone(Player computer)
        {
            PlayerBean b = computer.bean;
            int[] lack = new int[5];
            int best = int.MaxValue;
            if (showCards != null)
            {
                foreach (GameObject go in showCards)
                {
                    if (go == null) continue;
                    CardBean c = go.GetComponent<Card>().bean;
                    int[] cost = { c.white, c.blue, c.green, c.red, c.brown };
                    int[] have = StoneCounts(b.stones), cards = CardCounts(b);
                    int[] l = new int[5];
                    int sum = 0;
                    // The lack is what the seat's cards and stones do not cover; gold is not
                    // counted.
                    for (int k = 0; k < 5; k++) { l[k] = Math.Max(0, cost[k] - cards[k] - have[k]); sum += l[k]; }
                    // The card with the smallest total lack wins, and on a tie the first such
                    // card.
                    if (sum < best) { best = sum; lack = l; }
                }
            }
            List<int> colors = new List<int>();
            // Only colours with stones left on the table are candidates; gold (index 20) never is.
            for (int k = 0; k < 5; k++) if (StoneList(15 + k).Count > 0) colors.Add(k);
            colors.Sort((x, y) => lack[y].CompareTo(lack[x]));
            // At most three colours are taken, the most lacking first; List.Sort gives no fixed
            // order among equal lacks.
            ArrayList list = new ArrayList();
            foreach (int k in colors) if (list.Count < 3) list.Add(15 + k);
            // Fewer than three colours left: two of one colour when its pile holds at least four.
            if (list.Count < 3 && list.Count > 0 && StoneList((int)list[0]).Count >= 4) { int c0 = (int)list[0]; list.Clear(); list.Add(c0); list.Add(c0); }
            while (list.Count < 3) list.Add(0);
            return list;
        }

        private bool isStoneTaken(int index)
        {
            List<GameObject> l = StoneList(index);
            // An empty pile counts as taken, so it is skipped just like a colour already in the
            // seat's box.
            if (l == null || l.Count == 0) return true;
            foreach (GameObject s in P(players[index_turn]).actionBean.stones_click)
                if (s.GetComponent<Stone>().index == index) return true;
            return false;
        }

        /// <summary>The computer takes a stone; a colour with none left gives a tween that does nothing.</summary>
        private Tween addChooseStone(GameObject thePlayer, int index)
        {
            List<GameObject> l = StoneList(index);
            // Gold (20) is refused here even when stones are left; the short scale tween to the
            // same size gives callers something to chain on when nothing is taken.
            if (l != null && l.Count > 0 && index >= 15 && index < 20) return playerChooseStone(thePlayer, index);
            return thePlayer.transform.DOScale(thePlayer.transform.localScale, 0.01f);
        }
        #endregion

        #region rules for the local player
        /// <summary>Whether the player may take a stone of this colour now (three different, or two alike from a pile of four).</summary>
        private bool CanTakeStone(GameObject thePlayer, int index, bool tell)
        {
            // Only the five coloured piles can be picked; gold is never taken this way.
            if (index < 15 || index > 19) return false;
            List<GameObject> pile = StoneList(index);
            if (pile == null || pile.Count == 0) return false;
            UserActionBean ab = P(thePlayer).actionBean;
            string why = null;
            if (state == GameState.ChooseExtStone)
            {
                // The extra-stone step allows a single stone of any colour except
                // rejectStoneIndex.
                if (index == rejectStoneIndex) why = "请选择其他宝石";
                else if (ab.stones_click.Count >= 1) why = "已经选了一个了";
            }
            else
            {
                // In a normal turn a player takes up to three different colours, or two of one
                // colour. The pile is checked after the first stone has left it, so pile.Count < 3
                // means the pile started with fewer than four; a pile of four has 3 left, and the
                // second stone is allowed.
                List<int> chosen = new List<int>();
                foreach (GameObject s in ab.stones_click) chosen.Add(s.GetComponent<Stone>().index);
                if (chosen.Count >= 3) why = "最多选3个宝石";
                else if (chosen.Count == 2 && chosen[0] == chosen[1]) why = "已经选了2个相同的宝石";
                else if (chosen.Count == 2 && chosen.Contains(index)) why = "不能再选这种宝石";
                else if (chosen.Count == 1 && chosen[0] == index && pile.Count < 3) why = "这种宝石不足4个，不能选2个";
            }
            if (why != null && tell) ShowToast(why);
            return why == null;
        }

        private bool JudgeStone(GameObject thePlayer, int index)
        {
            return CanTakeStone(thePlayer, index, true);
        }

        /// <summary>Whether the local player could still take another stone this turn.</summary>
        private bool JudgeHaveStones()
        {
            // A quiet check (no toast) over the five colours.
            for (int i = 15; i < 20; i++) if (CanTakeStone(me, i, false)) return true;
            return false;
        }

        private bool NobleMeets(PlayerBean b, NobleCardBean n)
        {
            int[] c = CardCounts(b);
            // Only bought cards count toward a noble, not stones.
            return c[0] >= n.white && c[1] >= n.blue && c[2] >= n.green && c[3] >= n.red && c[4] >= n.brown;
        }

        private List<GameObject> PlayerMatchedNobles(GameObject thePlayer)
        {
            List<GameObject> result = new List<GameObject>();
            PlayerBean b = P(thePlayer).bean;
            if (showNobles != null)
                foreach (GameObject go in showNobles)
                    if (go != null && go.GetComponent<Noble>().bean.userid < 0 && NobleMeets(b, go.GetComponent<Noble>().bean)) result.Add(go);
            // Reserved nobles count only for the local seat, because only its reserved objects are
            // kept in myOrderNoble.
            if (thePlayer == me)
                foreach (GameObject go in myOrderNoble)
                    if (go != null && NobleMeets(b, go.GetComponent<Noble>().bean)) result.Add(go);
            return result;
        }

        /// <summary>A city comes with its score reached and its colours owned ("any": that many cards of one colour).</summary>
        private List<GameObject> PlayerMatchedCitys(GameObject thePlayer)
        {
            List<GameObject> result = new List<GameObject>();
            PlayerBean b = P(thePlayer).bean;
            int[] c = CardCounts(b);
            if (showCitys == null) return result;
            foreach (GameObject go in showCitys)
            {
                if (go == null) continue;
                CityCardBean city = go.GetComponent<CityCard>().bean;
                // A city with no "any" requirement passes this check; otherwise some colour needs
                // at least that many cards, so "any" 4 with counts 3,4,0,1,2 passes on blue.
                bool any = city.any <= 0;
                for (int k = 0; k < 5; k++) if (c[k] >= city.any) any = true;
                // The city's score is a threshold the seat must reach as well as meeting the
                // colour needs.
                if (b.score >= city.score && any && c[0] >= city.white && c[1] >= city.blue && c[2] >= city.green && c[3] >= city.red && c[4] >= city.brown) result.Add(go);
            }
            return result;
        }
        #endregion

        #region nobles and cities
        private void ChooseNoble(List<GameObject> nobles)
        {
            // An empty list leaves nothing to choose and opens nothing.
            if (nobles == null || nobles.Count == 0)
            {
                nobles_choose = null;
                return;
            }
            nobles_choose = nobles;
            view_chooseNoble.SetActive(true);
            foreach (GameObject go in nobles) go.GetComponent<Noble>().clickable = true;
            ShowToast("请选择一张成就卡");
        }

        private void FinishChooseNoble()
        {
            view_chooseNoble.SetActive(false);
            if (nobles_choose != null)
                foreach (GameObject go in nobles_choose) if (go != null) go.GetComponent<Noble>().clickable = false;
            nobles_choose = null;
        }

        private void ChooseCity(List<GameObject> citys)
        {
            if (citys == null || citys.Count == 0)
            {
                citys_choose = null;
                return;
            }
            citys_choose = citys;
            // Cities use the noble picker's view.
            view_chooseNoble.SetActive(true);
            foreach (GameObject go in citys) go.GetComponent<CityCard>().clickable = true;
            ShowToast("请选择一张城市卡");
        }

        private void FinishChooseCity()
        {
            view_chooseNoble.SetActive(false);
            if (citys_choose != null)
                foreach (GameObject go in citys_choose) if (go != null) go.GetComponent<CityCard>().clickable = false;
            citys_choose = null;
        }

        /// <summary>A noble visits a seat: its points count, and it leaves the table (or the reserve).</summary>
        private void ReceiveNoble(GameObject thePlayer, GameObject nobleObj, bool silent)
        {
            if (nobleObj == null) return;
            Noble noble = nobleObj.GetComponent<Noble>();
            PlayerBean b = P(thePlayer).bean;
            // Setting the owner's id also marks the noble as claimed for PlayerMatchedNobles.
            noble.bean.userid = b.userid;
            noble.clickable = false;
            b.nobles.Add(noble.bean);
            b.score += noble.bean.score;
            // A noble that was reserved leaves the reserve lists too; for one that was not, these
            // removes do nothing.
            b.orderNoble.Remove(noble.bean);
            myOrderNoble.Remove(nobleObj);
            if (showNobles != null) for (int i = 0; i < showNobles.Length; i++) if (showNobles[i] == nobleObj) showNobles[i] = null;
            // The noble flies to the seat and is then hidden, not destroyed.
            nobleObj.transform.DOMove(thePlayer.transform.position, AnimationTime).onComplete = () => nobleObj.SetActive(false);
            RefreshPlayerView(thePlayer);
            if (!silent) ShowToast(b.nickname + "获得了成就卡");
        }

        /// <summary>A seat reserves a noble: it leaves the table; the local player's goes to the reserve view.</summary>
        private void ReceiveOrderNoble(GameObject thePlayer, GameObject nobleObj)
        {
            if (nobleObj == null) return;
            Noble noble = nobleObj.GetComponent<Noble>();
            PlayerBean b = P(thePlayer).bean;
            noble.bean.userid = b.userid;
            noble.clickable = false;
            b.orderNoble.Add(noble.bean);
            if (showNobles != null) for (int i = 0; i < showNobles.Length; i++) if (showNobles[i] == nobleObj) showNobles[i] = null;
            // Another seat's reserved noble is only hidden; only the local player's reserved
            // nobles are kept on view.
            if (thePlayer != me)
            {
                nobleObj.SetActive(false);
                return;
            }
            myOrderNoble.Add(nobleObj);
            noble.index = myOrderNoble.Count - 1;
            // Slot j+1 of the check view holds the j-th reserved noble, child 41 of the east group counts them (as SynPlayerData).
            Transform view = view_checkOrderNoble.transform;
            // Reserved noble j goes in child j+1 of the check view, or in "Slot j" when the view
            // has too few children.
            Transform slot = view.childCount > noble.index + 1 ? view.GetChild(noble.index + 1) : view.Find("Slot" + noble.index);
            nobleObj.transform.SetParent(slot, false);
            nobleObj.transform.localPosition = Vector3.zero;
            Sprite[] nums = { num1_stone, num2_stone, num3_stone, num4_stone, num5_stone };
            // The counter sprites go up to 5, so the counter is updated only for the first five
            // reserves.
            if (cardGroup_east.transform.childCount > 41 && myOrderNoble.Count <= 5)
            {
                Transform counter = cardGroup_east.transform.GetChild(41);
                counter.gameObject.SetActive(true);
                if (counter.childCount > 0) counter.GetChild(0).GetComponent<Image>().sprite = nums[myOrderNoble.Count - 1];
            }
        }

        private void ReceiveCity(GameObject thePlayer, GameObject cityObj, bool silent)
        {
            if (cityObj == null) return;
            CityCard city = cityObj.GetComponent<CityCard>();
            PlayerBean b = P(thePlayer).bean;
            if (b.citys == null) b.citys = new List<CityCardBean>();
            b.citys.Add(city.bean);
            b.isGetCityCard = true;
            city.clickable = false;
            // The city's slot is emptied, so PlayerMatchedCitys no longer offers it.
            for (int i = 0; i < showCitys.Length; i++) if (showCitys[i] == cityObj) showCitys[i] = null;
            cityObj.transform.DOMove(thePlayer.transform.position, AnimationTime).onComplete = () => cityObj.SetActive(false);
            RefreshPlayerView(thePlayer);
            if (!silent) ShowToast(b.nickname + "获得了城市卡");
        }

        private void ClickNoble(Noble noble)
        {
            // Only nobles offered by ChooseNoble respond; in replays and for watchers a tap does
            // nothing.
            if (Mode == GameMode.History || me == null || nobles_choose == null || !nobles_choose.Contains(noble.gameObject)) return;
            // The same tap reserves the noble (action 15) while a noble reserve is under way, and
            // otherwise takes it (action 5).
            if (isOrderNoble)
            {
                // cardid is the noble's slot index on the table.
                SendAction(new ChooseResult { action = 15, cardid = noble.index });
                isOrderNoble = false;
                FinishChooseNoble();
                ReceiveOrderNoble(me, noble.gameObject);
                state = GameState.Wait;
                return;
            }
            SendAction(new ChooseResult { action = 5, cardid = noble.index });
            FinishChooseNoble();
            ReceiveNoble(me, noble.gameObject, false);
            // On the device, taking a noble from the picker ends the turn that SingleAfterTurn
            // held back.
            if (Mode == GameMode.Single) NextTurn();
        }

        private void ClickCity(CityCard city)
        {
            if (Mode == GameMode.History || me == null || citys_choose == null || !citys_choose.Contains(city.gameObject)) return;
            // Cities share action 5 with nobles; cardid is the city's slot.
            SendAction(new ChooseResult { action = 5, cardid = city.index });
            FinishChooseCity();
            ReceiveCity(me, city.gameObject, false);
        }
        #endregion

        #region taps
        /// <summary>Online, a move is sent to the game server as a POST_PICKCARD message.</summary>
        private void SendAction(ChooseResult result)
        {
            // Only an online game with a local seat sends; on the device and in replays the move
            // is only applied locally.
            if (Mode != GameMode.Online || me == null) return;
            result.userid = NetManager.Instance().userData.userid;
            Dictionary<string, object> oMap = new Dictionary<string, object>();
            // The body is the ChooseResult as a JSON string inside the outer JSON, not a nested
            // object.
            oMap.Add("code", (int)ReceiveMessageType.MessageType_POST_PICKCARD);
            oMap.Add("body", JsonMapper.ToJson(result));
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(oMap));
            // hasPost records that this seat's choice has gone to the server.
            P(me).actionBean.hasPost = true;
        }

        /// <summary>
        /// A card tap. On the device during the computer's turn it is the computer's move (buy,
        /// else reserve); otherwise the local player's: buy (tap), reserve from a pile, or take
        /// back a card already chosen.
        /// </summary>
        private void clickCard(Card card)
        {
            if (Mode == GameMode.History || players == null) return;
            // On the device, taps during another seat's turn are taken as that computer's move.
            if (Mode == GameMode.Single && players[index_turn] != me)
            {
                ComputerClickCard(card);
                return;
            }
            // In the fortress step, any tap picks a card for the fortress instead.
            if (state == GameState.PutFortress)
            {
                ChooseFortressCard(card);
                return;
            }
            if (state != GameState.PlayerTurn || me == null || forbidClick) return;
            UserActionBean ab = P(me).actionBean;
            // Tapping the card already in the box takes back the whole choice.
            if (ab.card_click == card.gameObject)
            {
                ClearChoice();
                return;
            }
            // In a free pick only face-up cards of canClickCardLevel are allowed, and
            // affordability is not checked further down.
            if (isFreePickCard && (card.state != CardState.IsShowing || card.bean.level != canClickCardLevel))
            {
                ShowToast("只能选择" + canClickCardLevel + "级宝石卡");
                return;
            }
            if (isAwardRound && (card.state != CardState.IsShowing || unableCardIndex.Contains(card.index)))
            {
                ShowToast("奖励回合不能选这张卡");
                return;
            }
            if (card.state == CardState.IsInCards)
            {
                // Reserving is refused once three cards are reserved.
                if (P(me).bean.wanteds.Count >= 3) { ShowToast("最多预留3张卡"); return; }
                ClearChoice();
                // The slot gives both the pile (DeckBySlot) and, in the callback, its level and
                // whether it is an east pile; slot 14 on the plain table is level 1.
                int slot = card.index;
                ChooseWithBox(() =>
                {
                    List<GameObject> deck = DeckBySlot(slot);
                    int level = 3 - (slot - (needShowEastCard ? (slot >= 21 ? 21 : 18) : 12));
                    if (needShowEastCard && slot >= 21) PlayerOrderInEastCards(me, level); else PlayerOrderInCards(me, level);
                    // A gold stone comes with a reserve while any are left.
                    if (goldStones.Count > 0) playerChooseStone(me, 20);
                    ShowSubmitBtn();
                });
                return;
            }
            // For a card that can't be paid for, the toast on a face-up card points to the long
            // tap for reserving it instead.
            if (!isFreePickCard && !judgeCard(me, card.bean))
            {
                ShowToast(card.state == CardState.IsShowing ? "宝石不够，长按可预留这张卡" : "宝石不够");
                return;
            }
            ClearChoice();
            ChooseWithBox(() =>
            {
                if (card.state == CardState.IsOrder) ChooseOrderCard(me, card.gameObject);
                else playerChooseCard(me, card.index);
                // A card of special 1 or 3 needs a colour first: the paste view opens, and
                // Btn_ChoosePasteColor then shows the submit button.
                if (card.bean.special == 1 || card.bean.special == 3) view_choosePasteCard.SetActive(true);
                else ShowSubmitBtn();
            });
        }

        /// <summary>Long tap on a face-up card: the local player reserves it (with a gold stone while any are left).</summary>
        private void longTapCard(Card card)
        {
            if (Mode == GameMode.History || me == null || state != GameState.PlayerTurn || forbidClick) return;
            // Long taps reserve only face-up cards, and not during a free pick or an award round.
            if (card.state != CardState.IsShowing || isFreePickCard || isAwardRound) return;
            if (P(me).bean.wanteds.Count >= 3)
            {
                ShowToast("最多预留3张卡");
                return;
            }
            ClearChoice();
            ChooseWithBox(() =>
            {
                P(me).actionBean.isWanted = true;
                playerChooseCard(me, card.index);
                if (goldStones.Count > 0) playerChooseStone(me, 20);
                ShowSubmitBtn();
            });
        }

        private void ChooseWithBox(TweenCallback choose)
        {
            // While the box animates, forbidClick blocks other taps, and the choice is made when
            // the animation ends; a null tween (box already open, or net mode) means act now.
            Tweener tweener = OpenChooseBox(me);
            if (tweener == null)
            {
                choose();
                return;
            }
            forbidClick = true;
            tweener.onComplete = () =>
            {
                forbidClick = false;
                choose();
            };
        }

        private void ComputerClickCard(Card card)
        {
            GameObject computer = players[index_turn];
            Player p = P(computer);
            UserActionBean ab = p.actionBean;
            if (card.state != CardState.IsShowing) return;
            // The computer buys what it can afford unless it is already reserving; otherwise it
            // reserves, and with three cards reserved it just ends its turn.
            bool buy = !ab.isWanted && judgeCard(computer, card.bean);
            if (!buy && p.bean.wanteds.Count >= 3)
            {
                EndTurn();
                return;
            }
            // Any stones it had picked go back first, because a card turn takes no stones besides
            // the reserve's gold.
            foreach (GameObject s in ab.stones_click.ToArray()) sendBackStone(s);
            ab.isWanted = !buy;
            Tweener t = playerChooseCard(computer, card.index);
            if (!buy && goldStones.Count > 0) playerChooseStone(computer, 20);
            // The choice is committed when the card's flight ends.
            t.onComplete = () => playerChoosed(computer);
        }

        private void clickStoneBox(int index)
        {
            List<GameObject> pile = StoneList(index);
            if (pile == null || pile.Count == 0)
            {
                ShowToast("这种宝石已经没有了");
                return;
            }
            // A tap on a pile counts as a tap on its top stone.
            clickStone(pile[pile.Count - 1].GetComponent<Stone>());
        }

        private void clickPlayer(Player player)
        {
            // Tapping a player opens the gift panel only in online games.
            if (Mode != GameMode.Online) return;
            CommonFunc.ShowGiftDlg("Canvas/Root", player.bean.userid);
        }

        private void longTapSkillCard(SkillCard skillCard)
        {
            Panel_checkSkillCardIntro.SetActive(true);
            Panel_checkSkillCardIntro.GetComponentInChildren<Text>().text = skillCard.bean.name;
        }

        /// <summary>In the fortress step a tap picks the card: one holding the player's fortress is the one to move.</summary>
        private void ChooseFortressCard(Card card)
        {
            if (card.state != CardState.IsShowing || me == null) return;
            UserActionBean ab = P(me).actionBean;
            // The first tap on a card holding the player's fortress picks that fortress to move;
            // the next tap picks the target card and opens the fortress buttons.
            if (ab.removefortressid < 0 && card.bean.fortresses.Contains(P(me).bean.userid))
            {
                ab.removefortressid = card.index;
                ShowToast("请选择要塞要移到的卡牌");
                return;
            }
            ab.cardIndex_fortress = card.index;
            view_chooseFortress.SetActive(true);
        }
        #endregion

        #region buttons
        /// <summary>Confirms the local player's choice: sent online, then applied on the table.</summary>
        public void Btn_Submit_Click()
        {
            // Submit works only on the local player's turn or in the extra-stone step, and it
            // needs a card or at least one stone.
            if (me == null || (state != GameState.PlayerTurn && state != GameState.ChooseExtStone)) return;
            UserActionBean ab = P(me).actionBean;
            if (ab.card_click == null && ab.stones_click.Count == 0)
            {
                ShowToast("请选择宝石或卡牌");
                return;
            }
            // cardid starts as the chosen slot and is replaced below for pile reserves and
            // reserved cards.
            ChooseResult r = new ChooseResult { cardid = ab.index_click, ccolor = ab.pasteColor, gold = ab.stone_gold != null ? 1 : 0, free = isFreePickCard };
            if (ab.card_click != null)
            {
                Card card = ab.card_click.GetComponent<Card>();
                if (card.state == CardState.IsInCards)
                {
                    bool east = needShowEastCard && card.index >= 21;
                    r.action = east ? 18 : 7;
                    // For a pile reserve, cardid is the level: plain slot 14 gives 3 - (14 - 12) =
                    // 1, and east pile slot 22 gives 3 - (22 - 21) = 2 with action 18.
                    r.cardid = 3 - (card.index - (needShowEastCard ? (east ? 21 : 18) : 12));
                }
                else if (ab.isWanted) r.action = 3;
                else if (card.state == CardState.IsOrder)
                {
                    // Buying a reserved card sends the card's place in cards_order and the card's
                    // id.
                    r.action = 4;
                    r.cardid = cards_order.IndexOf(ab.card_click);
                    r.id = card.bean.id;
                }
                else r.action = isFreePickCard ? 14 : isAwardRound ? 11 : 1;
            }
            else
            {
                // With stones only, the action is 2, or 13 in the extra-stone step, with one count
                // for each chosen stone's colour.
                r.action = state == GameState.ChooseExtStone ? 13 : 2;
                foreach (GameObject s in ab.stones_click)
                {
                    switch (s.GetComponent<Stone>().index)
                    {
                        case 15: r.white++; break;
                        case 16: r.blue++; break;
                        case 17: r.green++; break;
                        case 18: r.red++; break;
                        case 19: r.brown++; break;
                    }
                }
            }
            SendAction(r);
            btn_submit.SetActive(false);
            HandleCardHighlight(false);
            // The state goes to Wait before playerChoosed, so clickCard ignores further taps while
            // the move plays.
            state = GameState.Wait;
            playerChoosed(me);
        }

        public void Btn_Cancel_Click()
        {
            if (state == GameState.PlayerTurn || state == GameState.ChooseExtStone) ClearChoice();
        }

        /// <summary>Picks the colour (1..5) a card of any colour joins.</summary>
        public void Btn_ChoosePasteColor(int color)
        {
            if (me == null) return;
            P(me).actionBean.pasteColor = color;
            view_choosePasteCard.SetActive(false);
            ShowSubmitBtn();
        }

        /// <summary>Returns one extra stone of a colour (0..5 = white..gold) while over ten.</summary>
        public void Btn_click_backStone(int color)
        {
            if (me == null || state != GameState.PullStones) return;
            // color runs 0..5 with gold as 5, the order that StoneCounts uses.
            if (StoneCounts(P(me).bean.stones)[color] <= 0) return;
            PayStone(me, 15 + color);
            // Each returned stone is sent as its own action 6 message, counting one stone.
            ChooseResult r = new ChooseResult { action = 6 };
            AddStonesTo(r, 15 + color);
            SendAction(r);
            if (needShowEastCard) showBackStoneArrowEast(); else showBackStoneArrow();
            // Example: 12 stones take two taps; after the second, the state leaves PullStones and,
            // on the device, the turn goes on to nobles and the next seat.
            if (P(me).bean.stones.allStoneNum() <= 10)
            {
                state = GameState.Wait;
                if (Mode == GameMode.Single) SingleAfterTurn(me);
            }
        }

        private void AddStonesTo(ChooseResult r, int index)
        {
            switch (index)
            {
                case 15: r.white++; break;
                case 16: r.blue++; break;
                case 17: r.green++; break;
                case 18: r.red++; break;
                case 19: r.brown++; break;
                case 20: r.gold++; break;
            }
        }

        /// <summary>Fortress step: 8 puts one on the chosen card, 9 moves the player's, 10 removes one from it.</summary>
        public void Btn_click_fortress(int action)
        {
            if (me == null || state != GameState.PutFortress) return;
            UserActionBean ab = P(me).actionBean;
            PlayerBean b = P(me).bean;
            // Placing a new fortress needs one left, and moving one needs the player's fortress to
            // be picked first.
            if (action == 8 && b.fortressNum <= 0) { ShowToast("没有要塞了"); return; }
            if (action == 9 && ab.removefortressid < 0) { ShowToast("请先选择你的要塞"); return; }
            view_chooseFortress.SetActive(false);
            // For action 10 the card to clear is sent as removefortressid; for 8 and 9 it is the
            // picked fortress, or -1.
            SendAction(new ChooseResult { action = action, cardid = ab.cardIndex_fortress, removefortressid = action == 10 ? ab.cardIndex_fortress : ab.removefortressid, cardIndex_fortress = ab.cardIndex_fortress });
            // Only placing a new fortress uses one up; moving one keeps the count.
            if (action == 8) { playerPutFortress(me, ab.cardIndex_fortress); b.fortressNum--; }
            else if (action == 9) { PlayerRemoveFortress(me, ab.removefortressid); playerPutFortress(me, ab.cardIndex_fortress); }
            else PlayerRemoveFortress(me, ab.cardIndex_fortress);
            ShowPlayerFortressNum(me);
            ab.removefortressid = -1;
            state = GameState.Wait;
        }

        public void Btn_GiveUpAward_Click()
        {
            if (!isAwardRound || me == null) return;
            ClearChoice();
            // Giving up the award round is sent as action 11 with cardid -1.
            SendAction(new ChooseResult { action = 11, cardid = -1 });
            isAwardRound = false;
            HandleAwardCardsHighlight(false);
            state = GameState.Wait;
        }

        public void Btn_CloseSkillIntro_Click() { Panel_checkSkillCardIntro.SetActive(false); }
        public void Btn_CheckOrderNoble_Click() { view_checkOrderNoble.SetActive(true); }
        public void Btn_CloseOrderNoble_Click() { view_checkOrderNoble.SetActive(false); }
        public void Btn_exit() { view_SureExit.SetActive(true); }
        public void Btn_CancelExit_Click() { view_SureExit.SetActive(false); }

        public void Btn_SureExit_Click()
        {
            view_SureExit.SetActive(false);
            // All tweens are killed before leaving, so none run on destroyed objects.
            DOTween.KillAll();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // Online, a watcher (no seat) asks to leave the room first; a replay goes back to
            // where it came from, the guide goes to Login, and a game on the device goes to the
            // Hall.
            if (Mode == GameMode.Online)
            {
                if (me == null) NetManager.Instance().RequestLeaveRoom();
                CommonFunc.FinishGame();
            }
            else if (Mode == GameMode.History) CommonFunc.ReturnSceneFromReplay();
            else if (CommonFunc.GetGuideCache() != null) SceneManager.LoadScene("Login");
            else SceneManager.LoadScene("Hall");
        }

        public void Btn_SkipGuide_Click() { Btn_SureExit_Click(); }

        /// <summary>Another game against the computer; any other game leaves.</summary>
        public void Btn_Again_Click()
        {
            if (Mode != GameMode.Single)
            {
                Btn_SureExit_Click();
                return;
            }
            DOTween.KillAll();
            // Reloading the Stones scene starts a new game on the device.
            SceneManager.LoadScene(global::GameType.Stones.ToString());
        }

        public void Btn_share_click()
        {
            GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
        }

        /// <summary>
        /// The button is disabled once its action's callback runs, so it can be used once per
        /// result.
        /// </summary>
        public void Btn_ZSJL_Click() { CommonFunc.OnClickDiamond(addStanding, () => { btn_zsjl.GetComponent<Button>().interactable = false; }); }
        public void Btn_ZLBH_Click() { CommonFunc.OnClickProtected(addStanding, () => { btn_zlbh.GetComponent<Button>().interactable = false; }); }

        public void Btn_begSpeak_click()
        {
            if (Mode != GameMode.Online) return;
            if (me == null)
            {
                ShowToast("你在旁观，不能发言");
                return;
            }
            // The sprite follows the state that SwitchMic returns.
            btn_speak.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchMic() ? sprite_micOn : sprite_micOff;
        }

        public void Btn_Listen_Click()
        {
            btn_listen.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchSpeaker() ? sprite_voiceOn : sprite_voiceOff;
        }

        public void OnClick_Chat() { CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene()); }
        #endregion

        #region game over, voice, gifts
        /// <summary>
        /// Shows the result panel: from the server's list online and in replays (its order is the
        /// ranking and its scores count), ranked on the device otherwise.
        /// </summary>
        private void GameOver(GameOverData data)
        {
            state = GameState.Wait;
            timeNow = 0;
            HandleCardHighlight(false);
            GameResult result = view_gameOver.GetComponent<GameResult>();
            result.playerNum = players.Length;
            // A teamMode other than 0 shows the result as teams.
            result.isVs = NetManager.Instance().userData.curRoomData.teamMode != 0;
            result.isOnlineGame = IsNetMode;
            result.startSeat = firstSeat < 0 ? 0 : firstSeat;
            view_gameOver.SetActive(true);
            btn_again.SetActive(Mode == GameMode.Single);
            int seconds = (int)(DateTime.Now - dateStart).TotalSeconds;
            // A server list (online or replay) sets the scores and the time; without one,
            // showGameResult ranks the seats on a copy of the array.
            if (data != null && data.playerlist != null && data.playerlist.Count > 0)
            {
                seconds = data.gamecosttime;
                foreach (PlayerBean pb in data.playerlist)
                {
                    foreach (GameObject go in players)
                        if (P(go).bean.userid == pb.userid) P(go).bean.score = pb.score;
                    if (pb.userid == NetManager.Instance().userData.userid)
                    {
                        // Only the local user's entry fills in standings, experience and gold.
                        addStanding = pb.standings;
                        result.game_experience.GetComponentInChildren<Text>().text = pb.exp.ToString();
                        result.game_golds.GetComponentInChildren<Text>().text = pb.gold.ToString();
                    }
                }
                result.ShowGameOver(data.playerlist, players);
                if (data.surrenderPlayerId > 0) ShowToast(data.surrenderPlayerId == NetManager.Instance().userData.userid ? "你认输了" : "对方认输了");
            }
            else
            {
                result.showGameResult((GameObject[])players.Clone());
            }
            // Minutes show only when there is at least one: 125 seconds gives 2分5秒 and 45 seconds
            // gives 45秒.
            result.gameTime.GetComponentInChildren<Text>().text = (seconds / 60 > 0 ? seconds / 60 + "分" : "") + seconds % 60 + "秒";
            // Online and in replays, InvokeCompleteMessage is called with no delay.
            if (IsNetMode) InvokeCompleteMessage(0f);
        }

        private void RefreshSpeakerStatus()
        {
            if (players == null) return;
            // Each seat's speaker mark follows the room member with the same user id.
            foreach (GameObject go in players)
                foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
                    if (member.userid == P(go).bean.userid) go.transform.Find("Info/Speaker").gameObject.SetActive(member.speakStatus);
        }

        /// <summary>Vector3.zero when the user has no seat here.</summary>
        private Vector3 SeatPosition(int userId)
        {
            if (players != null)
                foreach (GameObject go in players)
                    if (P(go).bean.userid == userId) return go.transform.position;
            // Vector3.zero stands for "no seat here", and callers test for it.
            return Vector3.zero;
        }

        public void PlaySendGift(ReceiveGiftData receiveGiftData)
        {
            GameObject giftDlg = GameObject.Find("Canvas/Root/ImageGift");
            Vector3 aim = SeatPosition(receiveGiftData.targetuserid);
            // The animation plays only when the target has a seat and the gift view exists.
            if (giftDlg != null && aim != Vector3.zero) giftDlg.GetComponent<GiftDlg>().StartStonesSendGiftAnim(aim, receiveGiftData.giftid);
        }

        public void PlayStonesGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Vector3 from = SeatPosition(receiveGiftData.userid);
            Vector3 aim = SeatPosition(receiveGiftData.targetuserid);
            // No animation when the receiver has no seat.
            if (aim == Vector3.zero) return;
            // A sender without a seat (a watcher) sends from watchPosition.
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(from != Vector3.zero ? from : watchPosition.transform.position, aim, receiveGiftData.giftid);
        }
        #endregion
    }
}
