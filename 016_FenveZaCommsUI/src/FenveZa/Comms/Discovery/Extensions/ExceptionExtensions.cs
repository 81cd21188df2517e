using System;
using System.Reflection;

namespace FenveZa.Comms.Discovery.Extensions
{
    /// <summary>
    /// IsFatal walks an exception's inner-exception chain looking for process-level failures. The
    /// walk stops at TypeInitializationException or TargetInvocationException without looking
    /// inside them. So an InvalidOperationException wrapping a StackOverflowException gives true,
    /// while a TargetInvocationException wrapping an OutOfMemoryException gives false.
    /// </summary>
    public static class ExceptionExtensions
    {
        public static bool IsFatal(this Exception exception)
        {
            while (exception != null)
            {
                // InsufficientMemoryException derives from OutOfMemoryException, so it is excluded
                // explicitly and treated as non-fatal.
                if ((exception is OutOfMemoryException && !(exception is InsufficientMemoryException))
                    || exception is System.Threading.ThreadAbortException
                    || exception is AccessViolationException
                    || exception is System.Runtime.InteropServices.SEHException
                    || exception is StackOverflowException)
                {
                    return true;
                }

                if (exception is TypeInitializationException || exception is TargetInvocationException)
                    break;

                exception = exception.InnerException;
            }
            return false;
        }


    }
}
