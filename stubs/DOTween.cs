// A small working replacement for DOTween (DG.Tweening), written for this project: tweens driven by the stand-in engine's time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InBack, OutBack, InOutBack, OutQuart, InOutQuart, InOutSine, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public object target;
        public float duration, delay;
        public Ease ease = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        internal TweenCallback onComplete, onStepComplete;
        internal bool active = true, started, complete;
        internal Sequence owner;
        float delayed;

        // Advances by dt, using up the time it takes; true once it has completed (or has been killed).
        internal bool Step(ref float dt)
        {
            if (!active) return true;
            if (target is UnityEngine.Object o && !o) { DOTween.Remove(this); return true; }
            if (delayed < delay)
            {
                float d = Math.Min(dt, delay - delayed);
                delayed += d; dt -= d;
                if (delayed < delay) return false;
            }
            if (!started) { started = true; Startup(); }
            if (!Run(ref dt)) return false;
            complete = true;
            DOTween.Remove(this);
            onComplete?.Invoke();
            return true;
        }

        internal abstract void Startup();
        internal abstract bool Run(ref float dt);

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete)
            {
                float all = float.PositiveInfinity;
                delay = 0;
                if (loops < 0) loops = 1;
                Step(ref all);
            }
            DOTween.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        internal Action onStart;
        internal Action<float> setter;
        float elapsed;
        int loop;

        internal override void Startup() => onStart?.Invoke();

        internal override bool Run(ref float dt)
        {
            while (true)
            {
                bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
                if (elapsed + dt < duration)
                {
                    elapsed += dt; dt = 0;
                    float p = elapsed / duration;
                    setter?.Invoke(DOTween.Evaluate(ease, back ? 1 - p : p));
                    return false;
                }
                dt -= duration - elapsed;
                elapsed = 0;
                setter?.Invoke(back ? 0 : 1);
                loop++;
                onStepComplete?.Invoke();
                if (!active) return false;
                if (loops >= 0 && loop >= loops) return true;
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            t.owner = this;
            items.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Append(new Tweener { onStart = () => callback() });

        public Sequence AppendInterval(float interval) => Append(new Tweener { duration = interval });

        internal override void Startup() { }

        /// <summary>
        /// Runs the appended tweens once in order and ignores loops and onStepComplete set on the
        /// Sequence, unlike DOTween, where SetLoops repeats a whole Sequence.
        /// </summary>
        internal override bool Run(ref float dt)
        {
            while (index < items.Count)
            {
                if (!items[index].Step(ref dt) || !active) return false;
                index++;
            }
            return true;
        }
    }

    class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        public TweenWait(Tween t) { tween = t; }
        public override bool keepWaiting => tween.active && !tween.complete;
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);

        void OnDestroy() => DOTween.tweens.Clear();
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent host;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (!host)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static Tweener To(object target, float duration, Action onStart, Action<float> setter) =>
            Add(new Tweener { target = target, duration = duration, onStart = onStart, setter = setter });

        internal static void Remove(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                float left = dt;
                if (t.active && t.owner == null) t.Step(ref left);
            }
        }

        internal static int Kill(object target, bool complete)
        {
            List<Tween> hit = tweens.FindAll(t => t.target == (object)target);
            foreach (Tween t in hit) t.Kill(complete);
            return hit.Count;
        }

        const float S = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((S + 1) * t - S);
                case Ease.OutBack: t -= 1; return t * t * ((S + 1) * t + S) + 1;
                case Ease.InOutBack:
                    const float s2 = S * 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    t -= 2; return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                case Ease.OutQuart: t -= 1; return -(t * t * t * t - 1);
                case Ease.InOutQuart:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * t * t;
                    t -= 2; return -0.5f * (t * t * t * t - 2);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                default: return -t * (t - 2);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween => t;
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);
    }

    public static class ShortcutExtensions
    {
        // A tween from the value read at start to end.
        static Tweener Float(object target, float duration, Func<float> get, float end, Action<float> set)
        {
            float s = 0;
            return DOTween.To(target, duration, () => s = get(), k => set(Mathf.LerpUnclamped(s, end, k)));
        }

        static Tweener Vector(object target, float duration, Func<Vector3> get, Vector3 end, Action<Vector3> set)
        {
            Vector3 s = default;
            return DOTween.To(target, duration, () => s = get(), k => set(Vector3.LerpUnclamped(s, end, k)));
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.position, end, v => t.position = v);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.localPosition, end, v => t.localPosition = v);

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) =>
            Float(t, duration, () => t.localPosition.x, end, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z));

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            Float(t, duration, () => t.localPosition.y, end, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z));

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.localScale, end, v => t.localScale = v);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            Float(t, duration, () => t.localScale.y, end, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z));

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 s = default, e = end;
            return DOTween.To(t, duration, () =>
            {
                s = t.localEulerAngles;
                if (mode == RotateMode.Fast) e = s + new Vector3(Shortest(s.x, end.x), Shortest(s.y, end.y), Shortest(s.z, end.z));
            }, k => t.localEulerAngles = Vector3.LerpUnclamped(s, e, k));
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        /// <summary>
        /// Returns a plain Tweener here, while DOTween's DOJump returns a Sequence.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration)
        {
            Vector3 s = default;
            return DOTween.To(t, duration, () => s = t.position, k =>
            {
                float f = k * numJumps % 1;
                t.position = Vector3.LerpUnclamped(s, end, k) + Vector3.up * (4 * jumpPower * f * (1 - f));
            });
        }

        /// <summary>
        /// Sets a fresh random offset on every frame and fades it linearly to none, unlike DOTween,
        /// whose shake count follows a vibrato argument.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength)
        {
            Vector3 s = default;
            return DOTween.To(t, duration, () => s = t.localScale, k =>
            {
                float a = strength * (1 - k);
                t.localScale = s + new Vector3(UnityEngine.Random.Range(-a, a), UnityEngine.Random.Range(-a, a), UnityEngine.Random.Range(-a, a));
            });
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            Vector(t, duration, () => t.anchoredPosition, end, v => t.anchoredPosition = v);

        /// <summary>
        /// The snapping argument is ignored here; DOTween rounds the value to whole numbers when it
        /// is true.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false) =>
            Float(t, duration, () => t.anchoredPosition.x, end, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y));

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            Float(t, duration, () => t.anchoredPosition.y, end, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y));

        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration)
        {
            Color s = default;
            return DOTween.To(r, duration, () => s = r.color, k => r.color = Color.LerpUnclamped(s, end, k));
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            Float(r, duration, () => r.color.a, end, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a));

        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float duration) =>
            Float(g, duration, () => g.color.a, end, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a));

        public static Tweener DOText(this UnityEngine.UI.Text text, string end, float duration) =>
            DOTween.To(text, duration, null,
                k => text.text = end.Substring(0, Mathf.Clamp(Mathf.RoundToInt(end.Length * k), 0, end.Length)));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
