using System;
using System.Threading;
using System.Windows;

namespace FenveZa.Common.Utils
{
    /// <summary>
    /// Class that lets us defer an action.
    /// </summary>
    public class DeferredAction : IDisposable
    {
        /// <summary>
        /// Backing field for the timer.
        /// </summary>
        private Timer _timer = null;

        /// <summary>
        /// Factory method.  Creates an instance and returns it.
        /// </summary>
        /// <param name="action">
        /// The action to defer.
        /// </param>
        /// <returns>
        /// The created instance.
        /// </returns>
        public static DeferredAction Create( Action action )
        {
            if( action == null )
            {
                throw new ArgumentNullException( "action" );
            }

            return new DeferredAction( action );
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="action">
        /// The action to defer.
        /// </param>
        private DeferredAction( Action action )
        {
            // The timer is created with no due time, so it never fires until Defer sets one. Its
            // callback runs on a thread-pool thread, so the action is marshalled onto the
            // interface thread with a synchronous Invoke.
            _timer = new System.Threading.Timer( d =>
            {
                // With no application, or once the dispatcher has begun shutting down, the action
                // is dropped rather than run.
                if( Application.Current != null && 
                    Application.Current.Dispatcher != null &&
                    Application.Current.Dispatcher.HasShutdownStarted == false )
                {
                    Application.Current.Dispatcher.Invoke( action );
                }
            } );
        }


        /// <summary>
        /// Defers the action by specified amount of time.
        /// </summary>
        /// <param name="delay">
        /// The delay.
        /// </param>
        public void Defer(TimeSpan delay)
        {
            // Each call restarts the countdown, so repeated calls inside the delay collapse into
            // one run after the last call. A period of -1 ms means the timer fires once and does
            // not repeat.
            _timer.Change( delay, TimeSpan.FromMilliseconds( -1 ) );
        }


        /// <summary>
        /// Dispose the object.
        /// </summary>
        public void Dispose()
        {
            if( _timer != null )
            {
                _timer.Dispose();
                // Nulling the field lets Dispose be called more than once.
                _timer = null;
            }
        }
    }
}
