/*
 * Places a confirm/cancel/rotate popup over one maze slot and forwards the button clicks to
 * callbacks supplied by the caller. ShowMazeConfirmWindow stores the callbacks and slot index,
 * moves the window onto the mazeRoot child at that index, arranges the buttons by the slot's
 * column and row, and shows the window. Confirm and cancel play a click sound, run their callback
 * and hide the window, while rotate keeps it open. Hiding triggers OnDisable, which resets the
 * slot's card image when cancelling was allowed and clears all stored state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// 迷宫确认窗，挂载后窗口左上角对准迷宫空位
    /// </summary>
    public class Saboteur_MazeConfirm : MonoBehaviour
    {
        public Button buttonConfirm;
        public Button buttonCancel;
        public Button buttonRotate;

        /// <summary>
        /// Local offsets for the buttons relative to the window: 107.5 sideways and 79 up or down.
        /// </summary>
        private readonly Vector3 LEFT_POS = new Vector3(-107.5f, 0, 0);
        private readonly Vector3 RIGHT_POS = new Vector3(107.5f, 0, 0);
        private readonly Vector3 UP_POS = new Vector3(0, 79, 0);
        private readonly Vector3 DOWN_POS = new Vector3(0, -79, 0);

        

        private System.Action confirmCallback;
        private System.Action cancelCallback;
        private System.Action rotateCallback;

        /// <summary>
        /// Kept so OnDisable knows which slot to reset after the window hides.
        /// </summary>
        private int posIndex;
        private bool bCanCancel;
        void Start()
        {

            buttonConfirm.onClick.AddListener(Confirm_OnClick);
            buttonCancel.onClick.AddListener(Cancel_OnClick);
            buttonRotate.onClick.AddListener(Rotate_OnClick);
        }

        private void Confirm_OnClick()
        {
            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnConfirm);

            // The callback runs before the window is deactivated, because OnDisable clears the
            // callbacks. With bCanCancel set, OnDisable also resets the tile after a confirm.
            confirmCallback?.Invoke();
            gameObject.SetActive(false);
        }

        private void Cancel_OnClick()
        {
            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnCancel);
            cancelCallback?.Invoke();
            gameObject.SetActive(false);
        }

        private void Rotate_OnClick()
        {
            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.CardRotate);
            // Rotate does not hide the window, so it can be pressed several times before
            // confirming.
            rotateCallback?.Invoke();
        }

        public void ShowMazeConfirmWindow(int posIndex, bool bCanRotate,
            System.Action confirmCallback,
            System.Action cancelCallback,
            System.Action rotateCallback = null,
            bool bCanCancel = false)
        {
            this.confirmCallback = confirmCallback;
            this.cancelCallback = cancelCallback;
            this.rotateCallback = rotateCallback;
            this.posIndex = posIndex;
            this.bCanCancel = bCanCancel;
            transform.position = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).position;
            //放确认取消按钮
            if (posIndex % 5 == 0)
            {
                // Slots are treated as rows of five. In column 0 the cancel button, normally on
                // the left, moves below the slot for indices under 40 and above it otherwise.
                // Example: slot 45 puts cancel up and confirm right.
                if (posIndex < 40)
                {
                    buttonCancel.transform.localPosition = DOWN_POS;
                }
                else
                {
                    buttonCancel.transform.localPosition = UP_POS;
                }
                buttonConfirm.transform.localPosition = RIGHT_POS;
            }
            else if (posIndex % 5 == 4)
            {
                // In the last column the confirm button, normally on the right, moves instead.
                // Example: slot 14 puts confirm down and cancel left.
                if (posIndex < 40)
                {
                    buttonConfirm.transform.localPosition = DOWN_POS;
                }
                else
                {
                    buttonConfirm.transform.localPosition = UP_POS;
                }
                buttonCancel.transform.localPosition = LEFT_POS;
            }
            else
            {
                buttonCancel.transform.localPosition = LEFT_POS;
                buttonConfirm.transform.localPosition = RIGHT_POS;
            }

            //放旋转按钮
            buttonRotate.gameObject.SetActive(bCanRotate);

            // Shown only after all positions are set.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs on every deactivation, including the ones done by Confirm_OnClick and
        /// Cancel_OnClick.
        /// </summary>
        void OnDisable()
        {
            if (bCanCancel)
            {
                Transform cardImage = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard");
                Saboteur_GameRootControl.Instance().ResetTile(cardImage);
            }

            confirmCallback = null;
            cancelCallback = null;
            rotateCallback = null;
            posIndex = 1;
            bCanCancel = false;
        }
    }
}
