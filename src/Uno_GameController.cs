/*
 * Runs the table side of an Uno-style card game for single-player, tutorial, online, watch and
 * replay modes, turning game state into DOTween animations, sounds and button states. In Single
 * and Tutorial modes the controller drives turns itself: GameLoop deals and reveals,
 * GoNextPlayerTurn moves the turn, AI players act through coroutines, and each cast card's effect
 * runs in RunCardFunc. In the other modes most turn logic is skipped, and Server* methods apply
 * the messages NetManager delivers: they reload gameData with server card IDs and then reuse the
 * same animation paths. playerList, curPlayerIndex, localPlayerIndex, onlyColor and onlyDirection
 * are the shared state every path reads. Card IDs are split into a color through
 * Uno_Data.GetCardColor and a point through cardID % 13, with IDs 52 and 53 used for the two
 * special card types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Uno_GameController : MonoBehaviour
{
    /// <summary>
    /// Parent of the seat objects; GenSinglePlayerList and ServerSyncPlayerList build playerList
    /// from its active children.
    /// </summary>
    [SerializeField] Transform playerRoot;
    /// <summary>
    /// Expected to hold at least ten children, one per pile marker, because RefreshRemainCardCount
    /// indexes children 0 to 9.
    /// </summary>
    [SerializeField] Transform available;
    /// <summary>
    /// Start point and parent for the pooled card backs that fly to a player while cards are dealt.
    /// </summary>
    [SerializeField] Transform cardFlyRoot;
    /// <summary>
    /// Image of the top card of the discard pile; cast animations end on its position and copy
    /// their sprite into it.
    /// </summary>
    [SerializeField] public Image imgRevealCard;
    [SerializeField] public Image imgCardEffect;
    /// <summary>
    /// One shared flying image reused for every cast, local or remote, and hidden again when its
    /// tween ends.
    /// </summary>
    [SerializeField] Image imgCastCard;
    /// <summary>
    /// Holds the local player's hand; child i is the card in slot i + 1, which GenerateOneBtmCard
    /// and the arrange calls rely on.
    /// </summary>
    [SerializeField] Transform cardsBtmRoot;
    [SerializeField] GameObject goWatch;

    //---------------- Choose Color -----------------
    [SerializeField] Image imgColorFly;


    //---------------- Other Player Tips -----------------
    [SerializeField] Transform otherTipRoot;
    [SerializeField] Image imgTipDoubtMark;
    [SerializeField] Transform colorTip;
    /// <summary>
    /// Looping tip tweens started by AnimTip; StopAnimTip kills and clears them, so every new tip
    /// starts from an empty list.
    /// </summary>
    List<Tweener> seqLoopTipList;
    /// <summary>
    /// Local positions of the colorTip children captured once at Init; AnimTip uses them as the
    /// ring path the tips circle along.
    /// </summary>
    List<Vector3> otherColorTipPathList;


    //---------------- Tutorial -----------------
    [SerializeField] Uno_Tutorial tutorial;

    //------------ Buttons ---------------
    [SerializeField] Button btnChat;
    [SerializeField] Button btnUno;
    [SerializeField] Button btnDraw;
    [SerializeField] Button btnJump;
    [SerializeField] Button btnQuit;

    //------------ Direct Color ---------------
    [SerializeField] Image imgDirTop;
    [SerializeField] Image imgDirBtm;

    //--------------- Dlgs
    [SerializeField] Transform chooseColor;
    [SerializeField] Transform gameEnd;
    [SerializeField] Transform choosePlayerNum;
    [SerializeField] Uno_DoubtDlg doubtDlg;

    [SerializeField] Uno_AudioManager audioManager;

    //--------------- Prefabs
    [SerializeField] GameObject prefab_cardBack;
    [SerializeField] GameObject prefab_cardBtm;

    //----------------- Mini Buttons
    [SerializeField] Image imgSpeaker;
    [SerializeField] Image imgMic;
    [SerializeField] Sprite sprMicOff;
    [SerializeField] Sprite sprMicOn;
    [SerializeField] Sprite sprSpeakerOff;
    [SerializeField] Sprite sprSpeakerOn;

    //------------ Table Sprite ---------------
    [SerializeField] Sprite[] sprSeatNum;
    [SerializeField] Sprite[] sprSeatBorder;

    //----------- Card Direction ------------
    [SerializeField] Sprite[] sprColorDir;

    //----------- Color -----------
    [SerializeField] Sprite[] sprBlue;
    [SerializeField] Sprite[] sprGreen;
    [SerializeField] Sprite[] sprRed;
    [SerializeField] Sprite[] sprYellow;

    //------------- General and King --------------
    [SerializeField] Sprite sprGeneral;
    [SerializeField] Sprite sprKing;

    //----------- General and King Color----------
    [SerializeField] Sprite[] sprGeneralColor;
    [SerializeField] Sprite[] sprKingColor;

    //----------- Card Effect ------------
    [SerializeField] Sprite[] sprEffect;

    //----------- Tip ------------
    [SerializeField] Sprite[] sprTip;

    //----------- Choose Color Fly ------------
    [SerializeField] Sprite[] sprColor;

    //-------------game logic---------------
    float fCountdownTime = 20;
    /// <summary>
    /// Cards dealt to each player at the start; StartTutorial lowers it to 3, and FillCardsBtm uses
    /// it to centre the opening hand.
    /// </summary>
    public int dealCardCount = 7;
    /// <summary>
    /// Index into playerList of the player whose turn it is.
    /// </summary>
    int curPlayerIndex;
    /// <summary>
    /// Color that play must currently follow, 0 to 3; it stays -1 until the first card is revealed.
    /// </summary>
    [HideInInspector] public int onlyColor = -1;
    /// <summary>
    /// Turn direction, +1 or -1; GetNextPlayerIndex adds it to curPlayerIndex and MakeDirectReverse
    /// flips its sign.
    /// </summary>
    int onlyDirection = 1;
    /// <summary>
    /// Index into playerList of the player this device controls or, in Watch mode, views from.
    /// </summary>
    int localPlayerIndex;
    /// <summary>
    /// Counts server turn notifications and is passed to the game over dialog as the round count.
    /// </summary>
    int roundCount;
    /// <summary>
    /// Static, so the mode chosen before the scene loads survives into it; OnClick_Quit resets it
    /// to Online when leaving.
    /// </summary>
    public static RunMode runMode = RunMode.Online;

    /// <summary>
    /// ID of the card currently on the discard pile, set on reveal and on every cast.
    /// </summary>
    [HideInInspector] public int curRevealCardID;
    /// <summary>
    /// Card drawn this turn that may be cast right away; while set, IsDrawCard accepts only this
    /// card, and TagWho2Go clears it.
    /// </summary>
    private Transform transDrawCard;

    //------------ anim time variables -------------
    private WaitForSeconds waitDot2Second;
    private WaitForSeconds waitDot5Second;
    private WaitForSeconds wait1Second;

    /// <summary>
    /// Pool of flying card backs; GetUnusedCardDeal reuses any entry whose bUsed flag is false.
    /// </summary>
    List<Uno_CardDeal> cardDealList;

    /// <summary>
    /// Players in turn order; in networked modes index i matches entry i of the room member list,
    /// as arranged by ServerSyncPlayerList.
    /// </summary>
    List<Uno_Player> playerList;

    /// <summary>
    /// Hand card the local player has already animated while waiting for the server; ServerCastCard
    /// consumes it and resets it to null.
    /// </summary>
    Uno_CardInHand localAnimCardWaitForServer;

    private Uno_CardsBtmController cardsBtmController;
    private Uno_ChooseColorDlg chooseColorDlg;

    public Uno_Data gameData;

    public List<Uno_Player> GetPlayerList()
    {
        return playerList;
    }

    public Transform GetPlayerRoot()
    {
        return playerRoot;
    }

    public bool IsLocalPlayer(int playerIndex)
    {
        return playerIndex == localPlayerIndex;
    }

    public void SetLocalAnimCard(Uno_CardInHand card)
    {
        // Stores the card so that ServerCastCard can cast this exact transform instead of
        // searching the hand for the ID.
        localAnimCardWaitForServer = card;
    }

    public bool IsLocalAnimCardNull()
    {
        return localAnimCardWaitForServer == null;
    }

    /// <summary>
    /// Holds the first controller created; later Awake calls leave it unchanged, and OnDestroy
    /// clears it.
    /// </summary>
    static Uno_GameController instance = null;
    public static Uno_GameController Instance()
    {
        return instance;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Sets landscape, registers the singleton, hides the action and voice controls, then runs Init
    /// before ResetPlayersInOnlineMode, which needs the dialogs Init prepares.
    /// </summary>
    private void Awake()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        if (instance == null)
        {
            instance = this;
        }

        btnDraw.gameObject.SetActive(false);
        btnJump.gameObject.SetActive(false);
        btnUno.gameObject.SetActive(false);
        imgMic.gameObject.SetActive(false);
        imgSpeaker.gameObject.SetActive(false);
        doubtDlg.gameObject.SetActive(false);
        // The player count picker appears only in Single mode, where the user picks the number of
        // seats.
        choosePlayerNum.gameObject.SetActive(runMode == RunMode.Single);

        // set data
        Init(); 
        ResetPlayersInOnlineMode();

        ShowTutorialDlg();
    }

    /// <summary>
    /// Creates the game data and lists, caches the waits and dialog components, and prepares the
    /// tip paths; StopAnimTip needs seqLoopTipList, so InitOtherColorTipPos must run before any
    /// turn is tagged.
    /// </summary>
    private void Init()
    {
        gameData = new Uno_Data();
        playerList = new List<Uno_Player>();
        cardDealList = new List<Uno_CardDeal>();

        //------ wait start -------
        waitDot2Second = new WaitForSeconds(.2f);
        waitDot5Second = new WaitForSeconds(.5f);
        wait1Second = new WaitForSeconds(1f);

        cardsBtmController = cardsBtmRoot.GetComponent<Uno_CardsBtmController>();
        chooseColorDlg = chooseColor.GetComponent<Uno_ChooseColorDlg>();
        ResetBtnsVisible();

        //------ others -------
        InitOtherColorTipPos();
        // Registers RefreshSpeakerStatus so that voice status changes update the speaker icon of
        // each seat.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    /// <summary>
    /// Voice and chat controls appear only in networked play, and Quit is offered only in Single
    /// and Watch modes, since every other mode is excluded.
    /// </summary>
    private void ResetBtnsVisible()
    {
        imgMic.gameObject.SetActive(runMode == RunMode.Online);
        imgSpeaker.gameObject.SetActive(runMode == RunMode.Online || runMode == RunMode.Watch);
        btnChat.gameObject.SetActive(runMode == RunMode.Online || runMode == RunMode.Watch);
        btnQuit.gameObject.SetActive(runMode != RunMode.Online && runMode != RunMode.Replay && runMode != RunMode.Tutorial);
        goWatch.SetActive(runMode == RunMode.Watch);
    }

    /// <summary>
    /// Shows as many seats as the current room allows when this client is in a room, which a room
    /// ID other than -1 marks.
    /// </summary>
    private void ResetPlayersInOnlineMode()
    {
        if (runMode == RunMode.Online || runMode == RunMode.Watch)
        {
            if (NetManager.Instance().userData.curRoomData.roomid != -1)
            {
                int nSeats = NetManager.Instance().userData.curRoomData.maxNum;
                choosePlayerNum.GetComponent<Uno_ChoosePlayerNumDlg>().SetPlayersVisible(nSeats);
            }
        }
    }

    /// <summary>
    /// Single mode builds the deck locally, while networked modes only take the turn timeout from
    /// the room; both then seat the players and start the deal coroutine.
    /// </summary>
    public void StartGame()
    {
        // First Cast
        if (runMode == RunMode.Single)
        {
            // Local Game
            gameData.GenerateCards();
            
        }
        else
        {
            // Online Game

            // -------------Game Setting--------------
            fCountdownTime = NetManager.Instance().userData.curRoomData.timeOut;
        }

        GenerateAllPlayer();
        StartCoroutine(GameLoop());
    }

    /// <summary>
    /// Runs the deal to completion before revealing the first card, because the reveal step picks
    /// the first player and enables their turn.
    /// </summary>
    private IEnumerator GameLoop()
    {
        //发牌，翻开第一张牌
        yield return StartCoroutine(AnimDraw7Cards(dealCardCount));
        yield return StartCoroutine(AnimRevealFirstCard());
    }
    
    /// <summary>
    /// Deals drawCount cards to each player round-robin with 0.2 s between deals, so 7 cards for 4
    /// players takes 28 steps, about 5.6 s. It then lays out the local hand, waits until every
    /// pooled flying card has finished, and destroys the pool so the next deal starts empty.
    /// </summary>
    IEnumerator AnimDraw7Cards(int drawCount, bool bRoundStart = true)
    {
        for (int j = 0; j < drawCount; j++)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eFirstDraw);

                //------- local get card ------------
                int localCardID = gameData.DrawOneCard();
                AnimDrawOneCard(playerList[i].transform, localCardID, bRoundStart);

                yield return waitDot2Second;
            }
        }

        yield return waitDot2Second;

        cardsBtmController.ArrangeBtmCard(cardsBtmRoot.childCount);

        yield return waitDot2Second;

        // Each flying card clears bUsed only in its last tween callback, so this loop waits for
        // the animations that are still playing.
        while (cardDealList.Exists(d => d.bUsed))
        {
            yield return null;
        }

        for (int k = 0; k < cardDealList.Count; k++)
        {
            Destroy(cardDealList[k].gameObj);
        }

        cardDealList.Clear();
    }

    /// <summary>
    /// Adds the ID to the player's data at once, then flies a pooled card back to the seat. Times
    /// scale with 3 / player count: with 4 players the move takes 0.225 s and the shrink 0.15 s,
    /// and the callback at 0.3 s puts the card into the local hand while the back is shrinking.
    /// </summary>
    public void AnimDrawOneCard(Transform transDest, int cardID, bool bRoundStart = false)
    {
        Uno_Player player = transDest.GetComponent<Uno_Player>();
        player.cardIDList.Add(cardID);

        // More players make each deal faster, so a full round of dealing keeps about the same
        // length.
        float fScale = 3f / playerList.Count;

        Uno_CardDeal cardDeal = GetUnusedCardDeal();
        // Captures the hand size now, because more cards may be added before the callback runs,
        // and FillCardsBtm needs this card's own slot number.
        cardDeal.nCurCount = player.cardIDList.Count;
        cardDeal.gameObj.transform.SetParent(cardFlyRoot, false);
        cardDeal.gameObj.transform.position = cardFlyRoot.position;
        cardDeal.gameObj.transform.SetAsLastSibling();

        Sequence seq = DOTween.Sequence();
        seq.Append(cardDeal.gameObj.transform.DOMove(transDest.position, 0.3f * fScale));
        seq.Append(cardDeal.gameObj.transform.DOScale(Vector3.zero, 0.2f * fScale));
        seq.InsertCallback(0.4f * fScale, () =>
        {
            // Only draws aimed at the local seat create a visible card in the bottom hand; other
            // seats only refresh their count.
            Transform transLocal = playerList[localPlayerIndex].transform;
            if (transLocal != null && transLocal == transDest)
            {
                FillCardsBtm(transDest, cardID, cardDeal.nCurCount, bRoundStart);
            }
        });
        
        // Releases the pooled object and updates the seat's card counter once the card has
        // vanished.
        seq.AppendCallback(() =>
        {
            cardDeal.bUsed = false;

            RefreshPlayerCardCount(transDest);
        });
    }

    /// <summary>
    /// Flies the chosen color badge from its button in the color dialog to the discard pile, then
    /// recolors the pile card. The badge grows to 3x in 0.1 s and then follows a 0.3 s Catmull-Rom
    /// curve while shrinking to half size.
    /// </summary>
    void AnimChooseColorFly(Uno_Data.CardType cardType, int color)
    {
        imgColorFly.gameObject.SetActive(true);
        imgColorFly.sprite = sprColor[color];
        // The color buttons are expected at children 2 to 5 of the dialog, in color order.
        imgColorFly.transform.position = chooseColorDlg.transform.GetChild(2 + color).position;
        imgColorFly.transform.localScale = Vector3.one;

        Vector3[] paths = new Vector3[4];
        paths[0] = imgColorFly.transform.position;
        paths[3] = imgRevealCard.transform.position;
        // Two control points offset from the midpoint, one up and left and one up and right, bend
        // the path into an arc.
        paths[1] = (paths[0] + paths[3]) * 0.5f + new Vector3(-150f, 150f, 0);
        paths[2] = (paths[0] + paths[3]) * 0.5f + new Vector3(120f, 120f, 0);

        Sequence seq = DOTween.Sequence();
        seq.Append(imgColorFly.transform.DOScale(Vector3.one * 3, 0.1f));
        seq.Append(imgColorFly.transform.DOPath(paths, 0.3f, PathType.CatmullRom, PathMode.Full3D));
        seq.Join(imgColorFly.transform.DOScale(Vector3.one * 0.5f, 0.3f));

        seq.AppendCallback(() =>
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eRevealCard);

            RefreshRevealCardColor(cardType, color);

            imgColorFly.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Reuses the first idle entry after restoring its scale, which the previous flight shrank to
    /// zero, or creates a new card back. Each returned entry is marked busy until its flight
    /// callback releases it.
    /// </summary>
    Uno_CardDeal GetUnusedCardDeal()
    {
        for (int i = 0; i < cardDealList.Count; i++)
        {
            if (!cardDealList[i].bUsed)
            {
                cardDealList[i].gameObj.transform.localScale = Vector3.one;
                cardDealList[i].bUsed = true;
                cardDealList[i].gameObj.SetActive(true);
                return cardDealList[i];
            }
        }

        Uno_CardDeal cardDeal = new Uno_CardDeal();
        cardDeal.bUsed = true;
        cardDeal.gameObj = Instantiate(prefab_cardBack);

        cardDealList.Add(cardDeal);

        return cardDeal;
    }

    void RefreshPlayerCardCount(Transform transDest)
    {
        transDest.GetComponent<Uno_Player>().RefreshCardCount();
    }

    /// <summary>
    /// At the deal, the slot x is (cardCount - 1 - 0.5 * (dealCardCount - 1)) * 80, so with 7 cards
    /// slots 1 to 7 land at -240, -160, ..., 240, centred on zero. Later draws first rearrange the
    /// hand for the new count and ask the controller for the last slot's x.
    /// </summary>
    void FillCardsBtm(Transform transDest, int cardID, int cardCount, bool bRoundStart = false)
    {
        float fPositionX = 0;

        if (bRoundStart)
        {
            fPositionX = (cardCount - 1 - .5f * (dealCardCount - 1)) * 80f;
        }
        else
        {
            // Local player, insert one card
            cardsBtmController.ArrangeBtmCard(cardCount);
            fPositionX = cardsBtmController.GetLastCardPosX(cardCount);
        }

        GameObject obj = GenerateOneBtmCard(cardCount);

        Uno_CardInHand inHand = obj.GetComponent<Uno_CardInHand>();
        inHand.Init(cardID, GetSpriteByCardID(cardID));

        // The stored origin is where the card returns when it drops back from its raised position.
        inHand.SetOriginPos(new Vector3(fPositionX, 0f, 0f));

        Sequence seq = DOTween.Sequence();
        seq.Append(obj.transform.DOLocalMoveX(fPositionX, 0.15f));
    }

    /// <summary>
    /// Returns the hand object for slot cardCount: it creates a new one when the hand has fewer
    /// children, and otherwise reactivates the existing child at cardCount - 1 and puts it back at
    /// the prefab's local position.
    /// </summary>
    private GameObject GenerateOneBtmCard(int cardCount)
    {
        GameObject obj = null;

        if (cardCount > cardsBtmRoot.childCount)
        {
            obj = Instantiate(prefab_cardBtm);
            obj.transform.SetParent(cardsBtmRoot, false);
            obj.transform.SetAsLastSibling();
        }
        else
        {
            obj = cardsBtmRoot.GetChild(cardCount - 1).gameObject;
            obj.transform.localPosition = prefab_cardBtm.transform.localPosition;
            obj.SetActive(true);
        }

        return obj;
    }

    /// <summary>
    /// Slides every hand card except the last child 100 units left over 0.3 s.
    /// </summary>
    private void MoveCardsBtmToLeft()
    {
        for (int i = 0; i < cardsBtmRoot.childCount - 1; i++)
        {
            Transform child = cardsBtmRoot.GetChild(i);
            child.DOLocalMoveX(child.localPosition.x - 100, 0.3f);
        }
    }

    /// <summary>
    /// Flies a new card back to the pile and, when the tween completes, reveals the first card and
    /// sets the starting color. The coroutine yields only one frame, so GameLoop finishes before
    /// the reveal callback has run.
    /// </summary>
    IEnumerator AnimRevealFirstCard()
    {
        GameObject fly = Instantiate(prefab_cardBack);
        Sequence seq = DOTween.Sequence();
        seq.Append(fly.transform.DOMove(imgRevealCard.transform.position, 0.2f));
        seq.AppendInterval(0.1f);

        seq.AppendCallback(() =>
        {
            Destroy(fly);
            curRevealCardID = gameData.GetFirstRevealCardID(playerList.Count);
            imgRevealCard.sprite = GetSpriteByCardID(curRevealCardID);

            int nColor = Uno_Data.GetCardColor(curRevealCardID);
            // When a special card opens the game, a random color 0 to 3 becomes the one to follow;
            // it is scaled by 13 to form a card ID in that color for the arrow sprite.
            if (nColor == (int)Uno_Data.CardType.eGeneral || nColor == (int)Uno_Data.CardType.eKing)
            {
                onlyColor = Random.Range(0, 4);

                RefreshDirectColor(onlyColor * 13);
            }
            else
            {
                onlyColor = nColor;
                RefreshDirectColor(curRevealCardID);
            }
            
            RefreshDirect();

            if (runMode == RunMode.Single)
            {
                DecideWhoFirstGo();
            }
            else if (runMode == RunMode.Tutorial)
            {
                // Starting from -1, the advance inside GoNextPlayerTurn lands on player 0 when the
                // direction is +1.
                curPlayerIndex = -1;
                GoNextPlayerTurn();

                tutorial.EnterGuide();
            }
        });

        yield return null;
    }

    /// <summary>
    /// Maps a card ID to its face sprite by color and by point cardID % 13. A negative ID gives a
    /// negative remainder in C#, for example -1 % 13 = -1, which is logged and returns null; colors
    /// outside the switch also return null.
    /// </summary>
    private Sprite GetSpriteByCardID(int cardID)
    {
        Uno_Data.CardType nColor = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
        int nPoint = cardID % 13;
        if (nColor < Uno_Data.CardType.eGeneral)
        {
            if (nPoint < 0 || nPoint >= 13)
            {
                Debug.LogErrorFormat("{0}", cardID);
                return null;
            }
        }

        switch (nColor)
        {
            case Uno_Data.CardType.eBlue:
                return sprBlue[nPoint];
            case Uno_Data.CardType.eGreen:
                return sprGreen[nPoint];
            case Uno_Data.CardType.eRed:
                return sprRed[nPoint];
            case Uno_Data.CardType.eYellow:
                return sprYellow[nPoint];
            case Uno_Data.CardType.eGeneral:
                return sprGeneral;
            case Uno_Data.CardType.eKing:
                return sprKing;
        }

        return null;
    }

    /// <summary>
    /// Flies the cast image from a remote player's seat to the pile in 0.2 s, then shows it as the
    /// pile card and applies the card's effect.
    /// </summary>
    void AnimOtherPlayerCastCard(int index, int cardID)
    {
        imgCastCard.gameObject.SetActive(true);
        imgCastCard.sprite = GetSpriteByCardID(cardID);
        imgCastCard.transform.position = playerList[index].transform.position;

        Sequence seq = DOTween.Sequence();
        seq.Append(imgCastCard.transform.DOMove(imgRevealCard.transform.position, 0.2f));
        seq.AppendCallback(() =>
        {
            imgCastCard.gameObject.SetActive(false);
            imgRevealCard.sprite = imgCastCard.sprite;

            RunCardFunc(cardID, index);
        });
    }

    /// <summary>
    /// Hides the hand card at once and flies a copy from its position to the pile in 0.3 s. When
    /// the copy lands, the pile takes its sprite, the remaining hand is laid out again, and the
    /// effect runs.
    /// </summary>
    void AnimLocalPlayerCastCard(Transform transCard, int castCardID)
    {
        // Moving the hidden card to the end of the hand keeps the visible cards in the first
        // slots, which match the shrunken card list.
        transCard.SetAsLastSibling();
        transCard.gameObject.SetActive(false);

        imgCastCard.gameObject.SetActive(true);
        imgCastCard.sprite = GetSpriteByCardID(castCardID);
        imgCastCard.transform.position = transCard.position;

        Sequence seq = DOTween.Sequence();
        seq.Append(imgCastCard.transform.DOMove(imgRevealCard.transform.position, 0.3f));
        seq.AppendCallback(() =>
        {
            imgCastCard.gameObject.SetActive(false);
            imgRevealCard.sprite = imgCastCard.sprite;
            AnimArrangeBtmCard();
            RunCardFunc(castCardID, localPlayerIndex);
        });
    }

    /// <summary>
    /// Tutorial mode calls neither branch, so its player list stays as it was.
    /// </summary>
    private void GenerateAllPlayer()
    {
        if (runMode == RunMode.Single)
        {
            GenSinglePlayerList();
        }
        else if (runMode == RunMode.Online || runMode == RunMode.Watch || runMode == RunMode.Replay)
        {
            ServerSyncPlayerList();
        }
    }

    /// <summary>
    /// Adds active seat children in scene order, with player 0 as the local player. Seat sprites
    /// are counted over active seats only, so an inactive seat shifts the later numbering down; the
    /// logged-in user's name and avatar then replace player 0's, when a user is known.
    /// </summary>
    public void GenSinglePlayerList()
    {
        localPlayerIndex = 0;
        playerList.Clear();
        int nSeatIndex = 0;
        for (int i = 0; i < playerRoot.childCount; i++)
        {
            Transform transChild = playerRoot.GetChild(i);
            if (transChild.gameObject.activeSelf)
            {
                Uno_Player player = transChild.GetComponent<Uno_Player>();
                player.RefreshDataInSingleMode(i + 1, sprSeatNum[nSeatIndex], sprSeatBorder[nSeatIndex]);
                playerList.Add(player);
                nSeatIndex++;
            }
        }

        if (NetManager.Instance().userData.userid > -1)
        {
            string skinAvatar = "";
            if (NetManager.Instance().userData.wearedUrlList.Count > 0)
            {
                skinAvatar = NetManager.Instance().userData.wearedUrlList[0];
            }
            playerList[0].RefreshNameAndAvatar(NetManager.Instance().userData.nickname, NetManager.Instance().userData.iconurl, skinAvatar);
        }
    }

    /// <summary>
    /// Seats the room members so the local member always sits in the first visible slot while
    /// playerList stays in room member order. With 4 members and local index 2: slot 0 shows member
    /// 2, slot 2 shows member 0, and playerList[0] is slot (0 + 4 - 2) % 4 = 2, which holds member
    /// 0.
    /// </summary>
    private void ServerSyncPlayerList()
    {
        playerList.Clear();
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        // Activating exactly as many seats as there are members keeps the visible slot list the
        // same length as the member list the loop indexes.
        choosePlayerNum.GetComponent<Uno_ChoosePlayerNumDlg>().SetPlayersVisible(roomMemberDataList.Count);
        List<Transform> visibleTransPlayerList = new List<Transform>();
        for (int i = 0; i < playerRoot.childCount; i++)
        {
            Transform transChild = playerRoot.GetChild(i);
            if (transChild.gameObject.activeSelf)
            {
                visibleTransPlayerList.Add(transChild);
            }
        }

        int localUserID = NetManager.Instance().userData.userid;
        if (runMode == RunMode.Online)
        {
            localPlayerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(localUserID);
        }
        else if (runMode == RunMode.Watch)
        {
            // A spectator views the table from a random seat.
            localPlayerIndex = Random.Range(0, visibleTransPlayerList.Count);
        }
        else if (runMode == RunMode.Replay)
        {
            localPlayerIndex = 0;
        }

        for (int i = 0; i < visibleTransPlayerList.Count; i++)
        {
            int nSeatIndex = (localPlayerIndex + i) % roomMemberDataList.Count;
            RoomMemberData memberData = roomMemberDataList[nSeatIndex];
            visibleTransPlayerList[i].GetComponent<Uno_Player>().RefreshData(memberData, sprSeatNum[nSeatIndex], sprSeatBorder[nSeatIndex]);

            int nPlayerIndex = (i + roomMemberDataList.Count - localPlayerIndex) % roomMemberDataList.Count;
            playerList.Add(visibleTransPlayerList[nPlayerIndex].GetComponent<Uno_Player>());
        }

        // An Online user not found among the members gives an index outside the member range; the
        // method only logs a warning in that case.
        if (localPlayerIndex < 0 || localPlayerIndex >= roomMemberDataList.Count)
        {
            Debug.LogWarningFormat("GenerateAllPlayer : {0}", localPlayerIndex);
        }
    }

    /// <summary>
    /// Sets the index one before the chosen player so that the advance in GoNextPlayerTurn lands on
    /// them. For revealed card 22 with 4 players: 22 % 4 - 1 = 1, and the advance with direction +1
    /// gives player 2.
    /// </summary>
    private void DecideWhoFirstGo()
    {
        curPlayerIndex = curRevealCardID % playerList.Count - 1;

        GoNextPlayerTurn();
    }

    /// <summary>
    /// Starts a turn: each seat gets its highlight and countdown, tips and the pending drawn card
    /// are cleared, and the local player's castable cards are raised. Uno is offered only when the
    /// local player holds exactly two cards and can cast one, which would leave one card.
    /// </summary>
    private void TagWho2Go(int nIndex)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].RefreshTurn(i == nIndex, fCountdownTime);
        }

        StopAnimTip();
        transDrawCard = null;

        btnDraw.gameObject.SetActive(nIndex == localPlayerIndex);
        btnJump.gameObject.SetActive(false);
        if (nIndex == localPlayerIndex)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eYourTurn);
            TagBtmCards();
        }

        if (nIndex == localPlayerIndex && playerList[nIndex].cardIDList.Count == 2 && playerList[nIndex].CouldCastAnyCard())
        {
            btnUno.gameObject.SetActive(true);
            btnUno.interactable = true;
        }
        else
        {
            btnUno.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Like TagWho2Go but for the player deciding whether to doubt: the turn highlight moves and
    /// all action buttons are hidden, since drawing or casting is not allowed then.
    /// </summary>
    private void TagWho2Doubt(int nIndex)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].RefreshTurn(i == nIndex, fCountdownTime);
        }

        StopAnimTip();
        HideActBtns();

        if (nIndex == localPlayerIndex)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eYourTurn);
        }
    }

    /// <summary>
    /// Raises each hand card that gameData says can be cast on the current pile.
    /// </summary>
    private void TagBtmCards()
    {
        for (int i = 0; i < cardsBtmRoot.childCount; i++)
        {
            Uno_CardInHand card = cardsBtmRoot.GetChild(i).GetComponent<Uno_CardInHand>();
            if (gameData.CouldCastCard(card.GetCardID()))
            {
                card.ChangePos(true);
            }
        }
    }

    public void HideActBtns()
    {
        btnDraw.gameObject.SetActive(false);
        btnJump.gameObject.SetActive(false);
        btnUno.gameObject.SetActive(false);
    }

    /// <summary>
    /// AI turn for Single and Tutorial: waits one second, calls Uno first when the rules allow it
    /// and waits another 0.7 s, then lets the player object draw or cast.
    /// </summary>
    IEnumerator GoOtherPlayerTurn()
    {
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            yield return wait1Second;

            //------------ act Uno ------------
            if (AI_ActUno(curPlayerIndex))
            {
                yield return waitDot5Second;
                yield return waitDot2Second;
            }

            //----------- act drawCard or CastCard -------------
            playerList[curPlayerIndex].AI_HandleTurn();
        }
    }

    /// <summary>
    /// A non-local AI player in Single or Tutorial mode calls Uno when it holds exactly two cards
    /// and can cast one; the return value tells the caller to wait for the effect.
    /// </summary>
    public bool AI_ActUno(int playerIndex)
    {
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            if (playerList[playerIndex].cardIDList.Count == 2 && playerIndex != localPlayerIndex && playerList[playerIndex].CouldCastAnyCard())
            {
                playerList[playerIndex].bUno = true;
                AnimUnoEffect(playerIndex);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Finds the player by user ID and updates their hand count before the flight, so the pile ID
    /// changes at once while the sprite changes when the card lands. An unknown user ID does
    /// nothing.
    /// </summary>
    public void CastFromOtherPlayer(int userid, int castCardID)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (userid == playerList[i].userid)
            {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eCast);

                curRevealCardID = castCardID;
                playerList[i].RemoveCardID(castCardID);
                playerList[i].RefreshCardCount();

                AnimOtherPlayerCastCard(i, castCardID);

                break;
            }
        }
    }

    /// <summary>
    /// Same bookkeeping for the local player; the hand object is passed in so the animation starts
    /// from the card the user touched.
    /// </summary>
    public void CastFromLocalPlayer(Transform transCard, int castCardID)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eCast);

        curRevealCardID = castCardID;
        playerList[localPlayerIndex].RemoveCardID(castCardID);
        playerList[localPlayerIndex].RefreshCardCount();

        AnimLocalPlayerCastCard(transCard, curRevealCardID);
    }

    /// <summary>
    /// Starts a draw for the seat with this user ID; if no seat matches, nothing happens.
    /// </summary>
    public void RequestDrawCard(int userid)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (userid == playerList[i].userid)
            {

                StartCoroutine(ActOtherPlayerDrawCard(playerList[i].transform, userid));
                break;
            }
        }
    }

    /// <summary>
    /// Draws one card for a non-local player and waits a second for the flight. In Single or
    /// Tutorial mode the AI casts the drawn card when CouldCastAnyCard reports true, calling Uno
    /// first if it may; otherwise the turn passes on.
    /// </summary>
    IEnumerator ActOtherPlayerDrawCard(Transform trans, int userid)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw);

        int newCardID = gameData.DrawOneCard();
        AnimDrawOneCard(trans, newCardID);

        yield return wait1Second;

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            Uno_Player player = trans.GetComponent<Uno_Player>();

            if (player.CouldCastAnyCard())
            {
                if (AI_ActUno(GetPlayerIndexByUserID(userid)))
                {
                    yield return waitDot5Second;
                    yield return waitDot2Second;
                }

                //------ Cast this card ------
                CastFromOtherPlayer(userid, newCardID);
            }
            else
            {
                // Go to next player
                GoNextPlayerTurn();
            }
        }
    }

    private void MovePlayerIndexToNext()
    {
        curPlayerIndex = GetNextPlayerIndex();
    }

    /// <summary>
    /// Wraps in both directions: with 4 players, current 0 and direction -1, (0 - 1 + 4) % 4 = 3.
    /// </summary>
    private int GetNextPlayerIndex()
    {
        return (curPlayerIndex + onlyDirection + playerList.Count) % playerList.Count;
    }

    /// <summary>
    /// Advances the turn only in Single and Tutorial modes, where the client runs the game; in
    /// networked modes the server picks the next player through ServerChooseWhoCurGo. The new
    /// player's Uno flag is reset, so a call made on an earlier turn does not protect them.
    /// </summary>
    public void GoNextPlayerTurn()
    {
        if (runMode != RunMode.Single && runMode != RunMode.Tutorial)
        {
            return;
        }

        MovePlayerIndexToNext();
        TagWho2Go(curPlayerIndex);

        playerList[curPlayerIndex].bUno = false;

        if (!IsLocalPlayerTurn())
        {
            StartCoroutine(GoOtherPlayerTurn());
        }
        else if (runMode == RunMode.Tutorial && tutorial.GetStep() != -1)
        {
            if (tutorial.GetStep() >= 6)
            {
                tutorial.EnterGuide();
            }
            else
            {
                StartCoroutine(DrawTutorial());
            }
        }
    }

    /// <summary>
    /// Only the two special card types have colored variants, so other types leave the pile sprite
    /// as it is.
    /// </summary>
    public void RefreshRevealCardColor(Uno_Data.CardType cardType, int color)
    {
        Sprite[] sprColor = null;
        switch (cardType)
        {
            case Uno_Data.CardType.eGeneral:
                sprColor = sprGeneralColor;
                break;
            case Uno_Data.CardType.eKing:
                sprColor = sprKingColor;
                break;
        }

        if (sprColor != null)
        {
            imgRevealCard.sprite = sprColor[color];
        }
    }

    /// <summary>
    /// Colors the direction arrows from a card ID's color; special or unknown colors fall back to
    /// index 0, the blue arrow.
    /// </summary>
    public void RefreshDirectColor(int cardID)
    {
        Uno_Data.CardType color = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
        int nSpriteIndex = 0;
        switch (color)
        {
            case Uno_Data.CardType.eBlue:
                nSpriteIndex = 0;
                break;
            case Uno_Data.CardType.eGreen:
                nSpriteIndex = 1;
                break;
            case Uno_Data.CardType.eRed:
                nSpriteIndex = 2;
                break;
            case Uno_Data.CardType.eYellow:
                nSpriteIndex = 3;
                break;
        }

        imgDirTop.sprite = sprColorDir[nSpriteIndex];
        imgDirBtm.sprite = sprColorDir[nSpriteIndex];
    }

    /// <summary>
    /// Direction +1 shows both arrows upright, with the bottom one mirrored on both axes; direction
    /// -1 mirrors them horizontally and rotates the top arrow -90 and the bottom +90 degrees.
    /// </summary>
    public void RefreshDirect()
    {
        if (onlyDirection == 1)
        {
            imgDirTop.transform.localScale = Vector3.one;
            imgDirTop.transform.localRotation = Quaternion.Euler(0, 0, 0);
            imgDirBtm.transform.localScale = new Vector3(-1f, -1f, 1);

            imgDirBtm.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            imgDirTop.transform.localScale = new Vector3(-1f, 1f, 1);
            imgDirTop.transform.localRotation = Quaternion.Euler(0, 0, -90);

            imgDirBtm.transform.localScale = new Vector3(-1f, 1f, 1);
            imgDirBtm.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
    }

    /// <summary>
    /// Shows up to ten pile markers, clamping the count to 0 to 10; Online mode always shows all
    /// ten.
    /// </summary>
    public void RefreshRemainCardCount(int count)
    {
        if (runMode == RunMode.Online)
        {
            count = 10;
        }
        count = Mathf.Min(count, 10);
        count = Mathf.Max(count, 0);

        for (int i = 0; i < 10; i++)
        {
            available.GetChild(i).gameObject.SetActive(i < count);
        }
    }

    public bool IsLocalPlayerTurn()
    {
        return localPlayerIndex == curPlayerIndex;
    }

    public void ShuffleCardsRemain()
    {
        gameData.ShuffleCards();
    }

    /// <summary>
    /// Pops the effect sprite at a player's seat, growing it from half size, punching its scale and
    /// hiding it about 0.75 s later. Callers that yield on this coroutine pause one second for most
    /// effects, but Uno and No-Uno return at once so play is not held up.
    /// </summary>
    IEnumerator AnimCardEffect(Uno_Data.CardEffect effect, int playerIndex)
    {
        imgCardEffect.sprite = sprEffect[(int)effect];
        imgCardEffect.gameObject.SetActive(true);

        imgCardEffect.transform.localScale = Vector3.one * 0.5f;
        imgCardEffect.transform.position = playerList[playerIndex].transform.position;

        Sequence seq = DOTween.Sequence();
        seq.Append(imgCardEffect.transform.DOScale(Vector3.one, 0.2f));
        seq.Append(imgCardEffect.transform.DOPunchScale(Vector3.one, 0.4f));
        seq.AppendInterval(0.15f);

        seq.AppendCallback(() =>
        {
            imgCardEffect.gameObject.SetActive(false);
        });

        // UNO
        if (effect != Uno_Data.CardEffect.eUno && effect != Uno_Data.CardEffect.eNoUno)
        {
            yield return wait1Second;
        }
    }

    public void AnimUnoEffect(int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eUno);

        StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eUno, playerIndex));
    }

    public void AnimNoUnoEffect(int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eNoUno);

        StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eNoUno, playerIndex));
    }

    /// <summary>
    /// The tutorial dialog opens only in Tutorial mode, when the scene awakes.
    /// </summary>
    void ShowTutorialDlg()
    {
        if (runMode == RunMode.Tutorial)
        {
            tutorial.gameObject.SetActive(true);
            tutorial.ResetDlg();
        }
    }

    /// <summary>
    /// The tutorial deals only three cards per player before running the normal deal and reveal.
    /// </summary>
    public void StartTutorial()
    {
        dealCardCount = 3;
        StartCoroutine(GameLoop());
    }

    public void EndGuideTurn()
    {
        tutorial.EndGuide();
    }

    /// <summary>
    /// Hides the action buttons, deals one more card to each player through the deal routine,
    /// raises the castable cards and resumes the guide.
    /// </summary>
    IEnumerator DrawTutorial()
    {
        HideActBtns();
        yield return StartCoroutine(AnimDraw7Cards(1, false));
        TagBtmCards();
        tutorial.EnterGuide();
    }

    /// <summary>
    /// Has a side effect: shows the draw button so the tutorial can point at it.
    /// </summary>
    public Vector3 GetBtnDrawPos()
    {
        btnDraw.gameObject.SetActive(true);
        return btnDraw.transform.position;
    }

    /// <summary>
    /// Has a side effect: swaps the draw button for the Uno button so the tutorial can point at the
    /// Uno button.
    /// </summary>
    public Vector3 GetBtnUnoPos()
    {
        btnDraw.gameObject.SetActive(false);
        btnUno.gameObject.SetActive(true);
        return btnUno.transform.position;
    }

    /// <summary>
    /// Returns false only at tutorial step 8 while the Uno button can still be clicked.
    /// </summary>
    public bool CheckTutorialUnoStep()
    {
        return !(runMode == RunMode.Tutorial && tutorial.GetStep() == 8 && btnUno.IsInteractable());
    }

    /// <summary>
    /// Lays out the local hand for its current card count after a cast has removed one card.
    /// </summary>
    private void AnimArrangeBtmCard()
    {
        int nLeftCardsCount = playerList[localPlayerIndex].cardIDList.Count;
        cardsBtmRoot.GetComponent<Uno_CardsBtmController>().ArrangeBtmCard(nLeftCardsCount);
    }

    public int GetLocalPlayerUserID()
    {
        return playerList[localPlayerIndex].userid;
    }

    /// <summary>
    /// Spectators and replays cannot draw. Single and Tutorial draw locally, while Online sends a
    /// request and waits for ServerDrawCard to run the same local draw routine.
    /// </summary>
    public void OnClick_Draw()
    {
        if (runMode == RunMode.Watch || runMode == RunMode.Replay)
        {
            return;
        }

        if (runMode == RunMode.Tutorial)
        {
            tutorial.HideArrow();
        }

        btnDraw.gameObject.SetActive(false);

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            StartCoroutine(ActLocalPlayerDrawCard());
        }
        else if (runMode == RunMode.Online)
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqDraw();
        }
    }

    /// <summary>
    /// Draws one card for the local player and waits 0.7 s, enough for the new card to reach the
    /// hand. A castable card is raised for a choice between casting and passing; otherwise the turn
    /// passes, locally or by sending cast -1 to the server.
    /// </summary>
    IEnumerator ActLocalPlayerDrawCard()
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw);

        int newCardID = gameData.DrawOneCard();
        Transform transDest = playerList[localPlayerIndex].transform;
        AnimDrawOneCard(transDest, newCardID);

        yield return waitDot5Second;

        yield return waitDot2Second;
        if (gameData.CouldCastCard(newCardID))
        {
            int nLeftCardsCount = playerList[localPlayerIndex].cardIDList.Count;
            // The drawn card took the last hand slot, child count - 1, in GenerateOneBtmCard.
            Transform newCard = cardsBtmRoot.GetChild(nLeftCardsCount - 1);

            AfterDrawCard(newCard);
        }
        else
        {
            if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
            {
                GoNextPlayerTurn();
            }
            else if (runMode == RunMode.Online)
            {
                //--- for drawCard, send CastCard(-1) ----
                NetManager.Instance().netSendMsg.uno.Send_ReqCast(-1);
            }
        }
    }

    /// <summary>
    /// Lowers every hand card, raises only the drawn one and remembers it so IsDrawCard limits
    /// casting to it. Uno is offered if casting it would leave one card, and the pass button
    /// appears.
    /// </summary>
    public void AfterDrawCard(Transform tranCard)
    {
        // for other dispatched cards, reset up position to positive
        for (int i = 0; i < cardsBtmRoot.childCount; i++)
        {
            cardsBtmRoot.GetChild(i).GetComponent<Uno_CardInHand>().ResetPos();
        }

        tranCard.GetComponent<Uno_CardInHand>().ChangePos(true);

        transDrawCard = tranCard;

        btnDraw.gameObject.SetActive(false);
        if (playerList[localPlayerIndex].cardIDList.Count == 2)
        {
            btnUno.gameObject.SetActive(true);
            btnUno.interactable = true;
        }
        btnJump.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passes on casting the drawn card. Tutorial mode shows a message and returns without passing,
    /// so the learner must cast. Other modes lower the card and move the turn on, locally or
    /// through the server.
    /// </summary>
    public void OnClick_JumpAfterDraw()
    {
        if (runMode == RunMode.Watch || runMode == RunMode.Replay)
        {
            return;
        }

        if (runMode == RunMode.Tutorial)
        {
            ShowMessage("请打出黄色卡牌1");
            return;
        }

        transDrawCard.GetComponent<Uno_CardInHand>().ChangePos(false);
        transDrawCard = null;

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
        else
            NetManager.Instance().netSendMsg.uno.Send_ReqCast(-1);
    }

    /// <summary>
    /// Applies a cast card. An emptied hand ends the game before any effect runs. A colored card
    /// sets the color to follow and branches on its point: 10 draw two and skip, 11 reverse, 12
    /// skip, anything else a plain turn. The two special cards ask for a color or start a doubt.
    /// </summary>
    void RunCardFunc(int cardID, int playerIndex)
    {
        if (CheckGameOver(playerIndex))
        {
            return;
        }

        int nColor = Uno_Data.GetCardColor(cardID);
        if (nColor < (int)Uno_Data.CardType.eGeneral)
        {
            onlyColor = nColor;
            switch (cardID % 13)
            {
                case 10:
                    StartCoroutine(Draw2CardsAndSkip(cardID, playerIndex));
                    break;
                case 11:
                    StartCoroutine(MakeDirectReverse(cardID, playerIndex));
                    break;
                case 12:
                    StartCoroutine(MakeNextPlayerSkip(cardID, playerIndex));
                    break;
                default:
                    StartCoroutine(GoColorRound(cardID, playerIndex));
                    break;
            }
        }
        else if (nColor == (int)Uno_Data.CardType.eGeneral)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eGeneral);

            // 52 is passed as the card ID so the dialog records the first special card type.
            ShowChooseColorDlg(playerIndex, 52);
        }
        else if (nColor == (int)Uno_Data.CardType.eKing)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eKing);

            if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
            {
                StartCoroutine(RunKingProcedure(playerIndex));
            }
            else
            {
                ShowDoubtDlg(playerIndex);
            }
        }
    }

    /// <summary>
    /// Moves the countdown from the caster to the next player, who may doubt; the local player gets
    /// the doubt dialog, and a remote player gets the doubt tip at their seat.
    /// </summary>
    void ShowDoubtDlg(int castPlayerIndex)
    {
        int nextPlayerIndex = GetNextPlayerIndex();
        playerList[nextPlayerIndex].SetCountdown(fCountdownTime);
        playerList[castPlayerIndex].ResetCountdown();

        if (nextPlayerIndex == localPlayerIndex)
        {
            doubtDlg.ShowDlg(localPlayerIndex, castPlayerIndex, onlyColor);
        }
        else
        {
            AnimTip(nextPlayerIndex, false);
        }
    }

    /// <summary>
    /// A plain numbered card: recolor the arrows, punish a missing Uno call, then move to the next
    /// turn in local modes.
    /// </summary>
    IEnumerator GoColorRound(int cardID, int playerIndex)
    {
        RefreshDirectColor(cardID);

        yield return StartCoroutine(CheckNoClickUno(playerIndex));

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
    }

    /// <summary>
    /// A player left with one card who did not call Uno shows the No-Uno effect and draws two
    /// cards.
    /// </summary>
    public IEnumerator CheckNoClickUno(int playerIndex)
    {
        if (playerList[playerIndex].cardIDList.Count == 1 && !playerList[playerIndex].bUno)
        {
            AnimNoUnoEffect(playerIndex);
            yield return waitDot5Second;
            yield return StartCoroutine(Draw2CardsForNoClickUno(playerIndex));
        }
    }

    /// <summary>
    /// The next player draws two cards. In local modes the index is advanced once here and once
    /// more inside GoNextPlayerTurn, so the turn skips the player who drew: with 4 players, caster
    /// 0 and direction +1, player 1 draws and player 2 plays next.
    /// </summary>
    IEnumerator Draw2CardsAndSkip(int cardID, int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw2);
        RefreshDirectColor(cardID);

        int nNextPlayerIndex = GetNextPlayerIndex();
        yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw2, nNextPlayerIndex));
        yield return StartCoroutine(MakePlayerDrawCards(2, nNextPlayerIndex));

        yield return StartCoroutine(CheckNoClickUno(playerIndex));

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            MovePlayerIndexToNext();
            GoNextPlayerTurn();
        }
    }

    IEnumerator Draw2CardsForNoClickUno(int nPlayerIndex)
    {
        yield return StartCoroutine(MakePlayerDrawCards(2, nPlayerIndex));
    }

    /// <summary>
    /// Local King handling: the next player gets the turn highlight and the doubt prompt. A local
    /// next player answers through the dialog, which calls DoubtProcedure; an AI waits a second,
    /// doubts with chance 2 in 10, though never in the tutorial, and the result is applied.
    /// </summary>
    IEnumerator RunKingProcedure(int playerIndex)
    {
        int nextPlayerIndex = GetNextPlayerIndex();
        TagWho2Doubt(nextPlayerIndex);
        ShowDoubtDlg(playerIndex);

        if (nextPlayerIndex == localPlayerIndex)
        {
            yield return null;
        }
        else
        {
            yield return wait1Second;

            StopAnimTip();

            bool bDoubt = (Random.Range(0, 10) < 2);
            if (runMode == RunMode.Tutorial)
            {
                bDoubt = false;
            }

            int nResult = GetDoubtResult(bDoubt, playerIndex);

            yield return StartCoroutine(DoubtFunc(nResult, nextPlayerIndex, playerIndex));

            yield return wait1Second;
        }
    }

    /// <summary>
    /// Returns 0 for no doubt, 1 when the doubt succeeds because the caster still holds a card of
    /// the color to follow, and 2 when it fails.
    /// </summary>
    int GetDoubtResult(bool bDoubt, int playerIndex)
    {
        bool bEqual = playerList[playerIndex].ExistSameColorCard(onlyColor);

        if (bDoubt)
        {
            return bEqual ? 1 : 2;
        }

        return 0;
    }

    /// <summary>
    /// Answer from the local doubt dialog: resolved on the client in local modes and sent to the
    /// server otherwise, which replies through ServerDoubt.
    /// </summary>
    public void DoubtProcedure(bool bDoubt, int nextPlayerIndex, int castPlayerIndex)
    {
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            int nResult = GetDoubtResult(bDoubt, castPlayerIndex);
            StartCoroutine(DoubtFunc(nResult, nextPlayerIndex, castPlayerIndex));
        }
        else
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqDoubt(bDoubt);
        }
    }

    /// <summary>
    /// Shows the result message, then applies it. 0: the next player draws 4 and the caster chooses
    /// a color. 1: the caster draws 4, the pile keeps the color to follow and play continues from
    /// the caster. 2: the next player draws 6 and the caster chooses. In local modes results 0 and
    /// 2 also advance the index so the player who drew is skipped.
    /// </summary>
    IEnumerator DoubtFunc(int result, int nextPlayerIndex, int castPlayerIndex)
    {
        string strResult = "";

        string castName = playerList[castPlayerIndex].GetPlayerName();
        string nextName = playerList[nextPlayerIndex].GetPlayerName();

        switch (result)
        {
            case 0:
                strResult = String.Format("不质疑\n抽牌4张", Uno_Data.GetColorString(onlyColor), castName, nextName);
                break;
            case 1:
                strResult = String.Format("质疑成功\n对方罚抽牌4张", Uno_Data.GetColorString(onlyColor), castName, nextName);
                break;
            case 2:
                strResult = String.Format("质疑失败\n罚抽牌6张", Uno_Data.GetColorString(onlyColor), castName, nextName);
                break;
        }

        ShowMessage(strResult);
        playerList[nextPlayerIndex].ResetCountdown();

        switch (result)
        {
            case 0:
                yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw4, nextPlayerIndex));
                yield return StartCoroutine(MakePlayerDrawCards(4, nextPlayerIndex));

                if (castPlayerIndex == localPlayerIndex)
                    yield return waitDot5Second;

                TagWho2Go(castPlayerIndex);
                // 53 is passed as the card ID so the dialog records the second special card type.
                ShowChooseColorDlg(castPlayerIndex, 53);
                
                if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
                    MovePlayerIndexToNext();
                
                break;
            case 1:
                yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw4, castPlayerIndex));
                yield return StartCoroutine(MakePlayerDrawCards(4, castPlayerIndex));

                if (castPlayerIndex == localPlayerIndex)
                    yield return waitDot5Second;

                // After a successful doubt the color stays the one followed before the card was
                // cast, so the pile is recolored with it and no choice is asked.
                RefreshRevealCardColor(Uno_Data.CardType.eKing, onlyColor);

                StartCoroutine(GoNextAfterChooseColor(castPlayerIndex));

                break;
            case 2:
                yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw6, nextPlayerIndex));
                yield return StartCoroutine(MakePlayerDrawCards(6, nextPlayerIndex));

                if (castPlayerIndex == localPlayerIndex)
                    yield return waitDot5Second;

                TagWho2Go(castPlayerIndex);
                ShowChooseColorDlg(castPlayerIndex, 53);

                if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
                    MovePlayerIndexToNext();
                break;
        }
    }

    /// <summary>
    /// Opens color selection for a player and starts their countdown. Local modes fill the dialog's
    /// player and card type, then show it for the local player or let the AI choose after a delay.
    /// Networked modes show the dialog only to the local chooser and a color tip at any other seat.
    /// </summary>
    public void ShowChooseColorDlg(int index, int cardID)
    {
        HideActBtns();
        playerList[index].SetCountdown(fCountdownTime);

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            chooseColorDlg.playerIndex = index;
            chooseColorDlg.cardType = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);

            if (index != localPlayerIndex)
            {
                StartCoroutine(AI_ChooseColor(index));
            }
            else
            {
                chooseColor.gameObject.SetActive(true);
            }
        }
        else
        {
            if (index == localPlayerIndex)
            {
                chooseColorDlg.cardID = cardID;
                chooseColor.gameObject.SetActive(true);
            }
            else
            {
                AnimTip(index, true);
            }
        }
    }

    /// <summary>
    /// AI color choice: shows the tip, waits a second and picks a random color through the same
    /// dialog handler a click would use.
    /// </summary>
    IEnumerator AI_ChooseColor(int index)
    {
        AnimTip(index);

        yield return wait1Second;

        int color = Random.Range(0, 4);
        chooseColorDlg.OnClick_Choose(color);
    }

    public void PlaySoundClickChooseColor()
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eChooseColor);
    }

    public void PlayerSoundClickDoubt(bool bDoubt)
    {
        if (bDoubt)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eChanllenge);
        }
        else
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eNoChanllenge);
        }
    }


    public void PlaySoundCountdown(bool bTen)
    {
        if (bTen)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eCountdown10);
        }
        else
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eCountdown5);
        }
    }

    /// <summary>
    /// A local chooser sees the badge fly to the pile, which recolors it when it lands; remote
    /// choices recolor at once. The next turn then follows after half a second.
    /// </summary>
    public void AfterChooseColor(int playerIndex, Uno_Data.CardType cardType, int color)
    {
        if (playerIndex == localPlayerIndex)
        {
            AnimChooseColorFly(cardType, color);
        }
        else
        {
            RefreshRevealCardColor(cardType, color);
        }

        StartCoroutine(GoNextAfterChooseColor(playerIndex));
    }
    /// <summary>
    /// Waits for the color animation, punishes a missing Uno call, then moves the turn in local
    /// modes.
    /// </summary>
    IEnumerator GoNextAfterChooseColor(int playerIndex)
    {
        yield return waitDot5Second;

        yield return StartCoroutine(CheckNoClickUno(playerIndex));

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
    }

    /// <summary>
    /// Draws nCount cards one at a time for a player, 0.2 s apart, with a draw sound for each.
    /// </summary>
    public IEnumerator MakePlayerDrawCards(int nCount, int playerIndex)
    {
        for (int i = 0; i < nCount; i++)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw);
            int newCardID = gameData.DrawOneCard();
            AnimDrawOneCard(playerList[playerIndex].transform, newCardID);
            yield return waitDot2Second;
        }
    }

    /// <summary>
    /// Flips the sign of the direction and redraws the arrows before the turn moves, so the next
    /// player is counted in the new direction.
    /// </summary>
    private IEnumerator MakeDirectReverse(int cardID, int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eReverse);
        RefreshDirectColor(cardID);

        onlyDirection *= -1;
        RefreshDirect();

        yield return StartCoroutine(CheckNoClickUno(playerIndex));

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
    }

    /// <summary>
    /// Shows the skip effect on the next player; setting the current index to that player lets
    /// GoNextPlayerTurn advance past them.
    /// </summary>
    private IEnumerator MakeNextPlayerSkip(int cardID, int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eSkip);
        RefreshDirectColor(cardID);

        int drawPlayerIndex = GetNextPlayerIndex();
        yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eSkip, drawPlayerIndex));

        yield return StartCoroutine(CheckNoClickUno(playerIndex));

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            curPlayerIndex = drawPlayerIndex;
            GoNextPlayerTurn();
        }
    }

    public void ShowMessage(string str)
    {
        chooseColorDlg.ShowMessage(str);
    }

    /// <summary>
    /// An empty hand ends the game. Local modes show the end dialog with a win or loss message and
    /// sound, and the tutorial hides the replay button and centres the return button. Networked
    /// modes only report true, so the card effect stops.
    /// </summary>
    bool CheckGameOver(int playerIndex)
    {
        if (playerList[playerIndex].cardIDList.Count == 0)
        {
            if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
            {
                Uno_GameEndDlg dlg = gameEnd.GetComponent<Uno_GameEndDlg>();
                gameEnd.gameObject.SetActive(true);
                
                if (playerIndex == localPlayerIndex)
                {
                    dlg.Refresh("恭喜你获得了胜利！");
                    audioManager.PlaySound(Uno_AudioManager.ClipType.eWin);
                }
                else
                {
                    string playerName = playerList[playerIndex].GetPlayerName();
                    dlg.Refresh(String.Format("{0}获得了胜利", playerName));
                    audioManager.PlaySound(Uno_AudioManager.ClipType.eLose);
                }

                if (runMode == RunMode.Tutorial)
                {
                    gameEnd.Find("ButtonAgain").gameObject.SetActive(false);
                    Transform butRet = gameEnd.Find("ButtonReturn");
                    butRet.localPosition = new Vector3(0, butRet.localPosition.y, 0);
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Spectators and replays cannot call Uno. The button is disabled after one click; local modes
    /// set the flag and show the effect, while Online sends the call and waits for ServerClickUno.
    /// </summary>
    public void OnClick_Uno()
    {
        if (runMode == RunMode.Watch || runMode == RunMode.Replay)
        {
            return;
        }

        if (runMode == RunMode.Tutorial)
        {
            tutorial.HideArrow();
        }

        btnUno.interactable = false;

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            playerList[localPlayerIndex].bUno = true;
            AnimUnoEffect(localPlayerIndex);
        }
        else
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqUno();
        }
    }

    /// <summary>
    /// A spectator leaves the room first. The static mode is reset to Online before the scene
    /// change, so the next load does not inherit this mode. A cached guide entry sends the user to
    /// the login scene, and otherwise to the hall.
    /// </summary>
    public void OnClick_Quit()
    {
        if (runMode == RunMode.Watch)
        {
            NetManager.Instance().RequestLeaveRoom();
        }
        runMode = RunMode.Online;

        if (CommonFunc.GetGuideCache() != null)
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }

        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
    }

    private void InitOtherColorTipPos()
    {
        seqLoopTipList = new List<Tweener>();
        otherColorTipPathList = new List<Vector3>();
        for (int i = 0; i < colorTip.childCount; i++)
        {
            otherColorTipPathList.Add(colorTip.GetChild(i).localPosition);
        }
    }

    /// <summary>
    /// Shows a waiting tip at a remote player's seat. For color choice each colorTip child loops
    /// forever over the saved positions, starting one step ahead: with four positions child 0 runs
    /// p1, p2, p3, p0. For a doubt the mark pulses from 0.25 to full scale every 0.6 s.
    /// </summary>
    void AnimTip(int nPlayerIndex, bool bChooseColor = true)
    {
        StopAnimTip();

        Transform transParent = playerList[nPlayerIndex].transform;

        otherTipRoot.gameObject.SetActive(true);
        colorTip.gameObject.SetActive(bChooseColor);
        imgTipDoubtMark.gameObject.SetActive(!bChooseColor);
        if (bChooseColor)
        {
            playerList[nPlayerIndex].RefreshTip(sprTip[0]);

            colorTip.position = transParent.position;

            for (int i = 0; i < colorTip.childCount; i++)
            {
                List<Vector3> tempList = new List<Vector3>();
                tempList.Clear();
                for (int j = 0; j < otherColorTipPathList.Count; j++)
                {
                    tempList.Add(otherColorTipPathList[(i + j + 1) % otherColorTipPathList.Count]);
                }
                colorTip.GetChild(i).localPosition = otherColorTipPathList[i];
                Tweener tweener = colorTip.GetChild(i).DOLocalPath(tempList.ToArray(), 2f, PathType.Linear, PathMode.Full3D).SetLoops(-1);
                seqLoopTipList.Add(tweener);
            }
        }
        else
        {
            playerList[nPlayerIndex].RefreshTip(sprTip[1]);

            imgTipDoubtMark.transform.position = transParent.position;

            imgTipDoubtMark.transform.localScale = Vector3.one * 0.25f;
            Tweener tweener = imgTipDoubtMark.transform.DOScale(Vector3.one * 1f, 0.6f).SetLoops(-1);
            seqLoopTipList.Add(tweener);
        }
    }

    /// <summary>
    /// Hides every tip and kills all looping tip tweens; the kill is not completed, so objects stay
    /// where they stopped and the next AnimTip resets them.
    /// </summary>
    void StopAnimTip()
    {
        otherTipRoot.gameObject.SetActive(false);
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].HideTip();
        }
        for (int i = 0; i < seqLoopTipList.Count; i++)
        {
            seqLoopTipList[i].Kill(false);
        }
        seqLoopTipList.Clear();
    }

    /// <summary>
    /// True for any card while no card is pending from a draw; once AfterDrawCard stores the drawn
    /// card, only that card passes.
    /// </summary>
    public bool IsDrawCard(Transform transCard)
    {
        if (transDrawCard == null)
        {
            return true;
        }
        else
        {
            return (transCard == transDrawCard);
        }
    }

    //------------ Voice Operation ---------------
    public void OnClick_Mic()
    {
        if (GVoiceController.Instance().SwitchMic())
            imgMic.sprite = sprMicOn;
        else
            imgMic.sprite = sprMicOff;
    }

    public void OnClick_Speaker()
    {
        if (GVoiceController.Instance().SwitchSpeaker())
            imgSpeaker.sprite = sprSpeakerOn;
        else
            imgSpeaker.sprite = sprSpeakerOff;
    }


    //------------ Chat Related ---------------
    public void OnClick_Chat()
    {
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }

    /// <summary>
    /// Returns the world position of hand slot index, or Vector3.zero for an index outside the
    /// hand.
    /// </summary>
    public Vector3 GetBtmCardPos(int index)
    {
        if (index < 0 || index >= cardsBtmRoot.childCount)
        {
            return Vector3.zero;
        }
        return cardsBtmRoot.GetChild(index).position;
    }

    /// <summary>
    /// Relies on playerList being in room member order, so seat i shows the speaking status of
    /// member i.
    /// </summary>
    private void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < playerList.Count; i++)
        {
            if (i < roomMemberDataList.Count)
            {
                playerList[i].RefreshSpeakerStatus(roomMemberDataList[i].speakStatus);
            }
        }
    }

    //------------ Server Response ---------------
    //询问玩家跳或者抽
    public void ServerChooseWhoCurGo(int userid)
    {
        if (playerList.Count == 0)
            return;

        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].userid == userid)
            {
                curPlayerIndex = i;
                break;
            }
        }
        roundCount++;
        playerList[curPlayerIndex].bUno = false;
        TagWho2Go(curPlayerIndex);
    }

    /// <summary>
    /// Applies a server cast. Cast -1 means a pass and is ignored. The server's draw IDs replace
    /// gameData's buffer before the effect runs, so draws caused by this card use them. A local
    /// cast uses the card waiting for the server, or else searches the hand for the ID.
    /// </summary>
    public void ServerCastCard(int userid, int cardID, List<int> drawCardIDList)
    {
        if (cardID == -1)
        {
            return;
        }

        if (playerList.Count == 0)
        {
            return;
        }

        gameData.ClearCardIDList();

        for (int i = 0; i < drawCardIDList.Count; i++)
        {
            gameData.PushOneCardFromServer(drawCardIDList[i]);
        }

        if (userid == playerList[localPlayerIndex].userid)
        {
            Uno_CardInHand inHand = localAnimCardWaitForServer;
            localAnimCardWaitForServer = null;

            if(inHand == null)
            {
                cardsBtmController.ArrangeBtmCard(playerList[localPlayerIndex].cardIDList.Count);
                for (int i = 0; i < cardsBtmRoot.childCount; i++)
                {
                    inHand = cardsBtmRoot.GetChild(i).GetComponent<Uno_CardInHand>();
                    if (cardID == inHand.GetCardID())
                    {
                        break;
                    }
                }
            }

            // If the search found no match, inHand is the last child checked, whose ID differs, so
            // the cast is dropped with a warning.
            if (inHand == null || inHand.GetCardID() != cardID)
            {
                Debug.LogWarningFormat("ServerCastCard : local {0}", cardID);
                return;
            }

            CastFromLocalPlayer(inHand.transform, cardID);
        }
        else
        {
            CastFromOtherPlayer(userid, cardID);
        }
    }

    /// <summary>
    /// Loads the server's card into gameData before the draw routine calls gameData.DrawOneCard,
    /// then animates it on the local or the remote seat.
    /// </summary>
    public void ServerDrawCard(int userid, int cardID)
    {
        if (playerList.Count == 0)
            return;

        gameData.ClearCardIDList();
        gameData.PushOneCardFromServer(cardID);

        if (userid == playerList[localPlayerIndex].userid)
        {
            StartCoroutine(ActLocalPlayerDrawCard());
        }
        else
        {
            RequestDrawCard(userid);
        }
    }

    /// <summary>
    /// Rejects colors outside 0 to 3, clears the tip and dialog, shows a message, stores the color
    /// and colors the arrows with color * 13 as a card ID. AfterChooseColor then animates the
    /// choice.
    /// </summary>
    public void ServerChooseColor(int userid, int color, int cardID)
    {
        if (playerList.Count == 0)
            return;

        if (color < 0 || color > 3)
        {
            Debug.LogWarningFormat("ServerChooseColor : userid {0}, color {1}", userid, color);
            return;
        }

        StopAnimTip();
        chooseColor.gameObject.SetActive(false);

        int playerIndex = GetPlayerIndexByUserID(userid);
        string msg = chooseColorDlg.GetChooseMsg(playerIndex, color);
        ShowMessage(msg);

        onlyColor = color;
        RefreshDirectColor(color * 13);

        Uno_Data.CardType cardType = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
        AfterChooseColor(playerIndex, cardType, color);
    }

    private int GetPlayerIndexByUserID(int userid)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].userid == userid)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Loads the server's draw IDs, checks that both user IDs belong to seats, and runs the same
    /// DoubtFunc as local play, with the doubter in the next player role.
    /// </summary>
    public void ServerDoubt(int result, int doubtUserid, int castUserid, List<int> drawCardIDList)
    {
        if (playerList.Count == 0)
            return;

        doubtDlg.gameObject.SetActive(false);

        gameData.ClearCardIDList();
        for (int i = 0; i < drawCardIDList.Count; i++)
        {
            gameData.PushOneCardFromServer(drawCardIDList[i]);
        }

        StopAnimTip();

        int castPlayerIndex = GetPlayerIndexByUserID(castUserid);
        int doubtPlayerIndex = GetPlayerIndexByUserID(doubtUserid);
        if (castPlayerIndex == -1 || doubtPlayerIndex == -1)
        {
            Debug.LogWarningFormat("ServerDoubt, userid not exist: {0}, {1}", doubtUserid, castUserid);
            return;
        }

        StartCoroutine(DoubtFunc(result, doubtPlayerIndex, castPlayerIndex));
    }

    /// <summary>
    /// Marks the user as having called Uno and shows the effect; an unknown user ID does nothing.
    /// </summary>
    public void ServerClickUno(int userid)
    {
        if (playerList.Count == 0)
            return;

        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].userid == userid)
            {
                playerList[i].bUno = true;
                AnimUnoEffect(i);
                break;
            }
        }
    }

    /// <summary>
    /// Appends the penalty draw IDs to gameData without clearing it first; ignored for user -1 or a
    /// user with no seat.
    /// </summary>
    public void ServerUnoDrawCards(int userid, List<int> drawCardIDList)
    {
        if (playerList.Count == 0)
            return;
        if(userid == -1)
        {
            return;
        }
        if(GetPlayerIndexByUserID(userid) == -1)
        {
            Debug.LogWarningFormat("ServerPunishNoUno, userid not exist: {0}", userid);
            return;
        }

        for (int i = 0; i < drawCardIDList.Count; i++)
        {
            gameData.PushOneCardFromServer(drawCardIDList[i]);
        }
    }

    /// <summary>
    /// The first entry of the result list decides the win or lose sound, compared with the local
    /// user ID, before the shared game over dialog opens.
    /// </summary>
    public void ServerGameEnd(List<PlayerGameResult> list)
    {
        if (playerList.Count == 0)
            return;

        audioManager.StopBackgroundMusic();
        if (list.Count > 0)
        {
            if (list[0].userid == NetManager.Instance().userData.userid)
            {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eWin);
            }
            else
            {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eLose);
            }
        }

        CommonFunc.ShowGameOverDlg("/Canvas", runMode == RunMode.Online, roundCount, list, 0, null);
    }

    /// <summary>
    /// Rebuilds the table after a reconnect: reseats players, restores the round, pile, color,
    /// direction, turn and hands, recreates the local hand objects, and reopens whatever choice the
    /// server was waiting on.
    /// </summary>
    public void ServerSyncData(NetRecvMsgUno.Uno_GameRecoverData recover)
    {
        ResetBtnsVisible();
        ServerSyncPlayerList();

        fCountdownTime = NetManager.Instance().userData.curRoomData.timeOut;
        roundCount = recover.roundNum;
        curRevealCardID = recover.revealCardID;
        onlyColor = recover.color;
        onlyDirection = recover.direct;
        curPlayerIndex = GetPlayerIndexByUserID(recover.curUserID);
        // GetPlayerIndexByUserID returns -1 for an unknown current user, so the recovered data
        // must name a seated player.
        playerList[curPlayerIndex].bUno = recover.bUno;

        for (int i = 0; i < recover.playerDataList.Count; i++)
        {
            NetRecvMsgUno.Uno_NetDrawCards cardData = recover.playerDataList[i];
            for (int j = 0; j < playerList.Count; j++)
            {
                if (cardData.userid == playerList[j].userid)
                {
                    playerList[j].cardIDList.Clear();
                    for (int k = 0; k < cardData.cardList.Count; k++)
                    {
                        playerList[j].cardIDList.Add(cardData.cardList[k]);
                    }
                    break;
                }
            }
        }
        imgRevealCard.sprite = GetSpriteByCardID(recover.revealCardID);

        List<int> cardIDList = playerList[localPlayerIndex].cardIDList;

        // Slot i + 1 is passed so each card reuses or creates the hand child at index i.
        for (int i = 0; i < cardIDList.Count; i++)
        {
            GameObject obj = GenerateOneBtmCard(i + 1);
            Uno_CardInHand btmcard = obj.GetComponent<Uno_CardInHand>();
            btmcard.Init(cardIDList[i], GetSpriteByCardID(cardIDList[i]));
        }
        cardsBtmController.ArrangeBtmCard(cardIDList.Count);

        TagWho2Go(curPlayerIndex);
        playerList[curPlayerIndex].SetCountdown(recover.timeLeft);

        RefreshDirect();

        RefreshDirectColor(recover.revealCardID);
        RefreshRevealCardColor((Uno_Data.CardType)Uno_Data.GetCardColor(recover.revealCardID), recover.color);

        // Chooses the prompt from the pending server step and the pile card: 52 waiting for a
        // color reopens color choice, 53 reopens the doubt, and a pending cast after a draw treats
        // the last hand card as the drawn one.
        switch (recover.curMsgCode)
        {
            case (int)MsgCode.Code.Code_Uno_ChooseColor:
                if (recover.revealCardID == 52)
                    ShowChooseColorDlg(curPlayerIndex, recover.revealCardID);
                else if (recover.revealCardID == 53)
                    ShowDoubtDlg(curPlayerIndex);
                break;
            case (int)MsgCode.Code.Code_Uno_ChooseDoubt:
                if (recover.revealCardID == 53)
                    ShowChooseColorDlg(curPlayerIndex, recover.revealCardID);
                break;
            case (int)MsgCode.Code.Code_Uno_ChooseCast:
                int nLeftCardsCount = playerList[localPlayerIndex].cardIDList.Count;
                Transform newCard = cardsBtmRoot.GetChild(nLeftCardsCount - 1);
                AfterDrawCard(newCard);
                break;
            default:break;
        }
    }

    /// <summary>
    /// Copies each member's offline flag to every seat with the same user ID.
    /// </summary>
    public void RefreshAllMembersOffLine()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData memberData = null;
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            memberData = roomMemberDataList[i];
            for (int j = 0; j < playerList.Count; j++)
            {
                if (playerList[j].userid == memberData.userid)
                {
                    playerList[j].RefreshOffline(memberData.offLine);
                }
            }
        }
    }

    /// <summary>
    /// Falls back to the top right screen corner when no seat has this user ID.
    /// </summary>
    private Vector3 GetPlayerPosByUserID(int userid)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].userid == userid)
            {
                return playerList[i].transform.position;
            }
        }
        return new Vector3(Screen.width, Screen.height);

    }

    public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 targetPos = GetPlayerPosByUserID(receiveGiftData.targetuserid);
        Vector3 startPos = GetPlayerPosByUserID(receiveGiftData.userid);
        GiftAnimUtil.Instance().PlayReceiveGiftAnim(startPos, targetPos, receiveGiftData.giftid);
    }

    /// <summary>
    /// Starts a gift flight from the button the sender selected in a sibling gift dialog to the
    /// target seat; if there is no dialog it does nothing.
    /// </summary>
    public void StartSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        //寻找一个giftDlg
        Transform giftTrans = this.transform.parent.Find("ImageGift");
        if (giftTrans == null)
        {
            return;
        }
        Vector3 targetPos = GetPlayerPosByUserID(receiveGiftData.targetuserid);
        GiftDlg giftDlg = giftTrans.GetComponent<GiftDlg>();
        // Gift{0} and Button{0} both take the dialog's selected button index to find the chosen
        // gift button.
        string strFind = string.Format("BoomGiftInfo/ImageGiftInfos/Gift{0}/Button{0}", giftDlg.btn_click_index);
        Transform selectGiftBtnTrans = giftTrans.transform.Find(strFind).transform;
        GiftAnimUtil.Instance().PlaySendGiftAnim(selectGiftBtnTrans.position, targetPos, receiveGiftData.giftid);
    }
}
