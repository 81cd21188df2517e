using System;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// Attribute that can be applied to class to mark it for export
    /// in a MEF catalog so that an activity-based application will
    /// automatically find it and use it as an activity.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public class ExportActivityAttribute : ExportAttribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportActivityAttribute()
            : base(typeof(IActivity))
        {
            // Setup a reasonably high default ordinal so can be overridden if necessary.
            // Failure to override would lead to jumbled ordering due to general arbitrary MEF
            // class loading.
            this.Ordinal = 1000;
        }

        /// <summary>
        /// Gets or sets the ordinal, i.e. priority for MEF detection, i.e. higher value means top of list.
        /// </summary>
        public int Ordinal { get; set; }
    }
}
