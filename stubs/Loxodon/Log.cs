// Small working replacement for Loxodon Framework: the logger (printed to the console), properties-text
// configuration and preferences over PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Loxodon.Log
{
    public interface ILog
    {
        bool IsDebugEnabled { get; }
        void Debug(object message); void Debug(object message, Exception e); void DebugFormat(string format, params object[] args);
        void Info(object message); void Info(object message, Exception e); void InfoFormat(string format, params object[] args);
        void Warn(object message); void Warn(object message, Exception e); void WarnFormat(string format, params object[] args);
        void Error(object message); void Error(object message, Exception e); void ErrorFormat(string format, params object[] args);
        void Fatal(object message); void Fatal(object message, Exception e); void FatalFormat(string format, params object[] args);
    }

    public static class LogManager
    {
        public static ILog GetLogger(Type type) => new ConsoleLog(type.Name);
        public static ILog GetLogger(string name) => new ConsoleLog(name);
    }

    class ConsoleLog : ILog
    {
        readonly string m_Name;
        public ConsoleLog(string name) { m_Name = name; }
        public bool IsDebugEnabled => true;
        /// <summary>
        /// This stub writes to Engine.Out, while Loxodon's default logger writes to Unity's Debug
        /// log.
        /// </summary>
        void Write(string level, object message, Exception e = null) =>
            UnityEngine.Engine.Out.WriteLine($"[{level}] {m_Name}: {message}{(e != null ? " " + e : "")}");
        static string F(string format, object[] args) { try { return string.Format(format, args); } catch (FormatException) { return format; } }
        public void Debug(object m) => Write("DEBUG", m);
        public void Debug(object m, Exception e) => Write("DEBUG", m, e);
        public void DebugFormat(string f, params object[] a) => Write("DEBUG", F(f, a));
        public void Info(object m) => Write("INFO", m);
        public void Info(object m, Exception e) => Write("INFO", m, e);
        public void InfoFormat(string f, params object[] a) => Write("INFO", F(f, a));
        public void Warn(object m) => Write("WARN", m);
        public void Warn(object m, Exception e) => Write("WARN", m, e);
        public void WarnFormat(string f, params object[] a) => Write("WARN", F(f, a));
        public void Error(object m) => Write("ERROR", m);
        public void Error(object m, Exception e) => Write("ERROR", m, e);
        public void ErrorFormat(string f, params object[] a) => Write("ERROR", F(f, a));
        public void Fatal(object m) => Write("FATAL", m);
        public void Fatal(object m, Exception e) => Write("FATAL", m, e);
        public void FatalFormat(string f, params object[] a) => Write("FATAL", F(f, a));
    }
}

namespace Loxodon.Framework.Configurations
{
    public interface IConfiguration
    {
        bool ContainsKey(string key);
        string GetString(string key, string defaultValue = null);
        bool GetBoolean(string key, bool defaultValue = false);
        int GetInt(string key, int defaultValue = 0);
        float GetFloat(string key, float defaultValue = 0f);
    }

    /// <summary>Java-properties text: "key=value" or "key: value" lines; '#' and '!' start comments.</summary>
    public class PropertiesConfiguration : IConfiguration
    {
        readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();
        public PropertiesConfiguration(string text)
        {
            foreach (var raw in (text ?? "").Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#' || line[0] == '!') continue;
                int i = line.IndexOfAny(new[] { '=', ':' });
                if (i <= 0) continue;
                m_Values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
        public bool ContainsKey(string key) => m_Values.ContainsKey(key);
        public string GetString(string key, string defaultValue = null) => m_Values.TryGetValue(key, out var v) ? v : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => m_Values.TryGetValue(key, out var v) && bool.TryParse(v, out var b) ? b : defaultValue;
        public int GetInt(string key, int defaultValue = 0) => m_Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public float GetFloat(string key, float defaultValue = 0f) => m_Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    }
}

namespace Loxodon.Framework.Prefs
{
    using UnityEngine;

    public interface IFactory { Preferences Create(string name); }

    public abstract class Preferences
    {
        static IFactory s_Factory = new PlayerPrefsPreferencesFactory();
        static readonly Dictionary<string, Preferences> s_Cache = new Dictionary<string, Preferences>();
        protected Preferences(string name) { Name = name; }
        public string Name { get; }
        public static void Register(IFactory factory) => s_Factory = factory;
        public static Preferences GetGlobalPreferences() => GetPreferences("_GLOBAL_");
        public static Preferences GetPreferences(string name)
        {
            if (!s_Cache.TryGetValue(name, out var p)) s_Cache[name] = p = s_Factory.Create(name);
            return p;
        }
        public abstract bool ContainsKey(string key);
        public abstract string GetString(string key, string defaultValue = null);
        public abstract void SetString(string key, string value);
        public abstract void Remove(string key);
        public abstract void RemoveAll();
        public abstract void Save();
        public abstract void Delete();
    }

    /// <summary>Keys are stored in PlayerPrefs under "name.key"; the key list under "name".</summary>
    public class PlayerPrefsPreferences : Preferences
    {
        public PlayerPrefsPreferences(string name) : base(name) { }
        string K(string key) => Name + "." + key;
        List<string> Keys() { var l = PlayerPrefs.GetString(Name, ""); return l == "" ? new List<string>() : new List<string>(l.Split('\u001f')); }
        void SetKeys(List<string> keys) => PlayerPrefs.SetString(Name, string.Join("\u001f", keys));
        public override bool ContainsKey(string key) => Keys().Contains(key);
        public override string GetString(string key, string defaultValue = null) => ContainsKey(key) ? PlayerPrefs.GetString(K(key), defaultValue) : defaultValue;
        public override void SetString(string key, string value) { var k = Keys(); if (!k.Contains(key)) { k.Add(key); SetKeys(k); } PlayerPrefs.SetString(K(key), value); }
        public override void Remove(string key) { var k = Keys(); k.Remove(key); SetKeys(k); PlayerPrefs.DeleteKey(K(key)); }
        public override void RemoveAll() { foreach (var k in Keys()) Remove(k); }
        public override void Save() => PlayerPrefs.Save();
        public override void Delete() { RemoveAll(); PlayerPrefs.DeleteKey(Name); PlayerPrefs.Save(); }
    }
    public class PlayerPrefsPreferencesFactory : IFactory
    {
        public Preferences Create(string name) => new PlayerPrefsPreferences(name);
    }
}
