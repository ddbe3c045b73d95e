// Small working replacement for Loxodon Framework: contexts, the service container and the message bus,
// holding only the members that src calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Loxodon.Framework.Services
{
    public interface IServiceLocator
    {
        T Resolve<T>();
        object Resolve(Type type);
        object Resolve(string name);
    }
    public interface IServiceRegistry
    {
        void Register<T>(T target);
        void Register(Type type, object target);
        void Register(string name, object target);
        void Unregister<T>();
        void Unregister(string name);
    }
    public interface IServiceContainer : IServiceLocator, IServiceRegistry, IDisposable { }

    /// <summary>Services by type or name; Resolve returns null when nothing is registered.</summary>
    public class ServiceContainer : IServiceContainer
    {
        readonly Dictionary<string, object> m_Services = new Dictionary<string, object>();
        public void Register<T>(T target) => Register(typeof(T), target);
        public void Register(Type type, object target) => Register(type.FullName, target);
        public void Register(string name, object target)
        {
            if (m_Services.ContainsKey(name)) throw new NotSupportedException($"The service '{name}' is already registered.");
            m_Services[name] = target;
        }
        public void Unregister<T>() => Unregister(typeof(T).FullName);
        public void Unregister(string name) => m_Services.Remove(name);
        public T Resolve<T>() => (T)Resolve(typeof(T));
        public object Resolve(Type type) => Resolve(type.FullName);
        public object Resolve(string name) => m_Services.TryGetValue(name, out var s) ? s : null;
        /// <summary>Disposes the registered services that are IDisposable, once each, then forgets them all.</summary>
        public void Dispose()
        {
            var services = m_Services.Values.Distinct().ToList();
            m_Services.Clear();
            foreach (var s in services) if (s is IDisposable d) d.Dispose();
        }
    }
}

namespace Loxodon.Framework.Contexts
{
    using Loxodon.Framework.Services;

    public class Context : IDisposable
    {
        static readonly Dictionary<string, Context> s_Contexts = new Dictionary<string, Context>();
        readonly IServiceContainer m_Container;
        readonly Context m_Parent;
        readonly Dictionary<string, object> m_Attributes = new Dictionary<string, object>();

        public Context() : this(null, null) { }
        public Context(IServiceContainer container, Context parent)
        {
            m_Container = container ?? new ServiceContainer();
            m_Parent = parent;
        }
        public static void AddContext(string key, Context context) => s_Contexts[key] = context;
        public static Context GetContext(string key) => s_Contexts.TryGetValue(key, out var c) ? c : null;
        public static void RemoveContext(string key) => s_Contexts.Remove(key);
        /// <summary>Disposes and removes every context; for a fresh start in tests.</summary>
        public static void ClearAll() { foreach (var c in s_Contexts.Values.ToList()) c.Dispose(); s_Contexts.Clear(); }

        public virtual IServiceContainer GetContainer() => m_Container;
        public virtual object Get(string name) => m_Attributes.TryGetValue(name, out var v) ? v : m_Parent?.Get(name);
        public virtual T Get<T>(string name) => (T)Get(name);
        public virtual void Set(string name, object value) => m_Attributes[name] = value;
        public virtual void Dispose() => m_Container.Dispose();
    }
}

namespace Loxodon.Framework.Messaging
{
    public interface IMessenger
    {
        IDisposable Subscribe<T>(Action<T> action);
        IDisposable Subscribe(Type type, Action<object> action);
        void Publish<T>(T message);
        void Publish(object message);
    }

    public class MessageBase
    {
        public MessageBase(object sender) { Sender = sender; }
        public object Sender { get; }
    }

    /// <summary>Delivers a message to every subscriber whose message type it is assignable to, in subscription order.</summary>
    public class Messenger : IMessenger
    {
        public static readonly Messenger Default = new Messenger();
        readonly List<Entry> m_Entries = new List<Entry>();

        class Entry : IDisposable
        {
            public Type Type; public Action<object> Action; public Messenger Owner;
            public void Dispose() { lock (Owner.m_Entries) Owner.m_Entries.Remove(this); }
        }
        /// <summary>Returns the subscription as an IDisposable (Loxodon 1.x); disposing it unsubscribes.</summary>
        public IDisposable Subscribe<T>(Action<T> action) => Add(typeof(T), o => action((T)o));
        public IDisposable Subscribe(Type type, Action<object> action) => Add(type, action);
        Entry Add(Type type, Action<object> action)
        {
            var e = new Entry { Type = type, Action = action, Owner = this };
            lock (m_Entries) m_Entries.Add(e);
            return e;
        }
        public void Publish<T>(T message) => Publish((object)message);
        public void Publish(object message)
        {
            if (message == null) return;
            List<Entry> targets;
            lock (m_Entries) targets = m_Entries.Where(e => e.Type.IsInstanceOfType(message)).ToList();
            foreach (var e in targets)
            {
                try { e.Action(message); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
        }
        /// <summary>How many subscriptions are live; used to check a released messenger.</summary>
        public int SubscriptionCount { get { lock (m_Entries) return m_Entries.Count; } }
    }
}
