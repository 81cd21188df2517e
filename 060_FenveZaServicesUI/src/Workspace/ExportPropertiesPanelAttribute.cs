using System;
using System.ComponentModel.Composition;

namespace FenveZa.Services.UI.Workspace
{
    /// <summary>
    /// Exports a class as an <see cref="IPropertiesPanel"/> with the <see cref="IPropertiesPanelExportView"/> metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportPropertiesPanelAttribute : ExportAttribute, IPropertiesPanelExportView
    {
        public ExportPropertiesPanelAttribute()
            : base(typeof(IPropertiesPanel))
        {
        }

        public string Name { get; set; }

        public bool IsFallback { get; set; }
    }
}
