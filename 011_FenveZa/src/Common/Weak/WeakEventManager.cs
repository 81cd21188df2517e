using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FenveZa.Common.Weak
{
    /// <summary>
    /// Holds event handlers by event name without keeping their targets alive: a handler whose
    /// target has been collected is dropped the next time its event is raised. Static handlers are
    /// held as they are.
    /// </summary>
    public class WeakEventManager
    {
        private readonly Dictionary<string, List<Subscription>> _handlers = new Dictionary<string, List<Subscription>>();

        public void AddEventHandler(Delegate handler, [CallerMemberName] string eventName = null)
        {
            if (handler == null)
            {
                return;
            }
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(eventName, out var list))
                {
                    _handlers[eventName] = list = new List<Subscription>();
                }
                // A multicast delegate is stored one method at a time, so each part can be removed.
                list.AddRange(handler.GetInvocationList().Select(d => new Subscription(d)));
            }
        }

        public void RemoveEventHandler(Delegate handler, [CallerMemberName] string eventName = null)
        {
            if (handler == null)
            {
                return;
            }
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(eventName, out var list))
                {
                    return;
                }
                foreach (var d in handler.GetInvocationList())
                {
                    // Removes the last matching subscription, as removing from a delegate does.
                    int index = list.FindLastIndex(s => s.Matches(d));
                    if (index >= 0)
                    {
                        list.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Calls every live handler of the event, in the order they were added, with the given
        /// arguments (usually the sender and the event arguments; one argument for a one-argument
        /// handler).
        /// </summary>
        public void HandleEvent(string eventName, params object[] args)
        {
            Subscription[] subscriptions;
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(eventName, out var list))
                {
                    return;
                }
                list.RemoveAll(s => !s.IsAlive);
                subscriptions = list.ToArray();
            }
            foreach (var subscription in subscriptions)
            {
                subscription.Invoke(args);
            }
        }

        private sealed class Subscription
        {
            private readonly WeakReference _target;
            private readonly Delegate _staticHandler;
            private readonly MethodInfo _method;

            public Subscription(Delegate handler)
            {
                _method = handler.Method;
                if (handler.Target == null)
                {
                    _staticHandler = handler;
                }
                else
                {
                    _target = new WeakReference(handler.Target);
                }
            }

            public bool IsAlive => _staticHandler != null || _target.IsAlive;

            public bool Matches(Delegate handler)
            {
                return handler.Method == _method && ReferenceEquals(handler.Target, _target?.Target);
            }

            public void Invoke(object[] args)
            {
                var target = _staticHandler != null ? null : _target.Target;
                if (_staticHandler == null && target == null)
                {
                    return;
                }
                try
                {
                    _method.Invoke(target, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }
}
