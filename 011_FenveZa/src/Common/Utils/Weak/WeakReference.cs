using System;
using System.Runtime.Serialization;

namespace FenveZa.Common.Utils.Weak
{
    /// <summary>
    /// WeakReference with a generic constraint for target.
    /// </summary>
    /// <typeparam name="T">Type of target.</typeparam>
    public class WeakReference<T> : WeakReference
        where T : class
    {
        /// <summary>
        /// Create a new instance of WeakReference with given generic type target.
        /// </summary>
        /// <param name="target">Reference to the target.</param>
        public WeakReference(T target) : base(target)
        {
        }

        /// <summary>
        /// Create a new instance of WeakReference with given generic type target and behaviour on resurrection.
        /// </summary>
        /// <param name="target">Reference to the target.</param>
        /// <param name="trackResurrection">If true, keep reference to target if finalized, if false release it.</param>
        public WeakReference(T target, bool trackResurrection) : base(target, trackResurrection)
        {
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        protected WeakReference(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Get the target as a generic reference.
        /// </summary>
        public new T Target
        {
            // Hides Target rather than overriding it, so code holding this as a plain
            // WeakReference gets object. Returns null once the target is collected, and throws
            // InvalidCastException if the base setter stored something other than T.
            get { return (T)base.Target; }
        }
    }
}
