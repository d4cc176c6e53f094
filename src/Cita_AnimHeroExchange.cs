/*
 * Animates two players swapping hands and then commits the swap to the player data. The
 * constructor resolves both players' data, panels and exchange anchors through the game singleton.
 * The coroutine builds a face-down stack for each current hand, pauses, slides the stacks past
 * each other while resizing them, then destroys the stacks, assigns the new card lists and redraws
 * both panels. The finish callback hands the two user ids and the two lists back to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cita_AnimHeroExchange {
    /// <summary>
    /// The callback receives the same ids and lists that were given to the constructor.
    /// </summary>
    public delegate void EventOnAnimFinish (int magicianUserId, int targetUserId, List<int> magicianCardList, List<int> targetCardList);

    public EventOnAnimFinish eventOnAnimFinish;
    private MonoBehaviour monoBehaviour;

    private int magicianUserId;
    private int targetUserId;
    private List<int> magicianCardList;
    private List<int> targetCardList;

    private Cita_PlayerData magicianPlayerData;
    private Cita_PlayerData targetPlayerData;

    private Cita_PanelPlayer magicianPanelPlayer;
    private Cita_PanelPlayer targetPanelPlayer;

    private GameObject magicianCardBackStack;
    private GameObject targetCardBackStack;

    private Vector3 magicianPosExchange;
    private Vector3 targetPosExchange;

    // constructor
    public Cita_AnimHeroExchange (MonoBehaviour monoBehaviour, int magicianUserId, int targetUserId,
                                  List<int> magicianCardList, List<int> targetCardList,
                                  EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;

        this.magicianUserId = magicianUserId;
        this.targetUserId = targetUserId;
        this.magicianCardList = magicianCardList;
        this.targetCardList = targetCardList;

        this.eventOnAnimFinish = eventOnAnimFinish;

        magicianPlayerData = Cita_Game.Instance().GetPlayerDataByUserid(magicianUserId);
        targetPlayerData = Cita_Game.Instance().GetPlayerDataByUserid(targetUserId);

        magicianPanelPlayer = Cita_Game.Instance().GetPanelPlayerByUserid(magicianUserId);
        targetPanelPlayer = Cita_Game.Instance().GetPanelPlayerByUserid(targetUserId);

        magicianPosExchange = magicianPanelPlayer.transform.Find("Content").position;
        magicianPosExchange = magicianPanelPlayer.transform.Find("Content/Pos").position;
        magicianPosExchange = magicianPanelPlayer.transform.Find("Content/Pos/Exchange").position;

        // Both anchors are read once here, so the stacks travel between the positions the panels
        // had when this object was built.
        targetPosExchange = targetPanelPlayer.transform.Find("Content/Pos/Exchange").position;
    }

    // public method
    public void Play () {
        Debug.Log("Cita_AnimHeroExchange Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        Transform cvs = GameObject.Find("Canvas").transform;

        targetCardBackStack = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBackStack);
        // The master user's panel is larger: its stack is 550 by 192 and each back 144 by 192,
        // against 200 by 100 and 73 by 97 for any other player.
        targetCardBackStack.GetComponent<RectTransform>().sizeDelta = targetUserId == Cita_Game.Instance().GetMasterUserid() ?
                                                                      new Vector2(550.0f, 192.0f) : new Vector2(200.0f, 100.0f);
        targetCardBackStack.transform.SetParent(cvs);
        targetCardBackStack.transform.position = targetPosExchange;
        // SetParent keeps world scale by default, so multiplying by the canvas scale restores the
        // prefab's own scale in canvas space.
        targetCardBackStack.transform.localScale = new Vector3(targetCardBackStack.transform.localScale.x * cvs.localScale.x,
                                                               targetCardBackStack.transform.localScale.y * cvs.localScale.y,
                                                               targetCardBackStack.transform.localScale.z * cvs.localScale.z);
        // One back is made for each card the target holds now, before the swap, so a five-card
        // hand shows five backs.
        for (int i = 0; i < targetPlayerData.cards.Count; ++i) {
            GameObject card = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBack);
            card.GetComponent<RectTransform>().sizeDelta = targetUserId == Cita_Game.Instance().GetMasterUserid() ?
                                                                new Vector2(144.0f, 192.0f) : new Vector2(73.0f, 97.0f);
            // Backs are children of the stack, so they move and scale with it.
            card.transform.SetParent(targetCardBackStack.transform);
            card.transform.localScale = new Vector3(card.transform.localScale.x * cvs.localScale.x,
                                                    card.transform.localScale.y * cvs.localScale.y,
                                                    card.transform.localScale.z * cvs.localScale.z);
        }

        magicianCardBackStack = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBackStack);
        magicianCardBackStack.GetComponent<RectTransform>().sizeDelta = magicianUserId == Cita_Game.Instance().GetMasterUserid() ?
                                                                      new Vector2(550.0f, 192.0f) : new Vector2(200.0f, 100.0f);
        magicianCardBackStack.transform.SetParent(cvs);
        magicianCardBackStack.transform.position = magicianPosExchange;
        magicianCardBackStack.transform.localScale = new Vector3(magicianCardBackStack.transform.localScale.x * cvs.localScale.x,
                                                               magicianCardBackStack.transform.localScale.y * cvs.localScale.y,
                                                               magicianCardBackStack.transform.localScale.z * cvs.localScale.z);
        for (int i = 0; i < magicianPlayerData.cards.Count; ++i) {
            GameObject card = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBack);
            card.GetComponent<RectTransform>().sizeDelta = magicianUserId == Cita_Game.Instance().GetMasterUserid() ?
                                                                new Vector2(144.0f, 192.0f) : new Vector2(73.0f, 97.0f);
            card.transform.SetParent(magicianCardBackStack.transform);
            card.transform.localScale = new Vector3(card.transform.localScale.x * cvs.localScale.x,
                                                    card.transform.localScale.y * cvs.localScale.y,
                                                    card.transform.localScale.z * cvs.localScale.z);
        }

        float costTime = 1.5f;
        // The stacks sit still for 1.5 seconds, and the move and resize then take another 1.5
        // seconds.
        yield return new WaitForSeconds(costTime);

        magicianCardBackStack.transform.DOMove(targetPosExchange, costTime);
        targetCardBackStack.transform.DOMove(magicianPosExchange, costTime);

        // Stack scale follows the destination. When the target is the master, the magician's stack
        // grows to 1.97 as it heads for the larger panel and the target's shrinks to 0.5. The
        // reverse holds when the magician is the master, and both stay at 1 when neither is.
        float scale1 = 1.0f;
        float scale2 = 1.0f;
        if (targetUserId == Cita_Game.Instance().GetMasterUserid()) {
            scale1 = 1.97f;
            scale2 = 0.5f;
        }
        else if (magicianUserId == Cita_Game.Instance().GetMasterUserid()) {
            scale1 = 0.5f;
            scale2 = 1.97f;
        }

        // DOScale with one float tweens all three axes to that absolute value, replacing the
        // canvas-based scale set earlier.
        magicianCardBackStack.transform.DOScale(scale1, costTime);
        targetCardBackStack.transform.DOScale(scale2, costTime);

        yield return new WaitForSeconds(costTime);

        // Destroy cardbacks
        GameObject.DestroyImmediate(magicianCardBackStack);
        // The target receives magicianCardList and the magician targetCardList. Data changes only
        // after the motion, so each panel shows the old hand until its UpdatePlayerInfo.
        targetPlayerData.cards = magicianCardList;
        targetPanelPlayer.UpdatePlayerInfo();
        GameObject.DestroyImmediate(targetCardBackStack);
        magicianPlayerData.cards = targetCardList;
        magicianPanelPlayer.UpdatePlayerInfo();

        OnAnimFinish();
    }

    private void OnAnimFinish () {
        Debug.Log("Cita_AnimHeroExchange OnAnimFinish");
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish(magicianUserId, targetUserId, magicianCardList, targetCardList);
        }
    }
}
