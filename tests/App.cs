using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using Loxodon.Framework.Contexts;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Starts the backend replacement once, on the port CommonSettings.ini names.</summary>
    public sealed class BackendFixture : IDisposable
    {
        public BackendFixture() => HostShell.StartBackend();
        public void Dispose() => HostShell.StopBackend();
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<BackendFixture> { }

    /// <summary>Drives the program as the host app does, from a fresh start in a temp data folder.</summary>
    public static class App
    {
        public static StringWriter Log = new StringWriter();

        public static void Start()
        {
            Reset();
            HostShell.Boot(Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")));
        }

        /// <summary>Clears the engine, the contexts and the app's static state left by an earlier test.</summary>
        public static void Reset()
        {
            Log = new StringWriter();
            Engine.Out = Log;
            Context.ClearAll();
            Engine.Reset();
            ((System.Collections.IList)typeof(Loxodon.Framework.Messaging.Messenger).GetField("m_Entries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Loxodon.Framework.Messaging.Messenger.Default)).Clear();
            Fingers.Reset();
            lock (AndroidJavaObject.HostCalls) AndroidJavaObject.HostCalls.Clear();
            SetStatic(typeof(SceneChangerBase), "m_IsRunning", false);
            SetStatic(typeof(SceneChangerBase), "CurRunningSceneName", "nothing");
            ((System.Collections.IList)GetStatic(typeof(SceneChangerBase), "allLoadedScene")).Clear();
            ((System.Collections.IDictionary)GetStatic(typeof(MessageManager), "messengers")).Clear();
            UserInfoData.FamilyRelation = "本人";
            SetStatic(typeof(UI2DBase), "lastClickTime", float.NegativeInfinity);   // canClick's clock; the engine's starts again at 0
        }

        static object GetStatic(Type t, string name) => t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
        static void SetStatic(Type t, string name, object v) => t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, v);

        /// <summary>A typed command, as the host program takes it.</summary>
        public static void Do(string line) => HostShell.Execute(line, out _);

        /// <summary>Runs frames with the host's finger feed, as the host program's loop does.</summary>
        public static void Frames(int n) { for (int i = 0; i < n; i++) { Fingers.BeforeFrame(); Engine.Step(); } }

        /// <summary>Runs the queued finger frames, then n more.</summary>
        public static void Fingered(int more = 2) { while (Fingers.Busy) Frames(1); Frames(more); }

        /// <summary>Runs frames (pausing a little so replies from the backend arrive) until the condition holds.</summary>
        public static void Until(Func<bool> condition, string what, double seconds = 20)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + "\n" + Log);
                Frames(1);
                System.Threading.Thread.Sleep(2);
            }
        }

        /// <summary>Lets the reply in flight arrive, stops the backend so the next downloads fail, runs the wait, and starts it again.</summary>
        public static void WhileBackendDown(Action wait)
        {
            System.Threading.Thread.Sleep(300);
            HostShell.Backend.Stop();
            try { wait(); }
            finally { HostShell.Backend.Start(); }
        }

        public static List<HostCall> HostCalls { get { lock (AndroidJavaObject.HostCalls) return AndroidJavaObject.HostCalls.ToList(); } }

        /// <summary>How many times the host app was called with the method.</summary>
        public static int Calls(string method) => HostCalls.Count(c => c.Method == method);

        /// <summary>How many scene changes SceneChangerBase refused because a load was running.</summary>
        public static int Refusals() => Log.ToString().Split("场景加载或者卸载正在进行中").Length - 1;

        public static T Global<T>() => ContextToolsGlobal.getModule<T>();
    }
}
