/*
 * Keeps one process-wide stack of EventHandler callbacks and runs them when the application domain
 * unloads or the process exits. The static constructor builds the single instance, and its
 * constructor subscribes SingletonDomainUnload to both AppDomain events. AddHandler pushes
 * handlers under a shared lock, and the unload handler walks the stack under the same lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace ModuleSupport
{

    [Serializable]
    class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// Serialization constructor, which lets the exception be rebuilt when it is deserialized,
        /// for example across an AppDomain boundary.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException
                        (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
                                base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }

    class ModuleUninitializer : System.Collections.Stack
    {
        static Object _lock = new Object();

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag is set only once the lock is really held, so the finally block
                // releases only a lock that was taken.
                Monitor.Enter(_lock, ref flag);
                // Prepares the handler ahead of time so it can run inside the constrained region
                // during unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (flag)
                    Monitor.Exit(_lock);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate is attached to both events, so the stack is walked once for each event
            // that is raised.
            EventHandler eventHandler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += eventHandler;
            AppDomain.CurrentDomain.ProcessExit += eventHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref flag);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // A Stack enumerates from the top, so the handler added last runs first. A
                    // handler that throws ends the loop, and the handlers below it do not run.
                    for (; enumerator.MoveNext(); )
                        ((EventHandler)enumerator.Current)(source, arguments);
                }
                finally
                {
                    // The enumerator is disposed even when a handler throws.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            finally
            {
                if (flag)
                    Monitor.Exit(_lock);
            }
        }
    }
}
