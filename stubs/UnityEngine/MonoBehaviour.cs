// Stand-in for the Unity engine: MonoBehaviour, coroutines and yield instructions, Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal class State { public bool awoken, enabledCalled, started; }
        internal State m_State = new State();
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(e); if (co != null) co.methodName = methodName; return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, Math.Max(repeatRate, 1e-4f));
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; m_Stack.Push(routine); }

        internal void Stop() { done = true; Engine.RemoveCoroutine(this); }

        internal bool Ready(bool endOfFrame)
        {
            switch (m_Wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time + 1e-5f >= m_WaitUntil;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine co: return !endOfFrame && co.done;
                // WaitForFixedUpdate, null and any other yielded value land here, so the coroutine
                // resumes on the next ordinary pass. Unity resumes after WaitForFixedUpdate only
                // once the next physics step has run.
                default: return !endOfFrame;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.LogException(e); Stop(); return; }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is YieldInstruction)) { m_Stack.Push(nested); continue; }
                m_Wait = cur;
                if (cur is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_P; public WaitUntil(Func<bool> predicate) { m_P = predicate; }
        public override bool keepWaiting => !m_P();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_P; public WaitWhile(Func<bool> predicate) { m_P = predicate; }
        public override bool keepWaiting => m_P();
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_End; public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_End;
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_Done;
        Action<AsyncOperation> m_Completed;
        public bool isDone => m_Done;
        public virtual float progress => m_Done ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void Complete() { m_Done = true; var c = m_Completed; m_Completed = null; c?.Invoke(this); }
        internal void MarkDone() => m_Done = true;
        internal void FireCompleted() { var c = m_Completed; m_Completed = null; c?.Invoke(this); }
    }

    public static class Time
    {
        static float s_Time;
        public static float time => s_Time;
        /// <summary>
        /// This returns the same clock as time and is never reset here, while Unity restarts
        /// timeSinceLevelLoad when a scene loads.
        /// </summary>
        public static float timeSinceLevelLoad => s_Time;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float unscaledTime => s_Time;
        /// <summary>
        /// There is no smoothing: this stub returns deltaTime itself, where Unity averages recent
        /// frame times.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// This reads the simulated clock that Advance moves, so it stops when frames stop, unlike
        /// Unity, which reports wall-clock time since startup. WaitForSecondsRealtime therefore
        /// waits on this same simulated clock.
        /// </summary>
        public static float realtimeSinceStartup => s_Time;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { s_Time += dt; frameCount++; }
        internal static void Reset() { s_Time = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true in this stub, whereas Unity returns false in non-development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Engine.Out.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Out.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Engine.Out.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Engine.LogException(e);
        /// <summary>
        /// The Draw calls do nothing here, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
    }
}
