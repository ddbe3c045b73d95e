// Small working replacement for Loxodon Framework: asynchronous results (Loxodon.Framework.Asynchronous), holding only
// the members that src calls. A task gets the promise side (IPromise) and completes it once; callers get the result side
// (IAsyncResult) and register callbacks, which run at once when the result is already set, else when it is set.
using System;
using System.Collections.Generic;
using Loxodon.Log;

namespace Loxodon.Framework.Asynchronous
{
    public interface IAsyncResult
    {
        bool IsDone { get; }
        object Result { get; }
        Exception Exception { get; }
        ICallbackable Callbackable();
    }
    public interface IAsyncResult<TResult> : IAsyncResult
    {
        new TResult Result { get; }
        new ICallbackable<TResult> Callbackable();
    }

    public interface IPromise
    {
        bool IsDone { get; }
        object Result { get; }
        Exception Exception { get; }
        void SetResult(object result = null);
        void SetException(Exception exception);
        void SetException(string error);
    }
    public interface IPromise<TResult> : IPromise
    {
        new TResult Result { get; }
        void SetResult(TResult result);
    }

    public interface ICallbackable { void OnCallback(Action<IAsyncResult> callback); }
    public interface ICallbackable<TResult> { void OnCallback(Action<IAsyncResult<TResult>> callback); }

    public class AsyncResult : IAsyncResult, IPromise, ICallbackable
    {
        static readonly ILog log = LogManager.GetLogger(typeof(AsyncResult));
        protected readonly object m_Lock = new object();
        readonly List<Action> m_Callbacks = new List<Action>();
        object m_Result;
        Exception m_Exception;
        bool m_Done;

        public AsyncResult() : this(false) { }
        /// <param name="cancelable">Kept for the original signature; nothing here cancels a task.</param>
        public AsyncResult(bool cancelable) { }

        public bool IsDone { get { lock (m_Lock) return m_Done; } }
        public object Result { get { lock (m_Lock) return m_Result; } }
        public Exception Exception { get { lock (m_Lock) return m_Exception; } }

        public void SetResult(object result = null) => Complete(result, null);
        public void SetException(Exception exception) => Complete(null, exception ?? new Exception());
        public void SetException(string error) => Complete(null, new Exception(error));

        /// <summary>Sets the outcome once (later calls are ignored) and runs the waiting callbacks in order.</summary>
        void Complete(object result, Exception exception)
        {
            List<Action> callbacks;
            lock (m_Lock)
            {
                if (m_Done) return;
                m_Result = result; m_Exception = exception; m_Done = true;
                callbacks = new List<Action>(m_Callbacks); m_Callbacks.Clear();
            }
            foreach (var c in callbacks) Run(c);
        }

        /// <summary>Runs the callback now when done, else when the result or exception is set.</summary>
        protected void AddCallback(Action callback)
        {
            if (callback == null) return;
            lock (m_Lock) { if (!m_Done) { m_Callbacks.Add(callback); return; } }
            Run(callback);
        }
        static void Run(Action callback)
        {
            try { callback(); }
            catch (Exception e) { log.Warn("A callback of an async result failed.", e); }
        }

        public ICallbackable Callbackable() => this;
        void ICallbackable.OnCallback(Action<IAsyncResult> callback) { if (callback != null) AddCallback(() => callback(this)); }
    }

    public class AsyncResult<TResult> : AsyncResult, IAsyncResult<TResult>, IPromise<TResult>, ICallbackable<TResult>
    {
        public AsyncResult() : this(false) { }
        public AsyncResult(bool cancelable) : base(cancelable) { }

        public new TResult Result => base.Result is TResult r ? r : default;
        public void SetResult(TResult result) => base.SetResult(result);

        public new ICallbackable<TResult> Callbackable() => this;
        void ICallbackable<TResult>.OnCallback(Action<IAsyncResult<TResult>> callback) { if (callback != null) AddCallback(() => callback(this)); }
    }
}
