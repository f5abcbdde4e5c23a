// Stand-in for DOTween's shortcut extensions and its DOTweenAnimation component.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        /// <summary>
        /// The snapping argument is ignored here, as it is in DOMoveY and DOVerticalNormalizedPos,
        /// whereas DOTween rounds the tweened values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMove (this Transform tr, Vector3 endValue, float duration, bool snapping = false) {
            return new Tweener(tr, duration, t => {
                Vector3 s = tr.position, e = t.relative ? s + endValue : endValue;
                return p => tr.position = Vector3.LerpUnclamped(s, e, p);
            });
        }
        public static Tweener DOMoveY (this Transform tr, float endValue, float duration, bool snapping = false) {
            return DOTween.To(tr, () => tr.position.y, y => { var v = tr.position; v.y = y; tr.position = v; }, endValue, duration);
        }
        // Shakes the scale around its start and settles back on it.
        public static Tweener DOPunchScale (this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
            return new Tweener(tr, duration, t => {
                Vector3 s = tr.localScale;
                return p => {
                    float w = MathF.Sin(p * MathF.PI * 2 * vibrato);
                    tr.localScale = s + punch * (w < 0 ? w * elasticity : w) * (1 - p);
                };
            });
        }
        public static Tweener DOOrthoSize (this Camera cam, float endValue, float duration) {
            return DOTween.To(cam, () => cam.orthographicSize, v => cam.orthographicSize = v, endValue, duration);
        }
        public static Tweener DOFade (this Image img, float endValue, float duration) {
            return DOTween.To(img, () => img.color.a, a => { var c = img.color; c.a = a; img.color = c; }, endValue, duration);
        }
        public static Tweener DOFade (this SpriteRenderer spr, float endValue, float duration) {
            return DOTween.To(spr, () => spr.color.a, a => { var c = spr.color; c.a = a; spr.color = c; }, endValue, duration);
        }
        public static Tweener DOColor (this Image img, Color endValue, float duration) {
            return new Tweener(img, duration, t => {
                Color s = img.color, e = endValue;
                return p => img.color = Color.Lerp(s, e, p);
            });
        }
        public static Tweener DOFillAmount (this Image img, float endValue, float duration) {
            return DOTween.To(img, () => img.fillAmount, v => img.fillAmount = v, endValue, duration);
        }
        public static Tweener DOVerticalNormalizedPos (this ScrollRect sr, float endValue, float duration, bool snapping = false) {
            return DOTween.To(sr, () => sr.verticalNormalizedPosition, v => sr.verticalNormalizedPosition = v, endValue, duration);
        }
    }

    // The component's tween is a plain timed one (delay, then duration); it is made in Awake, kept when done, and raises onComplete.
    public class DOTweenAnimation : MonoBehaviour {
        public string id = "";
        public float duration = 1, delay;
        public bool autoPlay;
        public UnityEvent onComplete = new UnityEvent();
        Tween tween;

        void Awake () {
            // With no setter, this tween only counts its delay and duration and changes nothing on
            // the object, whereas DOTween Pro's DOTweenAnimation tweens the target property chosen
            // in its inspector settings.
            tween = new Tweener(gameObject, duration, null).SetDelay(delay).OnComplete(() => onComplete.Invoke());
            tween.id = id;
            tween.autoKill = false;
            tween.playing = autoPlay;
        }

        public void DOPlay () { tween.PlayForward(); }

        void OnDestroy () { tween.Kill(); }
    }

    // DOTween Pro's manager of the object's DOTweenAnimation, set to restart it each time the object is enabled (a pooled copy spawned again).
    public class DOTweenVisualManager : MonoBehaviour {
        /// <summary>
        /// Always calls DOPlay when enabled, whereas DOTween Pro's DOTweenVisualManager takes its
        /// on-enable behaviour from an inspector setting.
        /// </summary>
        void OnEnable () { GetComponent<DOTweenAnimation>().DOPlay(); }
    }
}
