    /*
     * Makes the attached Image blink while the object is enabled. It fades to transparent over one
     * second, then back to opaque over half a second, and repeats because each fade-in's
     * completion starts the next fade. Disabling kills the running tween and restores the colour
     * to white.
     */
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class MrJack_ChessSelectEffect :MonoBehaviour
    {
        public Image _effectImage;
        private Tweener tw;
        private void Awake()
        {
            _effectImage = GetComponent<Image>();
        }

        void Update()
        {
        }

        void OnEnable()
        {
            if(_effectImage)
            {
                tw = null;
                SlowBlink();
            }
        }

        void OnDisable()
        {
            if(tw != null)
            {
                tw.Kill();
                tw = null;
            }            
            _effectImage.color = Color.white;
        }

        // 缓闪
        void SlowBlink()
        {
            tw = _effectImage.DOFade(0f, 1f).OnComplete(()=> 
            {
                tw = _effectImage.DOFade(1, 0.5f).OnComplete(SlowBlink);
            });
        }
    }
