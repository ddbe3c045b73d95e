// Stand-in for DOTween (DG.Tweening): the tween members src calls. Tweens really run over frames on the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBack, InBack }

    public class Tween
    {
        internal float duration, elapsed, delay;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal Action onComplete;
        public bool active { get; internal set; } = true;
        public Tween OnComplete(Action a) { onComplete = a; return this; }
        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetDelay(float d) { delay = d; return this; }
        public void Kill(bool complete = false) { if (!active) return; if (complete) { apply(1f); onComplete?.Invoke(); } active = false; }
        public bool IsPlaying() => active;
        internal static float Evaluate(Ease e, float t) => e switch
        {
            Ease.Linear => t,
            Ease.InQuad => t * t,
            Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2,
            Ease.InSine => 1 - Mathf.Cos(t * Mathf.PI / 2),
            Ease.OutSine => Mathf.Sin(t * Mathf.PI / 2),
            Ease.InOutSine => -(Mathf.Cos(Mathf.PI * t) - 1) / 2,
            _ => 1 - (1 - t) * (1 - t),
        };
    }
    public class Tweener : Tween { }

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
        void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active) { s_Tweens.Remove(t); continue; }
                if (t.delay > 0) { t.delay -= Time.deltaTime; continue; }
                t.elapsed += Time.deltaTime;
                float k = t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                try { t.apply(Tween.Evaluate(t.ease, k)); }
                catch (Exception e) { Debug.LogException(e); t.active = false; }
                if (k >= 1f && t.active) { t.active = false; s_Tweens.Remove(t); t.onComplete?.Invoke(); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Func<float> get, Action<float> set, float end, float duration)
        {
            float start = get();
            return DOTweenComponent.Add(new Tweener { duration = duration, apply = k => set(start + (end - start) * k) });
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(() => target.alpha, v => { if (target != null) target.alpha = v; }, endValue, duration);
    }
}
