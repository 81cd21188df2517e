/*
 * Raises any event delegate by calling each handler in its invocation list in turn, marshalling
 * the call when the handler's target is an ISynchronizeInvoke reporting InvokeRequired.
 */
using System;
using System.ComponentModel;

namespace FenveZa.Setup.Controls.Tuning
{
    public static class EventExtensions
    {
        public static object Raise(this MulticastDelegate multicastDelegate, object sender, EventArgs e)
        {
            object returnValue = null;
            var multicastDelegateLocal = multicastDelegate; // concurrency safety: https://msdn.microsoft.com/en-us/library/9aackb65%28v=vs.110%29.aspx
            if (multicastDelegateLocal != null)
            {
                Delegate[] delegates = multicastDelegateLocal.GetInvocationList();
                foreach (Delegate publishArg in delegates)
                {
                    ISynchronizeInvoke target = publishArg.Target as ISynchronizeInvoke;
                    if (target != null && target.InvokeRequired)
                    {
                        // EndInvoke blocks until the handler has run on the owner's thread, so
                        // Raise stays synchronous in both branches.
                        returnValue = target.EndInvoke(target.BeginInvoke(publishArg, new[] { sender, e }));
                    }
                    else
                    {
                        returnValue = publishArg.DynamicInvoke(sender, e);
                    }
                }
            }
            // Only the last handler's return value survives; it is null when the delegate is null.
            return returnValue;
        }
    }
}
