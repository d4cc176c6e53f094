/*
 * Shows three dice rolling and reports their preset results. showDicesRock picks dice by the given
 * indices, moves them to three slots, gives each its final number and starts it. It then schedules
 * DismissDicesRockWithResult after 6 s, which hides the dice, stops the looping sound and raises
 * the result event. ForceStopDicesRock cancels that pending call, so in that case no result is
 * raised.
 */
using UnityEngine;
using DG.Tweening;

namespace Manila
{
    public class DicesRock : MonoBehaviour
    {
        
        public delegate void EventHandler(int[] nums);
        public event EventHandler onDicesRockResultEvent;
        public GameObject position1;
        public GameObject position2;
        public GameObject position3;
        public Dice[] dices;
        private Dice[] rockDices;
        private int[] stayNums = new int[3];
        public void showDicesRock(int[] goodsIds, int[] dicenums)
        {
            if (goodsIds.Length == 3)
            {
                rockDices = new Dice[goodsIds.Length];
                // goodsIds are indices into dices, so each one must be below its length.
                rockDices[0] = dices[goodsIds[0]];
                rockDices[0].transform.SetParent(position1.transform);
                rockDices[0].transform.localPosition = Vector3.zero;

                rockDices[1] = dices[goodsIds[1]];
                rockDices[1].transform.SetParent(position2.transform);
                rockDices[1].transform.localPosition = Vector3.zero;

                rockDices[2] = dices[goodsIds[2]];
                rockDices[2].transform.SetParent(position3.transform);
                rockDices[2].transform.localPosition = Vector3.zero;

                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].gameObject.SetActive(true);
                }
            }

            if (dicenums.Length == 3)
            {
                // The caller's array is stored, not copied, so later changes to it reach the
                // result event.
                stayNums = dicenums;
                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].StayNum(dicenums[i]);
                    rockDices[i].StartRock();
                }
            }

            // Six seconds leaves time for each Dice to finish easing, which stops about 5 s after
            // StartRock.
            Invoke("DismissDicesRockWithResult", 6);

            AudioManager_Manila.Instance.PlayLongSound(MNL_MainGame.Instance().resourceRoot.clip_Rock_Dice);

        }

        public void DismissDicesRockWithResult() {
            DismissDicesRock();
            onDicesRockResultEvent(stayNums);
        }

		public void DismissDicesRock() {
			if (rockDices != null) {
				for (int i = 0; i < rockDices.Length; i++) {
					rockDices [i].gameObject.SetActive (false);
				}
			}
			AudioManager_Manila.Instance.StopLongSound ();
		}

        public void ForceStopDicesRock()
        {
            CancelInvoke();
            if (rockDices != null)
            {
                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].Stop();

                }
            }

            DismissDicesRock();
        }





    }
}
