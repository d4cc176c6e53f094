/*
 * Plays the war-phase presentation for a round of tribe fights, then hands control back through a
 * callback. Show sorts the incoming results into the center, left and right seats by matching
 * userids to the game's seat ids. It then caches the named child widgets, fills their texts and
 * result sprites, and starts PlayAnimWarStart. That coroutine runs the left fight and then the
 * right fight, each nested to completion; with more than three players it adds the two outer
 * results in parallel, and finally it destroys the spawned icons, refreshes player panels and rank
 * totals, and calls eventOnAnimFinish. Every coroutine reads the seat result fields and
 * objectWarScoreList, so Show must run before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PanelWar : MonoBehaviour {
    /// <summary>
    /// Callback with no arguments; PlayAnimWarStart calls it as its very last step, and only when
    /// it is not null.
    /// </summary>
    public delegate void EventOnAnimFinish ();

    /// <summary>
    /// Replaced by Show on each call, so only the callback from the latest Show is invoked.
    /// </summary>
    public EventOnAnimFinish eventOnAnimFinish;

    /// <summary>
    /// Root of the left fight display. Show expects children named self and oppo, each holding
    /// WarNum, WarNum/TextWarNum and ImageResult. A missing name makes Find return null, and the
    /// next call on that result throws. transFightToRight needs the same layout.
    /// </summary>
    public Transform transFightToLeft;
    public Transform transFightToRight;

    Transform transFightToLeft_self;
    Transform transFightToLeft_oppo;

    Transform transFightToRight_self;
    Transform transFightToRight_oppo;

    /// <summary>
    /// Count-label groups: shown for the first 1.5 s of each fight, then hidden when the result
    /// images appear.
    /// </summary>
    Transform transWarNumLeft_self;
    Transform transWarNumLeft_oppo;

    Transform transWarNumRight_self;
    Transform transWarNumRight_oppo;

    /// <summary>
    /// Result images; SetAllWarInfo sets their sprites once, and each fight coroutine reveals them
    /// after the counts.
    /// </summary>
    Image imageWarResultLeft_self;
    Image imageWarResultLeft_oppo;

    Image imageWarResultRight_self;
    Image imageWarResultRight_oppo;

    /// <summary>
    /// Labels inside WarNum that show each side's count as x followed by the number.
    /// </summary>
    Text textWarNumLeft_self;
    Text textWarNumLeft_oppo;

    Text textWarNumRight_self;
    Text textWarNumRight_oppo;

    /// <summary>
    /// The list given to Show; kept so the end of PlayAnimWarStart can refresh the panel of every
    /// userid in it.
    /// </summary>
    List<Wonder_TribeWarResult> tribeWarResults;
    /// <summary>
    /// Results for the three seats, picked out by Show. A seat with no matching entry keeps
    /// whatever the field held before, which is null on the first call. The animation and highlight
    /// code expects all three to be set.
    /// </summary>
    Wonder_TribeWarResult tribeWarResult_center;
    Wonder_TribeWarResult tribeWarResult_left;
    Wonder_TribeWarResult tribeWarResult_right;

    /// <summary>
    /// Every result icon spawned by the fly animations, collected so PlayAnimWarStart can destroy
    /// them once all scores have landed.
    /// </summary>
    List<GameObject> objectWarScoreList = new List<GameObject> ();

    /// <summary>
    /// Entry point: sets up all cached state, then starts the sequence. The panel's own GameObject
    /// is switched on here, so callers need not activate it first.
    /// </summary>
    public void Show (List<Wonder_TribeWarResult> tribeWarResults, EventOnAnimFinish eventOnAnimFinish) {
        this.tribeWarResults = tribeWarResults;
        this.eventOnAnimFinish = eventOnAnimFinish;

        // Each entry is tested against center, then left, then right, so an entry matching more
        // than one seat id goes to the first. If several entries match the same seat, the last one
        // in the list wins.
        foreach (Wonder_TribeWarResult tribeWarResult in tribeWarResults) {
            if (tribeWarResult.userid == Wonder_Game.Instance ().centerUserid) {
                tribeWarResult_center = tribeWarResult;
            } else if (tribeWarResult.userid == Wonder_Game.Instance ().leftUserid) {
                tribeWarResult_left = tribeWarResult;
            } else if (tribeWarResult.userid == Wonder_Game.Instance ().rightUserid) {
                tribeWarResult_right = tribeWarResult;
            }
        }

        // Widget lookups run on every Show call and use fixed child names. The paths under self
        // and oppo are identical on both sides.
        transFightToLeft_self = transFightToLeft.Find ("self");
        transFightToLeft_oppo = transFightToLeft.Find ("oppo");

        transFightToRight_self = transFightToRight.Find ("self");
        transFightToRight_oppo = transFightToRight.Find ("oppo");

        transWarNumLeft_self = transFightToLeft_self.Find ("WarNum");
        transWarNumLeft_oppo = transFightToLeft_oppo.Find ("WarNum");

        transWarNumRight_self = transFightToRight_self.Find ("WarNum");
        transWarNumRight_oppo = transFightToRight_oppo.Find ("WarNum");

        imageWarResultLeft_self = transFightToLeft_self.Find ("ImageResult").GetComponent<Image> ();
        imageWarResultLeft_oppo = transFightToLeft_oppo.Find ("ImageResult").GetComponent<Image> ();

        imageWarResultRight_self = transFightToRight_self.Find ("ImageResult").GetComponent<Image> ();
        imageWarResultRight_oppo = transFightToRight_oppo.Find ("ImageResult").GetComponent<Image> ();

        textWarNumLeft_self = transFightToLeft_self.Find ("WarNum/TextWarNum").GetComponent<Text> ();
        textWarNumLeft_oppo = transFightToLeft_oppo.Find ("WarNum/TextWarNum").GetComponent<Text> ();

        textWarNumRight_self = transFightToRight_self.Find ("WarNum/TextWarNum").GetComponent<Text> ();
        textWarNumRight_oppo = transFightToRight_oppo.Find ("WarNum/TextWarNum").GetComponent<Text> ();

        // Texts and result sprites are filled once here, so the fight coroutines only toggle
        // visibility. Both fight groups then start hidden until their turn.
        SetAllWarInfo ();
        transFightToLeft.gameObject.SetActive (false);
        transFightToRight.gameObject.SetActive (false);

        // Unity cannot start a coroutine on an inactive GameObject, so the object must be active
        // before StartCoroutine.
        this.gameObject.SetActive (true);

        StartCoroutine (PlayAnimWarStart ());
    }

    /// <summary>
    /// Hides the panel. Deactivating the GameObject also stops coroutines running on this
    /// component, so dismissing mid-sequence means eventOnAnimFinish is never called.
    /// </summary>
    public void Dismiss () {
        this.gameObject.SetActive (false);
    }

    /// <summary>
    /// 战斗
    /// </summary>
    public IEnumerator PlayAnimWarStart () {
        // Main sequence. The war background music plays for its whole length and is stopped just
        // before the callback.
        Wonder_AudioManager.Instance.PlayBackGroundSound ("music_background_war");

        // The flags are isLight, left, center, right. Everything starts dimmed for 0.5 s.
        UpdateImagesLightInWar (false, false, false, false);
        yield return new WaitForSeconds (0.5f);

        // Left and center lit, right dimmed, matching the fight that plays next.
        UpdateImagesLightInWar (true, true, true, false);
        yield return new WaitForSeconds (0.5f);

        // 声音：战斗开始
        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_begin");
        // Yielding an IEnumerator runs it as a nested coroutine to completion. The left fight
        // takes 1.5 + 1.5 + 1 + 2 = 6 seconds before the right side starts.
        yield return PlayAnimLeftWarStart ();

        //右边
        UpdateImagesLightInWar (true, false, true, true);
        yield return new WaitForSeconds (0.5f);

        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_begin");
        yield return PlayAnimRightWarStart ();

        // All highlights are cleared before the outer results and the final tally.
        UpdateImagesLightInWar (false, false, false, false);
        yield return new WaitForSeconds (0.5f);

        //如果游戏玩家数量大于3，则播放另外部落的战斗动画
        if (Wonder_Game.Instance ().GetPlayerDataList ().Count > 3) {
            StartCoroutine (PlayAnimOtherLeftWarStart ());
            StartCoroutine (PlayAnimOtherRightWarStart ());
            yield return new WaitForSeconds (3.0f);
        }

        // 清除所有动画
        foreach (GameObject o in objectWarScoreList) {
            Object.Destroy (o);
        }

        //更新两侧玩家分数，计算总分数、排名
        foreach (Wonder_TribeWarResult tribeWarResult in tribeWarResults) {
            Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance ().GetPanelPlayerByUserid (tribeWarResult.userid);
            if (panelPlayer != null) {
                panelPlayer.UpdatePlayerInfo ();
            }
        }

        // Diagnostic log of each player's coins and score parts for the current era.
        foreach (Wonder_PlayerData playerData in Wonder_Game.Instance ().GetPlayerDataList ()) {
            Debug.Log ("### 战争完成 ### eraAge:" + Wonder_Game.Instance ().GetTableData ().eraAge + " Userid：" + playerData.userid + " Coin：" + playerData.coin + " Score："
                + playerData.scoreSet.GetTotalScore () + " -realScore：" + playerData.scoreSet.realScore + " -scienceScore：" + playerData.scoreSet.scienceScore + " -warScore："
                + playerData.scoreSet.warScore + " -elementScore：" + playerData.scoreSet.elementScore + " -coinScore：" + playerData.scoreSet.coinScore);
        }
        // Rank totals are recomputed after the player panels above have updated.
        Wonder_Game.Instance ().panelRank.UpdateTotalScore ();

        Wonder_AudioManager.Instance.StopBackGroundSound ();

        // The callback fires last, after the music stops, so the caller resumes only once the
        // whole sequence has ended.
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish ();
        }
    }

    /// <summary>
    /// Flies the left seat's warScore_Left icon from that player's transOtherPos into the last slot
    /// of its left war-score row, shrinking it to 0.4285 over 1 s. It then plays the panel's score
    /// change, for 2.5 s in total. It relies on tribeWarResult_left having been set by Show.
    /// </summary>
    public IEnumerator PlayAnimOtherLeftWarStart () {
        transFightToLeft.gameObject.SetActive (false);
        transFightToRight.gameObject.SetActive (false);

        // The spawned icon goes under the scene object named Canvas, which is looked up by name on
        // each call.
        Transform canvas = GameObject.Find ("Canvas").transform;

        Wonder_PlayerData leftPlayerData = Wonder_Game.Instance ().GetPlayerDataByUserid (tribeWarResult_left.userid);
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance ().GetPanelPlayerByUserid (tribeWarResult_left.userid);

        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_score_fly");

        GameObject warScoreOther_Left = Object.Instantiate (Wonder_PrefabsManager.Instance ().animWarResult);
        warScoreOther_Left.transform.SetParent (canvas);
        warScoreOther_Left.transform.position = panelPlayer_Left.transOtherPos.position;
        warScoreOther_Left.transform.localScale = new Vector3 (1, 1, 1);
        warScoreOther_Left.transform.GetComponent<Image> ().sprite = Wonder_SpriteManager.Instance ().GetWarResultSprite (tribeWarResult_left.warScore_Left);
        // The target slot is the last entry in leftWarScore: with three entries the icon lands on
        // child 2. An empty list gives -1, and GetChild throws.
        int leftWarScoreCount_Left = leftPlayerData.leftWarScore.Count - 1;
        warScoreOther_Left.transform.DOMove (panelPlayer_Left.transLeftWarScore.GetChild (leftWarScoreCount_Left).position, 1);
        warScoreOther_Left.transform.DOScale (0.4285f, 1);
        objectWarScoreList.Add (warScoreOther_Left);

        // Waits out the 1 s move and scale tweens before the score change plays.
        yield return new WaitForSeconds (1);

        panelPlayer_Left.PlayAnimChangeScore (tribeWarResult_left.warScore_Left);

        yield return new WaitForSeconds (1.5f);
    }

    /// <summary>
    /// Mirror of the left version for the right seat's warScore_Right, landing in the last slot of
    /// its right war-score row. Its trailing wait is 2 s, so it lasts 3 s in total.
    /// </summary>
    public IEnumerator PlayAnimOtherRightWarStart () {
        transFightToLeft.gameObject.SetActive (false);
        transFightToRight.gameObject.SetActive (false);

        Transform canvas = GameObject.Find ("Canvas").transform;

        Wonder_PlayerData rightPlayerData = Wonder_Game.Instance ().GetPlayerDataByUserid (tribeWarResult_right.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance ().GetPanelPlayerByUserid (tribeWarResult_right.userid);

        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_score_fly");

        GameObject warScoreOther_Right = Object.Instantiate (Wonder_PrefabsManager.Instance ().animWarResult);
        warScoreOther_Right.transform.SetParent (canvas);
        warScoreOther_Right.transform.position = panelPlayer_Right.transOtherPos.position;
        warScoreOther_Right.transform.localScale = new Vector3 (1, 1, 1);
        warScoreOther_Right.transform.GetComponent<Image> ().sprite = Wonder_SpriteManager.Instance ().GetWarResultSprite (tribeWarResult_right.warScore_Right);
        // Index of the last rightWarScore entry, used to pick the child of transRightWarScore; an
        // empty list gives -1, and GetChild throws.
        int leftWarScoreCount_Right = rightPlayerData.rightWarScore.Count - 1;
        warScoreOther_Right.transform.DOMove (panelPlayer_Right.transRightWarScore.GetChild (leftWarScoreCount_Right).position, 1);
        warScoreOther_Right.transform.DOScale (0.4285f, 1);
        objectWarScoreList.Add (warScoreOther_Right);

        yield return new WaitForSeconds (1);

        panelPlayer_Right.PlayAnimChangeScore (tribeWarResult_right.warScore_Right);

        yield return new WaitForSeconds (2f);
    }

    /// <summary>
    /// Left fight: shows the left group with both count labels for 1.5 s, then the result images
    /// for 1.5 s. It then hides the group and flies two icons into the score rows, 6 s in all.
    /// </summary>
    public IEnumerator PlayAnimLeftWarStart () {
        transFightToLeft.gameObject.SetActive (true);
        transFightToRight.gameObject.SetActive (false);

        transWarNumLeft_self.gameObject.SetActive (true);
        transWarNumLeft_oppo.gameObject.SetActive (true);

        imageWarResultLeft_self.gameObject.SetActive (false);
        imageWarResultLeft_oppo.gameObject.SetActive (false);

        yield return new WaitForSeconds (1.5f);

        // 声音：战斗结果
        if (tribeWarResult_center.warScore_Left > 0) {
            // The sound follows the sign of the center's warScore_Left: above zero win, zero draw,
            // below zero lose. SetAllWarInfo uses the same split for the sprites.
            Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_win");
        } else if (tribeWarResult_center.warScore_Left == 0) {
            Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_draw");
        } else {
            Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_lose");
        }

        // Counts give way to the result images that SetAllWarInfo prepared.
        transWarNumLeft_self.gameObject.SetActive (false);
        transWarNumLeft_oppo.gameObject.SetActive (false);

        imageWarResultLeft_self.gameObject.SetActive (true);
        imageWarResultLeft_oppo.gameObject.SetActive (true);

        yield return new WaitForSeconds (1.5f);

        transFightToLeft.gameObject.SetActive (false);

        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_score_fly");

        Transform canvas = GameObject.Find ("Canvas").transform;

        // The left neighbour is found from the center's userid, and its panel from that
        // neighbour's userid, rather than through tribeWarResult_left.
        Wonder_PlayerData currentPlayerData = Wonder_Game.Instance ().GetPlayerDataByUserid (tribeWarResult_center.userid);
        Wonder_PlayerData leftPlayerData = Wonder_Game.Instance ().GetLeftPlayerDataByUserid (tribeWarResult_center.userid);

        Wonder_PanelPlayer panelPlayer_Current = Wonder_Game.Instance ().GetPanelPlayerByUserid (tribeWarResult_center.userid);
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance ().GetPanelPlayerByUserid (leftPlayerData.userid);

        // First icon: the left seat's own warScore_Right flies from the oppo result image into the
        // last slot of the left player's right-hand score row, ending at scale 0.4285.
        GameObject warScoreOther = Object.Instantiate (Wonder_PrefabsManager.Instance ().animWarResult);
        warScoreOther.transform.SetParent (canvas);
        warScoreOther.transform.position = imageWarResultLeft_oppo.transform.position;
        warScoreOther.transform.localScale = new Vector3 (1, 1, 1);
        warScoreOther.transform.GetComponent<Image> ().sprite = Wonder_SpriteManager.Instance ().GetWarResultSprite (tribeWarResult_left.warScore_Right);
        int rightWarScoreCount_Other = leftPlayerData.rightWarScore.Count - 1;
        warScoreOther.transform.DOMove (panelPlayer_Left.transRightWarScore.GetChild (rightWarScoreCount_Other).position, 1);
        warScoreOther.transform.DOScale (0.4285f, 1);
        objectWarScoreList.Add (warScoreOther);

        // Second icon: the center's warScore_Left flies from the self result image into the last
        // slot of the center panel's left-hand row, ending at the larger scale 0.5.
        GameObject warScore = Object.Instantiate (Wonder_PrefabsManager.Instance ().animWarResult);
        warScore.transform.SetParent (canvas);
        warScore.transform.position = imageWarResultLeft_self.transform.position;
        warScore.transform.localScale = new Vector3 (1, 1, 1);
        warScore.transform.GetComponent<Image> ().sprite = Wonder_SpriteManager.Instance ().GetWarResultSprite (tribeWarResult_center.warScore_Left);
        int leftWarScoreCount_Current = currentPlayerData.leftWarScore.Count - 1;
        warScore.transform.DOMove (panelPlayer_Current.transLeftWarScore.GetChild (leftWarScoreCount_Current).position, 1);
        warScore.transform.DOScale (0.5f, 1);
        objectWarScoreList.Add (warScore);

        yield return new WaitForSeconds (1);

        // Both score changes start together once the 1 s tweens end; the coroutine then waits 2 s
        // before returning.
        panelPlayer_Left.PlayAnimChangeScore (tribeWarResult_left.warScore_Right);
        panelPlayer_Current.PlayAnimChangeScore (tribeWarResult_center.warScore_Left);

        yield return new WaitForSeconds (2);
    }

    /// <summary>
    /// Right fight, mirroring the left one with the center's warScore_Right and the right seat's
    /// warScore_Left; it also lasts 6 s.
    /// </summary>
    public IEnumerator PlayAnimRightWarStart () {
        transFightToLeft.gameObject.SetActive (false);
        transFightToRight.gameObject.SetActive (true);

        transWarNumRight_self.gameObject.SetActive (true);
        transWarNumRight_oppo.gameObject.SetActive (true);

        imageWarResultRight_self.gameObject.SetActive (false);
        imageWarResultRight_oppo.gameObject.SetActive (false);

        yield return new WaitForSeconds (1.5f);

        // 声音：战斗结果
        if (tribeWarResult_center.warScore_Right > 0) {
            // The sound follows the sign of the center's warScore_Right, split the same way as on
            // the left.
            Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_win");
        } else if (tribeWarResult_center.warScore_Right == 0) {
            Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_draw");
        } else {
            Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_lose");
        }

        transWarNumRight_self.gameObject.SetActive (false);
        transWarNumRight_oppo.gameObject.SetActive (false);

        imageWarResultRight_self.gameObject.SetActive (true);
        imageWarResultRight_oppo.gameObject.SetActive (true);

        yield return new WaitForSeconds (1.5f);

        transFightToRight.gameObject.SetActive (false);

        Wonder_AudioManager.Instance.PlayGame1AudioSource ("music_war_score_fly");

        Transform canvas = GameObject.Find ("Canvas").transform;

        Wonder_PlayerData currentPlayerData = Wonder_Game.Instance ().GetPlayerDataByUserid (tribeWarResult_center.userid);
        Wonder_PlayerData rightPlayerData = Wonder_Game.Instance ().GetRightPlayerDataByUserid (tribeWarResult_center.userid);

        Wonder_PanelPlayer panelPlayer_Current = Wonder_Game.Instance ().GetPanelPlayerByUserid (tribeWarResult_center.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance ().GetPanelPlayerByUserid (rightPlayerData.userid);

        // The opponent icon lands in the right player's left-hand row; the center icon below lands
        // in the center's right-hand row.
        GameObject warScoreOther = Object.Instantiate (Wonder_PrefabsManager.Instance ().animWarResult);
        warScoreOther.transform.SetParent (canvas);
        warScoreOther.transform.position = imageWarResultRight_oppo.transform.position;
        warScoreOther.transform.localScale = new Vector3 (1, 1, 1);
        warScoreOther.transform.GetComponent<Image> ().sprite = Wonder_SpriteManager.Instance ().GetWarResultSprite (tribeWarResult_right.warScore_Left);
        int leftWarScoreCount_Other = rightPlayerData.leftWarScore.Count - 1;
        warScoreOther.transform.DOMove (panelPlayer_Right.transLeftWarScore.GetChild (leftWarScoreCount_Other).position, 1);
        warScoreOther.transform.DOScale (0.4285f, 1);
        objectWarScoreList.Add (warScoreOther);

        GameObject warScore = Object.Instantiate (Wonder_PrefabsManager.Instance ().animWarResult);
        warScore.transform.SetParent (canvas);
        warScore.transform.position = imageWarResultRight_self.transform.position;
        warScore.transform.localScale = new Vector3 (1, 1, 1);
        warScore.transform.GetComponent<Image> ().sprite = Wonder_SpriteManager.Instance ().GetWarResultSprite (tribeWarResult_center.warScore_Right);
        int rightWarScoreCount_Current = currentPlayerData.rightWarScore.Count - 1;
        warScore.transform.DOMove (panelPlayer_Current.transRightWarScore.GetChild (rightWarScoreCount_Current).position, 1);
        warScore.transform.DOScale (0.5f, 1);
        objectWarScoreList.Add (warScore);

        yield return new WaitForSeconds (1);

        panelPlayer_Right.PlayAnimChangeScore (tribeWarResult_right.warScore_Left);
        panelPlayer_Current.PlayAnimChangeScore (tribeWarResult_center.warScore_Right);

        yield return new WaitForSeconds (2);
    }

    /// <summary>
    /// Sets highlights on the three seat panels. When isLight is false, every panel is dimmed and
    /// the seat flags are ignored. When true, each seat flag either lights that seat's cards from
    /// GetSameTypeEraCardList(5) and its war function icons, or dims all its images. Needs
    /// tribeWarResult_center from Show.
    /// </summary>
    void UpdateImagesLightInWar (bool isLight, bool isLeft, bool isCurrent, bool isRight) {
        Wonder_PlayerData currentPlayerData = Wonder_Game.Instance ().GetPlayerDataByUserid (tribeWarResult_center.userid);
        Wonder_PlayerData leftPlayerData = Wonder_Game.Instance ().GetLeftPlayerDataByUserid (tribeWarResult_center.userid);
        Wonder_PlayerData rightPlayerData = Wonder_Game.Instance ().GetRightPlayerDataByUserid (tribeWarResult_center.userid);

        Wonder_PanelPlayer panelPlayer_Current = Wonder_Game.Instance ().GetPanelPlayerByUserid (tribeWarResult_center.userid);
        Wonder_PanelPlayer panelPlayer_Left = Wonder_Game.Instance ().GetPanelPlayerByUserid (leftPlayerData.userid);
        Wonder_PanelPlayer panelPlayer_Right = Wonder_Game.Instance ().GetPanelPlayerByUserid (rightPlayerData.userid);

        if (isLight) {
            if (isLeft) {
                List<int> leftSameTypeEraCardIDList = leftPlayerData.GetSameTypeEraCardList (5);
                List<int> leftFunctionWarIDList = leftPlayerData.GetFunctionWarIDList ();

                panelPlayer_Left.PlayAnimUpdateCardsLight (true, leftSameTypeEraCardIDList);
                panelPlayer_Left.PlayAnimUpdateFunctionsLightStart (true, leftFunctionWarIDList);
            } else {
                panelPlayer_Left.PlayAnimUpdateAllImagesLight (false);
            }

            if (isCurrent) {
                List<int> currentSameTypeEraCardIDList = currentPlayerData.GetSameTypeEraCardList (5);
                List<int> currentFunctionWarIDList = currentPlayerData.GetFunctionWarIDList ();

                panelPlayer_Current.PlayAnimUpdateCardsLight (true, currentSameTypeEraCardIDList);
                panelPlayer_Current.PlayAnimUpdateFunctionsLightStart (true, currentFunctionWarIDList);
            } else {
                panelPlayer_Current.PlayAnimUpdateAllImagesLight (false);
            }

            if (isRight) {
                List<int> rightSameTypeEraCardIDList = rightPlayerData.GetSameTypeEraCardList (5);
                List<int> rightFunctionWarIDList = rightPlayerData.GetFunctionWarIDList ();

                panelPlayer_Right.PlayAnimUpdateCardsLight (true, rightSameTypeEraCardIDList);
                panelPlayer_Right.PlayAnimUpdateFunctionsLightStart (true, rightFunctionWarIDList);
            } else {
                panelPlayer_Right.PlayAnimUpdateAllImagesLight (false);
            }
        } else {
            panelPlayer_Current.PlayAnimUpdateAllImagesLight (false);
            panelPlayer_Left.PlayAnimUpdateAllImagesLight (false);
            panelPlayer_Right.PlayAnimUpdateAllImagesLight (false);
        }
    }

    /// <summary>
    /// Fills both fight groups from the center's result alone. Labels read x plus a count, so
    /// warNum_current 3 gives x3, and the center's own count appears as self in both groups.
    /// </summary>
    void SetAllWarInfo () {
        textWarNumLeft_self.text = ("x" + tribeWarResult_center.warNum_current);
        textWarNumLeft_oppo.text = ("x" + tribeWarResult_center.warNum_Left);

        textWarNumRight_self.text = ("x" + tribeWarResult_center.warNum_current);
        textWarNumRight_oppo.text = ("x" + tribeWarResult_center.warNum_Right);

        // warResult[1], the sprite GetWarResultSprite gives positive scores, goes to the winning
        // side and warResult[0] to the loser; a draw shows warResult[2] on both. Example:
        // warScore_Left 3 gives self [1] and oppo [0], while -1 gives self [0] and oppo [1].
        if (tribeWarResult_center.warScore_Left > 0) {
            imageWarResultLeft_self.sprite = Wonder_SpriteManager.Instance ().warResult[1];
            imageWarResultLeft_oppo.sprite = Wonder_SpriteManager.Instance ().warResult[0];
        } else if (tribeWarResult_center.warScore_Left == 0) {
            imageWarResultLeft_self.sprite = Wonder_SpriteManager.Instance ().warResult[2];
            imageWarResultLeft_oppo.sprite = Wonder_SpriteManager.Instance ().warResult[2];
        } else if (tribeWarResult_center.warScore_Left < 0) {
            imageWarResultLeft_self.sprite = Wonder_SpriteManager.Instance ().warResult[0];
            imageWarResultLeft_oppo.sprite = Wonder_SpriteManager.Instance ().warResult[1];
        }

        // Same split for the right fight, keyed on warScore_Right.
        if (tribeWarResult_center.warScore_Right > 0) {
            imageWarResultRight_self.sprite = Wonder_SpriteManager.Instance ().warResult[1];
            imageWarResultRight_oppo.sprite = Wonder_SpriteManager.Instance ().warResult[0];
        } else if (tribeWarResult_center.warScore_Right == 0) {
            imageWarResultRight_self.sprite = Wonder_SpriteManager.Instance ().warResult[2];
            imageWarResultRight_oppo.sprite = Wonder_SpriteManager.Instance ().warResult[2];
        } else if (tribeWarResult_center.warScore_Right < 0) {
            imageWarResultRight_self.sprite = Wonder_SpriteManager.Instance ().warResult[0];
            imageWarResultRight_oppo.sprite = Wonder_SpriteManager.Instance ().warResult[1];
        }
    }
}
