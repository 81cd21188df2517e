using System;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.Commands
{
    /// <summary>
    /// Because the attribute is not inherited and Command reads it with inherit false, each
    /// exported type must be decorated itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class ExportCommandAttribute : ExportAttribute
    {
        public ExportCommandAttribute()
            : base(typeof(Command))
        {
            ActivitySupport = ActivitySupport.All;
        }

        public ExportCommandAttribute(params string[] activityNames)
            : this()
        {
            // A null or empty name list throws when the attribute is built. For ExceptNamed, pass
            // the names here and then set ActivitySupport.
            if (activityNames == null || activityNames.Length == 0)
            {
                throw new ArgumentException("Activity names must be specified");
            }
            ActivitySupport = ActivitySupport.NamedOnly;
            ActivityNames = activityNames;
        }

        public string[] ActivityNames { get; private set; }

        public ActivitySupport ActivitySupport { get; set; }
    }
}
