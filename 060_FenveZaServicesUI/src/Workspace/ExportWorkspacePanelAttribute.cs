using System;
using System.ComponentModel.Composition;

namespace FenveZa.Services.UI.Workspace
{
    /// <summary>
    /// Exports a class as an <see cref="IPanel"/> with the <see cref="IWorkspacePanelMetadataView"/> metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportWorkspacePanelAttribute : ExportAttribute, IWorkspacePanelMetadataView
    {
        public ExportWorkspacePanelAttribute()
            : base(typeof(IPanel))
        {
        }

        public string GuidString { get; set; }

        public bool AlwaysInitialise { get; set; }

        public int LoadSequence { get; set; }

        public string Workspaces { get; set; }
    }
}
