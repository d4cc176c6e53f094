/*
 * Plays a payout animation in which one coin per point of the score flies from a caller-given
 * transform to the player's coin icon, and the owner is told as each coin lands and again when all
 * have landed. Play starts a coroutine on the borrowed MonoBehaviour that spawns the coins one at
 * a time and gives each a DOTween move. Each move's completion runs OnCoinFlyEnd, which walks the
 * coin array through the shared coinIndex. A score of zero creates no coins and reports completion
 * at once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

namespace Manila
{
    public class Anim_PartnerScore
    {
        public delegate void EventPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score);
        public delegate void EventPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score);
        //resources
        public EventPartnerScoreAnimFinish eventPartnerScoreAnimFinish = null;
        public EventPartnerOneScoreAnimFinish eventPartnerOneScoreAnimFinish = null;
        private MonoBehaviour monoBehaviour;
        private Camera mainCamera;
        //variables
        private PanelPlayer panelPlayer;
        private Transform endTrans; // PanelPlayer position
        private Transform startTrans; // buttons position, need to input from caller
        private GameObject[] coins;
        private int score;
        private int coinnum = 0;
        private int coinIndex;

        public Anim_PartnerScore(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, Transform startTrans, int score)
        {
            this.panelPlayer = panelPlayer;
            this.endTrans = panelPlayer.ImageCoinIcon.transform;
            this.startTrans = startTrans;
            this.monoBehaviour = monoBehaviour;
            this.score = score;
            // The sign is dropped here and kept in score, so a score of -3 makes three coins, and
            // each one is reported as -1.
            this.coinnum = Math.Abs(score);
            this.coins = new GameObject[coinnum];
            this.mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        public void Play()
        {
            coinIndex = 0;
            monoBehaviour.StartCoroutine(CoinFlyStart());

            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Coin_Get);
        }

        private void OnCoinFlyEnd()
        {
            if (coinIndex >= 0 && coinIndex < coins.Length)
            {
                GameObject.Destroy(coins[coinIndex]);
				// All moves last 1 s and start in order, so they also finish in order, and
				// coinIndex matches the coin that just landed. For the last coin, the finish event
				// is raised before that coin's own one-point event.
				if (coinIndex == coins.Length - 1)
				{
					OnPartnerScoreAnimFinish(panelPlayer, score);
				}
                coinIndex++;
                int tScore = 0;
                if (score > 0)
                {
                    tScore = 1;
                }
                else
                {
                    tScore = -1;
                }
                eventPartnerOneScoreAnimFinish(panelPlayer, tScore);
            }
        }

        private IEnumerator CoinFlyStart()
        {
            if (coins != null && coins.Length > 0)
            {
                for (int i = 0; i < coins.Length; i++)
                {
                    // The wait comes before each spawn, so the first coin appears 0.035 s after
                    // Play and the last of n coins appears at n × 0.035 s.
                    yield return new WaitForSeconds(0.035f);
                    coins[i] = GameObject.Instantiate(MNL_MainGame.Instance().resourceRoot.prefab_coin);
                    coins[i].transform.SetParent(GameObject.Find("/Canvas").transform);

                    // The start position is converted to screen coordinates before it is used as
                    // the canvas coin's position, while the end position is used as it is.
                    Vector3 screenPos = mainCamera.WorldToScreenPoint(startTrans.position);

                    coins[i].transform.position = screenPos;
                    coins[i].transform.localScale = new Vector3(0.4f,0.4f,0.4f);

                    Tweener tweener = coins[i].transform.DOMove(endTrans.position, 1f);
                    coins[i].transform.DOScale(new Vector3(0.25f, 0.25f, 0.25f), 1f);
                    tweener.OnComplete(OnCoinFlyEnd);
                }
            }
            else
            {
                OnPartnerScoreAnimFinish(panelPlayer, score);
            }
        }

        private void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            eventPartnerScoreAnimFinish(panelPlayer, score);
        }
    }
}
