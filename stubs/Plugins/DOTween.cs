// Stand-in for DOTween (DG.Tweening): the tween members src calls. Tweens really run over frames on the engine stand-in:
// DOTweenComponent advances every live tween with Time.deltaTime, evaluates its ease and calls onComplete at the end.
// As in DOTween's safe mode, a tween whose target object has been destroyed is killed quietly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack }

    public class Tween
    {
        internal float duration, elapsed, delay;
        internal Ease ease = Ease.OutQuad;
        internal Action start;          // reads the start value when the tween first runs, after its delay
        internal Action<float> apply;   // sets the value for an eased 0..1 position
        internal object targetObject;
        public TweenCallback onComplete;
        public bool active { get; internal set; } = true;
        public object target => targetObject;

        /// <summary>Ends the tween; with complete set it first jumps to the end value and calls onComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            active = false;
            if (complete) { start?.Invoke(); start = null; apply(1f); onComplete?.Invoke(); }
        }
        public bool IsActive() => active;
        public bool IsPlaying() => active;

        internal bool TargetGone => targetObject is UnityEngine.Object o && o == null;
        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutBack: return 1 + (s + 1) * Mathf.Pow(t - 1, 3) + s * Mathf.Pow(t - 1, 2);
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
            }
        }
    }
    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    /// <summary>Runs the live tweens once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Instance;
        internal static T Add<T>(T t) where T : Tween
        {
            if (s_Instance == null) { var go = new GameObject("[DOTween]"); DontDestroyOnLoad(go); s_Instance = go.AddComponent<DOTweenComponent>(); }
            s_Tweens.Add(t); return t;
        }
        /// <summary>How many tweens are live.</summary>
        public static int ActiveCount => s_Tweens.FindAll(t => t.active).Count;

        void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (t.active && t.TargetGone) t.active = false;
                if (!t.active) { s_Tweens.Remove(t); continue; }
                if (t.delay > 0) { t.delay -= Time.deltaTime; continue; }
                try
                {
                    if (t.start != null) { t.start(); t.start = null; }
                    t.elapsed += Time.deltaTime;
                    float k = t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                    t.apply(k >= 1f ? 1f : Tween.Evaluate(t.ease, k));
                    if (k >= 1f && t.active) { t.active = false; s_Tweens.Remove(t); t.onComplete?.Invoke(); }
                }
                catch (Exception e) { Debug.LogException(e); t.active = false; s_Tweens.Remove(t); }
            }
        }
        // The engine was reset (or the object destroyed): the tweens go with it, as when DOTween is cleared.
        void OnDestroy() { if (s_Instance == this) s_Tweens.Clear(); }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<V>(object target, Func<V> get, Action<V> set, V end, float duration, Func<V, V, float, V> lerp)
        {
            var t = new Tweener { duration = duration, targetObject = target };
            V from = default;
            t.start = () => from = get();
            t.apply = k => set(lerp(from, end, k));
            return DOTweenComponent.Add(t);
        }
        static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration) =>
            To(target, get, set, end, duration, Mathf.LerpUnclamped);
        static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            To(target, get, set, end, duration, Vector3.LerpUnclamped);

        /// <summary>Kills the live tweens whose target is the component (with complete, at their end values); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = DOTweenComponent.s_Tweens.FindAll(t => t.active && t.targetObject == (object)target);
            foreach (var t in tweens) t.Kill(complete);
            return tweens.Count;
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            To(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);
    }
}
