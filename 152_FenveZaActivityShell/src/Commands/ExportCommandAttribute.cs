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

        /// <summary>
        /// The older export form (context, group, enabled, order, device model category, context
        /// object type, module type). Only the context has a counterpart in this attribute's metadata:
        /// a Shell command belongs to the shell as a whole, so it applies in every activity
        /// (ActivitySupport.All). The other arguments have none here and are not kept.
        /// </summary>
        public ExportCommandAttribute(FenveZa.ActivityShell.Composition.ContextualServices.ContextType contextType, string group, bool enabled, int order,
            FenveZa.Devices.DeviceModelCategory deviceModelCategory, Type contextObjectType, Type moduleType)
            : this()
        {
        }

        public string[] ActivityNames { get; private set; }

        public string Description { get; set; }

        public ActivitySupport ActivitySupport { get; set; }
    }
}
