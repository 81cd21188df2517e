namespace FenveZa.Common.Components
{
    using System;

    /// <summary>
    /// Used to mark a delegate as part of a library to be used by other applications
    /// This is not for Axiom applications right now and should not be confused with SparkleClass interfaces
    /// This should be used on the delegate to decorate public classes that are both
    /// to be used by other applications, even if not Exported in any way, and have been reviewed and
    /// found to be sufficiently API stable and documented to be usable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Delegate
                    , Inherited = false)]
    public class ReleasedDelegateAttribute : Attribute
    {
    }
}
