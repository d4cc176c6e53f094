// Stand-in for DOTween's shortcuts on UI types (ShortcutExtensions46 in the library): fades and
// colours of Graphic (Image, Text, ...), Outline and CanvasGroup, Image fill, Text typing and
// ScrollRect scrolling.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.color, v => target.color = v, endValue, duration, ShortcutExtensions.LerpC);
        }
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration, ShortcutExtensions.LerpF);
        }
        public static Tweener DOColor(this Outline target, Color endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.effectColor, v => target.effectColor = v, endValue, duration, ShortcutExtensions.LerpC);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.alpha, v => target.alpha = v, endValue, duration, ShortcutExtensions.LerpF);
        }
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            if (endValue > 1f) endValue = 1f; else if (endValue < 0f) endValue = 0f;
            return ShortcutExtensions.To(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, ShortcutExtensions.LerpF);
        }
        /// <summary>Types the end text over the current one, character by character.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // richTextEnabled is ignored in this stub, so rich-text tags are typed out character
            // by character like any other text, unlike DOTween, which keeps each tag whole while
            // typing when the flag is set.
            return ShortcutExtensions.To(target, () => target.text, v => target.text = v, endValue ?? "", duration, (a, b, t) =>
            {
                int n = (int)System.Math.Round(b.Length * (double)t);
                if (n < 0) n = 0; else if (n > b.Length) n = b.Length;
                if (n >= b.Length) return b;
                int keep = a == null ? 0 : System.Math.Min(a.Length - n, (int)System.Math.Round(a.Length * (1.0 - t)));
                return b.Substring(0, n) + (keep > 0 ? a.Substring(n, keep) : "");
            });
        }
        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.To(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration,
                (a, b, t) => snapping ? (float)System.Math.Round(ShortcutExtensions.LerpF(a, b, t)) : ShortcutExtensions.LerpF(a, b, t));
        }
    }
}
