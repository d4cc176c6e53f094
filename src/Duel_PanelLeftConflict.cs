/*
 * Shows the military conflict track, with positions -9 to 9, each drawn by a child image named
 * "Image" plus its number, and a flag marking the current position. PlayWarFireAnimation runs a
 * coroutine that enlarges the track into a center container and steps the flag from the start to
 * the end position with a sound per step. It then flies lost-gold tokens to the losing player's
 * avatar, deducts that gold, returns the track and raises eventAnimFinish. RefreshPanel redraws
 * the track and token visibility from state without animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Duel_PanelLeftConflict : MonoBehaviour
{
    /// <summary>
    /// Callback raised when the conflict animation ends; it must be assigned before then, because
    /// invoking a null delegate throws NullReferenceException.
    /// </summary>
    public delegate void EventAnimFinish();
    public EventAnimFinish eventAnimFinish;


    [SerializeField]
    private Sprite fireLight, fireNormal;

    public AudioSource conflictMoveAudio;

    public GameObject objectAll;
    public Transform transLeftContent,transCenterContent;

    /// <summary>
    /// Track bounds; the animation clamps positions to them before the flag moves, and images
    /// Image-9 through Image9 must exist.
    /// </summary>
    private const int max_pos = 9;
    private const int min_pos = -9;

    public void PlayWarFireAnimation(int startPosition,int endPosition,int[] losedGold,int playerId)
    {
        StartCoroutine(MoveWarFireAnimation(startPosition, endPosition, losedGold, playerId));
    }

    /// <summary>
    /// playerId is the player whose opponent loses gold. When it is not the local player, the local
    /// side's tokens fly to the local avatar; otherwise the opponent's tokens fly to the opponent's
    /// avatar. Entry values 2 and 5 select the two token images, and other non-zero values animate
    /// nothing.
    /// </summary>
    private IEnumerator UpdateLosedGoldIcon(int playerId, int[] losedGold)
    {
        bool isSelfPlayer = Duel_Game.Instance().GetSelfPlayerInfo().playerId == playerId;
        Transform canvas = GameObject.Find("Canvas").transform;
        Transform transformLosedGold = objectAll.transform.Find("LoseGold");

        if (!isSelfPlayer)
        {
            Vector3 endPosition = canvas.Find("PanelPlayerSelfInfo/BtnMenu/PlayerInfo/ImageAvatar").transform.position;
            for (int i = 0; i < losedGold.Length; i++)
            {
                // Later entries wait 0.5 s each only when the first entry is non-zero; for
                // example, {2,5} flies the two token and then the five token half a second apart.
                if (i > 0 && losedGold[0] != 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                if (losedGold[i] != 0)
                {
                    if (losedGold[i] == 2)
                    {
                        Image imageSelfLosedTwo = transformLosedGold.Find("ImageSelfLosedTwo").GetComponent<Image>();
                        // The token hides when its flight ends, and RefreshPanel is what shows it
                        // again.
                        imageSelfLosedTwo.transform.DOMove(endPosition, 0.5f).OnComplete(() =>
                        {
                            imageSelfLosedTwo.gameObject.SetActive(false);
                        });
                    }
                    else if (losedGold[i] == 5)
                    {
                        Image imageSelfLosedFive = transformLosedGold.Find("ImageSelfLosedFive").GetComponent<Image>();
                        imageSelfLosedFive.transform.DOMove(endPosition, 0.5f).OnComplete(() =>
                        {
                            imageSelfLosedFive.gameObject.SetActive(false);
                        });
                    }
                }
            }
        }
        else
        {
            Vector3 endPosition = canvas.Find("PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/ImageAvatar").transform.position;
            for (int i = 0; i < losedGold.Length; i++)
            {
                if (i > 0 && losedGold[0] != 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                if (losedGold[i] != 0)
                {
                    if (losedGold[i] == 2)
                    {
                        Image imageOppoLosedTwo = transformLosedGold.Find("ImageOppoLosedTwo").GetComponent<Image>();
                        imageOppoLosedTwo.transform.DOMove(endPosition, 0.5f).OnComplete(() =>
                        {
                            imageOppoLosedTwo.gameObject.SetActive(false);
                        });
                    }
                    else if (losedGold[i] == 5)
                    {
                        Image imageOppoLosedFive = transformLosedGold.Find("ImageOppoLosedFive").GetComponent<Image>();
                        imageOppoLosedFive.transform.DOMove(endPosition, 0.5f).OnComplete(() =>
                       {
                           imageOppoLosedFive.gameObject.SetActive(false);
                       });
                    }
                }
            }
        }

        // Waits another 0.5 s per positive entry before applying the total, so {2,5} waits 1 s and
        // then deducts 7.
        int gold = 0;
        for (int j = 0; j < losedGold.Length; j++)
        {
            gold += losedGold[j];

            if (losedGold[j] > 0)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        UpdatePlayerGold(playerId, gold);
    }

    /// <summary>
    /// Deducts from the opponent of playerId, matching UpdateLosedGoldIcon. The negative delta
    /// animation starts before rGold changes. Gold is then clamped at zero (3 held and 5 lost
    /// leaves 0) before the panel plays, refreshes and saves the new values.
    /// </summary>
    private void UpdatePlayerGold(int playerId, int losedGold)
    {
        Duel_PlayerInfo playerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerId);

        Duel_PanelPlayerInfo panelPlayerInfo = Duel_Game.Instance().GetOppoPanelPlayerInfoById(playerId);
        panelPlayerInfo.PlayGoldAndScoreAnim(-losedGold, 0);
        playerInfo.rGold -= losedGold;
        if (playerInfo.rGold < 0)
        {
            playerInfo.rGold = 0;
        }

        panelPlayerInfo.PlayGoldAndScoreAnim(playerInfo);
        panelPlayerInfo.Refresh_ResPanel(playerInfo);
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);
    }

    /// <summary>
    /// Replay halves the move time. The track moves to this panel's x position, scales to 1.6 and
    /// is reparented into the center container, which is activated first so the track stays visible
    /// there.
    /// </summary>
    private IEnumerator MoveWarFireAnimation(int startPosition, int endPosition, int[] losedGold, int playerId)
    {
        float move_time = 1f;
        if (Duel_Game.runMode == RunMode.Replay)
        {
            move_time = 0.5f;
        }

        Vector3 stratPos = objectAll.transform.position;

        Vector3 movePos = new Vector3(transform.position.x, objectAll.transform.position.y, objectAll.transform.position.z);
        objectAll.transform.DOMove(movePos, move_time);
        objectAll.transform.DOScale(new Vector3(1.6f,1.6f,1.6f), move_time);
        transCenterContent.gameObject.SetActive(true);
        objectAll.transform.SetParent(transCenterContent);


        // Waits for the enlarge tween to finish before clamping and stepping.
        yield return new WaitForSeconds(move_time);

        if (startPosition <= min_pos)
        {
            startPosition = min_pos;
        }
        else if (startPosition >= max_pos)
        {
            startPosition = max_pos;
        }

        if (endPosition <= min_pos)
        {
            endPosition = min_pos;
        }
        else if (endPosition >= max_pos)
        {
            endPosition = max_pos;
        }

        Image imageFlag = objectAll.transform.Find("ImageFlag").GetComponent<Image>();
        // The start image is set explicitly, then each position passed, except 0, flips between
        // the two sprites. For example, moving from 2 to 4 sets 2 to fireLight and flips 3 and 4;
        // position 0 keeps its sprite.
        if (startPosition < endPosition)
        {
            if (startPosition < 0)
            {
                objectAll.transform.Find("Image" + startPosition.ToString()).GetComponent<Image>().sprite = fireNormal;
            }
            else if (startPosition > 0)
            {
                objectAll.transform.Find("Image" + startPosition.ToString()).GetComponent<Image>().sprite = fireLight;
            }

            for (int i = startPosition + 1; i <= endPosition; i++)
            {
                Image imageFire = objectAll.transform.Find("Image" + i.ToString()).GetComponent<Image>();
                imageFlag.transform.DOMove(imageFire.transform.position, move_time);

                // Steps upward always take 1 s each, with 0.5 s before and after the sound,
                // whereas steps downward take move_time, so only downward steps shorten in Replay.
                yield return new WaitForSeconds(0.5f);
                Duel_AudioManager.Instance.PlaySelfAudioSourceOneShot(conflictMoveAudio);
                yield return new WaitForSeconds(0.5f);

                if (i != 0)
                {
                    imageFire.sprite = imageFire.sprite == fireNormal ? fireLight : fireNormal;
                }
            }
        }
        else if (startPosition > endPosition)
        {
            if (startPosition < 0)
            {
                objectAll.transform.Find("Image" + startPosition.ToString()).GetComponent<Image>().sprite = fireLight;
            }
            else if (startPosition > 0)
            {
                objectAll.transform.Find("Image" + startPosition.ToString()).GetComponent<Image>().sprite = fireNormal;
            }

            for (int i = startPosition - 1; i >= endPosition; i--)
            {
                Image imageFire = objectAll.transform.Find("Image" + i.ToString()).GetComponent<Image>();
                imageFlag.transform.DOMove(imageFire.transform.position, move_time);

                yield return new WaitForSeconds(move_time / 2);
                Duel_AudioManager.Instance.PlaySelfAudioSourceOneShot(conflictMoveAudio);
                yield return new WaitForSeconds(move_time / 2);

                if (i != 0)
                {
                    imageFire.sprite = imageFire.sprite == fireNormal ? fireLight : fireNormal;
                }
            }
        }

        // The token animation and gold deduction run only when the entries sum to more than zero,
        // after which the panel waits a fixed 1 s. UpdateLosedGoldIcon runs on as its own
        // coroutine, so {2,5} deducts about 1.5 s after it starts, after this wait has ended.
        if (losedGold != null && losedGold.Length > 0)
        {
            int total = 0;
            for (int i = 0; i < losedGold.Length; i++)
            {
                total += losedGold[i];
            }

            if (total > 0)
            {
                StartCoroutine(UpdateLosedGoldIcon(playerId, losedGold));

                yield return new WaitForSeconds(1f);
            }
        }

        // Reverses the opening move: back to the saved position at scale 1. The center container
        // is hidden and the track reparented under the left container in the same frame, so the
        // track is never drawn while hidden.
        objectAll.transform.DOMove(stratPos, move_time);

        objectAll.transform.DOScale(new Vector3(1f, 1f, 1f), move_time);
        transCenterContent.gameObject.SetActive(false);
        objectAll.transform.SetParent(transLeftContent);
        yield return new WaitForSeconds(move_time);
        // Raised only after the return tween's duration has elapsed.
        OnAnimFinish();
    }

    /// <summary>
    /// Redraws without animation: all four tokens are re-enabled first and then hidden according to
    /// militaryGoldPunishment. Only positions from 1 or -1 out to the indicator are set to
    /// fireLight. Other positions keep their sprite unless the indicator is 0, which resets every
    /// position to fireNormal.
    /// </summary>
    public void RefreshPanel(int conflictIndicator)
    {
        Transform transformLosedGold = objectAll.transform.Find("LoseGold");
        transformLosedGold.Find("ImageSelfLosedFive").gameObject.SetActive(true);
        transformLosedGold.Find("ImageSelfLosedTwo").gameObject.SetActive(true);
        transformLosedGold.Find("ImageOppoLosedFive").gameObject.SetActive(true);
        transformLosedGold.Find("ImageOppoLosedTwo").gameObject.SetActive(true);

        if (conflictIndicator > 0)
        {
            for (int i = 1; i <= conflictIndicator; i++)
            {
                Image imageFire = objectAll.transform.Find("Image" + i.ToString()).GetComponent<Image>();

                imageFire.sprite = fireLight;
            }
        }
        else if (conflictIndicator < 0)
        {
            for (int i = -1; i >= conflictIndicator; i--)
            {
                Image imageFire = objectAll.transform.Find("Image" + i.ToString()).GetComponent<Image>();

                imageFire.sprite = fireLight;
            }
        }
        else
        {
            for (int i = 1; i <= max_pos; i++)
            {
                Image imageFire = objectAll.transform.Find("Image" + i.ToString()).GetComponent<Image>();
                imageFire.sprite = fireNormal;
            }
            for (int i = -1; i >= min_pos; i--)
            {
                Image imageFire = objectAll.transform.Find("Image" + i.ToString()).GetComponent<Image>();
                imageFire.sprite = fireNormal;
            }
        }

        Duel_PlayerInfo playerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo opInfo = Duel_Game.Instance().GetOppoPlayerInfo();
        if (playerInfo != null)
        {
            // A non-empty array must have at least three entries, because indexes 1 and 2 are
            // read. Index 1 at zero hides the two token, and index 2 at zero hides both tokens.
            if (playerInfo.militaryGoldPunishment.Length > 0)
            {
                if (playerInfo.militaryGoldPunishment[1] == 0)
                {
                    transformLosedGold.Find("ImageSelfLosedTwo").gameObject.SetActive(false);
                }

                if (playerInfo.militaryGoldPunishment[2] == 0)
                {
                    transformLosedGold.Find("ImageSelfLosedFive").gameObject.SetActive(false);
                    transformLosedGold.Find("ImageSelfLosedTwo").gameObject.SetActive(false);
                }
            }
        }

        if (opInfo != null)
        {
            if (opInfo.militaryGoldPunishment.Length > 0)
            {
                if (opInfo.militaryGoldPunishment[1] == 0)
                {
                    transformLosedGold.Find("ImageOppoLosedTwo").gameObject.SetActive(false);
                }

                if (opInfo.militaryGoldPunishment[2] == 0)
                {
                    transformLosedGold.Find("ImageOppoLosedFive").gameObject.SetActive(false);
                    transformLosedGold.Find("ImageOppoLosedTwo").gameObject.SetActive(false);
                }
            }
        }

        Image imageFlag = objectAll.transform.Find("ImageFlag").GetComponent<Image>();
        // Unlike the animation, this does not clamp, so conflictIndicator must already lie in -9
        // to 9; an indicator of 0 uses Image0.
        Image image = objectAll.transform.Find("Image" + conflictIndicator.ToString()).GetComponent<Image>();
        imageFlag.transform.position = image.transform.position;
    }

    public void OnAnimFinish()
    {
        eventAnimFinish();
    }
}
