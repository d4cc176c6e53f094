/*
 * Plays the payment for placing a partner, with coins flying from the player's coin icon to a
 * button, one coin per unit of cost, and then tells the owner which partner and button were
 * involved. Play hides the partner object and starts a coroutine on the borrowed MonoBehaviour.
 * Each coin launch raises a -1 event, and each DOTween move ends in OnCoinFlyEnd, which destroys
 * the coins in order through the shared coinIndex and raises the finish event after the last one.
 * A coin count of zero raises the finish event at once, with no per-coin events.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Manila
{
    public class Anim_PutPartner
    {
        public delegate void EventPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton);
		public delegate void EventOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score);
        //Resources
        public EventPutPartnerAnimFinish eventPutPartnerAnimFinish = null;
		public EventOneCoinFlyAnimStart eventOneCoinFlyAnimStart = null;

        //Variables
        private PanelPlayer panelPlayer;
        private Transform startTrans; // buttons position, need to input from caller
        private Transform endTrans;   //button position in PanelPlayer
        private GameObject[] coins;
        private GameObject partner;
        private int coinIndex;
        private MonoBehaviour monoBehaviour;
        private Camera mainCamera;
        public Anim_PutPartner(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, Transform endTrans, GameObject partner, int coinnum)
        {
            this.panelPlayer = panelPlayer;
            this.startTrans = panelPlayer.ImageCoinIcon.transform;
            this.endTrans = endTrans;
            this.partner = partner;
            this.monoBehaviour = monoBehaviour;
            coins = new GameObject[coinnum];
            mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        }

        public void Play()
        {
            coinIndex = 0;
            if (partner != null)
            {
                partner.SetActive(false);
            }
            monoBehaviour.StartCoroutine(CoinFlyStart());

            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Coin_Spend);
        }

        private void OnCoinFlyEnd()
        {
            if (coinIndex >= 0 && coinIndex < coins.Length)
            {
                GameObject.Destroy(coins[coinIndex]);
                if (coinIndex == coins.Length - 1)
                {
                    OnPutPartnerAnimFinish();
                }
                coinIndex++;
            }
        }

        private IEnumerator CoinFlyStart()
        {
            if (coins != null && coins.Length > 0)
            {
                for (int i = 0; i < coins.Length; i++)
                {
                    yield return new WaitForSeconds(0.1f);
					// The -1 is reported when a coin leaves, not when it lands, so the shown
					// amount drops as each coin departs. With a cost of 3, the three events come
					// at 0.1, 0.2 and 0.3 s.
					eventOneCoinFlyAnimStart(panelPlayer, -1);
                    coins[i] = GameObject.Instantiate(MNL_MainGame.Instance().resourceRoot.prefab_coin);
                    coins[i].transform.SetParent(panelPlayer.transform);

                    coins[i].transform.position = startTrans.position;
                    coins[i].transform.localScale = new Vector3(0.25F, 0.25f, 0.25f);

                    // Only the target is converted to screen coordinates; the start position is
                    // taken directly from the coin icon.
                    Vector3 screenPos = mainCamera.WorldToScreenPoint(endTrans.position);
					float time = 1.4f;
					Tweener tweener = coins[i].transform.DOMove(screenPos, time);
                    coins[i].transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 1.4f);
                    tweener.OnComplete(OnCoinFlyEnd);
                }
            }
            else
            {
                OnPutPartnerAnimFinish();
            }
        }

        private void OnPutPartnerAnimFinish()
        {
            if (partner != null)
            {
                // The finish event gets the Partner component of the hidden partner object, or
                // null when no partner was given, together with the RedCostButton on the target
                // transform.
                eventPutPartnerAnimFinish?.Invoke(partner.GetComponent<Partner>(), endTrans.GetComponent<RedCostButton>());
            }
            else
            {
                 eventPutPartnerAnimFinish?.Invoke(null, endTrans.GetComponent<RedCostButton>());
            }
        }
    }
}
