/*
 * A placed game piece that belongs to a seat and sits on a RedCostButton. stayOnRedCostButton
 * either attaches the piece to a button or hides it and unregisters it. Attaching sets its parent,
 * offset, draw order and placement sound and registers it with the button. The button ID drives
 * both the sorting order and the sound. The seat number starts at -1 until one is assigned.
 */
using LitJson;
using UnityEngine;

namespace Manila
{
    public class Partner : MonoBehaviour
    {
        //Varibles     
		private RedCostButton redCostButton;

        private int player_seatnum = -1;
        public int playerSeatnum
        {
            get { return player_seatnum; }
            set { player_seatnum = value; }
        }

        private bool isStayed = false;

        private AudioSource audioSource;

       

        public void stayOnRedCostButton(RedCostButton redCostButton, bool toStay, bool isPlaySound)
        {
            if (toStay)
            {
                this.redCostButton = redCostButton;
                transform.SetParent(redCostButton.transform);
                // The piece sits 0.15 units above the button's origin in the button's local space.
                this.transform.localPosition = new Vector3(0, 0.15f, 0);
                this.gameObject.SetActive(true);
                SetOrderInLayer(redCostButton);
                SetSound(redCostButton);
                redCostButton.SetPartnerStayOn(this, true);
                isStayed = true;
                if (isPlaySound)
                {
                    PlaySoundOneShot();
                }
            }
            else
            {
                this.gameObject.SetActive(false);
                // The button passed in is the one unregistered, not the stored one, so the caller
                // must pass the button the piece sits on.
                redCostButton.SetPartnerStayOn(this, false);
                isStayed = false;
            }

        }

        public void SetOrderInLayer(RedCostButton redCostButton)
        {
            if (redCostButton != null)
            {
                // IDs 11, 14, 17 and 20 get order 30; 12, 15, 18 and 21 get 31; 13, 16, 19 and 22
                // get 32; and 23 alone gets 33. For example, ID 15 draws at 31. Any other ID
                // leaves the current sorting order unchanged.
                switch (redCostButton.ID)
                {
                    case 11:
                    case 14:
                    case 17:
                    case 20:
                        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 30;
                        break;
                    case 12:
                    case 15:
                    case 18:
                    case 21:
                        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 31;
                        break;
                    case 13:
                    case 16:
                    case 19:
                    case 22:
                        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 32;
                        break;

                    case 23:
                        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 33;
                        break;

                }
            }
        }

        public void SetSound(RedCostButton redCostButton)
        {
            if (redCostButton != null)
            {
                AudioClip clip = null;
                // IDs 0 to 10 map to their own clips in small groups, and 11 to 23 all share the
                // ship clip. An ID outside 0 to 23 leaves clip null, and InitSound then stores
                // that null.
                switch (redCostButton.ID)
                {
                    case 0:
                    case 1:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Navigator;
                        break;
                    case 2:
                    case 3:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Pirate;
                        break;
                    case 4:
					case 5:
					case 6:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Port;
                        break;
                    case 7:
                    case 8:
                    case 9:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Wreck;
                        break;
                    case 10:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Insurance;
                        break;
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Ship;
                        break;
                }

                InitSound(clip);

            }
        }

        public bool isStayedOn()
        {
            return isStayed;
        }

        public RedCostButton GetRedCostButton()
        {
            return redCostButton;
        }

        private void InitSound(AudioClip clip)
        {
            // The AudioSource is looked up once and cached for later calls.
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }

            audioSource.clip = clip;
        }

        private void PlaySoundOneShot()
        {
            if (!CommonFunc.EnablePlayAudio())
                return;
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
            audioSource.PlayOneShot(audioSource.clip);
        }

        public void DestoryObject()
        {
            // Destroys the whole piece object, not just this component.
            GameObject.Destroy(this.gameObject);
        }

        public void OnDestroy()
        {
        }
    }
}
