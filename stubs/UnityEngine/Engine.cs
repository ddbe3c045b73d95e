// Stand-in for the Unity engine: the player loop (Awake/OnEnable/Start/Update/LateUpdate/OnDestroy), coroutines,
// Invoke, deferred Destroy and Instantiate. The host program drives it frame by frame through UnityEngine.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Drives the stand-in player: frames, time and the object registry. Not part of Unity's API.</summary>
    public static class Engine
    {
        public static float FrameTime = 0.025f;
        public static TextWriter Out = Console.Out;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Action> s_FrameStartActions = new List<Action>();
        static int s_DeferDepth;
        static readonly List<Component> s_PendingAwake = new List<Component>();
        internal static bool BuildingAsset;

        class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step()
        {
            // Time moves by the fixed FrameTime each frame, not by real elapsed time as in Unity.
            // Unlike Unity, the loop also calls no FixedUpdate or OnGUI and runs no physics step.
            Time.Advance(FrameTime);
            List<Action> starts; lock (s_FrameStartActions) starts = TakeAll(s_FrameStartActions);
            foreach (var a in starts) a();
            RunStarts();
            foreach (var b in s_Behaviours.ToArray()) if (b.m_State.started && b.isActiveAndEnabled) Call(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in s_Behaviours.ToArray()) if (b.m_State.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
        }
        /// <summary>Destroys every scene and object and clears the loop, for a fresh start in tests.</summary>
        public static void Reset()
        {
            foreach (var s in SceneManager.AllScenes().ToList()) SceneManager.UnloadScene(s);
            s_Behaviours.Clear(); s_DestroyQueue.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_FrameStartActions.Clear(); s_PendingAwake.Clear();
            s_DeferDepth = 0; Exceptions.Clear();
            SceneManager.ResetAll();
            Resources.ClearCache();
            AssetBundle.UnloadAllAssetBundles(true);
            Input.Reset();
            Time.Reset();
        }

        internal static void OnNextFrameStart(Action a) { lock (s_FrameStartActions) s_FrameStartActions.Add(a); }
        /// <summary>Runs the action on the frame loop: now when called from it, else at the next frame start.</summary>
        internal static void OnMainThread(Action a)
        {
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == s_MainThreadId) a(); else OnNextFrameStart(a);
        }
        static int s_MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        /// <summary>Makes the calling thread the frame loop's thread.</summary>
        public static void ClaimMainThread() => s_MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        static List<T> TakeAll<T>(List<T> l) { var r = l.ToList(); l.Clear(); return r; }

        internal static IEnumerable<GameObject> AllRoots() => SceneManager.AllScenes().SelectMany(s => s.Data.Roots.ToList()).Where(g => !g.m_Destroyed);
        internal static IEnumerable<GameObject> AllSceneObjects() => AllRoots().SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject).Where(g => !g.m_Destroyed);

        // ---- lifecycle --------------------------------------------------------------------
        internal static void BeginDefer() => s_DeferDepth++;
        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            foreach (var c in TakeAll(s_PendingAwake)) Activate(c);
        }
        internal static void OnComponentAdded(Component c)
        {
            if (c.gameObject.m_IsAsset) return;
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (s_DeferDepth > 0) s_PendingAwake.Add(c); else Activate(c);
        }
        static void Activate(Component c)
        {
            if (c.m_Destroyed || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            if (!mb.m_State.awoken) { mb.m_State.awoken = true; Call(mb, "Awake"); }
            if (!mb.m_Destroyed && mb.enabled && !mb.m_State.enabledCalled && mb.gameObject.activeInHierarchy) { mb.m_State.enabledCalled = true; Call(mb, "OnEnable"); }
        }
        internal static void OnHierarchyActiveChanged(GameObject go, bool now)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                foreach (var c in t.gameObject.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (now && t.gameObject.activeInHierarchy) { if (!s_PendingAwake.Contains(mb)) Activate(mb); }
                    else if (!now && mb.m_State.enabledCalled && !t.gameObject.activeInHierarchy)
                    {
                        mb.m_State.enabledCalled = false; Call(mb, "OnDisable");
                        foreach (var co in s_Coroutines.Where(x => x.owner == mb).ToList()) co.Stop();
                    }
                }
        }
        internal static void OnEnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (value) Activate(mb);
            else if (mb.m_State.enabledCalled) { mb.m_State.enabledCalled = false; Call(mb, "OnDisable"); }
        }
        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var todo = s_Behaviours.Where(b => !b.m_State.started && b.m_State.awoken && b.isActiveAndEnabled).ToList();
                if (todo.Count == 0) return;
                // A Start that returns IEnumerator is only created here and never run, because the
                // result of Call is dropped; Unity runs such a Start as a coroutine.
                foreach (var b in todo) { if (b.m_State.started || b.m_Destroyed) continue; b.m_State.started = true; Call(b, "Start"); }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_MethodCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo FindMethod(Type t, string name, int argc)
        {
            if (s_MethodCache.TryGetValue((t, name + argc), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return s_MethodCache[(t, name + argc)] = m;
        }
        /// <summary>Calls a message method by name, as Unity does, logging what it throws.</summary>
        internal static object Call(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }
        internal static bool CallByName(Object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, 1);
            object[] args = null;
            if (m != null) args = new[] { arg };
            else { m = FindMethod(target.GetType(), name, 0); if (m == null) return false; }
            try { var r = m.Invoke(target, args); if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }
        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Out.WriteLine("Exception: " + e);
        }

        // ---- invokes and coroutines -------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) =>
            s_Invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + delay, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_Invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => s_Invokes.Any(i => i.target == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                if (i.target.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (i.repeat > 0) i.time += i.repeat; else s_Invokes.Remove(i);
                Call(i.target, i.method);
            }
        }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            co.Advance();
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.Where(c => c.owner == owner && which(c)).ToList()) co.Stop();
        }
        internal static void RemoveCoroutine(Coroutine co) => s_Coroutines.Remove(co);
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.m_Destroyed) { co.Stop(); continue; }
                if (co.Ready(endOfFrame)) co.Advance();
            }
        }

        // ---- destroy ------------------------------------------------------------------------
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.m_DestroyQueued && t <= 0) return;
            obj.m_DestroyQueued = true;
            s_DestroyQueue.Add((obj, Time.time + t));
        }
        static void RunDestroyQueue()
        {
            foreach (var e in s_DestroyQueue.Where(e => e.time <= Time.time + 1e-5f).ToList())
            {
                s_DestroyQueue.Remove(e);
                if (!e.obj.m_Destroyed) DestroyNow(e.obj);
            }
        }
        /// <summary>
        /// Given a Transform, this destroys its whole GameObject, whereas Unity refuses to destroy
        /// a Transform and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (var c in t.gameObject.m_Components.ToArray()) DestroyComponent(c);
                foreach (var t in go.transform.SelfAndDescendants().ToList()) t.gameObject.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else if (go.m_Scene.IsValid()) go.m_Scene.Data.Roots.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.m_Components.Remove(c); }
            else obj.m_Destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_State.enabledCalled) { mb.m_State.enabledCalled = false; Call(mb, "OnDisable"); }
                if (mb.m_State.awoken) Call(mb, "OnDestroy");
                foreach (var co in s_Coroutines.Where(x => x.owner == mb).ToList()) co.Stop();
                s_Invokes.RemoveAll(i => i.target == (object)mb);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- instantiate -------------------------------------------------------------------
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy(); copy.ResetIdentity(); copy.name = original.name + "(Clone)"; return copy;
            }
            var map = new Dictionary<Object, Object>();
            BeginDefer();
            try
            {
                var clone = CloneTree(srcGo, map, parent == null);
                clone.name = srcGo.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldSpace);
                if (pos.HasValue) clone.transform.position = pos.Value;
                if (rot.HasValue) clone.transform.rotation = rot.Value;
                foreach (var pair in map.ToList()) if (pair.Value is Component cc) RemapFields(cc, map);
                foreach (var t in clone.transform.SelfAndDescendants())
                    foreach (var c in t.gameObject.m_Components.ToArray()) OnComponentAdded(c);
            }
            finally { EndDefer(); }
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, bool isRoot)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform);
            map[src] = go; map[src.transform] = go.transform;
            go.m_ActiveSelf = src.m_ActiveSelf; go.tag = src.tag; go.layer = src.layer;
            go.transform.CopyLocal(src.transform);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)c.ShallowCopy();
                cc.ResetIdentity(); cc.m_GameObject = go;
                if (cc is MonoBehaviour mb) mb.m_State = new MonoBehaviour.State();
                go.m_Components.Add(cc); map[c] = cc;
            }
            foreach (var child in src.transform.m_Children.ToList())
            {
                var cg = CloneTree(child.gameObject, map, false);
                cg.transform.m_Parent = go.transform; go.transform.m_Children.Add(cg.transform);
                cg.MoveToScene(default);
            }
            return go;
        }
        /// <summary>
        /// Unity's Instantiate copies every serialized field through serialization. Here only
        /// fields holding a UnityEngine.Object, or arrays and generic lists of them, are rebuilt
        /// and pointed at the clones. UnityEvent fields are replaced by new empty events.
        /// </summary>
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "m_State" || f.IsInitOnly && f.FieldType == typeof(MonoBehaviour.State)) continue;
                    var v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (v is UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType()));
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        var na = (Array)arr.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) na.SetValue(ne, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) nl.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                        f.SetValue(c, nl);
                    }
                }
        }
    }
}
