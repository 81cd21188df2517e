using System;

namespace FenveZa.Common.Utils.Weak
{
    /// <summary>
    /// Stores a method to be called when this WeakAction is executed.
    /// </summary>
    public class WeakAction
    {
        /// <summary>
        /// Held strongly: a delegate bound to an instance method keeps that instance reachable for
        /// as long as this WeakAction lives.
        /// </summary>
        private readonly Action _action;

        /// <summary>
        /// Only the owner passed as target is held weakly. MarkForDeletion sets this to null.
        /// </summary>
        private WeakReference _reference;

        public WeakAction(object target, Action action)
        {
            _reference = new WeakReference(target);
            _action = action;
        }

        /// <summary>
        /// Gets the Action associated to this instance.
        /// </summary>
        public Action Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Action's owner is still alive, or if it was collected
        /// by the Garbage Collector already.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                if (_reference == null)
                {
                    return false;
                }
                return _reference.IsAlive;
            }
        }

        /// <summary>
        /// Gets the Action's owner. This object is stored as a <see cref="WeakReference"/>.
        /// </summary> 
        public object Target
        {
            get
            {
                if (_reference == null)
                {
                    return null;
                }
                return _reference.Target;
            }
        }
        
        /// <summary>
        /// Executes the action. This only happens if the Action's owner
        /// is still alive.
        /// </summary>
        public void Execute()
        {
            // Runs nothing once the owner has been collected or MarkForDeletion has been called.
            if (_action != null
                && IsAlive)
            {
                _action();
            }
        }

        /// <summary>
        /// Sets the reference that this instance stores to null.
        /// </summary>
        public void MarkForDeletion()
        {
            // Afterwards IsAlive is false and Target is null, so Execute does nothing.
            _reference = null;
        }
    }
}
