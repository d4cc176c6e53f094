/*
 * Makes a Button act as a two-state toggle. Each click counts up, swaps the Image sprite between
 * the on and off images, and passes the new state to _toggleButtonClickCallBack. Odd counts mean
 * on, so the toggle starts off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mr_Jack
{
    public class ToggleButtonController : MonoBehaviour
    {
        public delegate void ToggleButtonClickCallBack(bool IsOn);

        public ToggleButtonClickCallBack _toggleButtonClickCallBack;
        public Button _toggleButton;

        //按钮开启背景图
        public Sprite _onImage;
        //按钮关闭背景图
        public Sprite _offImage;

        public bool IsOn
        {
            get
            {
                // A count of 0 is even, so the toggle reads as off until the first click.
                if ((_clickCount % 2) != 1)
                    return false;
                return true;
            }
        }
        private int _clickCount = 0;
        void Start()
        {
            this._toggleButton = this.GetComponent<Button>();
            // Start fetches the Button from this same GameObject, replacing any reference set in
            // the Inspector.
            this._toggleButton.onClick.AddListener(ToggleButtonClick);
        }

        public void ToggleButtonClick()
        {
            this._clickCount += 1;
            //奇数开偶数关
            if ((this._clickCount % 2) == 1)
            {
                this.GetComponent<Image>().sprite = this._onImage;
            }
            else
            {
                this.GetComponent<Image>().sprite = this._offImage;
            }
            // The callback runs after the sprite swap and receives the state that was just set.
            this._toggleButtonClickCallBack.Invoke(this.IsOn);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
