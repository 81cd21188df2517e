using System;

namespace FenveZa.Common.Utils.Weak
{
    /// <summary>
    /// An event handler that holds its instance weakly: subscribe <see cref="OnEvent"/> to an event, and
    /// <see cref="OnEventAction"/> is called with the instance while it is still alive.
    /// </summary>
    /// <typeparam name="TInstance">The type of the instance held weakly.</typeparam>
    /// <typeparam name="TSource">The type of the event's sender.</typeparam>
    /// <typeparam name="TEventArgs">The type of the event's arguments.</typeparam>
    public class WeakEventListener<TInstance, TSource, TEventArgs> where TInstance : class
    {
        private readonly WeakReference<TInstance> _weakInstance;

        public WeakEventListener(TInstance instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            _weakInstance = new WeakReference<TInstance>(instance);
        }

        /// <summary>
        /// Called with the instance, the sender and the arguments when the event is raised.
        /// </summary>
        public Action<TInstance, TSource, TEventArgs> OnEventAction { get; set; }

        /// <summary>
        /// The handler to subscribe to the event; does nothing once the instance has been collected.
        /// </summary>
        public void OnEvent(TSource source, TEventArgs eventArgs)
        {
            var target = _weakInstance.Target;
            if (target != null)
            {
                OnEventAction?.Invoke(target, source, eventArgs);
            }
        }
    }
}
